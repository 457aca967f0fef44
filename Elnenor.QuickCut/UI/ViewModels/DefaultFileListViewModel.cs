using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;

namespace Elnenor.QuickCut.UI.ViewModels
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IFileListViewModel))]
    public class DefaultFileListViewModel : IFileListViewModel
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DefaultFileListViewModel));
        private readonly IProjectScope _projectScope;

        [ImportingConstructor]
        public DefaultFileListViewModel(IProjectScope projectScope)
        {
            _projectScope = projectScope;

            _projectScope.ProjectPropertiesChanged += (s, e) => OnFileListChanged();
            _projectScope.FilesChanged += (s, e) => OnFileListChanged();
        }
        #region IFileListViewModel Members

        event EventHandler<FileValidationFailedEventArgs> IFileListViewModel.FileValidationFailed
        {
            add
            {
                _projectScope.FileValidationFailed += value;
            }
            remove
            {
                _projectScope.FileValidationFailed -= value;
            }
        }


        public event EventHandler FileListChanged;

        public IVideoJoinerCapabilities GetVideoJoinerCapabilities()
        {
            return _projectScope.GetJoinerCapabilities();
        }

        public List<PlaylistItem> Files
        {
            get { return _projectScope.Files; }
        }

        public void AppendFile(string file)
        {
            var success = _projectScope.AddFile(file);

            // Load 1st added file
            if(success && _projectScope.Files.Count == 1)
            {
                LoadSelectedItem(_projectScope.Files.First());
            }
        }

        public void RemoveItem(PlaylistItem fileItem)
        {
            if(fileItem == null) return;

            _projectScope.RemoveItem(fileItem);
        }

        public bool MoveUp(PlaylistItem fileItem)
        {
            var currentPos = Files.IndexOf(fileItem);
            if(currentPos <= 0 || currentPos > Files.Count) return false;

            var temporary = Files[currentPos - 1];
            Files[currentPos - 1] = fileItem;
            Files[currentPos] = temporary;

            return true;
        }

        public bool MoveDown(PlaylistItem fileItem)
        {
            var currentPos = Files.IndexOf(fileItem);
            if(currentPos < 0 || currentPos >= Files.Count - 1) return false;

            var temporary = Files[currentPos + 1];
            Files[currentPos + 1] = fileItem;
            Files[currentPos] = temporary;

            return true;
        }

        public bool IsLoaded(PlaylistItem fileItem)
        {
            if(fileItem == null) return false;

            var activeItem = _projectScope.ActiveItem;
            if(activeItem == null) return false;

            return activeItem.Id == fileItem.Id;
        }

        public bool JoinPlaylist()
        {
            if (Files.Count == 0) return false;

            var caps = GetVideoJoinerCapabilities();

            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = caps.GetDefaultExtension();
            saveFileDialog.Filter = caps.GetSaveFilter();

            if(saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            if(File.Exists(saveFileDialog.FileName))
            {
                try
                {
                    File.Delete(saveFileDialog.FileName);
                }
                catch(Exception ex)
                {
                    _log.Error("Unable to remove existing output file.", ex);
                }
            }

            if (!_projectScope.JoinPlaylist(saveFileDialog.FileName))
            {
                MessageBox.Show("Unable to merge playlist to specified file.");
                return false;
            }

            return true;
        }

        public void LoadSelectedItem(PlaylistItem fileItem)
        {
            if(fileItem == null) return;

            _projectScope.SetActiveItem(fileItem);
        }

        protected virtual void OnFileListChanged()
        {
            var handler = FileListChanged;
            if(handler != null) handler(this, EventArgs.Empty);
        }
        #endregion
    }
}

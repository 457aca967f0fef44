using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Properties;

namespace Elnenor.QuickCut.UI.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IProjectSettingsViewModel))]
    public class DefaultProjectSettingsViewModel : IProjectSettingsViewModel
    {
        private static readonly double[] _defaultFramerates = { 23.976, 24, 25, 29.97, 30, 50, 59.94, 60 };
        private static readonly int[] _defaultBitrates = { 96, 128, 192, 256, 320 };
        private readonly IProjectScope _projectScope;
        private int _width;
        private int _height;
        private double _framerate;
        private bool _isDropframe;
        private int _audioBitrate;
        private int _audioChannels;
        private string _projectFormat;
        private string[] _projectFormats;
        private bool _firstFileDeterminesFormat;
        private ProjectSettingsViewMode _mode;

        [ImportingConstructor]
        public DefaultProjectSettingsViewModel(IProjectScope projectScope)
        {
            _projectScope = projectScope;
            ProjectFormats = _projectScope.GetProjectFormats();

            // the form binds its controls before the mode is set
            Load(new ProjectProperties());
        }

        /// <summary>
        /// Raised with PropertyChanged: Mono's data binding only follows events named after the property,
        /// and the group boxes of the form follow this property while the dialog is open.
        /// </summary>
        public event EventHandler FirstFileDeterminesFormatChanged;

        /// <summary>
        /// GOP size of the compression settings; the project properties don't keep it.
        /// </summary>
        public decimal GOPSize { get; set; }

        #region IProjectSettingsViewModel Members

        public double[] DefaultFramerates
        {
            get { return _defaultFramerates; }
        }

        public int[] DefaultBitrates
        {
            get { return _defaultBitrates; }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        public double Framerate
        {
            get { return _framerate; }
            set
            {
                _framerate = value;
                OnPropertyChanged("Framerate");
            }
        }

        public bool IsDropframe
        {
            get { return _isDropframe; }
            set
            {
                _isDropframe = value;
                OnPropertyChanged("IsDropframe");
            }
        }

        public int AudioBitrate
        {
            get { return _audioBitrate; }
            set
            {
                _audioBitrate = value;
                OnPropertyChanged("AudioBitrate");
            }
        }

        public int AudioChannels
        {
            get { return _audioChannels; }
            set
            {
                _audioChannels = value;
                OnPropertyChanged("AudioChannels");
            }
        }

        public string ProjectFormat
        {
            get { return _projectFormat; }
            set
            {
                _projectFormat = value;
                OnPropertyChanged("ProjectFormat");
            }
        }

        public string[] ProjectFormats
        {
            get { return _projectFormats; }
            set
            {
                _projectFormats = value;
                OnPropertyChanged("ProjectFormats");
            }
        }

        public bool FirstFileDeterminesFormat
        {
            get { return _firstFileDeterminesFormat; }
            set
            {
                _firstFileDeterminesFormat = value;
                OnPropertyChanged("FirstFileDeterminesFormat");

                var handler = FirstFileDeterminesFormatChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Create loads the values of a new project, Edit those of the open project.
        /// </summary>
        public ProjectSettingsViewMode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;

                if (_mode == ProjectSettingsViewMode.Create)
                {
                    Load(new ProjectProperties());
                }
                else if (_mode == ProjectSettingsViewMode.Edit)
                {
                    Load(_projectScope.ProjectProperties);
                }

                OnPropertyChanged("Mode");
                OnPropertyChanged("CanEdit");
            }
        }

        /// <summary>
        /// Only a new project can be edited freely. The controls bound to it write back
        /// their Enabled state, which also follows their group box: that leaves it unchanged.
        /// </summary>
        public bool CanEdit
        {
            get { return _mode == ProjectSettingsViewMode.Create; }
            set { }
        }

        /// <summary>
        /// Starts a new, empty project with the chosen settings.
        /// </summary>
        public void Create()
        {
            _projectScope.Apply(new ProjectProperties
                                {
                                    ProjectFormat = ProjectFormat,
                                    Width = Width,
                                    Height = Height,
                                    Framerate = Framerate,
                                    Dropframe = IsDropframe,
                                    AudioBitrate = AudioBitrate,
                                    AudioChannels = AudioChannels,
                                    FirstFileDeterminesFormat = FirstFileDeterminesFormat
                                });
        }

        /// <summary>
        /// Applies the drop frame choice to the open project, keeping its files.
        /// </summary>
        public void Update()
        {
            _projectScope.SetDropFrame(IsDropframe);
        }

        public void Load(ProjectProperties projectProperties)
        {
            ProjectFormat = projectProperties.ProjectFormat;
            Width = projectProperties.Width;
            Height = projectProperties.Height;
            Framerate = projectProperties.Framerate;
            IsDropframe = projectProperties.Dropframe;
            AudioBitrate = projectProperties.AudioBitrate;
            AudioChannels = projectProperties.AudioChannels;
            FirstFileDeterminesFormat = projectProperties.FirstFileDeterminesFormat;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}

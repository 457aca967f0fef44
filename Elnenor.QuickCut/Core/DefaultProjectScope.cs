/*
 * Holds the state of one editing project (the playlist of source files, the active item and the
 * project properties) and connects it to the player, file persister, recent-projects list,
 * validators and joiners that MEF imports supply. Adding a file reads its media info, may let that
 * first file fix the project format and size, runs the validators, then appends an item. Apply
 * resets the file list and selection, so Load and AddFile add files only after calling it. Joining
 * turns marker regions into tick-based join items, picks a joiner by the first source's extension,
 * runs it on a long-running task and reports the end on the caller's synchronization context.
 * IsModified is set by edits and Apply and cleared by Load and Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using log4net;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Services;
using Elnenor.QuickCut.UI.ViewModels;
using Elnenor.QuickCut.Utils;
using Elnenor.QuickCut.Validation;
using System.Threading.Tasks;
using System.Threading;

namespace Elnenor.QuickCut.Core
{
    /// <summary>
    /// The shared creation policy makes MEF create one instance per container, so every importer of
    /// IProjectScope sees the same playlist and properties.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IProjectScope))]
    public class DefaultProjectScope : IProjectScope
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DefaultProjectScope));

        /// <summary>
        /// Lazy with metadata lets capabilities be read without constructing any joiner; a joiner
        /// is created only when its Value is read, in Joiners or JoinRegions.
        /// </summary>
        [ImportMany]
        internal Lazy<IVideoJoiner, IVideoJoinerCapabilities>[] m_joiners;

        /// <summary>
        /// AddFile checks this for null, and treats no validators as every check passing.
        /// </summary>
        [ImportMany]
        internal IEnumerable<IValidator> m_validators;

        [Import]
        internal IMediaInfoExtractor m_MediaInfoExtractor;

        [Import]
        internal IPlayerService m_playerService;

        [Import]
        internal IProjectFilePersister m_projectFilePersister;

        [Import]
        internal IRecentProjectsController m_recentProjectsController;

        private PlaylistItem m_activeItem;
        private ProjectProperties m_projectProperties;

        [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        private List<PlaylistItem> m_files;

        /// <summary>
        /// True after any edit or Apply, including the one in the constructor; reset by Load and
        /// Save.
        /// </summary>
        private bool m_isModified;

        public DefaultProjectScope()
        {
            // Files must exist before Apply, which clears it. Because the active item is already
            // null, SetActiveItem returns early and never reaches the player service, which is not
            // yet imported here.
            Files = new List<PlaylistItem>();
            m_projectProperties = new ProjectProperties();
            Apply(m_projectProperties);
        }

        public event EventHandler<PlaylistEventArgs> ActivePlaylistItemChanging;
        
        public event EventHandler<PlaylistEventArgs> ActivePlaylistItemChanged;
        
        public event EventHandler<ProjectPropertiesChangedEventArgs> ProjectPropertiesChanged;
        
        public event EventHandler<JoinProcessStartedEventArgs> JoinProcessStarted;
        
        public event EventHandler<JoinProcessEndedEventArgs> JoinProcessEnded;
        
        public event EventHandler FilesChanged;

        /// <summary>
        /// Writes the flag directly, so no ProjectPropertiesChanged is raised and IsModified is
        /// left as it was.
        /// </summary>
        public void SetDropFrame(bool dropframe)
        {
            m_projectProperties.Dropframe = dropframe;
        }

        public event EventHandler<FileValidationFailedEventArgs> FileValidationFailed;

        public PlaylistItem ActiveItem
        {
            get
            {
                return m_activeItem;
            }
        }

        /// <summary>
        /// The same reference returns early, with no events and no player reload. Changing is
        /// raised while ActiveItem is still the old item and Changed after, both carrying the new
        /// item, which may be null.
        /// </summary>
        public void SetActiveItem(PlaylistItem item)
        {
            if (m_activeItem == item)
            {
                return;
            }

            OnActivePlaylistItemChanging(new PlaylistEventArgs
                                        {
                                            Item = item
                                        });

            m_activeItem = item;

            OnActivePlaylistItemChanged(new PlaylistEventArgs
                                        {
                                            Item = item
                                        });

            // Clearing the selection leaves the player as it is; a new item is opened and rewound
            // to its start.
            if (item != null)
            {
                // open & seek to base pos
                m_playerService.Open(item.Source);
                m_playerService.Position = 0L;
            }
        }

        public string[] GetProjectFormats()
        {
            return JoinerCapabilities.Select(e => e.ProjectFormat).ToArray();
        }

        public IVideoJoinerCapabilities GetJoinerCapabilities()
        {
            // Null when no imported joiner declares the current ProjectFormat.
            return JoinerCapabilities.FirstOrDefault(e => e.ProjectFormat == ProjectProperties.ProjectFormat);
        }

        /// <summary>
        /// When the active item is removed, both events carry the removed item, while ActiveItem
        /// becomes null between them. Changing fires whenever the item is active, even if Remove
        /// then finds nothing.
        /// </summary>
        public bool RemoveItem(PlaylistItem item)
        {
            if (ActiveItem == item)
            {
                OnActivePlaylistItemChanging(new PlaylistEventArgs
                                            {
                                                Item = item
                                            });
            }

            var result = Files.Remove(item);
            // An existing true is kept; otherwise the flag becomes true only if something was
            // removed.
            IsModified = IsModified ? true : result;

            if (ActiveItem == item)
            {
                m_activeItem = null;
                OnActivePlaylistItemChanged(new PlaylistEventArgs
                                            {
                                                Item = item
                                            });
            }

            if (result)
            {
                OnFilesChanged();
            }

            return result;
        }
        
        /// <summary>
        /// Drops the playlist and selection, replaces the properties object by reference and marks
        /// the project modified; any files wanted afterwards must be added after this call.
        /// </summary>
        public void Apply(ProjectProperties projectProperties)
        {
            Files.Clear();
            SetActiveItem(null);
            m_projectProperties = projectProperties;
            IsModified = true;
            OnProjectPropertiesChanged(new ProjectPropertiesChangedEventArgs(m_projectProperties));
        }

        public void Load(string fileName)
        {
            // Any exception is logged and swallowed, so the caller gets no failure signal; if a
            // step after the persister call throws, the earlier steps stay applied.
            try
            {
                ProjectFileModel model = m_projectFilePersister.Load(fileName);
                Apply(model.Properties);
                Files.Clear();
                Files.AddRange(model.Files);
                // Apply just set the flag, so it is reset here for a freshly loaded project.
                IsModified = false;
                // An empty model leaves ActiveItem null; otherwise the first file opens in the
                // player.
                SetActiveItem(model.Files.FirstOrDefault());
                m_recentProjectsController.AddOrIncrease(fileName);
                // Together with the one inside Apply, ProjectPropertiesChanged fires twice per
                // Load, and FilesChanged not at all.
                OnProjectPropertiesChanged(new ProjectPropertiesChangedEventArgs(model.Properties));
            }
            catch (Exception ex)
            {
                Log.Error("Could not open file!", ex);
            }

        }
        
        public void Save(string fileName)
        {
            var projectModel = new ProjectFileModel();
            // The model shares the live list and properties object. If the persister throws, the
            // recent list and IsModified are left untouched.
            projectModel.Files = Files;
            projectModel.Properties = ProjectProperties;
            m_projectFilePersister.Save(projectModel, fileName);
            m_recentProjectsController.AddOrIncrease(fileName);
            IsModified = false;
        }

        public List<PlaylistItem> Files
        {
            get
            {
                return m_files;
            }
            private set
            {
                m_files = value;
            }
        }

        public ProjectProperties ProjectProperties
        {
            get
            {
                return m_projectProperties;
            }
        }

        public List<IVideoJoiner> Joiners
        {
            get
            {
                // Reading Value creates every joiner; with no imports the list is empty.
                return (m_joiners ?? new Lazy<IVideoJoiner, IVideoJoinerCapabilities>[0])
                    .Select(x => x.Value)
                    .ToList();
            }
        }

        public List<IVideoJoinerCapabilities> JoinerCapabilities
        {
            get
            {
                return (m_joiners ?? new Lazy<IVideoJoiner, IVideoJoinerCapabilities>[0])
                    .Select(x => x.Metadata)
                    .ToList();
            }
        }

        public bool IsModified
        {
            get
            {
                return m_isModified;
            }
            private set
            {
                m_isModified = value;
            }
        }

        /// <summary>
        /// Returns true once a join has been started, not when it succeeds; the outcome arrives in
        /// JoinProcessEnded.
        /// </summary>
        public bool JoinRegions(JoinListItem[] items, string outputFileName)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            if (outputFileName == null)
            {
                throw new ArgumentNullException("outputFileName");
            }

            if (items.Length == 0)
            {
                return false;
            }

            // Only the first item's extension chooses the joiner. Path.GetExtension keeps the dot,
            // so "clip.MP4" gives ".MP4", which matches an allowed ".mp4" case-insensitively; the
            // first joiner in import order with a match wins.
            var extension = Path.GetExtension(items[0].Source);
            var topJoiner = m_joiners.FirstOrDefault(
                x => x.Metadata.AllowedExtensions.Any(
                    allowed => string.Compare(extension, allowed, StringComparison.InvariantCultureIgnoreCase) == 0));
            if (topJoiner == null)
            {
                return false;
            }

            var worker = topJoiner.Value;
            // The token source goes out with JoinProcessStarted so subscribers can cancel; the
            // same token reaches the task and Join.
            var cancellationTokenSource = new CancellationTokenSource();
            OnJoinProcessStarted(new JoinProcessStartedEventArgs
                                {
                                    VideoJoiner = worker,
                                    TokenSource = cancellationTokenSource
                                });

            // The continuation runs on the caller's synchronization context, so
            // FromCurrentSynchronizationContext throws InvalidOperationException when
            // SynchronizationContext.Current is null. A faulted Join becomes an error result
            // carrying the innermost exception's message.
            Task.Factory.StartNew(() => worker.Join(items, outputFileName, cancellationTokenSource.Token),
                                  cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default)
                        .ContinueWith(
                            task =>
                            OnJoinProcessEnded(new JoinProcessEndedEventArgs
                                              {
                                                  VideoJoiner = worker,
                                                  Result = task.IsFaulted ? JoinResult.Error(task.Exception.GetBaseException().Message) : task.Result
                                              }),
                            CancellationToken.None,
                            TaskContinuationOptions.None,
                            TaskScheduler.FromCurrentSynchronizationContext());

            return true;
        }

        public bool JoinPlaylist(string outputFileName)
        {
            // Flattens regions in playlist order, then region order. Files without regions add
            // nothing, and if none has any, the empty array makes JoinRegions return false.
            var joinItems =
                from item in Files
                from region in item.MarkerRegions
                select
                    new JoinListItem
                    {
                        // Region bounds are seconds; times 10,000,000 ticks per second, 1.5 s
                        // gives 15,000,000 ticks, and the cast drops any fraction.
                        IN = (long)(region.Start * TimeSpan.TicksPerSecond),
                        OUT = (long)(region.End * TimeSpan.TicksPerSecond),
                        Source = item.Source,
                        FrameRate = ProjectProperties.Framerate
                    };

            var joinItemArray = joinItems.ToArray();
            return JoinRegions(joinItemArray, outputFileName);
        }

        public bool AddFile(string file)
        {
            var mediaInfo = m_MediaInfoExtractor.GetInfo(file);

            if (ProjectProperties.FirstFileDeterminesFormat)
            {
                // The loop does not stop at a match, so when several joiners accept the format the
                // last one in import order sets ProjectFormat.
                foreach (var joinerCap in JoinerCapabilities)
                {
                    if (joinerCap.MediaInfoFormats != null && joinerCap.MediaInfoFormats.Length > 0
                        && Array.IndexOf(joinerCap.MediaInfoFormats, mediaInfo.Format) >= 0)
                    {
                        ProjectProperties.ProjectFormat = joinerCap.ProjectFormat;
                        ProjectProperties.FirstFileDeterminesFormat = false;
                    }
                }

                // No joiner recognised the format, so the file is refused without adding it or
                // raising any event.
                if (ProjectProperties.FirstFileDeterminesFormat)
                {
                    // still not done - no joiner found
                    return false;
                }

                ProjectProperties.Width = mediaInfo.Width;
                ProjectProperties.Height = mediaInfo.Height;
                ProjectProperties.Framerate = mediaInfo.FrameRate;
                // Drop frame is kept only when CasTimeCalculator.IsNTSCFrameRate accepts the
                // file's frame rate.
                if (ProjectProperties.Dropframe && !CasTimeCalculator.IsNTSCFrameRate(mediaInfo.FrameRate))
                {
                    ProjectProperties.Dropframe = false;
                }

                // Re-applying the same object raises ProjectPropertiesChanged but also clears
                // Files and the selection, so files already listed are dropped and this file
                // becomes the first.
                Apply(ProjectProperties);
            }

            if (m_validators != null)
            {
                // The first failing validator raises FileValidationFailed and stops; property
                // changes made above remain even then.
                foreach (var validator in m_validators)
                {
                    ValidationResult valid = validator.Validate(ProjectProperties, mediaInfo);
                    if (!valid.IsValid)
                    {
                        OnFileValidationFailed(new FileValidationFailedEventArgs
                        {
                            Reason = valid.Message,
                            Source = file
                        });
                        return false;
                    }
                }
            }

            // New items start with no regions and add nothing to JoinPlaylist until regions are
            // marked.
            Files.Add(new PlaylistItem
                     {
                         Source = file,
                         MarkerRegions = new List<MarkerRegion>()
                     });

            IsModified = true;

            // Only a file added to an empty playlist is selected automatically, which opens it in
            // the player.
            if (Files.Count == 1)
            {
                SetActiveItem(Files.First());
            }

            OnFilesChanged();
            return true;
        }

        protected virtual void OnActivePlaylistItemChanging(PlaylistEventArgs e)
        {
            // Copying the delegate to a local keeps an unsubscribe on another thread, between the
            // null check and the call, from causing a null dereference; the other raisers below do
            // the same.
            EventHandler<PlaylistEventArgs> handler = ActivePlaylistItemChanging;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnActivePlaylistItemChanged(PlaylistEventArgs e)
        {
            EventHandler<PlaylistEventArgs> handler = ActivePlaylistItemChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnFilesChanged()
        {
            EventHandler handler = FilesChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnJoinProcessStarted(JoinProcessStartedEventArgs e)
        {
            EventHandler<JoinProcessStartedEventArgs> handler = JoinProcessStarted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnJoinProcessEnded(JoinProcessEndedEventArgs e)
        {
            EventHandler<JoinProcessEndedEventArgs> handler = JoinProcessEnded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised by Apply, and a second time at the end of Load.
        /// </summary>
        protected virtual void OnProjectPropertiesChanged(ProjectPropertiesChangedEventArgs e)
        {
            EventHandler<ProjectPropertiesChangedEventArgs> handler = ProjectPropertiesChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised at most once per AddFile call, for the first validator that fails.
        /// </summary>
        protected virtual void OnFileValidationFailed(FileValidationFailedEventArgs e)
        {
            EventHandler<FileValidationFailedEventArgs> handler = FileValidationFailed;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}

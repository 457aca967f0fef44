/*
 * Exposes playback of the active playlist item to the preview view by forwarding commands to the
 * player service and turning player and project events into ModelChanged and VideoLoaded
 * notifications. As a shared MEF part, one instance holds these subscriptions for every importer.
 * Changing the active item, or project properties that leave the player on another file, closes
 * the player; any player state change or video load raises ModelChanged so the view re-reads
 * IsPlaying and IsLoaded.
 */
namespace Elnenor.QuickCut.UI.ViewModels
{
    using System;
    using System.ComponentModel.Composition;

    using Elnenor.QuickCut.Core;
    using Elnenor.QuickCut.Services;

    [Export(typeof(IPreviewViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DefaultPreviewViewModel : IPreviewViewModel
    {
        private readonly IPlayerService _playerService;
        private readonly IProjectScope _projectScope;

        [ImportingConstructor]
        public DefaultPreviewViewModel(IPlayerService playerService, IProjectScope projectScope)
        {
            _playerService = playerService;
            _projectScope = projectScope;

            _projectScope.ProjectPropertiesChanged += new EventHandler<ProjectPropertiesChangedEventArgs>(ProjectPropertiesChanged);
            _projectScope.ActivePlaylistItemChanged += new EventHandler<PlaylistEventArgs>(ProjectScopeActivePlaylistItemChanged);
            _playerService.PlayerStateChanged += new EventHandler<PlayerStateChangedEventArgs>(PlayerServicePlayerStateChanged);
            _playerService.VideoLoaded += new EventHandler<VideoEventArgs>(PlayerServiceVideoLoaded);
        }

        private void ProjectScopeActivePlaylistItemChanged(object sender, QuickCut.Core.PlaylistEventArgs e)
        {
            // The current video is closed before notifying, so the view refreshes against an empty
            // player rather than the previous item's file.
            _playerService.Close();
            OnModelChanged();
        }

        private void PlayerServiceVideoLoaded(object sender, VideoEventArgs e)
        {
            // VideoLoaded fires first, then ModelChanged, letting view code react to the new video
            // before it refreshes its state.
            OnVideoLoaded();
            OnModelChanged();
        }

        public event EventHandler ModelChanged;
        public event EventHandler VideoLoaded;

        protected virtual void OnVideoLoaded()
        {
            var handler = VideoLoaded;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public bool IsPlaying
        {
            get { return _playerService.IsPlaying; }
        }

        public bool IsLoaded
        {
            // Loaded means the player holds a file path that is not null, empty or whitespace.
            get { return !string.IsNullOrWhiteSpace(_playerService.File); }
        }

        public void Play()
        {
            _playerService.Play();
        }

        public void Pause()
        {
            _playerService.Pause();
        }

        public void Stop()
        {
            _playerService.Stop();
        }

        public void SetVolume(int volume)
        {
            // Scales the incoming value by 100 before passing it on, so 5 becomes 500.
            _playerService.Volume = volume * 100;
        }

        public void GoToNextFrame()
        {
            // Steps by a one-frame time code and then pauses, so the preview rests on that frame;
            // GoToPrevFrame uses -1 to step back.
            _playerService.Jump(new TimeCode(0, 0, 0, 1));
            _playerService.Pause();
        }

        public void GoToPrevFrame()
        {
            _playerService.Jump(new TimeCode(0, 0, 0, -1));
            _playerService.Pause();
        }

        public void AppendFile(string file)
        {
            _projectScope.AddFile(file);
        }

        protected virtual void OnModelChanged()
        {
            var handler = ModelChanged;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void PlayerServicePlayerStateChanged(object sender, PlayerStateChangedEventArgs e)
        {
            OnModelChanged();
        }

        private void ProjectPropertiesChanged(object sender, QuickCut.Core.ProjectPropertiesChangedEventArgs e)
        {
            // Closes the player when there is no active item or the loaded file differs from the
            // active item's Source; a matching file is left open and no event is raised.
            if (_projectScope.ActiveItem == null || _playerService.File != _projectScope.ActiveItem.Source)
            {
                _playerService.Close();
                OnModelChanged();
            }
        }
    }
}

namespace Elnenor.QuickCut.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using Elnenor.QuickCut.Core;
    using Elnenor.QuickCut.Models;
    using Elnenor.QuickCut.Services;

    [Export(typeof(ITimelineViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DefaultTimelineViewModel : ITimelineViewModel
    {
        private readonly IPlayerService _playerService;
        private readonly IProjectScope _projectScope;

        [ImportingConstructor]
        public DefaultTimelineViewModel(IPlayerService playerService, IProjectScope projectScope)
        {
            _playerService = playerService;
            _projectScope = projectScope;

            _projectScope.ActivePlaylistItemChanging += new EventHandler<PlaylistEventArgs>(ProjectScopeActivePlaylistItemChanging);
            _projectScope.ActivePlaylistItemChanged += new EventHandler<PlaylistEventArgs>(ProjectScopeActivePlaylistItemChanged);
            _playerService.VideoLoaded += new EventHandler<VideoEventArgs>(PlayerServiceVideoLoaded);
        }

        public event EventHandler ModelChanged;
        public event EventHandler ModelChanging;

        /// <summary>
        /// The regions of the active playlist item.
        /// </summary>
        public List<MarkerRegion> MarkerRegions
        {
            get { return _projectScope.ActiveItem == null ? null : _projectScope.ActiveItem.MarkerRegions; }
            set
            {
                if (_projectScope.ActiveItem != null)
                {
                    _projectScope.ActiveItem.MarkerRegions = value;
                }
            }
        }

        public long Duration
        {
            get { return _playerService.Duration; }
        }

        public long Position
        {
            get { return _playerService.Position; }
            set { _playerService.Position = value; }
        }

        public double Framerate
        {
            get { return _playerService.Framerate; }
        }

        public bool DropFrame
        {
            get { return _projectScope.ProjectProperties.Dropframe; }
        }

        public void Seek(TimeCode position)
        {
            _playerService.Position = position.ToDSTime(Framerate, DropFrame);
        }

        public void Jump(TimeCode tc)
        {
            _playerService.Jump(tc);
        }

        /// <summary>
        /// Joins the one region of the active item into the output file.
        /// </summary>
        public bool Export(MarkerRegion region, string outputFileName)
        {
            var item = new JoinListItem
                       {
                           IN = (long)(region.Start * TimeSpan.TicksPerSecond),
                           OUT = (long)(region.End * TimeSpan.TicksPerSecond),
                           Source = _projectScope.ActiveItem.Source,
                           FrameRate = _projectScope.ProjectProperties.Framerate
                       };

            return _projectScope.JoinRegions(new[] { item }, outputFileName);
        }

        public IVideoJoinerCapabilities GetJoinerCapabilities()
        {
            return _projectScope.GetJoinerCapabilities();
        }

        protected virtual void OnModelChanging()
        {
            var handler = ModelChanging;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnModelChanged()
        {
            var handler = ModelChanged;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void ProjectScopeActivePlaylistItemChanging(object sender, PlaylistEventArgs e)
        {
            OnModelChanging();
        }

        private void ProjectScopeActivePlaylistItemChanged(object sender, PlaylistEventArgs e)
        {
            OnModelChanged();
        }

        private void PlayerServiceVideoLoaded(object sender, VideoEventArgs e)
        {
            OnModelChanged();
        }
    }
}

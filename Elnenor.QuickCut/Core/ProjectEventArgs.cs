using System;
using System.Threading;
using Elnenor.QuickCut.Models;

namespace Elnenor.QuickCut.Core
{
    public class PlaylistEventArgs : EventArgs
    {
        public PlaylistItem Item { get; set; }
    }

    public class FileValidationFailedEventArgs : EventArgs
    {
        public string Reason { get; set; }

        public string Source { get; set; }
    }

    public class ProjectPropertiesChangedEventArgs : EventArgs
    {
        public ProjectPropertiesChangedEventArgs(ProjectProperties projectProperties)
        {
            ProjectProperties = projectProperties;
        }

        public ProjectProperties ProjectProperties { get; private set; }
    }

    public class JoinProcessStartedEventArgs : EventArgs
    {
        public IVideoJoiner VideoJoiner { get; set; }

        public CancellationTokenSource TokenSource { get; set; }
    }

    public class JoinProcessEndedEventArgs : EventArgs
    {
        public IVideoJoiner VideoJoiner { get; set; }

        public JoinResult Result { get; set; }
    }
}

using System;

namespace Elnenor.QuickCut.Services
{
    public class PlayerStateChangedEventArgs : EventArgs
    {
        #region Properties
        
        public bool IsStopped
        {
            get;
            set;
        }

        public bool IsCompleted
        {
            get;
            set;
        }

        public bool IsRunning
        {
            get;
            set;
        }

        public bool IsPaused
        {
            get;
            set;
        }

        public bool IsOpened
        {
            get;
            set;
        }

        public bool IsErrored
        {
            get;
            set;
        }

        public bool IsClosed
        {
            get;
            set;
        }

        #endregion
    }

    public class PlayerErrorEventArgs: EventArgs
    {
        #region Properties

        public int ErrorCode
        {
            get;
            set;
        }

        #endregion
    }

    public class VideoEventArgs : EventArgs
    {
        public VideoEventArgs(string source)
        {
            Source = source;
        }

        public string Source
        {
            get;
            set;
        }
    }
}

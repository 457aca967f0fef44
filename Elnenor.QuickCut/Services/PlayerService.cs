using System;
using System.Runtime.CompilerServices;

namespace Elnenor.QuickCut.Services
{
    public class PlayerStateChangedEventArgs : EventArgs
    {
        #region Properties
        
        public bool IsStopped
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsCompleted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsRunning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsPaused
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsOpened
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsErrored
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsClosed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        #endregion
    }

    public class PlayerErrorEventArgs: EventArgs
    {
        #region Properties

        public int ErrorCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        #endregion
    }

    public class VideoEventArgs : EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoEventArgs(string source)
        {
            Source = source;
        }

        public string Source
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}

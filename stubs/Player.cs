// Stand-in for Elnenor.MAM.Player, the media player (a renderer) that DefaultPlayerService drives.
// It draws nothing and produces no VU levels: Open reads the file's duration, frame rate and audio
// streams through Debian's libmediainfo, Play advances the position with real time to the end.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Elnenor.MAM.Player
{
    public delegate void VUMeterEvent(int stream, int[] channels);

    public delegate void ErrorEvent(int code);

    public delegate void StateEvent(MPlayerState state);

    public enum MPlayerState
    {
        STATE_UNKNOWN,
        STATE_OPEN,
        STATE_STOPPED,
        STATE_PAUSED,
        STATE_RUNNING,
        STATE_COMPLETED,
        STATE_ERROR,
    }

    public enum MPlayerRetVal
    {
        RT_OK,
        RT_ERR_OPEN_SOURCE_PARSER,
        RT_ERR_NO_VIDEO_STREAM,
        RT_ERR_NO_AUDIO_STREAM,
        RT_ERR_NOT_OPEN,
    }

    /// <summary>A media time in DirectShow units (100 ns).</summary>
    public struct MPlayerTime
    {
        public MPlayerTime(long dsUnits)
            : this()
        {
            InDSUnits = dsUnits;
        }

        public long InDSUnits { get; private set; }
    }

    public interface IMedia : IDisposable
    {
        event ErrorEvent OnError;
        event StateEvent OnState;

        MPlayerTime Duration { get; }
        MPlayerTime Position { get; set; }
        int AudioStreamCount { get; }
        int[] ActiveAudioStreams { get; }
        MPlayerState State { get; }
        bool UseVuMeterFilter { get; set; }

        MPlayerRetVal Open(string path);
        MPlayerRetVal Play();
        MPlayerRetVal Pause();
        MPlayerRetVal Stop(bool synchronous);
    }

    public interface IVideo
    {
        double FrameRate { get; }
        bool KeepAspectRatio { get; set; }

        void SetWnd(IntPtr handle);
        void RepaintVideo();
        void ResizeWND();
    }

    public interface IAudio
    {
        event VUMeterEvent OnVUMeter;

        int Volume { get; set; }
        int Balance { get; set; }

        int GetChannelCount(int stream);
    }

    public class CMediaPlayer : IMedia, IVideo, IAudio
    {
        private const int StreamGeneral = 0;
        private const int StreamVideo = 1;
        private const int StreamAudio = 2;

        private readonly object sync = new object();
        private Timer endTimer;
        private long duration;
        private long basePosition;
        private DateTime runningSince;
        private MPlayerState state = MPlayerState.STATE_UNKNOWN;
        private int[] audioChannels = new int[0];

        public event ErrorEvent OnError;
        public event StateEvent OnState;
        public event VUMeterEvent OnVUMeter;

        public static MPlayerTime CreateTimeWithDSUnits(long dsUnits, double frameRate)
        {
            return new MPlayerTime(dsUnits);
        }

        public MPlayerTime Duration
        {
            get { return new MPlayerTime(duration); }
        }

        public MPlayerTime Position
        {
            get
            {
                lock (sync)
                {
                    return new MPlayerTime(CurrentPosition());
                }
            }
            set
            {
                lock (sync)
                {
                    basePosition = Math.Max(0, Math.Min(value.InDSUnits, duration));
                    if (state == MPlayerState.STATE_RUNNING)
                    {
                        StartRunning();
                    }
                }
            }
        }

        public double FrameRate { get; private set; }

        public int AudioStreamCount
        {
            get { return audioChannels.Length; }
        }

        public int[] ActiveAudioStreams
        {
            get
            {
                var streams = new int[audioChannels.Length];
                for (int i = 0; i < streams.Length; i++)
                {
                    streams[i] = i;
                }
                return streams;
            }
        }

        public MPlayerState State
        {
            get { return state; }
        }

        public bool UseVuMeterFilter { get; set; }

        public bool KeepAspectRatio { get; set; }

        public int Volume { get; set; }

        public int Balance { get; set; }

        public MPlayerRetVal Open(string path)
        {
            IntPtr handle = MediaInfoA_New();
            try
            {
                if (MediaInfoA_Open(handle, path) == UIntPtr.Zero)
                {
                    var errorHandler = OnError;
                    if (errorHandler != null)
                    {
                        errorHandler((int)MPlayerRetVal.RT_ERR_OPEN_SOURCE_PARSER);
                    }
                    ChangeState(MPlayerState.STATE_ERROR);
                    return MPlayerRetVal.RT_ERR_OPEN_SOURCE_PARSER;
                }

                double milliseconds, frameRate;
                double.TryParse(Get(handle, StreamGeneral, 0, "Duration"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out milliseconds);
                double.TryParse(Get(handle, StreamVideo, 0, "FrameRate"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out frameRate);
                duration = (long)(milliseconds * TimeSpan.TicksPerMillisecond);
                FrameRate = frameRate;

                audioChannels = new int[(int)MediaInfoA_Count_Get(handle, StreamAudio, new UIntPtr(ulong.MaxValue))];
                for (int i = 0; i < audioChannels.Length; i++)
                {
                    int.TryParse(Get(handle, StreamAudio, i, "Channels"), out audioChannels[i]);
                }

                ChangeState(MPlayerState.STATE_OPEN);

                if ((int)MediaInfoA_Count_Get(handle, StreamVideo, new UIntPtr(ulong.MaxValue)) == 0)
                {
                    return MPlayerRetVal.RT_ERR_NO_VIDEO_STREAM;
                }
                return audioChannels.Length == 0 ? MPlayerRetVal.RT_ERR_NO_AUDIO_STREAM : MPlayerRetVal.RT_OK;
            }
            finally
            {
                MediaInfoA_Close(handle);
                MediaInfoA_Delete(handle);
            }
        }

        public MPlayerRetVal Play()
        {
            lock (sync)
            {
                if (state == MPlayerState.STATE_UNKNOWN || state == MPlayerState.STATE_ERROR)
                {
                    return MPlayerRetVal.RT_ERR_NOT_OPEN;
                }
                StartRunning();
            }
            ChangeState(MPlayerState.STATE_RUNNING);
            return MPlayerRetVal.RT_OK;
        }

        public MPlayerRetVal Pause()
        {
            return Halt(MPlayerState.STATE_PAUSED);
        }

        public MPlayerRetVal Stop(bool synchronous)
        {
            return Halt(MPlayerState.STATE_STOPPED);
        }

        public int GetChannelCount(int stream)
        {
            return stream >= 0 && stream < audioChannels.Length ? audioChannels[stream] : 0;
        }

        public void SetWnd(IntPtr handle)
        {
        }

        public void RepaintVideo()
        {
        }

        public void ResizeWND()
        {
        }

        public void Dispose()
        {
            lock (sync)
            {
                StopTimer();
                state = MPlayerState.STATE_UNKNOWN;
            }
        }

        private MPlayerRetVal Halt(MPlayerState newState)
        {
            lock (sync)
            {
                if (state == MPlayerState.STATE_UNKNOWN || state == MPlayerState.STATE_ERROR)
                {
                    return MPlayerRetVal.RT_ERR_NOT_OPEN;
                }
                basePosition = CurrentPosition();
                StopTimer();
                state = newState;
            }
            ChangeState(newState);
            return MPlayerRetVal.RT_OK;
        }

        private long CurrentPosition()
        {
            if (state != MPlayerState.STATE_RUNNING)
            {
                return basePosition;
            }
            return Math.Min(duration, basePosition + (DateTime.UtcNow - runningSince).Ticks);
        }

        private void StartRunning()
        {
            StopTimer();
            state = MPlayerState.STATE_RUNNING;
            runningSince = DateTime.UtcNow;
            endTimer = new Timer(OnEndReached, null, TimeSpan.FromTicks(duration - basePosition), TimeSpan.FromMilliseconds(-1));
        }

        private void OnEndReached(object unused)
        {
            lock (sync)
            {
                if (state != MPlayerState.STATE_RUNNING)
                {
                    return;
                }
                basePosition = duration;
                StopTimer();
                state = MPlayerState.STATE_COMPLETED;
            }
            ChangeState(MPlayerState.STATE_COMPLETED);
        }

        private void StopTimer()
        {
            if (endTimer != null)
            {
                endTimer.Dispose();
                endTimer = null;
            }
        }

        private void ChangeState(MPlayerState newState)
        {
            state = newState;
            var handler = OnState;
            if (handler != null)
            {
                handler(newState);
            }
        }

        private static string Get(IntPtr handle, int streamKind, int streamNumber, string parameter)
        {
            return Marshal.PtrToStringAnsi(MediaInfoA_Get(handle, streamKind, new UIntPtr((uint)streamNumber), parameter, 1, 0));
        }

        [DllImport("libmediainfo.so.0")]
        private static extern IntPtr MediaInfoA_New();

        [DllImport("libmediainfo.so.0")]
        private static extern UIntPtr MediaInfoA_Open(IntPtr handle, string fileName);

        [DllImport("libmediainfo.so.0")]
        private static extern IntPtr MediaInfoA_Get(IntPtr handle, int streamKind, UIntPtr streamNumber, string parameter, int infoKind, int searchKind);

        [DllImport("libmediainfo.so.0")]
        private static extern UIntPtr MediaInfoA_Count_Get(IntPtr handle, int streamKind, UIntPtr streamNumber);

        [DllImport("libmediainfo.so.0")]
        private static extern void MediaInfoA_Close(IntPtr handle);

        [DllImport("libmediainfo.so.0")]
        private static extern void MediaInfoA_Delete(IntPtr handle);
    }
}

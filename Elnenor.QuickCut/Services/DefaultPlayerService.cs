/*
 * Wraps a CMediaPlayer behind IPlayerService as one shared MEF part that plays a file into a
 * window handle supplied by Init. Open needs that handle: it closes any earlier file, builds a new
 * player, hooks its error and state callbacks, resolves the path through the imported extractor,
 * attaches video and audio, then parks paused at zero and starts the timer. Position writes are
 * deferred: the setter only records the target, and the 333 ms tick applies the latest one, while
 * Jump seeks at once. Player callbacks become PlayerStateChanged, PlayerError and VumeterData
 * events. Close releases the file and any pending seek; after Dispose, Play, Stop, Pause, Open and
 * Resize throw.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Composition;

using log4net;

using Elnenor.MAM.Player;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Utils;

namespace Elnenor.QuickCut.Services {
    /// <summary>
    /// Shared policy makes every import of IPlayerService receive this same instance.
    /// </summary>
    [Export(typeof(IPlayerService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DefaultPlayerService : IPlayerService, IDisposable {
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultPlayerService));
        /// <summary>
        /// The same player object is cast to IVideo and IAudio in Open; either cast stays null when
        /// the file lacks that stream or nothing is open.
        /// </summary>
        private IMedia media;
        private IVideo video;
        private IAudio audio;
        /// <summary>
        /// Stays null until Init is called; Open refuses to run without it.
        /// </summary>
        private IntPtr? handle = null;
        private bool disposed = false;
        /// <summary>
        /// Kept apart from the player so the values survive Close and are reapplied to each newly
        /// opened file.
        /// </summary>
        private int m_Volume = 0;
        private int m_Balance = 0;
        /// <summary>
        /// A Windows Forms timer, so ticks run on the UI thread's message loop.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Pending seek target and its flag, written by the Position setter and consumed by the
        /// tick handler.
        /// </summary>
        private long timer_Position = 0;
        private bool timer_PositionChanged = false;

        /// <summary>
        /// Filled by MEF composition; Open uses it to map a file name to the path handed to the
        /// player.
        /// </summary>
        [Import]
        internal IMediaInfoExtractor m_MediaInfoExtractor;

        [ImportingConstructor]
        public DefaultPlayerService() {

            timer = new Timer();

            timer.Interval = 333;
            timer.Tick += HandleTimerCallback;

            // No player exists yet at this point, so this subscribes nothing; Open calls it again
            // once media is created.
            InitializeEvents();
        }


        #region Handling Timer Callback

        //This timer works on a timout of 333 ms and ckecks if a new position has been assigned.
        //A new position is assigned after jummping by a specific amount i.e 3 frames, 7 frames etc.
        //The new Position is asigned to the media player after timout.

        private void HandleTimerCallback(object sender, EventArgs e) {

            // Only the last value set within one interval is applied, so rapid repeated seeks
            // collapse into one; the flag is cleared first, so a seek that throws is dropped, not
            // retried.
            if(timer_PositionChanged && media != null && video != null) {
                timer_PositionChanged = false;
                try {
                    UpdatePosition(timer_Position);
                }
                catch {
                }
            }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Reports 0 whenever no file is open or the file has no video stream.
        /// </summary>
        public long Duration {
            get {
                if(media != null && video != null) {
                    return media.Duration.InDSUnits;
                }
                return 0;
            }
        }

        /// <summary>
        /// Reading right after a set still returns the old position until the next tick applies it.
        /// </summary>
        public long Position {
            get {
                if(media != null && video != null) {
                    return media.Position.InDSUnits;
                }
                return 0;
            }
            set {
                if(media != null && video != null) {
                    timer_Position = value;
                    timer_PositionChanged = true;
                }
            }
        }

        public string File {
            get;
            set;
        }

        public double Framerate {
            get {
                if(media != null && video != null) {
                    return video.FrameRate;
                }
                // Falls back to 25 when there is no video, which also feeds the time conversions
                // in Play, Stop and Open.
                return 25;
            }
        }

        public int AudioStreams {
            get {
                if(media != null) {
                    return media.AudioStreamCount;
                }
                return 0;
            }
        }


        public int[] ActiveAudioStreams {
            get {
                if(media != null) {
                    return media.ActiveAudioStreams;
                }
                // An empty array, not null, when no file is open.
                return new int[0];
            }
        }

        /// <summary>
        /// Sums channel counts over all active streams; for example two active stereo streams give
        /// 4.
        /// </summary>
        public int AudioChannelCount {
            get {
                if(audio == null) {
                    return 0;
                }
                int[] streams = ActiveAudioStreams;
                if(streams == null || streams.Length == 0) {
                    return 0;
                }
                if(streams.Length == 1) {
                    return audio.GetChannelCount(streams[0]);
                }
                else {
                    int count = 0;
                    for(int i = 0; i < streams.Length; i++) {
                        count += audio.GetChannelCount(streams[i]);
                    }
                    return count;
                }
            }
        }

        /// <summary>
        /// The value is stored even with no audio and pushed to the player on the next Open; player
        /// failures are ignored.
        /// </summary>
        public int Volume {
            get {
                return m_Volume;
            }
            set {
                m_Volume = value;
                if(audio != null) {
                    try {
                        audio.Volume = m_Volume;
                    }
                    catch {
                    }
                }
            }
        }

        public int Balance {
            get {
                return m_Balance;
            }
            set {
                m_Balance = value;
                if(audio != null) {
                    try {
                        audio.Balance = m_Balance;
                    }
                    catch {
                    }
                }
            }
        }

        public bool IsPlaying {
            get {
                return media != null && media.State == MPlayerState.STATE_RUNNING;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Seeks immediately relative to the player's current position, bypassing the timer; the
        /// frame rate is rounded up, so 29.97 becomes 30 with a difference of 0.03, which exceeds
        /// 0.01 and adds 1000 units, while 25 adds nothing.
        /// </summary>
        public void Jump(TimeCode tc) {

            double rndFrameRate = Math.Ceiling(Framerate);
            double fFrameRateDiv = rndFrameRate - Framerate;

            //In case of a fractional framerate i.e. 29.97 add another 1000 DS units
            if(fFrameRateDiv > 0.01) {
                UpdatePosition(Position + tc.ToDSTime(Math.Ceiling(Framerate), false) + 1000);
            }
            else {
                UpdatePosition(Position + tc.ToDSTime(Math.Ceiling(Framerate), false));
            }
        }

        public event VUMeterEvent VumeterData;
        public event EventHandler<PlayerErrorEventArgs> PlayerError;
        public event EventHandler<PlayerStateChangedEventArgs> PlayerStateChanged;
        public event EventHandler<VideoEventArgs> VideoLoading;
        public event EventHandler<VideoEventArgs> VideoLoaded;

        /// <summary>
        /// Converts using the video frame rate and repaints so the new frame shows even while
        /// paused.
        /// </summary>
        private void UpdatePosition(long position) {
            if(media != null && video != null) {
                media.Position = CMediaPlayer.CreateTimeWithDSUnits(position, video.FrameRate);
                video.RepaintVideo();
            }
        }

        public void Play() {
            if(disposed) {
                throw new ObjectDisposedException("DefaultPlayerService");
            }
            if(media == null) {
                return;
            }
            // When playback sits exactly at the end, it rewinds to zero so Play restarts the file.
            if(media.Position.InDSUnits == media.Duration.InDSUnits) {
                media.Position = CMediaPlayer.CreateTimeWithDSUnits(0, Framerate);
            }
            media.Play();
        }

        public void Stop() {
            if(disposed) {
                throw new ObjectDisposedException("DefaultPlayerService");
            }
            if(media == null) {
                return;
            }
            MPlayerRetVal rt = media.Stop(true);

            if(rt == MPlayerRetVal.RT_OK) {
                //The stop method did not reset the position
                media.Position = CMediaPlayer.CreateTimeWithDSUnits(0, Framerate);
            }
        }

        public void Pause() {
            if(disposed) {
                throw new ObjectDisposedException("DefaultPlayerService");
            }
            if(media == null) {
                return;
            }
            media.Pause();
        }

        /// <summary>
        /// Does nothing to the player when nothing is open; events are unhooked before disposal so
        /// no callbacks arrive from the released player.
        /// </summary>
        public void Close() {
            if(media != null) {
                UninitEvents();
                media.Dispose();
                media = null;
                audio = null;
                video = null;
                File = null;

                OnStateChanged(new PlayerStateChangedEventArgs { IsClosed = true });

            }
            // Stopping the timer and clearing the pending seek keeps an old target from being
            // applied to the next file.
            if(timer.Enabled) {
                timer.Enabled = false;
            }
            timer_PositionChanged = false;
            timer_Position = 0;
        }

        /// <summary>
        /// Returns false when the player rejects the file or any exception is thrown; missing video
        /// or missing audio alone is not a failure.
        /// </summary>
        public bool Open(string fileName) {
            if(disposed) {
                throw new ObjectDisposedException("DefaultPlayerService");
            }
            if(!handle.HasValue) {
                throw new InvalidOperationException("Player not initialized");
            }

            if(media != null) {
                Close();
            }

            media = new CMediaPlayer();

            media.UseVuMeterFilter = true; //You need this to get the VUMeter event from the Player

            InitializeEvents();

            // Raised before the open attempt, so on failure no VideoLoaded follows.
            OnVideoLoading(new VideoEventArgs(fileName));

            try {
                bool novideo = false;
                bool noaudio = false;
                string play_path = m_MediaInfoExtractor.GetPlayPath(fileName);
                MPlayerRetVal rt = media.Open(play_path);
                if(rt != MPlayerRetVal.RT_OK) {

                    if(rt == MPlayerRetVal.RT_ERR_NO_VIDEO_STREAM) {
                        novideo = true;
                    }
                    else if(rt == MPlayerRetVal.RT_ERR_NO_AUDIO_STREAM) {
                        noaudio = true;
                    }
                    else if(rt == MPlayerRetVal.RT_ERR_OPEN_SOURCE_PARSER) {
                        //Source could not get opened -> bad file, codec, etc...
                        Close();
                        return false;
                    }
                    else {
                        Close();
                        return false;
                    }
                }
                // Video is bound to the handle given to Init.
                if(!novideo) {
                    video = media as IVideo;
                    video.SetWnd(handle.Value);
                    video.KeepAspectRatio = true;
                }
                if(!noaudio) {
                    audio = media as IAudio;
                    // Going through the properties pushes the stored volume and balance into the
                    // new audio interface.
                    Volume = m_Volume;
                    Balance = m_Balance;
                    // The VU meter handler is attached only when at least one audio stream is
                    // active.
                    if(media.ActiveAudioStreams.Length>0)
                        audio.OnVUMeter += HandleAudioOnVUMeter;
                }

                File = fileName;

                // Leaves the file loaded at the start and paused rather than playing.
                media.Position = CMediaPlayer.CreateTimeWithDSUnits(0, Framerate);
                media.Pause();


                // Also starts the seek timer, which Close had stopped.
                OnVideoLoaded(new VideoEventArgs(fileName));
            }
            catch(Exception ex) {
                log.Error("Unable to open file", ex);
                return false;
            }
            return true;
        }

        private void HandleAudioOnVUMeter(int nStream, int[] Channels)
        {
            if (VumeterData != null)
                VumeterData(nStream, Channels);
        }

        /// <summary>
        /// Must be called before Open.
        /// </summary>
        public void Init(IntPtr handle) {
            this.handle = handle;
        }

        /// <summary>
        /// Only acts when a file with video is open.
        /// </summary>
        public void Resize() {
            if(disposed) {
                throw new ObjectDisposedException("DefaultPlayerService");
            }
            if(video == null || media == null) {
                return;
            }
            video.RepaintVideo();
            video.ResizeWND();
        }

        #endregion

        #region Events

        protected virtual void OnVideoLoading(VideoEventArgs e) {
            if(VideoLoading != null) {
                VideoLoading(this, e);
            }
        }

        protected virtual void OnVideoLoaded(VideoEventArgs e) {
            if(!timer.Enabled) {
                timer.Start();
            }
            if(VideoLoaded != null) {
                VideoLoaded(this, e);
            }
        }

        #endregion
        #region Event Handling

        private void InitializeEvents() {
            if(media != null) {
                media.OnError += HandleMediaOnError;
                media.OnState += HandleMediaOnState;
            }
        }

        private void UninitEvents() {
            if(media != null) {
                media.OnError -= HandleMediaOnError;
                media.OnState -= HandleMediaOnState;
            }
        }

        /// <summary>
        /// At most one flag is set per state; both error and unknown states count as errored.
        /// </summary>
        private void HandleMediaOnState(MPlayerState state) {
            PlayerStateChangedEventArgs e = new PlayerStateChangedEventArgs();
            e.IsStopped = state == MPlayerState.STATE_STOPPED;
            e.IsCompleted = state == MPlayerState.STATE_COMPLETED;
            e.IsRunning = state == MPlayerState.STATE_RUNNING;
            e.IsPaused = state == MPlayerState.STATE_PAUSED;
            e.IsOpened = state == MPlayerState.STATE_OPEN;
            e.IsErrored = state == MPlayerState.STATE_ERROR || state == MPlayerState.STATE_UNKNOWN;

            OnStateChanged(e);
        }

        private void HandleMediaOnError(int code) {
            OnPlayerError(new PlayerErrorEventArgs { ErrorCode = code });
        }

        protected virtual void OnPlayerError(PlayerErrorEventArgs e) {
            if(PlayerError != null) {
                PlayerError(this, e);
            }
        }

        protected virtual void OnStateChanged(PlayerStateChangedEventArgs e) {
            if(PlayerStateChanged != null) {
                PlayerStateChanged(this, e);
            }
        }

        #endregion

        #region Dispose

        public void Dispose() {
            Dispose(true);
        }

        /// <summary>
        /// With disposing false only the event handlers are detached; the flag makes repeated calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(!disposed) {
                if(disposing && media != null) {
                    media.Dispose();
                }
                if(disposing) {
                    timer.Dispose();
                }
                UninitEvents();
                disposed = true;
            }
        }
        #endregion
    }
}

/*
 * Contract for a disposable media player bound to a window handle through Init. It exposes file,
 * timing, audio and volume state, transport commands, and events for errors, state changes, video
 * loading and VU meter data.
 */
using System;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.MAM.Player;

namespace Elnenor.QuickCut.Services
{
    public interface IPlayerService : IDisposable
    {
        event EventHandler<PlayerErrorEventArgs> PlayerError;
        event EventHandler<PlayerStateChangedEventArgs> PlayerStateChanged;
        event EventHandler<VideoEventArgs> VideoLoading;
        event EventHandler<VideoEventArgs> VideoLoaded;
        event VUMeterEvent VumeterData;
        void Init(IntPtr handle);

        string File { get; set; }
        long Duration { get; }
        long Position { get; set;}
        double Framerate { get; }
        int AudioStreams { get; }
        int[] ActiveAudioStreams { get; }
        int AudioChannelCount { get; }
        int Volume { get; set; }
        int Balance { get; set; }
        bool IsPlaying { get; }

        /// <summary>
        /// Open returns a bool to report success; Jump takes a TimeCode, while Position is a raw
        /// long.
        /// </summary>
        bool Open(string fileName); void Jump(TimeCode tc);
        void Play();
        void Stop();
        void Pause();
        void Resize();
        void Close();
    }

   

}

/*
 * View model contract for the preview player: transport, volume, frame stepping and appending
 * files, with model-changed and video-loaded events.
 */
namespace Elnenor.QuickCut.UI.ViewModels
{
    public interface IPreviewViewModel
    {
        event System.EventHandler ModelChanged;
        event System.EventHandler VideoLoaded;
        void Play();
        void Pause();
        void Stop();
        bool IsPlaying { get; }
        bool IsLoaded { get; }
        void SetVolume(int volume);
        void GoToNextFrame();
        void GoToPrevFrame();
        void AppendFile(string file);


    }
}

/*
 * Bindable contract for project settings: size, frame rate, drop frame, audio and format, along
 * with default choices, a view mode, and Create, Update and Load operations. Load takes
 * ProjectProperties.
 */
using System.ComponentModel;

namespace Elnenor.QuickCut.UI.ViewModels
{
    public interface IProjectSettingsViewModel : INotifyPropertyChanged
    {
        double[] DefaultFramerates { get; }
        int[] DefaultBitrates { get; }
        int Width { get; set; }
        int Height { get; set; }
        double Framerate { get; set; }
        bool IsDropframe { get; set; }
        int AudioBitrate { get; set; }
        int AudioChannels { get; set; }  
        
        string ProjectFormat { get; set; }
        string[] ProjectFormats { get; set; }
        bool FirstFileDeterminesFormat { get; set; }

        /// <summary>
        /// Mode is a ProjectSettingsViewMode, whose default value is None.
        /// </summary>
        ProjectSettingsViewMode Mode { get; set; }

        bool CanEdit { get; set; }
        void Create();
        void Update();
        void Load(Models.ProjectProperties projectProperties);


    }
}

/*
 * Timeline view model contract: marker regions, duration, position, frame rate and drop frame,
 * with seek, jump, export of a region to a file, and change events.
 */
using Elnenor.QuickCut.Models;
using System.Collections.Generic;
using Elnenor.QuickCut.Core;

namespace Elnenor.QuickCut.UI.ViewModels
{
    public interface ITimelineViewModel
    {
        List<MarkerRegion> MarkerRegions { get; set; }
        /// <summary>
        /// Duration and Position are longs, while Seek and Jump take a TimeCode.
        /// </summary>
        long Duration { get; }
        long Position { get; set; }
        double Framerate { get; }
        bool DropFrame { get; }

        void Seek(TimeCode position);
        
        event System.EventHandler ModelChanged;
        event System.EventHandler ModelChanging;
        void Jump(TimeCode tc);
        bool Export(MarkerRegion region, string outputFileName);
        IVideoJoinerCapabilities GetJoinerCapabilities();
    }
}

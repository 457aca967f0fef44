/*
 * Contract that lets a caller drive the timeline: start and end region marking, move between
 * regions and shift the selected item by a TimeCode.
 */
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.UI.Timeline;

namespace Elnenor.QuickCut.UI.ViewModels
{
    public interface ITimelineControlLink
    {
        event System.EventHandler MarkingStateChanged;

        RegionMarkingState MarkingState { get; }
        TimeLineItem SelectedItem { get; }

        void StartRegionMarker();
        void EndRegionMarker();

        void SelectNextRegion();
        void SelectPreviousRegion();

        void ShiftSelectedItem(TimeCode tc);
    }
}

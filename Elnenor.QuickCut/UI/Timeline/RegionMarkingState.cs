/*
 * Region marking state: None, which is the default, or MarkingOut.
 */
using System.Windows.Forms;

namespace Elnenor.QuickCut.UI.Timeline
{
    public enum RegionMarkingState
    {
        None,
        MarkingOut
    }
}

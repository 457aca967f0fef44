/*
 * Whether the settings view is unset (the default), creating or editing.
 */
using System.Windows.Forms;

namespace Elnenor.QuickCut.UI.ViewModels
{
    public enum ProjectSettingsViewMode
    {
        None,
        Create,
        Edit
    }
}

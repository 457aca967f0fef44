/*
 * Delegate signature for a TimecodeInput reporting a new TimeCode value.
 */
using System.Windows.Forms;
using Elnenor.QuickCut.Core;

namespace Elnenor.QuickCut.UI
{
    public delegate void TimeCodeChangeHandler(TimecodeInput sender, TimeCode time);
}

using System.Windows.Forms;
using Elnenor.QuickCut.Config;
using Elnenor.QuickCut.Core;

namespace Elnenor.QuickCut.Utils
{
}

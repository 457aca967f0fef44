using System.Linq;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowComposesWithTheFiveJoiners()
        {
            using (var program = new TestProgram())
            {
                Assert.Equal("Quick-Cut Video Mixer", program.Form.Text);
                Assert.Equal(new[] { "AAF", "MOV", "MP4", "MPEG", "MXF" }, program.Project.GetProjectFormats().OrderBy(f => f).ToArray());
                var status = program.Form.Controls.Find("statusStrip", true).OfType<StatusStrip>().Single();
                Assert.Equal("Primeiro arquivo determinará o formato", status.Items["labelProjectType"].Text);
            }
        }
    }
}

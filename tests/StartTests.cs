using System.Linq;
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
                Assert.Equal("Primeiro arquivo determinará o formato", program.Status);
            }
        }
    }
}

using System.Reflection;
using System.Windows.Forms;
using Elnenor.QuickCut.Services;
using Elnenor.QuickCut.UI;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    public class PreviewTests
    {
        [Fact]
        public void SpacePlaysAndPausesAndTheSliderSetsTheVolume()
        {
            using (var program = new TestProgram())
            {
                Assert.True(program.Project.AddFile(program.Media("clip.mpg")));
                var preview = program.Get<CtrlPreview>();
                var player = program.Get<IPlayerService>();

                Assert.True(preview.ProcessHotkey(Keys.Space));
                Assert.True(player.IsPlaying);
                Assert.True(TestProgram.Pump(() => player.Position > 2000000));
                Assert.True(preview.ProcessHotkey(Keys.Space));
                Assert.False(player.IsPlaying);

                // a click at the slider's right end, then a drag to its left end
                var slider = (CasVolumeSlider)typeof(CtrlPreview).GetField("ctrlVolume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview);
                var mouse = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                mouse.Invoke(slider, new object[] { new MouseEventArgs(MouseButtons.Left, 1, slider.Width - 1, 5, 0) });
                Assert.Equal(10000, player.Volume);
                mouse = typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance);
                mouse.Invoke(slider, new object[] { new MouseEventArgs(MouseButtons.Left, 0, -20, 5, 0) });
                Assert.Equal(0, player.Volume);
            }
        }
    }
}

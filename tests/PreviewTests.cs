using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Elnenor.QuickCut.Models;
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

        [Fact]
        public void AnAudioOnlyFileLoadsPlaysToItsEndAgainAndStops()
        {
            using (var program = new TestProgram())
            {
                program.Project.Apply(new ProjectProperties { ProjectFormat = "MOV", FirstFileDeterminesFormat = false });
                var player = program.Get<IPlayerService>();
                var loaded = new List<string>();
                player.VideoLoaded += (s, e) => loaded.Add(player.File);
                var wav = program.Media("tone.wav");

                Assert.True(program.Project.AddFile(wav));
                Assert.Equal(new[] { wav }, loaded);
                player.Play();
                Assert.True(TestProgram.Pump(() => !player.IsPlaying));
                player.Play();
                Assert.True(player.IsPlaying);
                player.Stop();
                Assert.False(player.IsPlaying);
            }
        }

        [Fact]
        public void LoadingAFileWithoutAudioAfterOneWithAudioDisposesTheRemovedMeters()
        {
            using (var program = new TestProgram())
            {
                var errors = new List<Exception>();
                ThreadExceptionEventHandler handler = (s, e) => errors.Add(e.Exception);
                Application.ThreadException += handler;
                try
                {
                    program.Form.Show();
                    var preview = program.Get<CtrlPreview>();
                    var vumeters = (CtrlVumeters)typeof(CtrlPreview).GetField("ctrlVUMeter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview);
                    Assert.True(program.Project.AddFile(program.Media("clip.mpg")));
                    Assert.True(program.Project.AddFile(program.Media("silent.mpg")));
                    Assert.True(TestProgram.Pump(() => vumeters.Controls.Count == 2));
                    var meters = vumeters.Controls.OfType<ObmenoVumeter>().ToArray();

                    // the silent file is double-clicked in the playlist; paint messages for the removed meters follow
                    var playlist = program.Get<CtrlFileList>();
                    var list = FileListTests.List(playlist);
                    list.SelectedIndex = 1;
                    FileListTests.Call(playlist, "OnListDoubleClick", list, EventArgs.Empty);
                    TestProgram.Pump(() => errors.Count > 0, 500);

                    Assert.Empty(errors);
                    Assert.Empty(vumeters.Controls);
                    Assert.All(meters, m => Assert.True(m.IsDisposed));
                }
                finally
                {
                    Application.ThreadException -= handler;
                }
            }
        }
    }
}

using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Services;
using Elnenor.QuickCut.UI;
using Elnenor.QuickCut.UI.Timeline;
using Elnenor.QuickCut.UI.ViewModels;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    public class TimelineTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private static TimelineControl Control(TestProgram program)
        {
            return (TimelineControl)typeof(CtrlTimeline).GetField("ctrlTimeline", Private).GetValue(program.Get<CtrlTimeline>());
        }

        private static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, Private).Invoke(target, args);
        }

        /// <summary>Seeks as the timecode box does and waits until the timeline shows the position.</summary>
        private static void SeekTo(TestProgram program, double seconds)
        {
            var tc = TimeCode.FromSeconds(seconds, 25);
            program.Get<ITimelineViewModel>().Seek(tc);
            Assert.True(TestProgram.Pump(() => Control(program).Position == tc));
        }

        private static void Mark(TestProgram program, double start, double end)
        {
            var timeline = program.Get<CtrlTimeline>();
            SeekTo(program, start);
            Assert.True(timeline.ProcessHotkey(Keys.F7));
            SeekTo(program, end);
            Assert.True(timeline.ProcessHotkey(Keys.F8));
        }

        private static void Activate(TestProgram program, int index)
        {
            program.Project.SetActiveItem(program.Project.Files[index]);
            var source = program.Project.Files[index].Source;
            Assert.True(TestProgram.Pump(() => program.Get<IPlayerService>().File == source && Control(program).Duration != TimeCode.Zero));
        }

        private static string Regions(TestProgram program)
        {
            return string.Join(" ", program.Project.ActiveItem.MarkerRegions.Select(r => r.Start + "-" + r.End));
        }

        [Fact]
        public void RegionMarkedWithHotkeysIsKeptAcrossFilesAndGoesThroughAnMteFile()
        {
            using (var program = new TestProgram())
            {
                Assert.True(program.Project.AddFile(program.Media("clip.mpg")));
                Assert.True(program.Project.AddFile(program.Media("clip.mpg", "other.mpg")));
                Activate(program, 0);

                Mark(program, 0.4, 1.2);
                Assert.Equal("0.4-1.2", Regions(program));
                Assert.Equal(RegionMarkingState.None, program.Get<CtrlTimeline>().MarkingState);

                Activate(program, 1);
                Assert.Empty(Control(program).Items);
                Activate(program, 0);
                Assert.Equal("0.4-1.2", Regions(program));
                Assert.Equal(TimeSpan.FromSeconds(0.4), Control(program).Items.Single().In);

                // the export and import buttons' work beneath their file dialogs
                var mte = Path.Combine(program.Folder, "regions.mte");
                new ObmenoTimelineEDL { Regions = Control(program).MarkerRegions }.SaveToFile(mte);
                Activate(program, 1);
                Control(program).MarkerRegions = ObmenoTimelineEDL.LoadFromFile(mte).Regions;
                Assert.Equal("0.4-1.2", Regions(program));
            }
        }

        [Fact]
        public void FrameStepsSelectionAndDeleteOfRegions()
        {
            using (var program = new TestProgram())
            {
                Assert.True(program.Project.AddFile(program.Media("clip.mpg")));
                var timeline = program.Get<CtrlTimeline>();
                var control = Control(program);
                Mark(program, 1.0, 1.4);
                Mark(program, 0.2, 0.6);

                // Right and Left step one frame (the player takes jumps at once)
                SeekTo(program, 0.8);
                Assert.True(timeline.ProcessHotkey(Keys.Right));
                Assert.Equal(8400000L, program.Get<IPlayerService>().Position);
                Assert.True(timeline.ProcessHotkey(Keys.Left));
                Assert.True(timeline.ProcessHotkey(Keys.Left));
                Assert.Equal(7600000L, program.Get<IPlayerService>().Position);

                // Shift+arrows walk the regions in time order, round the ends
                // (the region just marked is the selected one)
                Assert.Equal(TimeSpan.FromSeconds(0.2), timeline.SelectedItem.In);
                Assert.True(timeline.ProcessHotkey(Keys.Shift | Keys.Right));
                Assert.Equal(TimeSpan.FromSeconds(1.0), timeline.SelectedItem.In);
                Assert.True(timeline.ProcessHotkey(Keys.Shift | Keys.Right));
                Assert.Equal(TimeSpan.FromSeconds(0.2), timeline.SelectedItem.In);
                Assert.True(timeline.ProcessHotkey(Keys.Shift | Keys.Left));
                Assert.Equal(TimeSpan.FromSeconds(1.0), timeline.SelectedItem.In);

                // Delete on the focused timeline removes the selected region
                Call(control, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Null(timeline.SelectedItem);
                Assert.Equal("0.2-0.6", Regions(program));
            }
        }

        [Fact]
        public void ClicksAndDrawingFollowThePixelsOfTheTime()
        {
            using (var program = new TestProgram())
            {
                var control = Control(program);

                // a click on the ruler of an empty timeline seeks nowhere
                Call(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 5, 0));
                Call(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 100, 5, 0));

                Assert.True(program.Project.AddFile(program.Media("clip.mpg")));
                Assert.True(TestProgram.Pump(() => control.Duration != TimeCode.Zero));
                Mark(program, 0.4, 1.2);
                SeekTo(program, 0);

                // fitted, the ruler spans 10 pixels to Width - 10 for the 2 seconds
                Func<double, int> x = seconds => 10 + (int)(seconds * (control.Width - 20) / 2);
                Call(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x(1.5), 5, 0));
                Call(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x(1.5), 5, 0));
                Assert.True(TestProgram.Pump(() => control.Position == new TimeCode(0, 0, 1, 12)));

                var y = control.Height - 20;
                Call(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x(0.8), y, 0));
                Assert.Equal(TimeSpan.FromSeconds(0.4), control.SelectedItem.In);
                Call(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x(1.6), y, 0));
                Assert.Null(control.SelectedItem);

                using (var bitmap = new Bitmap(control.Width, control.Height))
                {
                    control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
                    Assert.NotEqual(Color.Black.ToArgb(), bitmap.GetPixel(x(0.8), y).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(x(1.6), y).ToArgb());
                }
            }
        }

        [Fact]
        public void ATimelineLongerThanTheLargestTickCanLeaveFitMode()
        {
            using (var program = new TestProgram())
            {
                var control = Control(program);
                control.Duration = new TimeCode(20, 0, 0, 0);
                control.FitTimeline = false;
                Assert.False(control.FitTimeline);
            }
        }

        [Fact]
        public void ExportOfOneRegionJoinsJustThatRegion()
        {
            using (var program = new TestProgram())
            {
                var project = program.Project;
                var source = program.Media("clip.mxf");
                Assert.True(project.AddFile(source));
                Mark(program, 0.2, 0.6);
                Mark(program, 1.0, 1.4);

                var viewModel = program.Get<ITimelineViewModel>();
                Assert.Equal("MXF", viewModel.GetJoinerCapabilities().ProjectFormat);
                var output = Path.Combine(program.Folder, "region.mxf");
                Assert.True(viewModel.Export(Control(program).MarkerRegions[1], output));
                Assert.True(TestProgram.Pump(() => program.JoinResults.Count == 1));
                Assert.Equal(JoinerState.Finished, program.JoinResults[0].State);
                Assert.Equal(new[] { source + "\t25\t35" }, File.ReadAllLines(output));
            }
        }
    }
}

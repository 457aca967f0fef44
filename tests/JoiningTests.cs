using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.UI;
using Elnenor.QuickCut.Utils;
using GarmeRa.MP4;
using GarmeRa.MPEG;
using ManagedVRDE_VS8;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    /// <summary>
    /// Arquivo › Concatenar below its save dialog: the composed project scope joins with the joiner of the
    /// files' format on a worker while FrmMain shows FrmProgress.
    /// </summary>
    public class JoiningTests
    {
        [Fact]
        public void MxfProjectJoinsBothRegionsInFramesWithTheProgressForm()
        {
            using (var program = new TestProgram())
            {
                var first = program.Media("clip.mxf");
                var second = program.Media("clip.mxf", "b.mxf");
                var output = Path.Combine(program.Folder, "out.mxf");
                AddWithRegion(program, first, 0.2, 1.0);
                AddWithRegion(program, second, 0.4, 1.6);

                var result = program.Join(p => p.JoinPlaylist(output));

                Assert.Equal(JoinerState.Finished, result.State);
                Assert.Equal(new[] { first + "\t5\t25", second + "\t10\t40" }, File.ReadAllLines(output));
                var form = ProgressForm(program);
                Assert.True(form.Visible);
                Assert.Equal(100, Find<ProgressBar>(form, "pbProgress").Value);
            }
        }

        [Fact]
        public void MovProjectJoinsItsFirstRegion()
        {
            using (var program = new TestProgram())
            {
                program.Project.Apply(new ProjectProperties { ProjectFormat = "MOV", FirstFileDeterminesFormat = false });
                var first = program.Media("clip.mov");
                var output = Path.Combine(program.Folder, "out.mov");
                AddWithRegion(program, first, 0.4, 1.2);
                AddWithRegion(program, program.Media("clip.mov", "b.mov"), 0, 2);

                var result = program.Join(p => p.JoinPlaylist(output));

                Assert.Equal(JoinerState.Finished, result.State);
                Assert.Equal(new[] { first + "\t0.4\t1.2" }, File.ReadAllLines(output));
            }
        }

        [Fact]
        public void AafJoinsTheSourceFilesMediaInfoFindsIntoAFolderNamedAfterTheOutput()
        {
            using (var program = new TestProgram())
            {
                var aaf = program.Media("refs.m3u8", "x.aaf");
                var media = program.Media("refs0.ts");

                var result = program.Join(p => p.JoinRegions(new[] { Item(aaf, 0.4, 1.2) }, Path.Combine(program.Folder, "out.aaf")));

                Assert.Equal(JoinerState.Finished, result.State);
                Assert.Equal(new[] { aaf + "\t" + media + "\t400\t1200" }, File.ReadAllLines(Path.Combine(program.Folder, "out", "out.aaf")));
                Assert.False(Directory.Exists(Path.Combine(program.Folder, "out", "Creating")));
            }
        }

        [Fact]
        public void Mp4AndMpegStopAtTheirLicenceAndJoinBehindIt()
        {
            using (var program = new TestProgram())
            {
                foreach (var clip in new[] { "clip.mp4", "clip.mpg" })
                {
                    var source = program.Media(clip);
                    var second = program.Media(clip, "b" + clip);
                    AddWithRegion(program, source, 0, 1);
                    var refused = Assert.Throws<CompositionException>(() => program.Project.JoinPlaylist(Path.Combine(program.Folder, "refused" + clip)));
                    Assert.Contains("No License for " + (clip == "clip.mp4" ? "MP4" : "MPEG") + " Cutting/Joining!", refused.Message);
                    Assert.Empty(program.Form.OwnedForms);
                    program.Project.Apply(new ProjectProperties());

                    var joiner = Licensed(program, clip == "clip.mp4" ? typeof(Mp4Joiner) : typeof(MPEGJoiner));
                    var output = Path.Combine(program.Folder, "out" + Path.GetExtension(clip));
                    var result = joiner.Join(new[] { Item(source, 0.4, 1.2), Item(second, 1, 2) }, output, CancellationToken.None);

                    Assert.Equal(JoinerState.Finished, result.State);
                    Assert.Equal(new[] { source + "\t4000000\t12000000", second + "\t10000000\t20000000" }, File.ReadAllLines(output));
                    Assert.Empty(Directory.GetFiles(program.Folder, "#temp#*"));
                }
            }
        }

        [Fact]
        public void CancelButtonStopsTheJoinWithoutOutputAndTheEndIsReported()
        {
            foreach (var clip in new[] { "clip.mov", "clip.mxf" })
            {
                using (var program = new TestProgram())
                {
                    if (clip == "clip.mov")
                    {
                        program.Project.Apply(new ProjectProperties { ProjectFormat = "MOV", FirstFileDeterminesFormat = false });
                    }
                    var output = Path.Combine(program.Folder, "out" + Path.GetExtension(clip));
                    AddWithRegion(program, program.Media(clip), 0, 2);
                    // MXF's joiner passes the cancel to its engine on a half-second timer: four parts outlast it
                    for (int i = 2; i <= 4; i++)
                    {
                        program.Project.Files.Last().MarkerRegions.Add(new MarkerRegion(i.ToString(), 0, 2));
                    }
                    // the window's own end-of-join handler: a cancelled join shows no message box; any other
                    // end would open a modal one, so it is left to the asserts below
                    var windowHandler = (EventHandler<JoinProcessEndedEventArgs>)Delegate.CreateDelegate(
                        typeof(EventHandler<JoinProcessEndedEventArgs>), program.Form, "ProjectBeingEdited_JoinProcessEnded");
                    program.Project.JoinProcessEnded += (s, e) =>
                    {
                        if (e.Result.State == JoinerState.Cancelled)
                        {
                            windowHandler(s, e);
                        }
                    };
                    Assert.True(program.Project.JoinPlaylist(output));
                    var form = ProgressForm(program);
                    var progress = Find<ProgressBar>(form, "pbProgress");
                    Assert.True(TestProgram.Pump(() => progress.Value > 0));

                    Find<Button>(form, "btnCancel").PerformClick();

                    Assert.True(form.IsDisposed);
                    Assert.True(TestProgram.Pump(() => program.JoinResults.Count > 0));
                    Assert.Equal(JoinerState.Cancelled, program.JoinResults[0].State);
                    Assert.Null(typeof(FrmMain).GetField("progressForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(program.Form));
                    Assert.False(File.Exists(output));
                }
            }
        }

        [Fact]
        public void VanishedSourceIsReported()
        {
            using (var program = new TestProgram())
            {
                var aaf = Path.Combine(program.Folder, "gone.aaf");
                var result = program.Join(p => p.JoinRegions(new[] { Item(aaf, 0, 1) }, Path.Combine(program.Folder, "out.aaf")));
                Assert.Equal("File '" + aaf + "' is missing", result.Message);

                program.Project.Apply(new ProjectProperties { ProjectFormat = "MOV", FirstFileDeterminesFormat = false });
                var mov = program.Media("clip.mov");
                AddWithRegion(program, mov, 0, 1);
                File.Delete(mov);
                result = program.Join(p => p.JoinPlaylist(Path.Combine(program.Folder, "out.mov")));
                Assert.Equal(JoinerState.Errorred, result.State);
                Assert.Equal("MOV Join Error code:OpenSourceFailed", result.Message);

                foreach (var joinerType in new[] { typeof(Mp4Joiner), typeof(MPEGJoiner) })
                {
                    var missing = Path.Combine(program.Folder, "gone.mpg");
                    result = Licensed(program, joinerType).Join(new[] { Item(missing, 0, 1) }, Path.Combine(program.Folder, "out.mpg"), CancellationToken.None);
                    Assert.Equal("File '" + missing + "' is missing", result.Message);
                }
            }
        }

        [Fact]
        public void MxfRefusesAFileThatIsNotOp1aAndTheProgressFormShowsTheError()
        {
            using (var program = new TestProgram())
            {
                var notOp1a = program.Media("clip.mpg", "x.mxf");

                var result = program.Join(p => p.JoinRegions(new[] { Item(notOp1a, 0, 1) }, Path.Combine(program.Folder, "out.mxf")));

                Assert.Equal("Only OP-1a files are supported.", result.Message);
                Assert.Equal("Only OP-1a files are supported.", Find<Label>(ProgressForm(program), "lblError").Text);
                Assert.False(File.Exists(Path.Combine(program.Folder, "out.mxf")));
            }
        }

        [Fact]
        public void MxfStopsWithTheEnginesErrorWhenItRejectsAPart()
        {
            using (var program = new TestProgram())
            {
                var gone = Path.Combine(program.Folder, "gone.mxf");
                var output = Path.Combine(program.Folder, "out.mxf");

                var result = program.Join(p => p.JoinRegions(new[] { Item(program.Media("clip.mxf"), 0, 1), Item(gone, 0, 1) }, output));

                Assert.Equal(JoinerState.Errorred, result.State);
                Assert.Equal("Cannot open source '" + gone + "'", result.Message);
                Assert.Equal(result.Message, Find<Label>(ProgressForm(program), "lblError").Text);
                Assert.False(File.Exists(output));

                // the engine's log handler still answers after a collection during a long join
                program.Project.JoinProcessStarted += (s, e) => e.VideoJoiner.Progress += (o, a) =>
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                };
                output = Path.Combine(program.Folder, "missing", "out.mxf");
                result = program.Join(p => p.JoinRegions(new[] { Item(program.Media("clip.mxf"), 0, 1) }, output));
                Assert.Equal("Cannot create output '" + output + "'", result.Message);
            }
        }

        private static void AddWithRegion(TestProgram program, string file, double start, double end)
        {
            Assert.True(program.Project.AddFile(file));
            program.Project.Files.Last().MarkerRegions.Add(new MarkerRegion("1", start, end));
        }

        private static JoinListItem Item(string source, double start, double end)
        {
            return new JoinListItem { Source = source, IN = (long)(start * TimeSpan.TicksPerSecond), OUT = (long)(end * TimeSpan.TicksPerSecond), FrameRate = 25 };
        }

        private static FrmProgress ProgressForm(TestProgram program)
        {
            return program.Form.OwnedForms.OfType<FrmProgress>().Last();
        }

        private static T Find<T>(Control form, string name) where T : Control
        {
            return form.Controls.Find(name, true).OfType<T>().Single();
        }

        /// <summary>
        /// An MP4 or MPEG joiner with the fields its constructor sets past the licence check, and the
        /// program's media info extractor where it imports one (MP4 only).
        /// </summary>
        private static IVideoJoiner Licensed(TestProgram program, Type joinerType)
        {
            var joiner = FormatterServices.GetUninitializedObject(joinerType);
            Set(joiner, "m_Editor", new VRDE());
            Set(joiner, "m_timer", new System.Timers.Timer());
            Set(joiner, "m_infoExtractor", program.Get<IMediaInfoExtractor>());
            return (IVideoJoiner)joiner;
        }

        private static void Set(object target, string field, object value)
        {
            var info = target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
            if (info != null)
            {
                info.SetValue(target, value);
            }
        }
    }
}

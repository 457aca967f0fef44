using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.UI;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    public class ProjectFileTests
    {
        [Fact]
        public void SavedProjectOpensFromTheRecentsMenuOfANewRun()
        {
            using (var first = new TestProgram())
            {
                var saved = first.Project;
                Assert.True(saved.AddFile(first.Media("clip.mpg")));
                Assert.True(saved.AddFile(first.Media("clip.mpg", "second.mpg")));
                saved.SetDropFrame(true);
                saved.ProjectProperties.AudioBitrate = 192;
                saved.Files[0].MarkerRegions.Add(new MarkerRegion("a", 0.2, 0.8));
                saved.Files[1].MarkerRegions.Add(new MarkerRegion("b", 0.4, 1.2));
                saved.Files[1].MarkerRegions.Add(new MarkerRegion("c", 1.5, 1.96));
                var fileName = Path.Combine(first.Folder, "two clips.qkp");
                saved.Save(fileName);
                Assert.False(saved.IsModified);

                using (var second = new TestProgram())
                {
                    var menu = OpenRecentsMenu(second.Form);
                    menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == fileName).PerformClick();

                    var loaded = second.Project;
                    Assert.Equal(Describe(saved), Describe(loaded));
                    Assert.Equal("MPEG 320x240 25 True 192 2 False", Describe(loaded).First());
                    Assert.Same(loaded.Files[0], loaded.ActiveItem);
                    Assert.False(loaded.IsModified);
                    Assert.Equal("Formato: MPEG   Largura: 320   Altura: 240", second.Status);
                }
            }
        }

        [Fact]
        public void RecentsAreOrderedByUseAndKeptAcrossRuns()
        {
            var paths = new[] { "most", "more", "once" }.Select(n => Path.Combine(Path.GetTempPath(), n + ".qkp")).ToArray();
            using (var program = new TestProgram())
            {
                var recents = program.Get<IRecentProjectsController>();
                foreach (var i in new[] { 2, 1, 0, 0, 1, 0, 0, 1 })
                {
                    recents.AddOrIncrease(paths[i]);
                }
            }

            using (var program = new TestProgram())
            {
                var recents = program.Get<IRecentProjectsController>();
                Assert.Equal(paths.Take(2), recents.GetRecents(2));
                Assert.Equal(paths, recents.GetRecents(100).Where(paths.Contains));
                recents.Remove(paths[0]);
            }

            using (var program = new TestProgram())
            {
                var recents = program.Get<IRecentProjectsController>();
                Assert.Equal(paths.Skip(1), recents.GetRecents(100).Where(paths.Contains));
                recents.Remove(paths[1]);
                recents.Remove(paths[2]);
            }
        }

        [Fact]
        public void ACorruptRecentsFileStartsTheProgramWithNoRecents()
        {
            var recentsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elnenor.QuickCut.Recents.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(recentsFile));
            File.WriteAllText(recentsFile, "<ArrayOfRecentProject><RecentProject><FilePath>");
            try
            {
                using (var program = new TestProgram())
                {
                    Assert.Empty(program.Get<IRecentProjectsController>().GetRecents(100));
                }
            }
            finally
            {
                File.Delete(recentsFile);
            }
        }

        [Fact]
        public void CancellingTheSaveAskedForOnCloseKeepsTheWindowAndItsChanges()
        {
            using (var program = new TestProgram())
            {
                Assert.True(program.Project.AddFile(program.Media("clip.mpg")));
                program.Form.Show();
                // "save the changes?" is answered Yes, then the save dialog is cancelled
                var answers = new Queue<DialogResult>(new[] { DialogResult.Yes, DialogResult.Cancel });
                using (var timer = new Timer { Interval = 200 })
                {
                    timer.Tick += (s, e) =>
                    {
                        var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                        if (dialog != null && answers.Count > 0)
                        {
                            dialog.DialogResult = answers.Dequeue();
                        }
                    };
                    timer.Start();
                    program.Form.Close();
                }

                Assert.Empty(answers);
                Assert.True(program.Form.Visible);
                Assert.True(program.Project.IsModified);
            }
        }

        [Fact]
        public void OpeningAFileThatIsNotAProjectLeavesTheProjectAsItWas()
        {
            using (var program = new TestProgram())
            {
                var project = program.Project;
                Assert.True(project.AddFile(program.Media("clip.mpg")));
                var before = Describe(project);
                var properties = project.ProjectProperties;
                var active = project.ActiveItem;
                var otherXml = Path.Combine(program.Folder, "profile.qkp");
                File.WriteAllText(otherXml, "<Profile><Name>MPEG2</Name></Profile>");

                foreach (var fileName in new[] { program.Media("clip.mxf", "clip.qkp"), otherXml })
                {
                    project.Load(fileName);

                    Assert.Same(properties, project.ProjectProperties);
                    Assert.Equal(before, Describe(project));
                    Assert.Same(active, project.ActiveItem);
                    Assert.True(project.IsModified);
                    Assert.Equal("Formato: MPEG   Largura: 320   Altura: 240", program.Status);
                    Assert.DoesNotContain(fileName, program.Get<IRecentProjectsController>().GetRecents(100));
                }
            }
        }

        /// <summary>The project's properties, then one line per file: Id, Source and regions.</summary>
        private static string[] Describe(IProjectScope project)
        {
            var p = project.ProjectProperties;
            var properties = string.Format("{0} {1}x{2} {3} {4} {5} {6} {7}", p.ProjectFormat, p.Width, p.Height,
                p.Framerate, p.Dropframe, p.AudioBitrate, p.AudioChannels, p.FirstFileDeterminesFormat);
            return new[] { properties }.Concat(project.Files.Select(f => f.Id + " " + f.Source + " " +
                string.Join(" ", f.MarkerRegions.Select(r => r.ID + ":" + r.Start + "-" + r.End)))).ToArray();
        }

        private static ToolStripMenuItem OpenRecentsMenu(FrmMain form)
        {
            typeof(FrmMain).GetMethod("mruToolStripMenuItem_DropDownOpening", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, EventArgs.Empty });
            return (ToolStripMenuItem)typeof(FrmMain).GetField("mruToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(form);
        }
    }
}

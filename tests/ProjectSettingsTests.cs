using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.UI;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    public class ProjectSettingsTests
    {
        [Fact]
        public void NewProjectTakesTheChosenFormatAndEmptiesThePlaylist()
        {
            using (var program = new TestProgram())
            {
                Assert.True(program.Project.AddFile(program.Media("clip.mpg")));
                var form = Open(program, true);

                Use<CheckBox>(form, "chkAutomaticPAL").Checked = false;
                Use<ComboBox>(form, "cbFormat").SelectedItem = "MPEG";
                Assert.True(Control<NumericUpDown>(form, "nudWidth").Enabled);
                Use<Button>(form, "btnPredefined");
                Control<ContextMenuStrip>(form, "cmsVideoModes").Items.Cast<ToolStripItem>().Single(i => i.Text == "PAL SD").PerformClick();
                Use<ComboBox>(form, "cbFramerate").SelectedItem = 25.0;
                Use<Button>(form, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Formato: MPEG   Largura: 720   Altura: 576", program.Status);
                Assert.Empty(program.Project.Files);
                Assert.Equal(25, program.Project.ProjectProperties.Framerate);
            }
        }

        [Fact]
        public void SettingsOfTheOpenProjectShowItsValuesAndKeepThePlaylist()
        {
            using (var program = new TestProgram())
            {
                Assert.True(program.Project.AddFile(program.Media("clip.mpg")));
                var status = program.Status;
                Assert.Equal("Formato: MPEG   Largura: 320   Altura: 240", status);

                // only the timecode and the automatic choice stay open; drop frame is closed at 25 fps
                var form = Open(program, false);
                Assert.Equal("MPEG", Control<ComboBox>(form, "cbFormat").SelectedItem);
                Assert.Equal(new[] { 320m, 240m }, new[] { Control<NumericUpDown>(form, "nudWidth").Value, Control<NumericUpDown>(form, "nudHeight").Value });
                Assert.Equal(25.0, Control<ComboBox>(form, "cbFramerate").SelectedItem);
                Assert.Equal(new string[0], new[] { "cbFormat", "nudWidth", "nudHeight", "btnPredefined", "cbFramerate", "cbBitrate", "nudGopSize", "chkDropFrame" }
                    .Where(name => Control<Control>(form, name).Enabled).ToArray());
                Use<CheckBox>(form, "chkAutomaticPAL").Checked = true;
                Assert.False(Control<CheckBox>(form, "chkDropFrame").Enabled);
                Use<Button>(form, "btnOK").PerformClick();
                Assert.Single(program.Project.Files);
                Assert.Equal(status, program.Status);

                // Cancel leaves the project alone
                form = Open(program, true);
                Use<CheckBox>(form, "chkAutomaticPAL").Checked = false;
                Use<ComboBox>(form, "cbFormat").SelectedItem = "MXF";
                Use<Button>(form, "btnCancel").PerformClick();
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Single(program.Project.Files);
                Assert.Equal(status, program.Status);
            }
        }

        [Fact]
        public void DropFrameIsOfferedOnlyForNtscRatesOrANewProjectWithTheAutomaticChoice()
        {
            using (var program = new TestProgram())
            {
                var form = Open(program, true);
                var dropFrame = Control<CheckBox>(form, "chkDropFrame");
                Use<CheckBox>(form, "chkAutomaticPAL").Checked = false;
                Use<ComboBox>(form, "cbFramerate").SelectedItem = 25.0;
                Assert.False(dropFrame.Enabled);
                Use<CheckBox>(form, "chkAutomaticPAL").Checked = true;
                Assert.True(dropFrame.Enabled);
                Use<CheckBox>(form, "chkAutomaticPAL").Checked = false;
                Use<ComboBox>(form, "cbFramerate").SelectedItem = 29.97;
                Use<CheckBox>(form, "chkDropFrame").Checked = true;
                Use<Button>(form, "btnOK").PerformClick();
                Assert.True(program.Project.ProjectProperties.Dropframe);

                // the open NTSC project offers it and OK applies the change
                form = Open(program, false);
                Assert.True(Control<CheckBox>(form, "chkDropFrame").Checked);
                Use<CheckBox>(form, "chkDropFrame").Checked = false;
                Use<Button>(form, "btnOK").PerformClick();
                Assert.False(program.Project.ProjectProperties.Dropframe);
                Assert.Equal(29.97, program.Project.ProjectProperties.Framerate);
            }
        }

        [Fact]
        public void AClonesRateAndDropFrameChangeOnlyTheClone()
        {
            var original = new ProjectProperties { Framerate = 29.97, Dropframe = true };
            var notified = 0;
            original.PropertyChanged += (s, e) => notified++;

            var clone = original.Clone();
            clone.Framerate = 25;
            clone.Dropframe = false;

            Assert.Equal(0, notified);
            Assert.Equal(29.97, original.TimeCalculator.FrameRate);
            Assert.True(original.TimeCalculator.IsDropFrame);
            Assert.Equal(25, clone.TimeCalculator.FrameRate);
        }

        private static FrmProjectSettings Open(TestProgram program, bool creating)
        {
            var form = program.Get<FrmProjectSettings>();
            form.Creating = creating;
            form.Show();
            Assert.True(TestProgram.Pump(() => form.Visible));
            return form;
        }

        private static T Control<T>(Form form, string name)
        {
            return (T)typeof(FrmProjectSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Focuses a control as a user reaching it would; leaving it later pushes its value.</summary>
        private static T Use<T>(Form form, string name) where T : Control
        {
            var control = Control<T>(form, name);
            Assert.True(control.Focus(), name + " can be reached");
            return control;
        }
    }
}

using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.UI;
using Elnenor.QuickCut.UI.ViewModels;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    public class FileListTests
    {
        internal static object Call(CtrlFileList control, string method, params object[] args)
        {
            return typeof(CtrlFileList).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, args);
        }

        internal static ListBox List(CtrlFileList control)
        {
            return (ListBox)control.Controls.Find("lstFiles", true).Single();
        }

        private static string[] Names(ListBox list)
        {
            return list.Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        /// <summary>Draws one row of the list as it would be painted, not selected.</summary>
        private static byte[] Row(CtrlFileList control, int index)
        {
            var list = List(control);
            using (var bitmap = new Bitmap(200, list.ItemHeight))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                Call(control, "OnListDrawItem", list, new DrawItemEventArgs(graphics, list.Font,
                    new Rectangle(0, 0, 200, list.ItemHeight), index, DrawItemState.None, Color.Black, Color.White));
                var converter = new ImageConverter();
                return (byte[])converter.ConvertTo(bitmap, typeof(byte[]));
            }
        }

        [Fact]
        public void AddMoveRemoveAndLoadThroughTheList()
        {
            using (var program = new TestProgram())
            {
                var control = program.Get<CtrlFileList>();
                var list = List(control);
                Call(control, "AppendFiles", (object)new[] { program.Media("clip.mpg", "a.mpg"), program.Media("clip.mpg", "b.mpg"), program.Media("clip.mpg", "c.mpg") });
                Assert.Equal(new[] { "a.mpg", "b.mpg", "c.mpg" }, Names(list));

                list.SelectedIndex = 2;
                Call(control, "OnUpClick", null, EventArgs.Empty);
                Assert.Equal(new[] { "a.mpg", "c.mpg", "b.mpg" }, Names(list));
                Assert.Equal("c.mpg", list.SelectedItem.ToString());
                Call(control, "OnDownClick", null, EventArgs.Empty);
                Call(control, "OnUpClick", null, EventArgs.Empty);
                Assert.Equal("c.mpg", list.SelectedItem.ToString());

                // a.mpg, the first added, is the active item: removing it leaves none active
                var changes = 0;
                program.Project.FilesChanged += (s, e) => changes++;
                Call(control, "RemoveItem", list.Items[0]);
                Assert.Equal(new[] { "c.mpg", "b.mpg" }, Names(list));
                Assert.Equal(1, changes);
                Assert.Null(program.Project.ActiveItem);
                Assert.Equal(new[] { "c.mpg", "b.mpg" }, program.Project.Files.Select(f => f.ToString()).ToArray());

                // the double-clicked item goes to the preview and is drawn differently from before
                var before = Row(control, 1);
                list.SelectedIndex = 1;
                Call(control, "OnListDoubleClick", list, EventArgs.Empty);
                Assert.Same(list.Items[1], program.Project.ActiveItem);
                Assert.True(program.Get<IFileListViewModel>().IsLoaded((PlaylistItem)list.Items[1]));
                Assert.NotEqual(before, Row(control, 1));
            }
        }

        [Fact]
        public void DeleteIsHandledOnlyWhileTheListHasFocus()
        {
            using (var program = new TestProgram())
            {
                var control = program.Get<CtrlFileList>();
                var list = List(control);
                // nothing selected, so the remove path asks nothing
                Assert.False(control.ProcessHotkey(Keys.Delete));

                program.Form.Show();
                Assert.True(TestProgram.Pump(() => list.Focus()));
                Assert.False(control.ProcessHotkey(Keys.Space));
                Assert.False(control.ProcessHotkey(Keys.Delete | Keys.Control));
                Assert.True(control.ProcessHotkey(Keys.Delete));
            }
        }

        [Fact]
        public void JoiningAnEmptyPlaylistDoesNothing()
        {
            using (var program = new TestProgram())
            {
                Assert.False(program.Get<IFileListViewModel>().JoinPlaylist());
            }
        }
    }
}

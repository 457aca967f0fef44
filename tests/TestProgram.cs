using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.UI;
using Elnenor.QuickCut.UI.ViewModels;
using Elnenor.QuickCut.Utils;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Elnenor.QuickCut.Tests
{
    /// <summary>
    /// The program as it starts: FrmMain composed by MEF from its own assembly and the Elnenor*.dll
    /// plug-ins beside it, with a folder of its own for the files a test makes.
    /// Tests start behind the licence check: the dongle checks are stopped and the window shows its
    /// content. The playlist's refusal handler and FrmMain's end-of-join handler show modal message
    /// boxes: they are detached, and the results the project reports at the end of a join are
    /// collected here instead.
    /// </summary>
    internal sealed class TestProgram : IDisposable
    {
        public TestProgram()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Form = new FrmMain();
            Container = (CompositionContainer)typeof(FrmMain).GetField("container", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
            Folder = Path.Combine(Path.GetTempPath(), "quickcut-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);

            // The first dongle check runs at once on a timer thread and may put the licence label on the
            // window: let it finish, stop the checks, then show the window's content.
            var licence = (LicenseController)Form.m_licenseController;
            Pump(() => licence.WasInvalid);
            Pump(() => Form.Controls.ContainsKey("lblInvalidLicense"), 1000);
            licence.Dispose();
            typeof(FrmMain).GetMethod("m_licenseController_LicenseValid", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { null, EventArgs.Empty });

            Get<IFileListViewModel>().FileValidationFailed -= (EventHandler<FileValidationFailedEventArgs>)Delegate.CreateDelegate(
                typeof(EventHandler<FileValidationFailedEventArgs>), Get<CtrlFileList>(), "OnFileValidationFailed");
            JoinResults = new List<JoinResult>();
            Project.JoinProcessEnded -= (EventHandler<JoinProcessEndedEventArgs>)Delegate.CreateDelegate(
                typeof(EventHandler<JoinProcessEndedEventArgs>), Form, "ProjectBeingEdited_JoinProcessEnded");
            Project.JoinProcessEnded += (s, e) => JoinResults.Add(e.Result);
        }

        public FrmMain Form { get; private set; }

        public CompositionContainer Container { get; private set; }

        public string Folder { get; private set; }

        public List<JoinResult> JoinResults { get; private set; }

        /// <summary>The text of the main window's status line.</summary>
        public string Status
        {
            get { return Form.Controls.Find("statusStrip", true).OfType<StatusStrip>().Single().Items["labelProjectType"].Text; }
        }

        public IProjectScope Project
        {
            get { return Get<IProjectScope>(); }
        }

        public T Get<T>()
        {
            return Container.GetExportedValue<T>();
        }

        /// <summary>Unpacks a file of tests/data (name.gz) into the test's folder, under another name if given.</summary>
        public string Media(string name, string copyName = null)
        {
            var target = Path.Combine(Folder, copyName ?? name);
            using (var packed = new GZipStream(File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name + ".gz")), CompressionMode.Decompress))
            using (var unpacked = File.Create(target))
            {
                packed.CopyTo(unpacked);
            }
            return target;
        }

        /// <summary>Starts a join on the project scope and gives the result it reports at its end.</summary>
        public JoinResult Join(Func<IProjectScope, bool> join)
        {
            var count = JoinResults.Count;
            Xunit.Assert.True(join(Project));
            Xunit.Assert.True(Pump(() => JoinResults.Count > count));
            return JoinResults[count];
        }

        /// <summary>Runs the message loop until the condition holds; false when it times out.</summary>
        public static bool Pump(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Closes the window; the container is left to the collector, as its licence controller,
        /// stopped already, can't be stopped twice.
        /// </summary>
        public void Dispose()
        {
            Form.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}

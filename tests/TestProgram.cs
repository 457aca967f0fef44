using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Elnenor.QuickCut.Tests
{
    /// <summary>
    /// The program as it starts: FrmMain composed by MEF from its own assembly and the Elnenor*.dll
    /// plug-ins beside it, with a folder of its own for the files a test makes.
    /// </summary>
    internal sealed class TestProgram : IDisposable
    {
        public TestProgram()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Form = new FrmMain();
            Container = (CompositionContainer)typeof(FrmMain)
                .GetField("container", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Form);
            Folder = Path.Combine(Path.GetTempPath(), "quickcut-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        public FrmMain Form { get; private set; }

        public CompositionContainer Container { get; private set; }

        public string Folder { get; private set; }

        public IProjectScope Project
        {
            get { return Get<IProjectScope>(); }
        }

        public T Get<T>()
        {
            return Container.GetExportedValue<T>();
        }

        /// <summary>Copies a file of tests/data into the test's folder, under another name if given.</summary>
        public string Media(string name, string copyName = null)
        {
            var target = Path.Combine(Folder, copyName ?? name);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "testdata", name), target);
            return target;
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

        public void Dispose()
        {
            Form.m_licenseController.Dispose();
            Form.Dispose();
            Container.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}

// Stand-in for Elnenor.MAM.AVID, the AAF cut/join engine: Start writes into the output folder a
// plain text cut list (see CutList) named after the folder, with the AAF source, its media files and
// the in and out (milliseconds) of each segment, instead of an AAF and its media.
using System;
using System.IO;
using QuickCut.Stubs;

namespace Elnenor.MAM.AVID
{
    public delegate void ProgressEvent(int progress);

    public class ObmenoAvidCutJoin : IDisposable
    {
        private readonly CutList cutList = new CutList();

        public event ProgressEvent OnProgress;

        public string LastError
        {
            get { return cutList.LastError; }
        }

        public void AddSourceFile(string aafFile, string[] mediaFiles, double inMilliseconds, double outMilliseconds)
        {
            cutList.Add(aafFile, string.Join("|", mediaFiles), inMilliseconds, outMilliseconds);
        }

        /// <summary>Writes the joined segments into the folder outputFolder.</summary>
        public bool Start(string outputFolder)
        {
            var creating = Path.Combine(outputFolder, "Creating");
            Directory.CreateDirectory(creating);

            var output = Path.Combine(outputFolder, Path.GetFileName(outputFolder) + ".aaf");
            File.Delete(output);

            var progress = new Action<int>(p =>
            {
                var handler = OnProgress;
                if (handler != null)
                {
                    handler(p);
                }
            });

            return cutList.Write(output, progress);
        }

        public void Abort()
        {
            cutList.Stop();
        }

        public void Dispose()
        {
        }
    }
}

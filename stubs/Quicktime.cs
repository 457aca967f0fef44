// Stand-in for Elnenor.Media.Quicktime, the QuickTime trimming engine: Trim writes the segment it
// received as a plain text cut list (see CutList) instead of a QuickTime movie.
using System;
using System.IO;
using QuickCut.Stubs;

namespace Elnenor.Media.Quicktime
{
    public delegate void ProgressEvent(int progress);

    public enum QT_ERROR
    {
        Success = 0,
        OpenSourceFailed = 1,
        Stopped = 2,
    }

    public class ObmenoQtTrimmer : IDisposable
    {
        private readonly CutList cutList = new CutList();

        public event ProgressEvent OnProgress;

        /// <summary>Trims source from inSeconds to outSeconds into target.</summary>
        public QT_ERROR Trim(string source, string target, double inSeconds, double outSeconds)
        {
            cutList.Add(source, inSeconds, outSeconds);
            File.Delete(target);

            if (cutList.Write(target, RaiseProgress))
            {
                return QT_ERROR.Success;
            }

            return cutList.Stopped ? QT_ERROR.Stopped : QT_ERROR.OpenSourceFailed;
        }

        public QT_ERROR Stop()
        {
            cutList.Stop();
            return QT_ERROR.Stopped;
        }

        public void Dispose()
        {
        }

        private void RaiseProgress(int progress)
        {
            var handler = OnProgress;
            if (handler != null)
            {
                handler(progress);
            }
        }
    }
}

// Shared by the cutting-engine stand-ins (QuickTime trimmer, AVID cut/join, VideoReDo): instead of
// media they write a plain text cut list, one line per segment with the source and the in and out
// they received, working through the segments in steps so that a stop during the work takes effect.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace QuickCut.Stubs
{
    internal sealed class CutList
    {
        private const int StepsPerSegment = 10;
        private const int StepMilliseconds = 30;

        private readonly List<string> sources = new List<string>();
        private readonly List<string> lines = new List<string>();
        private volatile bool stopped;

        public string LastError { get; private set; }

        public bool Stopped
        {
            get { return stopped; }
        }

        /// <summary>Adds a segment of source; fields are what the engine received for it (in and out last).</summary>
        public void Add(string source, params object[] fields)
        {
            sources.Add(source);
            lines.Add(source + "\t" + string.Join("\t", Array.ConvertAll(fields, f => Convert.ToString(f, CultureInfo.InvariantCulture))));
        }

        public void Stop()
        {
            stopped = true;
        }

        /// <summary>Works through the segments added since the last call, then appends them to the output.</summary>
        public bool Write(string outputFile, Action<int> progress)
        {
            for (int i = 0; i < sources.Count; i++)
            {
                if (!CanOpen(sources[i]))
                {
                    LastError = string.Format("Cannot open source '{0}'", sources[i]);
                    return false;
                }
            }

            for (int i = 0; i < sources.Count; i++)
            {
                for (int step = 1; step <= StepsPerSegment; step++)
                {
                    if (stopped)
                    {
                        LastError = "Stopped";
                        return false;
                    }

                    Thread.Sleep(StepMilliseconds);
                    progress((i * StepsPerSegment + step) * 100 / (sources.Count * StepsPerSegment));
                }
            }

            File.AppendAllLines(outputFile, lines);
            sources.Clear();
            lines.Clear();
            return true;
        }

        private static bool CanOpen(string source)
        {
            try
            {
                using (File.OpenRead(source))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

// Stand-in for ManagedVRDE_VS8, the VideoReDo editing engine (licensed). There is no licence here:
// Initialize() answers false and GetRegistrationName() an unregistered ("Trial") name, always.
// OutputSegment writes the segment it received to the output as a plain text cut list (see CutList).
using System;
using System.IO;
using System.Xml.Linq;
using QuickCut.Stubs;

namespace ManagedVRDE_VS8
{
    public class VRDE : IDisposable
    {
        private readonly CutList cutList = new CutList();
        private string sourceFile;
        private string targetFile;
        private volatile int percentComplete;

        public bool Initialize()
        {
            return false;
        }

        public string GetRegistrationName()
        {
            return "Trial";
        }

        public void SetLogFilename(string logFile)
        {
        }

        public void SetMinEncodingBitrate(int bitrate)
        {
        }

        /// <summary>Opens source for editing into target with the output profile given as XML.</summary>
        public bool OpenFilesEx(string source, string target, string profileXml)
        {
            try
            {
                XDocument.Parse(profileXml);
                using (File.OpenRead(source))
                {
                }
            }
            catch (Exception)
            {
                return false;
            }

            sourceFile = source;
            targetFile = target;
            File.Delete(target);
            return true;
        }

        public void ChangeSourceFile(string source)
        {
            sourceFile = source;
        }

        /// <summary>Appends the segment from inTime to outTime (100 ns units) of the current source.</summary>
        public bool OutputSegment(long inTime, long outTime)
        {
            percentComplete = 0;
            cutList.Add(sourceFile, inTime, outTime);
            return cutList.Write(targetFile, p => percentComplete = p);
        }

        public unsafe void GetPercentComplete(int* percent)
        {
            *percent = percentComplete;
        }

        public void CloseFile()
        {
            sourceFile = null;
        }

        public void Dispose()
        {
        }
    }
}

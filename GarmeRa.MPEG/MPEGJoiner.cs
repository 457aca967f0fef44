using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel.Composition;
using System.Threading;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using System.Text;
using System.Linq;
using log4net;
using ManagedVRDE_VS8;
using System.Timers;

namespace GarmeRa.MPEG
{
    [VideoJoiner(AllowedExtensions = new string[] { ".mpg", ".mpeg", ".ts" },
        ProjectFormat = "MPEG",
        MediaInfoFormats = new string[] { "MPEG-PS", "MPEG-TS" })]
    public class MPEGJoiner : IVideoJoiner
    {
        private VRDE m_Editor;
        private static readonly ILog logger = LogManager.GetLogger(typeof(MPEGJoiner));
        System.Timers.Timer m_timer;

        private int _progress;
        private string m_DestinationFilePath;
        private decimal m_lastProgress;

        public event EventHandler<JoinerProgressEventArgs> Progress;
        public event EventHandler<JoinerErrorEventArgs> Error;

        int m_totalProgress; 
        int m_passedProgress;

        public static void Load()
        {
            try
            {
                var licenseFile = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Elnenor-2.lic");

                if (!Lic)
                {
                    Lic = true;
                    var vrd = new VRDE();
                    Lic = vrd.Initialize();

                    if (Lic)
                    {
                        var stream = System.IO.File.Create(licenseFile);
                        stream.WriteByte((byte)2);
                        stream.Close();
                    }

                    vrd.Dispose();
                }
                else
                {
                    Lic = true;
                }
            }
            catch (Exception e)
            {
                logger.Fatal("Load", e);
            }
        }

        private static bool Lic = false;

        public MPEGJoiner()
        {
            if (!Lic)
            {
                Load();

                if (!Lic)
                    throw new InvalidOperationException("No License for MPEG Cutting/Joining!");
            }

            m_timer = new System.Timers.Timer();
            m_Editor = new VRDE();
            m_Editor.SetLogFilename(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "VideoREDOLogFile.txt"));

            if (m_Editor.GetRegistrationName().Contains("Trial"))
            {
                throw new InvalidOperationException("Invalid License! Restart application and try again.");
            }
        }

        public JoinResult Join(JoinListItem[] joinList, string targetPath, CancellationToken cancellationToken)
        {
            if (joinList == null || joinList.Length == 0) return JoinResult.Error("No items in the join list");


            logger.DebugFormat("Join, joinList.Length: {0}", joinList.Length);

            var file = joinList.FirstOrDefault(x => !File.Exists(x.Source));
            if (file != null)
                return JoinResult.Error(string.Format("File '{0}' is missing", file.Source));

            logger.Debug("m_Editor.SetMinEncodingBitrate");
            
            m_Editor.SetMinEncodingBitrate(15000000);

            var item = joinList[0];

            StringBuilder shortPath = new StringBuilder(256);
            logger.Debug("GetShortPathName");
            
            GetShortPathName(item.Source, shortPath, 256);

            var tempFile = ("#temp#" + Guid.NewGuid().ToString() + Path.GetExtension(targetPath));
            tempFile = Path.Combine(Path.GetDirectoryName(targetPath), tempFile);

            m_DestinationFilePath = tempFile;

            // property xml of profile.
            logger.Debug("File.ReadAllText(PluginMPEG\\MPEG2 Program Stream.xml)");

            var xml = File.ReadAllText("PluginMPEG\\MPEG2 Program Stream.xml");

            logger.Debug("m_Editor.OpenFilesEx");
            
            if (!m_Editor.OpenFilesEx(shortPath.ToString(), tempFile, xml))
            {
                return JoinResult.Error("An error occurred");
            }

            m_timer.Elapsed += m_timer_Elapsed;
            m_timer.Interval = 500;
            m_timer.Start();

            bool b = false;

            m_totalProgress = joinList.Length * 100;
            
            for (int i = 0; i < joinList.Length; i++)
            {
                logger.DebugFormat("Join Loop: i= {0}", i);

                m_passedProgress = i * 100;

                item = joinList[i];

                logger.Debug("Join Loop: cancellationToken.IsCancellationRequested");

                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                shortPath = new StringBuilder(256);

                logger.Debug("Join Loop: GetShortPathName");

                GetShortPathName(item.Source, shortPath, 256);

                logger.Debug("Join Loop: m_Editor.ChangeSourceFile");

                m_Editor.ChangeSourceFile(shortPath.ToString());

                logger.Debug("Join Loop: cancellationToken.IsCancellationRequested");

                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                logger.Debug("Join Loop: m_Editor.OutputSegment");

                b = m_Editor.OutputSegment(item.IN, item.OUT);

                if (!b) break;
            }

            m_timer.Stop();
            m_timer.Elapsed -= m_timer_Elapsed;

            logger.Debug("m_Editor.CloseFile");

            m_Editor.CloseFile();

            logger.Debug("Join Loop: cancellationToken.IsCancellationRequested");
            if (!cancellationToken.IsCancellationRequested && !b)
            {
                System.IO.File.Delete(m_DestinationFilePath);
                return JoinResult.Error("Couldn't output segment");
            }

            if (cancellationToken.IsCancellationRequested || !b)
            {
                try
                {
                    logger.Debug("System.IO.File.Delete");
                    System.IO.File.Delete(m_DestinationFilePath);
                }
                catch (Exception e)
                {
                    logger.Error("Join:", e);
                }

                OnProgress(JoinerState.Cancelling, 100);
                return JoinResult.Cancelled();
            }

            try
            {
                logger.Debug("System.IO.File.Move");
                File.Move(tempFile, targetPath);
            }
            catch (Exception e)
            {
                logger.Error(string.Format("Trim Move: {0}", targetPath), e);
                return JoinResult.Error(e.Message);
            }

            OnProgress(JoinerState.Finished, 100);

            logger.Debug("JoinResult.Success()");
            return JoinResult.Success();
        }

        void m_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            int progress = 0;
            int currentPerc = 0;

            unsafe
            {
                m_Editor.GetPercentComplete(&progress);
                currentPerc = m_passedProgress + progress;

                if (m_lastProgress == currentPerc)
                {
                    return;
                }

                m_lastProgress = currentPerc;

                if (Progress != null)
                {
                    OnProgress(JoinerState.Progress, (currentPerc * 100 / m_totalProgress));
                }
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpszShortPath,
            uint cchBuffer);

        protected virtual void OnProgress(JoinerState state, int progress)
        {
            var handler = Progress;
            if (handler != null) handler(this, new JoinerProgressEventArgs(state, progress));
        }
    }
}

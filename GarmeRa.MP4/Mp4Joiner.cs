using System;
using System.Linq;
using System.Text;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;
using ManagedVRDE_VS8;
using System.Timers;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using log4net;

namespace GarmeRa.MP4
{
    [VideoJoiner(ProjectFormat = "MP4", AllowedExtensions = new []{".mp4", ".mpeg4"}, MediaInfoFormats = new[] {"MPEG-4"})]
    public class Mp4Joiner : IVideoJoiner
    {
        private static readonly ILog logger = log4net.LogManager.GetLogger(typeof (Mp4Joiner));

        [Import] private IMediaInfoExtractor m_infoExtractor;

        public Mp4Joiner()
        {
            if (!Lic)
            {
                Load();
                if (!Lic)
                {
                    throw new InvalidOperationException("No License for MP4 Cutting/Joining!");
                }
            }
            m_timer = new System.Timers.Timer();
            m_Editor = new VRDE();
            m_Editor.SetLogFilename(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VideoREDOLogFile.txt"));
            if (m_Editor.GetRegistrationName().Contains("Trial"))
            {
                throw new InvalidOperationException("Invalid License! Restart application and try again.");
            }
        }

        System.Timers.Timer m_timer;
        public JoinResult Join(JoinListItem[] joinList, string targetPath, CancellationToken cancellationToken)
        {
            if (joinList == null || joinList.Length == 0)
            {
                return JoinResult.Error("No items in the join list");
            }

            var missingFile = joinList.FirstOrDefault(ji => !File.Exists(ji.Source));
            if (missingFile != null)
            {
                return JoinResult.Error(string.Format("File '{0}' is missing", missingFile.Source));
            }

            m_Editor.SetMinEncodingBitrate(15000000);
            var first = joinList[0];
            var sourcePath = new StringBuilder(256);
            GetShortPathName(first.Source, sourcePath, 256);

            var tempTargetFileName = "#temp#" + Guid.NewGuid().ToString() + Path.GetExtension(targetPath);

            tempTargetFileName = Path.Combine(Path.GetDirectoryName(targetPath), tempTargetFileName);

            bool isXDCAMEx = m_infoExtractor.GetInfo(sourcePath.ToString()).CommercialFormat.Contains("XDCAM EX");
            string configuration = "";
            if (isXDCAMEx)
            {
                configuration = File.ReadAllText(@"PluginMP4\XDCAM EX.xml");
            }
            else
            {
                configuration = File.ReadAllText(@"PluginMP4\PS.xml");
            }
            bool success = m_Editor.OpenFilesEx(sourcePath.ToString(), tempTargetFileName, configuration);
            if (!success)
            {
                return JoinResult.Error("An error occurred");
            }

            m_timer.Elapsed += m_timer_Elapsed;
            m_timer.Interval = 500;
            m_timer.Start();

            bool outputSegmentSuccess = false;
            m_totalProgress = joinList.Length * 100; 
            try
            {
                for (int i = 0; i < joinList.Length; i++)
                {
                    m_passedProgress = i * 100;
                    first = joinList[i];
                    if (cancellationToken.IsCancellationRequested)
                        break;
                     sourcePath = new StringBuilder(256);
                    GetShortPathName(first.Source, sourcePath, 256);
                    m_Editor.ChangeSourceFile(sourcePath.ToString());

                    if (cancellationToken.IsCancellationRequested)
                        break;
                    outputSegmentSuccess = m_Editor.OutputSegment(first.IN, first.OUT);
                    if (!outputSegmentSuccess) break;
                }
            }
            finally
            {
                m_timer.Stop();
                m_timer.Elapsed -= m_timer_Elapsed;

                m_Editor.CloseFile();
            }

            if (!cancellationToken.IsCancellationRequested && !outputSegmentSuccess)
            {
                File.Delete(tempTargetFileName);
                return JoinResult.Error("Couldn't output segment");
            }

            if (cancellationToken.IsCancellationRequested)
            {
                try
                {
                    File.Delete(tempTargetFileName);
                }
                catch (Exception ex)
                {
                    logger.Error("MP4 Join:", ex);
                }
                return JoinResult.Cancelled();
            }

            try
            {
                File.Move(tempTargetFileName, targetPath);
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Trim Move: {0} \r\n {1}", ex, targetPath);

                return JoinResult.Error(ex.Message);
            }

            return JoinResult.Success();
        }

        public event EventHandler<JoinerProgressEventArgs> Progress;

        public event EventHandler<JoinerErrorEventArgs> Error;

        protected virtual void OnProgress(JoinerProgressEventArgs e)
        {
            var handler = Progress;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnError(JoinerErrorEventArgs e)
        {
            var handler = Error;
            if (handler != null) handler(this, e);
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetShortPathName(
       [MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath,
       [MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpszShortPath,
            uint cchBuffer);
        private VRDE m_Editor;
        private int m_lastProgress;
        private int m_totalProgress;
        private int m_passedProgress;
        static bool Lic = false;
        public static void Load()
        {
            try
            {
                var computerIdFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elnenor-2.lic");
                if (!Lic)
                {
                    Lic = true;

                    var v = new VRDE();
                    Lic = v.Initialize();

                    if (Lic)
                    {
                        var fileStream = File.Create(computerIdFile);
                        fileStream.WriteByte(2);
                        fileStream.Close();
                    }
                    v.Dispose();
                }
                else Lic = true;
            }
            catch (Exception ex)
            {
                logger.Fatal("Load", ex);
            }
        }

        void m_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            int val = 0;
            int progress = 0;
            unsafe
            {
                m_Editor.GetPercentComplete(&val);
            }
            progress = m_passedProgress + val;
            if (m_lastProgress != progress)
            {
                m_lastProgress = progress;
                OnProgress(new JoinerProgressEventArgs(JoinerState.Video, progress * 100 / m_totalProgress));
            }

        }

        
    }
}

using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;
using System.Timers;

namespace GarmeRa.MXF {
    public class MXFJoiner {
       
    }

    class NativeJoinerAPI : IDisposable {
        [DllImport("mxf_cut_join.dll",  CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr create(wrapping_type wrappingType, string outputFilePath);

        [DllImport("mxf_cut_join.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void register_progress(IntPtr cut_join_h, ProgressHandler progress_f);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ProgressHandler(uint progr);

        [DllImport("mxf_cut_join.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool add_part(IntPtr cut_join_h, string input_path, long in_frame, long out_frame);

        [DllImport("mxf_cut_join.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool mux(IntPtr cut_join_h);

        [DllImport("mxf_cut_join.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool cancel(IntPtr cut_join_h);

        [DllImport("mxf_cut_join.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool destory(IntPtr cut_join_h);

        [DllImport("mxf_cut_join.dll", EntryPoint = "register_log", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void register_log(IntPtr cut_join_h, LogHandler log_f);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LogHandler(int level, string msg);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpszShortPath, uint cchBuffer);
       

        private IntPtr m_Joiner;

        public NativeJoinerAPI(string outputPath, wrapping_type  fileType = wrapping_type.wr_unknown) {
            m_Joiner = create(fileType, outputPath);
            if (m_Joiner == IntPtr.Zero) {
                throw new Exception("Joiner could not be created.");
            }
        }
        
       

        public void SetProgressHandler(ProgressHandler progressHandler) {
            register_progress(m_Joiner, progressHandler);
        }

        public void SetLogHandler(LogHandler logHandler) {
            register_log(m_Joiner, logHandler);
        }

        public bool AddPrt(string sourceFile, long inFrame, long outFrame) {            
            return add_part(m_Joiner, sourceFile, inFrame, outFrame);
        }

        public bool Join() {
            return mux(m_Joiner);
        }

        public bool Cancel() {
            return cancel(m_Joiner);
        }

        public void Dispose() { 
            if (m_Joiner != IntPtr.Zero) {
                var result = destory(m_Joiner);
                if (result) {
                    m_Joiner = IntPtr.Zero;
                }
            }
        }
    }


    [VideoJoiner(AllowedExtensions = new [] { ".mxf" },
        ProjectFormat = "MXF",
        MediaInfoFormats = new [] { "MXF" })]
    public class NativeMXFJoiner : IVideoJoiner {

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NativeMXFJoiner));
        string m_LastError = "Error occured in native joiner.";

        [Import]
        private IMediaInfoExtractor m_infoExtractor;

        private NativeJoinerAPI m_Joiner;
        private CancellationToken m_CancellationToken;
        private System.Timers.Timer m_timer;
        bool m_Finished;
        NativeJoinerAPI.ProgressHandler m_dlgProgressHandler ;
        NativeJoinerAPI.LogHandler m_dlgLogHandler;
        

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetShortPathName([MarshalAs(UnmanagedType.LPTStr)]string lpszLongPath, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder lpszShortPath, uint cchBuffer);

        public event EventHandler<JoinerProgressEventArgs> Progress;

        public event EventHandler<JoinerErrorEventArgs> Error;


        protected virtual void OnError(JoinerErrorEventArgs e) {
            EventHandler<JoinerErrorEventArgs> handler = Error;
            if (handler != null) {
                handler(this, e);
            }
        }

        public JoinResult Join(JoinListItem[] joinList, string targetPath, CancellationToken cancellationToken) {
            m_CancellationToken = cancellationToken;
            m_Finished = false;

            try {
                if (!createNativeJoiner(joinList[0].Source, targetPath)) {
                    return JoinResult.Error("Native joiner could not be created.");

                }
            }
            catch(Exception ex) {
                OnError(new JoinerErrorEventArgs() {
                    Message = ex.Message,
                    Exception = ex
                });
                return JoinResult.Error(ex.Message);
            }

            m_dlgLogHandler = OnJoinerLog;
            m_Joiner.SetLogHandler(m_dlgLogHandler);

            m_dlgProgressHandler = OnJoinerProgress;
            m_Joiner.SetProgressHandler(m_dlgProgressHandler);

            for (int i = 0; i < joinList.Length; 
                i++) {
                var item = joinList[i];
                var fromFrame = (item.FrameRate * item.IN) / TimeCode.DSMultiplier;
                var toFrame = (item.FrameRate * item.OUT) / TimeCode.DSMultiplier;

                if (!m_Joiner.AddPrt(item.Source, (long)fromFrame, (long) toFrame)) {
                    m_Joiner.Dispose();
                    OnError(new JoinerErrorEventArgs() {
                        Message = m_LastError
                    });
                    return JoinResult.Error(m_LastError);
                }
            }

            m_timer = new System.Timers.Timer();
            m_timer.Elapsed += m_timer_Elapsed;
            m_timer.Interval = 500;
            m_timer.Start();

            bool retval = false;
            try {
                retval = m_Joiner.Join();
            } catch(Exception ex) {
                m_Finished = true;
                m_Joiner.Dispose();
                logger.Error("Join", ex);
                OnError(new JoinerErrorEventArgs() {
                    Message = ex.Message,
                    Exception = ex
                });
                return JoinResult.Error(ex.Message);
            }
             m_Finished = true;
             m_Joiner.Dispose();

            if (m_CancellationToken.IsCancellationRequested) {
                return JoinResult.Cancelled();
            }

            if (!retval) {
                var err = m_LastError;
                OnError(new JoinerErrorEventArgs() {
                    Message = err
                });
                return JoinResult.Error(err);
            }

            return JoinResult.Success();
        }

        private bool createNativeJoiner(string sampleSource, string targetPath) {
            /// use short path, since no files with unicode char are allowed
            StringBuilder sb = new StringBuilder(256);
            GetShortPathName(sampleSource, 
                sb, 256);

            var info = m_infoExtractor.GetGeneralInfo(sb.ToString());
            if(info.FormatProfile != "OP-1a") {
                throw new Exception("Only OP-1a files are supported.");
            }

            wrapping_type wrapping = wrapping_type.wr_unknown;
            if (string.IsNullOrWhiteSpace(info.CommercialFormat) == false) {
                info.CommercialFormat = info.CommercialFormat.Trim();
                if (info.CommercialFormat.Contains("XDCAM HD")) {
                    wrapping = wrapping_type.wr_xdcam_hd;
                }
                else if(info.CommercialFormat.Contains("IMX")) {
                    wrapping = wrapping_type.wr_xdcam_imx;
                }
                else if(info.CommercialFormat == "DV") {
                    wrapping = wrapping_type.wr_xdcam_dv;
                }
            }

            m_Joiner = new NativeJoinerAPI(targetPath, wrapping);
            return true;
        }

        void m_timer_Elapsed(object sender, ElapsedEventArgs e) {
            if(m_Finished) {
                m_timer.Stop();
                return;
            }
            if(m_CancellationToken.IsCancellationRequested) {
                m_timer.Stop();
                m_Joiner.Cancel();
            }
        }
        void OnJoinerLog(int level, string msg) {
            if(level > 0) {
                return;
            }
            try {
                m_LastError = msg;
                if (Error != null) {
                    Error(this, new JoinerErrorEventArgs() {
                        Message = msg
                    });
                }
            }
            catch {

            }
        }

        void OnJoinerProgress(uint val) {
            try {
                if (Progress != null) {
                    Progress(this, new JoinerProgressEventArgs(JoinerState.Parsing, (int)val));

                }
            }
            catch {
                
            }
        }
    }

    public enum wrapping_type {
        wr_unknown    = 0,
        wr_op1a = 0,
        wr_op1b       = 1,  
        wr_op1c       = 2,   
        wr_op2a       = 3,   
        wr_op2b       = 4,   
        wr_op2c       = 5,   
        wr_op3a       = 6,   
        wr_op3b       = 7,   
        wr_op3c       = 8,   

        wr_as2        = 9,   
        wr_as3        = 10,  
        wr_as11       = 11,  
        wr_evtr       = 12,  

        wr_xdcam_imx       = 13,  
        wr_xdcam_dv        = 14,  
        wr_xdcam_proxy     = 15,  
        wr_xdcam_hd        = 16,  
        wr_xdcam_sxs       = 17,  
        wr_sony_xavc_hd    = 18,  
        wr_sony_xavc_4K    = 19,  
        wr_avc_proxy       = 20,  

        wr_opatom          = 21,  
        wr_avid_opatom     = 22,  
        wr_avc_longg       = 23,  
    }
}

/*
 * Defines what video joining reports and how joiners are found: JoinResult says how a join ended,
 * VideoJoinerAttribute exports a class as IVideoJoiner through MEF with metadata, and two
 * EventArgs types carry progress and error details to listeners.
 */
namespace Elnenor.QuickCut.Core
{
    using System;
    using System.ComponentModel.Composition;

    
    public class JoinResult
    {
        public JoinerState State { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Builds an errored result; State is Errorred and Message carries the given text.
        /// </summary>
        public static JoinResult Error(string msg)
        {
            var r = new JoinResult();
            r.State = JoinerState.Errorred;
            r.Message = msg;
            return r;
        }

        /// <summary>
        /// Cancelled and Success leave Message null, so only error results carry a message.
        /// </summary>
        public static JoinResult Cancelled()
        {
            var r = new JoinResult();
            r.State = JoinerState.Cancelled;

            return r;
        }

        public static JoinResult Success()
        {
            var r = new JoinResult();
            r.State = JoinerState.Finished;

            return r;
        }
    }
    
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public class VideoJoinerAttribute : ExportAttribute
    {
        public VideoJoinerAttribute() : base(typeof(IVideoJoiner))
        {
        }

        public string[] AllowedExtensions { get; set; }

        public string ProjectFormat { get; set; }

        public string[] MediaInfoFormats { get; set; }
    }


    public class JoinerProgressEventArgs : EventArgs
    {
        public JoinerProgressEventArgs(JoinerState state, int progress)
        {
            State = state;
            Progress = progress;
        }

        public int Progress { get; set; }

        public JoinerState State { get; set; }
    }

    public class JoinerErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }

        public string Message { get; set; }
        
        public Exception Exception { get; set; }
    }

}

using System;
using System.Runtime.InteropServices;

namespace Elnenor.QuickCut.Utils
{
    /// <summary>
    /// Wrapper of the native MediaInfo library. Its report is one "Name : Value" line per field, in
    /// MediaInfo's raw parameter names: the container first, then its video stream, and one
    /// "  index_file=path" line for each file that the container's streams reference.
    /// </summary>
    public class MediaInfo
    {
        private const string InformTemplate =
            "General;Format : %Format%\\r\\nFormat_Profile : %Format_Profile%\\r\\nDuration : %Duration%\\r\\nBitRate : %OverallBitRate%\\r\\nCodecID/Info : %Format_Commercial_IfAny%\\r\\n\n" +
            "Video;Width : %Width%\\r\\nHeight : %Height%\\r\\nFrameRate : %FrameRate%\\r\\nAspectRatio : %DisplayAspectRatio%\\r\\nFormat/Info : %Format/Info%\\r\\n$if(%Source%,  index_file=%Source%\\r\\n)\n" +
            "Audio;$if(%Source%,  index_file=%Source%\\r\\n)";

        private IntPtr m_handle;

        public MediaInfo()
        {
            m_handle = MediaInfoA_New();
        }

        ~MediaInfo()
        {
            MediaInfoA_Delete(m_handle);
        }

        public int Open(string fileName)
        {
            return (int)MediaInfoA_Open(m_handle, fileName);
        }

        public string Option(string option, string value)
        {
            return Marshal.PtrToStringAnsi(MediaInfoA_Option(m_handle, option, value));
        }

        public string Inform()
        {
            MediaInfoA_Option(m_handle, "Inform", InformTemplate);
            return Marshal.PtrToStringAnsi(MediaInfoA_Inform(m_handle, UIntPtr.Zero));
        }

        public void Close()
        {
            MediaInfoA_Close(m_handle);
        }

        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_New();

        [DllImport("MediaInfo.dll")]
        private static extern void MediaInfoA_Delete(IntPtr handle);

        [DllImport("MediaInfo.dll")]
        private static extern UIntPtr MediaInfoA_Open(IntPtr handle, string fileName);

        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_Option(IntPtr handle, string option, string value);

        [DllImport("MediaInfo.dll")]
        private static extern IntPtr MediaInfoA_Inform(IntPtr handle, UIntPtr reserved);

        [DllImport("MediaInfo.dll")]
        private static extern void MediaInfoA_Close(IntPtr handle);
    }
}

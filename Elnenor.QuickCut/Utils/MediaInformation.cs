/*
 * Holds the media properties that MediaInfoExtrator parses or sets, as plain get/set properties
 * over private fields with no checks.
 */
namespace Elnenor.QuickCut.Utils
{
	public class MediaInformation
	{
		/// <summary>
		/// Numeric fields start at 0 and string fields at null until set. The one exception is the
		/// commercial format.
		/// </summary>
		private string m_format;
		private string m_formatProfile;
		private int m_duration;
		private int m_width;
		private int m_height;
		private double m_frameRate;
		private int m_bitRate;
		private string m_aspectRatio;
		private string m_videoFormat;
		private string m_commercialFormat;

		#region ctor

		/// <summary>
		/// Sets CommercialFormat to an empty string so that it is never null when no "CodecID/Info"
		/// line is found. The other strings can stay null.
		/// </summary>
		public MediaInformation()
		{
			CommercialFormat = string.Empty;
		}

		#endregion

		public string Format
		{
			get { return m_format; }
			set { m_format = value; }
		}

		public string FormatProfile
		{
			get { return m_formatProfile; }
			set { m_formatProfile = value; }
		}

		public int Duration
		{
			get { return m_duration; }
			set { m_duration = value; }
		}

		public int Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public int Height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public double FrameRate
		{
			get { return m_frameRate; }
			set { m_frameRate = value; }
		}

		public int BitRate
		{
			get { return m_bitRate; }
			set { m_bitRate = value; }
		}

		public string AspectRatio
		{
			get { return m_aspectRatio; }
			set { m_aspectRatio = value; }
		}

		public string VideoFormat
		{
			get { return m_videoFormat; }
			set { m_videoFormat = value; }
		}

		public string CommercialFormat
		{
			get { return m_commercialFormat; }
			set { m_commercialFormat = value; }
		}
	}
}

using System;
using Elnenor.QuickCut.Utils;

namespace Elnenor.QuickCut.UI.Timeline
{
    /// <summary>
    /// Converts between timeline pixels and times, and times to timecode strings
    /// </summary>
    public class TimeConvertionHelper
    {
        private readonly CasTimeCalculator timeCalculator = new CasTimeCalculator();

        /// <summary>
        /// Gets or sets the framerate of the timecode strings
        /// </summary>
        public double FrameRate
        {
            get { return timeCalculator.FrameRate; }
            set { timeCalculator.FrameRate = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating wether the timecode strings are dropframe
        /// </summary>
        public bool DropFrame
        {
            get { return timeCalculator.IsDropFrame; }
            set { timeCalculator.IsDropFrame = value; }
        }

        /// <summary>
        /// Gets or sets how many pixels of the timeline make one second
        /// </summary>
        public double PixelsPerSecond { get; set; }

        /// <summary>
        /// The time at a pixel offset of the timeline
        /// </summary>
        public TimeSpan PixelToTime(int pixel)
        {
            if (PixelsPerSecond <= 0)
            {
                return TimeSpan.Zero;
            }

            return TimeSpan.FromSeconds(pixel / PixelsPerSecond);
        }

        /// <summary>
        /// The pixel offset of a time on the timeline
        /// </summary>
        public int TimeToPixel(TimeSpan time)
        {
            return (int)Math.Round(time.TotalSeconds * PixelsPerSecond);
        }

        /// <summary>
        /// The timecode string of a time
        /// </summary>
        public string ConvertToTimeString(TimeSpan time)
        {
            return timeCalculator.ConvertToTimeString(time);
        }
    }
}

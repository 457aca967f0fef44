namespace Elnenor.QuickCut.Core
{
    using Elnenor.QuickCut.Utils;

    public struct TimeCode
    {
        #region Constants and Fields

        /// <summary>
        ///   DS seconds multiplier
        /// </summary>
        public const double DSMultiplier = 1e7;

        /// <summary>
        ///   DS seconds-to-milliseconds multiplier
        /// </summary>
        public const double DSMultiplierMS = 10000.0;

        /// <summary>
        ///   A time code set to the zero.
        /// </summary>
        public static readonly TimeCode Zero = new TimeCode();

        /// <summary>
        ///   The hour number.
        /// </summary>
        public int Hour;

        /// <summary>
        ///   The minute number.
        /// </summary>
        public int Minute;

        /// <summary>
        ///   The second number.
        /// </summary>
        public int Second;

        /// <summary>
        ///   The frame number.
        /// </summary>
        public int Frame;

        #endregion

        public TimeCode(int _Hour, int _Minute, int _Second, int _Frame)
        {
            this.Hour = _Hour;
            this.Minute = _Minute;
            this.Second = _Second;
            this.Frame = _Frame;
        }

        #region Public Methods

        /// <summary>
        /// Converts seconds into the DirectShow time value format.
        /// </summary>
        /// <param name="position">
        /// The position.
        /// </param>
        /// <returns>
        /// DS time code
        /// </returns>
        public static long SecondToDSTime(double position)
        {
            return (long)(position * DSMultiplier);
        }

        /// <summary>Converts the seconds to the time code number.</summary>
        /// <param name="seconds">The seconds.</param>
        /// <param name="frameRate">The frame rate.</param>
        /// <param name="isDropFrame">if set to <c>true</c> [is drop frame].</param>
        /// <returns>The time code number.</returns>
        public static TimeCode FromSeconds(double seconds, double frameRate, bool isDropFrame = false)
        {
            CasTimeCalculator calc = new CasTimeCalculator();
            calc.FrameRate = frameRate;
            calc.IsDropFrame = isDropFrame;
            TimeCode tcode = new TimeCode();
            calc.CalculateTimeParts(seconds, ref tcode.Hour, ref tcode.Minute, ref tcode.Second, ref tcode.Frame);
            return tcode;
        }

        /// <summary>Converts the DirectShow time to the time code number.</summary>
        /// <param name="dsTime">The ds time.</param>
        /// <param name="framerate">The framerate.</param>
        /// <param name="isDropFrame">if set to <c>true</c> [is drop frame].</param>
        /// <returns>The time code number.</returns>
        public static TimeCode FromDSTime(long dsTime, double framerate, bool isDropFrame = false)
        {
            return FromSeconds(dsTime / DSMultiplier, framerate, isDropFrame);
        }

        /// <summary>Converts the number to the DS time code number.</summary>
        /// <param name="frameRate">The frame rate.</param>
        /// <param name="isDropFrame">if set to <c>true</c> [is drop frame].</param>
        /// <returns>The DS time code number.</returns>
        public long ToDSTime(double frameRate, bool isDropFrame = false)
        {
            return (long)(this.TotalSeconds(frameRate, isDropFrame) * DSMultiplier);
        }

        /// <summary>Converts the number to the time span.</summary>
        /// <param name="frameRate">The frame rate.</param>
        /// <param name="isDropFrame">if set to <c>true</c> [is drop frame].</param>
        /// <returns>The time span value.</returns>
        public System.TimeSpan ToTimeSpan(double frameRate, bool isDropFrame = false)
        {
            return System.TimeSpan.FromSeconds(this.TotalSeconds(frameRate, isDropFrame));
        }

        /// <summary>Calculates the total seconds using the frame rate.</summary>
        /// <param name="frameRate">The frame rate.</param>
        /// <param name="isDropFrame">if set to <c>true</c> [is drop frame].</param>
        /// <returns>The total seconds.</returns>
        public double TotalSeconds(double frameRate, bool isDropFrame = false)
        {
            CasTimeCalculator calc = new CasTimeCalculator();
            calc.FrameRate = frameRate;
            calc.IsDropFrame = isDropFrame;
            return calc.CalculateTotalSeconds(this.Hour, this.Minute, this.Second, this.Frame);
        }

        #endregion

        #region Equals / GetHashCode

        public bool Equals(TimeCode other)
        {
            return this.Hour == other.Hour &&
                   this.Minute == other.Minute &&
                   this.Second == other.Second &&
                   this.Frame == other.Frame;
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <returns>
        /// true if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, false.
        /// </returns>
        /// <param name="obj">Another object to compare to. 
        ///                 </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is TimeCode && Equals((TimeCode)obj);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = this.Hour;
                result = (result * 397) ^ this.Minute;
                result = (result * 397) ^ this.Second;
                result = (result * 397) ^ this.Frame;
                return result;
            }
        }

        /// <summary>The ==.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The == operator result.</returns>
        public static bool operator ==(TimeCode left, TimeCode right)
        {
            return left.Equals(right);
        }

        /// <summary>The !=.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The != operator result.</returns>
        public static bool operator !=(TimeCode left, TimeCode right)
        {
            return !left.Equals(right);
        }

        #endregion
    }
}

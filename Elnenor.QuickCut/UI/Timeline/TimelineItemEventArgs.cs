using System;

namespace Elnenor.QuickCut.UI.Timeline
{
	/// <summary>
	/// Event data carrying a timeline item.
	/// </summary>
	public class TimelineItemEventArgs : System.EventArgs
	{
		private TimeLineItem _item;

		/// <summary>
		/// The item inlvolved.
		/// </summary>
		public TimeLineItem Item
		{
			get
			{
				return this._item;
			}
			// Private setter keeps the item fixed after construction, so every handler reading
			// these args sees the same item.
			private set
			{
				this._item = value;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="item">The item involved.</param>
		public TimelineItemEventArgs(TimeLineItem item) : base()
		{
			// No null check is made; a null item reaches handlers as is.
			this.Item = item;
		}
	}    

    /// <summary>
    /// Event data carrying the position a video was seeked to.
    /// </summary>
    public class VideoSeekedEventArgs : System.EventArgs
    {
        private Elnenor.QuickCut.Core.TimeCode _position;

        /// <summary>
        /// The seeked position.
        /// </summary>
        public Elnenor.QuickCut.Core.TimeCode Position
        {
            get
            {
                return this._position;
            }

            // Unlike the other args here, Position is publicly writable, so it can be filled in
            // after the parameterless constructor.
            set
            {
                this._position = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public VideoSeekedEventArgs()
        {}

        /// <summary>
        /// Constructor with passing initial TimeCode value
        /// </summary>
        /// <param name="tc">The seeked position.</param>
        public VideoSeekedEventArgs(Elnenor.QuickCut.Core.TimeCode tc)
        {
            this.Position = tc;
        }

    }
    /// <summary>
    /// Event data carrying a time code.
    /// </summary>
    public class TimeCodeEventArgs : System.EventArgs
	{
		private Elnenor.QuickCut.Core.TimeCode _time;

		/// <summary>
		/// The time involved.
		/// </summary>
		public Elnenor.QuickCut.Core.TimeCode Time
		{
			get
			{
				return this._time;
			}
			// Private for the same reason: Time stays as given to the constructor.
			private set
			{
				this._time = value;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="time">The time involved.</param>
		public TimeCodeEventArgs(Elnenor.QuickCut.Core.TimeCode time) : base()
		{
			this.Time = time;
		}
	}
}

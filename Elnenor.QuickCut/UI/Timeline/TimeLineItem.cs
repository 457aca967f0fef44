/*
 * A timeline item spanning In to Out, keyed by a string ID and sorted by start; only same-assembly
 * code can move its bounds.
 */
using System;

namespace Elnenor.QuickCut.UI.Timeline
{
	public class TimeLineItem : IComparable<TimeLineItem>
	{
		private TimeSpan _In;

		private TimeSpan _Out;

		private string _ID;

		private object _Tag;

		public string ID
		{
			get
			{
				return _ID;
			}
			private set { _ID = value; }
		}

		public TimeSpan In
		{
			get
			{
				return _In;
			}
			internal set { _In = value; }
		}

		public TimeSpan Out
		{
			get
			{
				return _Out;
			}
			internal set { _Out = value; }
		}

		internal TimeSpan Duration
		{
			get { return Out - In; }
		}

		public object Tag
		{
			get
			{
				return _Tag;
			}
			set { _Tag = value; }
		}

		public TimeLineItem()
		{
			// Each default-constructed item gets a new GUID string as its ID.
			this.ID = Guid.NewGuid().ToString();
		}

		public TimeLineItem(string id)
		{
			this.ID = id;
		}

		public int CompareTo(TimeLineItem other)
		{
			// Orders by In alone, so equal starts compare equal whatever Out is; In 2s against 5s
			// gives -1.
			long diff = (this.In - other.In).Ticks;
			if (diff == 0) return (0);
			return (diff <= 0) ? -1 : 1;
		}
	}
}

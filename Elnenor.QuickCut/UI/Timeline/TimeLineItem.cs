using System;
using System.Runtime.CompilerServices;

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
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _ID = value; }
		}

		public TimeSpan In
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _In;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set { _In = value; }
		}

		public TimeSpan Out
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Out;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set { _Out = value; }
		}

		internal TimeSpan Duration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Out - In; }
		}

		public object Tag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Tag;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _Tag = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLineItem()
		{
			this.ID = Guid.NewGuid().ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLineItem(string id)
		{
			this.ID = id;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int CompareTo(TimeLineItem other)
		{
			long diff = (this.In - other.In).Ticks;
			if (diff == 0) return (0);
			return (diff <= 0) ? -1 : 1;
		}
	}
}

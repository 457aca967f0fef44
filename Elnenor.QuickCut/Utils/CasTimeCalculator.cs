using System;
using Elnenor.QuickCut.Core;

namespace Elnenor.QuickCut.Utils
{
	/// <summary>
	/// Converts between seconds, frames and time code parts for a frame rate.
	/// </summary>
	public class CasTimeCalculator
	{
		/// <summary>
		/// Video frame rate. If the frame rate is set to -1 or 0, 100 is used as frame rate.
		/// </summary>
		public double FrameRate
		{
			get
			{
				return _frameRate;
			}
			set
			{
				_frameRate = value;

				if (_frameRate == 0 || _frameRate == -1)
				{
					_frameRate = 100;
				}

				_maxFrameNo = (int)Math.Ceiling(_frameRate);
				_averageTimePerFrame = 1 / _frameRate;
			}
		}

		/// <summary>
		/// The highest frame number within a second in this frame rate.
		/// </summary>
		public int MaxFrameNo
		{
			get
			{
				return (_maxFrameNo - 1);
			}
		}

		/// <summary>
		/// The average seconds a frame takes in this frame rate.
		/// </summary>
		public double AverageTimePerFrame
		{
			get
			{
				return _averageTimePerFrame;
			}
		}

		/// <summary>
		/// Is parameter is the video has drop-frame time code.
		/// </summary>
		public bool IsDropFrame
		{
			get
			{
				return _isDropFrame;
			}
			set
			{
				_isDropFrame = value;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public CasTimeCalculator()
		{
			this._frameRate = 100;
			this._maxFrameNo = 100;
			this._averageTimePerFrame = 0.01;
		}

		/// <summary>
		/// Check if the given time is valid in this frame frame rate.
		/// </summary>
		/// <param name="_hours">Hours.</param>
		/// <param name="_minutes">Minutes.</param>
		/// <param name="_seconds">Seconds.</param>
		/// <param name="_frames">Frames.</param>
		/// <returns>True if valid.</returns>
		public bool IsValidTC(int _hours, int _minutes, int _seconds, int _frames)
		{
			// Hours comming this far are always valid.

			// Check if minutes or seconds are out of bounds
			if ((_minutes > 59) || (_seconds > 59))
			{
				return false;
			}

			// Check if frames are out of bounds.
			if (_frames >= _maxFrameNo)
			{
				return false;
			}

			// Check for valid drop-frame timecode
			if (_isDropFrame)
			{
				if (_seconds == 0)
				{
					if ((_frames == 0) || (_frames == 1))
					{
						if (_minutes % 10 != 0)
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Fix because of drop-frame
		/// </summary>
		public void FixDropFrame(ref int _hours, ref int _minutes, ref int _seconds, ref int _frames, bool toNextFrame)
		{
			// Check for valid drop-frame timecode
			if (_isDropFrame)
			{
				if (_seconds == 0)
				{
					if ((_frames == 0) || (_frames == 1))
					{
						if (_minutes % 10 != 0)
						{
							if (toNextFrame)
							{
								_frames = 2;
							}
							else
							{
								// the last frame of the second before
								_frames = (int)_frameRate;
								AddSeconds(ref _hours, ref _minutes, ref _seconds, ref _frames, -1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Calculates the total frames from the given time parts.
		/// </summary>
		/// <param name="_hours">Hours.</param>
		/// <param name="_minutes">Minutes.</param>
		/// <param name="_seconds">Seconds.</param>
		/// <param name="_frames">Frames.</param>
		/// <returns>Total frames.</returns>
		public int CalculateTotalFrames(int _hours, int _minutes, int _seconds, int _frames)
		{
			// Calculate frames for full minutes and hours.
			int totalFrames = 0;
			int framesInMinute = _maxFrameNo * 60;
			int framesInHour = framesInMinute * 60;

			// Set frames.
			totalFrames = (_hours * framesInHour) + (_minutes * framesInMinute) + (_seconds * _maxFrameNo) + _frames;

			if (_isDropFrame)
			{
				int totalMinutes = (_hours * 60) + _minutes;
				totalFrames -= ((totalMinutes / 10) * 18); // Remove 18 frames for every 10 minutes.
				totalFrames -= ((totalMinutes % 10) * 2); // Remove 2 frames for every minute.
			}

			return totalFrames;
		}

		/// <summary>
		/// Calculates the total seconds of the given time parts.
		/// </summary>
		/// <param name="_hours">Hours.</param>
		/// <param name="_minutes">Minutes.</param>
		/// <param name="_seconds">Seconds.</param>
		/// <param name="_frames">Frames.</param>
		/// <returns>Total seconds.</returns>
		public double CalculateTotalSeconds(int _hours, int _minutes, int _seconds, int _frames)
		{
			if (IsNTSCFrameRate(_frameRate))
			{
				int totalFrames = CalculateTotalFrames(_hours, _minutes, _seconds, _frames);

				return totalFrames * _averageTimePerFrame;
			}

			return (_hours * 3600) + (_minutes * 60) + _seconds + (_frames * _averageTimePerFrame);
		}

		/// <summary>
		/// Calculate total seconds from timespan
		/// </summary>
		public double CalculateTotalSeconds(TimeSpan _time)
		{
			return _time.TotalSeconds;
		}

		/// <summary>
		/// Calculates the total frames from the total seconds.
		/// </summary>
		/// <param name="totalSeconds">Total seconds.</param>
		/// <returns>Total frames.</returns>
		public int CalculateTotalFrames(double totalSeconds)
		{
			double totalFrames = totalSeconds / _averageTimePerFrame;
			int iTotalFrames = (int)totalFrames;
			if ((totalFrames - iTotalFrames) > 0.5)
			{
				iTotalFrames++;
			}

			return iTotalFrames;
		}

		/// <summary>
		/// Calculate time parts from total seconds.
		/// </summary>
		/// <param name="_totalSeconds">Total seconds.</param>
		/// <param name="_hours">Hours.</param>
		/// <param name="_minutes">Minutes.</param>
		/// <param name="_seconds">Seconds.</param>
		/// <param name="_frames">Frames.</param>
		public void CalculateTimeParts(double _totalSeconds, ref int _hours, ref int _minutes, ref int _seconds, ref int _frames)
		{
			double totalFrames = _totalSeconds / _averageTimePerFrame;
			int iTotalFrames = (int)totalFrames;
			if ((totalFrames - iTotalFrames) > 0.5)
			{
				iTotalFrames++;
			}
			int framesInMinute = _maxFrameNo * 60;
			int framesInHour = framesInMinute * 60;

			if (_isDropFrame)
			{
				// Add dropped frames to total frames.
				int framesInTenMinutes = framesInMinute * 10;
				int tenMinTotal = ((iTotalFrames % framesInTenMinutes) + ((iTotalFrames / framesInTenMinutes) * 18)) / framesInTenMinutes;
				iTotalFrames = (iTotalFrames + ((iTotalFrames / framesInTenMinutes) + tenMinTotal) * 18);

				int framesInNineMinutes = iTotalFrames % framesInTenMinutes;
				int oneMinTotal = 0;
				if (framesInNineMinutes < framesInMinute * 9)
				{
					oneMinTotal = ((framesInNineMinutes % framesInMinute) + ((framesInNineMinutes / framesInMinute)) * 2) / framesInMinute;
				}
				iTotalFrames =  iTotalFrames + ((framesInNineMinutes / framesInMinute) + oneMinTotal) * 2;
			}

			// Hours
			_hours = iTotalFrames / framesInHour;
			iTotalFrames -= (_hours * framesInHour);

			// Minutes
			_minutes = iTotalFrames / framesInMinute;
			iTotalFrames -= (_minutes * framesInMinute);

			// Seconds
			_seconds = iTotalFrames / _maxFrameNo;
			iTotalFrames -= (_seconds * _maxFrameNo);

			// Frames
			_frames = iTotalFrames;
		}

		/// <summary>
		/// Converts total seconds to a timespan.
		/// </summary>
		/// <param name="_totalSeconds">Total seconds.</param>
		/// <returns>The time span.</returns>
		public TimeSpan ConvertToTimeSpan(double _totalSeconds)
		{
			return TimeSpan.FromSeconds(_totalSeconds);
		}

		/// <summary>
		/// Convert total seconds as string.
		/// </summary>
		public string ConvertToTimeString(double _totalSeconds)
		{
			int _hours = 0;
			int _minutes = 0;
			int _seconds = 0;
			int _frames = 0;
			CalculateTimeParts(_totalSeconds, ref _hours, ref _minutes, ref _seconds, ref _frames);

			if (_isDropFrame)
			{
				return _hours.ToString("00") + ":" + _minutes.ToString("00") + ":" + _seconds.ToString("00") + ";" + _frames.ToString("00");
			}			
			return _hours.ToString("00") + ":" + _minutes.ToString("00") + ":" + _seconds.ToString("00") + ":" + _frames.ToString("00");
		}

		/// <summary>
		/// Converts TimeSpan to string.
		/// </summary>
		public string ConvertToTimeString(TimeSpan _time)
		{
			return ConvertToTimeString(_time.TotalSeconds);
		}

		/// <summary>
		/// Returns the given seconds as milliseconds.
		/// </summary>
		public static uint ToMilliseconds(double secs)
		{
			return (uint)(secs * 1000);
		}

		/// <summary>
		/// Convert seconds to 100 nanoseconds DirectShow time format.
		/// </summary>
		public static long SecondToDSTime(double secs)
		{
			return ((long)(secs * TimeCode.DSMultiplier));
		}

		/// <summary>
		/// Convert 100 nanoseconds DirectShow time format to seconds.
		/// </summary>
		public static double DSTimeToSeconds(long dsTime)
		{
			return dsTime / TimeCode.DSMultiplier;
		}

		/// <summary>
		/// Adds a frame to the given seconds.
		/// </summary>
		/// <param name="totalSeconds">Seconds.</param>
		/// <returns>Value of total seconds added with one frame.</returns>
		public double AddOneFrame(double totalSeconds)
		{
			int totalFrames = CalculateTotalFrames(totalSeconds) + 1;
			return totalFrames * _averageTimePerFrame;
		}

		/// <summary>
		/// Subtracts a frame from given seconds.
		/// </summary>
		/// <param name="totalSeconds">Seconds.</param>
		/// <returns>Value of totla seconds minus one frame.</returns>
		public double SubtractOneFrame(double totalSeconds)
		{
			int totalFrames = CalculateTotalFrames(totalSeconds);
			if (totalFrames > 0)
			{
				totalFrames--;
			}
			return totalFrames * _averageTimePerFrame;
		}

		/// <summary>
		/// Adds or subtracts the requested frames from the given time parts.
		/// </summary>
		/// <param name="_hours">Hours.</param>
		/// <param name="_minutes">Minutes.</param>
		/// <param name="_seconds">Seconds.</param>
		/// <param name="_frames">Frames.</param>
		/// <param name="count">Frames to add.</param>
		public void AddFrames(ref int _hours, ref int _minutes, ref int _seconds, ref int _frames, int count)
		{
			if (count == 0)
			{
				return;
			}

			// Add the frames
			_frames += count;

			// Check negative and zero frames.
			if (_frames < 0)
			{
				_frames = _maxFrameNo + (_frames % _maxFrameNo);

				AddSeconds(ref _hours, ref _minutes, ref _seconds, ref _frames, -1);
			}
			// Fix exceeding frame no.
			else if (_frames >= _frameRate)
			{
				_frames = _frames % _maxFrameNo;

				AddSeconds(ref _hours, ref _minutes, ref _seconds, ref _frames, 1);
			}
			// Recheck for totatl seconds.
			else
			{
				// Fix drop-frame
				if (_isDropFrame)
				{
					FixDropFrame(ref _hours, ref _minutes, ref _seconds, ref _frames, count > 0);
				}
			}
		}

		/// <summary>
		/// Adds or subtracts the requested seconds from the given time parts.
		/// </summary>
		/// <param name="_hours">Hours.</param>
		/// <param name="_minutes">Minutes.</param>
		/// <param name="_seconds">Seconds.</param>
		/// <param name="_frames">Frames.</param>
		/// <param name="count">Seconds to add.</param>
		public void AddSeconds(ref int _hours, ref int _minutes, ref int _seconds, ref int _frames, int count)
		{
			if (count == 0)
			{
				return;
			}

			// Add the seconds
			_seconds += count;

			// Check negative and zero seconds.
			if (_seconds < 0)
			{
				_seconds = 60 + (_seconds % 60);

				AddMinutes(ref _hours, ref _minutes, ref _seconds, ref _frames, -1);
			}
			// Fix exceeding seconds.
			else if (_seconds > 59)
			{
				_seconds = _seconds % 60;

				AddMinutes(ref _hours, ref _minutes, ref _seconds, ref _frames, 1);
			}
			// Recheck for totatl seconds.
			else
			{
				// Fix drop-frame
				if (_isDropFrame)
				{
					FixDropFrame(ref _hours, ref _minutes, ref _seconds, ref _frames, count > 0);
				}
			}
		}

		/// <summary>
		/// Adds or subtracts the requested minutes from the given time parts.
		/// </summary>
		/// <param name="_hours">Hours.</param>
		/// <param name="_minutes">Minutes.</param>
		/// <param name="_seconds">Seconds.</param>
		/// <param name="_frames">Frames.</param>
		/// <param name="count">Minutes to add.</param>
		public void AddMinutes(ref int _hours, ref int _minutes, ref int _seconds, ref int _frames, int count)
		{
			if (count == 0)
			{
				return;
			}

			// Add the minutes
			_minutes += count;

			// Check negative and zero minutes.
			if (_minutes < 0)
			{
				_minutes = 60 + (_minutes % 60);

				AddHours(ref _hours, ref _minutes, ref _seconds, ref _frames, -1);
			}
			// Fix exceeding minutes.
			else if (_minutes > 59)
			{
				_minutes = _minutes % 60;

				AddHours(ref _hours, ref _minutes, ref _seconds, ref _frames, 1);
			}
			// Recheck for totatl seconds.
			else
			{
				// Fix drop-frame
				if (_isDropFrame)
				{
					FixDropFrame(ref _hours, ref _minutes, ref _seconds, ref _frames, count > 0);
				}
			}
		}

		/// <summary>
		/// Adds or subtracts the requested hours from the given time parts.
		/// </summary>
		/// <param name="_hours">Hours.</param>
		/// <param name="_minutes">Minutes.</param>
		/// <param name="_seconds">Seconds.</param>
		/// <param name="_frames">Frames.</param>
		/// <param name="count">Hours to add.</param>
		public void AddHours(ref int _hours, ref int _minutes, ref int _seconds, ref int _frames, int count)
		{
			if (count == 0)
			{
				return;
			}

			// Add the hours
			_hours += count;

			// Check negative and zero hours.
			if (_hours < 0)
			{
				_hours = 0;
			}
			else if (_hours > 23)
			{
				_hours = 23;
			}

			// Fix drop-frame
			if (_isDropFrame)
			{
				FixDropFrame(ref _hours, ref _minutes, ref _seconds, ref _frames, count > 0);
			}
		}

		/// <summary>
		/// Returns true if the frame rate is NTSC. The frame rate is NTSC if it is not an integer value.
		/// </summary>
		public static bool IsNTSCFrameRate(double frameRate)
		{
			return ((frameRate - ((int)frameRate)) > 0.01);
		}

		/// <summary>
		/// Current video frame rate.
		/// </summary>
		private double _frameRate;

		/// <summary>
		/// The number of frames in a second in this frame rate.
		/// </summary>
		private int _maxFrameNo;

		/// <summary>
		/// Average time per frame in seconds.
		/// </summary>
		private double _averageTimePerFrame;

		/// <summary>
		/// Is the current video having drop-frame timecode.
		/// </summary>
		private bool _isDropFrame;
	}
}

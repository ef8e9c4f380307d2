/*
 * Holds a value clamped to [min, max], with step points from zero up to it and from min to max, in
 * a float version and an int version. Setters clamp the value and rebuild points. The float
 * version can also report and adjust the value scaled by percent.
 */
using System;
using System.Collections.Generic;

namespace Raldatia
{
	public class RangerF
	{
		public List<float> points;
		public List<float> validPoints;
		public float current;
		public float percent;
		public float min;
		public float max;
		float step;

		public RangerF(float current, float min, float max, float step)
		{
			this.current = current;
			this.min = min;
			this.max = max;
			this.step = step;

			points = MakeRange(0, this.current);
			validPoints = MakeRange(min, max);
			this.percent = 1f;
		}

		public float getCurrent()
		{
			// Scales by percent and rounds to one decimal: current 12 with percent 0.85 gives
			// 10.2.
			return (float)Math.Round(this.current * this.percent * 10f) / 10f;
		}

		public void ChangeRange(float diff)
		{
			// diff is applied to the scaled value, then divided by percent to undo the scaling
			// before clamping: current 20, percent 0.5 and diff 1 give 11 / 0.5 = 22.
			var val = this.getCurrent() + diff;
			val = val * (1f / this.percent);
			current = Math.Max(min, Math.Min(val, max));
			points = MakeRange(0, current);
		}
		public void SetRange(float current)
		{
			this.current = Math.Max(min, Math.Min(current, max));
			points = MakeRange(0, this.current);
		}

		public void SetPercent(float percent)
		{
			this.percent = percent;
		}

		List<float> MakeRange(float start, float end)
		{
			var points = new List<float>();
			for (float x = start; x <= end; x += step)
				points.Add(x);
			return points;
		}
	}


	public class Ranger
	{
		public List<int> points;
		public List<int> validPoints;
		public int current;
		public float percent;
		public int min;
		public int max;
		int step;

		public Ranger(int current, int min, int max, int step)
		{
			this.current = current;
			this.min = min;
			this.max = max;
			this.step = step;

			points = MakeRange(0, current);
			validPoints = MakeRange(min, max);
			this.percent = 1f;
		}

		public void ChangeRange(int diff)
		{
			var val = current + diff;
			current = Math.Max(min, Math.Min(val, max));
			points = MakeRange(0, current);
		}
		public void SetRange(int current)
		{
			this.current = Math.Max(min, Math.Min(current, max));
			points = MakeRange(0, this.current);
		}

		public void SetPercent(float percent)
		{
			this.percent = percent;
		}

		List<int> MakeRange(int start, int end)
		{
			var points = new List<int>();
			for (int x = start; x <= end; x += step)
				points.Add(x);
			return points;
		}
	}
}

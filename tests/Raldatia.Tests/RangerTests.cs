/*
 * Checks that RangerF and Ranger build tick lists by step, from zero up to the current value and
 * from the lower to the upper bound, that they scale by a percent, and that they clamp the current
 * value to its bounds.
 */
using Xunit;

namespace Raldatia.Tests {
	public class RangerTests {
		[Fact]
		public void RangerFTicksRunByStep() {
			var ranger = new RangerF(2f, 1f, 3f, 0.5f);
			Assert.Equal(new[] { 0f, 0.5f, 1f, 1.5f, 2f }, ranger.points);
			Assert.Equal(new[] { 1f, 1.5f, 2f, 2.5f, 3f }, ranger.validPoints);
		}

		[Fact]
		public void RangerFGetCurrentScalesByPercentToOneDecimal() {
			var ranger = new RangerF(20f, 0f, 40f, 1f);
			ranger.SetPercent(0.75f);
			// 20 * 0.75 = 15, and 20 * 0.33 = 6.6 once rounded to one decimal.
			Assert.Equal(15.0f, ranger.getCurrent());
			ranger.SetPercent(0.33f);
			Assert.Equal(6.6f, ranger.getCurrent());
		}

		[Fact]
		public void RangerFChangeRangeMovesTheShownValueAndClamps() {
			var ranger = new RangerF(20f, 0f, 40f, 1f);
			ranger.SetPercent(0.5f);
			ranger.ChangeRange(2f);
			// The 25 points run from 0 to 24 in steps of 1, and the shown value is 24 * 0.5 = 12.
			Assert.Equal(24f, ranger.current);
			Assert.Equal(12f, ranger.getCurrent());
			Assert.Equal(25, ranger.points.Count);

			ranger.ChangeRange(100f);
			Assert.Equal(40f, ranger.current);
			ranger.ChangeRange(-100f);
			Assert.Equal(0f, ranger.current);
			Assert.Equal(new[] { 0f }, ranger.points);
		}

		[Fact]
		public void RangerFSetRangeClamps() {
			var ranger = new RangerF(20f, 5f, 40f, 1f);
			ranger.SetRange(50f);
			Assert.Equal(40f, ranger.current);
			ranger.SetRange(-1f);
			Assert.Equal(5f, ranger.current);
			// Clamped to the lower bound 5, the ticks run from 0 to 5, six in all.
			Assert.Equal(6, ranger.points.Count);
		}

		[Fact]
		public void RangerClampsAndTicksFollowByStep() {
			var ranger = new Ranger(4, 2, 10, 2);
			Assert.Equal(new[] { 2, 4, 6, 8, 10 }, ranger.validPoints);
			ranger.ChangeRange(4);
			Assert.Equal(new[] { 0, 2, 4, 6, 8 }, ranger.points);
			ranger.ChangeRange(10);
			Assert.Equal(10, ranger.current);
			ranger.SetRange(0);
			Assert.Equal(2, ranger.current);
			Assert.Equal(new[] { 0, 2 }, ranger.points);
		}
	}
}

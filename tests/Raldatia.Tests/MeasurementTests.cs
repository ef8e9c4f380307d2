/*
 * Checks Measurement's shared counter and its ordinal suffix, and how MeasurementListViewModel
 * pages, caps and averages measurements. Tests that rely on numbers first call
 * Measurement.ResetNumber, because the counter is shared by every list and every test.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Raldatia.Tests {
	// Measurement's number is static, so every test that numbers measurements runs in this one collection.
	[CollectionDefinition("Measurement number", DisableParallelization = true)]
	public class MeasurementNumberCollection { }

	[Collection("Measurement number")]
	public class MeasurementTests {
		[Fact]
		public void AddMeasurementCountsUpFromOneAcrossListsUntilReset() {
			Measurement.ResetNumber();
			var first = new MeasurementListViewModel();
			var second = new MeasurementListViewModel();
			first.AddMeasurement(Measurement.AddMeasurement());
			second.AddMeasurement(Measurement.AddMeasurement());
			// The counter is not kept per list, so the second list's first measurement gets 2.
			Assert.Equal(1, first.AllMeasurements()[0].Number);
			Assert.Equal(2, second.AllMeasurements()[0].Number);

			Measurement.ResetNumber();
			Assert.Equal(1, Measurement.AddMeasurement().Number);
		}

		[Theory]
		[InlineData(1, "st")]
		[InlineData(2, "nd")]
		[InlineData(3, "rd")]
		[InlineData(4, "th")]
		[InlineData(11, "th")]
		[InlineData(12, "th")]
		[InlineData(13, "th")]
		[InlineData(21, "st")]
		[InlineData(22, "nd")]
		[InlineData(112, "th")]
		public void NumberTaniFollowsTheLastDigitButElevenToNineteenTakeTh(int number, string tani) {
			// 11, 12, 13 and 112 take "th" although their last digit would give "st", "nd" or
			// "rd", while 21 and 22 follow the last digit.
			Assert.Equal(tani, new Measurement(number).NumberTani);
		}
	}

	[Collection("Measurement number")]
	public class MeasurementListViewModelTests {
		static MeasurementListViewModel ListOf(params float[] pressures) {
			Measurement.ResetNumber();
			var list = new MeasurementListViewModel();
			foreach (var pressure in pressures) {
				var m = Measurement.AddMeasurement();
				m.BestPressure = pressure;
				list.AddMeasurement(m);
			}
			return list;
		}

		static List<string> Changes(MeasurementListViewModel list) {
			var changes = new List<string>();
			// Subscribing after the list is built records only the changes the test itself causes.
			list.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
			return changes;
		}

		[Fact]
		public void AddMeasurementPastFiveShowsTheLatestFive() {
			var list = ListOf();
			var changes = Changes(list);
			for (int i = 0; i < 8; i++) {
				list.AddMeasurement(Measurement.AddMeasurement());
			}

			// Each add raises one Measurements change; after 8 adds the index is 8 - 5 = 3, so
			// numbers 4 to 8 are shown.
			Assert.Equal(8, changes.Count(c => c == "Measurements"));
			Assert.Equal(3, list.Index);
			Assert.Equal(new[] { 4, 5, 6, 7, 8 }, list.Measurements.Select(m => m.Number));
		}

		[Fact]
		public void AddMeasurementDropsThe100th() {
			var list = ListOf(new float[100]);
			// Of 100 added measurements only 99 are kept, numbered 1 to 99.
			Assert.Equal(99, list.AllMeasurements().Count);
			Assert.Equal(99, list.AllMeasurements().Last().Number);
		}

		[Fact]
		public void IndexRefusesNegativeAndFewerThanFive() {
			var list = ListOf(new float[8]);
			var changes = Changes(list);

			// Both values are refused with no change event: -1 is negative, and 4 would leave only
			// 8 - 4 = 4 shown.
			list.Index = -1;
			list.Index = 4;
			Assert.Equal(3, list.Index);
			Assert.Empty(changes);

			// Index 0 is accepted, and Measurements then holds all 8.
			list.Index = 0;
			Assert.Equal(0, list.Index);
			Assert.Equal(8, list.Measurements.Count);
			Assert.Equal(new[] { "Measurements" }, changes);
		}

		[Fact]
		public void ClearEmptiesTheListAndResetsIndex() {
			var list = ListOf(new float[8]);
			list.Clear();
			Assert.Empty(list.AllMeasurements());
			Assert.Equal(0, list.Index);
			Assert.Empty(list.Measurements);
		}

		[Fact]
		public void ThreeCountedGiveAverageMinMaxAndBlockTheOthers() {
			var list = ListOf(10f, 20f, 30f, 40f, 60f);
			var all = list.AllMeasurements();
			var enabledChanges = new List<Measurement>();
			foreach (var m in all) {
				m.PropertyChanged += (s, e) => { if (e.PropertyName == "IsEnabled") enabledChanges.Add((Measurement)s); };
			}
			Assert.Equal(0f, list.Average);

			all[0].IsCounted = true;
			all[1].IsCounted = true;
			all[4].IsCounted = true;
			// Counting 10, 20 and 60 gives (10 + 20 + 60) / 3 = 30. With three counted, the
			// uncounted 30 and 40 are disabled, and every measurement raises IsEnabled once, in
			// list order.
			Assert.Equal(30f, list.CalculateAverageAndBlockButtons());
			Assert.Equal(new[] { all[0], all[1], all[4] }, list.SelectedMeasurements());
			Assert.Equal(10f, list.Min);
			Assert.Equal(60f, list.Max);
			Assert.Equal(new[] { true, true, false, false, true }, all.Select(m => m.IsEnabled));
			Assert.Equal(all, enabledChanges);

			all[4].IsCounted = false;
			// With only 10 and 20 counted, the average is 15 and every measurement is enabled
			// again.
			Assert.Equal(15f, list.CalculateAverageAndBlockButtons());
			Assert.All(all, m => Assert.True(m.IsEnabled));
		}
	}
}

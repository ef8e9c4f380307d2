/*
 * Stores up to 99 measurements and exposes a scrollable window of them, starting at Index, as a
 * new ObservableCollection. Changing Index or the list raises "Measurements" so bindings read the
 * window again. Average, Min and Max work on the counted subset, which is rebuilt on each call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace Raldatia {
	public class MeasurementListViewModel : INotifyPropertyChanged {
		const int MEASUREMENTS = 5;
		const int MAX_MEASUREMENTS_COUNT = 99;
		public ObservableCollection<Measurement> Measurements {
			get {
				// For example, 8 measurements with index 3 give items 3 to 7. Edits to the
				// returned collection leave the stored list unchanged.
				return new ObservableCollection<Measurement>(measurements.GetRange(index, measurements.Count - index));
			}
		}

		public float CalculateAverageAndBlockButtons() {
			var SelectedMeasurementsCount = SelectedMeasurements().Count;
			foreach (var m in this.measurements) {
				// Once three or more measurements are counted, only the counted ones stay enabled,
				// so no fourth can be picked.
				m.IsEnabled = SelectedMeasurementsCount < 3 || m.IsCounted;
			}
			
			return this.Average;
		}

		private List<Measurement> measurements;
		public float Average {
			get {
				if (SelectedMeasurements().Count > 0) {
					var average = SelectedMeasurements().Average(m => m.BestPressure);
					return average;
				} else {
					return 0f;
				}
			}
		}
		public float Min {
			get {
				// If nothing is counted, Enumerable.Min throws InvalidOperationException. Max does
				// the same.
				var min = SelectedMeasurements().Min(m => m.BestPressure);
				return min;
			}
		}
		public float Max {
			get {
				var max = SelectedMeasurements().Max(m => m.BestPressure);
				return max;
			}
		}

		int index = 0;
		public int Index {
			get {
				return index;
			}
			set {
				if (value < 0) {
					return;
				} else if (this.measurements.Count - value < MEASUREMENTS) {
					return;
				} else {
					if (this.index != value) {
						this.index = value;
						this.RaisePropertyChanged("Measurements");
					}
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		void RaisePropertyChanged(string propertyName) {
			if (this.PropertyChanged != null) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public MeasurementListViewModel() {
			this.measurements = new List<Measurement>();
			this.index = 0;
		}

		public void AddMeasurement(Measurement measurement) {
			// At 99 measurements, a new one is dropped without any notification.
			if (this.measurements.Count == MAX_MEASUREMENTS_COUNT)
				return;
			this.measurements.Add(measurement);
			if (this.measurements.Count > MEASUREMENTS) {
				// This jumps the window to the last five. For example, the seventh add sets the
				// index to 2.
				this.index = this.measurements.Count - MEASUREMENTS;
			}
			this.RaisePropertyChanged("Measurements");
		}

		public void Clear() {
			this.measurements.Clear();
			// Resetting the index keeps GetRange valid on the emptied list.
			this.index = 0;
			this.RaisePropertyChanged("Measurements");
		}

		public List<Measurement> AllMeasurements() {
			// Returns the stored list itself, so a caller's changes alter it without raising any
			// notification.
			return this.measurements;
		}

		public List<Measurement> SelectedMeasurements() {
			var returnList = new List<Measurement>();
			foreach (var m in this.measurements) {
				if (m.IsCounted) {
					returnList.Add(m);
				}
			}
			return returnList;
		}
	}
}

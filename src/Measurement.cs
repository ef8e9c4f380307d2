/*
 * Represents one measurement: its pressure readings, the best pressure and whether it is counted,
 * plus an ordinal number with its English suffix. A static counter numbers the instances made
 * through AddMeasurement, and ResetNumber restarts that count. Only IsEnabled raises
 * PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Raldatia {
	public class Measurement : INotifyPropertyChanged {
		public float targetPressure;
		public List<float> pressurePoints;

        public int Number { get; set; }

		public float BestPressure { get; set; }
		public DateTime TimeStamp { get; set; }
        public bool IsCounted { get; set; }
		static int measurementNumber = 0;

		bool isEnabled = true;
		public bool IsEnabled {
			get {
				return isEnabled;
			}
			set {
				this.isEnabled = value;
				if (PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
				}
			}
		}

		public string NumberTani { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public static Measurement AddMeasurement() {
			// The counter is pre-incremented, so the first call after a reset gives number 1. The
			// counter is static and shared by every caller.
			return new Measurement(++measurementNumber);
		}

		public static void ResetNumber() {
			measurementNumber = 0;
		}

        public Measurement(int number)
        {
            Number = number;
            //calculate the tani with the number
            int lastDigit = number % 10;
            string tani = "th";
            if (lastDigit==1)
            {
                tani = "st";
            }
            else if (lastDigit==2)
            {
                tani = "nd";
            }
            else if (lastDigit==3)
            {
                tani = "rd";
            }
            // Numbers ending in eleven to nineteen always take "th" whatever their last digit, so
            // 12 and 112 give "12th" and "112th", not "12nd" and "112nd".
            if (number%100>10 && number%100<20)
            {
                tani = "th";
            }
            NumberTani = tani;

            pressurePoints = new List<float>();
        }
	}
}

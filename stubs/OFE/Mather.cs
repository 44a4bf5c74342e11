// Stands in for the OFE engine's maths helpers.
using System;

namespace VisionRiders.OFE {

	public static class Mather {

		/// <summary>Wraps value into [min, max): max itself wraps to min.</summary>
		public static int Wrap(int value, int min, int max) {
			if (max <= min)
				return min;
			return min + Modulo(value - min, max - min);
		}

		/// <summary>A modulo that is never negative.</summary>
		public static int Modulo(int value, int divisor) {
			int result = value % divisor;
			return result < 0 ? result + Math.Abs(divisor) : result;
		}

		public static int Floor(float value) {
			return (int)Math.Floor(value);
		}

		public static int Ceiling(float value) {
			return (int)Math.Ceiling(value);
		}

		public static int Round(float value) {
			return (int)Math.Round(value, MidpointRounding.AwayFromZero);
		}

		public static float Lerp(float from, float to, float amount) {
			return from + (to - from) * amount;
		}

		public static float Pow(float value, float power) {
			return (float)Math.Pow(value, power);
		}

		public static int LargestOf(params int[] values) {
			int largest = values[0];
			foreach (int value in values)
				largest = Math.Max(largest, value);
			return largest;
		}

		public static int SmallestOf(params int[] values) {
			int smallest = values[0];
			foreach (int value in values)
				smallest = Math.Min(smallest, value);
			return smallest;
		}

		public static void Swap<T>(ref T a, ref T b) {
			T c = a;
			a = b;
			b = c;
		}

	}

}

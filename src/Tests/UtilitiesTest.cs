/*
 * Checks that Utilities.TimeSpanFromMillis turns 5000 milliseconds into exactly 5 seconds. The int
 * expectation is promoted to double for the exact equality test.
 */
using UnityEngine;

namespace Tests
{
	public static class UtilitiesTest
	{

		public static void Run()
		{
			TimeSpanFromMillis();
		}

		private static void TimeSpanFromMillis()
		{
			int expectedSeconds = 5;
			double seconds = Utilities.TimeSpanFromMillis(5000L).TotalSeconds;
			if (expectedSeconds == seconds) {
				TestManager.OutputSuccess(
					nameof(UtilitiesTest),
					nameof(TimeSpanFromMillis) + " Passed!"
				);
			} else {
				TestManager.OutputFailure(
					nameof(UtilitiesTest),
					nameof(TimeSpanFromMillis) + " Failed: " + expectedSeconds + " != " + seconds
				);
			}
		}
	}
}

/*
 * Runs each test class between start and end log markers, and gives the tests shared logging
 * helpers that color only the status tag, green or red.
 */
using UnityEngine;

namespace Tests
{
	public static class TestManager
	{

		public static void RunAllTests()
		{
			Debug.Log("-CODE TESTS START---------");
			
			ExtensionsTest.Run();
			UtilitiesTest.Run();

			Debug.Log("-CODE TESTS END-----------");
		}

		public static void OutputSuccess(string testClass, string message)
		{
			Debug.Log("[TEST] " + testClass + " [SUCCESS]: ".Color(UIMessage.GREEN) + message);
		}

		public static void OutputFailure(string testClass, string message)
		{
			Debug.Log("[TEST] " + testClass + " [FAILURE]: ".Color(UIMessage.RED) + message);
		}
	}
}

/*
 * Exercises the Color and Fold extensions. Each case logs its own pass or fail through TestManager
 * instead of throwing, so every case runs even when an earlier one fails. Run calls the cases in a
 * fixed order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
	public static class ExtensionsTest
	{

		/// <summary>
		/// The cases are independent of each other; adding one means writing a method and calling
		/// it here.
		/// </summary>
		public static void Run()
		{
			ColorNoNestedAllowed();

			FoldTestSum();
			FoldTestBoolSum();
			FoldTestStringConcat();
			FoldTestZeroSum();
			FoldTestZeroSumNonzeroAcc();
		}

		private static void ColorNoNestedAllowed()
		{
			string original = "hello";
			// Coloring an already colored string with the same color must not nest a second tag,
			// so the result must equal a single color wrapper.
			string colorTwice = original.Color("#FF0000").Color("#FF0000");
			string colorOnce = "<color=#FF0000>hello</color>";
			if (colorTwice == colorOnce) {
				TestManager.OutputSuccess(
					nameof(ExtensionsTest),
					nameof(ColorNoNestedAllowed) + " Passed!"
				);
			} else {
				TestManager.OutputFailure(
					nameof(ExtensionsTest),
					nameof(ColorNoNestedAllowed) + " Failed: " + colorTwice + " != " + colorOnce
				);
			}
		}
		private static void FoldTestSum()
		{
			List<int> testList = new List<int>{1, 2, 2, 2, 1};
			// Fold starts from the seed 0 and adds each item: 1+2+2+2+1 = 8.
			int result = testList.Fold<int, int>((item, acc) => item + acc, 0);
			int exp = 8;
			if (result == exp) {
				TestManager.OutputSuccess(
					nameof(ExtensionsTest),
					nameof(FoldTestSum) + " Passed!"
				);
			} else {
				TestManager.OutputFailure(
					nameof(ExtensionsTest),
					nameof(FoldTestSum) + " Failed: " + result + " != " + exp
				);
			}
		}

		private static void FoldTestBoolSum()
		{
			List<bool> testList = new List<bool>{true, true, false, true, false};
			// Each of the three true values adds 1, so the total is 3.
			int result = testList.Fold<bool, int>((item, acc) => acc + (item ? 1 : 0), 0);
			int exp = 3;
			if (result == exp) {
				TestManager.OutputSuccess(
					nameof(ExtensionsTest),
					nameof(FoldTestBoolSum) + " Passed!"
				);
			} else {
				TestManager.OutputFailure(
					nameof(ExtensionsTest),
					nameof(FoldTestBoolSum) + " Failed: " + result + " != " + exp
				);
			}
		}

		private static void FoldTestStringConcat()
		{
			List<string> testList = new List<string>{"a", "b", "c"};
			// C# treats a null string as empty in concatenation, so with a null seed,
			// left-to-right folding gives "-a", then "-a-b", then "-a-b-c".
			string result = testList.Fold<string, string>((item, acc) => acc + "-" + item, null);
			string exp = "-a-b-c";
			if (result == exp) {
				TestManager.OutputSuccess(
					nameof(ExtensionsTest),
					nameof(FoldTestStringConcat) + " Passed!"
				);
			} else {
				TestManager.OutputFailure(
					nameof(ExtensionsTest),
					nameof(FoldTestStringConcat) + " Failed: " + result + " != " + exp
				);
			}
		}

		private static void FoldTestZeroSum()
		{
			List<bool> testList = new List<bool>();
			// An empty list must return the seed untouched.
			int result = testList.Fold<bool, int>((item, acc) => acc + (item ? 1 : 0), 0);
			int exp = 0;
			if (result == exp) {
				TestManager.OutputSuccess(
					nameof(ExtensionsTest),
					nameof(FoldTestZeroSum) + " Passed!"
				);
			} else {
				TestManager.OutputFailure(
					nameof(ExtensionsTest),
					nameof(FoldTestZeroSum) + " Failed: " + result + " != " + exp
				);
			}
		}

		private static void FoldTestZeroSumNonzeroAcc()
		{
			List<bool> testList = new List<bool>();
			// A seed of 5 shows that the empty case returns the seed itself, not a constant zero.
			int result = testList.Fold<bool, int>((item, acc) => acc + (item ? 1 : 0), 5);
			int exp = 5;
			if (result == exp) {
				TestManager.OutputSuccess(
					nameof(ExtensionsTest),
					nameof(FoldTestZeroSumNonzeroAcc) + " Passed!"
				);
			} else {
				TestManager.OutputFailure(
					nameof(ExtensionsTest),
					nameof(FoldTestZeroSumNonzeroAcc) + " Failed: " + result + " != " + exp
				);
			}
		}
	}
}

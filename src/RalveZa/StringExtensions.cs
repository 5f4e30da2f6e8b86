/*
 * String helpers for non-overlapping match positions, slicing with a negative end, splitting on
 * one char, and testing several suffixes.
 */
using System.Collections.Generic;
namespace RalveZa {
public static class StringExtensions
{
	public static int[] IndexesOf(this string source, string value)
	{
		List<int> output = new List<int>();

		int index = 0;
		while((index = source.IndexOf(value, index)) != -1)
		{
			output.Add(index);
			// Moving past the whole match keeps results non-overlapping: "aaaa" searched for "aa"
			// gives [0, 2].
			index += value.Length;
		}
		return output.ToArray();
	}

	public static string Slice(this string source, int startIndex, int endIndex)
	{
		if (endIndex < 0){
			// Example: Slice("hello", 1, -1) turns the end into 4, giving a length of 3 and the
			// result "ell".
			endIndex = source.Length + endIndex;
		}
		int len = endIndex - startIndex;
		return source.Substring(startIndex, len);
	}
	
	public static string[] Split(this string source, char separator) {
		return source.Split(new char[] { separator });
	}
	
	public static bool EndsWith(this string source, string[] values) {
		foreach (string value in values) {
			if (source.EndsWith(value)) {
				return true;
			}
		}
		return false;
	}
}
}

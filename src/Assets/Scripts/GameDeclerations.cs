using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class Pack
{
	#region Public fields

	public ParticleSystem   Particles;
	public UnityEngine.UI.Text          Text;
	public UnityEngine.UI.Text          Price;

	#endregion
}

public class ProductPackage
{
	#region Public properties

	public string ID { get; set; }
	public int Key { get; set; }

	#endregion
}

/// <summary>
/// Static class that contains help methods. Mainly being used for levenshtein distance in this case.
/// </summary>
public static class Helpers
{
	/// <summary>
	/// Calculates levenshtein distance between 2 strings.
	/// </summary>
	/// <param name="source"></param>
	/// <param name="target"></param>
	/// <returns></returns>
	public static int GetLevenshteinDistance(string source, string target)
	{
		if (String.IsNullOrEmpty(source))
		{
			return String.IsNullOrEmpty(target) ? 0 : target.Length;
		}

		if (String.IsNullOrEmpty(target)) {
			return source.Length;
		}

		// The shorter string drives the outer loop. Only two rows of the longer length are kept.
		if (source.Length > target.Length) {
			string buffer = target;
			target = source;
			source = buffer;
		}

		int n = target.Length;
		int m = source.Length;
		var matrix = new int[2, n + 1];

		for (int target_index = 1; target_index <= n; target_index++) {
			matrix[0, target_index] = target_index;
		}

		int bit = 0;
		for (int source_index = 1; source_index <= m; source_index++)
		{
			// Rows alternate by parity, and the other row holds the previous source index.
			bit = source_index & 1;
			int prev_bit = bit ^ 1;
			matrix[bit, 0] = source_index;

			for (int target_index = 1; target_index <= n; target_index++)
			{
				int cost = (target[target_index - 1] == source[source_index - 1]) ? 0 : 1;
				matrix[bit, target_index] = Mathf.Min(Mathf.Min(matrix[prev_bit, target_index] + 1,
																matrix[bit, target_index - 1] + 1), 
													matrix[prev_bit, target_index - 1] + cost);
			}
		}

		// Since both strings are non-empty here, the loop ran and bit marks the last row, e.g.
		// "kitten" vs "sitting" gives 3.
		return matrix[bit, n];
	}

	/// <summary>
	/// Gets the title of rank. It uses "Description" on top of them.
	/// For Challenger for example, it would return "challenger".
	/// </summary>
	public static string ToDescription(this Enum value)
	{
		var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString())
			.GetCustomAttributes(typeof(DescriptionAttribute), false);
		// Falls back to the enum member name when no Description is present.
		return attributes.Length > 0 ? attributes[0].Description : value.ToString();
	}

	public static IList<T> GetEnumValues<T>()
	{
		return Enum.GetValues(typeof(T)).Cast<T>().ToList();
	}

	/// <summary>
	/// https://stackoverflow.com/a/7712203
	/// http://www.dotnetperls.com/fisher-yates-shuffle
	/// </summary>
	public static void Shuffle<T>(this T[] arr) {
		for (int i = arr.Length - 1; i > 0; i--) {
			// The integer Range excludes its maximum, so j lies in 0..i. Arrays of length 0 or 1
			// stay unchanged.
			int j = UnityEngine.Random.Range(0, i + 1);
			var temp = arr[i];
			arr[i] = arr[j];
			arr[j] = temp;
		}
	}
}

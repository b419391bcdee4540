// Replacement for the PlayerPrefsX helper: keeps bool, int and float arrays in PlayerPrefs, one
// string of comma-separated values per key. A missing key reads as an empty array.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBoolArray(string key, bool[] values) { return Set(key, values.Select(v => v ? "1" : "0")); }
	public static bool[] GetBoolArray(string key) { return Get(key, v => v == "1"); }
	public static bool SetIntArray(string key, int[] values) { return Set(key, values.Select(v => v.ToString(CultureInfo.InvariantCulture))); }
	public static int[] GetIntArray(string key) { return Get(key, v => int.Parse(v, CultureInfo.InvariantCulture)); }
	public static bool SetFloatArray(string key, float[] values) { return Set(key, values.Select(v => v.ToString("R", CultureInfo.InvariantCulture))); }
	public static float[] GetFloatArray(string key) { return Get(key, v => float.Parse(v, CultureInfo.InvariantCulture)); }

	static bool Set(string key, System.Collections.Generic.IEnumerable<string> values)
	{
		PlayerPrefs.SetString(key, string.Join(",", values));
		return true;
	}

	static T[] Get<T>(string key, Func<string, T> parse)
	{
		string saved = PlayerPrefs.GetString(key, "");
		return saved.Length == 0 ? new T[0] : saved.Split(',').Select(parse).ToArray();
	}
}

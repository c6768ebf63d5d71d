/*
 * Extension and static helpers for short number text, lookups that fall back to a default, and a
 * reflection call by method name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class ObjectConvert
{
    /// <summary>
    /// Values under 1000 keep up to two decimals. Larger values are floored and shortened as
    /// digits: 1234567.8 becomes "1234567" and then "1.23M".
    /// </summary>
    public static string toMPString(this double value) => value < 1000 ? value.ToString("0.##") : Math.Floor(value).ToString("F0").toMPString();

    /// <summary>A digit string shortened to two decimals: 1234 -> "1.23K", 12345 -> "12.34K"; after K, M, B, T come aa, ab, ….</summary>
    public static string toMPString(this string digits)
    {
        int n = digits.Length;
        if (n <= 3) return digits;
        // e counts the groups of three after the leading 1–3 digits. "1000" gives e = 1 and head =
        // 1, so "1.00" trims to "1" and the result is "1K".
        int e = (n - 1) / 3, head = n - 3 * e;
        string number = (digits.Substring(0, head) + "." + digits.Substring(head, 2)).TrimEnd('0').TrimEnd('.');
        // Past T the suffix is two letters from e − 5 in base 26: e = 31 gives "ba".
        return number + (e <= 4 ? "KMBT"[e - 1].ToString() : "" + (char)('a' + (e - 5) / 26) + (char)('a' + (e - 5) % 26));
    }

    public static int toInt(this object value) => Convert.ToInt32(value);
    public static string toString(object value, string defaultValue) => value == null ? defaultValue : value.ToString();
    public static bool isNull(object value) => value == null;

    /// <summary>Calls an instance method by name, private ones too.</summary>
    public static void invokeMethod(this object target, string name, object[] args) =>
        target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
}

public static class DictionaryConvert
{
    public static V objectValue<K, V>(Dictionary<K, V> dict, K key) => dict.TryGetValue(key, out var v) ? v : default;
    /// <summary>
    /// A missing key gives 0. A value that cannot convert throws from Convert.ToInt32.
    /// </summary>
    public static int intValue<K, V>(Dictionary<K, V> dict, K key) => dict.TryGetValue(key, out var v) ? Convert.ToInt32(v) : 0;
    public static string stringValue<K, V>(this Dictionary<K, V> dict, K key) => dict.TryGetValue(key, out var v) ? v?.ToString() : null;
    /// <summary>
    /// An index out of range gives default(T) instead of throwing.
    /// </summary>
    public static T objectValue<T>(this List<T> list, int index) => index >= 0 && index < list.Count ? list[index] : default;
}

public static class FloatConvert
{
    public static bool isAbsZero(float value) => Math.Abs(value) < 1e-6f;
}

public static class Mathd
{
    public static double Pow(double x, double y) => Math.Pow(x, y);
    public static double Max(double a, double b) => Math.Max(a, b);
}

/*
 * Every getter first goes through GetJson, which yields null unless json is an object holding the
 * key. The numeric getters and ToInt then funnel into ToLong. ToLong converts ints, longs,
 * doubles, booleans and numeric strings, and returns the default for anything else. Arrays are
 * copied out element by element.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Reads values out of the server's JSON. A null json, a missing key or a null value gives the default;
/// numbers sent as strings are parsed.
/// </summary>
public static class JsonUtils
{
    public static JsonData GetJson(JsonData json, string key)
    {
        if (json == null || !json.IsObject || !json.ContainsKey(key))
            return null;
        return json[key];
    }

    public static string GetString(JsonData json, string key, string defaultValue = null)
    {
        JsonData value = GetJson(json, key);
        if (value == null)
            return defaultValue;
        // A non-string value comes back as its JSON text, so the number 5 gives "5" and true gives
        // "true".
        return value.IsString ? (string)value : value.ToJson();
    }

    public static int GetInt(JsonData json, string key, int defaultValue = 0)
    {
        // The cast keeps only the low 32 bits in the default unchecked context, so 4294967297
        // becomes 1.
        return (int)GetLong(json, key, defaultValue);
    }

    public static long GetLong(JsonData json, string key, long defaultValue = 0)
    {
        return ToLong(GetJson(json, key), defaultValue);
    }

    static long ToLong(JsonData value, long defaultValue)
    {
        long result;
        if (value == null)
            return defaultValue;
        if (value.IsInt)
            return (int)value;
        if (value.IsLong)
            return (long)value;
        // Doubles are truncated toward zero: 2.9 gives 2 and -2.9 gives -2.
        if (value.IsDouble)
            return (long)(double)value;
        if (value.IsBoolean)
            return (bool)value ? 1 : 0;
        // A string such as "12" parses to 12. A string such as "1.5" or "abc" gives the default.
        if (value.IsString && long.TryParse((string)value, out result))
            return result;
        return defaultValue;
    }

    public static JsonData[] GetArray(JsonData json, string key)
    {
        return ToArray(GetJson(json, key));
    }

    public static JsonData[] ToArray(JsonData json)
    {
        List<JsonData> list = new List<JsonData>();
        // Anything but an array, including null or an object, gives an empty array and never null,
        // so callers can foreach over the result directly.
        if (json != null && json.IsArray)
            for (int i = 0; i < json.Count; i++)
                list.Add(json[i]);
        return list.ToArray();
    }

    public static int ToInt(JsonData json)
    {
        return (int)ToLong(json, 0);
    }
}

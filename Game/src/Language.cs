using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's texts by key, from Resources/Language.
/// </summary>
public static class Language
{
    static JsonData texts;

    static JsonData Texts
    {
        get
        {
            if (texts == null)
                texts = JsonMapper.ToObject(Resources.Load<TextAsset>("Language").text);
            return texts;
        }
    }

    // A missing key gives the key itself.
    public static string GetText(string key)
    {
        return JsonUtils.GetString(Texts, key, key);
    }

    public static string[] GetArray(string key)
    {
        List<string> list = new List<string>();
        foreach (JsonData item in JsonUtils.GetArray(Texts, key))
            list.Add((string)item);
        return list.ToArray();
    }
}

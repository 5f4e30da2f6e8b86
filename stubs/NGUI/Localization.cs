// Stand-in for NGUI's Localization: the texts of the selected language. Setting language loads that
// language's file, through loadFunction when one is set, else the TextAsset Resources/<language>; the
// file has one "KEY = text" line a key ("\n" in a text is a line break; lines starting with // are
// comments). Once loaded, every UI root is sent OnLocalize.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    public delegate byte[] LoadFunction(string path);

    public static LoadFunction loadFunction;
    public static bool localizationHasBeenSet;
    public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

    private static string mLanguage;

    public static string language
    {
        get { return mLanguage; }
        set
        {
            if (mLanguage == value && localizationHasBeenSet)
            {
                return;
            }
            mLanguage = value;
            dictionary = Parse(Load(value));
            localizationHasBeenSet = true;
            UIRoot.Broadcast("OnLocalize");
        }
    }

    /// <summary>
    /// The text of key in the selected language, or the key itself when it has none.
    /// </summary>
    public static string Get(string key)
    {
        string text;
        if (key != null && dictionary.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    public static string Format(string key, params object[] parameters)
    {
        return string.Format(Get(key), parameters);
    }

    private static string Load(string languageName)
    {
        if (loadFunction != null)
        {
            byte[] bytes = loadFunction(languageName);
            return bytes != null ? Encoding.UTF8.GetString(bytes) : null;
        }
        TextAsset asset = Resources.Load<TextAsset>(languageName);
        return asset != null ? asset.text : null;
    }

    private static Dictionary<string, string> Parse(string text)
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        if (text == null)
        {
            Debug.LogWarning("Localization: no texts for language " + mLanguage);
            return texts;
        }
        foreach (string rawLine in text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            int equals = line.IndexOf('=');
            if (equals <= 0 || line.StartsWith("//"))
            {
                continue;
            }
            texts[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
        }
        return texts;
    }
}

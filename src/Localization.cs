/*
 * Returns text for the selected language, reading the JSON table (language id, then key, then
 * text) on the first Get. The language id is read from PlayerPrefs once and cached; the setter
 * stores the new id and raises OnLanguageChanged on every assignment, even to the same id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Strings per language from Data/Localization.json beside the game; the selected language is
/// kept in PlayerPrefs.
/// </summary>
public static class Localization
{
    private const string LANGUAGE_KEY = "language";
    private const string DEFAULT_LANGUAGE = "en";

    public static event Action OnLanguageChanged;

    private static Dictionary<string, Dictionary<string, string>> s_Strings;
    private static string s_SelectedLanguageId;

    public static string SelectedLanguageId
    {
        get
        {
            if (s_SelectedLanguageId == null)
            {
                s_SelectedLanguageId = PlayerPrefs.GetString(LANGUAGE_KEY, DEFAULT_LANGUAGE);
            }
            return s_SelectedLanguageId;
        }
        set
        {
            s_SelectedLanguageId = value;
            PlayerPrefs.SetString(LANGUAGE_KEY, value);

            if (OnLanguageChanged != null)
            {
                OnLanguageChanged();
            }
        }
    }

    /// <summary>
    /// The selected language's string for the key, or fallback when it has none.
    /// </summary>
    public static string Get(string key, string fallback)
    {
        if (s_Strings == null)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "Localization.json");
            // A missing or malformed file throws here and leaves s_Strings null, so the next Get
            // reads the file again.
            s_Strings = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
        }

        Dictionary<string, string> strings;
        string value;
        // A null key, a language absent from the file or a missing key all return fallback; for
        // example Get("title", "Title") with "fr" selected but no "fr" table returns "Title".
        if (key != null && s_Strings.TryGetValue(SelectedLanguageId, out strings) && strings.TryGetValue(key, out value))
        {
            return value;
        }
        return fallback;
    }
}

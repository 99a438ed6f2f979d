using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Texts by key in the current language, read from StreamingAssets/(language).json; English until
/// another language is loaded. A missing key gives an empty string.
/// </summary>
public static class LocalizationManager
{
    [System.Serializable]
    class LocalizationData
    {
        public LocalizationItem[] items;
    }

    static Dictionary<string, string> localizedText;

    /// <summary>
    /// Loads the language, then refreshes every LocalizedText, shown or not, and the challenge text.
    /// </summary>
    public static void LoadLocalizedText(LANGUAGE _language)
    {
        string json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, _language + ".json"));
        localizedText = new Dictionary<string, string>();
        foreach (LocalizationItem item in JsonUtility.FromJson<LocalizationData>(json).items)
        {
            localizedText[item.key] = item.value;
        }
        Debug.Log("Language loaded: " + _language);

        foreach (LocalizedText text in Object.FindObjectsOfType<LocalizedText>(true))
        {
            text.Refresh();
        }
        foreach (ChallengeManager challenges in Object.FindObjectsOfType<ChallengeManager>(true))
        {
            challenges.UpdateText();
        }
    }

    public static string GetLocalizedValue(string _key)
    {
        if (localizedText == null)
        {
            LoadLocalizedText(LANGUAGE.en);
        }
        string value;
        if (_key != null && localizedText.TryGetValue(_key, out value))
        {
            return value;
        }
        return string.Empty;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps its Text in the current language: set on start and again on every language load.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    public string key;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        GetComponent<Text>().text = LocalizationManager.GetLocalizedValue(key);
    }
}

/*
 * One serializable key paired with its localized text value.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationItem {
    public string key;
    public string value;
}

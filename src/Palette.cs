using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A colour palette with day, dusk and night colour lists (colors00, 01 and 02), each sold under its
/// own store ID. Element i of a list colours material group i.
/// </summary>
[System.Serializable]
public class Palette
{
    public string name;
    public string localizationKey;

    public string colorStoreID00;
    public string colorStoreID01;
    public string colorStoreID02;

    public List<Color> colors00 = new List<Color>();
    public List<Color> colors01 = new List<Color>();
    public List<Color> colors02 = new List<Color>();

    /// <summary>
    /// A palette without the cycle has one option, its day colours.
    /// </summary>
    public bool hasDayNightCycle = true;

    /// <summary>
    /// 0 is day, 1 dusk and 2 night; any other index gives the day colours.
    /// </summary>
    public List<Color> GetColorListByInxed(int _index)
    {
        switch (_index)
        {
            case 1:
                return colors01;
            case 2:
                return colors02;
            default:
                return colors00;
        }
    }
}

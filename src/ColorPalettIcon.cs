/*
 * Fills a palette icon: sets the title to the palette's localized name and copies its colors onto
 * the swatch images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorPalettIcon : MonoBehaviour
{
    public Text titleText;
    public List<Image> colorList = new List<Image>();
    
    public void SetUp(string _storeID)
    {
        List<Color> _list = ColorPaletteManager.GetColorsByID(_storeID);
        titleText.text = ColorPaletteManager.GetColorLocolizedNameByID(_storeID);
        for (int _i = 0; _i < colorList.Count; _i++)
        {
            // Swatches beyond the palette's color count keep their current color.
            if (_i < _list.Count)
                colorList[_i].color = _list[_i];
        }
    }
}

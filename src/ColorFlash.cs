/*
 * Alternates an Image between two colors, each held for flashRate seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorFlash : MonoBehaviour
{

    public Image image;
    public Color color1, color2;


    public float flashRate = 0.75f;
    private float f = 0;

    void Update()
    {
        f += Time.deltaTime;

        if (f < flashRate)
        {
            image.color = color1;
        }
        else if (f < flashRate * 2)
        {
            image.color = color2;
        }
        else
        {
            // This reset frame changes no color, so one cycle is about twice flashRate: 1.5 s at
            // 0.75.
            f = 0;
        }
    }
}

using UnityEngine;

/// <summary>
/// Small helpers the scripts call on floats, vectors and colours.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Maps _value from the range _from1.._to1 onto _from2.._to2, e.g. 5 in 0..10 onto 0..1 gives
    /// 0.5. Values outside the range map past its ends.
    /// </summary>
    public static float Remap(this float _value, float _from1, float _to1, float _from2, float _to2)
    {
        return (_value - _from1) / (_to1 - _from1) * (_to2 - _from2) + _from2;
    }

    /// <summary>
    /// Maps _value from the range _from.._to onto 0..1.
    /// </summary>
    public static float RemapSimple(this float _value, float _from, float _to)
    {
        return _value.Remap(_from, _to, 0f, 1f);
    }

    /// <summary>
    /// Returns a copy of the vector with y replaced; the vector itself is unchanged.
    /// </summary>
    public static Vector3 SetY(this Vector3 _vector, float _y)
    {
        return new Vector3(_vector.x, _y, _vector.z);
    }

    /// <summary>
    /// Blends two colours through hue, saturation and brightness; the hue takes the shorter way
    /// round the colour wheel.
    /// </summary>
    public static Color HSBLerp(Color _a, Color _b, float _t)
    {
        float h1, s1, v1, h2, s2, v2;
        Color.RGBToHSV(_a, out h1, out s1, out v1);
        Color.RGBToHSV(_b, out h2, out s2, out v2);
        if (h2 - h1 > 0.5f)
        {
            h1 += 1f;
        }
        else if (h1 - h2 > 0.5f)
        {
            h2 += 1f;
        }
        Color color = Color.HSVToRGB(Mathf.Lerp(h1, h2, _t) % 1f, Mathf.Lerp(s1, s2, _t), Mathf.Lerp(v1, v2, _t));
        color.a = Mathf.Lerp(_a.a, _b.a, _t);
        return color;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Materials coloured alike: each shader colour property named in shaderColors of each material
/// takes the group's palette colour.
/// </summary>
[System.Serializable]
public class MaterialGroup
{
    public List<Material> materials = new List<Material>();
    public List<string> shaderColors = new List<string>();
}

using UnityEngine;

/// <summary>
/// One piece of the level: its goal, and its height, where the next chunk starts.
/// </summary>
public class LevelChunk : MonoBehaviour
{
    public Goal goal;
    public float height = 5f;
}

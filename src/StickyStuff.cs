using UnityEngine;

/// <summary>
/// Marks a sticky surface; hasStuckOnce lets the challenge count only the first stick on it.
/// </summary>
public class StickyStuff : MonoBehaviour
{
    public bool hasStuckOnce;
}

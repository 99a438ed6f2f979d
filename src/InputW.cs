using UnityEngine;
using Jallara.Utilities;

/// <summary>
/// Pointer input by index: pressed this frame, released this frame, and the movement in pixels since
/// the last frame while held.
/// </summary>
public class InputW : SingletonBehaviour<InputW>
{
    Vector3 lastPosition;
    Vector2 delta;

    void Update()
    {
        // The press frame moves nothing, so a press far from the last pointer position does not jump.
        delta = Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) ? (Vector2)(Input.mousePosition - lastPosition) : Vector2.zero;
        lastPosition = Input.mousePosition;
    }

    public bool GetInputDown(int _index)
    {
        return Input.GetMouseButtonDown(_index);
    }

    public bool GetInputUp(int _index)
    {
        return Input.GetMouseButtonUp(_index);
    }

    public Vector2 GetInputDelta(int _index)
    {
        if (!Input.GetMouseButton(_index))
        {
            return Vector2.zero;
        }
        return delta;
    }
}

/// <summary>
/// The sound a button press makes.
/// </summary>
public enum BUTTON_SOUND
{
    none,
    forward,
    backward
}

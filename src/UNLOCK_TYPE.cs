/// <summary>
/// What an unlockable is: a ball or a colour palette.
/// </summary>
public enum UNLOCK_TYPE
{
    ball,
    color
}

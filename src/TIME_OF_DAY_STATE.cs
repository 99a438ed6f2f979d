/// <summary>
/// The phases of the day/night cycle.
/// </summary>
public enum TIME_OF_DAY_STATE
{
    dawn,
    day,
    dusk,
    night
}

/// <summary>
/// The option chosen on a palette, saved as an int; none is what an empty save reads.
/// </summary>
public enum COLOR_OPTION
{
    none,
    day,
    dusk,
    night,
    day_night_cycle
}

namespace Jallara.Utilities
{
    /// <summary>
    /// A call with one argument that returns an int, such as a leaderboard entry lookup.
    /// </summary>
    public delegate int ActionInt<T>(T _t);
}

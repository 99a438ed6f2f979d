namespace Jallara.Utilities
{
    /// <summary>
    /// State machine for an owner of type T; GameManager declares one but holds no states yet.
    /// </summary>
    public class StateMachine<T>
    {
    }
}

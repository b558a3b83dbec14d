namespace Common.Managers.States
{
    /// <summary>
    /// Base of the parameters given to a state when it starts.
    /// </summary>
    public class StartParameter
    {
    }
}

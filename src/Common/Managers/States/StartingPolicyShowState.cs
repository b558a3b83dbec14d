namespace Common.Managers.States
{
    public static class StartingPolicyShowState
    {
        /// <summary>
        /// Set once the policy asked for at startup has been accepted.
        /// </summary>
        public static bool wasInitialPolicyShown;
    }
}

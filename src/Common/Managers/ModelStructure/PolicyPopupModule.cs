using Common.Managers.States;

namespace Common.Managers.ModelStructure
{
    public static class PolicyPopupModule
    {
        /// <summary>
        /// The game may start only while no policy popup waits for acceptance.
        /// </summary>
        public static bool AllowToStart()
        {
            return !PolicyPopupState.isShown;
        }
    }
}

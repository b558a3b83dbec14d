namespace Common.Managers
{
    /// <summary>
    /// Polled by StatsManager every frame: GetStat is called when UpdateAndCheck returns true.
    /// </summary>
    public abstract class StatReporter
    {
        public abstract StatsManager.Stat GetStat();

        public abstract bool UpdateAndCheck();
    }
}

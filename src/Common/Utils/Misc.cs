using System;

namespace Common.Utils
{
    public static class Misc
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds since the Unix epoch, with the fraction.
        /// </summary>
        public static double GetTimeStampDouble()
        {
            return (DateTime.UtcNow - epoch).TotalSeconds;
        }

        /// <summary>
        /// Whole seconds since the Unix epoch.
        /// </summary>
        public static long GetTimeStamp()
        {
            return (long)GetTimeStampDouble();
        }
    }
}

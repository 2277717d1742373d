using System;

namespace Zalvario.Sys
{
    public static class SQLHelpers
    {
        /// <summary>
        /// The current local time of day the way GP stores a time column such as TIME1: on the
        /// date 1900-01-01, to the whole second.
        /// </summary>
        public static DateTime GetGpNowTime()
        {
            DateTime now = DateTime.Now;
            return new DateTime(1900, 1, 1, now.Hour, now.Minute, now.Second);
        }
    }
}

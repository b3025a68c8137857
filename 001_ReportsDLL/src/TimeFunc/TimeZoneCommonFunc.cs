using System;

namespace TimeFunc
{
    public static class TimeZoneCommonFunc
    {
        /// <summary>
        /// Часовой пояс для местного времени (TETimeType.ttLocal)
        /// </summary>
        public static TimeZoneInfo TimeZone = TimeZoneInfo.Utc;

        /// <summary>
        /// Set the zone of the local time by its id (IANA on Linux, e.g. "Europe/Moscow"); UTC where the id is empty or unknown
        /// </summary>
        public static void SetTimeZone(string AId)
        {
            TimeZone = TimeZoneInfo.Utc;
            if (string.IsNullOrEmpty(AId))
            {
                return;
            }
            try
            {
                TimeZone = TimeZoneInfo.FindSystemTimeZoneById(AId);
            }
            catch (Exception)
            {
                TimeZone = TimeZoneInfo.Utc;
            }
        }
    }
}

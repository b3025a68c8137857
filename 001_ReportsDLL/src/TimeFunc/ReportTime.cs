/*
 * Turns a UTC database time into GPS, UTC or local time and writes it in one of several view
 * types, such as date and time, GPS week and seconds, or day of week, in the report culture.
 * FillKeyAndValues builds the key and value lists for the time type and view type choices from the
 * _lang name arrays, so names assigned to those arrays later reach the lists only when it runs
 * again. Convert resolves the type and view keys with GetKey, shifts the time by leap seconds or
 * by the zone in TimeZoneCommonFunc, cuts it to whole milliseconds and formats it. ConvertTimeSpan
 * formats only the time of day. All settings are shared static fields that any caller can change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TimeFunc
{
    public static class ReportTime
    {
        public static string typeName = "Time type";
        /// <summary>
        /// Each _lang field starts as the English text; assigning a new value to it leaves the
        /// English field unchanged.
        /// </summary>
        public static string typeName_lang = typeName;
        public static string viewTypeName = "View time type";
        public static string viewTypeName_lang = viewTypeName;
        public static string formatName = "Time format";
        public static string formatName_lang = formatName;

        /// <summary>
        /// Names of TETimeType and TETimeViewType, by the enum number
        /// </summary>
        public static string[] types_Names = { "GPS", "UTC", "Local" };
        /// <summary>
        /// This shares the same array instance as types_Names, so setting an element through either
        /// field changes both, while assigning a new array to one does not.
        /// </summary>
        public static string[] types_Names_lang = types_Names;
        public static string[] viewTypes_Names = { "Date and time", "Date and time with milliseconds", "GPS week and seconds of week", "Seconds of week",
            "By format", "Day of week", "Day of year", "Seconds of day" };
        public static string[] viewTypes_Names_lang = viewTypes_Names;

        /// <summary>
        /// GetKey returns this for a type key that is "-1", empty, null or unknown.
        /// </summary>
        public static TETimeType DefaultType = TETimeType.ttUTC;
        public static TETimeViewType DefaultViewType = TETimeViewType.tetvtDateTime;

        /// <summary>
        /// These four arrays stay null until FillKeyAndValues runs; each Key array lines up index
        /// by index with its Values array.
        /// </summary>
        public static string[] types_Key;
        public static string[] types_Values;
        public static string[] viewTypes_Key;
        public static string[] viewTypes_Values;

        /// <summary>
        /// Standard .NET date and time format strings (the keys of the TimeFormat variable)
        /// </summary>
        public static string[] formats = { "G", "g", "F", "f", "D", "d", "T", "t", "s", "yyyy-MM-dd HH:mm:ss", "dd.MM.yyyy HH:mm:ss" };
        /// <summary>
        /// Used when the format is empty or "-1", and as the fallback when a format throws
        /// FormatException.
        /// </summary>
        public static string DefaultFormatString = "G";

        /// <summary>
        /// The report's culture the times are written in (LocalizationJR.Localization.setLocalization sets it); null - CultureInfo.CurrentCulture
        /// </summary>
        public static CultureInfo Culture = null;

        /// <summary>
        /// The time the format samples show
        /// </summary>
        public static DateTime SampleTime = new DateTime(2017, 3, 14, 13, 45, 30, 250);

        /// <summary>
        /// Начало шкалы GPS
        /// </summary>
        public static readonly DateTime GPSEpoch = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// UTC dates from which GPS-UTC grew by one more second (GPS-UTC = 0 s from 1980-01-06)
        /// </summary>
        public static readonly DateTime[] LeapSecondDates =
        {
            new DateTime(1981, 7, 1), new DateTime(1982, 7, 1), new DateTime(1983, 7, 1), new DateTime(1985, 7, 1),
            new DateTime(1988, 1, 1), new DateTime(1990, 1, 1), new DateTime(1991, 1, 1), new DateTime(1992, 7, 1),
            new DateTime(1993, 7, 1), new DateTime(1994, 7, 1), new DateTime(1996, 1, 1), new DateTime(1997, 7, 1),
            new DateTime(1999, 1, 1), new DateTime(2006, 1, 1), new DateTime(2009, 1, 1), new DateTime(2012, 7, 1),
            new DateTime(2015, 7, 1), new DateTime(2017, 1, 1)
        };

        public static void FillKeyAndValues()
        {
            List<string> R1 = new List<string>();
            List<string> R2 = new List<string>();
            // Each key is the enum number as text, and each value is the localized name at that
            // index, so the name arrays must be ordered by enum number.
            foreach (TETimeType Val in new TETimeType[] { TETimeType.ttGPS, TETimeType.ttUTC, TETimeType.ttLocal })
            {
                R1.Add(((int)Val).ToString());
                R2.Add(types_Names_lang[(int)Val]);
            }
            types_Key = R1.ToArray();
            types_Values = R2.ToArray();

            R1.Clear(); R2.Clear();
            // Enum.GetValues returns the values in ascending order, and every defined view type
            // needs an entry in viewTypes_Names_lang at its number.
            foreach (TETimeViewType Val in Enum.GetValues(typeof(TETimeViewType)))
            {
                R1.Add(((int)Val).ToString());
                R2.Add(viewTypes_Names_lang[(int)Val]);
            }
            viewTypes_Key = R1.ToArray();
            viewTypes_Values = R2.ToArray();
        }

        public static string[] GetFormatsSamples(CultureInfo ACulture)
        {
            string[] Res = new string[formats.Length];
            for (int i = 0; i < formats.Length; i++)
            {
                // Result index i is the sample of formats[i]; a null culture gives
                // CultureInfo.CurrentCulture.
                Res[i] = SampleTime.ToString(formats[i], ACulture ?? CultureInfo.CurrentCulture);
            }
            return Res;
        }

        /// <summary>
        /// GPS-UTC in seconds at that UTC time
        /// </summary>
        public static int GetLeapSeconds(DateTime AUtc)
        {
            int Res = 0;
            // Counts the ascending table dates that are at or before AUtc. For example, 2016-01-01
            // passes 17 dates and gives 17, any time from 2017-01-01 gives 18, and a time before
            // 1981-07-01 gives 0.
            while (Res < LeapSecondDates.Length && AUtc >= LeapSecondDates[Res])
            {
                Res++;
            }
            return Res;
        }

        /// <summary>
        /// Convert the database time (UTC) to the time type and show it in the view type
        /// </summary>
        /// <param name="time">Database time, UTC</param>
        /// <param name="type">TETimeType key (or GPS, UTC, LOCAL); "-1" or "" - DefaultType</param>
        /// <param name="viewType">TETimeViewType key; "-1" or "" - DefaultViewType</param>
        /// <param name="format">Format for tetvtByFormat; "-1" or "" - DefaultFormatString</param>
        public static string Convert(DateTime time, string type, string viewType, string format)
        {
            // A Local time is converted to UTC; a Utc or Unspecified time is taken as UTC without
            // any shift.
            DateTime Utc = (time.Kind == DateTimeKind.Local) ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
            DateTime T;
            // A numeric key or a name from types_Names (the English array, matched ignoring case
            // and surrounding spaces) picks the type.
            switch ((TETimeType)GetKey(type, (int)DefaultType, types_Names))
            {
                // GPS runs ahead of UTC by the leap seconds, so 2020-01-01 00:00:00 UTC becomes
                // 00:00:18.
                case TETimeType.ttGPS: T = Utc.AddSeconds(GetLeapSeconds(Utc)); break;
                // The zone comes from TimeZoneCommonFunc.TimeZone, which is UTC unless SetTimeZone
                // found another zone.
                case TETimeType.ttLocal: T = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(Utc, DateTimeKind.Unspecified), TimeZoneCommonFunc.TimeZone); break;
                default: T = Utc; break;
            }
            // Truncates to whole milliseconds, so 13:45:30.2509 becomes 13:45:30.250, and every
            // view shows that same value.
            T = new DateTime(T.Ticks - T.Ticks % TimeSpan.TicksPerMillisecond, DateTimeKind.Unspecified);

            CultureInfo C = Culture ?? CultureInfo.CurrentCulture;
            long WeekTicks = TimeSpan.TicksPerDay * 7;
            // Week and seconds are counted from GPSEpoch for every time type, not only for GPS.
            long FromEpoch = (T - GPSEpoch).Ticks;
            // Integer division truncates toward zero, so for times before the epoch one week is
            // subtracted. For example, one day before the epoch gives Week -1 and WeekSec 518400,
            // and 1980-01-13 00:00:10 gives Week 1 and WeekSec 10.
            long Week = FromEpoch / WeekTicks - (FromEpoch % WeekTicks < 0 ? 1 : 0);
            // WeekSec always falls in [0, 604800).
            double WeekSec = (double)(FromEpoch - Week * WeekTicks) / TimeSpan.TicksPerSecond;
            // With null names, only a number defined in TETimeViewType is accepted; any text name
            // falls back to DefaultViewType.
            switch ((TETimeViewType)GetKey(viewType, (int)DefaultViewType, null))
            {
                case TETimeViewType.tetvtDateTimeMsec: return T.ToString(GetMsecPattern(C), C);
                // Writes up to three decimals with the culture's separator, e.g. "1 10" or "1
                // 10,5".
                case TETimeViewType.tetvtWeekSec: return Week.ToString(C) + " " + WeekSec.ToString("0.###", C);
                case TETimeViewType.tetvtSec: return WeekSec.ToString("0.###", C);
                case TETimeViewType.tetvtByFormat: return FormatTime(T, format, C);
                case TETimeViewType.tetvtWeekDay: return C.DateTimeFormat.GetDayName(T.DayOfWeek);
                case TETimeViewType.tetvtYearDay: return T.DayOfYear.ToString(C);
                case TETimeViewType.tetvtDaySec: return T.TimeOfDay.TotalSeconds.ToString("0.###", C);
                // Covers tetvtDateTime and any view number not handled above.
                default: return T.ToString("G", C);
            }
        }

        /// <summary>
        /// Show the time of day of the database time as a time span in the view type
        /// </summary>
        public static string ConvertTimeSpan(DateTime time, string viewType, string format)
        {
            // Uses the time of day of the time as given, with no time type conversion or Kind
            // handling, truncated to milliseconds: 13:45:30.2509 becomes 13:45:30.250.
            TimeSpan Span = TimeSpan.FromTicks(time.TimeOfDay.Ticks - time.TimeOfDay.Ticks % TimeSpan.TicksPerMillisecond);
            CultureInfo C = Culture ?? CultureInfo.CurrentCulture;
            switch ((TETimeViewType)GetKey(viewType, (int)DefaultViewType, null))
            {
                // TimeSpan custom formats require literal colons and dots to be escaped; the day
                // part is always 0 because TimeOfDay is less than a day.
                case TETimeViewType.tetvtDateTimeMsec: return Span.ToString(@"hh\:mm\:ss\.fff", C);
                case TETimeViewType.tetvtWeekSec:
                case TETimeViewType.tetvtSec:
                // All three views write the seconds of the day, e.g. 49530.25 for 13:45:30.250.
                case TETimeViewType.tetvtDaySec: return Span.TotalSeconds.ToString("0.###", C);
                case TETimeViewType.tetvtByFormat:
                    // The format is tried as a TimeSpan format first. A format that is invalid
                    // there, such as "HH:mm", throws FormatException and is applied instead to a
                    // DateTime on 0001-01-01 with that time, giving "13:45".
                    try
                    {
                        return Span.ToString(GetFormat(format), C);
                    }
                    catch (FormatException)
                    {
                        return FormatTime(new DateTime(Span.Ticks), format, C);
                    }
                // Without milliseconds.
                default: return Span.ToString(@"hh\:mm\:ss", C);
            }
        }

        /// <summary>
        /// The enum number of a key ("-1", "" or an unknown key - ADefault); ANames - names also taken as keys
        /// </summary>
        private static int GetKey(string AKey, int ADefault, string[] ANames)
        {
            int Res;
            // NumberStyles.Integer allows a sign and surrounding white space. With names, a number
            // is valid only in 0..ANames.Length-1, so "-1" or "5" gives ADefault.
            if (int.TryParse(AKey, NumberStyles.Integer, CultureInfo.InvariantCulture, out Res))
            {
                return (ANames == null ? Enum.IsDefined(typeof(TETimeViewType), Res) : Res >= 0 && Res < ANames.Length) ? Res : ADefault;
            }
            // A null key, or no names list, gives -1 and so ADefault; otherwise the first name
            // equal ignoring case wins.
            Res = (ANames == null || AKey == null) ? -1 : Array.FindIndex(ANames, N => string.Equals(N, AKey.Trim(), StringComparison.OrdinalIgnoreCase));
            return Res == -1 ? ADefault : Res;
        }

        private static string GetFormat(string AFormat)
        {
            return (string.IsNullOrEmpty(AFormat) || AFormat == "-1") ? DefaultFormatString : AFormat;
        }

        private static string FormatTime(DateTime ATime, string AFormat, CultureInfo ACulture)
        {
            try
            {
                // An invalid format such as the single letter "Q" throws FormatException and falls
                // back to DefaultFormatString.
                return ATime.ToString(GetFormat(AFormat), ACulture);
            }
            catch (FormatException)
            {
                return ATime.ToString(DefaultFormatString, ACulture);
            }
        }

        /// <summary>
        /// The culture's date and time pattern ("G") with milliseconds after the seconds
        /// </summary>
        private static string GetMsecPattern(CultureInfo ACulture)
        {
            DateTimeFormatInfo F = ACulture.DateTimeFormat;
            // Every "ss" gets ".fff" after it. For example, en-US "M/d/yyyy" with "h:mm:ss tt"
            // gives "M/d/yyyy h:mm:ss.fff tt".
            string LongTime = F.LongTimePattern.Contains("ss") ? F.LongTimePattern.Replace("ss", "ss.fff") : F.LongTimePattern + ".fff";
            return F.ShortDatePattern + " " + LongTime;
        }
    }
}

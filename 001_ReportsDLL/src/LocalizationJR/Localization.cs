/*
 * Sets a report's culture and loads localized display names from a JSON file named after that
 * culture's name. setLocalization first calls LocalizationFunc.Free, so each call starts from the
 * default names. It then assigns the culture to the report and to ReportTime. Only if the file
 * exists and parses to a non-null object does it overwrite the _lang fields, keeping the default
 * for any name the file lacks. Name arrays are taken only when their length matches the defaults.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using CoordShow;
using TimeFunc;

namespace LocalizationJR
{
    /// <summary>
    /// The names of a localization file (Localization/&lt;lang&gt;.json beside the exe); a name not in the file keeps its default
    /// </summary>
    public class TRLocalizationNames
    {
        /// <summary>
        /// Newtonsoft fills these fields from JSON keys of the same names. A key absent from the
        /// file leaves its field null, which setLocalization replaces with the default.
        /// </summary>
        public string TEUnitTypeName_lang;
        public string[] TEUnitType_Names_lang;
        public string[] TEUnitType_ShortNames_lang;
        public string TEAngleTypeName_lang;
        public string[] TEAngleType_Names_lang;
        public string[] TEAngleType_ShortNames_lang;
        public string TEAngleRoundName_lang;
        public string TELengthRoundName_lang;
        public string TEProjectEpochName_lang;
        public string typeName_lang;
        public string viewTypeName_lang;
        public string formatName_lang;
        public string[] types_Names_lang;
        public string[] viewTypes_Names_lang;
        public string CoordSystem_Name_lang;
    }

    public class Localization
    {
        public const string DefaultLang = "en-US";

        /// <summary>
        /// The culture of lang; en-US where lang is empty or unknown
        /// </summary>
        public static CultureInfo GetCulture(string lang)
        {
            // Null or empty skips the lookup. A name that throws CultureNotFoundException, such as
            // "xx-INVALID", falls back to en-US.
            if (!string.IsNullOrEmpty(lang))
            {
                try
                {
                    return CultureInfo.GetCultureInfo(lang);
                }
                catch (CultureNotFoundException)
                {
                }
            }
            return CultureInfo.GetCultureInfo(DefaultLang);
        }

        /// <summary>
        /// Метод задающий культуру отчёта и, где есть файл локализации, локализованные имена
        /// </summary>
        public static void setLocalization(Stimulsoft.Report.StiReport report, string lang)
        {
            // Resets first, so a missing or unusable file leaves the defaults rather than names
            // from an earlier report.
            LocalizationFunc.Free();
            CultureInfo Culture = GetCulture(lang);
            // The report may be null; ReportTime's culture is set either way.
            if (report != null)
            {
                report.GlobalizationManager.Culture = Culture;
            }
            ReportTime.Culture = Culture;

            // Uses Culture.Name, so an empty or unknown lang looks for en-US.json.
            string FN = Path.Combine(ReportsDLL.FilePathUtility.GetLocalizationPath(), Culture.Name + ".json");
            if (!File.Exists(FN))
            {
                return;
            }
            // Malformed JSON throws out of this method after the culture and defaults have already
            // been set.
            TRLocalizationNames N = JsonConvert.DeserializeObject<TRLocalizationNames>(File.ReadAllText(FN, Encoding.UTF8));
            // Empty text or a JSON null gives a null object here, which leaves the defaults in
            // place.
            if (N == null)
            {
                return;
            }
            // Because Free already set the defaults, each ?? changes only the names present in the
            // file.
            TRGetStringByTypeFormat.TEUnitTypeName_lang = N.TEUnitTypeName_lang ?? TRGetStringByTypeFormat.TEUnitTypeName;
            TRGetStringByTypeFormat.TEUnitType_Names_lang = GetNames(N.TEUnitType_Names_lang, TRGetStringByTypeFormat.TEUnitType_Names);
            TRGetStringByTypeFormat.TEUnitType_ShortNames_lang = GetNames(N.TEUnitType_ShortNames_lang, TRGetStringByTypeFormat.TEUnitType_ShortNames);
            TRGetStringByTypeFormat.TEAngleTypeName_lang = N.TEAngleTypeName_lang ?? TRGetStringByTypeFormat.TEAngleTypeName;
            TRGetStringByTypeFormat.TEAngleType_Names_lang = GetNames(N.TEAngleType_Names_lang, TRGetStringByTypeFormat.TEAngleType_Names);
            TRGetStringByTypeFormat.TEAngleType_ShortNames_lang = GetNames(N.TEAngleType_ShortNames_lang, TRGetStringByTypeFormat.TEAngleType_ShortNames);
            TRGetStringByTypeFormat.TEAngleRoundName_lang = N.TEAngleRoundName_lang ?? TRGetStringByTypeFormat.TEAngleRoundName;
            TRGetStringByTypeFormat.TELengthRoundName_lang = N.TELengthRoundName_lang ?? TRGetStringByTypeFormat.TELengthRoundName;
            TRGetStringByTypeFormat.TEProjectEpochName_lang = N.TEProjectEpochName_lang ?? TRGetStringByTypeFormat.TEProjectEpochName;
            ReportTime.typeName_lang = N.typeName_lang ?? ReportTime.typeName;
            ReportTime.viewTypeName_lang = N.viewTypeName_lang ?? ReportTime.viewTypeName;
            ReportTime.formatName_lang = N.formatName_lang ?? ReportTime.formatName;
            ReportTime.types_Names_lang = GetNames(N.types_Names_lang, ReportTime.types_Names);
            ReportTime.viewTypes_Names_lang = GetNames(N.viewTypes_Names_lang, ReportTime.viewTypes_Names);
            CSTransform.CoordSys.CoordSystem_Name_lang = N.CoordSystem_Name_lang ?? CSTransform.CoordSys.CoordSystem_Name;
        }

        /// <summary>
        /// The file's names where they are as many as the defaults, else the defaults
        /// </summary>
        private static string[] GetNames(string[] ALang, string[] ADefault)
        {
            // Example: with five defaults, a file array of four entries or a null array gives the
            // defaults.
            return (ALang != null && ALang.Length == ADefault.Length) ? ALang : ADefault;
        }
    }

    /// <summary>
    /// Resets every _lang name to its default and clears ReportTime.Culture. The culture already
    /// set on a report object is not touched.
    /// </summary>
    public class LocalizationFunc
    {
        /// <summary>
        /// Put the default names back, so the next report starts from them
        /// </summary>
        public static void Free()
        {
            TRGetStringByTypeFormat.TEUnitTypeName_lang = TRGetStringByTypeFormat.TEUnitTypeName;
            TRGetStringByTypeFormat.TEUnitType_Names_lang = TRGetStringByTypeFormat.TEUnitType_Names;
            TRGetStringByTypeFormat.TEUnitType_ShortNames_lang = TRGetStringByTypeFormat.TEUnitType_ShortNames;
            TRGetStringByTypeFormat.TEAngleTypeName_lang = TRGetStringByTypeFormat.TEAngleTypeName;
            TRGetStringByTypeFormat.TEAngleType_Names_lang = TRGetStringByTypeFormat.TEAngleType_Names;
            TRGetStringByTypeFormat.TEAngleType_ShortNames_lang = TRGetStringByTypeFormat.TEAngleType_ShortNames;
            TRGetStringByTypeFormat.TEAngleRoundName_lang = TRGetStringByTypeFormat.TEAngleRoundName;
            TRGetStringByTypeFormat.TELengthRoundName_lang = TRGetStringByTypeFormat.TELengthRoundName;
            TRGetStringByTypeFormat.TEProjectEpochName_lang = TRGetStringByTypeFormat.TEProjectEpochName;
            ReportTime.typeName_lang = ReportTime.typeName;
            ReportTime.viewTypeName_lang = ReportTime.viewTypeName;
            ReportTime.formatName_lang = ReportTime.formatName;
            ReportTime.types_Names_lang = ReportTime.types_Names;
            ReportTime.viewTypes_Names_lang = ReportTime.viewTypes_Names;
            CSTransform.CoordSys.CoordSystem_Name_lang = CSTransform.CoordSys.CoordSystem_Name;
            // Leaves ReportTime.Culture null rather than en-US until setLocalization sets it
            // again.
            ReportTime.Culture = null;
        }
    }
}

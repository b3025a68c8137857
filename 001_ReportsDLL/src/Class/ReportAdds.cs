/*
 * Prepares a Stimulsoft report for use. AddDefaultVars fills a report's user-prompt variables from
 * a TRReportDefaultVars bundle, and AddDefaultFunc registers report functions through ReportFunc.
 * AddDefaultVars first fills the key tables of TimeFunc.ReportTime and
 * CoordShow.TRGetStringByTypeFormat. It then hands each setting to a ReportVars method, which may
 * write it into static defaults on those classes, so the values outlive the call and carry into
 * later reports. The time zone is set last, after every variable exists.
 */
using System;
using Newtonsoft.Json;

namespace ReportsDLL
{
    public class ReportAdds
    {

        public const string Category = "MelnovelFuncions";       
        
#region Public
        /// <summary>
        /// Add override variables. ADV Description.
        /// </summary>
        /// <param name="reportD">Window ref. Pass null if not exists</param>
        /// <param name="ADV">Override variables</param>
        public static void AddDefaultVars(Stimulsoft.Report.StiReport reportD, TRReportDefaultVars ADV, bool AWin)
        {
            // A null report makes the whole method do nothing: no key tables are filled, no static
            // default changes and the time zone stays as it was.
            if (reportD is null)
            {
                return;
            }
            // These calls run ahead of the Add calls below, which read key arrays, value arrays
            // and defaults from these same two classes.
            TimeFunc.ReportTime.FillKeyAndValues();
            CoordShow.TRGetStringByTypeFormat.FillKeyAndValues();
            // An int setting of -1 leaves the matching static default untouched. Any other value
            // replaces it, including 0 from a struct built without its constructor.
            ReportVars.AddTimeType(reportD, ADV.TimeType);
            ReportVars.AddViewTimeType(reportD, ADV.ViewTimeType);
            ReportVars.AddTimeFormat(reportD);
            // AWin only decides where the coordinate-system dialog takes its items from; RENRAVEL
            // is handed on unchanged to CoordSysList.
            ReportVars.AddCoordSys(reportD, ADV.RENRAVEL, AWin);
            ReportVars.AddUnitType(reportD, ADV.UnitType);
            ReportVars.AddAngleType(reportD, ADV.AngleType);

            ReportVars.AddAngleRound(reportD, ADV.AngleRound);
            ReportVars.AddLengthRound(reportD, ADV.LengthRound);
            ReportVars.AddPrjEpoch(reportD, ADV.ProjectEpoch);

            // This is a static call with ADV.TimeZone as given, not a setting on reportD.
            TimeFunc.TimeZoneCommonFunc.SetTimeZone(ADV.TimeZone);
        }

        /// <summary>
        /// Takes no report. Each call registers one function through ReportFunc.
        /// </summary>
        public static void AddDefaultFunc()
        {
            ReportFunc.AddDateTimeConverter();
            ReportFunc.AddCoordConverter();
            ReportFunc.AddCoordConverterByEpoch();
            ReportFunc.AddGetVarKeyName();
            ReportFunc.AddGetNameCoordSys();
            ReportFunc.AddGetNameCoordSysByCoord();
            ReportFunc.AddNad832011UTMByCoord();
            ReportFunc.AddNad832011CoordSys();
            ReportFunc.AddCoordConverterByEpoch_D();
            ReportFunc.AddGetStringValueByType();
            ReportFunc.AddGetLonEW();
            ReportFunc.AddGetHeightTypeCoordSys();
            ReportFunc.AddAxisNameCoordSys();
            ReportFunc.AddCoordErrors();
            ReportFunc.AddErrorNameCoordSys();
            ReportFunc.AddUnitNames();
            ReportFunc.AddScaleFactors();
            ReportFunc.AddVectorGeoFunc();
        }

        /// <summary>
        /// The DefaultValue(-1) and Populate attributes make Newtonsoft.Json write -1 into int
        /// fields that are missing from the JSON, which matches the constructor's defaults. A
        /// struct created with default(...) leaves them at 0 instead.
        /// </summary>
        public struct TRReportDefaultVars
        {

            public string RENRAVEL;
            /// <summary>
            /// Language
            /// </summary>
            public string Lang;
            public double ProjectEpoch;
            public string SubReport;
            public string SubReportJSON;
            public string TimeZone;
            /// <summary>
            /// Unit Types
            /// </summary>        
            [System.ComponentModel.DefaultValue(-1)]
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
            public int UnitType;
            /// <summary>
            /// Time Types
            /// </summary>        
            [System.ComponentModel.DefaultValue(-1)]
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
            public int TimeType;
            /// <summary>
            /// View Time Types
            /// </summary>        
            [System.ComponentModel.DefaultValue(-1)]
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
            public int ViewTimeType;
            /// <summary>
            /// Angle Types
            /// </summary>        
            [System.ComponentModel.DefaultValue(-1)]
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
            public int AngleType;
            /// <summary>
            /// Angle Round (-1 - default)
            /// </summary>        
            [System.ComponentModel.DefaultValue(-1)]
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
            public int AngleRound;
            /// <summary>
            /// Length Round (-1 - default)
            /// </summary>        
            [System.ComponentModel.DefaultValue(-1)]
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
            public int LengthRound;
            /// <summary>
            /// Export Format (-1 - default)
            /// </summary>        
            [System.ComponentModel.DefaultValue(-1)]
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
            public int ExportFormat;

            /// <param name="AJCS">(Code^Name)^Project epoch</param>
            /// <param name="AUnit">Unit Type Id</param>
            /// <param name="ATime">Time Type Id</param>
            /// <param name="AViewTime">View Time Type Id</param> 
            /// <param name="AAngle">Angle Type Id</param> 
            /// <param name="APrjEpoch">ProjectEpoch in Double</param>
            public TRReportDefaultVars(string AJCS = "", int AUnit = -1, int ATime = -1, int AViewTime = -1, int AAngle = -1, int AAngleRound = -1, int ALengthRound = -1, int AExportFormat = -1, double APrjEpoch = 0, string ALang = "en-US", string ATimeZone = "UTC")
            {
                // Each optional argument maps to one field, and SubReport and SubReportJSON always
                // start empty. With no arguments, the ints become -1, the epoch 0, the language
                // en-US and the time zone UTC.
                RENRAVEL = AJCS;
                UnitType = AUnit;
                TimeType = ATime;
                ViewTimeType = AViewTime;
                TimeZone = ATimeZone;
                AngleType = AAngle;
                AngleRound = AAngleRound;
                LengthRound = ALengthRound;
                ProjectEpoch = APrjEpoch;
                Lang = ALang;
                ExportFormat = AExportFormat;
                SubReport = "";
                SubReportJSON = "";
            }
        }
#endregion   
    }
}

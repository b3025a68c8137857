/*
 * Builds the user-prompted variables in a Stimulsoft report dictionary. Two private builders
 * create a string variable and add it to the dictionary. CreateReportVariableStd offers a fixed
 * pick list with one default entry, while CreateReportVariableBase holds a plain value. Most
 * public Add methods first overwrite a static default on TimeFunc.ReportTime or
 * CoordShow.TRGetStringByTypeFormat when their argument is not -1, then use that default as the
 * variable's value, so defaults persist between reports. Callers must fill those classes' key and
 * value arrays beforehand, as ReportAdds.AddDefaultVars does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportsDLL
{
    class ReportVars
    {
        #region Base
        /// <summary>
        /// Keys and Values are parallel arrays: Keys[i] is stored and Values[i] is shown. An empty
        /// Key keeps the list as given with the first item selected. A Key missing from Keys
        /// becomes the variable's value with selection FromVariable. A Key that is found moves to
        /// the front along with its shown value, which gains a leading space. For example, Keys
        /// a,b,c with Values A,B,C and Key b give keys b,a,c and values " B",A,C.
        /// </summary>
        private static Stimulsoft.Report.Dictionary.StiVariable CreateReportVariableStd(Stimulsoft.Report.StiReport reportD, string Name, string Alias, string Desc, string Key, string[] Keys, string[] Values)
        {
            Stimulsoft.Report.Dictionary.StiVariable StiVariableV = new Stimulsoft.Report.Dictionary.StiVariable();
            StiVariableV.Name = Name;
            StiVariableV.Alias = Alias;
            StiVariableV.Description = Desc;
            StiVariableV.Type = typeof(string);
            StiVariableV.RequestFromUser = true;            
            StiVariableV.Selection = Stimulsoft.Report.Dictionary.StiSelectionMode.First;
            StiVariableV.DialogInfo.SortDirection = Stimulsoft.Report.Dictionary.StiVariableSortDirection.None;
            
            if (Key=="")
            {
                StiVariableV.DialogInfo.Keys = Keys;
                StiVariableV.DialogInfo.Values = Values;
            }            
            else
            {
                List<string> L0 = new List<string>(Keys);
                // Values must be at least as long as Keys, because the index found here is reused
                // to read Values below.
                int iDx = L0.IndexOf(Key);
                if (iDx == -1)
                {
                    StiVariableV.Value = Key;
                    StiVariableV.Selection = Stimulsoft.Report.Dictionary.StiSelectionMode.FromVariable;
                    StiVariableV.DialogInfo.Keys = Keys;
                    StiVariableV.DialogInfo.Values = Values;
                }
                else
                {
                    L0.Remove(Key);
                    L0.Insert(0, Key);
                    StiVariableV.DialogInfo.Keys = L0.ToArray();
                    L0 = new List<string>(Values);
                    string V = L0[iDx];
                    L0.Remove(V);
                    L0.Insert(0, " " + V);
                    StiVariableV.DialogInfo.Values = L0.ToArray();
                }
            }
            // The user can only pick from the listed items and cannot type a value.
            StiVariableV.DialogInfo.AllowUserValues = false;
            reportD.Dictionary.Variables.Add(StiVariableV);
            // The variable is returned so that callers such as AddCoordSys can adjust its
            // DialogInfo after it is already in the dictionary.
            return StiVariableV;
        }

        /// <summary>
        /// A string variable with no pick list, holding Value as its initial text.
        /// </summary>
        private static Stimulsoft.Report.Dictionary.StiVariable CreateReportVariableBase(Stimulsoft.Report.StiReport reportD, string Name, string Alias, string Desc, string Value)
        {
            Stimulsoft.Report.Dictionary.StiVariable StiVariableV = new Stimulsoft.Report.Dictionary.StiVariable();
            StiVariableV.Name = Name;
            StiVariableV.Alias = Alias;
            StiVariableV.Description = Desc;
            StiVariableV.Type = typeof(string);
            StiVariableV.RequestFromUser = true;
            StiVariableV.Value = Value;            
            reportD.Dictionary.Variables.Add(StiVariableV);
            return StiVariableV;
        }
        #endregion
        #region Time
        /// <summary>
        /// The default key is DefaultFormatString. The shown values are sample renderings of the
        /// formats for the report's culture.
        /// </summary>
        public static void AddTimeFormat(Stimulsoft.Report.StiReport reportD)
        {
            CreateReportVariableStd(reportD, "TimeFormat", TimeFunc.ReportTime.formatName_lang, "Set my time format", TimeFunc.ReportTime.DefaultFormatString, TimeFunc.ReportTime.formats, TimeFunc.ReportTime.GetFormatsSamples(reportD.GlobalizationManager.Culture));
        }

        /// <summary>
        /// ATime 2 sets DefaultType to TETimeType 2 and makes "2" the default key. A value of -1
        /// keeps whatever DefaultType already holds, possibly from an earlier call.
        /// </summary>
        public static void AddTimeType(Stimulsoft.Report.StiReport reportD, int ATime = -1)
        {
            if (ATime != -1)
            {
                TimeFunc.ReportTime.DefaultType = (TimeFunc.TETimeType)ATime;
            }
            CreateReportVariableStd(reportD, "TimeType", TimeFunc.ReportTime.typeName_lang, "Set my time type", ((int)TimeFunc.ReportTime.DefaultType).ToString(), TimeFunc.ReportTime.types_Key, TimeFunc.ReportTime.types_Values);
        }

        /// <summary>
        /// Follows the same scheme as AddTimeType, using DefaultViewType and the viewTypes arrays.
        /// </summary>
        public static void AddViewTimeType(Stimulsoft.Report.StiReport reportD, int AViewTime = -1)
        {
            if (AViewTime != -1)
            {
                TimeFunc.ReportTime.DefaultViewType = (TimeFunc.TETimeViewType)AViewTime;
            }
            CreateReportVariableStd(reportD, "ViewTimeType", TimeFunc.ReportTime.viewTypeName_lang, "Set my view time type", ((int)TimeFunc.ReportTime.DefaultViewType).ToString(), TimeFunc.ReportTime.viewTypes_Key, TimeFunc.ReportTime.viewTypes_Values);
        }
        #endregion
        #region Type Format
        /// <summary>
        /// The enum's int value, turned into a string, must appear in TEUnitType_Key to be moved to
        /// the front. Otherwise it is stored with selection FromVariable.
        /// </summary>
        public static void AddUnitType(Stimulsoft.Report.StiReport reportD, int AUnit = -1)
        {
            if (AUnit != -1)
            {
                CoordShow.TRGetStringByTypeFormat.DefaultUnitType = (CoordShow.TEUnitType)AUnit;
            }
            CreateReportVariableStd(reportD, "UnitType", CoordShow.TRGetStringByTypeFormat.TEUnitTypeName_lang, "Set my unit type", ((int)CoordShow.TRGetStringByTypeFormat.DefaultUnitType).ToString(), CoordShow.TRGetStringByTypeFormat.TEUnitType_Key, CoordShow.TRGetStringByTypeFormat.TEUnitType_Values);
        }

        public static void AddAngleType(Stimulsoft.Report.StiReport reportD, int AAngle = -1)
        {
            if (AAngle != -1)
            {
                CoordShow.TRGetStringByTypeFormat.DefaultAngleType = (CoordShow.TEAngleType)AAngle;
            }
            CreateReportVariableStd(reportD, "AngleType", CoordShow.TRGetStringByTypeFormat.TEAngleTypeName_lang, "Set my angle type", ((int)CoordShow.TRGetStringByTypeFormat.DefaultAngleType).ToString(), CoordShow.TRGetStringByTypeFormat.TEAngleType_Key, CoordShow.TRGetStringByTypeFormat.TEAngleType_Values);
        }

        #endregion
        #region Coord System and Epoch

        public static void AddCoordSys(Stimulsoft.Report.StiReport reportD, string RENRAVEL, bool AWin)
        {
            // Called with RENRAVEL before the favorites keys, favorites values and selected value
            // are read from CoordSysList.
            CSTransform.CoordSysList.FillKeyAndValues(RENRAVEL);
            Stimulsoft.Report.Dictionary.StiVariable StiVariableV;
            StiVariableV = CreateReportVariableStd(reportD, "CoordSys", CSTransform.CoordSys.CoordSystem_Name_lang, "Set my coordinate system", CSTransform.CoordSysList.FavoritesValueSelected, CSTransform.CoordSysList.GetFavoritesKeys(), CSTransform.CoordSysList.GetFavoritesValues());
            // When AWin is true, the dialog takes its items from the Datum and Name columns of
            // CoordinateSystems instead of the favorites arrays set above.
            if (AWin)
            {
                StiVariableV.DialogInfo.ItemsInitializationType = Stimulsoft.Report.Dictionary.StiItemsInitializationType.Columns;
                StiVariableV.DialogInfo.KeysColumn = "CoordinateSystems.Datum";
                StiVariableV.DialogInfo.ValuesColumn = "CoordinateSystems.Name";
            }
        }

        /// <summary>
        /// Unlike the type settings, rounding is a plain variable whose value is the default
        /// written as text, so 3 becomes "3".
        /// </summary>
        public static void AddAngleRound(Stimulsoft.Report.StiReport reportD, int AAngleRound = -1)
        {
            if (AAngleRound != -1)
            {
                CoordShow.TRGetStringByTypeFormat.DefaultAngleRound = AAngleRound;
            }
            CreateReportVariableBase(reportD, "AngleRound", CoordShow.TRGetStringByTypeFormat.TEAngleRoundName_lang, "Set my AngleRound type", CoordShow.TRGetStringByTypeFormat.DefaultAngleRound.ToString());
        }
        public static void AddLengthRound(Stimulsoft.Report.StiReport reportD, int ALengthRound = -1)
        {
            if (ALengthRound != -1)
            {
                CoordShow.TRGetStringByTypeFormat.DefaultLengthRound = ALengthRound;
            }
            CreateReportVariableBase(reportD, "LengthRound", CoordShow.TRGetStringByTypeFormat.TELengthRoundName_lang, "Set my LengthRound type", CoordShow.TRGetStringByTypeFormat.DefaultLengthRound.ToString());
        }

        /// <summary>
        /// Built inline rather than through CreateReportVariableBase because the variable is typed
        /// double. The variable is not returned.
        /// </summary>
        public static void AddPrjEpoch(Stimulsoft.Report.StiReport reportD, double AProjEpoch = 0)
        {
            Stimulsoft.Report.Dictionary.StiVariable StiVariableV = new Stimulsoft.Report.Dictionary.StiVariable();
            StiVariableV.Name = "ProjectEpoch";
            StiVariableV.Alias = CoordShow.TRGetStringByTypeFormat.TEProjectEpochName_lang;
            StiVariableV.Description = "Set my ProjectEpoch type";
            StiVariableV.Type = typeof(double);
            StiVariableV.RequestFromUser = true;
            // ToString uses the current culture, so 2010.5 becomes "2010,5" where the decimal
            // separator is a comma.
            StiVariableV.Value = AProjEpoch.ToString();     
            reportD.Dictionary.Variables.Add(StiVariableV);
        }
        #endregion
    }
}

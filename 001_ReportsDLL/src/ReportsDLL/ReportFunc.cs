/*
 * Exposes static methods that report expressions can call, and registers them with StiFunctions so
 * they show up in the report's function list. The callable methods are thin adapters: each fixes
 * an axis, error, scale-factor or vector enum value, fills omitted formatting arguments with "-1",
 * and forwards to CSTransform, TimeFunc.ReportTime or the CoordShow unit-name table. Each Add
 * method builds parallel arrays of parameter types, names and descriptions and calls
 * StiFunctions.AddFunction with typeof(ReportFunc), so each entry refers to a method of this class
 * by name. The class keeps no state; the Add methods are independent of one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Stimulsoft.Report.Dictionary;

using System.Xml;
using Newtonsoft.Json;
using TimeFunc;

namespace ReportsDLL
{
    /// <summary>
    /// Holds only static members and no fields, so every method can be called from a report
    /// expression without an instance, and the Add methods can run in any order relative to each
    /// other.
    /// </summary>
    public class ReportFunc
    {
        #region Frmt cs report functions

        /// <summary>
        /// Метод добавляющий новую ф-ю в системную группу ф-й
        /// </summary>
        public static void AddFrmtFunc(string Group,string[] FuncNames, 
            string[] FuncDecs,string[] FuncResDecs,Type[] ParamTypes,
            string[] ParamNames, string[] ParamDescriptions,int NoFrmt)
        {
            // Registers one function per entry of FuncNames, taking its description from
            // FuncDecs[i] and its result description from FuncResDecs[i]; those two arrays must be
            // at least as long as FuncNames or the loop throws IndexOutOfRangeException.
            // ParamTypes, ParamNames and ParamDescriptions are shared by every function in the
            // group, so this helper only fits a set of functions whose registered signatures are
            // identical, such as the X, Y and Z variants of one conversion.
            for (int i = 0; i < FuncNames.Length; i++)
            {
                // Removing by name before adding means the entry that ends up in the dictionary is
                // the one built on the next line, whatever was registered under that name before.
                StiFunctions.RemoveFunction(FuncNames[i]);
                // The return type is fixed to string here, which is why functions that return
                // double are registered with a direct AddFunction call instead of through this
                // helper. Every entry goes into the same category string used throughout the
                // class, with Group as its sub-group.
                StiFunctions.AddFunction("JustinFuncions", Group, FuncNames[i], FuncDecs[i], typeof(ReportFunc),
                typeof(string), FuncResDecs[i], ParamTypes, ParamNames, ParamDescriptions);
            }
        }

        #endregion Frmt cs report functions

        #region Get variables members function
        /// <summary>
        /// Translates a dialog key of a report variable into its paired value: DialogInfo.Keys and
        /// DialogInfo.Values are treated as parallel arrays, so the position of Var in Keys selects
        /// the entry of Values. For example, with Keys {"a","b"}, Values {"x","y"} and Var "b", the
        /// index is 1 and the result is "y". A key that is not present gives "".
        /// </summary>
        public static string GetVarKeyName(Stimulsoft.Report.StiReport reportD,string VarName, string Var)
        {
            // Array.IndexOf compares with Equals and returns the first match, so if the same key
            // appears twice only the value paired with its first occurrence can ever be returned.
            // A null Keys array makes Array.IndexOf throw ArgumentNullException.
            int index = Array.IndexOf(reportD.Dictionary.Variables[VarName].DialogInfo.Keys, Var);
            if (index > -1)
            {
                // Values must have an entry at every index that Keys has; ToString is called on
                // that entry, so a null entry at the matched position throws
                // NullReferenceException.
                return reportD.Dictionary.Variables[VarName].DialogInfo.Values[index].ToString();
            }
            else
            {
                // Returning an empty string instead of throwing lets the report keep rendering
                // when the selected key is not among the variable's dialog keys.
                return "";
            }

        }

        /// <summary>
        /// Registers GetVarKeyName under an empty sub-group and also registers TimeSpanConverter
        /// with three string parameters, matching the string overload of that method.
        /// AddDateTimeConverter registers the same name again with a DateTime first parameter.
        /// Neither function is removed before it is added here.
        /// </summary>
        public static void AddGetVarKeyName()
        {
            // The three arrays are positional: element i of each describes parameter i of
            // GetVarKeyName, so their order must follow the method's parameter order (report,
            // variable name, key).
            string[] ParamNames = new string[] { "Report", "VarName", "Var" };
            Type[] ParamTypes = new Type[] { typeof(Stimulsoft.Report.StiReport), typeof(string), typeof(string) };
            string[] ParamDescrip = new string[]
                { "Object of report(this)", "Name variable in report(\"CoordSys\")", "Variable in report(CoordSys)" };
            // The empty sub-group string places this function directly under the shared category
            // rather than in a named group such as "TimeFunction".
            StiFunctions.AddFunction("JustinFuncions", "", "GetVarKeyName", "Get key of variable",
                typeof(ReportFunc), typeof(string),"return key string", ParamTypes, ParamNames, ParamDescrip);

            ///Функция добавления правильности вывода времени БД
            StiFunctions.AddFunction("JustinFuncions", "TimeFunction", "TimeSpanConverter",
                "Convert time database to region format",
                typeof(ReportFunc), typeof(string), "Converted timespan string", new Type[] { typeof(string), typeof(string), typeof(string) },
                new string[] { "Time", "ViewType", "Format" }, new string[] { "Database time in ISO8601 UTC format", "Time view type", "All supported standard date and time format specifiers" });
        }
        #endregion

        #region Time Functions members
        /// <summary>
        /// Parses a database time string and formats it through ReportTime.Convert. Every
        /// upper-case "S" in the text is removed before parsing, and DateTimeStyles.RoundtripKind
        /// keeps the kind the text implies: a trailing "Z" gives a Utc value, an explicit offset is
        /// converted to local time with Local kind, and no zone marker gives Unspecified. The null
        /// format provider means the current culture is used. Text that does not parse makes
        /// DateTime.Parse throw FormatException, and a null value throws NullReferenceException at
        /// Replace.
        /// </summary>
        public static string DateTimeConverter(string value, string sType,string sViewType,string sFormat)
        {
            DateTime dt = DateTime.Parse(value.Replace("S",""), null, System.Globalization.DateTimeStyles.RoundtripKind);
            // sType, sViewType and sFormat are passed on unchanged, so their accepted values are
            // whatever ReportTime.Convert supports.
            return TimeFunc.ReportTime.Convert(dt, sType, sViewType, sFormat);
        }
        /// <summary>
        /// Overload for callers that already hold a DateTime; it skips the string clean-up and
        /// parsing, and the value's existing Kind reaches ReportTime.Convert as it is.
        /// </summary>
        public static string DateTimeConverter(DateTime value, string sType, string sViewType, string sFormat)
        {
            return TimeFunc.ReportTime.Convert(value, sType, sViewType, sFormat);
        }

        /// <summary>
        /// Same parsing as the string DateTimeConverter (every "S" stripped, RoundtripKind, current
        /// culture), but the result comes from ReportTime.ConvertTimeSpan, which takes no time-type
        /// argument, so only the view type and format reach it.
        /// </summary>
        public static string TimeSpanConverter(string value, string sViewType, string sFormat)
        {
            DateTime dt = DateTime.Parse(value.Replace("S", ""), null, System.Globalization.DateTimeStyles.RoundtripKind);
            return TimeFunc.ReportTime.ConvertTimeSpan(dt, sViewType, sFormat);
        }
        /// <summary>
        /// DateTime overload of TimeSpanConverter; it forwards the value without any parsing or
        /// kind adjustment.
        /// </summary>
        public static string TimeSpanConverter(DateTime value, string sViewType, string sFormat)
        {
            return TimeFunc.ReportTime.ConvertTimeSpan(value, sViewType, sFormat);
        }

        /// <summary>
        /// Registers DateTimeConverter with a DateTime first parameter and three strings, then
        /// TimeSpanConverter with the same arrays minus the time-type entry. Both registrations
        /// describe the DateTime overloads, while AddGetVarKeyName registers the string form of
        /// TimeSpanConverter. Nothing is removed first here.
        /// </summary>
        public static void AddDateTimeConverter()
        {
            // Index 1 ("Type") exists only in DateTimeConverter; the TimeSpanConverter
            // registration below picks indexes 0, 2 and 3 from each array so that both functions
            // share these descriptions.
            string[] ParamNames = new string[] { "Time", "Type", "ViewType", "Format" };
            Type[] ParamTypes = new Type[] { typeof(DateTime),typeof(string), typeof(string), typeof(string) };
            string[] ParamDescrip = new string[]
                {
                    "Database time in ISO8601 UTC format", "Time type: GPS, UTC, LOCAL", "Time view type",
                    "All supported standard date and time format specifiers"
                };


            ///Функция добавления правильности вывода времени БД
            StiFunctions.AddFunction("JustinFuncions", "TimeFunction", "DateTimeConverter",
                "Convert time database to region format",
                typeof(ReportFunc), typeof(string), "Converted time string", ParamTypes, ParamNames, ParamDescrip);

            ///Функция добавления правильности вывода даты и врмени БД
            StiFunctions.AddFunction("JustinFuncions", "TimeFunction", "TimeSpanConverter",
               "Convert timespan database to region format",
               typeof(ReportFunc), typeof(string), "Converted timespan string", new Type[] { ParamTypes[0], ParamTypes[2], ParamTypes[3] },
               new string[] { ParamNames[0], ParamNames[2], ParamNames[3] }, new string[] { ParamDescrip[0], ParamDescrip[2], ParamDescrip[3] });
        }
        #endregion

        #region CS in report functions
        /// <summary>
        /// Short form of the X conversion: it passes "-1" for AngleType, LengthRound and
        /// AngleRound, the three formatting arguments this overload leaves out. The X, Y and Z
        /// converters differ only in the CSAxis value handed to ForwardS.
        /// </summary>
        public static string CoordConverterX(string Datum, double Lat, double Lon, double Alt, string UnitType)
        {
            return CSTransform.CoordSys.ForwardS(CSTransform.CSAxis.X, Datum, Lat, Lon, Alt, UnitType, "-1", "-1", "-1");
        }

        /// <summary>
        /// Full form: every formatting argument is supplied by the report and forwarded unchanged
        /// to ForwardS for axis X.
        /// </summary>
        public static string CoordConverterX(string Datum,double Lat,double Lon,double Alt,string UnitType,string AngleType,string LengthRound,string AngleRound)
        {
            return CSTransform.CoordSys.ForwardS(CSTransform.CSAxis.X,Datum,Lat,Lon,Alt,UnitType,AngleType,LengthRound,AngleRound);
        }

        /// <summary>
        /// Same as the short X form but selects CSAxis.Y; the three omitted formatting arguments
        /// are again passed as "-1".
        /// </summary>
        public static string CoordConverterY(string Datum, double Lat, double Lon, double Alt, string UnitType)
        {
            return CSTransform.CoordSys.ForwardS(CSTransform.CSAxis.Y, Datum, Lat, Lon, Alt, UnitType, "-1", "-1", "-1");
        }

        /// <summary>
        /// Full form for axis Y; arguments are forwarded in the same order as for X.
        /// </summary>
        public static string CoordConverterY(string Datum,double Lat,double Lon,double Alt,string UnitType,string AngleType,string LengthRound,string AngleRound)
        {
            return CSTransform.CoordSys.ForwardS(CSTransform.CSAxis.Y, Datum, Lat, Lon, Alt, UnitType, AngleType, LengthRound, AngleRound);
        }

        /// <summary>
        /// Short form for axis Z, with "-1" for the three omitted formatting arguments.
        /// </summary>
        public static string CoordConverterZ(string Datum, double Lat, double Lon, double Alt, string UnitType)
        {
            return CSTransform.CoordSys.ForwardS(CSTransform.CSAxis.Z, Datum, Lat, Lon, Alt, UnitType, "-1", "-1", "-1");
        }

        /// <summary>
        /// Full form for axis Z; only the CSAxis value differs from the X and Y versions.
        /// </summary>
        public static string CoordConverterZ(string Datum,double Lat,double Lon,double Alt,string UnitType,string AngleType,string LengthRound,string AngleRound)
        {
            return CSTransform.CoordSys.ForwardS(CSTransform.CSAxis.Z, Datum, Lat, Lon, Alt, UnitType, AngleType, LengthRound, AngleRound);
        }

        /// <summary>
        /// Registers the three axis converters through AddFrmtFunc with the full eight-parameter
        /// signature (coordinate system, latitude, longitude, height, unit type, angle type and two
        /// rounding arguments), so the entries describe the long overloads.
        /// </summary>
        public static void AddCoordConverter()
        {
            // The three description arrays are indexed together with the name array: entry 0 of
            // each belongs to CoordConverterX, entry 1 to Y and entry 2 to Z.
            AddFrmtFunc("Coordinate Systems",
                new string[] { "CoordConverterX", "CoordConverterY", "CoordConverterZ" },
                new string[]
                {
                    "Convert coordinate by epoch and return axis X",
                    "Convert coordinate by epoch and return axis Y",
                    "Convert coordinate by epoch and return axis Z"
                }, 
                new string[]
                {
                    "Formated string coordinate X", "Formated string coordinate Y", "Formated string coordinate Z"
                },
                new Type[]
                {
                    typeof(string),typeof(double), typeof(double), typeof(double), typeof(string),typeof(string),typeof(string),typeof(string)
                },
                new string[] { "CoordSys", "Lat", "Lon", "Alt", "UnitType", "AngleType", "LengthRound", "AngleRound" },
                new string[]
                {
                    "Xml script coordinate system", "Latitude coordinate in decimal degrees",
                    "Logitude coordinate in decimal degrees", "Height coordinate in meters", "Unit type", "Angle show format", 
                    "Round Length float value", "Round Angle float value"
                }, 3);
        }

        /// <summary>
        /// Looks up the coordinate system for the given datum text through
        /// CoordSysList.GetOrAddCoordSys, passing "" as its second argument, and returns its Name,
        /// or "" when the lookup yields null.
        /// </summary>
        public static string GetNameCoordSys(string Datum)
        {
            CSTransform.CoordSys cs  = CSTransform.CoordSysList.GetOrAddCoordSys(Datum, "");
            if (cs!=null)
                return cs.Name;
            else
            return "";
        }

        /// <summary>
        /// Returns the text between the first occurrence of FirstString and the next occurrence of
        /// LastString after it. For STR = "PAR_GEOID_MODEL_FILE=\"g.bin\" X", FirstString
        /// "PAR_GEOID_MODEL_FILE=\"" and LastString "\"", pos1 moves past the opening quote to "g",
        /// pos2 lands on the closing quote, and the result is "g.bin". When FirstString is absent
        /// the result is "".
        /// </summary>
        public static string betweenStrings(string STR, string FirstString, string LastString)
        {
            int pos1 = STR.IndexOf(FirstString);
            if (pos1 == -1)
                return "";
            // Moving pos1 past FirstString excludes the opening marker from the result and makes
            // the search for LastString begin after it, so a LastString that also occurs inside
            // FirstString, such as the quote here, is not matched at the marker itself.
            pos1 += FirstString.Length;
            // LastString must occur after FirstString: otherwise pos2 is -1, the length pos2 -
            // pos1 is negative, and Substring throws ArgumentOutOfRangeException. When LastString
            // follows immediately, the length is 0 and the result is "".
            int pos2 = STR.IndexOf(LastString, pos1);
            return STR.Substring(pos1, pos2 - pos1);
        }

        /// <summary>
        /// Extracts the quoted value that follows the marker in a coordinate-system variable's
        /// text, using betweenStrings with a closing double quote as the end marker; a variable
        /// without the marker gives "".
        /// </summary>
        public static string GetGeoidFileNameCoordSys(string Var)//"PAR_GEOID_MODEL_FILE=\"" заголовок модели геоида
        {
            return betweenStrings(Var, "PAR_GEOID_MODEL_FILE=\"","\"");
        }

        /// <summary>
        /// Registers GetNameCoordSys and GetGeoidFileNameCoordSys with the same single-parameter
        /// arrays; both take one string and return a string. Neither is removed before being added.
        /// </summary>
        public static void AddGetNameCoordSys()
        {
            string[] ParamNames = new string[] { "Var"};
            Type[] ParamTypes = new Type[] { typeof(string)};
            string[] ParamDescrip = new string[]
                { "CoordSys variable in report"};
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetNameCoordSys", "Get name of coordinate system",
                typeof(ReportFunc), typeof(string), "return name string", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetGeoidFileNameCoordSys", "Get geoid filename of coordinate system",
                typeof(ReportFunc), typeof(string), "return name string", ParamTypes, ParamNames, ParamDescrip);
        }

        /// <summary>
        /// Forwards latitude, longitude and height to CoordSys.CSNameByCoord and returns its string
        /// unchanged.
        /// </summary>
        public static string GetNameCoordSysByCoord(double Lat, double Lon, double Alt)
        {
            return CSTransform.CoordSys.CSNameByCoord(Lat,Lon,Alt);
        }

        /// <summary>
        /// Forwards the same three values to CoordSys.CSDatumByCoord; the registration below
        /// describes the result as datum XML.
        /// </summary>
        public static string GetDatumCoordSysByCoord(double Lat, double Lon, double Alt)
        {
            return CSTransform.CoordSys.CSDatumByCoord(Lat, Lon, Alt);
        }

        /// <summary>
        /// Both functions share one parameter list of three doubles; each name is removed and then
        /// added, so a second call of this method registers each name anew rather than on top of an
        /// existing entry.
        /// </summary>
        public static void AddGetNameCoordSysByCoord()
        {
            string[] ParamNames = new string[] { "Lat", "Lon", "Alt" };
            Type[] ParamTypes = new Type[] { typeof(double), typeof(double), typeof(double) };
            string[] ParamDescrip = new string[]
                { "Latitude coordinate in decimal degrees", "Logitude coordinate in decimal degrees", "Height coordinate in meters" };

            StiFunctions.RemoveFunction("GetNameCoordSysByCoord");
            StiFunctions.RemoveFunction("GetDatumCoordSysByCoord");

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetNameCoordSysByCoord", "Get name of coordinate system by coords",
                typeof(ReportFunc), typeof(string), "return name string", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetDatumCoordSysByCoord", "Get datum xml of coordinate system by coords",
                typeof(ReportFunc), typeof(string), "return datum string", ParamTypes, ParamNames, ParamDescrip);
        }

        /// <summary>
        /// Takes longitude only; CSNAD832011UTMNameByCoord receives no latitude or height.
        /// </summary>
        public static string GetNameNad832011UTMByCoord(double Lon)
        {
            return CSTransform.CoordSys.CSNAD832011UTMNameByCoord(Lon);
        }

        /// <summary>
        /// Longitude-only counterpart that returns the datum string from
        /// CSNAD832011UTMDatumByCoord.
        /// </summary>
        public static string GetDatumNad832011UTMByCoord(double Lon)
        {
            return CSTransform.CoordSys.CSNAD832011UTMDatumByCoord(Lon);
        }

        /// <summary>
        /// Registers the two longitude-only functions after removing both names, using a
        /// one-element parameter list.
        /// </summary>
        public static void AddNad832011UTMByCoord()
        {
            string[] ParamNames = new string[] { "Lon" };
            Type[] ParamTypes = new Type[] { typeof(double) };
            string[] ParamDescrip = new string[]
                { "Logitude coordinate in decimal degrees" };

            StiFunctions.RemoveFunction("GetNameNad832011UTMByCoord");
            StiFunctions.RemoveFunction("GetDatumNad832011UTMByCoord");

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetNameNad832011UTMByCoord", "Get name of NAD83(2011) UTM Zone by coords",
                typeof(ReportFunc), typeof(string), "return name string", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetDatumNad832011UTMByCoord", "Get datum xml of NAD83(2011) UTM Zone by coords",
                typeof(ReportFunc), typeof(string), "return datum string", ParamTypes, ParamNames, ParamDescrip);
        }

        /// <summary>
        /// Epoch-aware short form for axis X: ST and DT are inserted between height and unit type
        /// when calling ForwardS_T, and the three omitted formatting arguments are passed as "-1".
        /// </summary>
        public static string CoordConverterX_T(string Datum, double Lat, double Lon, double Alt,double ST,double DT, string UnitType)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.X, Datum, Lat, Lon, Alt,ST,DT, UnitType, "-1", "-1", "-1");
        }

        /// <summary>
        /// Full epoch-aware form for axis X; all formatting arguments come from the caller.
        /// </summary>
        public static string CoordConverterX_T(string Datum, double Lat, double Lon, double Alt, double ST, double DT, string UnitType, 
            string AngleType, string LengthRound, string AngleRound)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.X, Datum, Lat, Lon, Alt, ST, DT, UnitType, AngleType, LengthRound, AngleRound);
        }

        /// <summary>
        /// Short epoch-aware form for axis Y, with "-1" for the omitted formatting arguments.
        /// </summary>
        public static string CoordConverterY_T(string Datum, double Lat, double Lon, double Alt, double ST, double DT, string UnitType)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.Y, Datum, Lat, Lon, Alt,ST,DT, UnitType, "-1", "-1", "-1");
        }

        /// <summary>
        /// Full epoch-aware form for axis Y.
        /// </summary>
        public static string CoordConverterY_T(string Datum, double Lat, double Lon, double Alt, double ST, double DT, string UnitType,
            string AngleType, string LengthRound, string AngleRound)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.Y, Datum, Lat, Lon, Alt, ST, DT, UnitType, AngleType, LengthRound, AngleRound);
        }

        /// <summary>
        /// Short epoch-aware form for axis Z, with "-1" for the omitted formatting arguments.
        /// </summary>
        public static string CoordConverterZ_T(string Datum, double Lat, double Lon, double Alt, double ST, double DT, string UnitType)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.Z, Datum, Lat, Lon, Alt, ST, DT, UnitType, "-1", "-1", "-1");
        }

        /// <summary>
        /// Full epoch-aware form for axis Z.
        /// </summary>
        public static string CoordConverterZ_T(string Datum, double Lat, double Lon, double Alt, double ST, double DT, string UnitType,
            string AngleType, string LengthRound, string AngleRound)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.Z, Datum, Lat, Lon, Alt, ST, DT, UnitType, AngleType, LengthRound, AngleRound);
        }

        /// <summary>
        /// Registers the three epoch-aware converters through AddFrmtFunc with the full
        /// ten-parameter signature; the name array and the parameter arrays must keep ST and DT at
        /// positions 4 and 5 to match the method parameters.
        /// </summary>
        public static void AddCoordConverterByEpoch()
        {
            AddFrmtFunc("Coordinate Systems",
                new string[] { "CoordConverterX_T", "CoordConverterY_T", "CoordConverterZ_T" },
                new string[]
                {
                    "Convert coordinate by epoch and return axis X",
                    "Convert coordinate by epoch and return axis Y",
                    "Convert coordinate by epoch and return axis Z"
                }, new string[]
                {
                    "Formated string coordinate X", "Formated string coordinate Y", "Formated string coordinate Z"
                },
                new Type[]
                {typeof(string),typeof(double) ,typeof(double) ,typeof(double), typeof(double), typeof(double),
                    typeof(string), typeof(string), typeof(string), typeof(string)},
                new string[]
                {"CoordSys","Lat", "Lon", "Alt","ST","DT", "UnitType", "AngleType", "LengthRound", "AngleRound"},
                new string[]
                {"Xml script coordinate system","Latitude coordinate in decimal degrees",
                    "Logitude coordinate in decimal degrees","Height coordinate in meters", "Source epoch time", "Dest epoch time", 
                "Unit type", "Angle show format", "Round Length float value", "Round Angle float value"}, 3);
        }

        /// <summary>
        /// Numeric variant: calls the ForwardS_T overload that takes no unit or formatting
        /// arguments and returns the double for axis X, so report code can compute with the value
        /// instead of a formatted string.
        /// </summary>
        public static double CoordConverterX_T_D(string Datum, double Lat, double Lon, double Alt, double ST, double DT)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.X, Datum, Lat, Lon, Alt, ST, DT);
        }
        /// <summary>
        /// Numeric epoch-aware result for axis Y.
        /// </summary>
        public static double CoordConverterY_T_D(string Datum, double Lat, double Lon, double Alt, double ST, double DT)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.Y, Datum, Lat, Lon, Alt, ST, DT);
        }
        /// <summary>
        /// Numeric epoch-aware result for axis Z.
        /// </summary>
        public static double CoordConverterZ_T_D(string Datum, double Lat, double Lon, double Alt, double ST, double DT)
        {
            return CSTransform.CoordSys.ForwardS_T(CSTransform.CSAxis.Z, Datum, Lat, Lon, Alt, ST, DT);
        }

        /// <summary>
        /// Registers the three double-returning converters with direct AddFunction calls, because
        /// AddFrmtFunc always declares a string return type. The six-element parameter arrays must
        /// match the six parameters of the _T_D methods.
        /// </summary>
        public static void AddCoordConverterByEpoch_D() ///Функции возвращающие double
        {
            string[] ParamNames = new string[] { "CoordSys", "Lat", "Lon", "Alt", "ST", "DT" };
            Type[] ParamTypes = new Type[] { typeof(string), typeof(double), typeof(double), typeof(double), typeof(double), typeof(double) };
            string[] ParamDescrip = new string[]
            {
                "Xml script coordinate system", "Latitude coordinate in decimal degrees", "Logitude coordinate in decimal degrees",
                "Height coordinate in meters", "Source epoch time", "Dest epoch time"
            };

            ///Функция возвращающие double
            StiFunctions.RemoveFunction("CoordConverterX_T_D");
            // The three names are removed together before any is re-added, so all three entries
            // are replaced as a set.
            StiFunctions.RemoveFunction("CoordConverterY_T_D");
            StiFunctions.RemoveFunction("CoordConverterZ_T_D");
            // typeof(double) as the declared return type is what separates these entries from the
            // string-returning _T converters registered in AddCoordConverterByEpoch.
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "CoordConverterX_T_D",
                "Convert coordinate by epoch and return axis X",
                typeof(ReportFunc), typeof(double), "Converted value coordinate X", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "CoordConverterY_T_D",
                "Convert coordinate by epoch and return axis Y",
                typeof(ReportFunc), typeof(double), "Converted value coordinate Y", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "CoordConverterZ_T_D",
                "Convert coordinate by epoch and return axis Z",
                typeof(ReportFunc), typeof(double), "Converted value coordinate Z", ParamTypes, ParamNames, ParamDescrip);
        }

        /// <summary>
        /// Maps a negative longitude onto the 0 to 360 range by adding 360 (360 - |Lon|);
        /// non-negative values come back unchanged. For example, -75 gives 285 and 100 gives 100.
        /// Only one 360 step is applied, so -400 gives -40.
        /// </summary>
        public static double GetELon(double Lon)
        {
            if (Lon < 0)
                return 360 - Math.Abs(Lon);
            else
                return Lon;
        }

        /// <summary>
        /// Maps a non-negative longitude onto the negative range by subtracting 360 (-(360 -
        /// |Lon|)); negative values come back unchanged. For example, 285 gives -75 and -30 gives
        /// -30. Zero counts as non-negative and gives -360.
        /// </summary>
        public static double GetWLon(double Lon)
        {
            if (Lon < 0)
                return Lon;
            else
                return -(360 - Math.Abs(Lon));
        }

        /// <summary>
        /// Registers GetELon and GetWLon with a one-double parameter list and a double return type,
        /// after removing both names.
        /// </summary>
        public static void AddGetLonEW()
        {
            string[] ParamNames = new string[] { "Lon" };
            Type[] ParamTypes = new Type[] { typeof(double) };
            string[] ParamDescrip = new string[]
            { "Logitude coordinate in decimal degrees" };

            StiFunctions.RemoveFunction("GetELon");
            StiFunctions.RemoveFunction("GetWLon");

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetELon", "Get correct East Logitude value",
                typeof(ReportFunc), typeof(double), "Converted Logitude value", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetWLon", "Get correct West Logitude value",
                typeof(ReportFunc), typeof(double), "Converted Logitude value", ParamTypes, ParamNames, ParamDescrip);
        }
        #endregion

        #region CS Frmt from formated string in report
        /// <summary>
        /// Formats an already converted value for axis X rather than converting a coordinate; the
        /// short form passes "-1" for AngleType and RoundType.
        /// </summary>
        public static string GetStringValueByType_X(string Datum, double Val, string UnitType)
        {
            return CSTransform.CoordSys.GetStringValueByType(CSTransform.CSAxis.X, Datum, Val, UnitType, "-1", "-1");
        }

        /// <summary>
        /// Full form for axis X: angle type and rounding come from the caller and are forwarded
        /// unchanged.
        /// </summary>
        public static string GetStringValueByType_X(string Datum,double Val,string UnitType,string AngleType,string RoundType)
        {
            return CSTransform.CoordSys.GetStringValueByType(CSTransform.CSAxis.X,Datum,Val,UnitType,AngleType,RoundType);
        }

        /// <summary>
        /// Short form for axis Y, with "-1" for angle type and rounding.
        /// </summary>
        public static string GetStringValueByType_Y(string Datum, double Val, string UnitType)
        {
            return CSTransform.CoordSys.GetStringValueByType(CSTransform.CSAxis.Y, Datum, Val, UnitType, "-1", "-1");
        }

        /// <summary>
        /// Full form for axis Y.
        /// </summary>
        public static string GetStringValueByType_Y(string Datum, double Val, string UnitType, string AngleType, string RoundType)
        {
            return CSTransform.CoordSys.GetStringValueByType(CSTransform.CSAxis.Y, Datum, Val, UnitType, AngleType, RoundType);
        }

        /// <summary>
        /// Short form for axis Z, with "-1" for angle type and rounding.
        /// </summary>
        public static string GetStringValueByType_Z(string Datum, double Val, string UnitType)
        {
            return CSTransform.CoordSys.GetStringValueByType(CSTransform.CSAxis.Z, Datum, Val, UnitType, "-1", "-1");
        }

        /// <summary>
        /// Full form for axis Z.
        /// </summary>
        public static string GetStringValueByType_Z(string Datum, double Val, string UnitType, string AngleType, string RoundType)
        {
            return CSTransform.CoordSys.GetStringValueByType(CSTransform.CSAxis.Z, Datum, Val, UnitType, AngleType, RoundType);
        }

        /// <summary>
        /// Registers the three formatting functions through AddFrmtFunc with the five-parameter
        /// signature of the full overloads.
        /// </summary>
        public static void AddGetStringValueByType()
        {
            AddFrmtFunc("Coordinate Systems",
                new string[]
                {
                    "GetStringValueByType_X", "GetStringValueByType_Y", "GetStringValueByType_Z"
                },
                new string[]
                {
                    "Get formated string coordinate X", "Get formated string coordinate Y", "Get formated string coordinate Z"
                },
                new string[]
                {
                    "Formated string coordinate X", "Formated string coordinate Y", "Formated string coordinate Z"
                },
                new Type[]
                {
                    typeof(string), typeof(double), typeof(string), typeof(string), typeof(string)
                },
                new string[] {"CoordSys", "Val", "UnitType", "AngleType","RoundType" },
                new string[]
                {
                    "Xml script coordinate system", "Value coordinate in decimal degrees or meters",
                    "Unit type", "Angle show format", "Round float value"
                }, 2);
        }

        /// <summary>
        /// Passes the coordinate-system variable text to CoordSys.GetHeightTypeS and returns its
        /// string.
        /// </summary>
        public static string GetHeightTypeCoordSys(string Var)
        {
            return CSTransform.CoordSys.GetHeightTypeS(Var);
        }

        /// <summary>
        /// Registers GetHeightTypeCoordSys with one string parameter; the name is not removed
        /// before it is added.
        /// </summary>
        public static void AddGetHeightTypeCoordSys()
        {
            string[] ParamNames = new string[] { "Var" };
            Type[] ParamTypes = new Type[] { typeof(string) };
            string[] ParamDescrip = new string[]
            { "CoordSys variable in report" };

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetHeightTypeCoordSys",
                "Get height type of coordinate system",
                typeof(ReportFunc), typeof(string), "return height type string", ParamTypes, ParamNames, ParamDescrip);
        }

        /// <summary>
        /// Returns the axis label for axis X from CoordSys.GetAxisNameS, given the coordinate
        /// system and unit type; the Y and Z versions differ only in the CSAxis value.
        /// </summary>
        public static string GetAxisNameCoordSysX(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetAxisNameS(CSTransform.CSAxis.X, Datum, UnitType);
        }

        /// <summary>
        /// Axis label for Y through GetAxisNameS.
        /// </summary>
        public static string GetAxisNameCoordSysY(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetAxisNameS(CSTransform.CSAxis.Y, Datum, UnitType);
        }
        /// <summary>
        /// Axis label for Z through GetAxisNameS.
        /// </summary>
        public static string GetAxisNameCoordSysZ(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetAxisNameS(CSTransform.CSAxis.Z, Datum, UnitType);
        }

        /// <summary>
        /// Uses GetVAxisNameS instead of GetAxisNameS, returning the vector axis label for X.
        /// </summary>
        public static string GetVectorAxisNameCoordSysX(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetVAxisNameS(CSTransform.CSAxis.X, Datum, UnitType);
        }

        /// <summary>
        /// Vector axis label for Y through GetVAxisNameS.
        /// </summary>
        public static string GetVectorAxisNameCoordSysY(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetVAxisNameS(CSTransform.CSAxis.Y, Datum, UnitType);
        }
        /// <summary>
        /// Vector axis label for Z through GetVAxisNameS.
        /// </summary>
        public static string GetVectorAxisNameCoordSysZ(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetVAxisNameS(CSTransform.CSAxis.Z, Datum, UnitType);
        }

        /// <summary>
        /// Registers six label functions that all share the two-string parameter list; all six
        /// names are removed first, then added back in the same order.
        /// </summary>
        public static void AddAxisNameCoordSys()
        {
            string[] ParamNames = new string[] { "CoordSys", "UnitType" };
            Type[] ParamTypes = new Type[] { typeof(string), typeof(string) };
            string[] ParamDescrip = new string[]
            { "Xml script coordinate system", "Unit type" };

            StiFunctions.RemoveFunction("GetAxisNameCoordSysX");
            StiFunctions.RemoveFunction("GetAxisNameCoordSysY");
            StiFunctions.RemoveFunction("GetAxisNameCoordSysZ");

            StiFunctions.RemoveFunction("GetVectorAxisNameCoordSysX");
            StiFunctions.RemoveFunction("GetVectorAxisNameCoordSysY");
            StiFunctions.RemoveFunction("GetVectorAxisNameCoordSysZ");

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetAxisNameCoordSysX",
                "Get axis name by coordinate system",
                typeof(ReportFunc), typeof(string), "return vector axis name string", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetAxisNameCoordSysY",
                "Get axis name by coordinate system",
                typeof(ReportFunc), typeof(string), "return vector axis name string", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetAxisNameCoordSysZ", 
                "Get axis name by coordinate system",
                typeof(ReportFunc), typeof(string), "return vector axis name string", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetVectorAxisNameCoordSysX",
                "Get vector axis name by coordinate system",
                typeof(ReportFunc), typeof(string), "return vector axis name string", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetVectorAxisNameCoordSysY",
                "Get vector axis name by coordinate system",
                typeof(ReportFunc), typeof(string), "return vector axis name string", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetVectorAxisNameCoordSysZ",
                "Get vector axis name by coordinate system",
                typeof(ReportFunc), typeof(string), "return vector axis name string", ParamTypes, ParamNames, ParamDescrip);
        }

        /// <summary>
        /// Passes the resource name to CoordSys.GetDefCSDatumByID and returns the datum string it
        /// produces.
        /// </summary>
        public static string GetDefCSDatumByID(string AResName)
        {
            return CSTransform.CoordSys.GetDefCSDatumByID(AResName);
        }

        /// <summary>
        /// Registers GetDefCSDatumByID with one string parameter after removing the name.
        /// </summary>
        public static void AddNad832011CoordSys()
        {
            string[] ParamNames = new string[] { "ResName" };
            Type[] ParamTypes = new Type[] { typeof(string) };
            string[] ParamDescrip = new string[]
            { "Coordinate system resource name" };

            StiFunctions.RemoveFunction("GetDefCSDatumByID");

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetDefCSDatumByID",
                "Get datum by resource name",
                typeof(ReportFunc), typeof(string), "return string datum", ParamTypes, ParamNames, ParamDescrip);
        }
        #endregion

        #region Calc errors
        /// <summary>
        /// Returns sigma X computed by GetSigmaOrCorelS from the point's latitude and longitude and
        /// the six covariance elements (three diagonal, then XY, XZ, YZ); this short form passes
        /// "-1" as the rounding argument. The sigma X, Y and Z methods differ only in the CSError
        /// value.
        /// </summary>
        public static string GetSigmaX(string Datum, double lat, double lon, double cvXX, double cvYY, 
            double cvZZ, double cvXY, double cvXZ, double cvYZ, string UnitType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.SigmaX, Datum, lat, lon,cvXX,cvYY,cvZZ,cvXY,cvXZ,cvYZ,
                UnitType, "-1");
        }

        /// <summary>
        /// Full form of sigma X with the caller's rounding argument.
        /// </summary>
        public static string GetSigmaX(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ, string UnitType,string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.SigmaX, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ,
                UnitType,RoundType);
        }

        /// <summary>
        /// Short form of sigma Y; rounding is "-1".
        /// </summary>
        public static string GetSigmaY(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ, string UnitType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.SigmaY, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ,
                UnitType, "-1");
        }

        /// <summary>
        /// Full form of sigma Y.
        /// </summary>
        public static string GetSigmaY(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ, string UnitType,string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.SigmaY, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ,
                UnitType,RoundType);
        }

        /// <summary>
        /// Short form of sigma Z; rounding is "-1".
        /// </summary>
        public static string GetSigmaZ(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ, string UnitType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.SigmaZ, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ,
                UnitType, "-1");
        }

        /// <summary>
        /// Full form of sigma Z.
        /// </summary>
        public static string GetSigmaZ(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ, string UnitType,string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.SigmaZ, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ,
                UnitType, RoundType);
        }

        /// <summary>
        /// Correlation XY takes no unit type from the caller; this short form passes "-1" for both
        /// the unit and the rounding arguments.
        /// </summary>
        public static string GetCorXY(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CorXY, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ, "-1", "-1");
        }

        /// <summary>
        /// The rounding form of correlation XY passes "" as the unit argument instead of the "-1"
        /// used by the short form, along with the caller's rounding value.
        /// </summary>
        public static string GetCorXY(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ,string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CorXY, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ, "",RoundType);
        }

        /// <summary>
        /// Short form of correlation XZ, with "-1" for unit and rounding.
        /// </summary>
        public static string GetCorXZ(string Datum, double lat,double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CorXZ, Datum, lat,lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ, "-1", "-1");
        }

        /// <summary>
        /// Rounding form of correlation XZ, with "" as the unit argument.
        /// </summary>
        public static string GetCorXZ(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ, string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CorXZ, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ,"",RoundType);
        }

        /// <summary>
        /// Short form of correlation YZ, with "-1" for unit and rounding.
        /// </summary>
        public static string GetCorYZ(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CorYZ, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ, "-1", "-1");
        }

        /// <summary>
        /// Rounding form of correlation YZ, with "" as the unit argument.
        /// </summary>
        public static string GetCorYZ(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, double cvXY, double cvXZ, double cvYZ, string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CorYZ, Datum, lat, lon, cvXX, cvYY, cvZZ,
                cvXY, cvXZ, cvYZ, "",RoundType);
        }

        /// <summary>
        /// Vector X uses only the three diagonal covariance elements: the XY, XZ and YZ arguments
        /// are passed as 0, and rounding is "-1" in this short form. The Y and Z versions differ
        /// only in the CSError value.
        /// </summary>
        public static string GetVectorX(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, string UnitType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CovX, Datum, lat, lon, cvXX, cvYY, cvZZ,
                0, 0, 0, UnitType, "-1");
        }

        /// <summary>
        /// Full form of vector X with the caller's rounding argument; off-diagonal elements are
        /// still 0.
        /// </summary>
        public static string GetVectorX(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, string UnitType, string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CovX, Datum, lat, lon, cvXX, cvYY, cvZZ,
                0, 0, 0, UnitType,RoundType);
        }

        /// <summary>
        /// Short form of vector Y with zero off-diagonal elements and "-1" rounding.
        /// </summary>
        public static string GetVectorY(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, string UnitType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CovY, Datum, lat, lon, cvXX, cvYY, cvZZ,
                0, 0, 0, UnitType, "-1");
        }

        /// <summary>
        /// Full form of vector Y.
        /// </summary>
        public static string GetVectorY(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, string UnitType,string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CovY, Datum, lat, lon, cvXX, cvYY, cvZZ,
                0, 0, 0, UnitType,RoundType);
        }

        /// <summary>
        /// Short form of vector Z with zero off-diagonal elements and "-1" rounding.
        /// </summary>
        public static string GetVectorZ(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, string UnitType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CovZ, Datum, lat, lon, cvXX, cvYY, cvZZ,
                0, 0, 0, UnitType, "-1");
        }

        /// <summary>
        /// Full form of vector Z.
        /// </summary>
        public static string GetVectorZ(string Datum, double lat, double lon, double cvXX, double cvYY,
            double cvZZ, string UnitType,string RoundType)
        {
            return CSTransform.CoordSys.GetSigmaOrCorelS(CSTransform.CSError.CovZ, Datum, lat, lon, cvXX, cvYY, cvZZ,
                0, 0, 0, UnitType,RoundType);
        }

        /// <summary>
        /// Registers three groups through AddFrmtFunc: the sigma functions with an eleven-parameter
        /// list, the correlation functions with ten parameters (no unit type), and the vector
        /// functions with eight parameters (no off-diagonal elements). Each list matches the long
        /// overload of its group.
        /// </summary>
        public static void AddCoordErrors()
        {
            AddFrmtFunc("Coordinate errors",
                new string[]
                {
                    "GetSigmaX", "GetSigmaY", "GetSigmaZ"
                },
                new string[]
                {
                    "Get sigma X coordinate",
                    "Get sigma Y coordinate",
                    "Get sigma Z coordinate"
                }, 
                new string[]
                {
                    "Formated string sigma X", "Formated string sigma Y", "Formated string sigma Z"
                },
                new Type[]
                {
                    typeof(string),typeof(double),typeof(double),typeof(double),typeof(double),typeof(double),
                    typeof(double),typeof(double),typeof(double),typeof(string),typeof(string)
                },
                new string[]
                {"CoordSys","Lat", "Lon", "XX", "YY","ZZ","XY","XZ","YZ", "UnitType","RoundType"},
                new string[]
                {"Xml script coordinate system","Latitude coordinate in decimal degrees",
                    "Logitude coordinate in decimal degrees","First diagonal(XX) element in covariation matrix",
                    "Second diagonal(YY) element in covariation matrix","Third diagonal(ZZ) element in covariation matrix",
                "No diagonal(XY) element in covariation matrix","No diagonal(XZ) element in covariation matrix","No diagonal(YZ) element in covariation matrix",
                    "Unit type","Round float value"}, 1);

            // The correlation list ends with RoundType and has no UnitType entry, in line with the
            // correlation methods, which take no unit type.
            AddFrmtFunc("Coordinate errors",
                new string[]
                {
                    "GetCorXY", "GetCorXZ", "GetCorYZ"
                },
                new string[]
                {
                    "Get correlation XY coordinate",
                    "Get correlation XZ coordinate",
                    "Get correlation YZ coordinate"
                },
                new string[]
                {
                    "Formated string correlation XY", "Formated string correlation XZ", "Formated string correlation YZ"
                }, 
                new Type[]
                {
                    typeof(string),typeof(double),typeof(double),typeof(double),typeof(double),typeof(double),
                    typeof(double),typeof(double),typeof(double),typeof(string)
                },
                new string[]
                {"CoordSys","Lat", "Lon", "XX", "YY","ZZ","XY","XZ","YZ","RoundType"},
                new string[]
                {"Xml script coordinate system","Latitude coordinate in decimal degrees",
                    "Logitude coordinate in decimal degrees","First diagonal(XX) element in covariation matrix",
                    "Second diagonal(YY) element in covariation matrix","Third diagonal(ZZ) element in covariation matrix",
                "No diagonal(XY) element in covariation matrix","No diagonal(XZ) element in covariation matrix","No diagonal(YZ) element in covariation matrix",
                "Round float value"}, 1);

            // The vector functions are filed under their own sub-group, "Coordinate vectors",
            // rather than "Coordinate errors".
            AddFrmtFunc("Coordinate vectors",
                new string[]
                {
                    "GetVectorX", "GetVectorY", "GetVectorZ"
                },
                new string[]
                {
                    "Get vector X coordinate",
                    "Get vector Y coordinate",
                    "Get vector Z coordinate"
                }, 
                new string[]
                {
                    "Formated string vector X", "Formated string vector Y", "Formated string vector Z"
                },
                new Type[]
                {
                    typeof(string),typeof(double),typeof(double),typeof(double),typeof(double),typeof(double),
                    typeof(string),typeof(string)
                },
                new string[]
                {"CoordSys","Lat", "Lon", "XX", "YY","ZZ","UnitType","RoundType"},
                new string[]
                {"Xml script coordinate system","Latitude coordinate in decimal degrees",
                    "Logitude coordinate in decimal degrees","First diagonal(XX) element in covariation matrix",
                    "Second diagonal(YY) element in covariation matrix","Third diagonal(ZZ) element in covariation matrix",
                    "Unit type","Round float value"},1);
        }
        
        /// <summary>
        /// Returns the label for sigma X from CoordSys.GetErrorNameS for the given coordinate
        /// system and unit type; the other five label methods differ only in the CSError value.
        /// </summary>
        public static string GetErrorNameSigmaX(string Datum,string UnitType)
        {
            return CSTransform.CoordSys.GetErrorNameS(CSTransform.CSError.SigmaX,Datum,UnitType);
        }
        /// <summary>
        /// Label for sigma Y.
        /// </summary>
        public static string GetErrorNameSigmaY(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetErrorNameS(CSTransform.CSError.SigmaY, Datum, UnitType);
        }
        /// <summary>
        /// Label for sigma Z.
        /// </summary>
        public static string GetErrorNameSigmaZ(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetErrorNameS(CSTransform.CSError.SigmaZ, Datum, UnitType);
        }
        /// <summary>
        /// Label for correlation XY.
        /// </summary>
        public static string GetErrorNameCorXY(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetErrorNameS(CSTransform.CSError.CorXY, Datum, UnitType);
        }
        /// <summary>
        /// Label for correlation XZ.
        /// </summary>
        public static string GetErrorNameCorXZ(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetErrorNameS(CSTransform.CSError.CorXZ, Datum, UnitType);
        }
        /// <summary>
        /// Label for correlation YZ.
        /// </summary>
        public static string GetErrorNameCorYZ(string Datum, string UnitType)
        {
            return CSTransform.CoordSys.GetErrorNameS(CSTransform.CSError.CorYZ, Datum, UnitType);
        }

        /// <summary>
        /// Registers the six error-label functions with one shared two-string parameter list; none
        /// of the names is removed before it is added.
        /// </summary>
        public static void AddErrorNameCoordSys()
        {
            string[] ParamNames = new string[] { "CoordSys", "UnitType" };
            Type[] ParamTypes = new Type[] { typeof(string), typeof(string) };
            string[] ParamDescrip = new string[]
            { "Xml script coordinate system", "Unit type" };

            StiFunctions.AddFunction("JustinFuncions", "Coordinate errors", "GetErrorNameSigmaX",
                "Get sigma X name by coordinate system",
                typeof(ReportFunc), typeof(string), "return error name string", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate errors", "GetErrorNameSigmaY",
                "Get sigma Y name by coordinate system",
                typeof(ReportFunc), typeof(string), "return error name string", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate errors", "GetErrorNameSigmaZ",
                "Get sigma Z name by coordinate system",
                typeof(ReportFunc), typeof(string), "return error name string", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate errors", "GetErrorNameCorXY",
                "Get correlation XY name by coordinate system",
                typeof(ReportFunc), typeof(string), "return error name string", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate errors", "GetErrorNameCorXZ",
                "Get correlation XZ name by coordinate system",
                typeof(ReportFunc), typeof(string), "return error name string", ParamTypes, ParamNames, ParamDescrip);
            StiFunctions.AddFunction("JustinFuncions", "Coordinate errors", "GetErrorNameCorYZ",
                "Get correlation YZ name by coordinate system",
                typeof(ReportFunc), typeof(string), "return error name string", ParamTypes, ParamNames, ParamDescrip);
        }

        /// <summary>
        /// Turns a unit-type number given as text into its short name by indexing CoordShow's
        /// short-name table. For example, "2" returns the table entry at index 2, while "-1",
        /// "abc", "" or null return "". Only the lower bound is checked here, so the number must
        /// also be within the table's size.
        /// </summary>
        public static string GetUnitTypeShortName(string Var)
        {
            int UnitType;
            if (Int32.TryParse(Var, out UnitType))
            {
                if (UnitType >= 0)
                    return CoordShow.TRGetStringByTypeFormat.TEUnitType_ShortNames_lang[UnitType];
                else
                    return "";
            }
            else
                return "";
        }

        /// <summary>
        /// Registers GetUnitTypeShortName with one string parameter after removing the name.
        /// </summary>
        public static void AddUnitNames()
        {
            string[] ParamNames = new string[] { "UnitType" };
            Type[] ParamTypes = new Type[] { typeof(string) };
            string[] ParamDescrip = new string[]
            { "Unit type"};

            StiFunctions.RemoveFunction("GetUnitTypeShortName");

            StiFunctions.AddFunction("JustinFuncions", "Coordinate systems", "GetUnitTypeShortName",
                "Get unit type short name",
                typeof(ReportFunc), typeof(string), "return string", ParamTypes, ParamNames, ParamDescrip);
        }
        #endregion

        #region Coordinate systems
        /// <summary>
        /// Returns the combined ground factor from Cogo.GetScaleFactors for a point and a source
        /// and target epoch, formatted with the caller's rounding argument. The four scale-factor
        /// methods differ only in the CSScaleFactor value and have no short overloads.
        /// </summary>
        public static string GetCombinedGroundFactor(string Datum, double Lat, double Lon, double Alt,double ST, double DT,string RoundType)
        {
            return CSTransform.Cogo.GetScaleFactors(CSTransform.CSScaleFactor.CombinedGroundFactor, Datum, Lat, Lon, Alt,ST, DT, RoundType);
        }

        /// <summary>
        /// Convergence through the same GetScaleFactors call.
        /// </summary>
        public static string GetConvergence(string Datum, double Lat, double Lon, double Alt, double ST, double DT, string RoundType)
        {
            return CSTransform.Cogo.GetScaleFactors(CSTransform.CSScaleFactor.Convergence, Datum, Lat, Lon, Alt, ST, DT, RoundType);
        }

        /// <summary>
        /// Elevation factor through the same GetScaleFactors call.
        /// </summary>
        public static string GetElevationFactor(string Datum, double Lat, double Lon, double Alt, double ST, double DT, string RoundType)
        {
            return CSTransform.Cogo.GetScaleFactors(CSTransform.CSScaleFactor.ElevationFactor, Datum, Lat, Lon, Alt, ST, DT, RoundType);
        }

        /// <summary>
        /// Grid scale factor through the same GetScaleFactors call.
        /// </summary>
        public static string GetGridScaleFactor(string Datum, double Lat, double Lon, double Alt, double ST, double DT, string RoundType)
        {
            return CSTransform.Cogo.GetScaleFactors(CSTransform.CSScaleFactor.GridScaleFactor, Datum, Lat, Lon, Alt, ST, DT, RoundType);
        }

        /// <summary>
        /// Registers the four scale-factor functions with one shared seven-parameter list, removing
        /// each name first.
        /// </summary>
        public static void AddScaleFactors()
        {
            string[] ParamNames = new string[] { "CoordSys", "Lat", "Lon", "Alt", "ST", "DT", "RoundType" };
            Type[] ParamTypes = new Type[]
            { typeof(string), typeof(double), typeof(double), typeof(double), typeof(double), typeof(double), typeof(string) };
            string[] ParamDescrip = new string[]
            {
                "Xml script coordinate system", "Latitude coordinate in decimal degrees", "Logitude coordinate in decimal degrees",
                "Height coordinate in meters", "Source epoch time", "Dest epoch time", "Round float value"
            };

            StiFunctions.RemoveFunction("GetCombinedGroundFactor");

            StiFunctions.RemoveFunction("GetConvergence");
            StiFunctions.RemoveFunction("GetElevationFactor");
            StiFunctions.RemoveFunction("GetGridScaleFactor");

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetCombinedGroundFactor", "Get CombinedGroundFactor",
                typeof(ReportFunc), typeof(string), "Formated string", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetConvergence", "Get Convergence",
                typeof(ReportFunc), typeof(string), "Formated string", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetElevationFactor", "Get ElevationFactor",
                typeof(ReportFunc), typeof(string), "Formated string", ParamTypes, ParamNames, ParamDescrip);

            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetGridScaleFactor", "Get GridScaleFactor",
                typeof(ReportFunc), typeof(string), "Formated string", ParamTypes, ParamNames, ParamDescrip);
        }
        #endregion

        #region Vector functions
        /// <summary>
        /// Returns the ellipsoidal distance between two points from GetVectorGeo; the axis argument
        /// is fixed to CSAxis.Z and the angle type to "-1", while unit type and rounding come from
        /// the caller.
        /// </summary>
        public static string GetEllipsoidalDist(double lat1, double lon1, double h1, double lat2, double lon2, double h2, string UnitType,string RoundType)
        {
            return CSTransform.CoordSys.GetVectorGeo(CSTransform.CSVectGeoData.EllipsoidalDist,
                lat1,lon1,h1,lat2,lon2,h2,CSTransform.CSAxis.Z,UnitType,"-1", RoundType);
        }
        #region Azimuth and ElevAngle
        /// <summary>
        /// Forward azimuth between two points; the axis argument is fixed to CSAxis.X, and unit
        /// type and rounding are passed as "-1", so only AngleType controls the formatting. The
        /// other three angle methods follow the same pattern with a different CSVectGeoData value.
        /// </summary>
        public static string GetAzimuth_F(double lat1, double lon1, double h1, double lat2, double lon2, double h2, string AngleType)
        {
            return CSTransform.CoordSys.GetVectorGeo(CSTransform.CSVectGeoData.Azimuth_F, lat1, lon1, h1, lat2, lon2, h2,
                CSTransform.CSAxis.X, "-1", AngleType, "-1");
        }

        /// <summary>
        /// Back azimuth between the two points.
        /// </summary>
        public static string GetAzimuth_B(double lat1, double lon1, double h1, double lat2, double lon2, double h2, string AngleType)
        {
            return CSTransform.CoordSys.GetVectorGeo(CSTransform.CSVectGeoData.Azimuth_B, lat1, lon1, h1, lat2, lon2, h2,
                CSTransform.CSAxis.X, "-1", AngleType, "-1");
        }

        /// <summary>
        /// Forward elevation angle between the two points.
        /// </summary>
        public static string GetElevAngle_F(double lat1, double lon1, double h1, double lat2, double lon2, double h2, string AngleType)
        {
            return CSTransform.CoordSys.GetVectorGeo(CSTransform.CSVectGeoData.ElevAngle_F, lat1, lon1, h1, lat2, lon2, h2,
                CSTransform.CSAxis.X, "-1", AngleType, "-1");
        }

        /// <summary>
        /// Back elevation angle between the two points.
        /// </summary>
        public static string GetElevAngle_B(double lat1, double lon1, double h1, double lat2, double lon2, double h2, string AngleType)
        {
            return CSTransform.CoordSys.GetVectorGeo(CSTransform.CSVectGeoData.ElevAngle_B, lat1, lon1, h1, lat2, lon2, h2,
                CSTransform.CSAxis.X,"-1", AngleType,"-1");
        }
        #endregion

        /// <summary>
        /// Registers GetEllipsoidalDist directly with its eight-parameter list, then the four angle
        /// functions through AddFrmtFunc with a seven-parameter list ending in AngleType. All four
        /// description arrays passed to AddFrmtFunc have four entries, one per name.
        /// </summary>
        public static void AddVectorGeoFunc()
        {
            string[] ParamNames = new string[] { "Lat1", "Lon1", "Alt1", "Lat2", "Lon2","Alt2","UnitType","RoundType" };
            Type[] ParamTypes = new Type[]
            { typeof(double), typeof(double), typeof(double), typeof(double), typeof(double), typeof(double), typeof(string), typeof(string) };
            string[] ParamDescrip = new string[]
            {
                "Latitude coordinate point 1 in decimal degrees", "Logitude coordinate point 1 in decimal degrees",
                "Altitude coordinate point 1 in decimal degrees",
                "Latitude coordinate point 2 in decimal degrees", "Logitude coordinate point 2 in decimal degrees",
                "Altitude coordinate point 2 in decimal degrees", "Unit type", "Round float value"
            };

            // Only GetEllipsoidalDist is removed here; the angle functions are removed inside
            // AddFrmtFunc.
            StiFunctions.RemoveFunction("GetEllipsoidalDist");
            StiFunctions.AddFunction("JustinFuncions", "Coordinate Systems", "GetEllipsoidalDist", "Get ellipsoidal distance",
                typeof(ReportFunc), typeof(string), "Formated string of distance", ParamTypes, ParamNames, ParamDescrip);

            // Parameter arrays are positional and shared by all four angle functions: point 1
            // latitude, longitude and height, then point 2, then AngleType.
            AddFrmtFunc("Coordinate Systems",
                new string[]
                {
                    "GetAzimuth_F", "GetAzimuth_B", "GetElevAngle_F", "GetElevAngle_B"
                },
                new string[]
                {
                    "Get vector forward azimuth",
                    "Get vector back azimuth",
                    "Get vector forward elevation azimuth",
                    "Get vector back elevation azimuth"
                },
                new string[]
                {
                    "Formated string vector X", "Formated string vector Y", "Formated string vector Z","Get vector back elevation azimuth"
                },
                new Type[]
                {
                    typeof(double),typeof(double),typeof(double),typeof(double),typeof(double),typeof(double),typeof(string)
                },
                new string[]
                {"Lat1", "Lon1", "Alt1", "Lat2", "Lon2","Alt2","AngleType"},
                new string[]
                {"Latitude coordinate point 1 in decimal degrees",
                    "Logitude coordinate point 1 in decimal degrees","Altitude coordinate point 1 in decimal degrees",
                    "Latitude coordinate point 2 in decimal degrees",
                    "Logitude coordinate point 2 in decimal degrees","Altitude coordinate point 2 in decimal degrees",
                    "Angle show format"},1);
        }
        #endregion
    }
}

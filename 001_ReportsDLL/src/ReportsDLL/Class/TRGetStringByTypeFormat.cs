/*
 * Turns numbers into display strings for reports. Lengths are converted from metres into a chosen
 * unit and rounded. Angles in decimal degrees are written as degrees, degrees and minutes,
 * degrees-minutes-seconds or radians, with a hemisphere or sign prefix. An instance carries the
 * options for one field, the Create factories preset common ones, and GetStringByType picks the
 * formatter. Static label arrays are indexed by enum value; FillKeyAndValues builds key and label
 * lists from their _lang copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace CoordShow
{
    public enum TEValueType
    {
        vtDeg = 0,
        vtFloat = 1,
        vtInt = 2,
        vtStr = 3
    }

    public enum TEZnakType
    {
        ztNS = 0, ztWE = 1, ztPM = 2
    }

    public enum TEAngleType
    {
        angltDeg = 0,
        angltDegMin = 1,
        angltDegMinSec = 2,
        angltRad = 3
    }

    public enum TEUnitType
    {
        utNone = 0,
        utMile = 1,
        utKm = 2,
        utInch = 3,
        utFoot = 4,
        utYard = 5,
        utMm = 6,
        utCm = 7,
        utMeter = 8,
        utSFoot = 9,
        utLink = 10
    }

    public class TRGetStringByTypeFormat
    {
        /// <summary>
        /// Label arrays are indexed by the enum's integer value, so their order must follow the
        /// enum declarations.
        /// </summary>
        public static string[] TEValueType_Names = { "Angle", "Float", "Integer", "String" };
        public static string[] TEZnakType_Names = { "N and S", "W and E", "Plus and Minus" };

        /// <summary>
        /// Returns the indexes of Arr as strings, e.g. a three-element array gives 0, 1, 2; an
        /// empty array gives an empty result.
        /// </summary>
        public static string[] GetNumberOfArray(string[] Arr)
        {
            List<string> KeysArr = new List<string>();
            for (int i = 0; i < Arr.Length; i++)
                KeysArr.Add(i.ToString());
            return KeysArr.ToArray();
        }

        public static string TEAngleTypeName = "Angle type";
        public static string[] TEAngleType_Names = { "Degrees", "Degress and Minutes", "Degress, Minutes and Seconds", "Radian" };
        public static string[] TEAngleType_ShortNames = { "", "", "", "Rad" };
        /// <summary>
        /// Each _lang field starts out as the same array object as its English one: assigning a new
        /// array leaves the English table alone, but writing an element first changes both.
        /// </summary>
        public static string TEAngleTypeName_lang = TEAngleTypeName;
        public static string[] TEAngleType_Names_lang = TEAngleType_Names;
        public static string[] TEAngleType_ShortNames_lang = TEAngleType_ShortNames;
        public static TEAngleType DefaultAngleType = TEAngleType.angltDegMinSec;

        public static string[] TEAngleType_Key;
        public static string[] TEAngleType_Values;

        public static string TEUnitTypeName = "Unit type";
        public static string[] TEUnitType_Names = { "", "miles", "kilometers", "inches", "feet", "yards", "millimeters", "centimeters", "meters", "survey feet", "links" };
        public static string[] TEUnitType_ShortNames = { "", "mi", "km", "in", "f", "yd", "mm", "cm", "m", "sf", "nm" };
        public static string TEUnitTypeName_lang = TEUnitTypeName;
        public static string[] TEUnitType_Names_lang = TEUnitType_Names;
        public static string[] TEUnitType_ShortNames_lang = TEUnitType_ShortNames;
        public static TEUnitType DefaultUnitType = TEUnitType.utMeter;

        public static string[] TEUnitType_Key;
        public static string[] TEUnitType_Values;

        /// <summary>
        /// Each key is the enum value as a decimal string and each label comes from the _lang table
        /// at that index, so this must run after translated labels are in place. The key arrays
        /// stay null until it runs. Units follow the listed order with utNone left out, so the
        /// first pair is 2 and kilometers.
        /// </summary>
        public static void FillKeyAndValues()
        {
            List<string> R1 = new List<string>();
            List<string> R2 = new List<string>();
            foreach (TEUnitType Val in new TEUnitType[]{TEUnitType.utKm , TEUnitType.utMeter , TEUnitType.utCm , TEUnitType.utMm , 
                TEUnitType.utMile , TEUnitType.utInch , TEUnitType.utFoot , TEUnitType.utSFoot , TEUnitType.utLink ,  TEUnitType.utYard })
            {
                R1.Add(((int)Val).ToString());
                R2.Add(TEUnitType_Names_lang[(int)Val]);
            }
            TEUnitType_Key = R1.ToArray();
            TEUnitType_Values = R2.ToArray();

            // ToArray has already copied the items, so reusing the lists does not touch the unit
            // arrays.
            R1.Clear(); R2.Clear();
            foreach (TEAngleType Val in new TEAngleType[] { TEAngleType.angltDeg, TEAngleType.angltDegMin, TEAngleType.angltDegMinSec, TEAngleType.angltRad })
            {
                R1.Add(((int)Val).ToString());
                R2.Add(TEAngleType_Names_lang[(int)Val]);
            }
            TEAngleType_Key = R1.ToArray();
            TEAngleType_Values = R2.ToArray();
        }

        public static int DefaultAngleRound = 5;
        public static int DefaultLengthRound = 4;

        public static string TEAngleRoundName = "Angle round";
        public static string TEAngleRoundName_lang = TEAngleRoundName;
        public static string TELengthRoundName = "Length round";
        public static string TELengthRoundName_lang = TELengthRoundName;
        public static string TEProjectEpochName = "Project epoch";
        public static string TEProjectEpochName_lang = TEProjectEpochName;
        /// <summary>
        /// Per-instance options: AVT picks the formatter, UnitShowAndGet the length unit,
        /// FloatRound the decimals, DegZnak the prefix style and DegMinSec the angle form.
        /// </summary>
        public TEValueType AVT;
        public bool UseColor;
        public TEUnitType UnitShowAndGet;
        public int FloatRound;
        public TEZnakType DegZnak;
        public TEAngleType DegMinSec;
        /// <summary>
        /// vtStr makes GetStringByType use Value.ToString(), so the unit and angle settings here
        /// matter only if AVT changes.
        /// </summary>
        public static TRGetStringByTypeFormat Create()
        {
            return new TRGetStringByTypeFormat()
            {
                AVT = TEValueType.vtStr,
                UseColor = false,
                UnitShowAndGet = TEUnitType.utMeter,
                FloatRound = 4,
                DegZnak = TEZnakType.ztPM,
                DegMinSec = TEAngleType.angltDegMinSec
            };
        }
        public static TRGetStringByTypeFormat CreateCoodinateXYZ()
        {
            return new TRGetStringByTypeFormat()
            {
                AVT = TEValueType.vtFloat,
                UseColor = false,
                UnitShowAndGet = TEUnitType.utMeter,
                FloatRound = 4,
                DegZnak = TEZnakType.ztNS,
                DegMinSec = TEAngleType.angltDegMinSec
            };
        }
        public static TRGetStringByTypeFormat CreateString()
        {
            return new TRGetStringByTypeFormat()
            {
                AVT = TEValueType.vtStr,
                UseColor = false,
                UnitShowAndGet = TEUnitType.utNone,
                FloatRound = 0,
                DegZnak = TEZnakType.ztNS,
                DegMinSec = TEAngleType.angltDegMinSec
            };
        }
        /// <summary>
        /// The latitude and longitude presets differ only in prefix style, N/S here and E/W in
        /// CreateCoodinateLon; both use 5 decimals.
        /// </summary>
        public static TRGetStringByTypeFormat CreateCoodinateLat()
        {
            return new TRGetStringByTypeFormat()
            {
                AVT = TEValueType.vtDeg,
                UseColor = false,
                UnitShowAndGet = TEUnitType.utNone,
                FloatRound = 5,
                DegZnak = TEZnakType.ztNS,
                DegMinSec = TEAngleType.angltDegMinSec
            };
        }
        public static TRGetStringByTypeFormat CreateCoodinateLon()
        {
            return new TRGetStringByTypeFormat()
            {
                AVT = TEValueType.vtDeg,
                UseColor = false,
                UnitShowAndGet = TEUnitType.utNone,
                FloatRound = 5,
                DegZnak = TEZnakType.ztWE,
                DegMinSec = TEAngleType.angltDegMinSec
            };
        }
        public static TRGetStringByTypeFormat CreateCoodinateAlt()
        {
            return new TRGetStringByTypeFormat()
            {
                AVT = TEValueType.vtFloat,
                UseColor = false,
                UnitShowAndGet = TEUnitType.utMeter,
                FloatRound = 4,
                DegZnak = TEZnakType.ztNS,
                DegMinSec = TEAngleType.angltDegMinSec
            };
        }

        /// <summary>
        /// Angles read the English short-name table, where only radians has a label; lengths read
        /// the _lang table, e.g. utMeter gives m; other value types give an empty string.
        /// </summary>
        public static string GetUnitShortName(TRGetStringByTypeFormat AParams)
        {
            string S = "";
            switch (AParams.AVT)
            {
                case TEValueType.vtDeg: S = TEAngleType_ShortNames[(int)AParams.DegMinSec]; break;
                case TEValueType.vtFloat: S = TEUnitType_ShortNames_lang[(int)AParams.UnitShowAndGet]; break;
            }
            return S;
        }
        /// <summary>
        /// Divides by the length of one unit in metres, or multiplies for mm and cm; utMeter and
        /// utNone pass through. Example: 100 m as utFoot is 100 / 0.3048 = 328.084.
        /// </summary>
        public static double ConvertMetrToUnit(TEUnitType AUnit, double Value)
        {
            double Res = Value;
            switch (AUnit)
            {
                case TEUnitType.utMile: Res = Value / 1609.344; break;
                case TEUnitType.utKm: Res = Value / 1000; break;
                case TEUnitType.utInch: Res = Value / 0.0254; break;
                case TEUnitType.utSFoot: Res = Value / 0.3048006096; break;
                case TEUnitType.utFoot: Res = Value / 0.3048; break;
                case TEUnitType.utYard: Res = Value / 0.9144; break;
                case TEUnitType.utMm: Res = Value * 1000; break;
                case TEUnitType.utCm: Res = Value * 100; break;
                case TEUnitType.utLink: Res = Value / 0.201168; break;
            }
            return Res;
        }
        public static double ConvertUnitToMetr(TEUnitType AUnit, double Value)
        {
            double Res = Value;
            switch (AUnit)
            {
                case TEUnitType.utMile: Res = Value * 1609.344; break;
                case TEUnitType.utKm: Res = Value * 1000; break;
                case TEUnitType.utInch: Res = Value * 0.0254; break;
                case TEUnitType.utSFoot: Res = Value * 0.3048006096; break;
                case TEUnitType.utFoot: Res = Value * 0.3048; break;
                case TEUnitType.utYard: Res = Value * 0.9144; break;
                case TEUnitType.utMm: Res = Value / 1000; break;
                case TEUnitType.utCm: Res = Value / 100; break;
                case TEUnitType.utLink: Res = Value * 0.201168; break;
            }
            return Res;
        }
        /// <summary>
        /// Goes through metres: 1 mile to km is 1609.344 m, then / 1000 = 1.609344.
        /// </summary>
        public static double ConvertUnitToUnit(TEUnitType FromUnit, TEUnitType ToUnit, double Value)
        {
            return ConvertMetrToUnit(ToUnit, ConvertUnitToMetr(FromUnit, Value));
        }

        /// <summary>
        /// Value.ToString() runs first for every type, so null throws. For vtDeg and vtFloat, Value
        /// must be a boxed double, since unboxing a boxed int throws InvalidCastException.
        /// </summary>
        public static string GetStringByType(object Value, TRGetStringByTypeFormat AParams)
        {
            string S = Value.ToString();
            switch (AParams.AVT)
            {
                case TEValueType.vtDeg:
                    S = GetDMSString((double)Value, AParams);
                    break;
                case TEValueType.vtFloat:
                    S = GetFloatString((double)Value, AParams);
                    break;
            }
            return S;
        }
        /// <summary>
        /// NaN prints as None; otherwise metres are shown in UnitShowAndGet with FloatRound
        /// decimals in the current culture, e.g. 12.34567 as utFoot with 4 gives 40.5042.
        /// </summary>
        public static string GetFloatString(double fValue, TRGetStringByTypeFormat AParams)
        {
            if (Double.IsNaN(fValue)) return "None";
            return ConvertMetrToUnit(AParams.UnitShowAndGet, fValue).ToString("0." + new string('0', AParams.FloatRound));
        }
        /// <summary>
        /// The prefix comes from the sign of fValue, with zero counted as N or E; the two-digit
        /// integer format pads minutes and seconds, so 5.2 seconds with 2 decimals prints as 05.20.
        /// </summary>
        public static string GetDMSString(double fValue, TRGetStringByTypeFormat AParams)
        {
            if (Double.IsNaN(fValue)) return "None";
            String ARes = "";
            switch (AParams.DegZnak)
            {
                case TEZnakType.ztNS: ARes = (fValue >= 0 ? "N " : "S "); break;
                case TEZnakType.ztWE: ARes = (fValue >= 0 ? "E " : "W "); break;
                default: ARes = (fValue < 0 ? "- " : ""); break;
            }
            string Format = "00." + new String('0', AParams.FloatRound);
            // Plain degrees, the final else, print the absolute value with a degree sign, e.g.
            // -12.5 with ztPM and 2 decimals gives - 12.50°.
            if (AParams.DegMinSec == TEAngleType.angltRad)
            {
                // This replaces the prefix, so the number carries its own sign: -45 with 5
                // decimals gives -00.78540.
                ARes = (fValue * Math.PI / 180).ToString(Format);
            }
            else if (AParams.DegMinSec == TEAngleType.angltDegMin || AParams.DegMinSec == TEAngleType.angltDegMinSec)
            {
                // Degrees are truncated toward zero and the remainder is taken as a positive
                // fraction: -12.5 gives IntDeg -12 and b = 0.5 * 60 = 30 minutes.
                int IntDeg = (int)Math.Truncate(fValue);
                double b = (Math.Abs(fValue) - Math.Abs(IntDeg)) * 60;
                if (AParams.DegMinSec == TEAngleType.angltDegMinSec)
                {

                    int IntMin = (int)Math.Truncate(b);
                    double DblSec = (b - IntMin) * 60;
                    // Seconds that round to 60 become 0 and carry into the minute; a minute of 60
                    // then carries one degree in the direction of fValue's sign, so 10° 59'
                    // 59.999999" at 5 decimals prints as 11° 00' 00.00000".
                    if (Math.Round(DblSec, AParams.FloatRound) == 60)
                    {
                        DblSec = 0; IntMin = IntMin + 1;
                    }
                    if (IntMin == 60)
                    {
                        IntMin = 0;
                        IntDeg = IntDeg + Math.Sign(fValue);
                    }
                    ARes += string.Format("{0:D}\u00B0 {1:D2}' {2}\"", Math.Abs(IntDeg), IntMin, DblSec.ToString(Format));
                }
                else
                {
                    // Minutes that round to 60 carry straight into the degree: 9.9999999 at 4
                    // decimals prints as 10° 00.0000'.
                    if (Math.Round(b, AParams.FloatRound) == 60)
                    {
                        b = 0; IntDeg = IntDeg + Math.Sign(fValue);
                    }
                    ARes += string.Format("{0:D}\u00B0 {1}'", Math.Abs(IntDeg), b.ToString(Format));
                }
            }
            else ARes += Math.Abs(fValue).ToString("0." + new String('0', AParams.FloatRound)) + "°";

            return ARes;
        }

        /// <summary>
        /// Splits Value like GetDMSString: degrees truncated toward zero, minutes and seconds from
        /// the absolute fraction, and a minute of 60 carried into the degree by the sign of Value.
        /// </summary>
        private static void DecodeDegreeMinSec(double Value, int SecDigit, out int Degree, out int Min, out double Sec)
        {
            Degree = (int)Math.Truncate(Value);
            double Clear = (Math.Abs(Value) - Math.Abs(Degree)) * 60;
            Min = (int)Math.Truncate(Clear);
            Sec = (Clear - Min) * 60;
            if (Math.Round(Sec, -SecDigit) == 60)
            {
                Sec = 0; Min = Min + 1;
            }
            if (Min == 60)
            {
                Min = 0;
                Degree = Degree + Math.Sign(Value);
            }

        }

    }
}

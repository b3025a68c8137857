/*
 * Converts latitude, longitude and height into coordinates of a PROJ-defined system, and renders
 * those coordinates, their axis names and their errors as report text. The methods that transform
 * fetch a shared instance from CoordSysList, which builds one per trimmed datum through
 * GetCoorSys. The naming and formatting methods only classify the datum text through
 * GetTypeByDatum. Forward returns a three-element array read by the CSAxis value. Covariances are
 * rotated into a local north-east-up frame, and vector distances and angles are computed on WGS 84
 * only.
 */
using System;
using System.Text.RegularExpressions;
using CoordShow;
using CoordSysByCoords;
using ReportsDLL;

namespace CSTransform
{
    /// <summary>
    /// A coordinate system made from a datum text (a PROJ CRS definition, "+proj=... +type=crs")
    /// and the coordinate functions of the reports.
    /// "-1" (or any text that is not a number) means the default from TRGetStringByTypeFormat.
    /// </summary>
    class CoordSys
    {
        /// <summary>
        /// This is the default label and its localized copy. setLocalization overwrites the copy
        /// from a localization file, and LocalizationFunc.Free sets it back to the default.
        /// </summary>
        public static string CoordSystem_Name = "Coordinate system";
        public static string CoordSystem_Name_lang = CoordSystem_Name;

        /// <summary>
        /// WGS 84 semi-major axis in meters, and flattening. BLH2XYZ and the geod_inverse call use
        /// them whatever datum a report names, since GetVectorGeo takes no datum.
        /// </summary>
        private static double WGSa = 6378137.0;
        private static double WGSf = 1 / 298.257223563;

        /// <summary>
        /// These tables are indexed by the CSAxis value and each has three entries, so only axis
        /// values 0 to 2 can be looked up.
        /// </summary>
        private static string[] GeoAxisNames = { "Latitude", "Longitude", "Height" };
        private static string[] EcefAxisNames = { "X", "Y", "Z" };
        private static string[] GridAxisNames = { "Northing", "Easting", "Height" };
        private static string[] NeuVAxisNames = { "dN", "dE", "dU" };
        private static string[] EcefVAxisNames = { "dX", "dY", "dZ" };

        /// <summary>
        /// Trans is null before GetCoorSys, after Free, and for an empty datum. It can also be set
        /// but not created when creation fails, which is why each use checks IsCreated.
        /// </summary>
        private CSTransBaseCommon Trans = null;

        public string Name { get; private set; } = "";
        public string Datum { get; private set; } = "";
        public CSType Type { get; private set; } = CSType.GRID;

        #region Instance
        /// <summary>
        /// Releases any earlier transformation, then records Name, the trimmed Datum and Type even
        /// when it goes on to return false. Returns true only when a transformation for that datum
        /// was created.
        /// </summary>
        public bool GetCoorSys(string AName, string ADatum)
        {
            Free();
            Name = AName ?? "";
            Datum = (ADatum ?? "").Trim();
            // Type is set before the empty check, so an empty datum leaves the type as GRID.
            Type = GetTypeByDatum(Datum);
            if (Datum == "")
                return false;
            Trans = new CSTransBaseCommon(Datum);
            return Trans.IsCreated();
        }

        public void Free()
        {
            // Only a created handle is released, but the reference is dropped either way.
            if (Trans != null && Trans.IsCreated())
                Trans.Free();
            Trans = null;
        }

        /// <summary>
        /// AByEpoch chooses forward_t, which also takes the epochs AST and ADT by reference.
        /// </summary>
        private double[] Forward(double ALat, double ALon, double AAlt, bool AByEpoch, double AST, double ADT)
        {
            double X = Double.NaN, Y = Double.NaN, Z = Double.NaN;
            bool b = false;
            if (Trans != null && Trans.IsCreated())
            {
                if (AByEpoch)
                    b = Trans.forward_t(ALat, ALon, AAlt, ref AST, out X, out Y, out Z, ref ADT);
                else
                    b = Trans.forward(ALat, ALon, AAlt, out X, out Y, out Z);
            }
            // A missing handle or a failed call gives NaN in all three slots, so the output never
            // mixes computed and unset values.
            if (!b)
                return new double[] { Double.NaN, Double.NaN, Double.NaN };
            return new double[] { X, Y, Z };
        }

        /// <summary>
        /// Classifies the datum by the value of its first proj= token. For example, "+proj=geocent
        /// ..." gives ECEF, "+proj=latlong ..." gives GEO, and "+proj=utm +zone=33", or text with
        /// no proj= token, gives GRID.
        /// </summary>
        private static CSType GetTypeByDatum(string ADatum)
        {
            // The (^|\s) anchor stops a match inside another word, so "+noproj=geocent" is not
            // read as ECEF.
            Match M = Regex.Match(ADatum ?? "", @"(^|\s)\+?proj=(\S+)");
            string P = M.Success ? M.Groups[2].Value : "";
            if (P == "geocent")
                return CSType.ECEF;
            if (P == "longlat" || P == "latlong")
                return CSType.GEO;
            return CSType.GRID;
        }
        #endregion

        #region Formats
        /// <summary>
        /// Accepts only an integer that names a defined TEUnitType. "-1", other text, null or an
        /// undefined number give the default unit.
        /// </summary>
        internal static TEUnitType GetUnit(string AUnit)
        {
            int I;
            if (Int32.TryParse(AUnit, out I) && Enum.IsDefined(typeof(TEUnitType), I))
                return (TEUnitType)I;
            return TRGetStringByTypeFormat.DefaultUnitType;
        }

        internal static TEAngleType GetAngle(string AAngle)
        {
            int I;
            if (Int32.TryParse(AAngle, out I) && Enum.IsDefined(typeof(TEAngleType), I))
                return (TEAngleType)I;
            return TRGetStringByTypeFormat.DefaultAngleType;
        }

        /// <summary>
        /// A non-negative integer is the digit count, so "0" gives 0 and "3" gives 3. "-1", "" or
        /// null give ADefault.
        /// </summary>
        internal static int GetRound(string ARound, int ADefault)
        {
            int I;
            if (Int32.TryParse(ARound, out I) && I >= 0)
                return I;
            return ADefault;
        }

        internal static string FormatLength(double AValue, string AUnit, string ARound)
        {
            TRGetStringByTypeFormat F = TRGetStringByTypeFormat.CreateCoodinateXYZ();
            F.UnitShowAndGet = GetUnit(AUnit);
            F.FloatRound = GetRound(ARound, TRGetStringByTypeFormat.DefaultLengthRound);
            return TRGetStringByTypeFormat.GetFloatString(AValue, F);
        }

        /// <summary>
        /// Formats a unitless number, such as a scale factor or a correlation. The unit is forced
        /// to utNone, but the length rounding default still applies.
        /// </summary>
        internal static string FormatNumber(double AValue, string ARound)
        {
            TRGetStringByTypeFormat F = TRGetStringByTypeFormat.CreateCoodinateXYZ();
            F.UnitShowAndGet = TEUnitType.utNone;
            F.FloatRound = GetRound(ARound, TRGetStringByTypeFormat.DefaultLengthRound);
            return TRGetStringByTypeFormat.GetFloatString(AValue, F);
        }

        /// <summary>
        /// AZnak sets the sign style: ztNS or ztWE for geographic axes, and ztPM for signed angles
        /// such as azimuths, elevation angles and convergence.
        /// </summary>
        internal static string FormatAngle(double AValue, TEZnakType AZnak, string AAngle, string ARound)
        {
            TRGetStringByTypeFormat F = TRGetStringByTypeFormat.CreateCoodinateLat();
            F.DegZnak = AZnak;
            F.DegMinSec = GetAngle(AAngle);
            F.FloatRound = GetRound(ARound, TRGetStringByTypeFormat.DefaultAngleRound);
            return TRGetStringByTypeFormat.GetDMSString(AValue, F);
        }

        /// <summary>
        /// On a GEO system only the first two axes are angles: X is latitude with N/S and Y is
        /// longitude with W/E. GEO height and every GRID or ECEF axis are lengths.
        /// </summary>
        private static string FormatAxis(CSType AType, CSAxis AAxis, double AValue, string AUnit, string AAngle,
            string ALengthRound, string AAngleRound)
        {
            if (AType == CSType.GEO && AAxis != CSAxis.Z)
                return FormatAngle(AValue, AAxis == CSAxis.X ? TEZnakType.ztNS : TEZnakType.ztWE, AAngle, AAngleRound);
            return FormatLength(AValue, AUnit, ALengthRound);
        }

        /// <summary>
        /// Returns "" when the short name is empty, so a unitless choice adds no empty brackets.
        /// </summary>
        private static string UnitSuffix(string AUnit)
        {
            TRGetStringByTypeFormat F = TRGetStringByTypeFormat.CreateCoodinateXYZ();
            F.UnitShowAndGet = GetUnit(AUnit);
            string S = TRGetStringByTypeFormat.GetUnitShortName(F);
            return S == "" ? "" : " (" + S + ")";
        }
        #endregion

        #region Coordinates
        /// <summary>
        /// Gets or builds the unnamed system for ADatum and transforms without epochs. An empty
        /// datum, or one that failed earlier, gives "". A failed transformation formats NaN
        /// instead.
        /// </summary>
        public static string ForwardS(CSAxis AAxis, string ADatum, double ALat, double ALon, double AAlt,
            string AUnit, string AAngle, string ALengthRound, string AAngleRound)
        {
            CoordSys CS = CoordSysList.GetOrAddCoordSys(ADatum, "");
            if (CS == null)
                return "";
            double[] V = CS.Forward(ALat, ALon, AAlt, false, 0, 0);
            return FormatAxis(CS.Type, AAxis, V[(int)AAxis], AUnit, AAngle, ALengthRound, AAngleRound);
        }

        public static string ForwardS_T(CSAxis AAxis, string ADatum, double ALat, double ALon, double AAlt,
            double AST, double ADT, string AUnit, string AAngle, string ALengthRound, string AAngleRound)
        {
            CoordSys CS = CoordSysList.GetOrAddCoordSys(ADatum, "");
            if (CS == null)
                return "";
            double[] V = CS.Forward(ALat, ALon, AAlt, true, AST, ADT);
            return FormatAxis(CS.Type, AAxis, V[(int)AAxis], AUnit, AAngle, ALengthRound, AAngleRound);
        }

        /// <summary>
        /// This numeric form gives NaN both when the system cannot be made and when the
        /// transformation fails.
        /// </summary>
        public static double ForwardS_T(CSAxis AAxis, string ADatum, double ALat, double ALon, double AAlt,
            double AST, double ADT)
        {
            CoordSys CS = CoordSysList.GetOrAddCoordSys(ADatum, "");
            if (CS == null)
                return Double.NaN;
            return CS.Forward(ALat, ALon, AAlt, true, AST, ADT)[(int)AAxis];
        }

        /// <summary>
        /// Formats a value that is already in the system's coordinates, so no transformation is
        /// built. One ARound serves both lengths and angles.
        /// </summary>
        public static string GetStringValueByType(CSAxis AAxis, string ADatum, double AValue, string AUnit,
            string AAngle, string ARound)
        {
            if (String.IsNullOrWhiteSpace(ADatum))
                return "";
            return FormatAxis(GetTypeByDatum(ADatum), AAxis, AValue, AUnit, AAngle, ARound, ARound);
        }
        #endregion

        #region Coordinate systems by coordinates
        /// <summary>
        /// These look-ups, by coordinates, by longitude or by resource name, return "" when no
        /// system is found.
        /// </summary>
        public static string CSNameByCoord(double ALat, double ALon, double AAlt)
        {
            CoordSys CS = CoordSysByCoord.GetCoord(ALat, ALon, AAlt);
            return CS == null ? "" : CS.Name;
        }

        public static string CSDatumByCoord(double ALat, double ALon, double AAlt)
        {
            CoordSys CS = CoordSysByCoord.GetCoord(ALat, ALon, AAlt);
            return CS == null ? "" : CS.Datum;
        }

        public static string CSNAD832011UTMNameByCoord(double ALon)
        {
            CoordSys CS = CoordSysByCoord.GetNad832011UTMd(ALon);
            return CS == null ? "" : CS.Name;
        }

        public static string CSNAD832011UTMDatumByCoord(double ALon)
        {
            CoordSys CS = CoordSysByCoord.GetNad832011UTMd(ALon);
            return CS == null ? "" : CS.Datum;
        }

        public static string GetDefCSDatumByID(string AResName)
        {
            CoordSys CS = CoordSysBasic.GetBaseCoordSysFromResource(AResName);
            return CS == null ? "" : CS.Datum;
        }
        #endregion

        #region Names
        /// <summary>
        /// ECEF datums have no height type. Any other datum is Orthometric only when its text names
        /// geoidgrids=; for example, "+proj=utm +zone=33" gives Ellipsoidal.
        /// </summary>
        public static string GetHeightTypeS(string ADatum)
        {
            if (String.IsNullOrWhiteSpace(ADatum) || GetTypeByDatum(ADatum) == CSType.ECEF)
                return "";
            return ADatum.Contains("geoidgrids=") ? "Orthometric" : "Ellipsoidal";
        }

        /// <summary>
        /// On a GEO system only the height gets a unit suffix, because latitude and longitude are
        /// angles.
        /// </summary>
        public static string GetAxisNameS(CSAxis AAxis, string ADatum, string AUnit)
        {
            if (String.IsNullOrWhiteSpace(ADatum))
                return "";
            CSType T = GetTypeByDatum(ADatum);
            if (T == CSType.GEO)
                return GeoAxisNames[(int)AAxis] + (AAxis == CSAxis.Z ? UnitSuffix(AUnit) : "");
            if (T == CSType.ECEF)
                return EcefAxisNames[(int)AAxis] + UnitSuffix(AUnit);
            return GridAxisNames[(int)AAxis] + UnitSuffix(AUnit);
        }

        /// <summary>
        /// GEO and GRID both use dN, dE, dU, matching GetSigmaOrCorelS, which rotates every
        /// non-ECEF case into north-east-up.
        /// </summary>
        public static string GetVAxisNameS(CSAxis AAxis, string ADatum, string AUnit)
        {
            if (String.IsNullOrWhiteSpace(ADatum))
                return "";
            string[] Names = GetTypeByDatum(ADatum) == CSType.ECEF ? EcefVAxisNames : NeuVAxisNames;
            return Names[(int)AAxis] + UnitSuffix(AUnit);
        }

        /// <summary>
        /// Labels take their letters by index from "XYZ" or "NEU", so CorXZ on a GRID datum gives
        /// "Cor NU". Correlations carry no unit suffix.
        /// </summary>
        public static string GetErrorNameS(CSError AError, string ADatum, string AUnit)
        {
            if (String.IsNullOrWhiteSpace(ADatum))
                return "";
            string A = GetTypeByDatum(ADatum) == CSType.ECEF ? "XYZ" : "NEU";
            switch (AError)
            {
                case CSError.SigmaX: return "Sigma " + A[0] + UnitSuffix(AUnit);
                case CSError.SigmaY: return "Sigma " + A[1] + UnitSuffix(AUnit);
                case CSError.SigmaZ: return "Sigma " + A[2] + UnitSuffix(AUnit);
                case CSError.CorXY: return "Cor " + A[0] + A[1];
                case CSError.CorXZ: return "Cor " + A[0] + A[2];
                case CSError.CorYZ: return "Cor " + A[1] + A[2];
                case CSError.CovX: return GetVAxisNameS(CSAxis.X, ADatum, AUnit);
                case CSError.CovY: return GetVAxisNameS(CSAxis.Y, ADatum, AUnit);
                case CSError.CovZ: return GetVAxisNameS(CSAxis.Z, ADatum, AUnit);
            }
            return "";
        }
        #endregion

        #region Errors and vectors
        /// <summary>
        /// Rows: north, east, up unit vectors in ECEF at ALat, ALon (degrees).
        /// </summary>
        private static double[,] GetNEURotation(double ALat, double ALon)
        {
            double sB = Math.Sin(ALat * Math.PI / 180), cB = Math.Cos(ALat * Math.PI / 180);
            double sL = Math.Sin(ALon * Math.PI / 180), cL = Math.Cos(ALon * Math.PI / 180);
            // Multiplying an ECEF vector by these rows gives its north, east and up parts. At
            // latitude 0 and longitude 0 the rows are (0,0,1), (0,1,0) and (1,0,0).
            return new double[,] { { -sB * cL, -sB * sL, cB }, { -sL, cL, 0 }, { cB * cL, cB * sL, sB } };
        }

        /// <summary>
        /// Reads AXX to AYZ as a symmetric covariance matrix C. For non-ECEF datums, C becomes
        /// R·C·Rᵀ in north-east-up. Example at latitude 0, longitude 0 with XX=4, YY=9, ZZ=1 and no
        /// cross terms: SigmaX (north) is 1, SigmaY (east) is 3 and SigmaZ (up) is 2.
        /// </summary>
        public static string GetSigmaOrCorelS(CSError AError, string ADatum, double ALat, double ALon,
            double AXX, double AYY, double AZZ, double AXY, double AXZ, double AYZ, string AUnit, string ARound)
        {
            if (String.IsNullOrWhiteSpace(ADatum))
                return "";
            double[,] C = { { AXX, AXY, AXZ }, { AXY, AYY, AYZ }, { AXZ, AYZ, AZZ } };
            double[] V = { AXX, AYY, AZZ };
            if (GetTypeByDatum(ADatum) != CSType.ECEF)
            {
                double[,] R = GetNEURotation(ALat, ALon);
                double[,] RC = new double[3, 3];
                double[,] RCR = new double[3, 3];
                double[] RV = new double[3];
                // The new arrays start at zero, so += sums the products of R·C.
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                    {
                        RV[i] += R[i, j] * V[j];
                        for (int k = 0; k < 3; k++)
                            RC[i, j] += R[i, k] * C[k, j];
                    }
                // Multiplies by the transpose of R by reading R[j,k], without building the
                // transpose.
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        for (int k = 0; k < 3; k++)
                            RCR[i, j] += RC[i, k] * R[j, k];
                C = RCR;
                V = RV;
            }
            switch (AError)
            {
                case CSError.SigmaX: return FormatLength(Math.Sqrt(C[0, 0]), AUnit, ARound);
                case CSError.SigmaY: return FormatLength(Math.Sqrt(C[1, 1]), AUnit, ARound);
                case CSError.SigmaZ: return FormatLength(Math.Sqrt(C[2, 2]), AUnit, ARound);
                // A zero variance makes the divisor zero, and double division then gives NaN or
                // infinity instead of throwing.
                case CSError.CorXY: return FormatNumber(C[0, 1] / Math.Sqrt(C[0, 0] * C[1, 1]), ARound);
                case CSError.CorXZ: return FormatNumber(C[0, 2] / Math.Sqrt(C[0, 0] * C[2, 2]), ARound);
                case CSError.CorYZ: return FormatNumber(C[1, 2] / Math.Sqrt(C[1, 1] * C[2, 2]), ARound);
                case CSError.CovX: return FormatLength(V[0], AUnit, ARound);
                case CSError.CovY: return FormatLength(V[1], AUnit, ARound);
                case CSError.CovZ: return FormatLength(V[2], AUnit, ARound);
            }
            return "";
        }

        /// <summary>
        /// ECEF of a point on WGS 84 (degrees, meters).
        /// </summary>
        private static double[] BLH2XYZ(double ALat, double ALon, double AH)
        {
            double e2 = WGSf * (2 - WGSf);
            double sB = Math.Sin(ALat * Math.PI / 180), cB = Math.Cos(ALat * Math.PI / 180);
            double sL = Math.Sin(ALon * Math.PI / 180), cL = Math.Cos(ALon * Math.PI / 180);
            // N is the prime vertical radius and e2 = f(2 − f). At latitude 0, longitude 0 and
            // height 0 the result is (6378137, 0, 0).
            double N = WGSa / Math.Sqrt(1 - e2 * sB * sB);
            return new double[] { (N + AH) * cB * cL, (N + AH) * cB * sL, (N * (1 - e2) + AH) * sB };
        }

        /// <summary>
        /// Elevation angle (degrees) of point 2 seen from point 1, in the local frame of point 1.
        /// </summary>
        private static double GetElevAngle(double ALat1, double ALon1, double AH1, double ALat2, double ALon2, double AH2)
        {
            // The difference between the two ECEF points is rotated into point 1's north-east-up
            // frame. The angle is atan2 of the up part over the horizontal distance. A point 100 m
            // straight above gives 90; two equal points give 0.
            double[] P1 = BLH2XYZ(ALat1, ALon1, AH1);
            double[] P2 = BLH2XYZ(ALat2, ALon2, AH2);
            double[,] R = GetNEURotation(ALat1, ALon1);
            double[] L = new double[3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    L[i] += R[i, j] * (P2[j] - P1[j]);
            return Math.Atan2(L[2], Math.Sqrt(L[0] * L[0] + L[1] * L[1])) * 180 / Math.PI;
        }

        /// <summary>
        /// C# % keeps the dividend's sign, so −90 stays −90 and is lifted to 270, while 370 gives
        /// 10.
        /// </summary>
        private static double NormAzimuth(double AAzimuth)
        {
            double A = AAzimuth % 360;
            return A < 0 ? A + 360 : A;
        }

        /// <summary>
        /// Elevation angles are computed locally without geod_inverse: forward from point 1,
        /// backward from point 2. Any kind not handled earlier falls through to the back azimuth.
        /// </summary>
        public static string GetVectorGeo(CSVectGeoData AKind, double ALat1, double ALon1, double AH1,
            double ALat2, double ALon2, double AH2, CSAxis AAxis, string AUnit, string AAngle, string ARound)
        {
            if (AKind == CSVectGeoData.ElevAngle_F)
                return FormatAngle(GetElevAngle(ALat1, ALon1, AH1, ALat2, ALon2, AH2), TEZnakType.ztPM, AAngle, ARound);
            if (AKind == CSVectGeoData.ElevAngle_B)
                return FormatAngle(GetElevAngle(ALat2, ALon2, AH2, ALat1, ALon1, AH1), TEZnakType.ztPM, AAngle, ARound);

            double S12, Azi1, Azi2;
            COGOFactoryCommon.geod_inverse(WGSa, WGSf, ALat1, ALon1, AH1, ALat2, ALon2, AH2, out S12, out Azi1, out Azi2);
            if (AKind == CSVectGeoData.EllipsoidalDist)
                return FormatLength(S12, AUnit, ARound);
            if (AKind == CSVectGeoData.Azimuth_F)
                return FormatAngle(NormAzimuth(Azi1), TEZnakType.ztPM, AAngle, ARound);
            // Example: Azi2 = 250 gives 430, which normalizes to 70.
            return FormatAngle(NormAzimuth(Azi2 + 180), TEZnakType.ztPM, AAngle, ARound);
        }
        #endregion
    }
}

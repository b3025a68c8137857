using System;
using System.Globalization;
using CoordShow;
using ReportsDLL;

namespace CSTransform
{
    class Cogo
    {
        /// <summary>
        /// The chosen scale factor (a plain number) or the convergence (an angle) at a point, formatted with ARound.
        /// "" where there is no datum, "None" where the factors can't be had.
        /// </summary>
        public static string GetScaleFactors(CSScaleFactor AKind, string ADatum, double ALat, double ALon, double AAlt,
            double AST, double ADT, string ARound)
        {
            if (String.IsNullOrWhiteSpace(ADatum))
                return "";
            double Combined, Elevation, Grid, Convergence;
            if (COGOFactoryCommon.Get_scale_factors_and_convergence(ADatum.Trim(), ADT.ToString(CultureInfo.InvariantCulture),
                ALat, ALon, AAlt, out Combined, out Elevation, out Grid, out Convergence) != 1.0)
            {
                Combined = Elevation = Grid = Convergence = Double.NaN;
            }
            switch (AKind)
            {
                case CSScaleFactor.CombinedGroundFactor: return CoordSys.FormatNumber(Combined, ARound);
                case CSScaleFactor.ElevationFactor: return CoordSys.FormatNumber(Elevation, ARound);
                case CSScaleFactor.GridScaleFactor: return CoordSys.FormatNumber(Grid, ARound);
            }
            return CoordSys.FormatAngle(Convergence, TEZnakType.ztPM, "-1", ARound);
        }
    }
}

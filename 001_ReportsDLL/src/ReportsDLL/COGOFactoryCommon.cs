/*
 * Static helpers that wrap two native geodesy calls. geod_inverse builds an ellipsoid from a and f
 * and asks CSTrans.geod_inverse for the values it writes into ps12, pazi1 and pazi2 between two
 * latitude/longitude points. Get_scale_factors_and_convergence creates a grid transformation from
 * an XML definition and an epoch string, places a point in it, and returns the native status along
 * with the four factors.
 */
using System;
using CSTransform;

namespace ReportsDLL
{
    class COGOFactoryCommon
    {
        public static void geod_inverse (
                                         double a, double f, 
                                         double lat1, double lon1, double h1, double lat2, double lon2, double h2,   // IN
                                         out double ps12, out double pazi1, out double pazi2)        // OUT
        {
            ps12 = 0;
            pazi1 = 0;
            pazi2 = 0;

            R_geod_geodesic geodesic = new R_geod_geodesic();

            // geod_init has to run first, because geod_inverse reads the ellipsoid that was stored
            // in this structure, which is passed by reference.
            CSTrans.geod_init(ref geodesic, a, f);

            CSTrans.geod_inverse (ref geodesic, lat1, lon1, lat2, lon2, out ps12, out pazi1, out pazi2);
        } 

        public static double Get_scale_factors_and_convergence (
            string xml,
            string wgs_epoch,
            double x, double y, double z,          
            out double pCombinedGroundFactor, out double pElevationFactor, out double pGridScaleFactor, out double pConvergence)
        {
            pCombinedGroundFactor = 0;
            pElevationFactor = 0;
            pGridScaleFactor = 0;
            pConvergence = 0;


            IntPtr gridTrans = CSTransCoGo.GridTransCreate(xml, "", wgs_epoch);
            // The point is created inside gridTrans, so the grid must exist before it; both
            // handles then go to GetScaleAndConvergence.
            IntPtr point = CSTransCoGo.PointCreate(gridTrans, x, y, z, "");


            return CSTransCoGo.GetScaleAndConvergence(gridTrans, point, out pCombinedGroundFactor, out pElevationFactor, out pGridScaleFactor, out pConvergence, "");
        } 

    }
}

/*
 * Finds a coordinate system for a geographic position. It first checks the favourites selection
 * and a per-process cache, and then searches a SQLite database of polygons. GetCoord projects
 * latitude and longitude to Mercator metres with BLH2NEU and asks an R-tree table for shapes whose
 * bounding box contains the point. It then runs an even–odd crossing test over each shape's edges
 * with LineCheck. For the matching shape it reads the coordinate-system IDs, gets a transformation
 * string through CoordSysBasic.GetTransList, and caches it by latitude and longitude in
 * ExistCSByCoord. GetNad832011UTMd chooses a UTM zone from longitude alone and uses the same
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using CSTransform;
using ReportsDLL;

namespace CoordSysByCoords
{
    class CoordSysByCoord
    {
        /// <summary>
        /// One cache entry: X holds the input latitude and Y the input longitude, both in degrees,
        /// and Datum holds the transformation string found for them.
        /// </summary>
        private struct CoordSysByCoordRow
        {
            public double X;
            public double Y;
            public string Datum;
        }

        /// <summary>
        /// Shared by all calls. Entries are only ever added, and a position's first stored entry is
        /// the one every later lookup returns.
        /// </summary>
        static List<CoordSysByCoordRow> ExistCSByCoord = new List<CoordSysByCoordRow>();

        private static double WGSa = 6378137.0;
        /// <summary>
        /// WGSf holds the inverse flattening, so WGSb = WGSa - WGSa/WGSf is the semi-minor axis,
        /// about 6356752.314 m.
        /// </summary>
        private static double WGSf = 298.257223563;
        private static double WGSb = WGSa - (WGSa / WGSf);
        private static double e1sqr = (WGSa * WGSa - WGSb * WGSb) / (WGSa * WGSa);   //1-WGSb*WGSb/WGSa/WGSa
        private static double e2sqr = (WGSa * WGSa - WGSb * WGSb) / (WGSb * WGSb);   //WGSa*WGSa/WGSb/WGSb-1

        /// <summary>
        /// Ends with a backslash so that a bare database file name can be appended directly.
        /// </summary>
        private static String FileDBPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DRAVIRIX GNSS\\Reports\\";
        static void XYZ2BLH(double X, double Y, double Z, ref double Lat, ref double Lon, ref double Height)
        {

            if (Double.IsNaN(X) && Double.IsNaN(Y) && Double.IsNaN(Z))
            {
                Lat = Double.NaN;
                Lon = Double.NaN;
                Height = Double.NaN;
                return;
            }

            double sqt_xy = Math.Sqrt(X * X + Y * Y);

            if (sqt_xy < 0.000000000001)
            {// it means than the point is N or S pole!!!
                Height = 0.0;
                if (Z == 0.0)
                {//error
                    Lat = 0.0;
                }
                else
                    if (Z > 0.0)
                {
                    Lat = 90.0; //north pole
                    Height = Z - WGSb;
                }
                else
                {
                    Lat = -90.0; // south pole
                    Height = Z + WGSb;
                }

                Lon = 0.0;//any longitude could be 
                return;
            }

            double u = Math.Atan2(Z * WGSa, sqt_xy * WGSb);
            double sin_u = Math.Sin(u);
            double cos_u = Math.Cos(u);

            Lat = Math.Atan2(e2sqr * WGSb * Math.Pow(sin_u, 3) + Z, sqt_xy - e1sqr * WGSa * Math.Pow(cos_u, 3));//latitude is in [-pi/2, pi/2]

            if (X == 0.0 && Y < 0.0)
            {
                Lon = -Math.PI / 2.0;
            }
            else
                if (X == 0.0 && Y >= 0.0)
            {
                Lon = Math.PI / 2.0;
            }
            else
            {
                Lon = Math.Atan2(Y, X);
            }


            double n = WGSa / Math.Sqrt(1 - e1sqr * Math.Pow(Math.Sin(Lat), 2));
            Height = sqt_xy / Math.Cos(Lat) - n;
            Lon = Lon * 180.0 / Math.PI;
            Lat = Lat * 180.0 / Math.PI;
            if (Lat > 90.0)
            {
                Lat = 90.0;// lat can not be higher 90
                return;
            }
            else
                if (Lat < -90.0)
            {
                Lat = -90.0; ;// lat can not be lower -90
            }
        }
        /// <summary>
        /// Ellipsoidal Mercator projection with scale 1. Eastings are WGSa*lon, and northings are
        /// WGSa/2 * ln((1+sinφ)/(1-sinφ) * ((1-e·sinφ)/(1+e·sinφ))^e). For example, Lon=10 degrees
        /// gives E = 6378137*0.174533, about 1113194.9 m.
        /// </summary>
        private static void BLH2NEU(double Lat, double Lon, double Height,
ref double N, ref double E, ref double U)
        {

            // The NaN result is produced only when all three inputs are NaN, and GetCoord checks
            // only N for it.
            if (Double.IsNaN(Lat) && Double.IsNaN(Lon) && Double.IsNaN(Height))
            {
                N = Double.NaN;
                E = Double.NaN;
                U = Double.NaN;
                return;
            }
            Lat = Lat * Math.PI / 180;
            Lon = Lon * Math.PI / 180;
            U = Height;
            // First eccentricity from the flattening: e² = f(2-f), where f = 1/WGSf.
            double e = Math.Sqrt(1.0 / WGSf * (2.0 - 1.0 / WGSf));
            double sin_L = 0.0;
            double CR = 1.0;
            E = WGSa * CR * Lon;
            sin_L = Math.Sin(Lat);
            double L;
            L = Math.Log((1.0 + sin_L) / (1.0 - sin_L) *
                 Math.Pow((1 - e * sin_L) / (1.0 + e * sin_L), e));

            N = WGSa * CR * L / 2.0;

        }

        /// <summary>
        /// One step of the even–odd ray test, using half-open ranges so that a vertex lying exactly
        /// at cY is counted once.
        /// </summary>
        private static void LineCheck(ref bool bFind, double X1, double Y1, double X2, double Y2,
                            double cX, double cY)
        {
            bool F1 = cY > Y1;
            bool F2 = cY <= Y2;

            // This holds only when cY lies in (Y1, Y2] or (Y2, Y1], so horizontal edges never
            // reach the division below.
            if (F1 && F2 || (!F2 && !F1))
            {
                // bFind is toggled when the point lies left of the edge at height cY, so after
                // every edge of a shape has been tested, an odd number of crossings leaves bFind
                // true.
                if (cX - X1 < (cY - Y1) * (X2 - X1) / (Y2 - Y1))
                {
                    bFind = !bFind;
                }
            }
        }

        public static CoordSys GetCoord(double Lat, double Lon, double Alt,String AFileDB= "CORS.csbdb")
        {
            // A favourites selection takes priority over the cache and the database, and is
            // returned under an empty display name.
            String res = CoordSysList.FavoritesValueSelected;
            if (res=="")
                res = FindExistCSByCoord(Lat, Lon, Alt);
            if (res != "")
                return CoordSysList.GetOrAddCoordSys(res, "");

            String FileDB = FileDBPath + AFileDB;

            // A database file in the user's application-data folder is used first; otherwise the
            // template copy is used.
            if (!File.Exists(FileDB))
            {
                FileDB = JReports.GetTemplateReportFileName(AFileDB);
            }

            double X = 0, Y = 0, U = 0;
            BLH2NEU(Lat, Lon, Alt, ref X, ref Y, ref U);

            if (Double.IsNaN(X))
            {
                return null;
            }
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            String sX,sY;
            sX = X.ToString(nfi);
            sY = Y.ToString(nfi);

            // Coordinates are written into the SQL with a "." separator. Ordering by Id and Ord
            // delivers each polygon's vertices consecutively and in ring order.
            String sql = "SELECT * " +
                         " FROM MyCounters" +
                         " WHERE Id in " +
                              "(SELECT Id " +
                               "FROM MyRTreeTable " +
                               $"WHERE ({sX} BETWEEN minX and maxX) AND ({sY} BETWEEN minY and maxY) " +
                               ")" +
                        " ORDER BY Id,Ord";

            SqliteDataBaseConnection conn = new SqliteDataBaseConnection(FileDB);
            DbDataReader dr=conn.CreateSqliteDataBaseCommand(sql).GetDataReader();

            double X1 = 0, X2 = 0, X3 = 0, Y1 = 0, Y2 = 0, Y3 = 0;
            int id;
            int lastid = -1;
            bool bFind = false,bFind2=false;


            // A change of Id closes the previous ring with an edge from its last vertex back to
            // its first. The loop stops if that ring holds the point, so lastid then still names
            // the matching polygon.
            foreach (DbDataRecord item in dr)
            {
                id = Convert.ToInt32(item["Id"].ToString());
                if (lastid != id)
                {
                    // A ring that ends outside the polygon leaves bFind false, so the next polygon
                    // starts its count from false.
                    if (lastid!= -1)
                    {
                        LineCheck(ref bFind, X3, Y3, X1, Y1, X, Y);
                        if (bFind)
                        {
                            bFind2 = true;
                            break;
                        }
                    }

                    lastid = id;
            
                    X1 = Convert.ToDouble(item["X"].ToString()); 
                    Y1 = Convert.ToDouble(item["Y"].ToString());

                    X3 = X1; Y3 = Y1;
                }
                else
                {
                    X2 = Convert.ToDouble(item["X"].ToString());
                    Y2 = Convert.ToDouble(item["Y"].ToString());
                    LineCheck(ref bFind, X3, Y3, X2, Y2, X, Y);
                    X3 = X2; Y3 = Y2;

                }
            }

            // Closes the final ring when the loop did not stop early. With no rows all points stay
            // at 0, and the range test in LineCheck rejects that edge.
            if (!bFind2)
                LineCheck(ref bFind, X3, Y3, X1, Y1, X, Y);

            if (!bFind)
            {
                conn.Close();
                return null;
            }

            // Reads the coordinate-system IDs that are linked through the FIPS zone to the polygon
            // found.
            String sql2 =
                "SELECT I.*" +
                " FROM (MyObjectsData AS D INNER JOIN CSIDS AS I ON D.FIPSZONE = I.FIPS) INNER JOIN MyObjects AS O ON D.Id = O.Id" +
                " WHERE O.CId = " + lastid.ToString();

            CoordSys cs = null;

            foreach (DbDataRecord item in conn.CreateSqliteDataBaseCommand(sql2).GetDataReader())
            {
                res = CoordSysBasic.GetTransList(item["CSID"].ToString(),item["CSZN"].ToString(),
                                      item["VCSID"].ToString(),item["VCSZN"].ToString(),
                                      item["GID"].ToString());
                // An empty transformation string, for example when the database file is missing,
                // stops the search and the method returns null.
                if (res == "")
                    break;
                cs = CoordSysList.GetOrAddCoordSys(res, item["Name"].ToString());

                if (cs != null)
                {
                    // The cache is keyed by the input latitude and longitude rather than the
                    // projected values, and altitude is ignored.
                    CoordSysByCoordRow row;
                    row.X = Lat;
                    row.Y = Lon;
                    row.Datum = res;
                    ExistCSByCoord.Add(row);
                    break;
                }
            }
            conn.Close();
            return cs;
        }

        public static CoordSys GetNad832011UTMd(double Lon)
        {
            if (Double.IsNaN(Lon))
                return null;
            // The cache lookup uses latitude 0, so it matches only entries stored for that
            // longitude at latitude 0. Results chosen here are not added to the cache.
            String res = FindExistCSByCoord(0, Lon, 0);
            if (res != "")
                return CoordSysList.GetOrAddCoordSys(res, "");

            // Zone = trunc((Lon+180)/6)+1; for example Lon=-81 gives 99/6=16.5, then 16, then zone
            // 17.
            return CoordSysBasic.GetNad832011UTMCoordSys(Convert.ToInt32(Math.Truncate((Lon + 180) / 6)) + 1);

        }

        private static String FindExistCSByCoord(double Lat, double Lon, double Alt)
        {
            foreach (CoordSysByCoordRow row in ExistCSByCoord)
            {
                // Scans the cache in insertion order and returns the first entry whose latitude
                // and longitude are both within 1e-10 degrees of the query.
                if (Math.Abs(row.X-Lat)<0.0000000001 && Math.Abs(row.Y- Lon) < 0.0000000001)
                {
                    return row.Datum;
                }
            }
            return "";
        }

    }
}

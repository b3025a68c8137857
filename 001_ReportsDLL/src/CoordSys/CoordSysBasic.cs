/*
 * Builds coordinate system objects from embedded resource definitions and looks up transformation
 * strings in a coordinate-system database file through a lazily created factory.
 * GetNad832011UTMCoordSys and GetBaseCoordSysFromResource pass a definition string and a display
 * name to CoordSysList.GetOrAddCoordSys. GetBaseCoordSys loads three WGS84 definitions directly
 * and frees any that fail to load. GetTransList and FreeTranFactory share the static TransFactory:
 * the first successful lookup creates it, later lookups reuse it, and after FreeTranFactory the
 * next lookup opens a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CoordSysByCoords;
using ReportsDLL;

namespace CSTransform
{
    class CoordSysBasic
    {
        /// <summary>
        /// Stays null until GetTransList finds the database file, and is set back to null by
        /// FreeTranFactory.
        /// </summary>
        private static CSTransFactoryCommon TransFactory = null;

        public static CoordSys GetNad832011UTMCoordSys(int ZN)
        {
            CoordSys cs = new CoordSys();

            // Central meridian in radians for zone ZN, from ZN*6-3-180 degrees; for example ZN=17
            // gives -81 degrees, about -1.4137 rad.
            double LonD = ((ZN) * 6 - 3 - 180) * Math.PI / 180;

            // A fixed "." separator keeps the longitude text the same in every culture, because it
            // is written into the definition string.
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            // The resource is a format string: {0} receives the zone number and {1} the central
            // meridian in radians.
            return CoordSysList.GetOrAddCoordSys(String.Format(global::ReportsDLL.Properties.Resources.NAD83_2011_UTM, ZN.ToString(), LonD.ToString(nfi)), "UTM (Zone " + ZN.ToString() + ")");
        }

        public static List<CoordSys> GetBaseCoordSys()
        {
            List<CoordSys> res = new List<CoordSys>();

            //Geodetic 
            CoordSys cs = new CoordSys();
            // GetCoorSys returns false when the definition cannot be loaded, and the object is
            // then freed rather than returned.
            if (cs.GetCoorSys("WGS84",
                ReportsDLL.Properties.Resources.WGS84BLH))
                res.Add(cs);
            else
                cs.Free();

            //Geocentric
            CoordSys cs1 = new CoordSys();
            if (cs1.GetCoorSys("WGS84", 
                ReportsDLL.Properties.Resources.WGS84ECEF))
                res.Add(cs1);
            else
                cs1.Free();

            //Cartesian 
            CoordSys cs2 = new CoordSys();
            if (cs2.GetCoorSys("WGS84", 
                ReportsDLL.Properties.Resources.WGS84GRID))
                res.Add(cs2);
            else
                cs2.Free();

            return res;
        }

        public static CoordSys GetBaseCoordSysFromResource(String AResName)
        {
            String cs_name = "";
            String Rs = "";
            // Each known resource name selects both a display name and a definition string; an
            // unmatched name reaches GetOrAddCoordSys with both strings still empty.
            if (AResName == "WGS84BLH")
            {
                cs_name = "WGS84(BLH)";
                Rs = ReportsDLL.Properties.Resources.WGS84BLH;
            }
            else if (AResName == "WGS84ECEF")
            {
                cs_name = "WGS84(ECEF)";
                Rs = ReportsDLL.Properties.Resources.WGS84ECEF;
            }
            else if (AResName == "WGS84GRID")
            {
                cs_name = "WGS84(GRID)";
                Rs = ReportsDLL.Properties.Resources.WGS84GRID;
            }
            else if (AResName == "ITRF2014ECEF")
            {
                cs_name = "ITRF2014";
                Rs = ReportsDLL.Properties.Resources.ITRF2014ECEF;
            }
            else if (AResName == "ITRF2014BLH")
            {
                cs_name = "WGS84(ITRF2014)";
                Rs = ReportsDLL.Properties.Resources.ITRF2014BLH;
            }
            else if (AResName == "NAD83_2011_ECEF")
            {
                cs_name = "NAD83_2011(ECEF)";
                Rs = ReportsDLL.Properties.Resources.NAD83_2011_ECEF;
            }
            else if (AResName == "NAD83_2011_GEO")
            {
                cs_name = "NAD83_2011(BLH)";
                Rs = ReportsDLL.Properties.Resources.NAD83_2011_GEO;
            }
            return CoordSysList.GetOrAddCoordSys(Rs, cs_name);
        }

        /// <summary>
        /// AEpoch is set on the shared factory before every lookup, so the factory keeps the epoch
        /// of the most recent call, 2010 by default.
        /// </summary>
        public static String GetTransList(String AID, String AZN, String AVID, String AVZN, String AG, double AEpoch=2010)
        {
            String ACoordinateSystemDBFileName = FilePathUtility.GetCoordinateSystemDBFullFileName();

            // With no database file the method returns "" and creates no factory;
            // CoordSysByCoord.GetCoord stops its search when it receives "".
            if (!File.Exists(ACoordinateSystemDBFileName))
            {
                return "";
            }

            if (TransFactory == null)
            {
                TransFactory = new CSTransFactoryCommon(ACoordinateSystemDBFileName);
            }
            if (TransFactory != null)
            {
                TransFactory.SetTransformationEpoch(AEpoch);
                // The source system is always "CSG_WGS_84". The target is given by the horizontal
                // ID and zone, the vertical ID and zone, and AG, with results requested in
                // "en-US".
                return TransFactory.fetchTransList("CSG_WGS_84", "", "", "", "", AID, AZN, AVID, AVZN, AG, "en-US");
            }
            return "";
        }

        public static void FreeTranFactory()
        {
            if (TransFactory != null)
            {
                TransFactory.Free();
                TransFactory = null;
            }
        }
    }
}

/*
 * Runs library code through Host.Run, which executes each lambda in a new AppDomain based at the
 * output folder, so static state starts fresh every time. The lambdas take their inputs from
 * Host.Args rather than capturing locals and hand back one value with Host.Result. That value is
 * an array of numbers, strings or objects that can cross the domain boundary.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Stimulsoft.Report.Dictionary;
using Xunit;

namespace ReportsDLL.Tests
{
    // ReportsDLL's own classes over the native CSTransLib and cogo stand-ins, the report functions as registered, the
    // CORS look-up, and reports run one after another in one process, each run in a fresh AppDomain (Host.Run).
    public class InProcessTests
    {
        [Fact]
        public void CSTrans_ForwardFactoryGeodesicAndScaleFactors_MatchProj()
        {
            double[] r = (double[])Host.Run(() =>
            {
                // The native library is loaded before any transform is built and freed last, after
                // the system made from it is freed.
                if (!CSTransCommonFunc.CSTransLoad())
                    throw new InvalidOperationException("CSTransLoad");
                CSTransBaseCommon utm = new CSTransBaseCommon("+proj=utm +zone=13 +datum=WGS84 +units=m +type=crs");
                utm.forward(40, -105, 1600, out double n, out double e, out double h);
                // An unknown projection gives an object whose IsCreated is false, expected as 0
                // below.
                bool refused = new CSTransBaseCommon("+proj=nosuch +type=crs").IsCreated();
                string datum = CSTransform.CoordSysBasic.GetTransList("CSG_NAD_83_2011", "Colorado North", "", "", "");
                string none = CSTransform.CoordSysBasic.GetTransList("CSG_NAD_83_2011", "Nowhere", "", "", "");
                COGOFactoryCommon.geod_inverse(6378137, 1 / 298.257223563, 40, -105, 0, 40.5, -104.5, 0, out double s12, out double azi1, out double azi2);
                double ok = COGOFactoryCommon.Get_scale_factors_and_convergence(datum, "2010", 40.585, -105.084, 0, out double comb, out double elev, out double grid, out double conv);
                utm.Free();
                CSTransCommonFunc.CSTransFree();
                Host.Result(new[] { n, e, h, refused ? 1 : 0, datum.Contains("+proj=lcc") ? 1 : 0, none.Length, s12, azi1, azi2, ok, grid, conv, elev });
            });

            // cs2cs: 500000.0000 4427757.2187; geod -I +ellps=WGS84: 37.29910537 -142.37782835 69943.685; proj -S/-V: 0.99997383, 0.26879152
            double[] expected = { 4427757.2187, 500000.0, 1600, 0, 1, 0, 69943.685, 37.29910537, 37.62217165, 1, 0.99997383, 0.26879152, 1 };
            // Flags and counts must match exactly. azi2 is expected as geod's back azimuth
            // −142.37782835 plus 180 = 37.62217165. The other tolerances cover the rounding of the
            // reference figures.
            double[] within = { 1e-4, 1e-4, 1e-4, 0, 0, 0, 1e-3, 1e-8, 1e-8, 0, 1e-8, 1e-8, 0 };
            for (int i = 0; i < expected.Length; i++)
                Assert.True(Math.Abs(expected[i] - r[i]) <= within[i], "value " + i + ": " + r[i] + ", expected " + expected[i]);
        }

        [Fact]
        public void Localization_ruRU_ThenTheDefaultNamesForTheNextReport()
        {
            string ru = Host.TempFile(".txt"), en = Host.TempFile(".txt");
            // Both exports run in one domain, so the en-US run shows whether names chosen for
            // ru-RU carry over to the next report.
            Host.Run(() =>
            {
                IJReports reports = new JReports();
                reports.TestExport(Host.Dir + "Test.mrt", Host.Dir + "Test.json", "", 2, "ru-RU", (string)Host.Args[0]);
                reports.TestExport(Host.Dir + "Test.mrt", Host.Dir + "Test.json", "", 2, "en-US", (string)Host.Args[1]);
            }, ru, en);

            string[] lines = File.ReadAllLines(ru);
            // In ru-RU the metre's short name is м and dates take the day.month.year 24-hour form.
            Assert.Equal("Units: м, angle type 2, rounds 4/5, project epoch 0", lines[3]);
            Assert.Equal("Time:  UTC,  Дата и время, format G", lines[4]);
            Assert.Contains("Point: BASE 31.12.2016 23:59:50 Latitude N 40° 00' 00.00000\" Longitude W 105° 00' 00.00000\" Height (м) 1600.0000", lines);
            lines = File.ReadAllLines(en);
            Assert.Equal("Units: m, angle type 2, rounds 4/5, project epoch 0", lines[3]);
            Assert.Equal("Time:  UTC,  Date and time, format G", lines[4]);
        }

        [Fact]
        public void ReportFunctions_EachRegisteredAsOneOfItsMethodsTakesIt()
        {
            string[] unbound = (string[])Host.Run(() =>
            {
                ReportAdds.AddDefaultFunc();
                IEnumerable functions = (IEnumerable)typeof(StiFunctions).GetField("Functions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // After AddDefaultFunc, the private static Functions list is read. The test keeps
                // the name of each entry whose TypeOfFunction has no public method with that name
                // and exactly those parameter types, or whose ParamTypes and ParamNames differ in
                // count, so a failure lists them.
                Host.Result(functions.Cast<object>().Where(F => Field<Type>(F, "TypeOfFunction").GetMethod(Field<string>(F, "Name"), Field<Type[]>(F, "ParamTypes")) == null ||
                    Field<Type[]>(F, "ParamTypes").Length != Field<string[]>(F, "ParamNames").Length).Select(F => Field<string>(F, "Name")).ToArray());
            });

            Assert.Empty(unbound);
        }

        [Fact]
        public void CoordSysByCoord_OutsideEveryCorsZone_NoneAndTheDatabaseClosed()
        {
            object[] r = (object[])Host.Run(() =>
            {
                // Salt Lake City: outside the zones of CORS.csbdb
                CSTransform.CoordSys cs = CoordSysByCoords.CoordSysByCoord.GetCoord(40.76, -111.89, 1300);
                // SQLite opens minus closes, counted in a fresh domain, show the database is
                // closed even when no zone matches; the count is a long, hence 0L.
                Host.Result(new object[] { cs == null, System.Data.SQLite.SQLiteConnection.OpenCount - System.Data.SQLite.SQLiteConnection.CloseCount });
            });

            Assert.Equal(new object[] { true, 0L }, r);
        }

        static T Field<T>(object AObject, string AName) => (T)AObject.GetType().GetField(AName).GetValue(AObject);
    }
}

/*
 * Each test writes a one-off template whose expressions call report functions, renders it with
 * Host.Render over a JSON from Data, and compares from lines[1] on. The quoted PROJ strings and
 * the Point and Cov argument lists are spliced in by interpolation, where doubled braces stay
 * literal braces. Settings writes a settings file with fixed language and time zone plus the
 * members given.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ReportsDLL.Tests
{
    // ReportFunc's functions and the report variables, called as a template calls them (/JR over Data/single.json:
    // 40 N, 105 W, 1600 m; the covariance XX .0004, YY .0009, ZZ .0016, XY .0001, XZ .0002, YZ .0003 in ECEF).
    public class ReportFuncTests
    {
        /// <summary>
        /// The escaped quotes make each system a string literal inside the template expression.
        /// </summary>
        const string Utm13 = "\"+proj=utm +zone=13 +datum=WGS84 +units=m +type=crs\"";
        const string Ecef = "\"+proj=geocent +datum=WGS84 +units=m +type=crs\"";
        const string Geo = "\"+proj=longlat +datum=WGS84 +type=crs\"";
        const string Point = "Solutions.Lat, Solutions.Lon, Solutions.Height";
        const string Cov = "Solutions.Lat, Solutions.Lon, Solutions.XX, Solutions.YY, Solutions.ZZ, Solutions.XY, Solutions.XZ, Solutions.YZ";

        static string Settings(string AJson)
        {
            string file = Host.TempFile(".json");
            // AJson follows a comma inside the object, so it must be whole "name": value members.
            File.WriteAllText(file, "{ \"Lang\": \"en-US\", \"TimeZone\": \"UTC\", \"SubReport\": \"\", \"SubReportJSON\": \"\", " + AJson + " }");
            return file;
        }

        [Fact]
        public void CoordinateConversion_MatchesCs2cs_PlainByEpochAndAsDouble()
        {
            // With "8" the metre values of the cs2cs comment come out to four decimals, northing
            // first. With "4" they are divided by 0.3048, so X −1266643.1360 becomes −4155653.33
            // at rounding 2 and Y −4727176.5388 becomes −15509109.3792. The _D form returns Z
            // unrounded.
            string[] lines = Host.Render(
                $"{{CoordConverterX({Utm13}, {Point}, \"8\")}} {{CoordConverterY({Utm13}, {Point}, \"8\")}} {{CoordConverterZ({Utm13}, {Point}, \"8\")}}\n" +
                $"{{CoordConverterX_T({Ecef}, {Point}, 2020.5, 2020.5, \"4\", \"-1\", \"2\", \"-1\")}} {{CoordConverterY_T({Ecef}, {Point}, 2020.5, 2020.5, \"4\")}}\n" +
                $"{{CoordConverterZ_T_D({Ecef}, {Point}, 2020.5, 2020.5)}}", "single.json");

            // cs2cs EPSG:4979 +to <datum>: 500000.0000 4427757.2187 1600 / -1266643.1360 -4727176.5388 4079014.0324 (m)
            Assert.Equal(new[] { "4427757.2187 500000.0000 1600.0000", "-4155653.33 -15509109.3792", "4079014.03237587" }, lines.Skip(1));
        }

        [Fact]
        public void Formatting_ByUnitAndAngleType()
        {
            // Angle type 0 gives N 40.513°, 1 gives minutes (0.5125 × 60 = 30.750'), 2 gives
            // seconds (0.25 × 60 = 15' 00.0"), and 3 gives radians (45° = 0.7854). Unit "4" turns
            // 1600 m into 5249.34 and unit "2" turns 1000 m into 1.000.
            string[] lines = Host.Render(
                $"{{GetStringValueByType_X({Geo}, 40.5125, \"8\", \"0\", \"3\")}}|{{GetStringValueByType_X({Geo}, 40.5125, \"8\", \"1\", \"3\")}}|" +
                $"{{GetStringValueByType_Y({Geo}, -105.25, \"8\", \"2\", \"1\")}}|{{GetStringValueByType_X({Geo}, 45.0, \"8\", \"3\", \"4\")}}|" +
                $"{{GetStringValueByType_Z({Geo}, 1600.0, \"4\", \"0\", \"2\")}}|{{GetStringValueByType_X({Utm13}, 1000.0, \"2\", \"0\", \"3\")}}", "single.json");

            Assert.Equal("N 40.513°|N 40° 30.750'|W 105° 15' 00.0\"|00.7854|5249.34|1.000", lines[1]);
        }

        [Fact]
        public void Covariance_TurnedToTheLocalFrameExceptForEcef()
        {
            string[] lines = Host.Render(
                $"{{GetSigmaX({Geo}, {Cov}, \"8\")}} {{GetSigmaY({Geo}, {Cov}, \"8\")}} {{GetSigmaZ({Geo}, {Cov}, \"8\")}} " +
                $"{{GetCorXY({Utm13}, {Cov})}} {{GetCorXZ({Geo}, {Cov})}} {{GetCorYZ({Geo}, {Cov}, \"3\")}}\n" +
                $"{{GetSigmaX({Ecef}, {Cov}, \"8\")}} {{GetSigmaY({Ecef}, {Cov}, \"6\")}} {{GetSigmaZ({Ecef}, {Cov}, \"8\", \"2\")}} {{GetCorXY({Ecef}, {Cov})}}\n" +
                $"{{GetVectorX({Ecef}, Solutions.Lat, Solutions.Lon, 100.0, 200.0, 300.0, \"8\")}} {{GetVectorZ({Geo}, Solutions.Lat, Solutions.Lon, 100.0, 200.0, 300.0, \"8\")}}", "single.json");

            // R C Rᵀ with R the ECEF to north, east, up turn at 40 N, 105 W
            Assert.Equal("0.0407 0.0196 0.0294 0.0801 0.2321 0.180", lines[1]);
            // ECEF values are not turned: sqrt(0.0004) = 0.0200, sqrt(0.0009) = 0.03 shown as
            // 30.0000 with "6", and sqrt(0.0016) = 0.04 at 2 places. The correlation is 0.0001 /
            // (0.02 × 0.03) = 0.1667.
            Assert.Equal("0.0200 30.0000 0.04 0.1667", lines[2]);
            // The ECEF vector keeps X = 100. The geographic Z is the up part, 0.7660 × (−0.2588 ×
            // 100 − 0.9659 × 200) + 0.6428 × 300 = 25.0212.
            Assert.Equal("100.0000 25.0212", lines[3]);
        }

        [Fact]
        public void ScaleFactorsAndConvergence_MatchProj()
        {
            string datum = "\"+proj=lcc +lat_0=39.3333333333333 +lon_0=-105.5 +lat_1=40.7833333333333 +lat_2=39.7166666666667 +x_0=914401.8289 +y_0=304800.6096 +ellps=GRS80 +units=m +type=crs\"";
            string args = datum + ", 40.585, -105.084, 0.0, 2010.0, 2010.0";
            // At height 0 the elevation factor is 1.0000, so the combined factor equals the grid
            // factor; with "3" the convergence is written in degrees, minutes and seconds to three
            // places.
            string[] lines = Host.Render(
                $"{{GetGridScaleFactor({args}, \"8\")}} {{GetConvergence({args}, \"3\")}} {{GetElevationFactor({args}, \"4\")}} {{GetCombinedGroundFactor({args}, \"8\")}}", "single.json");

            // proj -S / -V: scale 0.99997383, convergence 0d16'7.649"
            Assert.Equal("0.99997383 0° 16' 07.649\" 1.0000 0.99997383", lines[1]);
        }

        [Fact]
        public void CoordSysVariable_FollowsTheSettings()
        {
            // GetVarKeyName gives the system's name after a space. An empty RENRAVEL keeps
            // geographic WGS84, and a ^-separated RENRAVEL sets the PROJ string and name from its
            // first two fields. A .jcs file in place of settings gives its first system.
            const string Templ = "{GetVarKeyName(this, \"CoordSys\", CoordSys)}|{CoordSys}";

            Assert.Equal(" WGS84|+proj=longlat +datum=WGS84 +type=crs", Host.Render(Templ, "single.json", Settings("\"RENRAVEL\": \"\""))[1]);
            Assert.Equal(" UTM 13N|+proj=utm +zone=13 +datum=WGS84 +units=m +type=crs",
                Host.Render(Templ, "single.json", Settings("\"RENRAVEL\": \"+proj=utm +zone=13 +datum=WGS84 +units=m +type=crs^UTM 13N^2010.0\""))[1]);
            Assert.Equal(" UTM 12N|+proj=utm +zone=12 +datum=WGS84 +units=m +type=crs", Host.Render(Templ, "single.json", Host.Data + "systems.jcs")[1]);
        }

        [Fact]
        public void DateTimeConverter_TypesAcrossALeapSecond_AndEachView()
        {
            // tokyo.json is passed as the settings file, setting the local zone the type "2" view
            // shows.
            string[] lines = Host.Render(
                "{DateTimeConverter(Times.Before, \"0\", \"0\", \"\")}|{DateTimeConverter(Times.After, \"0\", \"0\", \"\")}|{DateTimeConverter(Times.After, \"1\", \"-1\", \"\")}|{DateTimeConverter(Times.After, \"2\", \"0\", \"\")}\n" +
                "{DateTimeConverter(Times.After, \"1\", \"1\", \"\")}|{DateTimeConverter(Times.After, \"0\", \"2\", \"\")}|{DateTimeConverter(Times.After, \"0\", \"3\", \"\")}|" +
                "{DateTimeConverter(Times.After, \"1\", \"4\", \"yyyy-MM-dd HH:mm:ss\")}|{DateTimeConverter(Times.After, \"1\", \"5\", \"\")}|{DateTimeConverter(Times.After, \"1\", \"6\", \"\")}|" +
                "{DateTimeConverter(Times.After, \"1\", \"7\", \"\")}|{TimeSpanConverter(Times.Span, \"0\", \"\")}", "time.json", Host.Data + "tokyo.json");

            // GPS - UTC: 17 s before 2017-01-01, 18 s after; Local: Asia/Tokyo (UTC+9)
            Assert.Equal("1/1/2017 12:00:16 AM|1/1/2017 12:00:28 AM|1/1/2017 12:00:10 AM|1/1/2017 9:00:10 AM", lines[1]);
            // GPS time 00:00:28 on Sunday 1 January 2017 is 28 s into GPS week 1930; less the 18 s
            // offset it is the 12:00:10 UTC of the type "1" views.
            Assert.Equal("1/1/2017 12:00:10.000 AM|1930 28|28|2017-01-01 00:00:10|Sunday|1|10|01:02:03", lines[2]);
        }
    }
}

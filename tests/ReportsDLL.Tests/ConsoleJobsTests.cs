/*
 * Runs JReportsConsole as a separate process through Host.Console, with the switches and file
 * arguments a user would type. It then reads back the text or HTML the console writes. Host.Render
 * covers the /JR form with a one-off template, and its lines begin with the trial notice, so a
 * template's first rendered line is lines[1]. Every run writes to a fresh name from Host.TempFile,
 * so no test reads another's output.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ReportsDLL.Tests
{
    // The console forms, run as JReportsConsole runs them, read back from the files they write.
    public class ConsoleJobsTests
    {
        /// <summary>
        /// Both lists are ';'-separated and taken in pairs, so the same Test.json is rendered
        /// twice, once into each output, and only the output's extension makes the text and HTML
        /// results differ.
        /// </summary>
        [Fact]
        public void JR_ExportsEachJsonToItsOutput_FormatByExtension()
        {
            string txt = Host.TempFile(".txt"), html = Host.TempFile(".html");
            Host.Console("/JR", Host.Dir + "Test.mrt", Host.Dir + "Test.json;" + Host.Dir + "Test.json", txt + ";" + html);

            string[] lines = File.ReadAllLines(txt);
            Assert.Contains("Trial", lines[0]);
            Assert.Contains("Point: BASE 12/31/2016 11:59:50 PM Latitude N 40° 00' 00.00000\" Longitude W 105° 00' 00.00000\" Height (m) 1600.0000", lines);
            string doc = File.ReadAllText(html);
            Assert.StartsWith("<!DOCTYPE html>", doc);
            Assert.Contains("ROVER 1/1/2017 12:00:10 AM", doc);
        }

        [Fact]
        public void JR_SettingsFile_SetsTheVariablesAndTheExportSettings()
        {
            string settings = Host.TempFile(".json");
            // With UnitType 4 and LengthRound 2 the height 1600 m becomes 1600 / 0.3048 = 5249.34
            // with short name f. With AngleType 0 and AngleRound 3 the latitude becomes N 40.000°.
            // The empty RENRAVEL leaves CoordSys geographic, so X is the latitude.
            File.WriteAllText(settings, "{ \"RENRAVEL\": \"\", \"Lang\": \"en-US\", \"TimeZone\": \"UTC\", \"SubReport\": \"\", \"SubReportJSON\": \"\"," +
                " \"ExportFormat\": 3, \"UnitType\": 4, \"AngleType\": 0, \"LengthRound\": 2, \"AngleRound\": 3 }");
            string[] lines = Host.Render("{Points.Name} {CoordConverterX(CoordSys, Points.Lat, Points.Lon, Points.Height, UnitType, AngleType, LengthRound, AngleRound)} " +
                "{CoordConverterZ(CoordSys, Points.Lat, Points.Lon, Points.Height, UnitType, AngleType, LengthRound, AngleRound)} {GetUnitTypeShortName(UnitType)}", "Test.json", settings);

            Assert.Equal("BASE N 40.000° 5249.34 f", lines[1]);
        }

        [Fact]
        public void JR_SubReport_RendersAfterTheReport()
        {
            string settings = Host.TempFile(".json");
            // Serialising TRReportDefaultVars writes the member names the console reads. SubReport
            // names another console switch and SubReportJSON its data; the sub-report's CSV lines
            // follow the main template's one line per point.
            File.WriteAllText(settings, Newtonsoft.Json.JsonConvert.SerializeObject(new ReportAdds.TRReportDefaultVars("") { SubReport = "/JRSiteCSV", SubReportJSON = Host.Data + "sites.json" }));
            string[] lines = Host.Render("Main {Points.Name}", "Test.json", settings);

            Assert.Equal(new[] { "Main BASE", "Main ROVER" }, lines.Skip(1).Take(2));
            Assert.Contains("SITE1,-1266643.1360427,-4727176.53876973,4079014.03237587", lines.Skip(3));
        }

        [Fact]
        public void JRDPOS_EachPointInTheSystemOfItsCorsZone()
        {
            string output = Host.TempFile(".txt");
            // FTCOLLINS lies in a CORS zone and is written in that zone's NAD83(2011) system,
            // while SALTLAKE lies in none and its line ends after the name and time.
            Host.Console("/JRDPOS", Host.Data + "points.json", output, "8", "1", "2", "5", "3");

            string[] lines = File.ReadAllLines(output);
            // cs2cs EPSG:4979 +to EPSG:6429: 949619.6214 443859.1276 1500
            Assert.Contains("FTCOLLINS  6/1/2020 12:00:00 PM  NAD83(2011) / Colorado North  Northing (m) 443859.128  Easting (m) 949619.621  Height (m) 1500.000", lines);
            Assert.Equal("SALTLAKE  6/1/2020 12:00:01 PM", lines.Single(l => l.StartsWith("SALTLAKE")).Trim());
        }

        [Fact]
        public void JRDPOS_JcsFile_AllPointsInItsFirstSystem()
        {
            string output = Host.TempFile(".txt");
            // Given a .jcs file in place of the numbers, the points are written in the file's
            // first system, here UTM 12N, whichever zone they lie in.
            Host.Console("/JRDPOS", Host.Data + "points.json", output, Host.Data + "systems.jcs");

            string[] lines = File.ReadAllLines(output);
            // cs2cs EPSG:4979 +to +proj=utm +zone=12 +datum=WGS84: 424878.3385 4512496.2869
            Assert.Contains("SALTLAKE  6/1/2020 12:00:01 PM  UTM 12N  Northing (m) 4512496.2869  Easting (m) 424878.3385  Height (m) 1300.0000", lines);
        }

        [Theory]
        [InlineData("/JRNavigation", "navigation.json", "G01  6/1/2020 12:00:00 PM  N 40° 30' 00.00000\"  W 105° 15' 00.00000\"  1600.0000 m")]
        [InlineData("/JRNet", "net.json", "A  B  1400.7055  37° 33' 27.69593\" 217° 33' 50.83870\"  2° 02' 15.21618\" - 2° 03' 00.56379\"  370.6269 44.8288 25.0212")]
        [InlineData("/JRSingleSolution", "single.json", "Sigma N (m) 0.0407 Sigma E (m) 0.0196 Sigma U (m) 0.0294")]
        [InlineData("/JRKinematicSolution", "kinematic.json", "K1  6/1/2020 12:00:00 PM  01:02:03  N 40° 00' 00.00000\" W 105° 00' 00.00000\" 1600.0000")]
        [InlineData("/JRSiteCSV", "sites.json", "SITE2,6378137,0,0")]
        [InlineData("/JRAdjustKinematic", "adjust.json", "grid 0.9996 elevation 0.9997 combined 0.9993 convergence - 0° 00' 00.00000\"")]
        [InlineData("/JREventsSolution", "events.json", "EV1  6/1/2020 12:00:00 PM  E 255 W -105  UTM (Zone 13): 4427757.2186 500000.0000")]
        [InlineData("/JRPPPCSV", "ppp.json", "P1,6/1/2020 12:00:00 PM,N 40° 00' 00.00000\",W 105° 00' 00.00000\",1600.0000")]
        public void NamedReport_RendersItsTemplateOverItsJson(string AKey, string AJson, string AExpected)
        {
            // Each switch brings its own template, so only data and output are passed, and any one
            // output line containing the expected text passes.
            string output = Host.TempFile(".txt");
            Host.Console(AKey, Host.Data + AJson, output);

            Assert.Contains(File.ReadAllLines(output), l => l.Contains(AExpected));
        }

        [Fact]
        public void TestExport_Reptype2_WritesText()
        {
            string output = Host.TempFile(".txt");
            // Without a switch the arguments are template, JSON, an empty string, report type 2,
            // culture and output, in the order IJReports.TestExport takes them.
            Host.Console(Host.Dir + "Test.mrt", Host.Dir + "Test.json", "", "2", "en-US", output);

            Assert.Contains("Errors: ROVER Sigma N (m) 0.0166 Sigma E (m) 0.0100 Sigma U (m) 0.0150 Cor NE 0.0000", File.ReadAllLines(output));
        }

        [Fact]
        public void Errors_GoToTheLog()
        {
            string json = Host.TempFile(".json");
            File.Copy(Host.Data + "ppp.json", json);
            // Copying the JSON to a fresh name gives a fresh log, read beside it with the .log
            // extension.
            string log = Path.ChangeExtension(json, ".log");

            Host.Console("/JRPPPCSV", json + ";" + json, Host.TempFile(".txt"));
            Assert.Contains("JSONs list is epmty", File.ReadAllText(log));

            // A template that does not exist is logged as ExceptionOccurred together with its
            // name, in the same log as the run before.
            Host.Console("missing.mrt", json, "", "2", "en-US", Host.TempFile(".txt"));
            Assert.Contains("ExceptionOccurred", File.ReadAllText(log));
            Assert.Contains("missing.mrt", File.ReadAllText(log));
        }
    }
}

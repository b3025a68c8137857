using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportsDLL.Tests
{
    // Runs the console, or the library's code in an AppDomain whose base folder is the output folder written
    // as the console's own is ("…/", which the code joins names to), with fresh statics for each run.
    static class Host
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        public static readonly string Data = Dir + "Data" + Path.DirectorySeparatorChar;

        public static object Run(CrossAppDomainDelegate ABody, params object[] AArgs)
        {
            AppDomain domain = AppDomain.CreateDomain("JReports", null, new AppDomainSetup { ApplicationBase = Dir });
            try
            {
                domain.SetData("Args", AArgs);
                domain.DoCallBack(ABody);
                return domain.GetData("Result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public static object[] Args => (object[])AppDomain.CurrentDomain.GetData("Args");

        public static void Result(object AValue) => AppDomain.CurrentDomain.SetData("Result", AValue);

        // JReportsConsole run as a user runs it, with these arguments
        public static void Console(params string[] AArgs)
        {
            string args = string.Join(" ", Array.ConvertAll(AArgs, a => "\"" + a + "\""));
            using (Process p = Process.Start(new ProcessStartInfo("mono", "\"" + Dir + "JReportsConsole.exe\" " + args) { UseShellExecute = false }))
            {
                Assert.True(p.WaitForExit(120000), "JReportsConsole " + args + " did not end");
            }
        }

        public static string TempFile(string AExt)
        {
            return Path.Combine(Path.GetTempPath(), "jr" + Guid.NewGuid().ToString("N") + AExt);
        }

        // /JR with a template of the given lines over Data/AJson, and the lines of the text it writes
        public static string[] Render(string ATemplate, string AJson = "Test.json", params string[] ASettings)
        {
            string templ = TempFile(".mrt"), output = TempFile(".txt");
            File.WriteAllText(templ, ATemplate);
            string[] args = new string[4 + ASettings.Length];
            new[] { "/JR", templ, AJson == "Test.json" ? Dir + AJson : Data + AJson, output }.CopyTo(args, 0);
            ASettings.CopyTo(args, 4);
            Console(args);
            Assert.True(File.Exists(output), "no report written; log: " + File.ReadAllText(Path.ChangeExtension(templ, ".log")));
            return File.ReadAllLines(output);
        }
    }
}

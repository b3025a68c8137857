/*
 * Console entry point that hands its command-line arguments to the reports library's ConsoleMain.
 */
namespace JReportsConsole
{
    class Program
    {
        static void Main(string[] args)
        {
            ReportsDLL.IJReports iRep = new ReportsDLL.JReports();
            iRep.ConsoleMain(args);

        }
    }
}

/*
 * Declares two time enumerations, for the time scale and the display form, and the IJReports
 * interface of a console entry point and report calls that take file names and return an int.
 */
using RENRAVEL;
using ReportsDLL;

namespace TimeFunc
{
    public enum TETimeType
    {
        ttGPS = 0, ttUTC = 1, ttLocal = 2
    };
    public enum TETimeViewType
    {
        /// <summary>
        /// Only the first member has an explicit value; the rest number on, so tetvtDaySec is 7.
        /// </summary>
        tetvtDateTime = 0, tetvtDateTimeMsec, tetvtWeekSec, tetvtSec, tetvtByFormat, tetvtWeekDay, tetvtYearDay, tetvtDaySec
    }



}

namespace ReportsDLL
{
    public interface IJReports
    {
        void ConsoleMain(string[] args);

        int TestExport(string smrt, string sjson, string AJCS, int reptype, string lang, string ExpFN);
        int Report(string ATempl, string AJSONFNs, string AExpFNs, ReportAdds.TRReportDefaultVars ADV);

        int DPOSReport(string AJSONFNs, string AExpFNs, ReportAdds.TRReportDefaultVars ADV);
        int DPOSReportECS(string AJSONFNs, string AExpFNs, ReportAdds.TRReportDefaultVars ADV);
    }
}

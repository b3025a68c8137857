/*
 * Command-line and programmatic entry point to Stimulsoft report generation. A template is loaded,
 * JSON data files are registered as the JSONReport data source, default variables and functions
 * are added, and the result is designed, previewed or exported. ConsoleMain dispatches on its
 * first argument to the general /JR path, the DPOS paths or a named report type, and logs any
 * exception instead of rethrowing it. Report returns a status code: 0 done, 1 CSTrans not loaded,
 * 3 template missing, 4 JSON/export list mismatch. The static TxtExportSettings, once set by
 * DPOSReportECS, replaces the text export settings for later exports in the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Dialogs;

namespace ReportsDLL
{
    public class JReports : IJReports
    {
        /// <summary>
        /// Starts as exception.log in the base directory. ConsoleMain moves it next to the first
        /// name in args[1] when that file exists, and FilePathUtility also appends to it.
        /// </summary>
        public static string LogFileName = AppDomain.CurrentDomain.BaseDirectory + @"exception.log";

        /// <summary>
        /// Fills ADV from args starting at iBeg. If args[iBeg] names an existing file, the whole
        /// object is replaced by that file's JSON content and nothing else is read. Otherwise
        /// args[iBeg] becomes RENRAVEL, and up to five following integers set UnitType, TimeType,
        /// AngleType, AngleRound and LengthRound. A value that fails to parse sets its field to 0,
        /// because TryParse writes 0 on failure.
        /// </summary>
        void ReadDefVars (string[] args, int iBeg, ref ReportAdds.TRReportDefaultVars ADV)
        {
            if (args.Count() <= iBeg)
                return; 

            try
            {
                if (File.Exists (args[iBeg]))
                {
                    ADV = Newtonsoft.Json.JsonConvert.DeserializeObject<ReportAdds.TRReportDefaultVars>(File.ReadAllText(args[iBeg]));                    
                    return;
                } 
            } catch (Exception e)
            {
                // Read or deserialization errors are only logged, and the positional reading below
                // then runs on the same arguments.
                File.AppendAllText(LogFileName, "\n" + e.Message);
            }

            if ( args.Count () > iBeg)
                ADV.RENRAVEL = args[iBeg];

            if (args.Count() > iBeg + 1)
                Int32.TryParse(args[iBeg + 1], out ADV.UnitType); 

            if (args.Count() > iBeg + 2)
                Int32.TryParse(args[iBeg + 2], out ADV.TimeType); 
            
            if (args.Count() > iBeg + 3)
                Int32.TryParse(args[iBeg + 3], out ADV.AngleType); 

            if (args.Count() > iBeg + 4)
                Int32.TryParse(args[iBeg + 4], out ADV.AngleRound); 

            if (args.Count() > iBeg + 5)
                Int32.TryParse(args[iBeg + 5], out ADV.LengthRound); 
        }


        /// <summary>
        /// Maps a report switch such as /JRNet to its template file name and resolves that name
        /// through GetTemplateReportFileName. An unknown key returns null rather than "", because
        /// TryGetValue resets its out argument; File.Exists(null) is false, so Report then returns
        /// 3.
        /// </summary>
        public static string GetTemplatePathByName (string AKey)
        {
            Dictionary<string, string> ReportList = new Dictionary<string, string>
            {
                {"/JRNavigation",        "Navigation.mrt"},
                {"/JRNet",               "Net.mrt"},
                {"/JRSingleSolution",    "SingleSolution.mrt"},
                {"/JRKinematicSolution", "KinematicSolution.mrt"},
                {"/JRSiteCSV",           "SiteCSV.mrt"},
                {"/JRAdjustKinematic",   "AdjustKinematic.mrt"},
                {"/JREventsSolution",    "EventsSolution.mrt"},
                {"/JRPPPCSV",    "PPPCSV.mrt"}
            };
            string tmplPath  = "";

            if (ReportList.TryGetValue (AKey, out tmplPath))
            {
                tmplPath = GetTemplateReportFileName (tmplPath);
            }

            return tmplPath; 
        }

        public void ConsoleMain(string[] args)
        {
            try
            {
                StiLicense.Key = "YOUR_STIMULSOFT_LICENSE_KEY";

                // The defaults are an empty first string, seven -1 values, 0.0, "en-US" and "UTC";
                // ReadDefVars may overwrite them.
                ReportAdds.TRReportDefaultVars ADV = new ReportAdds.TRReportDefaultVars("", -1, -1, -1, -1, -1, -1, -1, 0.0, "en-US", "UTC");


                // With three or more arguments, args[0] selects the mode. With fewer, Test.mrt is
                // previewed in the else branch.
                if (args.Count() > 2)
                {
                    char[] colonDelimiter = new char[] { ';' };
                    // args[1] may hold several names separated by ';'. Only the first is checked,
                    // and if it exists the log moves beside it with a .log extension.
                    string[] exportnames = args[1].Split(colonDelimiter, StringSplitOptions.RemoveEmptyEntries);

                    if (exportnames.Length > 0)
                        if (File.Exists(exportnames[0]))
                            LogFileName = Path.ChangeExtension(exportnames[0], ".log");

                    // WriteAllText truncates the log, so each run starts a fresh one.
                    File.WriteAllText(LogFileName, "Begin args(" + string.Join (" ", args) + ")");

                    // Must list the same keys as the dictionary in GetTemplatePathByName. A key
                    // here without a template entry resolves to a null path, and Report then
                    // returns 3.
                    List<string> ReportParts = new List<string>();
                    ReportParts.Add("/JRNavigation");
                    ReportParts.Add("/JRNet");
                    ReportParts.Add("/JRSingleSolution");
                    ReportParts.Add("/JRKinematicSolution");
                    ReportParts.Add("/JRSiteCSV");
                    ReportParts.Add("/JRAdjustKinematic");
                    ReportParts.Add("/JREventsSolution");
                    ReportParts.Add("/JRPPPCSV");


                    IJReports reports = new JReports();
                    if ((args[0] == "/JR"))
                    {
                        // The /JR layout is template, JSON list, export list, with default
                        // variables read from args[4] onward.
                        ReadDefVars(args, 4, ref ADV);
                        reports.Report(args[1], args[2], args[3], ADV);
                    } else
                    if ((args[0] == "/JRDPOS"))
                    {
                        // If args[3] is not an integer, it is read as RENRAVEL or a JSON settings
                        // file. If it is an integer, reading starts at index 2 so that args[3]
                        // lands in UnitType, and the RENRAVEL taken from args[2] is cleared; for
                        // example, "/JRDPOS a.json out.txt 1 2" gives UnitType 1, TimeType 2 and
                        // an empty RENRAVEL.
                        if (args.Count() > 3) 
                        {
                            if (!Int32.TryParse(args[3], out _))
                                ReadDefVars(args, 3, ref ADV); 
                            else
                            {
                                ReadDefVars(args, 2, ref ADV);
                                ADV.RENRAVEL = ""; 
                            } 

                        } 

                        // DPOSReport itself clears RENRAVEL and calls DPOSReportECS, so both
                        // branches end in DPOSReportECS.
                        if (ADV.RENRAVEL == "")
                        {
                            reports.DPOSReport(args[1], args[2], ADV); 
                        } else
                        {
                            reports.DPOSReportECS(args[1], args[2], ADV); 
                        } 
                    }
                    else if (ReportParts.IndexOf(args[0]) != -1)
                    {
                        // This rewrite truncates the log again, dropping the line written above.
                        File.WriteAllText(LogFileName, "Begin args(" + string.Join(" ", args) + ")");
                        File.AppendAllText(LogFileName, "\nparts find " + args[0]);

                        Int32 Res = -1;
                        ReadDefVars(args, 3, ref ADV);
                        Res = reports.Report(GetTemplatePathByName (args[0]), args[1], args[2], ADV);
                        // Non-zero status codes become exceptions so that the catch below logs
                        // them; 0 passes silently.
                        if (Res == -1) throw new InvalidOperationException("Report tpye " + args[0] + " not supported");
                        else if (Res == 1) throw new InvalidOperationException("CSTrans can't load");
                        else if (Res == 3) throw new InvalidOperationException("Can't find template");
                        else if (Res == 4) throw new InvalidOperationException("JSONs list is epmty");
                    }
                    else
                    {
                        
                        File.WriteAllText(LogFileName, "Begin args(" + string.Join(" ", args) + ")");
                        // Any other first argument goes to TestExport as template, JSON, default
                        // string, mode, language and export file. A non-numeric mode or missing
                        // arguments throw, and the catch logs it.
                        reports.TestExport(args[0], args[1], args[2], Convert.ToInt32(args[3]), args[4], args[5]);
                    }

                }
                else
                {
                    IJReports reports = new JReports();
                    Int32 Res = -1;
                    // "/R" makes Report render and show the report with only the first JSON file.
                    Res = reports.Report(GetTemplateReportFileName("Test.mrt"), GetTemplateReportFileName("Test.json"), "/R", ADV);
                    if (Res == -1) throw new InvalidOperationException("Report tpye not supported");
                    else if (Res == 1) throw new InvalidOperationException("CSTrans can't load");
                    else if (Res == 3) throw new InvalidOperationException("Can't find template");
                    else if (Res == 4) throw new InvalidOperationException("JSONs list is epmty");
                } 

            } catch (Exception ex)
            {
                // Exceptions stop here and are written to the log, so the caller of ConsoleMain
                // never sees a failure.
                File.AppendAllText(LogFileName, "\nExceptionOccurred");
                File.AppendAllText(LogFileName, "\n" + ex.Message);
                File.AppendAllText(LogFileName, "\nStack\n" + ex.StackTrace); 
            } 
        } 

        /// <summary>
        /// Loads one template with one JSON file and, by reptype, opens the designer (1), writes a
        /// text export to ExpFN (2) or previews it (any other value). AJCS becomes the first
        /// default variable. The method returns 1 when CSTrans fails to load and 0 otherwise, and
        /// frees the native and localization resources in finally.
        /// </summary>
        public int TestExport(System.String smrt, String sjson,
                              String AJCS, int reptype, String lang, String ExpFN)
        {
            if (!CSTransCommonFunc.CSTransLoad())
                return 1;
            try
            {
                StiReport report = new StiReport();
                report.Load(smrt);
                report.Dictionary.Databases.Clear();
                report.RegData ("JSONReport", StiJsonToDataSetConverter.GetDataSetFromFile(sjson));
                report.Dictionary.Synchronize();

                LocalizationJR.Localization.setLocalization(report, lang);
                // The last argument is false only for the text export.
                ReportAdds.AddDefaultVars (report, new ReportAdds.TRReportDefaultVars(AJCS, -1, -1, -1, -1, -1, -1, -1, 0.0, "en-US", "UTC"), (reptype != 2));
                ReportAdds.AddDefaultFunc();

                switch (reptype)
                {
                    case 1:
                        report.Design();
                        break;
                    case 2:
                        report.Render(false);
                        Stimulsoft.Report.Export.StiTxtExportSettings txtSettings = new Stimulsoft.Report.Export.StiTxtExportSettings();
                        txtSettings.KillSpaceLines = false;
                        txtSettings.CutLongLines = false;
                        report.ExportDocument(Stimulsoft.Report.StiExportFormat.Text, ExpFN, txtSettings);
                        break;
                    default:
                        report.Render();
                        report.Show(true);
                        break; 
                }
            }
            finally
            {
                CSTransform.CoordSysList.Free();
                CSTransCommonFunc.CSTransFree();
                LocalizationJR.LocalizationFunc.Free();
            }

            return 0;

        }


            /// <summary>
            /// AExpFNs "/D" opens the designer and "/R" previews, both using only the first JSON
            /// file. Any other value is a ';'-separated export list that must pair one-to-one with
            /// the JSON list: "a.json;b.json" with "a.pdf;b.txt" gives two exports, while two JSON
            /// files with one output returns 4. The checks run in order: CSTrans load (1), template
            /// existence (3), list lengths (4).
            /// </summary>
            public int Report(String ATempl, String AJSONFNs, String AExpFNs, ReportAdds.TRReportDefaultVars ADV, Stimulsoft.Report.Export.StiPageRangeExportSettings mySettings = null)
        {
            if (!CSTransCommonFunc.CSTransLoad())
                return 1;
            if (!System.IO.File.Exists(ATempl))
                return 3;
            try
            {
                char[] colonDelimiter = new char[] { ';' };
                string[] Jsons = AJSONFNs.Split(colonDelimiter, StringSplitOptions.RemoveEmptyEntries);
                string[] exportnames = AExpFNs.Split(colonDelimiter, StringSplitOptions.RemoveEmptyEntries);
                if ((AExpFNs == "/D") || (AExpFNs == "/R"))
                {
                    if (Jsons.Length == 0)
                        return 4;
                }
                else if (Jsons.Length != exportnames.Length)
                    return 4;

                StiReport report = new StiReport();
                // Localization is applied before Load here, whereas TestExport applies it after
                // loading.
                LocalizationJR.Localization.setLocalization(report, ADV.Lang);
                report.Load(ATempl);
                // The third argument is true only for the interactive "/D" and "/R" modes.
                ReportAdds.AddDefaultVars(report, ADV, ((AExpFNs == "/D") || (AExpFNs == "/R")));
                ReportAdds.AddDefaultFunc(); 


                if ((AExpFNs == "/D") || (AExpFNs == "/R"))
                {
                    report.Dictionary.Databases.Clear();
                    report.RegData("JSONReport", StiJsonToDataSetConverter.GetDataSetFromFile(Jsons[0]));
                    report.Dictionary.Synchronize();
                    if (AExpFNs == "/D")
                        report.Design();
                    else
                    {
                        report.Render();
                        report.Show(true);                       
                    }
                }
                else
                    for (int i = 0; i < Jsons.Length; i++)
                    {
                        // A JSON file that does not exist is skipped silently, and its paired
                        // output is not written.
                        if (File.Exists(Jsons[i]))
                        {
                            // The same report object is reused for every pair, so its data source
                            // is cleared and re-registered on each iteration.
                            report.Dictionary.Databases.Clear();
                            report.RegData("JSONReport", StiJsonToDataSetConverter.GetDataSetFromFile(Jsons[i]));
                            report.Dictionary.Synchronize();

                            // A named subreport takes its data from ADV.SubReportJSON, not from
                            // the current JSON file, and is added again every time this branch
                            // runs.
                            if (ADV.SubReport != "")
                            {
                                string tmplPath = GetTemplatePathByName(ADV.SubReport);
                                if (File.Exists(tmplPath)) 
                                {
                                    StiReport SubReport = new StiReport();
                                    SubReport.Load(tmplPath);
                                    SubReport.Dictionary.Databases.Clear();
                                    SubReport.RegData("JSONReport", StiJsonToDataSetConverter.GetDataSetFromFile(ADV.SubReportJSON));
                                    SubReport.Dictionary.Synchronize();
                                    report.SubReports.Add(SubReport);
                                } 
                            } 

                            report.Compile();
                            report.Render(false);

                            // Settings are taken first from the caller's mySettings, then from
                            // ADV.ExportFormat when it is not -1, then from the output extension;
                            // the export format itself always follows the extension.
                            Stimulsoft.Report.Export.StiPageRangeExportSettings mysett = mySettings;
                            if (mysett == null)
                            {
                                if (ADV.ExportFormat == -1)
                                    mysett = GetSettingsByExt(Path.GetExtension(exportnames[i]));
                                else
                                    mysett = GetSettingsBySaveFormat(ADV.ExportFormat);
                            }

                            // The export goes to a temporary file first, which is then copied over
                            // the target name and deleted.
                            string TFM = Path.GetTempFileName();
                            report.ExportDocument(GetStiExportFormatByExt(Path.GetExtension(exportnames[i])), TFM, mysett);
                            FilePathUtility.CopyAndDeleteTempFile(TFM, exportnames[i]);
                        }
                    }
            }
            finally
            {
                CSTransform.CoordSysList.Free();
                CSTransCommonFunc.CSTransFree();
                LocalizationJR.LocalizationFunc.Free();
            }

            return 0;
        }
        /// <summary>
        /// This overload serves IJReports callers. It repeats the template check and passes null
        /// settings, so settings are chosen per output file.
        /// </summary>
        public int Report(String ATempl, String AJSONFNs, String AExpFNs, ReportAdds.TRReportDefaultVars ADV)
        {
            if (!System.IO.File.Exists(ATempl))
                return 3;
            return Report(ATempl, AJSONFNs, AExpFNs, ADV, null);
        }

        /// <summary>
        /// Extensions are compared case-insensitively, so ".PDF" matches ".pdf". For .txt, the
        /// static TxtExportSettings is returned once DPOSReportECS has set it; otherwise the
        /// settings draw borders, use a 1.5 horizontal zoom and the system default code page from
        /// GetEncoding(0). Any other extension, such as .htm or .jpg, falls back to default text
        /// settings.
        /// </summary>
        Stimulsoft.Report.Export.StiPageRangeExportSettings GetSettingsByExt(string AExt)
        {
            // txt (Text File)
            
            if (String.Compare(AExt, ".txt", true) == 0)
            {
                if (TxtExportSettings == null)
                    return new Stimulsoft.Report.Export.StiTxtExportSettings()
                    {
                        PutFeedPageCode = false,
                        DrawBorder = true,
                        KillSpaceLines = false,
                        CutLongLines = false,
                        ZoomX = 1.5f,
                        Encoding = Encoding.GetEncoding(0)
                    };
                else
                    return TxtExportSettings;
            } else
            // csv (CSV File)
            if (String.Compare(AExt, ".csv", true) == 0)
            {
                // The CSV output keeps data plus header and footer bands but omits column headers.
                return new Stimulsoft.Report.Export.StiCsvExportSettings()
                {
                    ExportDataOnly = true,
                    SkipColumnHeaders = true,
                    DataExportMode = Stimulsoft.Report.Export.StiDataExportMode.DataAndHeadersFooters
                };
            } else
            //html (HTML File)
            if (String.Compare(AExt, ".html", true) == 0)
            {
                return new Stimulsoft.Report.Export.StiHtmlExportSettings()
                {
                    ImageFormat = System.Drawing.Imaging.ImageFormat.Png,
                    HtmlType = Stimulsoft.Report.Export.StiHtmlType.Html5,
                    UseEmbeddedImages = true
                };
            } else
            //pdf (PDF File)
            if (String.Compare(AExt, ".pdf", true) == 0)
            {
                return new Stimulsoft.Report.Export.StiPdfExportSettings();
            } else
            //docx (Word File)
            if (String.Compare(AExt, ".docx", true) == 0)
            {
                return new Stimulsoft.Report.Export.StiWord2007ExportSettings();
            } else
            //xls (Excel File)
            if (String.Compare(AExt, ".xls", true) == 0)
            {
                return new Stimulsoft.Report.Export.StiExcel2007ExportSettings();
            } else
            //ods (ODS File)
            if (String.Compare(AExt, ".ods", true) == 0)
            {
                return new Stimulsoft.Report.Export.StiOdsExportSettings();
            } else
            //odt (ODT File)
            if (String.Compare(AExt, ".odt", true) == 0)
            {
                return new Stimulsoft.Report.Export.StiOdtExportSettings();
            } else
            //jpeg (JPEG Image)
            if (String.Compare(AExt, ".jpeg", true) == 0)
            {
                return new Stimulsoft.Report.Export.StiJpegExportSettings(); 
            }

            return new Stimulsoft.Report.Export.StiTxtExportSettings(); 
        }
        /// <summary>
        /// Numbers 1 to 8 select csv, html, pdf, docx, xls, ods, odt and jpeg; any other value
        /// keeps the .txt settings.
        /// </summary>
        Stimulsoft.Report.Export.StiPageRangeExportSettings GetSettingsBySaveFormat (int AExportFormat)
        {
            Stimulsoft.Report.Export.StiPageRangeExportSettings Sett = GetSettingsByExt(".txt");
            switch (AExportFormat)
            {
                case 1: // csv
                    Sett = GetSettingsByExt(".csv"); 
                    break;
                case 2: // "html", 
                    Sett = GetSettingsByExt(".html");
                    break;
                case 3: // pdf
                    Sett = GetSettingsByExt(".pdf");
                    break;
                case 4: // docx
                    Sett = GetSettingsByExt(".docx");
                    break;
                case 5: // xls
                    Sett = GetSettingsByExt(".xls");
                    break;
                case 6: // ods
                    Sett = GetSettingsByExt(".ods");
                    break;
                case 7: // odt
                    Sett = GetSettingsByExt(".odt");
                    break;
                case 8: // jpeg
                    Sett = GetSettingsByExt(".jpeg");
                    break; 

            }

            return Sett; 
        } 

        /// <summary>
        /// Uses the same extension list as GetSettingsByExt, so both must be extended together.
        /// .html maps to Html5 and .xls to Excel2007, and unknown extensions export as Text.
        /// </summary>
        Stimulsoft.Report.StiExportFormat GetStiExportFormatByExt (string AExt)
        {
            // txt (Text File)

            if (String.Compare(AExt, ".txt", true) == 0)
            {
                return Stimulsoft.Report.StiExportFormat.Text;

            } else
            // csv (CSV File)
            if (String.Compare(AExt, ".csv", true) == 0)
            {
                return Stimulsoft.Report.StiExportFormat.Csv;
            } else
            //html (HTML File)
            if (String.Compare(AExt, ".html", true) == 0)
            {
                return Stimulsoft.Report.StiExportFormat.Html5;
            } else
            //pdf (PDF File)
            if (String.Compare(AExt, ".pdf", true) == 0)
            {
                return Stimulsoft.Report.StiExportFormat.Pdf;
            } else
            //docx (Word File)
            if (String.Compare(AExt, ".docx", true) == 0)
            {
                return Stimulsoft.Report.StiExportFormat.Word2007;
            } else
            //xls (Excel File)
            if (String.Compare(AExt, ".xls", true) == 0)
            {
                return Stimulsoft.Report.StiExportFormat.Excel2007;
            } else
            //ods (ODS File)
            if (String.Compare(AExt, ".ods", true) == 0)
            {
                return Stimulsoft.Report.StiExportFormat.Ods;
            } else
            //odt (ODT File)
            if (String.Compare(AExt, ".odt", true) == 0)
            {
                return StiExportFormat.Odt;
            } else
            //jpeg (JPEG Image)
            if (String.Compare(AExt, ".jpeg", true) == 0)
            {
                return StiExportFormat.ImageJpeg; 
            }

            return StiExportFormat.Text; 
        } 

        public int DPOSReport (String AJSONFNs, String AExpFNs, ReportAdds.TRReportDefaultVars ADV)
        {
            // Clearing RENRAVEL makes DPOSReportECS substitute "NoSetFavValSel".
            ADV.RENRAVEL = ""; 
            return DPOSReportECS(AJSONFNs, AExpFNs, ADV);
        }

        /// <summary>
        /// Wraps the FilePathUtility lookup and logs the resolved path.
        /// </summary>
        public static string GetTemplateReportFileName (string ARepName)
        {
            string resPath = FilePathUtility.GetTemplateReportFileName(ARepName); 
            File.AppendAllText(JReports.LogFileName, "\n" + resPath);

            return resPath; 
        } 

        /// <summary>
        /// Always uses the DPOS.mrt template and returns 3 if it is missing. It sets the static
        /// text settings that GetSettingsByExt returns for .txt in this and every later Report call
        /// in the process.
        /// </summary>
        public int DPOSReportECS(String AJSONFNs, String AExpFNs, ReportAdds.TRReportDefaultVars ADV)
        {
            String ATemplat = GetTemplateReportFileName ("DPOS.mrt");
            if (!System.IO.File.Exists(ATemplat))
                return 3;

            TxtExportSettings = new Stimulsoft.Report.Export.StiTxtExportSettings();
            TxtExportSettings.PutFeedPageCode = false;
            TxtExportSettings.KillSpaceLines = false;
            TxtExportSettings.CutLongLines = false;
            TxtExportSettings.Encoding = Encoding.GetEncoding(0);
            // An empty RENRAVEL is replaced by "NoSetFavValSel" before the defaults reach the
            // report.
            if (ADV.RENRAVEL == "")
                ADV.RENRAVEL = "NoSetFavValSel"; 

            return Report(ATemplat, AJSONFNs, AExpFNs, ADV);
        }

        /// <summary>
        /// Null until DPOSReportECS runs; after that it is shared by every text export.
        /// </summary>
        static Stimulsoft.Report.Export.StiTxtExportSettings TxtExportSettings = null;



    }
}

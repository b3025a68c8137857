/*
 * Resolves file and directory locations for the reports library by probing a fixed sequence of
 * candidate paths and keeping the first one that exists. Geo-data files are searched in the
 * per-user application-data folder, then under an install location read from the registry, then in
 * paths derived from the application base directory, and each candidate is appended to
 * JReports.LogFileName. Localization and template lookups follow the same pattern but do not log.
 * When nothing matches, the last candidate is returned anyway, so callers must still check that it
 * exists.
 */
using System;
using System.IO;
using System.Reflection;

namespace ReportsDLL
{
    public class FilePathUtility
    {
        /// <summary>
        /// Uri.LocalPath turns the assembly location into a plain local path before the directory
        /// part is taken.
        /// </summary>
        protected static string GetDirectoryPath(Assembly assembly)
        {
            string filePath = assembly.Location;
            return Path.GetDirectoryName(new Uri(filePath).LocalPath);
        }

        public static string GetDirectoryPath()
        {
            return GetDirectoryPath(Assembly.GetExecutingAssembly());
        } 

        public static string GetAppDataDirectoryPath()
        {
            // Returns the assembly folder plus App_Data, whether or not that folder exists.
            return Path.Combine(GetDirectoryPath(), @"App_Data");
        }

        static string CoordinateSystemDBFN = @"CoordinateSystemDB.db3"; 
        /// <summary>
        /// These names are relative, so GetExistInGeoDataPath appends them to each GeoData root,
        /// for example ...\GeoData\Win32\cogo.dll.
        /// </summary>
        static string CSTransFN = Path.Combine("Win32", "CSTransLib.dll"); 
        static string CSTransCoGoFN = Path.Combine("Win32", "cogo.dll");
        /// <summary>
        /// Tries up to five locations in order and logs each one. The first that exists is
        /// returned; otherwise the final fixed path is returned without being checked.
        /// </summary>
        static string GetExistInGeoDataPath (string AFN)
        {
            String ResPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\JAVAD GNSS\GeoData\" + AFN;
            File.AppendAllText(JReports.LogFileName, "\n" + ResPath);

            if (!File.Exists(ResPath))
            {
                // If the InstallLocation value is absent, the third argument is used as the base.
                // If the key itself is missing, GetValue returns null and the path starts at
                // \GeoData\.
                ResPath = (String)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Uninstall\Justin3", "InstallLocation",
                    Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\JAVAD GNSS\Justin")
                    + @"\GeoData\" + AFN; 

                File.AppendAllText(JReports.LogFileName, "\n" + ResPath);
                if (!File.Exists(ResPath))
                {
                    // Replace maps a base directory ending in Setup\SourceDir\ReportExeFiles onto
                    // a build-output GeoData folder. If that text is not present, the base
                    // directory is used unchanged and AFN is appended to it directly.
                    ResPath = AppDomain.CurrentDomain.BaseDirectory.Replace(@"Setup\SourceDir\ReportExeFiles", @"new\Win32\Debug\GeoData") + AFN; 

                    File.AppendAllText(JReports.LogFileName, "\n" + ResPath);
                    if (!File.Exists(ResPath))
                    {
                        ResPath = AppDomain.CurrentDomain.BaseDirectory.Replace(@"Setup\SourceDir\ReportExeFiles", @"new\Win32\Release\GeoData") + AFN; 

                        File.AppendAllText(JReports.LogFileName, "\n" + ResPath);
                        if (!File.Exists(ResPath))
                        {
                            ResPath = @"D:\Projects\Justin3\new\Win32\Debug\GeoData\"  + AFN; 

                            File.AppendAllText(JReports.LogFileName, "\n" + ResPath);
                        }
                    }
                }
            } 

            return ResPath; 
        }

        public static string GetCoordinateSystemDBFullFileName ()
        {
            return GetExistInGeoDataPath (CoordinateSystemDBFN); 
        } 

        public static string GetCSTransFullFileName()
        {
            return GetExistInGeoDataPath(CSTransFN);
        }

        public static string GetCSTransCoGoFullFileName()
        {
            return GetExistInGeoDataPath(CSTransCoGoFN);
        }


        public static string GetLocalizationPath()
        {
            // The trailing separator lets callers append a file name directly.
            string ResPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Localization") + Path.DirectorySeparatorChar;

            if (!Directory.Exists(ResPath))
            {
                // Climbs six levels from the base directory and then, below, five, to reach the
                // Setup tree; GetFullPath collapses the .. segments.
                ResPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\..\..\..\")) + @"Setup\SourceDir\ReportExeFiles\Localization\";
            }

            if (!Directory.Exists(ResPath))
            {
                ResPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\..\..\")) + @"Setup\SourceDir\ReportExeFiles\Localization\";
            } 

            return ResPath; 
        } 

        /// <summary>
        /// Candidates in order: the per-user Reports folder, the base directory, the base directory
        /// with ReportExeFiles renamed to TemplateReports, then Setup\SourceDir\TemplateReports six
        /// and then five levels up.
        /// </summary>
        public static string GetTemplateReportFileName (string ARepName)
        {
            string ResPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\JAVAD GNSS\Reports\" + ARepName; 

            if (!File.Exists(ResPath))
            {
                ResPath = AppDomain.CurrentDomain.BaseDirectory + ARepName;
            }

            if (!File.Exists(ResPath))
            {
                ResPath = AppDomain.CurrentDomain.BaseDirectory.Replace(@"ReportExeFiles", @"TemplateReports") + ARepName;
            }

            if (!File.Exists(ResPath))
            {
                ResPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\..\..\..\")) + @"Setup\SourceDir\TemplateReports\" + ARepName;
            }

            if (!File.Exists(ResPath))
            {
                ResPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\..\..\")) + @"Setup\SourceDir\TemplateReports\" + ARepName;
            }

            return ResPath; 
        }

        public static void CopyAndDeleteTempFile (string ATFN, string AFN)
        {
            // overwrite is true, so an existing AFN is replaced. The copy runs before the delete,
            // so the temporary file is removed only if copying did not throw.
            File.Copy(ATFN, AFN, true);
            if (File.Exists(ATFN))
            {
                File.Delete(ATFN);
            } 
        } 
    }
}

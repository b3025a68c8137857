/*
 * Loads a native coordinate-geometry library at run time and exposes four of its exports as static
 * C# wrappers. Load finds the library file and loads it through NativeMethods. It binds each
 * export to a stdcall delegate held in a private static field, then passes the native side a data
 * directory. Every wrapper calls through those fields, so Load must return true before any of them
 * is used. The transformer handle from GridTransCreate feeds PointCreate, and both handles then
 * feed GetScaleAndConvergence.
 */
using System;                                                                
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace CSTransform
{
    class CSTransCoGo
    {
        /// <summary>
        /// Module handle shared by Load and Free; it stays IntPtr.Zero until LoadLibrary returns a
        /// handle, and Free acts only when it is nonzero.
        /// </summary>
        public static IntPtr COGODll = IntPtr.Zero;

        /// <summary>
        /// Each delegate type mirrors one native export, with stdcall convention and strings
        /// marshaled as single-byte LPStr, so parameter order and types must match the native
        /// signature exactly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TCOGOFactory_create_transformer__SWIG_0([MarshalAs(UnmanagedType.LPStr)] string xml,
                            [MarshalAs(UnmanagedType.LPStr)] string id,
                            [MarshalAs(UnmanagedType.LPStr)] string wgs_epoch);
        private static TCOGOFactory_create_transformer__SWIG_0 Factory_create_transformer__SWIG_0_inner;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void TCOGOFactory_set_path([MarshalAs(UnmanagedType.LPStr)] string path);
        private static TCOGOFactory_set_path Factory_set_path_inner;


        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TCOGOIGridTransformer_create_point__SWIG_0(IntPtr COGOFCTW, double X, double Y, double Z, 
                            [MarshalAs(UnmanagedType.LPStr)] string id);
        private static TCOGOIGridTransformer_create_point__SWIG_0 IGridTransformer_create_point__SWIG_0_inner;

        /// <summary>
        /// The native side writes the four factors through the out parameters and also returns a
        /// double of its own.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate double TCOGOIGridTransformer_scale_factors_and_convergence( IntPtr COGOFCTW, IntPtr COGOGTCP,
            out double CombGroundFactor, out double ElevFactor, out double GridScaleFactor, out double Converg);
        private static TCOGOIGridTransformer_scale_factors_and_convergence IGridTransformer_scale_factors_and_convergence_inner;

        /// <summary>
        /// Returns false at the first failing step: a missing file, LoadLibrary failing on both
        /// paths, or an export found under neither name. True means all four delegates are bound
        /// and the data path has been set.
        /// </summary>
        public static bool Load()
        {
            string FullLibraryFileName = ReportsDLL.FilePathUtility.GetCSTransCoGoFullFileName();
            if (!File.Exists(FullLibraryFileName))
                return false;
            COGODll = NativeMethods.LoadLibrary(FullLibraryFileName);
            if (COGODll == IntPtr.Zero)
            {
                // Second attempt with Win32 replaced by Win64 in the path; if the path holds no
                // Win32, the retry loads the same file again.
                FullLibraryFileName = FullLibraryFileName.Replace("Win32", "Win64");
                if (!File.Exists(FullLibraryFileName))
                    return false;
                COGODll = NativeMethods.LoadLibrary(FullLibraryFileName);
                if (COGODll == IntPtr.Zero)
                    return false;
            }

            // Each export is looked up first by its 32-bit stdcall decorated name, a leading
            // underscore and @ plus the argument byte count, then by the plain name; @12 here is
            // three 4-byte string pointers.
            IntPtr IP = NativeMethods.GetProcAddress(COGODll, "_CSharp_cogo_COGOFactory_create_transformer__SWIG_0@12");
            if (IP == IntPtr.Zero)
            {
                IP = NativeMethods.GetProcAddress(COGODll, "CSharp_cogo_COGOFactory_create_transformer__SWIG_0");
                if (IP == IntPtr.Zero)
                    return false;
            }
            Factory_create_transformer__SWIG_0_inner = (TCOGOFactory_create_transformer__SWIG_0)Marshal.GetDelegateForFunctionPointer(IP, typeof(TCOGOFactory_create_transformer__SWIG_0));

            IP = NativeMethods.GetProcAddress(COGODll, "_CSharp_cogo_COGOFactory_set_path@4");
            if (IP == IntPtr.Zero)
            {
                IP = NativeMethods.GetProcAddress(COGODll, "CSharp_cogo_COGOFactory_set_path");
                if (IP == IntPtr.Zero)
                    return false;
            }
            Factory_set_path_inner = (TCOGOFactory_set_path)Marshal.GetDelegateForFunctionPointer(IP, typeof(TCOGOFactory_set_path));


            // @32 counts a 4-byte handle, three 8-byte doubles and a 4-byte string pointer: 4 + 24
            // + 4.
            IP = NativeMethods.GetProcAddress(COGODll, "_CSharp_cogo_IGridTransformer_create_point__SWIG_0@32");
            if (IP == IntPtr.Zero)
            {
                IP = NativeMethods.GetProcAddress(COGODll, "CSharp_cogo_IGridTransformer_create_point__SWIG_0");
                if (IP == IntPtr.Zero)
                    return false;
            }
            IGridTransformer_create_point__SWIG_0_inner = (TCOGOIGridTransformer_create_point__SWIG_0)
                Marshal.GetDelegateForFunctionPointer(IP, typeof(TCOGOIGridTransformer_create_point__SWIG_0));

            // @24 is six 4-byte pointers: two handles and the addresses of the four out doubles.
            IP = NativeMethods.GetProcAddress(COGODll, "_CSharp_cogo_IGridTransformer_scale_factors_and_convergence@24");
            if (IP == IntPtr.Zero)
            {
                IP = NativeMethods.GetProcAddress(COGODll, "CSharp_cogo_IGridTransformer_scale_factors_and_convergence");
                if (IP == IntPtr.Zero)
                    return false;
            }
            IGridTransformer_scale_factors_and_convergence_inner = (TCOGOIGridTransformer_scale_factors_and_convergence)
                Marshal.GetDelegateForFunctionPointer(IP, typeof(TCOGOIGridTransformer_scale_factors_and_convergence));

            // Must come after binding, since SetDataPath calls through Factory_set_path_inner; the
            // folder of the coordinate system database is passed with a trailing backslash.
            SetDataPath(Path.GetDirectoryName(ReportsDLL.FilePathUtility.GetCoordinateSystemDBFullFileName())+"\\");
            return true;
        }
        public static IntPtr GridTransCreate(string xml, string id, string wgs_epoch)
        {
            // Each string becomes UTF-8 bytes read back with Encoding.Default; where that is the
            // same ANSI code page LPStr marshaling encodes with, the native side receives the
            // UTF-8 bytes.
            string pxml = Encoding.Default.GetString(Encoding.UTF8.GetBytes(xml));
            string pid = Encoding.Default.GetString(Encoding.UTF8.GetBytes(id));
            string pwgs = Encoding.Default.GetString(Encoding.UTF8.GetBytes(wgs_epoch));

            return Factory_create_transformer__SWIG_0_inner(pxml, pid, pwgs);
        }
        public static void SetDataPath(string path)
        {
            string ppath = Encoding.Default.GetString(Encoding.UTF8.GetBytes(path));
            Factory_set_path_inner(ppath);
        }
        public static IntPtr PointCreate(IntPtr COGOFCTW, double X, double Y, double Z, string id)
        {
            string pid = Encoding.Default.GetString(Encoding.UTF8.GetBytes(id));
            return IGridTransformer_create_point__SWIG_0_inner(COGOFCTW, X, Y, Z, pid);
        }
        public static double GetScaleAndConvergence(IntPtr COGOFCTW, IntPtr COGOGTCP, out double CombGroundFactor, out double ElevFactor, out double GridScaleFactor, out double Converg, string id)
        {
            string pid = Encoding.Default.GetString(Encoding.UTF8.GetBytes(id));
            return IGridTransformer_scale_factors_and_convergence_inner(COGOFCTW, COGOGTCP, out CombGroundFactor, out ElevFactor, out GridScaleFactor, out Converg);
        }

        /// <summary>
        /// Leaves COGODll and the bound delegates as they are, so no wrapper may be called again
        /// until Load has run.
        /// </summary>
        public static void Free()
        {
            if (COGODll != IntPtr.Zero)
                NativeMethods.FreeLibrary(COGODll);
        }
    }
}

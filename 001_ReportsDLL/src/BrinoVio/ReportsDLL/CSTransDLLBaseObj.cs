/*
 * Loads a native coordinate-transformation library at run time and binds its exported functions to
 * delegates that the rest of the program calls. Load finds the file, reads the library's version
 * string to choose between a wide-string ("_old") and an ANSI-string ("_new") calling style, then
 * resolves each export, trying a decorated name first and an undecorated one second. The string
 * wrappers (fetchTransList, fetchGeoids, SetDataPath, CSTBaseCreate, CSTFactoryCreate) dispatch on
 * that choice and convert text to match. Load must succeed before any wrapper or public delegate
 * is used, and Free releases the library afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace CSTransform
{
    /// <summary>
    /// Static holder for the library handle, the version flag and one delegate per bound export;
    /// all state is shared process-wide.
    /// </summary>
    public class CSTrans
    {
        #region typedef

        #region Base

        /// <summary>
        /// ANSI-string form of the create export, bound only when the library is not marked old;
        /// returns the native handle later passed to the forward delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TCSTBaseCreate([MarshalAs(UnmanagedType.LPStr)]String initString);

        /// <summary>
        /// Wide-string (UTF-16) form of the same create export, bound instead of the ANSI form for
        /// libraries marked old.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TCSTBaseCreate_old([MarshalAs(UnmanagedType.LPWStr)] String initString);

        /// <summary>
        /// Bound to the factory destroy export; takes a handle returned by a create call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool TCSTBaseDestroy(IntPtr CSTB);

        /// <summary>
        /// Converts the point X, Y, Z through the handle's transformation into fX, fY, fZ; the bool
        /// result reports the native outcome.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool TCSTBforward(
            IntPtr CSTB,
            double X,
            double Y,
            double Z,
            out double fX,
            out double fY,
            out double fZ);

        /// <summary>
        /// Same as TCSTBforward but also carries a time value: T goes in by reference and fT is
        /// passed by reference, so the caller must initialise both before the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool TCSTBforward_t(
            IntPtr CSTB,
            double X,
            double Y,
            double Z,
            ref double T,
            out double fX,
            out double fY,
            out double fZ,
            ref double fT);

        #endregion

        #region Factory

        /// <summary>
        /// ANSI-string factory constructor; the returned pointer is the ATFactory argument of
        /// fetchTransList and fetchGeoids and the argument of CSTFDelete.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TCSTFactoryCreate([MarshalAs(UnmanagedType.LPStr)] String initString);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TCSTFactoryCreate_old([MarshalAs(UnmanagedType.LPWStr)] String initString);

        /// <summary>
        /// Takes no factory handle, so it acts on state held by the library rather than on one
        /// factory.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void TCSTFClearMapFL();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate bool TCSTFDelete(IntPtr CSTF);

        /// <summary>
        /// Returns a pointer to a native string listing transformations between the given source
        /// and target systems; the wrapper below turns it into a managed string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TfetchTransList(
                IntPtr ATFactory,
                [MarshalAs(UnmanagedType.LPStr)]String sourceCoordinateSystemID,
                [MarshalAs(UnmanagedType.LPStr)]String sourceCoordinateSystemZN,
                [MarshalAs(UnmanagedType.LPStr)]String sourceVerticalSystemID,
                [MarshalAs(UnmanagedType.LPStr)]String sourceVerticalSystemZN,
                [MarshalAs(UnmanagedType.LPStr)]String sourceGeoidID,
                [MarshalAs(UnmanagedType.LPStr)]String targetCoordinateSystemID,
                [MarshalAs(UnmanagedType.LPStr)]String targetCoordinateSystemZN,
                [MarshalAs(UnmanagedType.LPStr)]String targetVerticalSystemID,
                [MarshalAs(UnmanagedType.LPStr)]String targetVerticalSystemZN,
                [MarshalAs(UnmanagedType.LPStr)]String targetGeoidID,
                [MarshalAs(UnmanagedType.LPStr)]String languageID);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TfetchTransList_old(
                IntPtr ATFactory,
                [MarshalAs(UnmanagedType.LPWStr)] String sourceCoordinateSystemID,
                [MarshalAs(UnmanagedType.LPWStr)] String sourceCoordinateSystemZN,
                [MarshalAs(UnmanagedType.LPWStr)] String sourceVerticalSystemID,
                [MarshalAs(UnmanagedType.LPWStr)] String sourceVerticalSystemZN,
                [MarshalAs(UnmanagedType.LPWStr)] String sourceGeoidID,
                [MarshalAs(UnmanagedType.LPWStr)] String targetCoordinateSystemID,
                [MarshalAs(UnmanagedType.LPWStr)] String targetCoordinateSystemZN,
                [MarshalAs(UnmanagedType.LPWStr)] String targetVerticalSystemID,
                [MarshalAs(UnmanagedType.LPWStr)] String targetVerticalSystemZN,
                [MarshalAs(UnmanagedType.LPWStr)] String targetGeoidID,
                [MarshalAs(UnmanagedType.LPWStr)] String languageID);

        /// <summary>
        /// Returns a pointer to a native string of geoids for one vertical system, in the requested
        /// language.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TfetchGeoids(
                    IntPtr ATFactory,
                    [MarshalAs(UnmanagedType.LPStr)]String VerticalSystemID,
                    [MarshalAs(UnmanagedType.LPStr)]String VerticalSystemZN,
                    [MarshalAs(UnmanagedType.LPStr)]String languageID);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TfetchGeoids_old(
                    IntPtr ATFactory,
                    [MarshalAs(UnmanagedType.LPWStr)] String VerticalSystemID,
                    [MarshalAs(UnmanagedType.LPWStr)] String VerticalSystemZN,
                    [MarshalAs(UnmanagedType.LPWStr)] String languageID);

        /// <summary>
        /// The returned pointer is not used by the SetDataPath wrapper.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TSetDataPath([MarshalAs(UnmanagedType.LPStr)]String initString);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr TSetDataPath_old([MarshalAs(UnmanagedType.LPWStr)] String initString);

        /// <summary>
        /// Global setter with no factory argument, so the epoch applies across the library.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void TSetTransformationEpoch(double Epoch);

        #endregion

        #region Geodesy

        // int geod_init(struct geod_geodesic* g, double a, double f);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Tgeod_init
        (
            ref R_geod_geodesic g, 
            double a,
            double f
        );

        // void geod_direct(
        //        const struct geod_geodesic* g1,
        //        double lat1, double lon1, double azi1, double s12, 
        //        double* plat2, double* plon2, double* pazi2);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Tgeod_direct
        (
            ref R_geod_geodesic g,
            double lat1,
            double lon1,
            double azi1,
            double s12,
            out double plat2,
            out double plon2,
            out double pazi2
        );
/*
        void geod_inverse(
            const struct geod_geodesic* g1,
            double lat1, double lon1, double lat2, double lon2,
            double* ps12, double* pazi1, double* pazi2);
*/
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Tgeod_inverse
        (
            ref R_geod_geodesic g,
            double lat1,
            double lon1,
            double lat2,
            double lon2,
            out double ps12,
            out double pazi1,
            out double pazi2
        );

        #endregion

        #endregion

        #region Variables

        /// <summary>
        /// Wide-string delegates; Load assigns these only when IsCSTransLibDllOld is true, leaving
        /// the "_new" counterparts null.
        /// </summary>
        private static TfetchTransList_old fetchTransList_old;
        private static TfetchGeoids_old fetchGoids_old;

        private static TSetDataPath_old SetDataPath_old;

        private static TCSTBaseCreate_old CSTBaseCreate_old;

        private static TCSTFactoryCreate_old CSTFactoryCreate_old;

        /// <summary>
        /// ANSI-string delegates; Load assigns these only when IsCSTransLibDllOld is false, leaving
        /// the "_old" counterparts null.
        /// </summary>
        private static TfetchTransList fetchTransList_new;
        private static TfetchGeoids fetchGoids_new;

        private static TSetDataPath SetDataPath_new;

        private static TCSTBaseCreate CSTBaseCreate_new;

        private static TCSTFactoryCreate CSTFactoryCreate_new;

        /// <summary>
        /// Module handle from LoadLibrary; zero means no library has been loaded.
        /// </summary>
        public static IntPtr CSTransLibDll = (IntPtr)0;
        /// <summary>
        /// Selects the "_old" or "_new" delegate set; set by Load and read by every string wrapper,
        /// so Load must run first.
        /// </summary>
        private static bool IsCSTransLibDllOld = false;

        /// <summary>
        /// Declared Cdecl, unlike the other delegates, and used only inside Load to read the
        /// version.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr TGetVersionString();

        /// <summary>
        /// These delegates pass no strings, so a single binding serves both old and new libraries.
        /// </summary>
        public static TCSTBforward CSTBforward;
        public static TCSTBforward_t CSTBforward_t;

        public static TCSTBaseDestroy CSTBaseDestroy;

        public static TCSTFClearMapFL CSTFClearMapFL;

        public static TCSTFDelete CSTFDelete;

        public static TSetTransformationEpoch SetTransformationEpoch;

        /// <summary>
        /// Geodesic routines exported by the same library; geod_init fills the R_geod_geodesic
        /// value that geod_direct and geod_inverse then read, so it must be called first on each
        /// struct.
        /// </summary>
        public static Tgeod_init geod_init;
        public static Tgeod_inverse geod_inverse;
        public static Tgeod_direct geod_direct;

        #endregion

        /// <summary>
        /// Splits a dotted version into its numeric parts; a part that does not parse as int is
        /// dropped without leaving a gap, so "2.6.x.1" gives [2, 6, 1] and an empty string gives an
        /// empty list.
        /// </summary>
        private static List<int> ParseVersion(String AV)
        {
            int v;
            String S = "";
            List<int> Vers = new List<int>();
            // Accumulates characters until a dot, so consecutive dots produce an empty part, which
            // TryParse rejects.
            for (int i = 0; i < AV.Length; i++)
            {
                if (AV[i] == '.')
                {
                    if (int.TryParse(S, out v))
                        Vers.Add(v);
                    S = "";
                }
                else
                    S += AV[i];
            }
            // The text after the last dot has no terminating dot, so it is parsed here after the
            // loop.
            if (int.TryParse(S, out v))
                Vers.Add(v);
            return Vers;
        }

        /// <summary>
        /// Returns negative, zero or positive like CompareTo; for example "2.6.3.60000" against
        /// "2.6.3.61111" parses to four parts each, the first three match and 60000 &lt; 61111
        /// gives a negative result.
        /// </summary>
        private static int CompareVersion(String AL, String AR)
        {
            List<int> LVers = ParseVersion(AL);
            List<int> RVers = ParseVersion(AR);
            // Lists of different lengths are ordered by the count difference alone; only
            // equal-length lists are compared part by part.
            int VC = LVers.Count - RVers.Count;
            if (VC == 0)
                for (int i = 0; i < LVers.Count; i++)
                {
                    // The first differing part decides the result; equal lists fall through and
                    // return zero.
                    VC = LVers[i].CompareTo(RVers[i]);
                    if (VC != 0)
                        return VC;
                }
            return VC;
        }

        /// <summary>
        /// Returns true only when the file exists, the library loads and every required export
        /// resolves; a false return after the library has loaded leaves CSTransLibDll set and any
        /// delegates bound so far.
        /// </summary>
        public static bool Load()
        {
            String path = ReportsDLL.FilePathUtility.GetCSTransFullFileName();
            // Missing file ends Load before any native call, leaving CSTransLibDll at zero.
            if (!File.Exists(path))
            {
                return false;
            }

            // A zero handle counts as failure and triggers one retry with another path.
            CSTransLibDll = NativeMethods.LoadLibrary(path);
            if (CSTransLibDll == (IntPtr)0)
            {
                // Retries with "Win32" replaced by "Win64" in the path; if the path has no
                // "Win32", the same path is tried again.
                path = path.Replace("Win32", "Win64");
                if (!File.Exists(path))
                    return false;
                CSTransLibDll = NativeMethods.LoadLibrary(path);
                if (CSTransLibDll == (IntPtr)0)
                    return false;
            }
            // A library without this export is marked old; the version check must come before the
            // bindings below because each string delegate is bound according to
            // IsCSTransLibDllOld.
            IntPtr pGetVersionString = NativeMethods.GetProcAddress(CSTransLibDll, "?GetVersionString@@YAPBDXZ");
            if (pGetVersionString == IntPtr.Zero)
                IsCSTransLibDllOld = true;
            else
            {
                TGetVersionString GetVersionString = (TGetVersionString)Marshal.GetDelegateForFunctionPointer(pGetVersionString, typeof(TGetVersionString));
                // Versions below 2.6.3.61111, compared by CompareVersion, are treated as old and
                // use the wide-string delegates.
                IsCSTransLibDllOld = CompareVersion(Marshal.PtrToStringAnsi(GetVersionString()), "2.6.3.61111") < 0;
            }

            // Each export is looked up first under its decorated stdcall name, whose "@N" suffix
            // is the byte size of the arguments on 32-bit (here 12 pointer-sized arguments, 12 × 4
            // = 48), then under the plain name.
            IntPtr pfetchTransList = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransFactory_fetchTransList@48");
            if (pfetchTransList == IntPtr.Zero)
            {
                // Fallback to the undecorated export name; if neither is found, Load fails.
                pfetchTransList = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransFactory_fetchTransList");
                if (pfetchTransList == IntPtr.Zero)
                    return false;
            }
            // The same entry point is bound to whichever delegate type matches the library's
            // string convention.
            if (IsCSTransLibDllOld)
                fetchTransList_old = (TfetchTransList_old)Marshal.GetDelegateForFunctionPointer(pfetchTransList, typeof(TfetchTransList_old));
            else
                fetchTransList_new = (TfetchTransList)Marshal.GetDelegateForFunctionPointer(pfetchTransList, typeof(TfetchTransList));

            IntPtr pfetchGoids = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransFactory_fetchGeoids@16");
            if (pfetchGoids == IntPtr.Zero)
            {
                pfetchGoids = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransFactory_fetchGeoids");
                if (pfetchGoids == IntPtr.Zero)
                    return false;
            }
            if (IsCSTransLibDllOld)
                fetchGoids_old = (TfetchGeoids_old)Marshal.GetDelegateForFunctionPointer(pfetchGoids, typeof(TfetchGeoids_old));
            else
                fetchGoids_new = (TfetchGeoids)Marshal.GetDelegateForFunctionPointer(pfetchGoids, typeof(TfetchGeoids));

            IntPtr pSetDataPath = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransBase_SetDataPath@4");
            if (pSetDataPath == IntPtr.Zero)
            {
                pSetDataPath = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransBase_SetDataPath");
                if (pSetDataPath == IntPtr.Zero)
                    return false;
            }
            if (IsCSTransLibDllOld)
                SetDataPath_old = (TSetDataPath_old)Marshal.GetDelegateForFunctionPointer(pSetDataPath, typeof(TSetDataPath_old));
            else
                SetDataPath_new = (TSetDataPath)Marshal.GetDelegateForFunctionPointer(pSetDataPath, typeof(TSetDataPath));

            IntPtr pCSTBaseCreate = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransFactory_create@4");
            if (pCSTBaseCreate == IntPtr.Zero)
            {
                pCSTBaseCreate = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransFactory_create");
                if (pCSTBaseCreate == IntPtr.Zero)
                    return false;
            }
            if (IsCSTransLibDllOld)
                CSTBaseCreate_old = (TCSTBaseCreate_old)Marshal.GetDelegateForFunctionPointer(pCSTBaseCreate, typeof(TCSTBaseCreate_old));
            else
                CSTBaseCreate_new = (TCSTBaseCreate)Marshal.GetDelegateForFunctionPointer(pCSTBaseCreate, typeof(TCSTBaseCreate));

            IntPtr pCSTFactoryCreate = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_new_CSTransFactory@4");
            if (pCSTFactoryCreate == IntPtr.Zero)
            {
                pCSTFactoryCreate = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_new_CSTransFactory");
                if (pCSTFactoryCreate == IntPtr.Zero)
                    return false;
            }
            if (IsCSTransLibDllOld)
                CSTFactoryCreate_old = (TCSTFactoryCreate_old)Marshal.GetDelegateForFunctionPointer(pCSTFactoryCreate, typeof(TCSTFactoryCreate_old));
            else
                CSTFactoryCreate_new = (TCSTFactoryCreate)Marshal.GetDelegateForFunctionPointer(pCSTFactoryCreate, typeof(TCSTFactoryCreate));

            IntPtr pCSTBforward = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransBase_forward@40");
            if (pCSTBforward == IntPtr.Zero)
            {
                pCSTBforward = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransBase_forward");
                if (pCSTBforward == IntPtr.Zero)
                    return false;
            }
            // Non-string exports are bound with one delegate type regardless of the version flag.
            CSTBforward = (TCSTBforward)Marshal.GetDelegateForFunctionPointer(pCSTBforward, typeof(TCSTBforward));

            IntPtr pCSTBforward_t = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransBase_forward_t@48");
            if (pCSTBforward_t == IntPtr.Zero)
            {
                pCSTBforward_t = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransBase_forward_t");
                if (pCSTBforward_t == IntPtr.Zero)
                    return false;
            }
            CSTBforward_t = (TCSTBforward_t)Marshal.GetDelegateForFunctionPointer(pCSTBforward_t, typeof(TCSTBforward_t));

            IntPtr pCSTBaseDestroy = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransFactory_destroy@4");
            if (pCSTBaseDestroy == IntPtr.Zero)
            {
                pCSTBaseDestroy = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransFactory_destroy");
                if (pCSTBaseDestroy == IntPtr.Zero)
                    return false;
            }
            CSTBaseDestroy = (TCSTBaseDestroy)Marshal.GetDelegateForFunctionPointer(pCSTBaseDestroy, typeof(TCSTBaseDestroy));

            IntPtr pCSTFClearMapFL = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransFactory_ClearMapFileList@0");
            if (pCSTFClearMapFL == IntPtr.Zero)
            {
                pCSTFClearMapFL = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransFactory_ClearMapFileList");
                if (pCSTFClearMapFL == IntPtr.Zero)
                    return false;
            }
            CSTFClearMapFL = (TCSTFClearMapFL)Marshal.GetDelegateForFunctionPointer(pCSTFClearMapFL, typeof(TCSTFClearMapFL));

            IntPtr pCSTFDelete = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_delete_CSTransFactory@4");
            if (pCSTFDelete == IntPtr.Zero)
            {
                pCSTFDelete = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_delete_CSTransFactory");
                if (pCSTFDelete == IntPtr.Zero)
                    return false;
            }
            CSTFDelete = (TCSTFDelete)Marshal.GetDelegateForFunctionPointer(pCSTFDelete, typeof(TCSTFDelete));

            IntPtr pSetTransformationEpoch = NativeMethods.GetProcAddress(CSTransLibDll, "_CSharp_CSTransFactory_SetTransformationEpoch@8");
            if (pSetTransformationEpoch == IntPtr.Zero)
            {
                pSetTransformationEpoch = NativeMethods.GetProcAddress(CSTransLibDll, "CSharp_CSTransFactory_SetTransformationEpoch");
                if (pSetTransformationEpoch == IntPtr.Zero)
                    return false;
            }
            SetTransformationEpoch = (TSetTransformationEpoch)Marshal.GetDelegateForFunctionPointer(pSetTransformationEpoch, typeof(TSetTransformationEpoch));

            // Suffix @20 matches a 4-byte struct pointer plus two 8-byte doubles.
            IntPtr pgeod_init = NativeMethods.GetProcAddress(CSTransLibDll, "_geod_init@20");
            if (pgeod_init == IntPtr.Zero)
            {
                pgeod_init = NativeMethods.GetProcAddress(CSTransLibDll, "geod_init");
                if (pgeod_init == IntPtr.Zero)
                    return false;
            }
            geod_init = (Tgeod_init)Marshal.GetDelegateForFunctionPointer(pgeod_init, typeof(Tgeod_init));

            IntPtr pgeod_inverse = NativeMethods.GetProcAddress(CSTransLibDll, "_geod_inverse@48");
            if (pgeod_inverse == IntPtr.Zero)
            {
                pgeod_inverse = NativeMethods.GetProcAddress(CSTransLibDll, "geod_inverse");
                if (pgeod_inverse == IntPtr.Zero)
                    return false;
            }
            geod_inverse = (Tgeod_inverse)Marshal.GetDelegateForFunctionPointer(pgeod_inverse, typeof(Tgeod_inverse));

            IntPtr pgeod_direct = NativeMethods.GetProcAddress(CSTransLibDll, "_geod_direct@48");
            if (pgeod_direct == IntPtr.Zero)
            {
                pgeod_direct = NativeMethods.GetProcAddress(CSTransLibDll, "geod_direct");
                if (pgeod_direct == IntPtr.Zero)
                    return false;
            }
            geod_direct = (Tgeod_direct)Marshal.GetDelegateForFunctionPointer(pgeod_direct, typeof(Tgeod_direct));

            // Runs last because it goes through the SetDataPath wrapper, which needs
            // IsCSTransLibDllOld and the matching delegate already set; the path is the folder of
            // the coordinate-system database with a trailing backslash.
            SetDataPath(Path.GetDirectoryName(ReportsDLL.FilePathUtility.GetCoordinateSystemDBFullFileName()) + "\\");

            // Success means every delegate used by the wrappers is bound.
            return true;
        }

        /// <summary>
        /// Releases the module when one was loaded; delegates bound by Load point into it, so they
        /// must not be called after this.
        /// </summary>
        public static void Free()
        {
            // Close last Library instance.
            if (CSTransLibDll != IntPtr.Zero)
                NativeMethods.FreeLibrary(CSTransLibDll);
        }

        // CSTransFactory
        public static string fetchTransList(IntPtr ATFactory,
                    String SCSID,
                    String SCSZN,
                    String SVCSID,
                    String SVCSZN,
                    String SGID,
                    String TCSID,
                    String TCSZN,
                    String TVCSID,
                    String TVCSZN,
                    String TGID,
                    String languageID)
        {
            // Old libraries take and return wide strings, so arguments pass unchanged and the
            // result is read with PtrToStringAuto.
            if (IsCSTransLibDllOld)
                return Marshal.PtrToStringAuto(fetchTransList_old(ATFactory, SCSID, SCSZN, SVCSID, SVCSZN, SGID, TCSID, TCSZN, 
                    TVCSID, TVCSZN, TGID, languageID));
            else
            {
                // The UTF-8 bytes are reread in the default code page; where that matches the ANSI
                // code page used by LPStr marshalling, the native side receives the UTF-8 byte
                // sequence.
                String SCSID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(SCSID));
                String SCSZN_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(SCSZN));
                String SVCSID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(SVCSID));
                String SVCSZN_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(SVCSZN));
                String SGID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(SGID));
                String TCSID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(TCSID));
                String TCSZN_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(TCSZN));
                String TVCSID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(TVCSID));
                String TVCSZN_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(TVCSZN));
                String TGID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(TGID));
                String languageID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(languageID));
                // Reverses the argument conversion: the ANSI result is turned back into bytes with
                // the default code page and decoded as UTF-8.
                return Encoding.UTF8.GetString(Encoding.Default.GetBytes(Marshal.PtrToStringAnsi(fetchTransList_new(ATFactory, SCSID_, SCSZN_, 
                    SVCSID_, SVCSZN_, SGID_, TCSID_, TCSZN_, TVCSID_, TVCSZN_, TGID_, languageID_))));
            }
        }

        /// <summary>
        /// Same dispatch and text conversion as fetchTransList, with three string arguments.
        /// </summary>
        public static string fetchGeoids(IntPtr ATFactory,
                            String VCSID,
                            String VCSZN,
                            String languageID)
        {
            if (IsCSTransLibDllOld)
                return Marshal.PtrToStringAuto(fetchGoids_old(ATFactory, VCSID, VCSZN, languageID));
            else
            {
                String VCSID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(VCSID));
                String VCSZN_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(VCSZN));
                String languageID_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(languageID));
                return Encoding.UTF8.GetString(Encoding.Default.GetBytes(Marshal.PtrToStringAnsi(fetchGoids_new(ATFactory, VCSID_, VCSZN_, languageID_))));
            }
        }

        /// <summary>
        /// Called by Load after binding; later calls go through the same version check.
        /// </summary>
        public static void SetDataPath(String path)
        {
            if (IsCSTransLibDllOld)
                SetDataPath_old(path);
            else
            {
                String path_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(path));
                SetDataPath_new(path_);
            }
        }

        /// <summary>
        /// Returns the native handle from whichever create delegate Load bound; the argument is
        /// converted as in the other new-library wrappers.
        /// </summary>
        public static IntPtr CSTBaseCreate(String ADatum)
        {
            if (IsCSTransLibDllOld)
                return CSTBaseCreate_old(ADatum);
            else
            {
                String ADatum_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(ADatum));
                return CSTBaseCreate_new(ADatum_);
            }
        }

        /// <summary>
        /// Returns the factory pointer used by fetchTransList, fetchGeoids and
        /// CSTFactoryCreateNewDestroy.
        /// </summary>
        public static IntPtr CSTFactoryCreate(String ACSDB)
        {
            if (IsCSTransLibDllOld)
                return CSTFactoryCreate_old(ACSDB);
            else
            {
                String ACSDB_ = Encoding.Default.GetString(Encoding.UTF8.GetBytes(ACSDB));
                return CSTFactoryCreate_new(ACSDB_);
            }
        }

        /// <summary>
        /// Releases a factory returned by CSTFactoryCreate; the results of both native calls are
        /// discarded.
        /// </summary>
        public static void CSTFactoryCreateNewDestroy(IntPtr CSTF)
        {
            // The library-wide map file list is cleared before the factory is deleted.
            CSTFClearMapFL();
            CSTFDelete(CSTF);
        }
    }
}

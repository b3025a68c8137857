/*
 * Loads CSTrans and then CSTransCoGo, stopping at the first failure. Frees the base system factory
 * before both.
 */
using CSTransform;

namespace ReportsDLL
{
    class CSTransCommonFunc
    {
        public static bool CSTransLoad()
        {
            if (!CSTrans.Load())
            {
                return false;
            }
            return CSTransCoGo.Load();
        }

        public static void CSTransFree()
        {
            CoordSysBasic.FreeTranFactory();
            CSTrans.Free();
            CSTransCoGo.Free();
        }
    }
}

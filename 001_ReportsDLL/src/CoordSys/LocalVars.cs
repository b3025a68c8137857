/*
 * Holds one static flag, false by default, which CSTF reads and writes.
 */
namespace CSTransform
{
    class LocalVars
    {
        static bool CSTransFactory = false;

        public static bool CSTF { get => CSTransFactory; set => CSTransFactory = value; }
    }
}

/*
 * Declares enumerations used as indexes for coordinate-system kinds, axes, geodesic vector values,
 * error components and scale factors, plus a flat struct of doubles and the three kernel32 imports
 * that CSTransCoGo uses to load a library, find its exports and free it.
 */
using System;
using System.Runtime.InteropServices;

namespace CSTransform
{
    public enum CSAxis
    {
        X = 0,
        Y = 1,
        Z = 2
    }
    public enum CSType
    {
        ECEF = 0,
        GEO = 1,  // Geodetic Coordinate (i.e. Lat/Long/Height)
        GRID = 2,
        LOCAL = 3
    }
    public enum CSVectGeoData
    {
        EllipsoidalDist = 0,
        Azimuth_F,
        Azimuth_B,
        ElevAngle_F,
        ElevAngle_B,
    }
    /// <summary>
    /// C# structs are laid out sequentially by default, so these doubles sit in memory in
    /// declaration order; the numbered groups of 6, 15 and 21 fields stand in for fixed arrays and
    /// must keep their order.
    /// </summary>
    public struct R_geod_geodesic
    {
        public double a;
        public double f;

        public double f1;
        public double e2;
        public double ep2;
        public double n;
        public double b;
        public double c2;
        public double etol2;

        public double A3x0;
        public double A3x1;
        public double A3x2;
        public double A3x3;
        public double A3x4;
        public double A3x5;

        public double C3x0;
        public double C3x1;
        public double C3x2;
        public double C3x3;
        public double C3x4;
        public double C3x5;
        public double C3x6;
        public double C3x7;
        public double C3x8;
        public double C3x9;
        public double C3x10;
        public double C3x11;
        public double C3x12;
        public double C3x13;
        public double C3x14;

        public double A3xC4x0;
        public double A3xC4x1;
        public double A3xC4x2;
        public double A3xC4x3;
        public double A3xC4x4;
        public double A3xC4x5;
        public double A3xC4x6;
        public double A3xC4x7;
        public double A3xC4x8;
        public double A3xC4x9;
        public double A3xC4x10;
        public double A3xC4x11;
        public double A3xC4x12;
        public double A3xC4x13;
        public double A3xC4x14;
        public double A3xC4x15;
        public double A3xC4x16;
        public double A3xC4x17;
        public double A3xC4x18;
        public double A3xC4x19;
        public double A3xC4x20;

    }
    public enum CSError
    {
        CovX = 0,
        CovY = 1,
        CovZ = 2,
        CovXY = 3,
        CovYZ = 4,
        CovXZ = 5,
        SigmaX = 6,
        SigmaY = 7,
        SigmaZ = 8,
        CorXY = 9,
        CorXZ = 10,
        CorYZ = 11
    }
    public enum CSScaleFactor
    {
        CombinedGroundFactor = 0,
        ElevationFactor,
        GridScaleFactor,
        /// <summary>
        /// Same order as the four out values of CSTransCoGo.GetScaleAndConvergence.
        /// </summary>
        Convergence        
    }

    /// <summary>
    /// LoadLibrary and GetProcAddress return IntPtr.Zero on failure, which CSTransCoGo.Load tests
    /// after each call.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);
    }
}

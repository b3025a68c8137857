/*
 * Holds one native base-transformation handle created from an init string and pushes coordinate
 * triples through it. IsCreated tells callers whether creation gave a non-zero handle. forward and
 * forward_t preset their outputs to NaN and return the native call's result. Free destroys the
 * handle and sets the field back to zero, so IsCreated reports false afterwards.
 */
using System;

namespace ReportsDLL
{
    class CSTransBaseCommon
    {
        /// <summary>
        /// IntPtr.Zero means no handle; IsCreated tests exactly this value.
        /// </summary>
        IntPtr Transformation = IntPtr.Zero;

        public CSTransBaseCommon (string initString)
        {
            Transformation = CSTransform.CSTrans.CSTBaseCreate(initString);
        }

        public bool IsCreated()
        {
            if (Transformation != IntPtr.Zero)
                return true;
            else
                return false; 
        }

        public void Free()
        {
            if (Transformation != null)
            {
                CSTransform.CSTrans.CSTBaseDestroy(Transformation);
                Transformation = IntPtr.Zero;
            } 
        }

        public bool forward (double xIn, double yIn, double zIn, out double xOut, out double yOut, out double zOut)
        {
            bool b = false;
            xOut = double.NaN;
            yOut = double.NaN;
            zOut = double.NaN;

            if (Transformation != null)
            {                
                b = CSTransform.CSTrans.CSTBforward(Transformation, xIn, yIn, zIn, out xOut, out yOut, out zOut);
            } 

            return b;
        } 


        /// <summary>
        /// tIn and tOut are passed by reference, so the native call may read and update both
        /// alongside the coordinates.
        /// </summary>
        public bool forward_t ( double xIn, double yIn, double zIn, ref double tIn, out double xOut, out double yOut, out double zOut, ref double tOut)
        {
            bool b = false;
            xOut = double.NaN;
            yOut = double.NaN;
            zOut = double.NaN;

            if (Transformation != null)
            {
                b = CSTransform.CSTrans.CSTBforward_t(Transformation, xIn, yIn, zIn, ref tIn, out xOut, out yOut, out zOut, ref tOut);
            }

            return b;
        } 
    }
}

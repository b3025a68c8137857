/*
 * Owns one native transformation factory opened from a database path and uses it to look up
 * transformation lists. The constructor creates the handle. fetchTransList sends source and target
 * descriptions plus a language code to the native library and returns the string it gives back.
 * SetTransformationEpoch forwards an epoch through a static CSTrans call that does not take the
 * handle. Free passes the handle to the native destroy call.
 */
using System;
using CSTransform;


namespace ReportsDLL
{
    class CSTransFactoryCommon
    {
        IntPtr TransFactory = IntPtr.Zero;

        public CSTransFactoryCommon (string database)
        {
            if (TransFactory == IntPtr.Zero )
            {
                TransFactory = CSTrans.CSTFactoryCreate(database);
            }
        }

        public void SetTransformationEpoch (double AEpoch )
        {
            if (TransFactory != null)
            {
                CSTrans.SetTransformationEpoch(AEpoch);                
            }
        }

        /// <summary>
        /// Each side is described by a coordinate system ID and ZN, a vertical system ID and ZN,
        /// and a geoid ID, source first and then target, with languageID last; the argument order
        /// must match the native signature exactly.
        /// </summary>
        public String fetchTransList(string sourceCoordinateSystemID, string sourceCoordinateSystemZN,
                                                   string sourceVerticalSystemID, string sourceVerticalSystemZN,
                                                   string sourceGeoidID,
                                                   string targetCoordinateSystemID, string targetCoordinateSystemZN,
                                                   string targetVerticalSystemID, string targetVerticalSystemZN,
                                                   string targetGeoidID,
                                                   string languageID            
                                                   )            
        {
            // The result starts as an empty string and is replaced by whatever the native lookup
            // returns.
            System.String s = "";
            if ( TransFactory != null)
            {
                s = CSTrans.fetchTransList(TransFactory,
                                          sourceCoordinateSystemID, sourceCoordinateSystemZN,
                                          sourceVerticalSystemID, sourceVerticalSystemZN,
                                          sourceGeoidID,
                                          targetCoordinateSystemID, targetCoordinateSystemZN,
                                          targetVerticalSystemID, targetVerticalSystemZN,
                                          targetGeoidID,
                                          languageID);                
            } 

            return s;
        } 

        public void Free()
        {
            if (TransFactory != null)
            {
                CSTrans.CSTFactoryCreateNewDestroy(TransFactory);
            }
        }



    } 
}

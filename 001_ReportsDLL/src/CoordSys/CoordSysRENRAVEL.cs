/*
 * Reads an XML file of coordinate systems into a list of CoordSys objects. GetCoordSys
 * deserializes the file with XmlSerializer and loads the top-level entries first. It then walks
 * nested folders recursively through AddCSFolderToList, so folders are visited depth first.
 * GetDatum turns each entry's datum element into a definition string, and any entry that
 * GetCoorSys rejects is freed and left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CoordSysByCoords;
using ReportsDLL;

namespace CSTransform
{
    class CoordSysRENRAVEL
    {
        public static List<CoordSys> GetCoordSys(String JCSFN)
        {
            List<CoordSys> res = new List<CoordSys>();

            //Open the stream and read it back.
            StreamReader fs = new StreamReader(JCSFN);
            XmlSerializer als = new XmlSerializer(typeof(RENRAVEL.Document));
            RENRAVEL.Document doc;
            doc = (RENRAVEL.Document)als.Deserialize(fs);
            als = null;

            RENRAVEL.CoordinateSystems csys = doc.CoordinateSystems;

            // Either collection may be null when the XML has no such elements, so each one is
            // checked before it is iterated.
            if (csys.CoordSys != null)
                foreach (RENRAVEL.CoordSys cs in csys.CoordSys)
                {
                    CoordSys cs1 = new CoordSys();
                    if (cs1.GetCoorSys(cs.name, GetDatum(cs.datum)))
                        res.Add(cs1);
                    else
                        cs1.Free();
                }

            if (csys.Folder != null)
                foreach (RENRAVEL.FolderType Folder in csys.Folder)
                {
                    AddCSFolderToList(res, Folder);
                }

            // The reader is closed only after every entry has been loaded.
            fs.Close();
            fs.Dispose();

            return res;
        }

        /// <summary>
        /// A folder's own systems are added before its subfolders are visited, so entries from a
        /// parent always come before entries from its children.
        /// </summary>
        private static void AddCSFolderToList(List<CoordSys> res, RENRAVEL.FolderType Folder)
        {
            if (Folder.CoordSys != null)
                foreach (RENRAVEL.CoordSys cs in Folder.CoordSys)
                {
                    CoordSys cs1 = new CoordSys();
                    if (cs1.GetCoorSys(cs.name, GetDatum(cs.datum)))
                        res.Add(cs1);
                    else
                        cs1.Free();
                }
            if (Folder.Folder != null)
                foreach (RENRAVEL.FolderType Fol in Folder.Folder)
                {
                    AddCSFolderToList(res, Fol);
                }
        }


        /// <summary>
        /// Returns the first item whose runtime type name, without namespace, exactly equals
        /// ClassName, or null when none matches.
        /// </summary>
        public static Object GetObjectByClassName(Object[] Items, String ClassName)
        {
            Object res = null;
            foreach (var ch in Items)
            {
                if (ch.GetType().Name == ClassName)
                    return ch;
            }
            return res;
        }

        /// <summary>
        /// The datum is cast to an XmlNode array, as XmlSerializer supplies for untyped content.
        /// Only the first node is read: its parent's inner XML, which is the full content of the
        /// datum element, is returned. An empty array gives "".
        /// </summary>
        public static String GetDatum(Object datum)
        {
            foreach (XmlNode node in (XmlNode[])datum)
            {
                return node.ParentNode.InnerXml;
            }
            return "";
        }
        
    }
}

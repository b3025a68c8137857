// A plain stand-in for Stimulsoft Reports (not the real product): the licence key and the JSON to DataSet converter.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stimulsoft.Base
{
    /// <summary>
    /// The licence key. The stand-in takes no key as valid: every rendered report starts with a trial notice.
    /// </summary>
    public static class StiLicense
    {
        public static string Key { get; set; }
    }

    public static class StiJsonToDataSetConverter
    {
        /// <summary>
        /// A JSON file as a DataSet: each top-level array of objects is a table named by its property; a nested value
        /// is kept as its JSON text. Column types: long, double, bool or string.
        /// </summary>
        public static DataSet GetDataSetFromFile(string APath)
        {
            JObject Root;
            using (JsonTextReader Reader = new JsonTextReader(new StreamReader(APath, Encoding.UTF8)))
            {
                Reader.DateParseHandling = DateParseHandling.None;
                Root = JObject.Load(Reader);
            }
            DataSet Data = new DataSet(Path.GetFileNameWithoutExtension(APath));
            foreach (JProperty Prop in Root.Properties())
                if (Prop.Value is JArray && ((JArray)Prop.Value).All(T => T is JObject))
                    AddTable(Data, Prop.Name, ((JArray)Prop.Value).Cast<JObject>().ToList());
            return Data;
        }

        static void AddTable(DataSet AData, string AName, List<JObject> ARows)
        {
            DataTable Table = AData.Tables.Add(AName);
            foreach (string Name in ARows.SelectMany(R => R.Properties()).Select(P => P.Name).Distinct())
                Table.Columns.Add(Name, ColumnType(ARows.Select(R => R[Name])));
            foreach (JObject Row in ARows)
            {
                DataRow DR = Table.NewRow();
                foreach (DataColumn Col in Table.Columns)
                {
                    JToken T = Row[Col.ColumnName];
                    if (T == null || T.Type == JTokenType.Null)
                        DR[Col] = DBNull.Value;
                    else if (T is JValue)
                        DR[Col] = Convert.ChangeType(((JValue)T).Value, Col.DataType, CultureInfo.InvariantCulture);
                    else
                        DR[Col] = T.ToString(Formatting.None);
                }
                Table.Rows.Add(DR);
            }
        }

        /// <summary>
        /// long when every value is an integer, double when every value is a number, bool when every value is a
        /// boolean, else string (nulls aside).
        /// </summary>
        static Type ColumnType(IEnumerable<JToken> AValues)
        {
            List<JTokenType> Kinds = AValues.Where(T => T != null && T.Type != JTokenType.Null).Select(T => T.Type).Distinct().ToList();
            if (Kinds.Count == 0)
                return typeof(string);
            if (Kinds.All(K => K == JTokenType.Integer))
                return typeof(long);
            if (Kinds.All(K => K == JTokenType.Integer || K == JTokenType.Float))
                return typeof(double);
            if (Kinds.All(K => K == JTokenType.Boolean))
                return typeof(bool);
            return typeof(string);
        }
    }
}

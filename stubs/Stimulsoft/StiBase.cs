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
        /// A JSON file as a DataSet: each top-level array of objects is a table named by its property, each top-level
        /// object a one-row table, the top-level plain values one row of the table "root". A nested object's values are
        /// columns named Parent_Child; a nested array is kept as its JSON text. Column types: long, double, bool or string.
        /// </summary>
        public static DataSet GetDataSetFromFile(string APath)
        {
            JToken Root;
            using (JsonTextReader Reader = new JsonTextReader(new StreamReader(APath, Encoding.UTF8)))
            {
                Reader.DateParseHandling = DateParseHandling.None;
                Reader.FloatParseHandling = FloatParseHandling.Double;
                Root = JToken.ReadFrom(Reader);
            }
            DataSet Data = new DataSet(Path.GetFileNameWithoutExtension(APath));
            if (Root is JArray)
            {
                AddTable(Data, "root", ((JArray)Root).OfType<JObject>());
                return Data;
            }
            JObject Plain = new JObject();
            foreach (JProperty Prop in ((JObject)Root).Properties())
            {
                if (Prop.Value is JArray && ((JArray)Prop.Value).All(T => T is JObject))
                    AddTable(Data, Prop.Name, ((JArray)Prop.Value).Cast<JObject>());
                else if (Prop.Value is JObject)
                    AddTable(Data, Prop.Name, new JObject[] { (JObject)Prop.Value });
                else
                    Plain.Add(Prop.Name, Prop.Value);
            }
            if (Plain.Count > 0)
                AddTable(Data, "root", new JObject[] { Plain });
            return Data;
        }

        static void AddTable(DataSet AData, string AName, IEnumerable<JObject> ARows)
        {
            List<Dictionary<string, JToken>> Rows = new List<Dictionary<string, JToken>>();
            List<string> Names = new List<string>();
            foreach (JObject Obj in ARows)
            {
                Dictionary<string, JToken> Row = new Dictionary<string, JToken>();
                Flatten(Obj, "", Row, Names);
                Rows.Add(Row);
            }
            DataTable Table = AData.Tables.Add(AName);
            foreach (string Name in Names)
                Table.Columns.Add(Name, ColumnType(Rows.Select(R => R.ContainsKey(Name) ? R[Name] : null)));
            foreach (Dictionary<string, JToken> Row in Rows)
            {
                DataRow DR = Table.NewRow();
                foreach (DataColumn Col in Table.Columns)
                {
                    JToken T;
                    if (!Row.TryGetValue(Col.ColumnName, out T) || T.Type == JTokenType.Null)
                        DR[Col] = DBNull.Value;
                    else if (T is JValue && Col.DataType != typeof(string))
                        DR[Col] = Convert.ChangeType(((JValue)T).Value, Col.DataType, CultureInfo.InvariantCulture);
                    else if (T is JValue)
                        DR[Col] = Convert.ToString(((JValue)T).Value, CultureInfo.InvariantCulture);
                    else
                        DR[Col] = T.ToString(Formatting.None);
                }
                Table.Rows.Add(DR);
            }
        }

        static void Flatten(JObject AObj, string APrefix, Dictionary<string, JToken> ARow, List<string> ANames)
        {
            foreach (JProperty Prop in AObj.Properties())
            {
                if (Prop.Value is JObject)
                {
                    Flatten((JObject)Prop.Value, APrefix + Prop.Name + "_", ARow, ANames);
                    continue;
                }
                string Name = APrefix + Prop.Name;
                if (!ANames.Contains(Name))
                    ANames.Add(Name);
                ARow[Name] = Prop.Value;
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

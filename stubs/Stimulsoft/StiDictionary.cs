// A plain stand-in for Stimulsoft Reports (not the real product): the report dictionary, its variables and the functions.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Stimulsoft.Report.Dictionary
{
    public enum StiSelectionMode
    {
        FromVariable,
        Nothing,
        First
    }

    public enum StiVariableSortDirection
    {
        None,
        Asc,
        Desc
    }

    public enum StiItemsInitializationType
    {
        Items,
        Columns
    }

    public class StiDictionary
    {
        public StiDatabaseCollection Databases { get; } = new StiDatabaseCollection();
        public StiVariablesCollection Variables { get; }
        /// <summary>The data sources by table name, made by Synchronize.</summary>
        internal Dictionary<string, DataTable> DataSources = new Dictionary<string, DataTable>();

        internal StiDictionary(StiReport AReport)
        {
            Variables = new StiVariablesCollection(AReport);
        }

        /// <summary>
        /// Makes each registered table a data source under its table name.
        /// </summary>
        public void Synchronize()
        {
            DataSources.Clear();
            foreach (DataTable Table in Databases.Tables)
                DataSources[Table.TableName] = Table;
        }
    }

    /// <summary>
    /// The data registered with StiReport.RegData.
    /// </summary>
    public class StiDatabaseCollection
    {
        internal List<DataTable> Tables = new List<DataTable>();

        public void Clear()
        {
            Tables.Clear();
        }
    }

    public class StiVariablesCollection
    {
        internal List<StiVariable> Items = new List<StiVariable>();
        StiReport Report;

        internal StiVariablesCollection(StiReport AReport)
        {
            Report = AReport;
        }

        /// <summary>
        /// Adds AVariable, in place of a variable of the same name.
        /// </summary>
        public void Add(StiVariable AVariable)
        {
            Items.RemoveAll(V => V.Name == AVariable.Name);
            Items.Add(AVariable);
        }

        /// <summary>
        /// The variable named AName; a sub-report falls back to its parent's; null when none.
        /// </summary>
        public StiVariable this[string AName]
        {
            get
            {
                StiVariable Variable = Items.Find(V => V.Name == AName);
                if (Variable == null && Report.ParentReport != null)
                    return Report.ParentReport.Dictionary.Variables[AName];
                return Variable;
            }
        }
    }

    public class StiDialogInfo
    {
        public string[] Keys { get; set; }
        public string[] Values { get; set; }
        public StiVariableSortDirection SortDirection { get; set; }
        public bool AllowUserValues { get; set; } = true;
        public StiItemsInitializationType ItemsInitializationType { get; set; }
        public string KeysColumn { get; set; }
        public string ValuesColumn { get; set; }
    }

    public class StiVariable
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Description { get; set; }
        public Type Type { get; set; } = typeof(string);
        public bool RequestFromUser { get; set; }
        public StiSelectionMode Selection { get; set; }
        public string Value { get; set; }
        public StiDialogInfo DialogInfo { get; } = new StiDialogInfo();

        /// <summary>
        /// The items the user picks from: DialogInfo's Keys and Values, or with ItemsInitializationType Columns
        /// the columns of a data source that KeysColumn and ValuesColumn name ("Source.Column"), when AReport has it.
        /// </summary>
        internal void GetItems(StiReport AReport, out string[] AKeys, out string[] AValues)
        {
            AKeys = DialogInfo.Keys;
            AValues = DialogInfo.Values;
            if (DialogInfo.ItemsInitializationType != StiItemsInitializationType.Columns)
                return;
            string[] Keys = ColumnValues(AReport, DialogInfo.KeysColumn);
            if (Keys == null)
                return;
            AKeys = Keys;
            AValues = ColumnValues(AReport, DialogInfo.ValuesColumn) ?? Keys;
        }

        static string[] ColumnValues(StiReport AReport, string AColumn)
        {
            int Dot = AColumn == null ? -1 : AColumn.IndexOf('.');
            DataTable Table;
            if (Dot < 0 || !AReport.Dictionary.DataSources.TryGetValue(AColumn.Substring(0, Dot), out Table))
                return null;
            string Column = AColumn.Substring(Dot + 1);
            if (!Table.Columns.Contains(Column))
                return null;
            return Table.Rows.Cast<DataRow>().Select(R => Convert.ToString(R[Column], CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// The value the report renders with: Selection First takes the first key, otherwise Value; converted to Type
        /// (invariant culture) when it is not string and the text converts.
        /// </summary>
        internal object GetRenderValue(StiReport AReport)
        {
            string Res = Value;
            if (Selection == StiSelectionMode.First)
            {
                string[] Keys, Values;
                GetItems(AReport, out Keys, out Values);
                if (Keys != null && Keys.Length > 0)
                    Res = Keys[0];
            }
            if (Res != null && Type != null && Type != typeof(string))
            {
                try
                {
                    return Convert.ChangeType(Res, Type, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }
            }
            return Res;
        }
    }

    internal class StiFunction
    {
        public string Category;
        public string Group;
        public string Name;
        public string Description;
        public Type TypeOfFunction;
        public Type ReturnType;
        public Type[] ParamTypes;
        public string[] ParamNames;
    }

    /// <summary>
    /// The functions a template may call (global, like the real engine's): Name(arg, ...) calls the public static
    /// method Name of the type it was registered with that takes that many arguments.
    /// </summary>
    public static class StiFunctions
    {
        internal static List<StiFunction> Functions = new List<StiFunction>();

        public static void AddFunction(string ACategory, string AGroup, string AName, string ADescription, Type ATypeOfFunction,
            Type AReturnType, string AReturnDescription, Type[] AParamTypes, string[] AParamNames, string[] AParamDescriptions)
        {
            Functions.Add(new StiFunction
            {
                Category = ACategory, Group = AGroup, Name = AName, Description = ADescription, TypeOfFunction = ATypeOfFunction,
                ReturnType = AReturnType, ParamTypes = AParamTypes ?? new Type[0], ParamNames = AParamNames ?? new string[0]
            });
        }

        public static void RemoveFunction(string AName)
        {
            Functions.RemoveAll(F => F.Name == AName);
        }

        /// <summary>
        /// The public static methods AName with AArgCount parameters of the types AName was registered with.
        /// </summary>
        internal static List<MethodInfo> FindMethods(string AName, int AArgCount)
        {
            List<Type> Types = Functions.Where(F => F.Name == AName).Select(F => F.TypeOfFunction).Distinct().ToList();
            if (Types.Count == 0)
                throw new KeyNotFoundException("unknown function '" + AName + "'");
            List<MethodInfo> Methods = Types.SelectMany(T => T.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .Where(M => M.Name == AName && M.GetParameters().Length == AArgCount).ToList();
            if (Methods.Count == 0)
                throw new MissingMethodException("function '" + AName + "' has no overload with " + AArgCount + " arguments");
            return Methods;
        }

        /// <summary>
        /// Calls AName: the first overload whose parameter types the arguments have, else the first one they convert to.
        /// </summary>
        internal static object Invoke(string AName, object[] AArgs)
        {
            for (int i = 0; i < AArgs.Length; i++)
                if (AArgs[i] is DBNull)
                    AArgs[i] = null;
            List<MethodInfo> Methods = FindMethods(AName, AArgs.Length);
            for (int Pass = 0; Pass < 2; Pass++)
            {
                foreach (MethodInfo Method in Methods)
                {
                    ParameterInfo[] Params = Method.GetParameters();
                    object[] Args = new object[AArgs.Length];
                    bool Fits = true;
                    for (int i = 0; i < Args.Length && Fits; i++)
                        Fits = Pass == 0 ? Accepts(Params[i].ParameterType, AArgs[i], out Args[i]) : TryConvert(Params[i].ParameterType, AArgs[i], out Args[i]);
                    if (!Fits)
                        continue;
                    try
                    {
                        return Method.Invoke(null, Args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw new InvalidOperationException("function '" + AName + "' failed: " + ex.InnerException.Message, ex.InnerException);
                    }
                }
            }
            throw new ArgumentException("function '" + AName + "' has no overload that takes (" +
                string.Join(", ", AArgs.Select(A => A == null ? "null" : A.GetType().Name)) + ")");
        }

        static bool Accepts(Type AType, object AValue, out object AResult)
        {
            AResult = AValue;
            return AValue == null ? !AType.IsValueType : AType.IsInstanceOfType(AValue);
        }

        static bool TryConvert(Type AType, object AValue, out object AResult)
        {
            if (Accepts(AType, AValue, out AResult))
                return true;
            try
            {
                if (AType == typeof(DateTime) && AValue is string)
                    AResult = DateTime.Parse((string)AValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                else
                    AResult = Convert.ChangeType(AValue, AType, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

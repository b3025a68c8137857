// A plain stand-in for Stimulsoft Reports (not the real product): the template parser and renderer.
//
// Template rules: each line is written once with every {expression} replaced by its value; "{{" and "}}" write
// a brace. A line whose expressions name a column Source.Column is a data band: it is written once per row of the
// first data source it names (not at all when that source has no rows). An expression is a variable name, Source.Column,
// a number (123, -1.5, 2e3), a "string" (\" \\ \n \t escapes), this (the report) or Name(arg, ...), a function
// registered with StiFunctions.AddFunction. Values are written in the report culture; null and DBNull write nothing.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
    internal enum TEExprKind
    {
        Constant,
        This,
        Variable,
        Column,
        Call
    }

    internal class StiExpression
    {
        public TEExprKind Kind;
        public object Value;
        public string Name;
        public string Column;
        public List<StiExpression> Args = new List<StiExpression>();
    }

    internal class StiRenderedLine
    {
        public string Text;
        /// <summary>The expressions' values of a data-band line, null for any other line.</summary>
        public string[] Values;

        public StiRenderedLine(string AText, string[] AValues)
        {
            Text = AText;
            Values = AValues;
        }
    }

    internal static class StiEngine
    {
        public const string TrialNotice = "Stimulsoft Reports - Trial version (unlicensed stand-in)";

        /// <summary>
        /// Renders AReport's template into AOut, or with AOut null only checks it.
        /// </summary>
        public static void RenderReport(StiReport AReport, CultureInfo ACulture, List<StiRenderedLine> AOut)
        {
            string[] Lines = AReport.TemplateLines;
            for (int i = 0; i < Lines.Length; i++)
            {
                try
                {
                    RenderLine(AReport, Lines[i], ACulture, AOut);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Template " + Path.GetFileName(AReport.ReportFile) + " line " + (i + 1) + ": " + ex.Message, ex);
                }
            }
        }

        static void RenderLine(StiReport AReport, string ALine, CultureInfo ACulture, List<StiRenderedLine> AOut)
        {
            List<object> Parts = ParseLine(ALine);
            string Band = null;
            foreach (object Part in Parts)
                if (Band == null && Part is StiExpression)
                    Band = FindSource((StiExpression)Part);
            if (AOut == null)
            {
                foreach (object Part in Parts)
                    if (Part is StiExpression)
                        Check(AReport, (StiExpression)Part);
                return;
            }
            // Here a line repeats per row because it names a column of a source. The real
            // Stimulsoft engine repeats content only through a data band component bound to a data
            // source in the template, whatever its text components name.
            if (Band == null)
            {
                AOut.Add(MakeLine(AReport, Parts, null, null, ACulture));
                return;
            }
            foreach (DataRow Row in GetSource(AReport, Band).Rows)
                AOut.Add(MakeLine(AReport, Parts, Band, Row, ACulture));
        }

        static StiRenderedLine MakeLine(StiReport AReport, List<object> AParts, string ABand, DataRow ARow, CultureInfo ACulture)
        {
            StringBuilder Text = new StringBuilder();
            List<string> Values = new List<string>();
            foreach (object Part in AParts)
            {
                if (Part is string)
                {
                    Text.Append((string)Part);
                    continue;
                }
                string Value = FormatValue(Evaluate(AReport, (StiExpression)Part, ABand, ARow), ACulture);
                Text.Append(Value);
                Values.Add(Value);
            }
            return new StiRenderedLine(Text.ToString(), ABand == null ? null : Values.ToArray());
        }

        public static string FormatValue(object AValue, CultureInfo ACulture)
        {
            if (AValue == null || AValue is DBNull)
                return "";
            if (AValue is double || AValue is float)
                return ((IFormattable)AValue).ToString("G", ACulture);
            if (AValue is IFormattable)
                return ((IFormattable)AValue).ToString(null, ACulture);
            return AValue.ToString();
        }

        static string FindSource(StiExpression AExpr)
        {
            if (AExpr.Kind == TEExprKind.Column)
                return AExpr.Name;
            foreach (StiExpression Arg in AExpr.Args)
            {
                string Source = FindSource(Arg);
                if (Source != null)
                    return Source;
            }
            return null;
        }

        static DataTable GetSource(StiReport AReport, string AName)
        {
            DataTable Table;
            if (!AReport.Dictionary.DataSources.TryGetValue(AName, out Table))
                throw new KeyNotFoundException("unknown data source '" + AName + "'");
            return Table;
        }

        static StiVariable GetVariable(StiReport AReport, string AName)
        {
            StiVariable Variable = AReport.Dictionary.Variables[AName];
            if (Variable == null)
                throw new KeyNotFoundException("unknown name '" + AName + "'");
            return Variable;
        }

        static void CheckColumn(DataTable ATable, StiExpression AExpr)
        {
            // a source read from an empty array has no columns at all: any column is taken
            if (ATable.Columns.Count > 0 && !ATable.Columns.Contains(AExpr.Column))
                throw new KeyNotFoundException("unknown column '" + AExpr.Name + "." + AExpr.Column + "'");
        }

        static void Check(StiReport AReport, StiExpression AExpr)
        {
            if (AExpr.Kind == TEExprKind.Variable)
                GetVariable(AReport, AExpr.Name);
            else if (AExpr.Kind == TEExprKind.Column)
                CheckColumn(GetSource(AReport, AExpr.Name), AExpr);
            else if (AExpr.Kind == TEExprKind.Call)
                StiFunctions.FindMethods(AExpr.Name, AExpr.Args.Count);
            foreach (StiExpression Arg in AExpr.Args)
                Check(AReport, Arg);
        }

        static object Evaluate(StiReport AReport, StiExpression AExpr, string ABand, DataRow ARow)
        {
            // Expressions here are limited to constants, this, variables, columns and registered
            // function calls. The real engine takes full C# or VB.NET expressions in braces, with
            // operators.
            switch (AExpr.Kind)
            {
                case TEExprKind.Constant:
                    return AExpr.Value;
                case TEExprKind.This:
                    return AReport;
                case TEExprKind.Variable:
                    return GetVariable(AReport, AExpr.Name).GetRenderValue(AReport);
                case TEExprKind.Column:
                    DataTable Table = AExpr.Name == ABand ? ARow.Table : GetSource(AReport, AExpr.Name);
                    CheckColumn(Table, AExpr);
                    DataRow Row = AExpr.Name == ABand ? ARow : (Table.Rows.Count > 0 ? Table.Rows[0] : null);
                    return Row == null ? DBNull.Value : Row[AExpr.Column];
                default:
                    object[] Args = new object[AExpr.Args.Count];
                    for (int i = 0; i < Args.Length; i++)
                        Args[i] = Evaluate(AReport, AExpr.Args[i], ABand, ARow);
                    return StiFunctions.Invoke(AExpr.Name, Args);
            }
        }

        #region Parser
        /// <summary>
        /// A template line as its parts: literal strings and expressions.
        /// </summary>
        static List<object> ParseLine(string ALine)
        {
            List<object> Parts = new List<object>();
            StringBuilder Literal = new StringBuilder();
            int P = 0;
            while (P < ALine.Length)
            {
                char C = ALine[P];
                if ((C == '{' || C == '}') && P + 1 < ALine.Length && ALine[P + 1] == C)
                {
                    Literal.Append(C);
                    P += 2;
                }
                else if (C == '{')
                {
                    if (Literal.Length > 0)
                        Parts.Add(Literal.ToString());
                    Literal.Clear();
                    P++;
                    Parts.Add(ParseExpression(ALine, ref P));
                    SkipSpaces(ALine, ref P);
                    if (P >= ALine.Length || ALine[P] != '}')
                        throw new FormatException("'}' expected at column " + (P + 1));
                    P++;
                }
                else
                {
                    Literal.Append(C);
                    P++;
                }
            }
            if (Literal.Length > 0)
                Parts.Add(Literal.ToString());
            return Parts;
        }

        static StiExpression ParseExpression(string S, ref int P)
        {
            SkipSpaces(S, ref P);
            if (P >= S.Length)
                throw new FormatException("expression expected at column " + (P + 1));
            char C = S[P];
            if (C == '"')
                return new StiExpression { Kind = TEExprKind.Constant, Value = ParseString(S, ref P) };
            if (char.IsDigit(C) || ((C == '-' || C == '.') && P + 1 < S.Length && (char.IsDigit(S[P + 1]) || S[P + 1] == '.')))
                return new StiExpression { Kind = TEExprKind.Constant, Value = ParseNumber(S, ref P) };
            if (!char.IsLetter(C) && C != '_')
                throw new FormatException("unexpected '" + C + "' at column " + (P + 1));
            StiExpression Expr = new StiExpression { Kind = TEExprKind.Variable, Name = ParseName(S, ref P) };
            SkipSpaces(S, ref P);
            if (P < S.Length && S[P] == '(')
            {
                Expr.Kind = TEExprKind.Call;
                P++;
                SkipSpaces(S, ref P);
                if (P < S.Length && S[P] == ')')
                {
                    P++;
                    return Expr;
                }
                while (true)
                {
                    Expr.Args.Add(ParseExpression(S, ref P));
                    SkipSpaces(S, ref P);
                    if (P < S.Length && S[P] == ',')
                        P++;
                    else if (P < S.Length && S[P] == ')')
                    {
                        P++;
                        return Expr;
                    }
                    else
                        throw new FormatException("',' or ')' expected after the arguments of " + Expr.Name + " at column " + (P + 1));
                }
            }
            if (P < S.Length && S[P] == '.')
            {
                P++;
                SkipSpaces(S, ref P);
                Expr.Kind = TEExprKind.Column;
                Expr.Column = ParseName(S, ref P);
            }
            else if (Expr.Name == "this")
                Expr.Kind = TEExprKind.This;
            return Expr;
        }

        static string ParseName(string S, ref int P)
        {
            int Start = P;
            while (P < S.Length && (char.IsLetterOrDigit(S[P]) || S[P] == '_'))
                P++;
            if (P == Start)
                throw new FormatException("name expected at column " + (P + 1));
            return S.Substring(Start, P - Start);
        }

        static string ParseString(string S, ref int P)
        {
            StringBuilder Res = new StringBuilder();
            P++;
            while (P < S.Length && S[P] != '"')
            {
                if (S[P] == '\\' && P + 1 < S.Length)
                {
                    P++;
                    Res.Append(S[P] == 'n' ? '\n' : S[P] == 't' ? '\t' : S[P]);
                }
                else
                    Res.Append(S[P]);
                P++;
            }
            if (P >= S.Length)
                throw new FormatException("unterminated string");
            P++;
            return Res.ToString();
        }

        /// <summary>
        /// An int (a long when it does not fit), or a double when written with '.' or an exponent.
        /// </summary>
        static object ParseNumber(string S, ref int P)
        {
            int Start = P;
            if (S[P] == '-')
                P++;
            while (P < S.Length && (char.IsDigit(S[P]) || S[P] == '.'))
                P++;
            if (P < S.Length && (S[P] == 'e' || S[P] == 'E'))
            {
                P++;
                if (P < S.Length && (S[P] == '+' || S[P] == '-'))
                    P++;
                while (P < S.Length && char.IsDigit(S[P]))
                    P++;
            }
            string Text = S.Substring(Start, P - Start);
            int IntValue;
            if (Text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0)
                return int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out IntValue) ? (object)IntValue : long.Parse(Text, CultureInfo.InvariantCulture);
            return double.Parse(Text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        static void SkipSpaces(string S, ref int P)
        {
            while (P < S.Length && char.IsWhiteSpace(S[P]))
                P++;
        }
        #endregion
    }
}

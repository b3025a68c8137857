// A plain stand-in for Stimulsoft Reports (not the real product): the viewer and the designer windows.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report.Dialogs
{
    /// <summary>
    /// The rendered report, and a drop-down for each variable the user picks a value of; a pick renders again.
    /// </summary>
    public class StiViewerForm : Form
    {
        StiReport Report;
        TextBox ReportText;

        /// <summary>
        /// Unlike the Stimulsoft viewer, this window has no toolbar, paging, zoom, printing or
        /// export. The rendered lines go into a read-only text box, and only variables marked to be
        /// requested from the user that yield items get a drop-down.
        /// </summary>
        public StiViewerForm(StiReport AReport)
        {
            Report = AReport;
            Text = "Report viewer - " + Path.GetFileName(AReport.ReportFile);
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            ReportText = StiDesignerForm.MakeTextBox();
            FlowLayoutPanel Bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(4) };
            foreach (StiVariable Variable in Report.Dictionary.Variables.Items.Where(V => V.RequestFromUser))
            {
                string[] Keys, Values;
                Variable.GetItems(Report, out Keys, out Values);
                if (Keys == null)
                    continue;
                Bar.Controls.Add(new Label { Text = string.IsNullOrEmpty(Variable.Alias) ? Variable.Name : Variable.Alias, AutoSize = true, Margin = new Padding(6, 8, 2, 0) });
                ComboBox Box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220, Tag = Variable, DisplayMember = "Value" };
                for (int i = 0; i < Keys.Length; i++)
                    Box.Items.Add(new KeyValuePair<string, string>(Keys[i], Values != null && i < Values.Length ? Values[i] : Keys[i]));
                Box.SelectedIndex = Array.IndexOf(Keys, Convert.ToString(Variable.GetRenderValue(Report), System.Globalization.CultureInfo.InvariantCulture));
                Box.SelectedIndexChanged += OnVariableChanged;
                Bar.Controls.Add(Box);
            }
            Controls.Add(ReportText);
            Controls.Add(Bar);
            ShowReport();
            Shown += (ASender, AArgs) => ReportText.Select(0, 0);
        }

        void ShowReport()
        {
            ReportText.Text = string.Join("\r\n", Report.RenderedLines.Select(L => L.Text));
            ReportText.Select(0, 0);
        }

        void OnVariableChanged(object ASender, EventArgs AArgs)
        {
            ComboBox Box = (ComboBox)ASender;
            if (Box.SelectedItem == null)
                return;
            StiVariable Variable = (StiVariable)Box.Tag;
            Variable.Selection = StiSelectionMode.FromVariable;
            Variable.Value = ((KeyValuePair<string, string>)Box.SelectedItem).Key;
            try
            {
                Report.Render(false);
                ShowReport();
            }
            catch (Exception ex)
            {
                ReportText.Text = ex.Message;
            }
        }
    }

    /// <summary>
    /// The template text beside the dictionary: variables, data sources and the registered functions.
    /// </summary>
    public class StiDesignerForm : Form
    {
        /// <summary>
        /// Unlike the Stimulsoft designer, nothing here can be edited or saved: the dictionary is a
        /// read-only tree and the template is a read-only text box.
        /// </summary>
        public StiDesignerForm(StiReport AReport)
        {
            Text = "Report designer - " + Path.GetFileName(AReport.ReportFile);
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            TreeView Tree = new TreeView { Dock = DockStyle.Fill, ShowNodeToolTips = true };
            TreeNode Vars = Tree.Nodes.Add("Variables");
            foreach (StiVariable Variable in AReport.Dictionary.Variables.Items)
                Vars.Nodes.Add(Variable.Name + " (" + Variable.Alias + ") = " + Convert.ToString(Variable.GetRenderValue(AReport))).ToolTipText = Variable.Description;
            TreeNode Sources = Tree.Nodes.Add("Data Sources");
            foreach (DataTable Table in AReport.Dictionary.DataSources.Values)
            {
                TreeNode Source = Sources.Nodes.Add(Table.TableName + " (" + Table.Rows.Count + " rows)");
                foreach (DataColumn Column in Table.Columns)
                    Source.Nodes.Add(Column.ColumnName + " : " + Column.DataType.Name);
            }
            TreeNode Funcs = Tree.Nodes.Add("Functions");
            foreach (StiFunction Func in StiFunctions.Functions)
            {
                TreeNode Node = Funcs;
                foreach (string Level in new string[] { Func.Category, Func.Group }.Where(S => !string.IsNullOrEmpty(S)))
                    Node = Node.Nodes.Cast<TreeNode>().FirstOrDefault(N => N.Text == Level) ?? Node.Nodes.Add(Level);
                string Params = string.Join(", ", Func.ParamTypes.Select((T, i) => T.Name + " " + (i < Func.ParamNames.Length ? Func.ParamNames[i] : "")));
                Node.Nodes.Add(Func.ReturnType.Name + " " + Func.Name + "(" + Params + ")").ToolTipText = Func.Description;
            }
            foreach (TreeNode Node in Tree.Nodes)
                Node.Expand();
            TextBox Template = MakeTextBox();
            Template.Text = string.Join("\r\n", AReport.TemplateLines);
            SplitContainer Split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            Split.Panel1.Controls.Add(Tree);
            Split.Panel2.Controls.Add(Template);
            Controls.Add(Split);
            Shown += (ASender, AArgs) =>
            {
                Split.SplitterDistance = 380;
                Template.Select(0, 0);
            };
        }

        internal static TextBox MakeTextBox()
        {
            return new TextBox
            {
                Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill,
                Font = new Font(FontFamily.GenericMonospace, 9f), BackColor = SystemColors.Window
            };
        }
    }
}

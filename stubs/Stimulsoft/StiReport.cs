// A plain stand-in for Stimulsoft Reports (not the real product): the report, its culture and the export formats.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Stimulsoft.Report.Dialogs;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Export;

namespace Stimulsoft.Report
{
    public enum StiExportFormat
    {
        Text,
        Csv,
        Html5,
        Pdf,
        Word2007,
        Excel2007,
        Ods,
        Odt,
        ImageJpeg
    }

    public class StiGlobalizationManager
    {
        /// <summary>
        /// The culture the rendered values are written in.
        /// </summary>
        public CultureInfo Culture { get; set; } = new CultureInfo("en-US");
    }

    /// <summary>
    /// A report: a plain text template whose {expression}s are replaced by their values (see StiEngine).
    /// </summary>
    public class StiReport
    {
        public StiDictionary Dictionary { get; }
        public List<StiReport> SubReports { get; } = new List<StiReport>();
        public StiGlobalizationManager GlobalizationManager { get; } = new StiGlobalizationManager();

        internal string ReportFile = "";
        internal string TemplateText = "";
        internal StiReport ParentReport;
        internal List<StiRenderedLine> RenderedLines;

        public StiReport()
        {
            Dictionary = new StiDictionary(this);
        }

        internal string[] TemplateLines
        {
            get
            {
                string[] Lines = TemplateText.Replace("\r\n", "\n").Split('\n');
                if (Lines.Length > 0 && Lines[Lines.Length - 1] == "")
                    Array.Resize(ref Lines, Lines.Length - 1);
                return Lines;
            }
        }

        public void Load(string APath)
        {
            TemplateText = File.ReadAllText(APath, Encoding.UTF8);
            ReportFile = APath;
            RenderedLines = null;
        }

        /// <summary>
        /// Registers the tables of AData; Dictionary.Synchronize makes them the report's data sources.
        /// </summary>
        public void RegData(string AName, DataSet AData)
        {
            foreach (DataTable Table in AData.Tables)
                Dictionary.Databases.Tables.Add(Table);
        }

        /// <summary>
        /// Checks the template and the sub-reports' ones: every expression parses and every name is known.
        /// </summary>
        public void Compile()
        {
            StiEngine.RenderReport(this, GlobalizationManager.Culture, null);
            foreach (StiReport Sub in SubReports)
            {
                Sub.ParentReport = this;
                StiEngine.RenderReport(Sub, GlobalizationManager.Culture, null);
            }
        }

        public void Render()
        {
            Render(true);
        }

        public void Render(bool AShowProgress)
        {
            List<StiRenderedLine> Lines = new List<StiRenderedLine>();
            Lines.Add(new StiRenderedLine(StiEngine.TrialNotice, null));
            StiEngine.RenderReport(this, GlobalizationManager.Culture, Lines);
            foreach (StiReport Sub in SubReports)
            {
                Sub.ParentReport = this;
                StiEngine.RenderReport(Sub, GlobalizationManager.Culture, Lines);
            }
            RenderedLines = Lines;
        }

        public void Show(bool AModal)
        {
            if (RenderedLines == null)
                Render(false);
            StiViewerForm Viewer = new StiViewerForm(this);
            if (AModal)
                Viewer.ShowDialog();
            else
                Viewer.Show();
        }

        public void Design()
        {
            using (StiDesignerForm Designer = new StiDesignerForm(this))
                Designer.ShowDialog();
        }

        public void ExportDocument(StiExportFormat AFormat, string AFile, StiPageRangeExportSettings ASettings)
        {
            if (RenderedLines == null)
                Render(false);
            StiExporter.Export(RenderedLines, AFormat, AFile, ASettings);
        }
    }
}

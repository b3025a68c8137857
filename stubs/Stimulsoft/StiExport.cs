// A plain stand-in for Stimulsoft Reports (not the real product): the export settings and the exports, each the
// plainest valid file of its format holding the rendered lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Stimulsoft.Report.Export
{
    public enum StiDataExportMode
    {
        Data,
        DataAndHeaders,
        DataAndHeadersFooters,
        AllBands
    }

    public enum StiHtmlType
    {
        Html,
        Html5
    }

    public class StiPageRangeExportSettings
    {
    }

    public class StiTxtExportSettings : StiPageRangeExportSettings
    {
        /// <summary>
        /// The export in this stub reads none of these text options: no page feed code, border,
        /// blank-line removal, line cutting or zoom. The lines are written as they are, while the
        /// Stimulsoft text export applies these options.
        /// </summary>
        public bool PutFeedPageCode { get; set; }
        public bool DrawBorder { get; set; }
        public bool KillSpaceLines { get; set; }
        public bool CutLongLines { get; set; }
        public float ZoomX { get; set; } = 1f;
        /// <summary>The text file's encoding; UTF-8 when null.</summary>
        public Encoding Encoding { get; set; }
    }

    public class StiCsvExportSettings : StiPageRangeExportSettings
    {
        /// <summary>
        /// This stub's CSV export ignores these three settings. It writes the first rendered line's
        /// text as a one-field header record, then one record for each rendered line that carries
        /// Values, whereas Stimulsoft honours SkipColumnHeaders and the data export mode.
        /// </summary>
        public bool ExportDataOnly { get; set; }
        public bool SkipColumnHeaders { get; set; }
        public StiDataExportMode DataExportMode { get; set; }
    }

    public class StiHtmlExportSettings : StiPageRangeExportSettings
    {
        /// <summary>
        /// This stub's HTML export reads none of these settings. It writes the lines into a single
        /// pre block with no images, whatever the type or image format.
        /// </summary>
        public ImageFormat ImageFormat { get; set; }
        public StiHtmlType HtmlType { get; set; }
        public bool UseEmbeddedImages { get; set; }
    }

    public class StiPdfExportSettings : StiPageRangeExportSettings
    {
    }

    public class StiWord2007ExportSettings : StiPageRangeExportSettings
    {
    }

    public class StiExcel2007ExportSettings : StiPageRangeExportSettings
    {
    }

    public class StiOdsExportSettings : StiPageRangeExportSettings
    {
    }

    public class StiOdtExportSettings : StiPageRangeExportSettings
    {
    }

    public class StiJpegExportSettings : StiPageRangeExportSettings
    {
    }

    internal static class StiExporter
    {
        const string XmlHead = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n";
        const string RelsType = "application/vnd.openxmlformats-package.relationships+xml";
        const string OfficeDocRel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        const string OdfNs = "xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" " +
            "xmlns:style=\"urn:oasis:names:tc:opendocument:xmlns:style:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\" " +
            "xmlns:table=\"urn:oasis:names:tc:opendocument:xmlns:table:1.0\" xmlns:fo=\"urn:oasis:names:tc:opendocument:xmlns:xsl-fo-compatible:1.0\" office:version=\"1.2\"";
        static readonly Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>
        /// Unlike Stimulsoft's exports, which lay out the report's components with their positions,
        /// fonts and images, this stub reads only each rendered line's text (plus its Values for
        /// CSV), so every format here holds plain text lines. ASettings is read only for the text
        /// encoding.
        /// </summary>
        public static void Export(List<StiRenderedLine> ALines, StiExportFormat AFormat, string AFile, StiPageRangeExportSettings ASettings)
        {
            List<string> Lines = ALines.Select(L => L.Text).ToList();
            switch (AFormat)
            {
                case StiExportFormat.Csv:
                    File.WriteAllText(AFile, CsvRecord(new string[] { Lines[0] }) + string.Concat(ALines.Where(L => L.Values != null).Select(L => CsvRecord(L.Values))), Utf8);
                    break;
                case StiExportFormat.Html5:
                    File.WriteAllText(AFile, "<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\">\n<title>Report</title>\n</head>\n<body>\n<pre>" +
                        string.Join("\n", Lines.Select(Xml)) + "</pre>\n</body>\n</html>\n", Utf8);
                    break;
                case StiExportFormat.Pdf:
                    WritePdf(AFile, Lines);
                    break;
                case StiExportFormat.Word2007:
                    WriteZip(AFile,
                        "[Content_Types].xml", XmlHead + "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                            "<Default Extension=\"rels\" ContentType=\"" + RelsType + "\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                            "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>",
                        "_rels/.rels", XmlHead + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                            "<Relationship Id=\"rId1\" Type=\"" + OfficeDocRel + "\" Target=\"word/document.xml\"/></Relationships>",
                        "word/document.xml", XmlHead + "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" +
                            string.Concat(Lines.Select(L => "<w:p><w:pPr><w:spacing w:after=\"0\"/></w:pPr><w:r><w:rPr><w:rFonts w:ascii=\"Courier New\" w:hAnsi=\"Courier New\"/>" +
                                "<w:sz w:val=\"18\"/></w:rPr><w:t xml:space=\"preserve\">" + Xml(L) + "</w:t></w:r></w:p>")) +
                            "<w:sectPr><w:pgSz w:w=\"11906\" w:h=\"16838\"/><w:pgMar w:top=\"720\" w:right=\"720\" w:bottom=\"720\" w:left=\"720\"/></w:sectPr></w:body></w:document>");
                    break;
                case StiExportFormat.Excel2007:
                    WriteZip(AFile,
                        "[Content_Types].xml", XmlHead + "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                            "<Default Extension=\"rels\" ContentType=\"" + RelsType + "\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                            "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                            "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                        "_rels/.rels", XmlHead + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                            "<Relationship Id=\"rId1\" Type=\"" + OfficeDocRel + "\" Target=\"xl/workbook.xml\"/></Relationships>",
                        "xl/workbook.xml", XmlHead + "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" " +
                            "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Report\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                        "xl/_rels/workbook.xml.rels", XmlHead + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                            "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                        "xl/worksheets/sheet1.xml", XmlHead + "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" +
                            string.Concat(Lines.Select((L, i) => L == "" ? "<row r=\"" + (i + 1) + "\"/>" :
                                "<row r=\"" + (i + 1) + "\"><c r=\"A" + (i + 1) + "\" t=\"inlineStr\"><is><t xml:space=\"preserve\">" + Xml(L) + "</t></is></c></row>")) +
                            "</sheetData></worksheet>");
                    break;
                case StiExportFormat.Ods:
                    WriteZip(AFile,
                        "mimetype", "application/vnd.oasis.opendocument.spreadsheet",
                        "META-INF/manifest.xml", OdfManifest("application/vnd.oasis.opendocument.spreadsheet"),
                        "content.xml", XmlHead + "<office:document-content " + OdfNs + "><office:body><office:spreadsheet><table:table table:name=\"Report\"><table:table-column/>" +
                            string.Concat(Lines.Select(L => "<table:table-row>" + (L == "" ? "<table:table-cell/>" :
                                "<table:table-cell office:value-type=\"string\"><text:p>" + OdfText(L) + "</text:p></table:table-cell>") + "</table:table-row>")) +
                            "</table:table></office:spreadsheet></office:body></office:document-content>");
                    break;
                case StiExportFormat.Odt:
                    WriteZip(AFile,
                        "mimetype", "application/vnd.oasis.opendocument.text",
                        "META-INF/manifest.xml", OdfManifest("application/vnd.oasis.opendocument.text"),
                        "content.xml", XmlHead + "<office:document-content " + OdfNs + "><office:automatic-styles><style:style style:name=\"P1\" style:family=\"paragraph\">" +
                            "<style:text-properties fo:font-family=\"'Courier New'\" fo:font-size=\"9pt\"/></style:style></office:automatic-styles><office:body><office:text>" +
                            string.Concat(Lines.Select(L => "<text:p text:style-name=\"P1\">" + OdfText(L) + "</text:p>")) +
                            "</office:text></office:body></office:document-content>");
                    break;
                case StiExportFormat.ImageJpeg:
                    WriteJpeg(AFile, Lines);
                    break;
                default:
                    StiTxtExportSettings Txt = ASettings as StiTxtExportSettings;
                    File.WriteAllText(AFile, string.Join(Environment.NewLine, Lines) + Environment.NewLine, Txt != null && Txt.Encoding != null ? Txt.Encoding : Utf8);
                    break;
            }
        }

        static string CsvRecord(string[] AValues)
        {
            return string.Join(",", AValues.Select(V => V.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0 || V.Trim() != V ?
                "\"" + V.Replace("\"", "\"\"") + "\"" : V)) + "\r\n";
        }

        /// <summary>
        /// AText escaped for XML, without the characters XML does not allow.
        /// </summary>
        static string Xml(string AText)
        {
            StringBuilder Res = new StringBuilder();
            foreach (char C in AText)
            {
                if (C == '&') Res.Append("&amp;");
                else if (C == '<') Res.Append("&lt;");
                else if (C == '>') Res.Append("&gt;");
                else if (C == '"') Res.Append("&quot;");
                else if (C >= ' ' || C == '\t') Res.Append(C);
            }
            return Res.ToString();
        }

        /// <summary>
        /// AText for an OpenDocument paragraph: runs of spaces kept with text:s, tabs with text:tab.
        /// </summary>
        static string OdfText(string AText)
        {
            StringBuilder Res = new StringBuilder();
            int i = 0;
            while (i < AText.Length)
            {
                int Run = 0;
                while (i + Run < AText.Length && AText[i + Run] == ' ')
                    Run++;
                if (Run == 0)
                {
                    Res.Append(AText[i] == '\t' ? "<text:tab/>" : Xml(AText[i].ToString()));
                    i++;
                    continue;
                }
                int Extra = i == 0 ? Run : Run - 1;
                if (i > 0)
                    Res.Append(' ');
                if (Extra > 0)
                    Res.Append("<text:s text:c=\"" + Extra + "\"/>");
                i += Run;
            }
            return Res.ToString();
        }

        static string OdfManifest(string AMediaType)
        {
            return XmlHead + "<manifest:manifest xmlns:manifest=\"urn:oasis:names:tc:opendocument:xmlns:manifest:1.0\" manifest:version=\"1.2\">" +
                "<manifest:file-entry manifest:full-path=\"/\" manifest:version=\"1.2\" manifest:media-type=\"" + AMediaType + "\"/>" +
                "<manifest:file-entry manifest:full-path=\"content.xml\" manifest:media-type=\"text/xml\"/></manifest:manifest>";
        }

        /// <summary>
        /// A zip of the entries given as name, text, name, text...; "mimetype" (OpenDocument's first entry) is stored
        /// uncompressed, as OpenDocument asks (the framework's ZipArchive under Mono deflates even NoCompression).
        /// </summary>
        static void WriteZip(string AFile, params string[] AEntries)
        {
            DateTime Now = DateTime.Now;
            ushort Time = (ushort)((Now.Hour << 11) | (Now.Minute << 5) | (Now.Second / 2));
            ushort Date = (ushort)(((Now.Year - 1980) << 9) | (Now.Month << 5) | Now.Day);
            using (FileStream Stream = File.Create(AFile))
            using (BinaryWriter W = new BinaryWriter(Stream))
            using (MemoryStream Central = new MemoryStream())
            using (BinaryWriter C = new BinaryWriter(Central))
            {
                for (int i = 0; i < AEntries.Length; i += 2)
                {
                    byte[] Name = Utf8.GetBytes(AEntries[i]);
                    byte[] Data = Utf8.GetBytes(AEntries[i + 1]);
                    bool Store = AEntries[i] == "mimetype";
                    byte[] Packed = Data;
                    if (!Store)
                    {
                        using (MemoryStream Mem = new MemoryStream())
                        {
                            using (DeflateStream Deflate = new DeflateStream(Mem, CompressionLevel.Optimal, true))
                                Deflate.Write(Data, 0, Data.Length);
                            Packed = Mem.ToArray();
                        }
                    }
                    uint Crc = 0xFFFFFFFF;
                    foreach (byte B in Data)
                    {
                        Crc ^= B;
                        for (int k = 0; k < 8; k++)
                            Crc = (Crc & 1) != 0 ? (Crc >> 1) ^ 0xEDB88320 : Crc >> 1;
                    }
                    Crc = ~Crc;
                    uint Offset = (uint)Stream.Position;
                    // local file header, then the same fields in the central directory record
                    W.Write(0x04034b50u);
                    C.Write(0x02014b50u);
                    C.Write((ushort)20);
                    foreach (BinaryWriter Rec in new BinaryWriter[] { W, C })
                    {
                        Rec.Write((ushort)20);
                        Rec.Write((ushort)0x0800);
                        Rec.Write((ushort)(Store ? 0 : 8));
                        Rec.Write(Time);
                        Rec.Write(Date);
                        Rec.Write(Crc);
                        Rec.Write(Packed.Length);
                        Rec.Write(Data.Length);
                        Rec.Write((ushort)Name.Length);
                        Rec.Write((ushort)0);
                    }
                    W.Write(Name);
                    W.Write(Packed);
                    C.Write(new byte[10]);
                    C.Write(Offset);
                    C.Write(Name);
                }
                uint CentralOffset = (uint)Stream.Position;
                C.Flush();
                W.Write(Central.ToArray());
                W.Write(0x06054b50u);
                W.Write(0u);
                W.Write((ushort)(AEntries.Length / 2));
                W.Write((ushort)(AEntries.Length / 2));
                W.Write((uint)Central.Length);
                W.Write(CentralOffset);
                W.Write((ushort)0);
            }
        }

        /// <summary>
        /// A PDF 1.4 of A4 pages, one text line per rendered line in Courier (monospace, so the report's columns stay
        /// aligned), the font made smaller for long lines; characters outside WinAnsi are written as '?'.
        /// </summary>
        static void WritePdf(string AFile, List<string> ALines)
        {
            const int PageW = 595, PageH = 842, Margin = 36;
            int MaxLen = Math.Max(1, ALines.Max(L => L.Length));
            double Size = Math.Max(4.0, Math.Min(9.0, (PageW - 2 * Margin) / (MaxLen * 0.6)));
            double Lead = Size * 1.2;
            int PerPage = (int)((PageH - 2 * Margin) / Lead);
            int Pages = Math.Max(1, (ALines.Count + PerPage - 1) / PerPage);
            Encoding WinAnsi = Encoding.GetEncoding(1252, new EncoderReplacementFallback("?"), DecoderFallback.ReplacementFallback);

            List<byte[]> Objects = new List<byte[]>();
            Func<string, byte[]> Bytes = S => S.Select(C => (byte)C).ToArray();
            Objects.Add(Bytes("<< /Type /Catalog /Pages 2 0 R >>"));
            Objects.Add(Bytes("<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, Pages).Select(k => (4 + 2 * k) + " 0 R")) + "] /Count " + Pages + " >>"));
            Objects.Add(Bytes("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>"));
            for (int k = 0; k < Pages; k++)
            {
                StringBuilder Content = new StringBuilder();
                Content.Append(string.Format(CultureInfo.InvariantCulture, "BT\n/F1 {0:0.##} Tf\n{1:0.##} TL\n{2} {3:0.##} Td\n", Size, Lead, Margin, PageH - Margin - Size));
                foreach (string Line in ALines.Skip(k * PerPage).Take(PerPage))
                {
                    Content.Append('(');
                    foreach (byte B in WinAnsi.GetBytes(Line))
                    {
                        if (B == '(' || B == ')' || B == '\\')
                            Content.Append('\\');
                        Content.Append(B < 32 ? '?' : (char)B);
                    }
                    Content.Append(") Tj T*\n");
                }
                Content.Append("ET\n");
                Objects.Add(Bytes("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + PageW + " " + PageH + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * k) + " 0 R >>"));
                Objects.Add(Bytes("<< /Length " + Content.Length + " >>\nstream\n" + Content + "\nendstream"));
            }

            using (FileStream Stream = File.Create(AFile))
            {
                Action<string> Put = S => Stream.Write(Bytes(S), 0, S.Length);
                Put("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
                List<long> Offsets = new List<long>();
                for (int i = 0; i < Objects.Count; i++)
                {
                    Offsets.Add(Stream.Position);
                    Put((i + 1) + " 0 obj\n");
                    Stream.Write(Objects[i], 0, Objects[i].Length);
                    Put("\nendobj\n");
                }
                long XRef = Stream.Position;
                Put("xref\n0 " + (Objects.Count + 1) + "\n0000000000 65535 f \n" + string.Concat(Offsets.Select(O => O.ToString("D10") + " 00000 n \n")));
                Put("trailer\n<< /Size " + (Objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + XRef + "\n%%EOF\n");
            }
        }

        /// <summary>
        /// The lines drawn in a monospace font on a white bitmap (at most 8000 x 20000 pixels), saved as JPEG.
        /// </summary>
        static void WriteJpeg(string AFile, List<string> ALines)
        {
            const int Margin = 10;
            using (Font TextFont = new Font(FontFamily.GenericMonospace, 13f, GraphicsUnit.Pixel))
            {
                float CharW, LineH;
                using (Bitmap Probe = new Bitmap(1, 1))
                using (Graphics G = Graphics.FromImage(Probe))
                {
                    CharW = G.MeasureString(new string('W', 20), TextFont, PointF.Empty, StringFormat.GenericTypographic).Width / 20;
                    LineH = TextFont.GetHeight(G);
                }
                int Width = Math.Min(8000, 2 * Margin + (int)Math.Ceiling(CharW * Math.Max(1, ALines.Max(L => L.Length))));
                int Height = Math.Min(20000, 2 * Margin + (int)Math.Ceiling(LineH * ALines.Count));
                using (Bitmap Image = new Bitmap(Width, Height))
                {
                    using (Graphics G = Graphics.FromImage(Image))
                    {
                        G.Clear(Color.White);
                        G.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        for (int i = 0; i < ALines.Count && Margin + i * LineH < Height; i++)
                            G.DrawString(ALines[i], TextFont, Brushes.Black, Margin, Margin + i * LineH, StringFormat.GenericTypographic);
                    }
                    Image.Save(AFile, ImageFormat.Jpeg);
                }
            }
        }
    }
}

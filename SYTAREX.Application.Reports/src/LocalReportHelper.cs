using Microsoft.Reporting.WinForms;
using SYTAREX.Service.Interfaces.ReportDef;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Xml.Linq;

namespace SYTAREX.Application.Reports
{
    /// <summary>
    /// Holds one local report: its template (an .rdlc embedded in this assembly under
    /// Reports.&lt;name&gt;.rdlc), formatted for a report definition, and the LocalReport that renders
    /// it for export and printing.
    /// </summary>
    public class LocalReportHelper : IDisposable
    {
        public enum ExportFormat
        {
            PDF,
            Excel,
            Word
        }

        private XDocument definition;
        private readonly List<string> tempFiles = new List<string>();

        public LocalReport LocalRep { get; private set; } = new LocalReport();

        /// <summary>
        /// Exports Excel as the Office Open XML format instead of the older Excel format.
        /// </summary>
        public bool ExportToExcelFormat { get; set; }

        /// <summary>
        /// Throws when the assembly holds no template of that name.
        /// </summary>
        public void LoadReportFromResource(string reportResourceName)
        {
            string name = typeof(LocalReportHelper).Namespace + ".Reports." + reportResourceName + ".rdlc";
            using (Stream stream = typeof(LocalReportHelper).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                    throw new ArgumentException("Report template not found: " + name, nameof(reportResourceName));
                definition = XDocument.Load(stream);
            }
        }

        /// <summary>
        /// Applies the definition's page layout (sizes in millimetres, margins in centimetres,
        /// width and height swapped for landscape) and puts the texts of the template's
        /// "=Resources!Key" values in the current culture.
        /// </summary>
        public void FormatReport(BaseReportDef reportDef, ResourceManager resources)
        {
            XNamespace ns = definition.Root.Name.Namespace;
            ReportPageLayout layout = reportDef.PageLayout;
            if (layout != null)
            {
                XElement page = definition.Root.Descendants(ns + "Page").FirstOrDefault();
                if (page == null)
                {
                    page = new XElement(ns + "Page");
                    definition.Root.Add(page);
                }
                float width = layout.IsLandscape ? layout.PageHeight : layout.PageWidth;
                float height = layout.IsLandscape ? layout.PageWidth : layout.PageHeight;
                page.SetElementValue(ns + "PageWidth", Size(width, "mm"));
                page.SetElementValue(ns + "PageHeight", Size(height, "mm"));
                page.SetElementValue(ns + "LeftMargin", Size(layout.LeftMargin, "cm"));
                page.SetElementValue(ns + "RightMargin", Size(layout.RightMargin, "cm"));
                page.SetElementValue(ns + "TopMargin", Size(layout.TopMargin, "cm"));
                page.SetElementValue(ns + "BottomMargin", Size(layout.BottomMargin, "cm"));
            }
            foreach (XElement value in definition.Root.Descendants(ns + "Value").Where(v => v.Value.StartsWith("=Resources!")))
            {
                string text = resources.GetString(value.Value.Substring("=Resources!".Length));
                if (text != null)
                    value.Value = text;
            }
        }

        private static string Size(float value, string unit)
        {
            return value.ToString(CultureInfo.InvariantCulture) + unit;
        }

        /// <summary>
        /// Loads the formatted template into the local report.
        /// </summary>
        public void PrepareReport()
        {
            LocalRep.LoadReportDefinition(new StringReader(Save()));
        }

        /// <summary>
        /// The formatted template as text.
        /// </summary>
        public string Save()
        {
            return definition.ToString();
        }

        public void Export(ExportFormat format, string fileName)
        {
            string renderFormat = "PDF";
            switch (format)
            {
                case ExportFormat.Excel:
                    renderFormat = ExportToExcelFormat ? "EXCELOPENXML" : "Excel";
                    break;
                case ExportFormat.Word:
                    renderFormat = "Word";
                    break;
            }
            File.WriteAllBytes(fileName, LocalRep.Render(renderFormat));
        }

        /// <summary>
        /// Renders the report as text into a temporary file and prints its lines on the named
        /// printer.
        /// </summary>
        public void Print(string printerName)
        {
            string file = Path.GetTempFileName();
            tempFiles.Add(file);
            File.WriteAllBytes(file, LocalRep.Render("Word"));
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            int next = 0;
            using (PrintDocument document = new PrintDocument())
            using (Font font = new Font(FontFamily.GenericMonospace, 8))
            {
                document.PrinterSettings.PrinterName = printerName;
                document.PrintPage += (sender, e) =>
                {
                    float y = e.MarginBounds.Top;
                    while (next < lines.Length && y + font.Height <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                        y += font.Height;
                    }
                    e.HasMorePages = next < lines.Length;
                };
                document.Print();
            }
        }

        public void ClearTempFiles()
        {
            foreach (string file in tempFiles.Where(File.Exists))
                File.Delete(file);
            tempFiles.Clear();
        }

        public void Dispose()
        {
            ClearTempFiles();
            LocalRep = null;
        }
    }
}

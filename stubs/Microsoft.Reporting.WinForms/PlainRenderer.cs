// Part of the stand-in for the ReportViewer runtime (Microsoft.Reporting.WinForms), not served
// here: writes a report's parameters and data sets as plain rows in the requested format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Turns the report's parameters and data sources into one list of text rows, then writes that
    /// list in the format asked for. Unlike the ReportViewer runtime's local report, which also
    /// renders the IMAGE format, this stub throws NotSupportedException for any name other than
    /// PDF, Excel, EXCELOPENXML, Word or WORDOPENXML.
    /// </summary>
    internal static class PlainRenderer
    {
        /// <summary>
        /// Rows of cells: one row per parameter (name, value), then per data source an empty row,
        /// its name, its column names and its rows.
        /// </summary>
        private static List<string[]> Rows(IEnumerable<ReportParameter> parameters, IEnumerable<ReportDataSource> dataSources)
        {
            var rows = parameters.Select(p => new[] { p.Name, string.Join(", ", p.Values) }).ToList();
            foreach (ReportDataSource source in dataSources)
            {
                rows.Add(new string[0]);
                rows.Add(new[] { source.Name });
                if (source.Value is DataTable table)
                {
                    rows.Add(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
                    rows.AddRange(table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).Select(r => r.ItemArray.Select(Text).ToArray()));
                }
                else if (source.Value is IEnumerable items)
                {
                    List<object> list = items.Cast<object>().ToList();
                    PropertyDescriptor[] columns = list.Count == 0 ? new PropertyDescriptor[0] : TypeDescriptor.GetProperties(list[0]).Cast<PropertyDescriptor>().ToArray();
                    rows.Add(columns.Select(c => c.Name).ToArray());
                    rows.AddRange(list.Select(item => columns.Select(c => Text(c.GetValue(item))).ToArray()));
                }
            }

            return rows;
        }

        private static string Text(object value)
        {
            return value == null || value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public static byte[] Render(string format, IEnumerable<ReportParameter> parameters, IEnumerable<ReportDataSource> dataSources, out string mimeType, out string fileNameExtension)
        {
            List<string[]> rows = Rows(parameters, dataSources);
            switch ((format ?? string.Empty).ToUpperInvariant())
            {
                case "PDF":
                    mimeType = "application/pdf";
                    fileNameExtension = "pdf";
                    return Pdf(rows.Select(r => string.Join("  |  ", r)));
                case "EXCEL":
                case "EXCELOPENXML":
                    mimeType = "text/csv";
                    fileNameExtension = "csv";
                    return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(string.Concat(rows.Select(r => string.Join(",", r.Select(Csv)) + "\r\n")))).ToArray();
                case "WORD":
                case "WORDOPENXML":
                    mimeType = "text/plain";
                    fileNameExtension = "txt";
                    return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(string.Concat(rows.Select(r => string.Join("\t", r) + "\r\n")))).ToArray();
                default:
                    throw new NotSupportedException("Rendering format not supported here: " + format);
            }
        }

        private static string Csv(string cell)
        {
            return cell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? cell : "\"" + cell.Replace("\"", "\"\"") + "\"";
        }

        private const int LineLength = 150;
        private const int LinesPerPage = 46;

        /// <summary>
        /// A text-only PDF: landscape A4 pages, Helvetica 9 pt, long lines wrapped; characters
        /// outside Latin-1 become '?'.
        /// </summary>
        private static byte[] Pdf(IEnumerable<string> text)
        {
            var lines = new List<string>();
            foreach (string line in text)
            {
                for (int i = 0; i == 0 || i < line.Length; i += LineLength)
                {
                    lines.Add(line.Substring(i, Math.Min(LineLength, line.Length - i)));
                }
            }

            var pages = new List<List<string>>();
            for (int i = 0; i == 0 || i < lines.Count; i += LinesPerPage)
            {
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());
            }

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content per page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            for (int i = 0; i < pages.Count; i++)
            {
                var content = new StringBuilder("BT /F1 9 Tf 11 TL 40 555 Td\n");
                foreach (string line in pages[i])
                {
                    content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                }

                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 842 595] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }

            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            }

            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");

            // One byte per character, so the offsets counted in characters hold in bytes.
            return pdf.ToString().Select(c => c < 256 ? (byte)c : (byte)'?').ToArray();
        }
    }
}

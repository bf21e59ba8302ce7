// Stand-in for the ReportViewer runtime's local report (Microsoft.Reporting.WinForms), not served
// here. A renderer is not rebuilt: this keeps the report's definition, data sources and parameters,
// and Render writes them plainly (see PlainRenderer): PDF as a text-only PDF, Excel as CSV, Word as
// tab-separated text. The layout of the definition is not applied.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Microsoft.Reporting.WinForms
{
    public class LocalReport
    {
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        /// <summary>
        /// The report definition (RDLC) text last loaded; kept, not interpreted.
        /// </summary>
        internal string Definition { get; private set; }

        public void LoadReportDefinition(Stream definition)
        {
            LoadReportDefinition(new StreamReader(definition));
        }

        public void LoadReportDefinition(TextReader definition)
        {
            Definition = definition.ReadToEnd();
        }

        /// <summary>
        /// A parameter set again under the same name replaces the earlier value.
        /// </summary>
        public void SetParameters(ReportParameter parameter)
        {
            SetParameters(new[] { parameter });
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                this.parameters.RemoveAll(p => p.Name == parameter.Name);
                this.parameters.Add(parameter);
            }
        }

        public byte[] Render(string format)
        {
            return Render(format, null, out _, out _, out _, out _, out _);
        }

        /// <summary>
        /// Renders "PDF", "Excel" or "EXCELOPENXML", "Word" or "WORDOPENXML" (any case); the device
        /// information is ignored and no warnings arise.
        /// </summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            streams = new string[0];
            warnings = new Warning[0];
            encoding = null;
            return PlainRenderer.Render(format, parameters, DataSources, out mimeType, out fileNameExtension);
        }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        /// <summary>
        /// A DataTable, or any sequence of objects whose public properties are the columns.
        /// </summary>
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
        /// <summary>
        /// The data source of that name, or null when none was added.
        /// </summary>
        public ReportDataSource this[string name]
        {
            get { return this.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.Ordinal)); }
        }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new List<string> { value };
        }

        public string Name { get; set; }

        public List<string> Values { get; }
    }

    public class Warning
    {
        public string Message { get; set; }
    }
}

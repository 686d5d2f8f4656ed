// Stand-in for the local report of Microsoft.Reporting.WinForms (Microsoft ReportViewer, not served
// by a registry). It keeps what the print forms hand to a report: its name, its parameters and its
// data sources. It reads no report definition: ReportPages lays the parameters and the data out
// plainly as text lines and tables.

using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// A report run on this machine: its embedded definition name, parameters and data sources.
    /// </summary>
    public class LocalReport
    {
        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();
        private readonly ReportDataSourceCollection _dataSources = new ReportDataSourceCollection();

        /// <summary>
        /// Manifest name of the report definition; the stand-in shows its short name as the title.
        /// </summary>
        public string ReportEmbeddedResource { get; set; }

        public ReportDataSourceCollection DataSources
        {
            get { return _dataSources; }
        }

        /// <summary>
        /// Parameters in the order they were first set.
        /// </summary>
        internal IList<ReportParameter> Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Sets the given parameters; a parameter set again under the same name replaces the old value.
        /// </summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                int index = _parameters.FindIndex(p => p.Name == parameter.Name);
                if (index < 0)
                    _parameters.Add(parameter);
                else
                    _parameters[index] = parameter;
            }
        }
    }

    /// <summary>
    /// Named data of a report: a list (or list source) whose items' properties become table columns.
    /// </summary>
    public class ReportDataSource
    {
        public ReportDataSource()
        {
        }

        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    /// <summary>
    /// A named text value handed to the report.
    /// </summary>
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}

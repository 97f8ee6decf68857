// Stand-in for ReportDataSource of the ReportViewer WebForms library: names a data source control of the page.
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WebForms
{
    public class ReportDataSource
    {
        // ID of the IDataSource control (e.g. an asp:SqlDataSource) that gives the rows.
        public string DataSourceId { get; set; }

        // Name of the data set in the report.
        public string Name { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }
}

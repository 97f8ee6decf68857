// Stand-in for ReportParameter of the ReportViewer WebForms library: a named report parameter.
namespace Microsoft.Reporting.WebForms
{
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

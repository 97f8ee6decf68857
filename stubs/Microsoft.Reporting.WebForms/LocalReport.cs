// Stand-in for LocalReport of the ReportViewer WebForms library: report path, parameters and data sources.
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;

namespace Microsoft.Reporting.WebForms
{
    public class LocalReport
    {
        private readonly ReportViewer owner;
        private readonly ReportDataSourceCollection dataSources = new ReportDataSourceCollection();

        internal LocalReport(ReportViewer owner)
        {
            this.owner = owner;
        }

        // Kept in the viewer's ViewState, so a value set in code survives postbacks.
        public string ReportPath
        {
            get { return (string)owner.State["ReportPath"] ?? ""; }
            set { owner.State["ReportPath"] = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ReportDataSourceCollection DataSources
        {
            get { return dataSources; }
        }

        // Name/value pairs in the order first set: [name0, value0, name1, value1, ...].
        internal string[] Parameters
        {
            get { return (string[])owner.State["Parameters"] ?? new string[0]; }
        }

        public void SetParameters(ReportParameter parameter)
        {
            SetParameters(new[] { parameter });
        }

        // A parameter set again under the same name replaces the earlier value.
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            List<string> pairs = new List<string>(Parameters);
            foreach (ReportParameter p in parameters)
            {
                int i = 0;
                while (i < pairs.Count && pairs[i] != p.Name)
                {
                    i += 2;
                }
                if (i < pairs.Count)
                {
                    pairs[i + 1] = p.Value;
                }
                else
                {
                    pairs.Add(p.Name);
                    pairs.Add(p.Value);
                }
            }
            owner.State["Parameters"] = pairs.ToArray();
        }

        // The rows are read when the viewer renders, so there is nothing to do here.
        public void Refresh()
        {
        }
    }
}

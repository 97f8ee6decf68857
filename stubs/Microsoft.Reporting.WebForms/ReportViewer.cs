// Stand-in for the ReportViewer WebForms control: shows a local report as plain HTML (name, parameters, data rows).
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ReportViewer : WebControl
    {
        private readonly LocalReport localReport;

        public ReportViewer()
            : base(HtmlTextWriterTag.Div)
        {
            localReport = new LocalReport(this);
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LocalReport LocalReport
        {
            get { return localReport; }
        }

        public bool ShowToolBar
        {
            get { return (bool?)ViewState["ShowToolBar"] ?? true; }
            set { ViewState["ShowToolBar"] = value; }
        }

        internal StateBag State
        {
            get { return ViewState; }
        }

        // Mono's SqlDataSource fails to load the view state of SelectParameters that code added
        // unless the collection exists before LoadViewState; touching it here creates it.
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            foreach (ReportDataSource source in localReport.DataSources)
            {
                SqlDataSource sql = FindDataSource(source.DataSourceId) as SqlDataSource;
                if (sql != null)
                {
                    GC.KeepAlive(sql.SelectParameters);
                }
            }
        }

        // A SqlDataSource keeps its SelectParameters across postbacks but not the SelectCommand
        // that code set, so the viewer keeps it and gives it back before Page_Load.
        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            string[] commands = (string[])ViewState["SelectCommands"];
            for (int i = 0; commands != null && i < commands.Length && i < localReport.DataSources.Count; i++)
            {
                SqlDataSource sql = FindDataSource(localReport.DataSources[i].DataSourceId) as SqlDataSource;
                if (sql != null && commands[i] != null)
                {
                    sql.SelectCommand = commands[i];
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string[] commands = new string[localReport.DataSources.Count];
            for (int i = 0; i < commands.Length; i++)
            {
                SqlDataSource sql = FindDataSource(localReport.DataSources[i].DataSourceId) as SqlDataSource;
                commands[i] = sql == null ? null : sql.SelectCommand;
            }
            ViewState["SelectCommands"] = commands;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (ShowToolBar)
            {
                // The toolbar in this stub is only a Print button that calls window.print(),
                // unlike the real viewer, whose toolbar also offers page navigation, zoom, find
                // and export.
                writer.Write("<div class=\"rv-toolbar\"><input type=\"button\" value=\"Print\" onclick=\"window.print();\" /></div>");
            }

            writer.Write("<h2 class=\"rv-name\">");
            // The report definition at ReportPath is never read here: the heading is only its file
            // name without extension, and no report layout is rendered, unlike the real viewer.
            writer.WriteEncodedText(Path.GetFileNameWithoutExtension(localReport.ReportPath));
            writer.Write("</h2>");

            string[] pairs = localReport.Parameters;
            if (pairs.Length > 0)
            {
                writer.Write("<ul class=\"rv-parameters\">");
                for (int i = 0; i < pairs.Length; i += 2)
                {
                    writer.Write("<li><span class=\"rv-parameter-name\">");
                    writer.WriteEncodedText(pairs[i]);
                    writer.Write("</span> = <span class=\"rv-parameter-value\">");
                    writer.WriteEncodedText(pairs[i + 1] ?? "");
                    writer.Write("</span></li>");
                }
                writer.Write("</ul>");
            }

            foreach (ReportDataSource source in localReport.DataSources)
            {
                RenderDataSource(writer, source);
            }
        }

        private void RenderDataSource(HtmlTextWriter writer, ReportDataSource source)
        {
            IDataSource control = FindDataSource(source.DataSourceId);
            if (control == null)
            {
                throw new InvalidOperationException("The data source '" + source.DataSourceId + "' of report data set '" + source.Name + "' was not found.");
            }

            writer.Write("<table class=\"rv-data\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\" data-name=\"");
            writer.WriteEncodedText(source.Name ?? "");
            writer.Write("\"><caption>");
            writer.WriteEncodedText(source.Name ?? "");
            writer.Write("</caption>");
            control.GetView(string.Empty).Select(DataSourceSelectArguments.Empty, data => RenderRows(writer, data));
            writer.Write("</table>");
        }

        private static void RenderRows(HtmlTextWriter writer, IEnumerable data)
        {
            if (data == null)
            {
                return;
            }

            // Columns come from the rows themselves, with every property of a row in its own cell,
            // rather than from the fields and layout of a report as in the real viewer.
            PropertyDescriptorCollection columns = null;
            ITypedList typed = data as ITypedList;
            if (typed != null)
            {
                columns = typed.GetItemProperties(null);
                RenderHeader(writer, columns);
            }

            foreach (object row in data)
            {
                if (columns == null)
                {
                    columns = TypeDescriptor.GetProperties(row);
                    RenderHeader(writer, columns);
                }
                writer.Write("<tr>");
                foreach (PropertyDescriptor column in columns)
                {
                    writer.Write("<td>");
                    writer.WriteEncodedText(FormatValue(column.GetValue(row)));
                    writer.Write("</td>");
                }
                writer.Write("</tr>");
            }
        }

        private static void RenderHeader(HtmlTextWriter writer, PropertyDescriptorCollection columns)
        {
            writer.Write("<tr>");
            foreach (PropertyDescriptor column in columns)
            {
                writer.Write("<th>");
                writer.WriteEncodedText(column.Name);
                writer.Write("</th>");
            }
            writer.Write("</tr>");
        }

        private static string FormatValue(object value)
        {
            byte[] bytes = value as byte[];
            if (bytes != null)
            {
                return "(" + bytes.Length + " bytes)";
            }
            return Convert.ToString(value);
        }

        // Looks in each naming container from this control up to the page, as data-bound controls do.
        private IDataSource FindDataSource(string id)
        {
            for (Control container = NamingContainer; container != null; container = container.NamingContainer)
            {
                IDataSource found = container.FindControl(id) as IDataSource;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

// Stand-in for Ext.NET 1.x (Ext.Net.dll): stores bound to data source controls, grids, columns, selection, export.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Ext.Net
{
    /// <summary>
    /// Rows read from the data source control named by DataSourceID. They live in the page as a
    /// hidden input (JSON) that posts back, so a store keeps the rows of its last binding; edited
    /// cells come back the same way. Bound on first use when never bound; reload() rebinds.
    /// </summary>
    public class Store : Component, IPostBackDataHandler
    {
        List<Dictionary<string, object>> rows;
        readonly SortedSet<int> modified = new SortedSet<int>();

        /// <summary>Counts bindings in this request (a grid drops its selection when the rows change).</summary>
        internal int Version;

        protected override string ClientType { get { return "store"; } }

        public string DataSourceID { get { return Get("dsid", ""); } set { Set("dsid", value); } }

        internal List<Dictionary<string, object>> Rows
        {
            get
            {
                if (rows == null) DataBind();
                return rows;
            }
        }

        internal static object Cell(Dictionary<string, object> row, string field)
        {
            object v;
            return field != null && row.TryGetValue(field, out v) ? v : null;
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            rows = new List<Dictionary<string, object>>();
            modified.Clear();
            Version++;
            if (DataSourceID.Length == 0) return;
            var ds = FindById(DataSourceID) as IDataSource;
            if (ds == null) throw new InvalidOperationException("Store '" + ID + "': no data source control '" + DataSourceID + "'.");
            ds.GetView("").Select(DataSourceSelectArguments.Empty, data =>
            {
                if (data != null)
                {
                    foreach (object item in data) rows.Add(ToRow(item));
                }
            });
        }

        static Dictionary<string, object> ToRow(object item)
        {
            var r = new Dictionary<string, object>();
            var drv = item as DataRowView;
            if (drv != null)
            {
                foreach (DataColumn c in drv.Row.Table.Columns) r[c.ColumnName] = Plain(drv.Row[c]);
            }
            else
            {
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(item)) r[p.Name] = Plain(p.GetValue(item));
            }
            return r;
        }

        /// <summary>A value as the client sees it: numbers, booleans, strings, dates as yyyy-MM-dd[ HH:mm:ss].</summary>
        static object Plain(object v)
        {
            if (v == null || v is DBNull || v is byte[]) return null;
            if (v is DateTime)
            {
                var d = (DateTime)v;
                return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (v is string || v is bool || v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float) return v;
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the edited rows to the data source (its UpdateCommand, all row fields as parameters).</summary>
        public void CommitChanges()
        {
            var ds = DataSourceID.Length > 0 ? FindById(DataSourceID) as IDataSource : null;
            DataSourceView view = ds == null ? null : ds.GetView("");
            if (view != null && view.CanUpdate && rows != null)
            {
                foreach (int i in modified.Where(i => i < rows.Count))
                {
                    var values = new OrderedDictionary();
                    foreach (var kv in rows[i]) values[kv.Key] = kv.Value ?? DBNull.Value;
                    view.Update(new OrderedDictionary(), values, new OrderedDictionary(), (n, ex) => false);
                }
            }
            modified.Clear();
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            var o = JSON.Parse(postCollection[UniqueID]) as Dictionary<string, object>;
            if (o == null) return false;
            rows = ((o["r"] as object[]) ?? new object[0]).OfType<Dictionary<string, object>>().ToList();
            modified.Clear();
            foreach (object m in (o["m"] as object[]) ?? new object[0]) modified.Add(Convert.ToInt32(m));
            return o.ContainsKey("s");
        }

        /// <summary>The client called save(): the edited rows are written before the postback's handler runs.</summary>
        public void RaisePostDataChangedEvent() { CommitChanges(); }

        protected override void OnClientEvent(string name)
        {
            if (name == "reload") DataBind();
        }

        protected override void Render(HtmlTextWriter w)
        {
            string json = JSON.Serialize(new Dictionary<string, object> { { "r", Rows }, { "m", modified.ToArray() } });
            Open(w, "input", "", null, null, " type=\"hidden\" name=\"" + Enc(UniqueID) + "\" value=\"" + Enc(json) + "\"");
        }
    }

    public class StoreCollection : ItemsCollection<Store>
    {
        readonly Component owner;

        public StoreCollection(Component owner) : base(owner) { this.owner = owner; }

        /// <summary>The store inside, or the one named by the owner's StoreID.</summary>
        public new Store Primary
        {
            get { return Count > 0 ? this[0] : owner.FindById(owner.Get("storeid", "")) as Store; }
        }
    }

    public abstract class AbstractSelectionModel : Component
    {
        protected override void Render(HtmlTextWriter w) { }
    }

    /// <summary>Single-row selection; its RowSelect listener gets sm, rowIndex and record (record.data.Field).</summary>
    public class RowSelectionModel : AbstractSelectionModel
    {
        public bool SingleSelect { get; set; }

        /// <summary>Selects the first row in the response and runs the RowSelect listener.</summary>
        public void SelectFirstRow()
        {
            var g = Parent as GridPanel;
            if (g == null) return;
            g.Select(0);
            X.Script(g.Ref + ".getSelectionModel().selectRow(0);");
        }
    }

    public class SelectionModelCollection : ItemsCollection<AbstractSelectionModel>
    {
        public SelectionModelCollection(Control owner) : base(owner) { }
    }

    public class GridCommand
    {
        public string CommandName { get; set; }
        public string Text { get; set; }
        public Icon Icon { get; set; }
        public string Tooltip { get; set; }
    }

    public abstract class ColumnBase
    {
        ItemsCollection<Field> editor;

        public string DataIndex { get; set; }
        public string Header { get; set; }
        public string ColumnID { get; set; }
        public Unit Width { get; set; }
        public bool Hidden { get; set; }
        public string Align { get; set; }
        public string Css { get; set; }
        public string Tooltip { get; set; }
        public bool Sortable { get; set; }
        public bool Resizable { get; set; }
        public bool Fixed { get; set; }
        public bool MenuDisabled { get; set; }
        public bool Hideable { get; set; }
        public bool Editable { get; set; }

        /// <summary>A field (TextField, NumberField, DateField, ComboBox, Checkbox) makes the cells editable.</summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemsCollection<Field> Editor { get { return editor ?? (editor = new ItemsCollection<Field>(null)); } }

        internal virtual string Cell(Dictionary<string, object> row, int index, GridPanel grid)
        {
            object v = Store.Cell(row, DataIndex);
            Field ed = editor != null && editor.Count > 0 ? editor[0] : null;
            if (ed == null) return Component.HtmlEnc(Display(v));
            string attrs = " class=\"x-ced\" data-f=\"" + Component.Enc(DataIndex) + "\"";
            if (ed is Checkbox) return "<input type=\"checkbox\"" + attrs + (true.Equals(v) ? " checked=\"checked\"" : "") + " />";
            var combo = ed as ComboBox;
            if (combo != null)
            {
                return "<select" + attrs + "><option value=\"\"></option>" + combo.RenderOptions(combo.Options(grid), new[] { JSON.ToText(v) }, null) + "</select>";
            }
            return "<input type=\"" + (ed is DateField ? "date" : "text") + "\"" + attrs + (ed is NumberField ? " data-n=\"1\"" : "")
                + " value=\"" + Component.Enc(JSON.ToText(v)) + "\" />";
        }

        internal virtual string Display(object v) { return JSON.ToText(v) ?? ""; }
    }

    public class Column : ColumnBase
    {
    }

    public class RowNumbererColumn : ColumnBase
    {
        public RowNumbererColumn() { Width = Unit.Pixel(30); }

        internal override string Cell(Dictionary<string, object> row, int index, GridPanel grid) { return (index + 1).ToString(); }
    }

    /// <summary>Format uses the Y-m-d letters (Y, y, m, n, d, j, H, G, h, g, i, s, A, M, F, D, l).</summary>
    public class DateColumn : ColumnBase
    {
        public string Format { get; set; }

        internal override string Display(object v)
        {
            DateTime d;
            string s = JSON.ToText(v) ?? "";
            // Letters outside this map come out literally in this stub. Ext's date format knows
            // more letters, such as S for the day's suffix and a for lowercase am/pm.
            if (string.IsNullOrEmpty(Format) || !DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return s;
            const string map = "Y=yyyy;y=yy;m=MM;n=M;d=dd;j=d;H=HH;G=H;h=hh;g=h;i=mm;s=ss;A=tt;M=MMM;F=MMMM;D=ddd;l=dddd";
            var codes = map.Split(';').ToDictionary(p => p[0], p => p.Substring(2));
            var f = new StringBuilder();
            foreach (char ch in Format) f.Append(codes.ContainsKey(ch) ? codes[ch] : "\\" + ch);
            return d.ToString(f.ToString(), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Format like 0,000.00 (thousands separators and decimals).</summary>
    public class NumberColumn : ColumnBase
    {
        public string Format { get; set; }

        internal override string Display(object v)
        {
            decimal d;
            string s = JSON.ToText(v) ?? "";
            if (string.IsNullOrEmpty(Format) || !decimal.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return s;
            // In this stub the /i suffix is only dropped, so the separators stay comma and point.
            // In Ext's number format, /i swaps them.
            return d.ToString(Format.Replace("/i", "").Replace("0,000", "#,##0"), CultureInfo.InvariantCulture);
        }
    }

    public class CheckColumn : ColumnBase
    {
        internal override string Cell(Dictionary<string, object> row, int index, GridPanel grid)
        {
            bool on = true.Equals(Store.Cell(row, DataIndex)) || "1".Equals(JSON.ToText(Store.Cell(row, DataIndex)));
            if (Editable) return "<input type=\"checkbox\" class=\"x-ced\" data-f=\"" + Component.Enc(DataIndex) + "\"" + (on ? " checked=\"checked\"" : "") + " />";
            return on ? "&#10004;" : "";
        }
    }

    /// <summary>Buttons in each row; a click fires the grid's Command event (command, record, rowIndex).</summary>
    public class CommandColumn : ColumnBase
    {
        readonly Collection<GridCommand> commands = new Collection<GridCommand>();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Collection<GridCommand> Commands { get { return commands; } }

        internal override string Cell(Dictionary<string, object> row, int index, GridPanel grid)
        {
            return string.Concat(commands.Select(c => "<button type=\"button\" class=\"x-cmd\" data-cmd=\"" + Component.Enc(c.CommandName) + "\" title=\""
                + Component.Enc(c.Tooltip) + "\">" + Component.HtmlEnc(c.Text ?? c.CommandName) + "</button>"));
        }
    }

    public class ColumnModel
    {
        readonly Collection<ColumnBase> columns = new Collection<ColumnBase>();
        readonly GridPanel owner;

        internal ColumnModel(GridPanel owner) { this.owner = owner; }

        public string ID { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Collection<ColumnBase> Columns { get { return columns; } }

        /// <summary>Hides or shows column index (kept across postbacks).</summary>
        public void SetHidden(int index, bool hidden) { owner.Set("colhidden." + index, hidden); }

        internal bool IsHidden(int index) { return owner.Get("colhidden." + index, columns[index].Hidden); }
    }

    /// <summary>
    /// A table of its store's rows under its columns. Clicking a row selects it (RowSelect listener of
    /// the selection model); the selected row index posts back under the grid's UniqueID.
    /// </summary>
    public class GridPanel : Panel, IPostBackDataHandler
    {
        StoreCollection store;
        SelectionModelCollection selectionModel;
        ColumnModel columnModel;
        int selected = -1, selectedVersion;

        protected override string ClientType { get { return "grid"; } }

        public string StoreID { get { return Get("storeid", ""); } set { Set("storeid", value); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public StoreCollection Store { get { return store ?? (store = new StoreCollection(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public SelectionModelCollection SelectionModel { get { return selectionModel ?? (selectionModel = new SelectionModelCollection(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ColumnModel ColumnModel { get { return columnModel ?? (columnModel = new ColumnModel(this)); } }

        internal void Select(int index)
        {
            selected = index;
            selectedVersion = Store.Primary == null ? 0 : Store.Primary.Version;
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int i;
            Select(int.TryParse(postCollection[UniqueID], out i) ? i : -1);
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void Configure(Dictionary<string, object> c)
        {
            base.Configure(c);
            Ext.Net.Store s = Store.Primary;
            if (s != null) c["store"] = s.ClientID;
            AbstractSelectionModel sm = SelectionModel.Primary;
            if (sm != null) c["sm"] = sm.ClientConfig();
        }

        protected override void RenderBody(HtmlTextWriter w)
        {
            Ext.Net.Store s = Store.Primary;
            if (store != null) foreach (Ext.Net.Store st in store) st.RenderControl(w);
            var rows = s == null ? new List<Dictionary<string, object>>() : s.Rows;
            int sel = s != null && selectedVersion == s.Version && selected < rows.Count ? selected : -1;
            w.Write("<input type=\"hidden\" class=\"x-sel\" name=\"" + Enc(UniqueID) + "\" value=\"" + (sel >= 0 ? sel.ToString() : "") + "\" />");
            var cols = Enumerable.Range(0, ColumnModel.Columns.Count).Where(i => !ColumnModel.IsHidden(i)).Select(i => ColumnModel.Columns[i]).ToList();
            w.Write("<table class=\"x-grid-t\"><thead><tr>");
            foreach (ColumnBase c in cols)
            {
                w.Write("<th" + ColumnStyle(c, true) + ">" + c.Header + "</th>");
            }
            w.Write("</tr></thead><tbody>");
            for (int i = 0; i < rows.Count; i++)
            {
                w.Write("<tr data-i=\"" + i + "\"" + (i == sel ? " class=\"x-sel\"" : "") + ">");
                foreach (ColumnBase c in cols) w.Write("<td" + ColumnStyle(c, false) + ">" + c.Cell(rows[i], i, this) + "</td>");
                w.Write("</tr>");
            }
            w.Write("</tbody></table>");
        }

        static string ColumnStyle(ColumnBase c, bool head)
        {
            string style = (head && !c.Width.IsEmpty ? "width:" + c.Width + ";" : "") + (string.IsNullOrEmpty(c.Align) ? "" : "text-align:" + c.Align.ToLowerInvariant() + ";");
            return style.Length > 0 ? " style=\"" + style + "\"" : "";
        }
    }

    /// <summary>Turns a JSON array of records (or XML) into &lt;records&gt;&lt;record&gt;&lt;Field&gt;value&lt;/Field&gt;… for export pages.</summary>
    public class StoreSubmitDataEventArgs : EventArgs
    {
        public StoreSubmitDataEventArgs(string json, object parameters) { Json = json; }

        public string Json { get; private set; }

        public XmlNode Xml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Json)) return null;
                var doc = new XmlDocument();
                if (Json.TrimStart().StartsWith("<"))
                {
                    doc.LoadXml(Json);
                    return doc;
                }
                XmlElement root = doc.CreateElement("records");
                doc.AppendChild(root);
                foreach (var r in ((JSON.Parse(Json) as object[]) ?? new object[0]).OfType<Dictionary<string, object>>())
                {
                    XmlElement rec = doc.CreateElement("record");
                    root.AppendChild(rec);
                    foreach (var kv in r)
                    {
                        XmlElement f = doc.CreateElement(XmlConvert.EncodeLocalName(kv.Key));
                        f.InnerText = JSON.ToText(kv.Value) ?? "";
                        rec.AppendChild(f);
                    }
                }
                return doc;
            }
        }
    }
}

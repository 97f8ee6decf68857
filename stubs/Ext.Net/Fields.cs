// Stand-in for Ext.NET 1.x (Ext.Net.dll): form fields; each posts its value under its UniqueID.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace Ext.Net
{
    /// <summary>Base of the fields: a label, an input named by UniqueID and a note.</summary>
    public abstract class Field : Component, IPostBackDataHandler
    {
        protected override string ClientType { get { return "field"; } }

        public string FieldLabel { get { return Get("label", ""); } set { Set("label", value ?? ""); } }
        public string Note { get { return Get("note", ""); } set { Set("note", value ?? ""); } }
        public string EmptyText { get { return Get("empty", ""); } set { Set("empty", value ?? ""); } }
        public bool AllowBlank { get { return Get("blank", true); } set { Set("blank", value); } }
        public bool ReadOnly { get { return Get("ro", false); } set { Set("ro", value); } }

        public virtual string Text { get { return Get("text", ""); } set { Set("text", value ?? ""); } }

        public virtual object Value
        {
            get { return Text; }
            set { Text = Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        public virtual void Clear() { Text = ""; }

        /// <summary>What FormPanel.Reset does to this field.</summary>
        public virtual void Reset() { Clear(); }

        /// <summary>False for fields that post nothing (labels, groups).</summary>
        protected virtual bool Posts { get { return true; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Posts && !IsDisabled && Page != null) Page.RegisterRequiresPostBack(this);
        }

        public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string v = postCollection[UniqueID];
            if (v != null && Posts) Text = v;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void Configure(Dictionary<string, object> c)
        {
            if (!AllowBlank) c["req"] = true;
        }

        protected override void Render(HtmlTextWriter w)
        {
            Open(w, "div", "x-field");
            if (FieldLabel.Length > 0 && !(Parent is CompositeField))
            {
                w.Write("<label class=\"x-label" + (AllowBlank ? "" : " x-req") + "\" for=\"" + ClientID + "_i\">" + FieldLabel + "</label>");
            }
            RenderInput(w);
            if (Note.Length > 0) w.Write("<span class=\"x-note\">" + Note + "</span>");
            w.Write("</div>");
        }

        protected abstract void RenderInput(HtmlTextWriter w);

        /// <summary>id, name, disabled, readonly and placeholder attributes of the input.</summary>
        internal string InputAttrs
        {
            get
            {
                return " id=\"" + ClientID + "_i\" name=\"" + Enc(UniqueID) + "\"" + (IsDisabled ? " disabled=\"disabled\"" : "")
                    + (ReadOnly ? " readonly=\"readonly\"" : "") + (EmptyText.Length > 0 ? " placeholder=\"" + Enc(EmptyText) + "\"" : "");
            }
        }
    }

    public class TextField : Field
    {
        /// <summary>"Password" renders a password input.</summary>
        public string InputType { get; set; }

        protected override void RenderInput(HtmlTextWriter w)
        {
            string type = string.Equals(InputType, "password", StringComparison.OrdinalIgnoreCase) ? "password" : "text";
            w.Write("<input type=\"" + type + "\"" + InputAttrs + " value=\"" + Enc(Text) + "\" />");
        }
    }

    public class NumberField : TextField
    {
        protected override string ClientType { get { return "number"; } }

        public double MaxValue { get { return Get("max", double.MaxValue); } set { Set("max", value); } }
        public double MinValue { get { return Get("min", double.MinValue); } set { Set("min", value); } }

        protected override void RenderInput(HtmlTextWriter w)
        {
            w.Write("<input type=\"text\" inputmode=\"decimal\"" + InputAttrs + " value=\"" + Enc(Text) + "\" />");
        }
    }

    public class TextArea : Field
    {
        protected override void RenderInput(HtmlTextWriter w)
        {
            w.Write("<textarea" + InputAttrs + ">\n" + HtmlEnc(Text) + "</textarea>");
        }
    }

    /// <summary>
    /// Ext.NET's HtmlEditor is a rich-text editor with a formatting toolbar, but this stub adds
    /// nothing to TextArea, so it renders and posts a plain textarea and Text holds whatever was
    /// typed.
    /// </summary>
    public class HtmlEditor : TextArea
    {
    }

    /// <summary>A date input; Text is yyyy-MM-dd.</summary>
    public class DateField : Field
    {
        public override string Text
        {
            get { return base.Text; }
            set
            {
                DateTime d;
                base.Text = DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.ToString("yyyy-MM-dd") : value;
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                DateTime d;
                return DateTime.TryParse(Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
            }
            set { base.Text = value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd"); }
        }

        protected override void RenderInput(HtmlTextWriter w)
        {
            w.Write("<input type=\"date\"" + InputAttrs + " value=\"" + Enc(Text) + "\" />");
        }
    }

    /// <summary>A time input; Text is HH:mm.</summary>
    public class TimeField : Field
    {
        public TimeSpan SelectedTime
        {
            get
            {
                TimeSpan t;
                return TimeSpan.TryParse(Text, CultureInfo.InvariantCulture, out t) ? t : TimeSpan.Zero;
            }
            set { Text = value.ToString("hh\\:mm"); }
        }

        /// <summary>
        /// Ext.NET's TimeField is a drop-down list of times spaced by an increment, but this stub
        /// renders a native time input, so the browser's own picker sets the HH:mm text that
        /// SelectedTime parses.
        /// </summary>
        protected override void RenderInput(HtmlTextWriter w)
        {
            w.Write("<input type=\"time\"" + InputAttrs + " value=\"" + Enc(Text) + "\" />");
        }
    }

    public class Hidden : Field
    {
        protected override string ClientType { get { return "hidden"; } }

        public override object Value { get { return Get<object>("value", ""); } set { Set("value", value ?? ""); } }
        public override string Text { get { return Convert.ToString(Value, CultureInfo.InvariantCulture); } set { Value = value; } }

        public void SetValue(object value) { Value = value; }
        public override void Clear() { Value = ""; }

        /// <summary>The value of the page's first rendering: a form reset returns the field to it.</summary>
        string Original { get { return Get<string>("original", null); } set { Set("original", value); } }
        public override void Reset() { Value = Original ?? ""; }

        protected override void OnPreRender(EventArgs e)
        {
            if (Original == null && !Page.IsPostBack) Original = Text;
            base.OnPreRender(e);
        }

        protected override void Configure(Dictionary<string, object> c)
        {
            base.Configure(c);
            c["original"] = Original ?? "";
        }

        public override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string v = postCollection[UniqueID];
            if (v != null) Value = v;
            return false;
        }

        protected override void Render(HtmlTextWriter w)
        {
            Open(w, "input", "", null, null, " type=\"hidden\" name=\"" + Enc(UniqueID) + "\" value=\"" + Enc(Text) + "\"");
        }

        protected override void RenderInput(HtmlTextWriter w) { }
    }

    /// <summary>Shows Text as HTML; posts nothing.</summary>
    public class DisplayField : Field
    {
        protected override string ClientType { get { return "display"; } }
        protected override bool Posts { get { return false; } }

        public override void Reset() { }

        protected override void RenderInput(HtmlTextWriter w) { w.Write("<span class=\"x-text\" id=\"" + ClientID + "_i\">" + Text + "</span>"); }
    }

    /// <summary>Shows Html as it is, or Text encoded; posts nothing.</summary>
    public class Label : DisplayField
    {
        protected override string ClientType { get { return "label"; } }

        protected override void Render(HtmlTextWriter w)
        {
            if (FieldLabel.Length > 0)
            {
                base.Render(w);
                return;
            }
            Open(w, "span", "");
            RenderInput(w);
            w.Write("</span>");
        }

        protected override void RenderInput(HtmlTextWriter w)
        {
            w.Write("<span class=\"x-text\">" + (Html ?? HtmlEnc(Text)) + "</span>");
        }
    }

    public class Checkbox : Field
    {
        protected override string ClientType { get { return "checkbox"; } }

        public bool Checked { get { return Get("checked", false); } set { Set("checked", value); } }
        public string BoxLabel { get { return Get("box", ""); } set { Set("box", value ?? ""); } }

        public override object Value
        {
            get { return Checked; }
            set
            {
                string s = Convert.ToString(value, CultureInfo.InvariantCulture).ToLowerInvariant();
                Checked = s == "true" || s == "1" || s == "on";
            }
        }

        public override string Text { get { return Checked ? "true" : "false"; } set { Value = value; } }

        public override void Clear() { Checked = false; }

        protected virtual string InputName { get { return UniqueID; } }
        protected virtual string InputValue { get { return "on"; } }
        protected virtual string InputType { get { return "checkbox"; } }

        public override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            Checked = postCollection[InputName] == InputValue;
            return false;
        }

        protected override void RenderInput(HtmlTextWriter w)
        {
            w.Write("<label class=\"x-box\"><input type=\"" + InputType + "\" id=\"" + ClientID + "_i\" name=\"" + Enc(InputName) + "\" value=\""
                + Enc(InputValue) + "\"" + (Checked ? " checked=\"checked\"" : "") + (IsDisabled ? " disabled=\"disabled\"" : "") + " /> " + BoxLabel + "</label>");
        }
    }

    /// <summary>A radio button; radios of one RadioGroup (or one GroupName) exclude each other.</summary>
    public class Radio : Checkbox
    {
        public string GroupName { get; set; }

        protected override string InputName
        {
            get { return Parent is RadioGroup ? Parent.UniqueID : (string.IsNullOrEmpty(GroupName) ? UniqueID : GroupName); }
        }

        protected override string InputValue { get { return UniqueID; } }
        protected override string InputType { get { return "radio"; } }
    }

    /// <summary>A labelled row of fields (their own labels are not shown).</summary>
    public class CompositeField : Field
    {
        protected override bool Posts { get { return false; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemsCollection<Control> Items { get { return ItemList; } }

        public override void Clear()
        {
            foreach (Field f in Descendants<Field>(this)) f.Clear();
        }

        public override void Reset() { }

        protected override void RenderInput(HtmlTextWriter w)
        {
            w.Write("<span class=\"x-items\">");
            RenderItems(w);
            w.Write("</span>");
        }
    }

    public class RadioGroup : CompositeField
    {
    }

    public class FileUploadField : Field
    {
        protected override bool Posts { get { return false; } }

        /// <summary>
        /// This stub stores ButtonText but never renders it, so the browser's own file button and
        /// caption show. In Ext.NET, FileUploadField draws its own browse button labelled with this
        /// text.
        /// </summary>
        public string ButtonText { get; set; }

        public HttpPostedFile PostedFile { get { return Page.Request.Files[UniqueID]; } }

        public bool HasFile { get { return PostedFile != null && PostedFile.ContentLength > 0; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        protected override void RenderInput(HtmlTextWriter w)
        {
            w.Write("<input type=\"file\"" + InputAttrs + (EmptyText.Length > 0 ? " title=\"" + Enc(EmptyText) + "\"" : "") + " />");
        }
    }

    /// <summary>An item of a ComboBox; SelectedItem is one bound to its combo (reading and setting the selection).</summary>
    public class ListItem
    {
        readonly ComboBox owner;
        string text, value;

        public ListItem() { }
        public ListItem(string text) : this(text, text) { }
        public ListItem(string text, string value) { this.text = text; this.value = value; }
        internal ListItem(ComboBox owner) { this.owner = owner; }

        public string Text
        {
            get { return owner != null ? owner.SelectedText : text ?? value ?? ""; }
            set { if (owner != null) owner.SelectedText = value; else text = value; }
        }

        public string Value
        {
            get { return owner != null ? owner.SelectedValue ?? "" : value ?? text ?? ""; }
            set { if (owner != null) owner.SelectedValue = value; else this.value = value; }
        }
    }

    public class ListItemCollection : Collection<ListItem>
    {
        readonly ComboBox owner;

        internal ListItemCollection(ComboBox owner) { this.owner = owner; }

        internal bool Changed;

        protected override void InsertItem(int index, ListItem item)
        {
            base.InsertItem(index, item);
            if (owner.Tracking) Changed = true;
        }
    }

    public class SelectedListItem
    {
        public SelectedListItem(string text, string value, int index) { Text = text; Value = value; Index = index; }
        public string Text { get; set; }
        public string Value { get; set; }
        public int Index { get; set; }
    }

    public class SelectedListItemCollection : List<SelectedListItem>
    {
    }

    /// <summary>A drop-down list of Items or of the rows of its Store (DisplayField / ValueField).</summary>
    public class ComboBox : Field
    {
        StoreCollection store;
        ListItemCollection items;

        protected override string ClientType { get { return "combo"; } }

        public string DisplayField { get { return Get("df", "text"); } set { Set("df", value); } }
        public string ValueField { get { return Get("vf", "value"); } set { Set("vf", value); } }
        public string StoreID { get { return Get("storeid", ""); } set { Set("storeid", value); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public StoreCollection Store { get { return store ?? (store = new StoreCollection(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListItemCollection Items { get { return items ?? (items = new ListItemCollection(this)); } }

        public ListItem SelectedItem { get { return new ListItem(this); } }

        internal string SelectedValue
        {
            get { return Get<string>("v", null); }
            set
            {
                Set("v", string.IsNullOrEmpty(value) ? null : value);
                Set("t", null);
            }
        }

        internal string SelectedText
        {
            get
            {
                string v = SelectedValue;
                ListItem o = v == null ? null : Options().FirstOrDefault(i => i.Value == v);
                return o != null ? o.Text : Get<string>("t", null) ?? v ?? "";
            }
            set
            {
                if (SelectedValue == null)
                {
                    ListItem o = Options().FirstOrDefault(i => i.Text == value);
                    if (o != null) SelectedValue = o.Value;
                }
                Set("t", value);
            }
        }

        public override string Text
        {
            get { return SelectedText; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Clear();
                    return;
                }
                ListItem o = Options().FirstOrDefault(i => i.Text == value);
                SelectedValue = o != null ? o.Value : value;
                if (o == null) Set("t", value);
            }
        }

        public override object Value { get { return SelectedValue ?? ""; } set { SelectedValue = Convert.ToString(value, CultureInfo.InvariantCulture); } }

        public int SelectedIndex
        {
            get { return Options().FindIndex(i => i.Value == SelectedValue); }
            set
            {
                List<ListItem> o = Options();
                SelectedValue = value >= 0 && value < o.Count ? o[value].Value : null;
            }
        }

        public override void Clear() { SelectedValue = null; }
        public void ClearValue() { Clear(); }

        internal Ext.Net.Store BoundStore(Component resolver)
        {
            return store != null && store.Count > 0 ? store[0] : StoreID.Length > 0 ? resolver.FindById(StoreID) as Ext.Net.Store : null;
        }

        /// <summary>Items followed by the rows of the store, as text/value pairs.</summary>
        internal List<ListItem> Options(Component resolver = null)
        {
            var list = items == null ? new List<ListItem>() : items.ToList();
            Ext.Net.Store s = BoundStore(resolver ?? this);
            if (s != null)
            {
                list.AddRange(s.Rows.Select(r => new ListItem(JSON.ToText(Ext.Net.Store.Cell(r, DisplayField)), JSON.ToText(Ext.Net.Store.Cell(r, ValueField)))));
            }
            return list;
        }

        public override void DataBind()
        {
            base.DataBind();
            if (StoreID.Length > 0 && BoundStore(this) != null) BoundStore(this).DataBind();
        }

        public override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string v = postCollection[UniqueID];
            if (v != null) SelectedValue = v;
            return false;
        }

        protected override object SaveViewState()
        {
            if (items != null && items.Changed) ViewState["items"] = items.SelectMany(i => new[] { i.Text, i.Value }).ToArray();
            return base.SaveViewState();
        }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            var saved = ViewState["items"] as string[];
            if (saved != null)
            {
                Items.Clear();
                for (int i = 0; i + 1 < saved.Length; i += 2) Items.Add(new ListItem(saved[i], saved[i + 1]));
                items.Changed = true;
            }
        }

        protected override void RenderInput(HtmlTextWriter w)
        {
            RenderStore(w);
            w.Write("<select" + InputAttrs + "><option value=\"\">" + HtmlEnc(EmptyText) + "</option>");
            w.Write(RenderOptions(Options(), new[] { SelectedValue }, SelectedText));
            w.Write("</select>");
        }

        /// <summary>The store inside renders here (its rows post back with the form).</summary>
        internal void RenderStore(HtmlTextWriter w)
        {
            if (store != null) foreach (Ext.Net.Store s in store) s.RenderControl(w);
        }

        /// <summary>Option tags; a selected value that no option has gets an option of its own.</summary>
        internal string RenderOptions(List<ListItem> options, IEnumerable<string> selected, string text)
        {
            var sel = new HashSet<string>(selected.Where(v => v != null));
            var sb = new System.Text.StringBuilder();
            Ext.Net.Store s = BoundStore(this);
            int fromStore = options.Count - (s == null ? 0 : s.Rows.Count);
            for (int i = 0; i < options.Count; i++)
            {
                sb.Append("<option value=\"" + Enc(options[i].Value) + "\"" + (i >= fromStore ? " data-r=\"" + (i - fromStore) + "\"" : "")
                    + (sel.Remove(options[i].Value) ? " selected=\"selected\"" : "") + ">" + HtmlEnc(options[i].Text) + "</option>");
            }
            foreach (string v in sel) sb.Append("<option value=\"" + Enc(v) + "\" selected=\"selected\">" + HtmlEnc(text ?? v) + "</option>");
            return sb.ToString();
        }

        protected override void Configure(Dictionary<string, object> c)
        {
            base.Configure(c);
            Ext.Net.Store s = BoundStore(this);
            if (s != null) c["store"] = s.ClientID;
        }
    }

    /// <summary>A multiple-selection list; SelectedItems are the chosen items.</summary>
    public class MultiCombo : ComboBox
    {
        protected override string ClientType { get { return "multi"; } }

        string[] Values { get { return Get("vs", new string[0]); } set { Set("vs", value); } }

        public SelectedListItemCollection SelectedItems
        {
            get
            {
                var all = Options();
                var r = new SelectedListItemCollection();
                foreach (string v in Values)
                {
                    int i = all.FindIndex(o => o.Value == v);
                    r.Add(new SelectedListItem(i >= 0 ? all[i].Text : v, v, i));
                }
                return r;
            }
        }

        public override string Text
        {
            get { return string.Join(", ", SelectedItems.Select(i => i.Text)); }
            set { if (string.IsNullOrEmpty(value)) Clear(); }
        }

        public override void Clear() { Values = new string[0]; }
        public void ClearSelections() { Clear(); }

        public override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            Values = postCollection.GetValues(UniqueID) ?? new string[0];
            return false;
        }

        protected override void RenderInput(HtmlTextWriter w)
        {
            RenderStore(w);
            w.Write("<select multiple=\"multiple\" size=\"5\"" + InputAttrs + ">");
            w.Write(RenderOptions(Options(), Values, null));
            w.Write("</select>");
        }
    }
}

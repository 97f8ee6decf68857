// Stand-in for Ext.NET 1.x (Ext.Net.dll): containers, windows, menus, toolbars and the ResourceManager.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ext.Net
{
    /// <summary>AutoLoad settings of a Panel or Window (its page is shown in an iframe).</summary>
    public class LoadConfig
    {
        readonly Component owner;

        internal LoadConfig(Component owner) { this.owner = owner; }

        public string Url { get { return owner.Get("al.url", ""); } set { owner.Set("al.url", value); } }
        public LoadMode Mode { get { return owner.Get("al.mode", LoadMode.IFrame); } set { owner.Set("al.mode", value); } }
        /// <summary>
        /// ShowMask, MaskMsg, ReloadOnEvent and NoCache are only stored in this stub and nothing
        /// reads them, so no loading mask is ever shown; in Ext.NET, ShowMask puts a loading mask
        /// over the body while the page loads.
        /// </summary>
        public bool ShowMask { get; set; }
        public string MaskMsg { get; set; }
        public bool ReloadOnEvent { get; set; }
        public bool NoCache { get; set; }
    }

    /// <summary>A titled box with top/bottom toolbars, a body of items and footer buttons.</summary>
    public class Panel : Component
    {
        ToolbarCollection topBar, bottomBar;
        ItemsCollection<Control> buttons;
        LoadConfig autoLoad;

        protected override string ClientType { get { return "panel"; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemsCollection<Control> Items { get { return ItemList; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ToolbarCollection TopBar { get { return topBar ?? (topBar = new ToolbarCollection(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ToolbarCollection BottomBar { get { return bottomBar ?? (bottomBar = new ToolbarCollection(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemsCollection<Control> Buttons { get { return buttons ?? (buttons = new ItemsCollection<Control>(this)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public LoadConfig AutoLoad { get { return autoLoad ?? (autoLoad = new LoadConfig(this)); } }

        /// <summary>True when the AutoLoad page is loaded at render time (not for windows).</summary>
        protected virtual bool LoadAtRender { get { return !Hidden; } }

        protected override void Configure(Dictionary<string, object> c)
        {
            if (AutoLoad.Url.Length > 0) c["url"] = ResolveUrl(AutoLoad.Url);
        }

        protected override void Render(HtmlTextWriter w)
        {
            Open(w, "div", ClientType == "panel" ? "" : "x-panel");
            RenderHeader(w);
            if (topBar != null) foreach (Toolbar t in topBar) t.RenderControl(w);
            w.Write("<div class=\"x-body\"" + (BodyStyle.Length > 0 ? " style=\"" + Enc(BodyStyle) + "\"" : "") + ">");
            RenderBody(w);
            w.Write("</div>");
            if (bottomBar != null) foreach (Toolbar t in bottomBar) t.RenderControl(w);
            if (buttons != null && buttons.Count > 0)
            {
                w.Write("<div class=\"x-footer\">");
                foreach (Control b in buttons) b.RenderControl(w);
                w.Write("</div>");
            }
            w.Write("</div>");
        }

        protected virtual void RenderHeader(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(Title)) w.Write("<div class=\"x-hd\"><span class=\"x-title\">" + Title + "</span></div>");
        }

        protected virtual void RenderBody(HtmlTextWriter w)
        {
            if (Html != null) w.Write(Html);
            RenderItems(w);
            if (AutoLoad.Url.Length > 0)
            {
                w.Write("<iframe class=\"x-frame\" src=\"" + (LoadAtRender ? Enc(ResolveUrl(AutoLoad.Url)) : "about:blank") + "\"></iframe>");
            }
        }
    }

    public class FormPanel : Panel
    {
        protected override string ClientType { get { return "form"; } }

        Dictionary<Field, string> reset;

        /// <summary>
        /// As Ext's form reset, which runs in the browser after the response: the handler still reads
        /// the values it was posted, and when the page renders every field it did not set again is
        /// cleared (a Hidden goes back to its first value).
        /// </summary>
        public void Reset()
        {
            reset = Descendants<Field>(this).ToDictionary(f => f, State);
        }

        static string State(Field f) { return Convert.ToString(f.Value, System.Globalization.CultureInfo.InvariantCulture) + "\n" + f.Text; }

        protected override void OnPreRender(EventArgs e)
        {
            if (reset != null) foreach (var kv in reset) if (State(kv.Key) == kv.Value) kv.Key.Reset();
            reset = null;
            base.OnPreRender(e);
        }
    }

    public class FieldSet : Panel
    {
        protected override void Render(HtmlTextWriter w)
        {
            Open(w, "fieldset", "x-fieldset");
            if (!string.IsNullOrEmpty(Title)) w.Write("<legend class=\"x-title\">" + Title + "</legend>");
            RenderBody(w);
            w.Write("</fieldset>");
        }
    }

    /// <summary>A floating box (hidden until shown); its AutoLoad or load() page shows in an iframe.</summary>
    public class Window : Panel
    {
        protected override string ClientType { get { return "window"; } }
        protected override bool DefaultHidden { get { return true; } }
        protected override bool LoadAtRender { get { return false; } }

        public bool Modal { get { return Get("modal", false); } set { Set("modal", value); } }
        public bool Closable { get { return Get("closable", true); } set { Set("closable", value); } }

        protected override void Configure(Dictionary<string, object> c)
        {
            base.Configure(c);
            c["modal"] = Modal;
        }

        protected override void RenderHeader(HtmlTextWriter w)
        {
            w.Write("<div class=\"x-hd\"><span class=\"x-title\">" + Title + "</span>" + (Closable ? "<a class=\"x-close\">&#215;</a>" : "") + "</div>");
        }

        /// <summary>Calls a client method of the window in the response, e.g. Call("load", new JRawValue("{url:...}")).</summary>
        public void Call(string name, params object[] args)
        {
            X.Script(Ref + "." + name + "(" + string.Join(",", (args ?? new object[0]).Select(JSON.Serialize)) + ");");
        }

        public void Reload() { X.Script(Ref + ".reload();"); }
        public override void Show() { X.Script(Ref + ".show();"); }
        public override void Hide() { X.Script(Ref + ".hide();"); }
    }

    public class TabPanel : Panel
    {
        ItemsCollection<Control> plugins;

        protected override string ClientType { get { return "tabpanel"; } }

        public int ActiveTabIndex { get { return Get("active", 0); } set { Set("active", value); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemsCollection<Control> Plugins { get { return plugins ?? (plugins = new ItemsCollection<Control>(this)); } }

        protected override void RenderBody(HtmlTextWriter w)
        {
            var tabs = Items.OfType<Component>().ToList();
            w.Write("<div class=\"x-tabs\">");
            for (int i = 0; i < tabs.Count; i++)
            {
                if (tabs[i].Hidden) continue;
                w.Write("<span class=\"x-tab" + (i == ActiveTabIndex ? " x-active" : "") + "\" data-tab=\"" + Enc(tabs[i].ClientID) + "\"><span>" + tabs[i].Title + "</span>"
                    + (tabs[i].Attributes["Closable"] == "true" ? "<b class=\"x-close\">&#215;</b>" : "") + "</span>");
            }
            w.Write("</div><div class=\"x-tabbodies\">");
            for (int i = 0; i < tabs.Count; i++)
            {
                w.Write("<div class=\"x-tabbody\" data-tab=\"" + Enc(tabs[i].ClientID) + "\"" + (i == ActiveTabIndex ? "" : " style=\"display:none\"") + ">");
                tabs[i].RenderControl(w);
                w.Write("</div>");
            }
            w.Write("</div>");
        }
    }

    /// <summary>A titled panel listing the items of its Menu (side menus).</summary>
    public class MenuPanel : Panel
    {
        Menu menu;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Menu Menu
        {
            get
            {
                if (menu == null)
                {
                    menu = new Menu();
                    Controls.Add(menu);
                }
                return menu;
            }
        }

        protected override void RenderBody(HtmlTextWriter w)
        {
            Menu.RenderControl(w);
            base.RenderBody(w);
        }
    }

    /// <summary>Plain containers: render their items in order.</summary>
    public class Container : Component
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemsCollection<Control> Items { get { return ItemList; } }

        protected virtual string Css { get { return ""; } }
        protected virtual string InlineStyle { get { return null; } }

        protected override void Render(HtmlTextWriter w)
        {
            Open(w, "div", Css, InlineStyle);
            RenderItems(w);
            w.Write("</div>");
        }
    }

    /// <summary>Fills the browser window; items with Region north/south/west/east/center are laid out around the center.</summary>
    public class Viewport : Container
    {
        protected override string ClientType { get { return "viewport"; } }
        protected override string Css { get { return Items.OfType<Component>().Any(c => c.Region.Length > 0) ? "x-border" : ""; } }
    }

    public class AccordionLayout : Container
    {
        protected override string ClientType { get { return "accordion"; } }
    }

    /// <summary>Items in a grid of Columns columns.</summary>
    public class TableLayout : Container
    {
        public int Columns { get { return Get("columns", 1); } set { Set("columns", value); } }
        protected override string InlineStyle { get { return "display:grid;grid-template-columns:repeat(" + Columns + ",1fr);gap:4px;"; } }
    }

    public class Toolbar : Container
    {
        protected override string ClientType { get { return "toolbar"; } }
    }

    /// <summary>A toolbar (paging is not done; grids show all their rows).</summary>
    public class PagingToolbar : Toolbar
    {
        public int PageSize { get; set; }
    }

    public class ToolbarFill : Component
    {
        protected override void Render(HtmlTextWriter w) { Open(w, "span", "x-fill"); w.Write("</span>"); }
    }

    public class ToolbarSeparator : Component
    {
        protected override void Render(HtmlTextWriter w) { Open(w, "span", "x-tsep"); w.Write("</span>"); }
    }

    public class ToolbarSpacer : Component
    {
        protected override void Render(HtmlTextWriter w) { Open(w, "span", "x-tspace"); w.Write("</span>"); }
    }

    public class Menu : Container
    {
        protected override string ClientType { get { return "menu"; } }
    }

    public class MenuSeparator : Component
    {
        protected override void Render(HtmlTextWriter w) { Open(w, "div", "x-menusep"); w.Write("</div>"); }
    }

    public class MenuItem : Component
    {
        protected override string ClientType { get { return "menuitem"; } }
        protected override ComponentDirectEvents CreateDirectEvents() { return new BaseMenuItemDirectEvents(); }

        public string Text { get { return Get("text", ""); } set { Set("text", value); } }

        /// <summary>Client click script (a function body), like Listeners/Click.</summary>
        public string Handler { get; set; }

        protected override void Configure(Dictionary<string, object> c) { AddHandler(c, "click", Handler); }

        protected override void Render(HtmlTextWriter w)
        {
            Open(w, "a", "", null, null, " href=\"#\"");
            w.Write(Text + "</a>");
        }
    }

    public class Button : Component
    {
        MenuCollection menu;

        protected override string ClientType { get { return "button"; } }
        protected override ComponentDirectEvents CreateDirectEvents() { return new ButtonDirectEvents(); }

        public string Text { get { return Get("text", ""); } set { Set("text", value); } }

        /// <summary>Client click script (a function body), like Listeners/Click.</summary>
        public string Handler { get; set; }
        public string OnClientClick { get; set; }

        /// <summary>Posts back on click and raises the server Click event (OnClick="...").</summary>
        public bool AutoPostBack { get; set; }

        public event EventHandler Click;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public MenuCollection Menu { get { return menu ?? (menu = new MenuCollection(this)); } }

        protected override void Configure(Dictionary<string, object> c)
        {
            AddHandler(c, "click", OnClientClick);
            AddHandler(c, "click", Handler);
            if (AutoPostBack || Click != null) c["post"] = true;
            if (menu != null && menu.Count > 0) c["menu"] = true;
        }

        protected override void OnClientEvent(string name)
        {
            if (name == "click" && Click != null) Click(this, EventArgs.Empty);
        }

        protected override void Render(HtmlTextWriter w)
        {
            bool hasMenu = menu != null && menu.Count > 0;
            if (hasMenu) w.Write("<span class=\"x-btnwrap\">");
            Open(w, "button", "", null, null, " type=\"button\"" + (IsDisabled ? " disabled=\"disabled\"" : ""));
            w.Write(Text + (hasMenu ? " &#9662;" : "") + "</button>");
            if (hasMenu)
            {
                foreach (Menu m in menu) m.RenderControl(w);
                w.Write("</span>");
            }
        }
    }

    public class ImageButton : Button
    {
        public string ImageUrl { get { return Get("img", ""); } set { Set("img", value); } }

        protected override void Render(HtmlTextWriter w)
        {
            bool hasMenu = Menu.Count > 0;
            if (hasMenu) w.Write("<span class=\"x-btnwrap\">");
            Open(w, "img", "x-imgbtn", null, null, " src=\"" + Enc(ResolveUrl(ImageUrl)) + "\" alt=\"" + Enc(Text) + "\"");
            if (hasMenu)
            {
                foreach (Menu m in Menu) m.RenderControl(w);
                w.Write("</span>");
            }
        }
    }

    public class Image : Component
    {
        protected override string ClientType { get { return "image"; } }

        public string ImageUrl { get { return Get("img", ""); } set { Set("img", value); } }

        protected override void Render(HtmlTextWriter w)
        {
            Open(w, "img", "", null, null, " src=\"" + Enc(ImageUrl.Length > 0 ? ResolveUrl(ImageUrl) : "") + "\" alt=\"\"");
        }
    }

    /// <summary>Shows Html (or Title) as the tooltip of the control named by Target.</summary>
    public class ToolTip : Component
    {
        protected override string ClientType { get { return "tip"; } }

        public string Target { get; set; }

        protected override void Configure(Dictionary<string, object> c)
        {
            c["target"] = Target;
            c["text"] = Html ?? Title;
        }

        protected override void Render(HtmlTextWriter w) { Open(w, "i", "", "display:none;"); w.Write("</i>"); }
    }

    /// <summary>One keyboard shortcut: Keys is a comma list (F2, ENTER, S, ...), Handler a function body.</summary>
    public class KeyBinding
    {
        public string Keys { get; set; }
        public bool Ctrl { get; set; }
        public bool Alt { get; set; }
        public bool Shift { get; set; }
        public string Handler { get; set; }
    }

    [ParseChildren(true, "Bindings")]
    public class KeyMap : Component
    {
        readonly Collection<KeyBinding> bindings = new Collection<KeyBinding>();

        protected override string ClientType { get { return "keymap"; } }

        public string Target { get; set; }

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public Collection<KeyBinding> Bindings { get { return bindings; } }

        protected override void Configure(Dictionary<string, object> c)
        {
            c["b"] = bindings.Select(b => new Dictionary<string, object>
            {
                { "k", (b.Keys ?? "").Split(',').Select(k => k.Trim().ToUpperInvariant()).ToArray() },
                { "c", b.Ctrl }, { "a", b.Alt }, { "s", b.Shift }, { "h", X.Js(b.Handler) }
            }).ToArray();
        }

        protected override void Render(HtmlTextWriter w) { Open(w, "i", "", "display:none;"); w.Write("</i>"); }
    }

    /// <summary>A periodic task: every Interval ms the client runs Listeners/Update and posts DirectEvents/Update in the background.</summary>
    [ParseChildren(true)]
    public class Task
    {
        readonly TaskEvents listeners = new TaskEvents(), directEvents = new TaskEvents();

        public string TaskID { get; set; }
        public int Interval { get; set; }
        public bool AutoRun { get; set; } = true;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TaskEvents Listeners { get { return listeners; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TaskEvents DirectEvents { get { return directEvents; } }
    }

    public class TaskEvents
    {
        readonly ComponentDirectEvent update = new ComponentDirectEvent();

        public ComponentDirectEvent Update { get { return update; } }
    }

    /// <summary>
    /// Runs its tasks on the client. A task's direct event is posted by fetch (__EVENTTARGET = this
    /// control, __EVENTARGUMENT = update:index); the page is not reloaded and the response is ignored
    /// unless it redirects.
    /// </summary>
    public class TaskManager : Component
    {
        readonly Collection<Task> tasks = new Collection<Task>();

        protected override string ClientType { get { return "tasks"; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Collection<Task> Tasks { get { return tasks; } }

        protected override void Configure(Dictionary<string, object> c)
        {
            c["tasks"] = tasks.Select((t, i) => new Dictionary<string, object>
            {
                { "n", i }, { "ms", t.Interval }, { "h", X.Js(t.Listeners.Update.Handler) }, { "d", !string.IsNullOrEmpty(t.DirectEvents.Update.OnEvent) }
            }).Where((t, i) => tasks[i].AutoRun && tasks[i].Interval > 0).ToArray();
        }

        protected override void OnClientEvent(string name)
        {
            int i;
            if (!name.StartsWith("update:", StringComparison.Ordinal) || !int.TryParse(name.Substring(7), out i) || i < 0 || i >= tasks.Count) return;
            string handler = tasks[i].DirectEvents.Update.OnEvent;
            if (!string.IsNullOrEmpty(handler)) X.Invoke(TemplateControl ?? (Control)Page, handler, this, new DirectEventArgs(X.PostedParams()));
        }

        protected override void Render(HtmlTextWriter w) { Open(w, "i", "", "display:none;"); w.Write("</i>"); }
    }

    public class TabCloseMenu : Component
    {
        /// <summary>
        /// Renders nothing and gives the client nothing, so tabs get no context menu in this stub;
        /// in Ext.NET this plugin adds a right-click menu to the tab strip for closing tabs.
        /// </summary>
        protected override void Render(HtmlTextWriter w) { }
    }

    public class ResourcePlaceHolder : Component
    {
        /// <summary>
        /// Renders nothing in this stub, and the ResourceManager writes its script where the
        /// ResourceManager itself stands; in Ext.NET this control marks the place in the page where
        /// the ResourceManager's resources are written.
        /// </summary>
        protected override void Render(HtmlTextWriter w) { }
    }

    /// <summary>
    /// Writes the client script and the queued script of this response, carries client-made
    /// disabled/hidden changes back to the server, and runs direct methods (posted with
    /// __EVENTTARGET=__DirectMethod, __EVENTARGUMENT=name, __EXTRAPARAMS=JSON array of arguments).
    /// </summary>
    public class ResourceManager : Component, IPostBackDataHandler
    {
        internal const string DirectTarget = "__DirectMethod";

        /// <summary>
        /// Does nothing in this stub; in Ext.NET this registers the icon's CSS with the page, so
        /// client-made components can show that icon.
        /// </summary>
        public void RegisterIcon(Icon icon) { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page.IsPostBack && Page.Request.Form["__EVENTTARGET"] == DirectTarget) Page.RegisterRequiresRaiseEvent(this);
        }

        protected override void OnClientEvent(string name)
        {
            if (Page.Request.Form["__EVENTTARGET"] != DirectTarget) return;
            // Only public instance methods of the page are found here, and for overloads the first
            // one by that name; Ext.NET 1.x also calls static methods marked as direct methods.
            MethodInfo m = Page.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(DirectMethodAttribute), true));
            if (m == null) throw new MissingMethodException(Page.GetType().FullName, name);
            var posted = (JSON.Parse(Page.Request.Form["__EXTRAPARAMS"]) as object[]) ?? new object[0];
            ParameterInfo[] ps = m.GetParameters();
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                string v = i < posted.Length ? JSON.ToText(posted[i]) : null;
                args[i] = v == null ? null : Convert.ChangeType(v, ps[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            }
            X.Call(m, Page, args);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            var st = JSON.Parse(postCollection[postDataKey]) as Dictionary<string, object>;
            if (st == null) return false;
            foreach (var kv in st)
            {
                var c = Page.FindControl(kv.Key) as Component;
                var s = kv.Value as Dictionary<string, object>;
                if (c == null || s == null) continue;
                if (s.ContainsKey("d")) c.Disabled = true.Equals(s["d"]);
                if (s.ContainsKey("h")) c.Hidden = true.Equals(s["h"]);
            }
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void Render(HtmlTextWriter w)
        {
            var dm = Page.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.IsDefined(typeof(DirectMethodAttribute), true)).Select(x => x.Name).Distinct().ToArray();
            w.Write("<input type=\"hidden\" id=\"__EXTSTATE\" name=\"" + Enc(UniqueID) + "\" value=\"\" />");
            w.Write("<script src=\"" + Enc(Page.ClientScript.GetWebResourceUrl(typeof(ResourceManager), "Ext.Net.ext.js")) + "\"></script>");
            string queued = string.Concat(X.Queued.Select(q => "try{" + q + "\n}catch(e){console.error(e);}\n"));
            string script = "Ext.net.init(" + JSON.Serialize(dm) + ",function(){\n" + queued + "});";
            w.Write("<script>" + script.Replace("</", "<\\/") + "</script>");
        }
    }
}

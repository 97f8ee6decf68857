using System.Net;
using System.Text.Json;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;

namespace IxtaBex.Tests;

// Drives pages over HTTP as a browser does: GET a page, fill its rendered fields and post back the
// event its markup wires (the Ext.Net stand-in's postback protocol: __EVENTTARGET, __EVENTARGUMENT,
// __EXTRAPARAMS).
public sealed class Browser
{
    private readonly HttpClient http;
    private readonly string baseUrl;

    public Browser(string baseUrl)
    {
        this.baseUrl = baseUrl;
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(3) };
    }

    public Page Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(baseUrl), path)));

    // Posts the page's form with the given field values, raising `argument` on the control `target`
    // (or, with target "__DirectMethod", calling the page's direct method `argument`).
    public Page Post(Page page, string target, string argument = "click", IDictionary<string, string> values = null,
        object extraParams = null, (string Name, string FileName, byte[] Content)? file = null)
    {
        var form = page.Document.QuerySelector("form") as IHtmlFormElement;
        var fields = new List<KeyValuePair<string, string>>();
        foreach (var element in form.Elements)
        {
            string name = element.GetAttribute("name");
            if (string.IsNullOrEmpty(name) || element.HasAttribute("disabled") || name.StartsWith("__EVENT") || name == "__EXTRAPARAMS") continue;
            switch (element)
            {
                case IHtmlInputElement input when input.Type is "checkbox" or "radio":
                    if (input.IsChecked) fields.Add(new(name, input.Value));
                    break;
                case IHtmlInputElement input when input.Type is "file" or "submit" or "button" or "image":
                    break;
                case IHtmlInputElement input:
                    fields.Add(new(name, input.Value));
                    break;
                case IHtmlTextAreaElement area:
                    fields.Add(new(name, area.Value));
                    break;
                case IHtmlSelectElement select:
                    foreach (var option in select.Options.Where(o => o.IsSelected)) fields.Add(new(name, option.Value));
                    break;
            }
        }
        if (values != null)
        {
            foreach (var pair in values)
            {
                fields.RemoveAll(f => f.Key == pair.Key);
                if (pair.Value != null) fields.Add(new(pair.Key, pair.Value));
            }
        }
        fields.Add(new("__EVENTTARGET", target));
        fields.Add(new("__EVENTARGUMENT", argument));
        fields.Add(new("__EXTRAPARAMS", extraParams == null ? "" : JsonSerializer.Serialize(extraParams)));

        HttpContent content;
        if (file == null && form.Enctype != "multipart/form-data")
        {
            content = new FormUrlEncodedContent(fields);
        }
        else
        {
            // As a browser posts a multipart form: every file field, an empty part where no file is chosen.
            var multipart = new MultipartFormDataContent();
            foreach (var f in fields) multipart.Add(new StringContent(f.Value), f.Key);
            var fileInputs = form.Elements.OfType<IHtmlInputElement>().Where(i => i.Type == "file" && !i.HasAttribute("disabled")).ToList();
            if (file != null && !fileInputs.Any(i => i.Name == file.Value.Name))
                multipart.Add(new ByteArrayContent(file.Value.Content), file.Value.Name, file.Value.FileName);
            foreach (var input in fileInputs)
            {
                bool chosen = file?.Name == input.Name;
                var part = new ByteArrayContent(chosen ? file.Value.Content : []);
                part.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    { Name = $"\"{input.Name}\"", FileName = $"\"{(chosen ? file.Value.FileName : "")}\"" };
                part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                multipart.Add(part);
            }
            content = multipart;
        }
        var action = new Uri(page.Url, form.GetAttribute("action") ?? page.Url.ToString());
        return Send(new HttpRequestMessage(HttpMethod.Post, action) { Content = content });
    }

    // The raw response, with this browser's cookies: images, files, page methods.
    public HttpResponseMessage Fetch(HttpMethod method, string path, HttpContent content = null) =>
        http.Send(new HttpRequestMessage(method, new Uri(new Uri(baseUrl), path)) { Content = content });

    private Page Send(HttpRequestMessage request)
    {
        using var response = http.Send(request);
        string html = response.Content.ReadAsStringAsync().Result;
        return new Page(response.RequestMessage.RequestUri, response.StatusCode, html);
    }
}

public sealed class Page
{
    public Uri Url { get; }
    public HttpStatusCode Status { get; }
    public string Html { get; }
    public IDocument Document { get; }

    public Page(Uri url, HttpStatusCode status, string html)
    {
        Url = url;
        Status = status;
        Html = html;
        Document = new HtmlParser().ParseDocument(html);
    }

    // The value of the input, text area or selected option named (or identified) so; for a label,
    // its text without its field label.
    public string Value(string name)
    {
        var element = Document.QuerySelector($"[name='{name}']") ?? Document.GetElementById(name);
        return element switch
        {
            IHtmlInputElement input => input.Value,
            IHtmlTextAreaElement area => area.Value,
            IHtmlSelectElement select => select.Value,
            _ => (element?.QuerySelector(".x-text") ?? element)?.TextContent
        };
    }

    public string Text => Document.Body?.TextContent ?? "";

    // The script the server queued for the response (message boxes, windows to load).
    public string Script => string.Join("\n", Document.Scripts.Select(s => s.Text).Where(t => t.Contains("Ext.net.init")));
}

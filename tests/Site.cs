// Talks to the running site the way a browser does (form fields read from the page, postbacks with
// __EVENTTARGET), and to its database to set up prints and check what the pages recorded.
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Npgsql;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WebBillPrinter.Tests;

public class Page
{
    public Uri Url;
    public string Html;
    public HttpResponseMessage Response;
    public Dictionary<string, string> Fields = new();

    public string Location => Response.Headers.Location?.ToString();

    /// <summary>Where a redirect goes, as a site path with its query unescaped.</summary>
    public string RedirectTo => Location == null ? null : Uri.UnescapeDataString(new Uri(Url, Location).PathAndQuery);

    public string Field(string name) => Fields.TryGetValue(name, out var v) ? v : null;

    /// <summary>The text of the element with this id (a label's span, a div).</summary>
    public string Text(string id) =>
        WebUtility.HtmlDecode(Regex.Match(Html, $"id=\"{id}\"[^>]*>(.*?)</", RegexOptions.Singleline).Groups[1].Value);

    public string Attribute(string id, string name) =>
        WebUtility.HtmlDecode(Regex.Match(Html, $"<[^>]*id=\"{id}\"[^>]*\\s{name}=\"([^\"]*)\"").Groups[1].Value);

    /// <summary>The cells of a grid's data rows (the pager row left out).</summary>
    public List<string[]> Rows(string grid) =>
        Regex.Matches(Table(grid), "<tr.*?</tr>", RegexOptions.Singleline).Skip(1)
            .Select(r => Regex.Matches(r.Value, "<td.*?>(.*?)</td>", RegexOptions.Singleline)
                .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<.*?>", "")).Trim()).ToArray())
            .Where(cells => cells.Length > 1).ToList();

    string Table(string grid) => Regex.Match(Html, $"<table[^>]*id=\"{grid}\".*?</table>", RegexOptions.Singleline).Value;

    /// <summary>Clicks the 选择 link of a grid's data row (0 first).</summary>
    public Task<Page> Select(string grid, int row)
    {
        var target = Regex.Matches(Table(grid), @"__doPostBack\(&#39;([^&]*)&#39;")[row].Groups[1].Value;
        return PostBack(target);
    }

    /// <summary>Posts the form back as __doPostBack(target) does, with the given fields changed.</summary>
    public Task<Page> PostBack(string target, params (string Name, string Value)[] values)
    {
        var form = new Dictionary<string, string>(Fields) { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = "" };
        foreach (var (name, value) in values) form[name] = value;
        var action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        return Site.Send(new Uri(Url, action), new FormUrlEncodedContent(form));
    }
}

public static class Site
{
    static readonly HttpClient Http = new(new HttpClientHandler { AllowAutoRedirect = false })
        { BaseAddress = new Uri("http://127.0.0.1:8080/"), Timeout = TimeSpan.FromMinutes(3) };

    public static readonly string WebConfig = FindWebConfig();

    static string FindWebConfig()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "src", "Web.config"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "src", "Web.config");
    }

    public static Task<Page> Get(string url) => Send(new Uri(Http.BaseAddress, url), null);

    internal static async Task<Page> Send(Uri url, HttpContent form)
    {
        var response = form == null ? await Http.GetAsync(url) : await Http.PostAsync(url, form);
        var page = new Page { Url = url, Response = response, Html = await response.Content.ReadAsStringAsync() };
        foreach (Match m in Regex.Matches(page.Html, "<input\\b[^>]*>"))
        {
            var a = Regex.Matches(m.Value, "(\\w+)=\"([^\"]*)\"").ToDictionary(x => x.Groups[1].Value.ToLower(), x => WebUtility.HtmlDecode(x.Groups[2].Value));
            if (a.TryGetValue("name", out var name) && !new[] { "button", "submit", "image" }.Contains(a.GetValueOrDefault("type", "text")))
                page.Fields[name] = a.GetValueOrDefault("value", "");
        }
        foreach (Match m in Regex.Matches(page.Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            var option = Regex.Match(m.Groups[2].Value, "selected=\"selected\" value=\"([^\"]*)\"");
            if (!option.Success) option = Regex.Match(m.Groups[2].Value, "value=\"([^\"]*)\"");
            page.Fields[m.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
        }
        return page;
    }

    /// <summary>Mono restarts the site when Web.config changes; a request that comes while it unloads hangs.</summary>
    public static Task WebConfigChanged() => Task.Delay(2000);

    public static string Setting(string key) => XDocument.Load(WebConfig).Descendants("add")
        .First(e => (string)e.Attribute("key") == key).Attribute("value").Value;

    /// <summary>Runs SQL with @p0, @p1... for the arguments; returns the first column of the first row.</summary>
    public static object Sql(string sql, params object[] args)
    {
        using var connection = new NpgsqlConnection(Setting("DBConnectionString"));
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        for (int i = 0; i < args.Length; i++) command.Parameters.AddWithValue("p" + i, args[i]);
        return command.ExecuteScalar();
    }

    /// <summary>Records a print of a template at a time, with vouchers numbered from..to (policies policy, policy+1...).</summary>
    public static int AddPrint(string template, DateTime time, int from = 0, int to = -1, long policy = 0)
    {
        var id = Convert.ToInt32(Sql("INSERT INTO DY (PJID, DYSJ) SELECT PJID, @p1 FROM PJ WHERE PJMB = @p0 RETURNING DYID", template, time));
        for (int k = from; k <= to; k++)
            Sql("INSERT INTO PER (KPPZ, DYID, ZFID, BXDH) VALUES (@p0, @p1, 1, @p2)", k.ToString("D10"), id, (policy + k - from).ToString());
        return id;
    }
}

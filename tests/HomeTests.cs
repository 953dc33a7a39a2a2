/*
 * Checks the home page's two grids, where choosing a bill template opens its printer popup and
 * choosing a recent print opens its detail popup, and that the error page shows its message.
 */
namespace WebBillPrinter.Tests;

public class HomeTests
{
    [Fact]
    public async Task SelectingATemplateAndThePrintLinkOpensThePrinterForIt()
    {
        var home = await Site.Get("pages/default.aspx");
        var bills = home.Rows("DataGridBills");
        // Cells of a template row: the 选择 link, template, company and creation time.
        Assert.Contains(bills, r => r.SequenceEqual(new[] { "选择", "货物运输保险单", "华北保险公司", "02/10/2026 14:30:00" }));
        var selected = await home.Select("DataGridBills", bills.FindIndex(r => r[1] == "货物运输保险单"));
        var pjid = Site.Sql("SELECT PJID FROM PJ WHERE PJMB = @p0", "货物运输保险单").ToString();
        Assert.Equal(pjid, selected.Field("billID"));
        Assert.Equal("/pop/printer.aspx?id=" + pjid, (await selected.PostBack("billSrcUrl")).RedirectTo);
    }

    [Fact]
    public async Task SelectingARecentPrintAndTheDetailLinkOpensItsDetail()
    {
        var dyid = Site.AddPrint("机动车保险单", new DateTime(2025, 5, 6, 7, 8, 9));
        var home = await Site.Get("pages/default.aspx");
        // The row is found by time and template, not by position, since other tests add prints
        // too.
        var row = home.Rows("DataGridHistory").FindIndex(r => r[1] == "05/06/2025 07:08:09" && r[2] == "机动车保险单");
        var selected = await home.Select("DataGridHistory", row);
        Assert.Equal(dyid.ToString(), selected.Field("historyID"));
        Assert.Equal("/pop/history.aspx?id=" + dyid, (await selected.PostBack("historySrcUrl")).RedirectTo);
    }

    [Fact]
    public async Task TheErrorPageShowsItsMessage()
    {
        var page = await Site.Get("pages/error.aspx?msg=" + Uri.EscapeDataString("数据库连接失败 & 重试"));
        // The & arrives unescaped in msg and is HTML-encoded in the page.
        Assert.Contains("数据库连接失败 &amp; 重试", page.Html);
        Assert.Equal("数据库连接失败 & 重试", page.Text("errorMsg"));
    }
}

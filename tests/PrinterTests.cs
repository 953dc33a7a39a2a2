/*
 * Tests the printer popup. The OcxAfterPrint postback, posted as the page's script would, records
 * a DY row and one PER row per voucher; the print method switch shows or hides the range. Tests do
 * not run in parallel, so the newest DY of a template is taken as the print a test just made.
 */
namespace WebBillPrinter.Tests;

public class PrinterTests
{
    static string PJID(string template) => Site.Sql("SELECT PJID FROM PJ WHERE PJMB = @p0", template).ToString();

    static object LastPrint(string pjid) => Site.Sql("SELECT MAX(DYID) FROM DY WHERE PJID = @p0", int.Parse(pjid));

    /// <summary>Prints vouchers from..to as the page's script posts it: KPPZ holds them 10-digit, joined by |.</summary>
    static Task<Page> Print(Page printer, string policy, int from, int to)
    {
        // For 1 to 3: "0000000001|0000000002|0000000003|", each number padded to ten digits and
        // followed by |.
        var vouchers = string.Concat(Enumerable.Range(from, to - from + 1).Select(k => k.ToString("D10") + "|"));
        return printer.PostBack("OcxAfterPrint", ("KPPZ1", from.ToString()), ("KPPZ2", to.ToString()), ("KPPZ", vouchers), ("BXDH1", policy));
    }

    [Fact]
    public async Task PrintingRecordsThePrintAndItsVouchers()
    {
        var pjid = PJID("货物运输保险单");
        var printer = await Site.Get("pop/printer.aspx?id=" + pjid);
        Assert.Equal(("货物运输保险单", "华北保险公司", "02/10/2026 14:30:00"), (printer.Text("PJMB"), printer.Text("NAME"), printer.Text("CJSJ")));
        Assert.Null((await Print(printer, "100001", 1, 3)).Location);
        var dyid = LastPrint(pjid);
        // Policies count up from BXDH1, one per voucher, each with ZFID 1.
        Assert.Equal("0000000001 100001 1,0000000002 100002 1,0000000003 100003 1",
            Site.Sql("SELECT string_agg(KPPZ || ' ' || BXDH || ' ' || ZFID, ',' ORDER BY KPPZ) FROM PER WHERE DYID = @p0", dyid));
        // The next print's policy box starts one past the last policy used.
        Assert.Equal("100004", (await Site.Get("pop/printer.aspx?id=" + pjid)).Field("BXDH1"));
        var time = ((DateTime)Site.Sql("SELECT DYSJ FROM DY WHERE DYID = @p0", dyid)).ToString("MM/dd/yyyy HH:mm:ss");
        Assert.Contains((await Site.Get("pages/default.aspx")).Rows("DataGridHistory"), r => r[1] == time);
        var history = await (await Site.Get("pages/history.aspx")).PostBack("btn_Search");
        Assert.Contains(history.Rows("DataGrid_DY"), r => r[3] == dyid.ToString());
    }

    [Fact]
    public async Task APrintKeepsItsVouchersWhenAnotherPrintSharesItsSecondAndPastId32767()
    {
        // Moves the DY id sequence so the new print's id is past 32767, the largest Int16.
        Site.Sql("SELECT setval('dy_dyid_seq', 40000)");
        var pjid = PJID("机动车保险单");
        var printer = await Site.Get("pop/printer.aspx?id=" + pjid);
        var now = DateTime.Now;
        // Now cut to whole seconds.
        var second = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond);
        // Prints of another template in this second and the next two, so one likely shares the
        // second in which the printer records its print; none of them may get its vouchers.
        var others = Enumerable.Range(0, 3).Select(s => Site.AddPrint("货物运输保险单", second.AddSeconds(s))).ToArray();
        Assert.Null((await Print(printer, "800001", 31, 32)).Location);
        Assert.Equal("0000000031,0000000032", Site.Sql("SELECT string_agg(KPPZ, ',' ORDER BY KPPZ) FROM PER WHERE DYID = @p0", LastPrint(pjid)));
        // The int array is sent as a PostgreSQL array for ANY.
        Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM PER WHERE DYID = ANY(@p0)", others));
    }

    [Fact]
    public async Task PolicyNumbersCountOnKeepingTheirWidth()
    {
        var pjid = PJID("机动车保险单");
        // 0098 keeps its four digits while counting: 0098, 0099, 0100 for vouchers 11 to 13.
        await Print(await Site.Get("pop/printer.aspx?id=" + pjid), "0098", 11, 13);
        Assert.Equal("0098,0099,0100", Site.Sql("SELECT string_agg(BXDH, ',' ORDER BY KPPZ) FROM PER WHERE DYID = @p0", LastPrint(pjid)));
    }

    [Fact]
    public async Task PrintingWithoutAPolicyNumberGoesToTheErrorPageAndRecordsNoVouchers()
    {
        var pjid = PJID("货物运输保险单");
        // An empty BXDH1 is the missing policy number.
        var after = await Print(await Site.Get("pop/printer.aspx?id=" + pjid), "", 21, 22);
        Assert.StartsWith("/pages/error.aspx?msg=", after.RedirectTo);
        Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM PER WHERE DYID = @p0", LastPrint(pjid)));
    }

    [Fact]
    public async Task SingleHidesTheRangeAndBatchBringsItBack()
    {
        var printer = await Site.Get("pop/printer.aspx?id=" + PJID("机动车保险单"));
        // PrintMethod is both the event target and the posted value: 1 picks single, 0 batch.
        var single = await printer.PostBack("PrintMethod", ("PrintMethod", "1"));
        Assert.DoesNotContain("id=\"KPPZ2\"", single.Html);
        // A single print shows a one-page count and drops the KPPZ2 end box.
        Assert.Equal("打印页数共 1 页", single.Text("ocxInfo"));
        var batch = await single.PostBack("PrintMethod", ("PrintMethod", "0"));
        Assert.Contains("id=\"KPPZ2\"", batch.Html);
        Assert.Equal("", batch.Text("ocxInfo"));
    }
}

/*
 * Drives the detail popup of one print: voiding a selected voucher or a range of voucher numbers,
 * searching its vouchers, and the redirects for bad input or ids. Each test makes its own print
 * with Site.AddPrint and checks the PER rows directly; ZFID 1 is a voucher shown as 未作废 and 2 one
 * shown as 已作废.
 */
namespace WebBillPrinter.Tests;

public class HistoryPopTests
{
    /// <summary>
    /// ZFID values of a print in voucher order, e.g. "1,2,1,1" once the second of four is voided.
    /// </summary>
    static object States(int dyid) => Site.Sql("SELECT string_agg(ZFID::text, ',' ORDER BY KPPZ) FROM PER WHERE DYID = @p0", dyid);

    /// <summary>
    /// Column 5 of a grid row holds the ten-digit voucher number.
    /// </summary>
    static IEnumerable<string> Vouchers(Page page) => page.Rows("DataGrid_DY").Select(r => r[5]);

    [Fact]
    public async Task SelectingAVoucherAndVoidingItVoidsJustThatOne()
    {
        // Vouchers 0000000001 to 0000000004 with policies 500001 to 500004.
        var dyid = Site.AddPrint("机动车保险单", new DateTime(2022, 1, 2, 3, 4, 5), 1, 4, 500001);
        var page = await Site.Get("pop/history.aspx?id=" + dyid);
        Assert.Equal(("机动车保险单", "华东保险公司", "01/02/2022 03:04:05"), (page.Text("L_PJMB"), page.Text("L_NAME"), page.Text("L_DYSJ")));
        Assert.Equal(new[] { "0000000001", "0000000002", "0000000003", "0000000004" }, Vouchers(page));

        // Row 1 is voucher 0000000002; only it is voided and only it gets a void time, so
        // COUNT(ZFSJ), which skips nulls, gives 1.
        var voided = await (await page.Select("DataGrid_DY", 1)).PostBack("Link_Delete");
        Assert.Equal(new[] { "未作废", "已作废", "未作废", "未作废" }, voided.Rows("DataGrid_DY").Select(r => r[2]));
        Assert.Equal("1,2,1,1", States(dyid));
        Assert.Equal(1L, Site.Sql("SELECT COUNT(ZFSJ) FROM PER WHERE DYID = @p0", dyid));

        // Each search starts from the voided page and changes one field; the others keep that
        // page's values.
        async Task<IEnumerable<string>> Find(string field, string value) => Vouchers(await voided.PostBack("btn_Search", (field, value)));
        Assert.Equal(new[] { "0000000002" }, await Find("ddl_ZF", "true"));
        Assert.Equal(new[] { "0000000001", "0000000003", "0000000004" }, await Find("ddl_ZF", "false"));
        Assert.Equal(new[] { "0000000003" }, await Find("tb_KPPZ", "3"));
        // 500004 is the policy of the fourth voucher: 500001 + 4 - 1.
        Assert.Equal(new[] { "0000000004" }, await Find("tb_BXDH", "500004"));
    }

    [Fact]
    public async Task VoidingARangeVoidsEachUnvoidedVoucherOfThisPrintInIt()
    {
        var dyid = Site.AddPrint("机动车保险单", new DateTime(2022, 2, 3, 4, 5, 6), 1, 5, 600001);
        // A second print with the same template and voucher numbers 1 to 5 must stay untouched, so
        // a range is voided within one print only.
        var other = Site.AddPrint("机动车保险单", new DateTime(2022, 2, 3, 4, 5, 7), 1, 5, 600011);
        // Voucher 3 is voided beforehand with its own time, to show the range leaves it and its
        // ZFSJ as they were.
        Site.Sql("UPDATE PER SET ZFID = 2, ZFSJ = '2022-02-04' WHERE DYID = @p0 AND KPPZ = '0000000003'", dyid);
        var page = await (await Site.Get("pop/history.aspx?id=" + dyid)).PostBack("Link_DelMany", ("tb_StartKP", "2"), ("tb_EndKP", "4"));
        Assert.Equal(new[] { "未作废", "已作废", "已作废", "已作废", "未作废" }, page.Rows("DataGrid_DY").Select(r => r[2]));
        Assert.Equal("1,2,2,2,1", States(dyid));
        Assert.Equal("1,1,1,1,1", States(other));
        Assert.Equal(new DateTime(2022, 2, 4), Site.Sql("SELECT ZFSJ FROM PER WHERE DYID = @p0 AND KPPZ = '0000000003'", dyid));
    }

    [Fact]
    public async Task BadRangesSelectionsAndIdsGoWhereTheCodeSendsThem()
    {
        var dyid = Site.AddPrint("机动车保险单", new DateTime(2022, 3, 4, 5, 6, 7), 1, 2, 700001);
        var page = await Site.Get("pop/history.aspx?id=" + dyid);
        Assert.Equal("/pages/error.aspx?msg=操作失败!起始开票凭证号必须小于等于结束开票凭证号!",
            (await page.PostBack("Link_DelMany", ("tb_StartKP", "2"), ("tb_EndKP", "1"))).RedirectTo);
        Assert.Equal("/pages/error.aspx?msg=操作失败!输入的票据号错误!",
            (await page.PostBack("Link_DelMany", ("tb_StartKP", "一"), ("tb_EndKP", "2"))).RedirectTo);
        // Link_Delete with no row selected.
        Assert.Equal("/pages/error.aspx?msg=页面参数与选取的票据不符,作废操作无效!", (await page.PostBack("Link_Delete")).RedirectTo);
        Assert.Equal("1,1", States(dyid));
        // A missing id and one that is not a number both send the popup back to the history page.
        foreach (var query in new[] { "", "?id=x" })
            Assert.Equal("/pages/history.aspx", (await Site.Get("pop/history.aspx" + query)).RedirectTo);
    }
}

/*
 * Tests the history page's search, paging and detail link against prints that HistoryData adds
 * once for the whole class. Most searches cover the two March days, which hold only First and
 * Second, or the April day whose twelve prints fill two pages. Other tests add prints too, so only
 * these days give known results.
 */
using System.Text.RegularExpressions;

namespace WebBillPrinter.Tests;

/// <summary>Prints of both companies on two days in March 2021, another day after them, and twelve on 1 April 2021.</summary>
public class HistoryData
{
    public readonly int First = Site.AddPrint("机动车保险单", new DateTime(2021, 3, 1, 9, 0, 0));
    public readonly int Second = Site.AddPrint("货物运输保险单", new DateTime(2021, 3, 2, 10, 0, 0));

    public HistoryData()
    {
        Site.AddPrint("机动车保险单", new DateTime(2021, 3, 3, 0, 0, 0));
        // Twelve prints a minute apart on one day, enough for a second page.
        for (int i = 0; i < 12; i++) Site.AddPrint("机动车保险单", new DateTime(2021, 4, 1, 8, i, 0));
    }
}

/// <summary>
/// xUnit builds HistoryData once and hands the same instance to each test here, so the prints are
/// added only once.
/// </summary>
public class HistoryTests(HistoryData data) : IClassFixture<HistoryData>
{
    /// <summary>
    /// Each search opens a fresh history page and posts btn_Search with the given fields over its
    /// defaults.
    /// </summary>
    static async Task<Page> Search(params (string, string)[] fields) =>
        await (await Site.Get("pages/history.aspx")).PostBack("btn_Search", fields);

    [Fact]
    public async Task SearchingByCompanyBillAndDatesListsTheMatchingPrints()
    {
        var page = await Site.Get("pages/history.aspx");
        // With no search the date boxes hold today and the count covers today's prints only.
        var today = DateTime.Now.ToString("MM/dd/yyyy");
        Assert.Equal((today, today), (page.Field("tb_DateStart"), page.Field("tb_DateEnd")));
        Assert.Equal(new[] { "全部", "华东保险公司", "华北保险公司" }, Regex.Matches(page.Html, "<option[^>]*>(.*?)</option>").Select(m => m.Groups[1].Value));
        Assert.Equal(Site.Sql("SELECT COUNT(*) FROM DY WHERE DYSJ >= current_date AND DYSJ < current_date + 1").ToString(), page.Text("Label_Count"));

        async Task<IEnumerable<string>> Find(string company, string bill)
        {
            var found = await Search(("ddl_Dep", company), ("tb_PJMB", bill), ("tb_DateStart", "03/01/2021"), ("tb_DateEnd", "03/02/2021"));
            Assert.Equal(found.Rows("DataGrid_DY").Count.ToString(), found.Text("Label_Count"));
            return found.Rows("DataGrid_DY").Select(r => r[3]);
        }
        // Company "0" matches both prints; Second, printed a day after First, comes first, so rows
        // run newest first.
        Assert.Equal(new[] { data.Second.ToString(), data.First.ToString() }, await Find("0", ""));
        Assert.Equal(new[] { data.Second.ToString() }, await Find("华北保险公司", ""));
        // 机动车 is only part of the template name, yet it finds First.
        Assert.Equal(new[] { data.First.ToString() }, await Find("0", "机动车"));
    }

    [Fact]
    public async Task SearchingWithADateThatIsNoDateAlertsAndKeepsTheList()
    {
        var page = await Search(("tb_DateStart", "03/01/2021"), ("tb_DateEnd", "03/02/2021"));
        var bad = await page.PostBack("btn_Search", ("tb_DateEnd", "三月"));
        Assert.Contains("alert('日期格式不正确! ')", bad.Html);
        // The list from the earlier search stays, two rows.
        Assert.Equal(("2", 2), (bad.Text("Label_Count"), bad.Rows("DataGrid_DY").Count));
    }

    [Fact]
    public async Task GoingToAPageMovesThereAndAMissingPageAlerts()
    {
        var page = await Search(("tb_DateStart", "04/01/2021"), ("tb_DateEnd", "04/01/2021"));
        // Page 2 holds the last 2 of 12 prints, so a page holds ten.
        Assert.Equal(("12", "1", "2"), (page.Text("Label_Count"), page.Text("Label_PageNow"), page.Text("Label_PageCount")));
        page = await page.PostBack("btn_PageGo", ("tb_PageGo", "2"));
        Assert.Equal(("2", 2), (page.Text("Label_PageNow"), page.Rows("DataGrid_DY").Count));
        // 3 is past the last page and 二 is not a number; both alert and keep page 2.
        foreach (var missing in new[] { "3", "二" })
        {
            var stay = await page.PostBack("btn_PageGo", ("tb_PageGo", missing));
            Assert.Contains("alert('该页不存在! ')", stay.Html);
            Assert.Equal("2", stay.Text("Label_PageNow"));
        }
    }

    [Fact]
    public async Task SelectingAPrintAndDetailOpensItsDetailWindow()
    {
        var page = await Search(("tb_DateStart", "03/01/2021"), ("tb_DateEnd", "03/02/2021"));
        // Row 1 is First, the older of the two.
        var selected = await page.Select("DataGrid_DY", 1);
        Assert.Equal(data.First.ToString(), selected.Field("hidden_ID"));
        Assert.Equal("/pop/history.aspx?id=" + data.First, (await selected.PostBack("Link_More")).RedirectTo);
    }
}

/*
 * Clicks each tab of the main page in turn and checks that the iframe source, the title's icon and
 * its caption follow, and that each target page loads.
 */
namespace WebBillPrinter.Tests;

public class FrameTests
{
    [Fact]
    public async Task EachTabSetsTheFrameAndItsTitle()
    {
        var page = await Site.Get("");
        Assert.Equal("pages/default.aspx", page.Attribute("subpageiframe", "src"));
        // Order matters: each postback is made from the page the previous tab returned.
        var tabs = new (string Button, bool Image, string Src, string Icon, string Caption)[]
        {
            ("lbtnSetup", false, "pages/config.aspx", "IconSettingsGray16", "系统"),
            ("ibtnHistory", true, "pages/history.aspx", "IconReportsGray16", "历史"),
            ("lbtnMain", false, "pages/default.aspx", "IconHomeGray16", "主页"),
            ("ibtnBills", true, Site.Setting("SapDBReaderUrl"), "IconBills16", "数据"),
            ("lbtnAbout", false, "pages/about.aspx", "IconUpdatesGray16", "关于"),
            ("lbtnHelp", false, "pages/help.aspx", "IconHelpGray16Padded", "帮助"),
        };
        foreach (var tab in tabs)
        {
            // Image buttons post their click point as name.x and name.y with an empty event
            // target, not through __doPostBack.
            page = tab.Image ? await page.PostBack("", (tab.Button + ".x", "4"), (tab.Button + ".y", "4")) : await page.PostBack(tab.Button);
            Assert.Equal(tab.Src, page.Attribute("subpageiframe", "src"));
            Assert.Contains($"images/{tab.Icon}.gif", page.Text("div_FrameTitle"));
            Assert.EndsWith(tab.Caption, page.Text("div_FrameTitle"));
            Assert.Equal(System.Net.HttpStatusCode.OK, (await Site.Get(tab.Src)).Response.StatusCode);
        }
    }
}

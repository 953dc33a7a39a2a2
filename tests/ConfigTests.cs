/*
 * Checks the configuration page against Web.config: its boxes show the current settings, a save
 * changes the file that later pages read, an interval that is not a whole number is refused
 * without touching the file, and the help page shows every stored question and answer.
 */
namespace WebBillPrinter.Tests;

public class ConfigTests
{
    [Fact]
    public async Task SavingWritesTheSettingsThatTheSiteThenUses()
    {
        // The raw bytes are kept so the finally block can put Web.config back exactly, wherever
        // the test stops.
        var original = File.ReadAllBytes(Site.WebConfig);
        try
        {
            var page = await Site.Get("pages/config.aspx");
            foreach (var (box, key) in new[] { ("tb_DBPath", "DBConnectionString"), ("tb_SapURL", "SapDBReaderUrl"), ("tb_ErroURL", "ErrorPageUrl"),
                ("tb_ContrlURL", "WebPrinterCodeBaseUrl"), ("tb_ServiceURL", "WebServiceUrl"), ("tb_TimeDis", "WebServiceInterval") })
                Assert.Equal(Site.Setting(key), page.Field(box));
            // Every other box keeps the value read from the page, so only these two settings
            // differ from what the page showed; a null Location means the save did not redirect.
            var saved = await page.PostBack("Update", ("tb_SapURL", "/stubs/sapdbreader.html?saved"), ("tb_TimeDis", "45"));
            Assert.Null(saved.Location);
            await Site.WebConfigChanged();
            Assert.Equal(("/stubs/sapdbreader.html?saved", "45"), (Site.Setting("SapDBReaderUrl"), Site.Setting("WebServiceInterval")));
            // Shows the saved URL reaching the frame of the bills tab, not just the file.
            var frame = await (await Site.Get("")).PostBack("lbtnBills");
            Assert.Equal("/stubs/sapdbreader.html?saved", frame.Attribute("subpageiframe", "src"));
        }
        finally
        {
            File.WriteAllBytes(Site.WebConfig, original);
            await Site.WebConfigChanged();
        }
    }

    [Fact]
    public async Task AnIntervalThatIsNotAWholeNumberGoesToTheErrorPageAndChangesNothing()
    {
        var original = File.ReadAllText(Site.WebConfig);
        // The changed SapURL box shows that nothing at all is saved, not just the interval.
        var page = await (await Site.Get("pages/config.aspx")).PostBack("Update", ("tb_TimeDis", "1.5"), ("tb_SapURL", "/elsewhere"));
        Assert.Equal("/pages/error.aspx?msg=操作失败!服务刷新间隔的格式错误!", page.RedirectTo);
        Assert.Equal(original, File.ReadAllText(Site.WebConfig));
    }

    [Fact]
    public async Task HelpListsEveryQuestionAndAnswer()
    {
        var page = await Site.Get("pages/help.aspx");
        var answers = ((string)Site.Sql("SELECT string_agg(Q || '#' || A, '#') FROM QA")).Split('#');
        // Three rows of QA, each a question and an answer joined by #, split into six texts.
        Assert.Equal(6, answers.Length);
        Assert.All(answers, text => Assert.Contains(text, page.Html));
    }
}

using System;
using System.IO;
using Xunit;

namespace DouBanSearch.Tests
{
    /// <summary>
    /// The user's jobs, each through the app as example/ starts it and the touch commands. A restart
    /// is a new run on the same phone; a dead proxy shows what comes from the cache.
    /// </summary>
    [Collection("api")]
    public class JobTests : IDisposable
    {
        private readonly DoubanApiServer server;
        private readonly string phone = DoubanApiServer.NewPhone();

        public JobTests(DoubanApiServer server)
        {
            this.server = server;
        }

        public void Dispose()
        {
            Directory.Delete(this.phone, true);
        }

        private string Run(params string[] commands)
        {
            return DoubanApiServer.RunApp(this.phone, this.server.Proxy, commands);
        }

        private string RunOffline(params string[] commands)
        {
            return DoubanApiServer.RunApp(this.phone, DoubanApiServer.DeadProxy, commands);
        }

        private static string Screen(string output)
        {
            return DoubanApiServer.LastScreen(output);
        }

        [Fact]
        public void StartShowsMainPageWithItsPivotSearchBoxAndAppBar()
        {
            string screen = this.Run();

            Assert.Equal("== MainPage ==\npivot: 图书* | 音乐 | 电影\ntext box:  \n[搜]\napp bar: [搜索] [刷新] [设置]\n", screen);
        }

        [Fact]
        public void SearchListsTheTaggedTitlesClosesTheBoxAndCachesTheResponse()
        {
            string screen = Screen(this.Run("tap 音乐", "type jazz", "tap 搜"));
            Assert.Contains("[Kind of Blue]\n[Time Out]\n[A Love Supreme]\n", screen);
            Assert.DoesNotContain("Abbey Road", screen);
            Assert.DoesNotContain("text box", screen);

            Assert.Contains("[Kind of Blue]\n[Time Out]\n[A Love Supreme]\n", Screen(this.RunOffline("tap 音乐", "type jazz", "tap 搜")));
        }

        [Fact]
        public void AnUntouchedSearchBoxSearchesAnEmptyTag()
        {
            string screen = Screen(this.Run("tap 搜"));

            Assert.Equal("> tap 搜\n== MainPage ==\npivot: 图书* | 音乐 | 电影\napp bar: [搜索] [刷新] [设置]\n", screen);
        }

        [Fact]
        public void RefreshFetchesTheTabsLastTagFromTheNetworkAndDoesNothingOnATabNeverSearched()
        {
            this.Run("type 小说", "tap 搜");

            string output = this.RunOffline("tap 刷新", "type 小说", "tap 搜", "tap 刷新");
            Assert.DoesNotContain("message:", output.Substring(0, output.IndexOf("> type")));
            Assert.Contains("[红楼梦]\n[Pride and Prejudice]\n", output);
            Assert.Contains("message: Connection refused", output.Substring(output.LastIndexOf("> tap 刷新")));
        }

        [Fact]
        public void SearchButtonOpensAndClosesTheSearchBox()
        {
            string output = this.Run("tap 搜索", "tap 搜索");

            Assert.DoesNotContain("text box", output.Substring(output.IndexOf("> tap 搜索"), output.LastIndexOf("> tap 搜索") - output.IndexOf("> tap 搜索")));
            Assert.Contains("text box", Screen(output));
        }

        [Fact]
        public void OpeningABookShowsItsDetailsFromTheNetworkThenFromTheCache()
        {
            string[] open = { "type 小说", "tap 搜", "tap Pride and Prejudice" };
            string screen = Screen(this.Run(open));
            Assert.Equal("== DetailPage ==\n图书详情\nPride and Prejudice\nJane Austen\n上海译文出版社\n2006-5\n[18.00]\n8.8\nElizabeth Bennet and Mr Darcy.\n[查看评论]\n" +
                "app bar: [刷新] [设置] [评论]\nmenu: [短信分享] [在浏览器中查看]\n", screen.Substring(screen.IndexOf('\n') + 1));

            Assert.Contains("图书详情\nPride and Prejudice\nJane Austen\n", Screen(this.RunOffline(open)));
        }

        [Fact]
        public void RefreshOnDetailPageFetchesTheSubjectFromTheNetwork()
        {
            string[] open = { "tap 电影", "type 经典", "tap 搜", "tap Modern Times" };
            this.Run(open);

            string output = this.RunOffline(open[0], open[1], open[2], open[3], "tap 刷新");
            Assert.Contains("电影详情\nModern Times\nCharles Chaplin\n9.2\n", Screen(output.Substring(0, output.LastIndexOf("> tap 刷新") - 1)));
            Assert.Contains("message: Connection refused", Screen(output));
        }

        [Fact]
        public void ReviewsShowTheNewestFirstUpToTheSetCount()
        {
            string output = this.Run("type 小说", "tap 搜", "tap 红楼梦", "tap 查看评论", "tap 设置", "slide sliderMaxReviewsCount 2", "tap 保存", "tap 评论");

            Assert.Contains("[查看评论]\n人物众多\n读者乙\n需要一张人物关系图。\n百读不厌\n读者甲\n每读一遍都有新的体会。\n诗词很美\n", output);
            Assert.Contains("[查看评论]\n人物众多\n读者乙\n需要一张人物关系图。\n百读不厌\n读者甲\n每读一遍都有新的体会。\napp bar:", Screen(output));
        }

        [Fact]
        public void ShareBySmsOpensTheComposerWithTheTitleAndPage()
        {
            string output = this.Run("tap 音乐", "type jazz", "tap 搜", "tap Time Out", "tap 短信分享");

            Assert.Contains("\nsms: Hello,听豆瓣的朋友说这个很不错哦！推荐给你！《Time Out》http://music.douban.com/subject/2002/\n", output);
        }

        [Fact]
        public void ViewInBrowserOpensTheSubjectsPage()
        {
            string output = this.Run("tap 音乐", "type jazz", "tap 搜", "tap Kind of Blue", "tap 在浏览器中查看");

            Assert.Contains("\nbrowser: http://music.douban.com/subject/2001/\n", output);
        }

        [Fact]
        public void SettingsSaveHoldsAfterARestartAndCancelStoresNothing()
        {
            string output = this.Run("tap 设置", "slide sliderMaxSearchResultsCount 2", "tap 保存", "tap 音乐", "type jazz", "tap 搜");
            Assert.Contains("搜索结果数量\n30\nsliderMaxSearchResultsCount: 30\n评论数量\n10\nsliderMaxReviewsCount: 10\n", output);
            Assert.Contains("[Kind of Blue]\n[Time Out]\napp bar:", Screen(output));

            this.Run("tap 设置", "slide sliderMaxSearchResultsCount 5", "tap 取消");
            Assert.Contains("sliderMaxSearchResultsCount: 2\n", Screen(this.Run("tap 设置")));
        }

        [Fact]
        public void ClearCacheSendsTheNextSearchToTheNetworkAndCanBeTappedAgain()
        {
            this.Run("tap 音乐", "type jazz", "tap 搜");

            string output = this.RunOffline("tap 设置", "tap 清除缓存", "tap 清除缓存", "back", "tap 音乐", "type jazz", "tap 搜");
            Assert.Contains("message: Connection refused", Screen(output));
            Assert.DoesNotContain("Kind of Blue", output);
        }

        [Fact]
        public void RestoreDefaultsOnOkOnlyResetsTheCounts()
        {
            this.Run("tap 设置", "slide sliderMaxSearchResultsCount 2", "slide sliderMaxReviewsCount 3", "tap 保存");

            string output = this.Run("tap 设置", "tap 恢复默认设置", "cancel", "tap 恢复默认设置", "ok", "tap 设置");
            Assert.Contains("> cancel\n== SettingPage ==\n设置\n搜索结果数量\n2\nsliderMaxSearchResultsCount: 2\n", output);
            Assert.Contains("> ok\n== MainPage ==", output);
            Assert.Contains("sliderMaxSearchResultsCount: 30\n评论数量\n10\nsliderMaxReviewsCount: 10\n", Screen(output));
            Assert.Contains("sliderMaxSearchResultsCount: 30\n", Screen(this.Run("tap 设置")));
        }
    }
}

using System;
using System.IO;
using System.Text;
using AWebCrawlor;
using Xunit;

namespace Tests
{
    public class WebCrawlorTests : IDisposable
    {
        private readonly TestServer server = new TestServer();
        private readonly string cachePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void FetchDecodesByTheMetaCharsetWhenNoEncodingIsGiven()
        {
            Encoding gb2312 = Encoding.GetEncoding("GB2312");
            server.Page("gb.html", n => gb2312.GetBytes("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"></head><body>中文新闻</body></html>"));

            string page = WebCrawlor.GetHTMLWebpageFromURL(server.Root + "gb.html", 3, 5000, null);

            Assert.Contains("中文新闻", page);
        }

        [Fact]
        public void FetchFollowsAMetaRefresh()
        {
            server.Page("old.html", "<html><head><META HTTP-EQUIV=Refresh CONTENT=\"0; URL=" + server.Root + "new.html\"></head></html>");
            server.Page("new.html", "<html><body>moved here</body></html>");

            Assert.Contains("moved here", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "old.html", 3, 5000, Encoding.UTF8));
        }

        [Fact]
        public void FetchTriesAgainAfterAFailedRequest()
        {
            server.Page("flaky.html", n => n == 1 ? null : Encoding.UTF8.GetBytes("<p>second try</p>"));

            Assert.Equal("<p>second try</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "flaky.html", 3, 5000, Encoding.UTF8));
            Assert.Equal(2, server.Hits("flaky.html"));
        }

        [Fact]
        public void FetchGivesEmptyWhenNothingListens()
        {
            Assert.Equal("", WebCrawlor.GetHTMLWebpageFromURL("http://127.0.0.1:" + TestServer.FreePort() + "/", 2, 2000, null));
        }

        [Fact]
        public void PlainTextHasTheTagsStripped()
        {
            server.Page("text.html", "<html><body><h1>Head</h1><p>Body <b>bold</b></p></body></html>");

            Assert.Equal("HeadBody bold", WebCrawlor.GetPlainTextFromURL(server.Root + "text.html", 5000, Encoding.UTF8));
        }

        [Fact]
        public void CachedFetchesServeTheSecondCallFromTheCacheUntilTheEntryExpires()
        {
            server.Page("plain.html", n => Encoding.UTF8.GetBytes("<p>version " + n + "</p>"));
            server.Page("page.html", n => Encoding.UTF8.GetBytes("<p>page " + n + "</p>"));

            Assert.Equal("version 1", WebCrawlor.GetPlainTextFromURL(server.Root + "plain.html", 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("version 1", WebCrawlor.GetPlainTextFromURL(server.Root + "plain.html", 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("version 2", WebCrawlor.GetPlainTextFromURL(server.Root + "plain.html", 5000, cachePath, 0, Encoding.UTF8));

            Assert.Equal("<p>page 1</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "page.html", 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("<p>page 1</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "page.html", 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("<p>page 2</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "page.html", 5000, cachePath, 0, Encoding.UTF8));
        }

        [Fact]
        public void BlankPlainTextIsNotCached()
        {
            server.Page("blank.html", "<html><body><p> </p></body></html>");

            WebCrawlor.GetPlainTextFromURL(server.Root + "blank.html", 5000, cachePath, 1, Encoding.UTF8);
            WebCrawlor.GetPlainTextFromURL(server.Root + "blank.html", 5000, cachePath, 1, Encoding.UTF8);

            Assert.Equal(2, server.Hits("blank.html"));
        }

        [Fact]
        public void FinalLinkIsTheLastPageOfARefreshChain()
        {
            server.Page("r1.html", "<META HTTP-EQUIV=\"Refresh\" CONTENT=\"0; URL=" + server.Root + "r2.html\">");
            server.Page("r2.html", "<META HTTP-EQUIV=\"Refresh\" CONTENT=\"0; URL=" + server.Root + "end.html\">");
            server.Page("end.html", "<p>end</p>");

            Assert.Equal(server.Root + "end.html", WebCrawlor.GetFinalLinkOfPageRedirection(server.Root + "r1.html", 5000, null));
        }

        [Fact]
        public void StreamToMemoryStreamKeepsAtMostOneMebibyte()
        {
            Assert.Equal(1048576, WebCrawlor.StreamToMemoryStream(new MemoryStream(new byte[3 * 1048576])).Length);
            Assert.Equal(5000, WebCrawlor.StreamToMemoryStream(new MemoryStream(new byte[5000])).Length);
        }
    }
}

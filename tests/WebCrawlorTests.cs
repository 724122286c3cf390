/*
 * Tests the WebCrawlor fetch helpers against a local TestServer: charset detection from meta tags,
 * following meta refresh redirects, retrying after a failure, giving an empty string when nothing
 * answers, stripping tags to plain text, a file cache in a fresh temp folder per test, the last
 * link of a refresh chain, and the size cap on buffered streams. Page handlers use the request
 * number n to serve different content each time, which lets the cache tests tell a cached answer
 * from a fresh one and the retry test count attempts.
 */
using System;
using System.Collections.Generic;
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
            // Both meta forms, http-equiv with content and the short charset attribute, name
            // gb2312 and the bytes are GB2312, so decoding with any other charset would garble the
            // Chinese text.
            server.Page("gb.html", n => gb2312.GetBytes("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"></head><body>中文新闻</body></html>"));

            server.Page("gb5.html", n => gb2312.GetBytes("<html><head><meta charset=\"gb2312\"></head><body>中文新闻</body></html>"));

            // A null encoding leaves the charset to be found in the page.
            string page = WebCrawlor.GetHTMLWebpageFromURL(server.Root + "gb.html", 3, 5000, null);

            Assert.Contains("中文新闻", page);
            Assert.Contains("中文新闻", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "gb5.html", 3, 5000, null));
        }

        [Fact]
        public void FetchFollowsAMetaRefresh()
        {
            // Three refresh spellings: unquoted upper-case attributes, quoted lower-case ones, and
            // a root-relative target.
            server.Page("old.html", "<html><head><META HTTP-EQUIV=Refresh CONTENT=\"0; URL=" + server.Root + "new.html\"></head></html>");
            server.Page("new.html", "<html><body>moved here</body></html>");
            server.Page("quoted.html", "<html><head><meta http-equiv=\"refresh\" content=\"0; url=" + server.Root + "new.html\"></head></html>");
            server.Page("relative.html", "<html><head><META HTTP-EQUIV=Refresh CONTENT=\"0; URL=/new.html\"></head></html>");

            Assert.Contains("moved here", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "old.html", 3, 5000, Encoding.UTF8));
            Assert.Contains("moved here", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "quoted.html", 3, 5000, Encoding.UTF8));
            Assert.Contains("moved here", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "relative.html", 3, 5000, Encoding.UTF8));
        }

        [Fact]
        public void FetchTriesAgainAfterAFailedRequest()
        {
            // Fails with 500 on the first request only.
            server.Page("flaky.html", n => n == 1 ? null : Encoding.UTF8.GetBytes("<p>second try</p>"));

            Assert.Equal("<p>second try</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "flaky.html", 3, 5000, Encoding.UTF8));
            // Two hits prove a single retry after the failure.
            Assert.Equal(2, server.Hits("flaky.html"));
        }

        [Fact]
        public void FetchGivesEmptyWhenNothingListens()
        {
            // A free port with no listener: the fetch returns an empty string instead of throwing.
            Assert.Equal("", WebCrawlor.GetHTMLWebpageFromURL("http://127.0.0.1:" + TestServer.FreePort() + "/", 2, 2000, null));
        }

        [Fact]
        public void PlainTextHasTheTagsStripped()
        {
            server.Page("text.html", "<html><body><h1>Head</h1><p>Body <b>bold</b></p></body></html>");

            // Tags are removed and the text pieces joined without added spaces, so "Head" runs
            // into "Body bold".
            Assert.Equal("HeadBody bold", WebCrawlor.GetPlainTextFromURL(server.Root + "text.html", 5000, Encoding.UTF8));
        }

        [Fact]
        public void CachedFetchesServeTheSecondCallFromTheCacheUntilTheEntryExpires()
        {
            server.Page("plain.html", n => Encoding.UTF8.GetBytes("<p>version " + n + "</p>"));
            server.Page("page.html", n => Encoding.UTF8.GetBytes("<p>page " + n + "</p>"));

            // With 1 the second call is answered from the cache and still says version 1; with 0
            // the entry counts as expired and the server is asked again, giving version 2.
            Assert.Equal("version 1", WebCrawlor.GetPlainTextFromURL(server.Root + "plain.html", 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("version 1", WebCrawlor.GetPlainTextFromURL(server.Root + "plain.html", 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("version 2", WebCrawlor.GetPlainTextFromURL(server.Root + "plain.html", 5000, cachePath, 0, Encoding.UTF8));

            // The HTML overload follows the same rule and returns the markup unstripped.
            Assert.Equal("<p>page 1</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "page.html", 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("<p>page 1</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "page.html", 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("<p>page 2</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + "page.html", 5000, cachePath, 0, Encoding.UTF8));
        }

        [Fact]
        public void UrlsWithTheSameStringHashKeepTheirOwnCacheEntries()
        {
            Dictionary<int, string> seen = new Dictionary<int, string>();
            string first = null, second = null;
            // Tries p0.html, p1.html and so on until two URLs share a String.GetHashCode value;
            // each must still get its own cached page, so the cache can't key on the hash alone.
            for (int i = 0; first == null; i++)
            {
                string path = "p" + i + ".html";
                int hash = (server.Root + path).GetHashCode();
                if (seen.ContainsKey(hash)) { first = seen[hash]; second = path; }
                else seen[hash] = path;
            }
            server.Page(first, "<p>first</p>");
            server.Page(second, "<p>second</p>");

            Assert.Equal("<p>first</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + first, 5000, cachePath, 1, Encoding.UTF8));
            Assert.Equal("<p>second</p>", WebCrawlor.GetHTMLWebpageFromURL(server.Root + second, 5000, cachePath, 1, Encoding.UTF8));
        }

        [Fact]
        public void BlankPlainTextIsNotCached()
        {
            server.Page("blank.html", "<html><body><p> </p></body></html>");

            // Whitespace-only text is not stored, so the second call goes back to the server.
            WebCrawlor.GetPlainTextFromURL(server.Root + "blank.html", 5000, cachePath, 1, Encoding.UTF8);
            WebCrawlor.GetPlainTextFromURL(server.Root + "blank.html", 5000, cachePath, 1, Encoding.UTF8);

            Assert.Equal(2, server.Hits("blank.html"));
        }

        [Fact]
        public void FinalLinkIsTheLastPageOfARefreshChain()
        {
            // r1 points to r2 by an absolute URL and r2 to end.html by a relative one; end.html
            // has no refresh, so it is the final link.
            server.Page("r1.html", "<META HTTP-EQUIV=\"Refresh\" CONTENT=\"0; URL=" + server.Root + "r2.html\">");
            server.Page("r2.html", "<META HTTP-EQUIV=\"Refresh\" CONTENT=\"0; URL=end.html\">");
            server.Page("end.html", "<p>end</p>");

            Assert.Equal(server.Root + "end.html", WebCrawlor.GetFinalLinkOfPageRedirection(server.Root + "r1.html", 5000, null));
        }

        [Fact]
        public void StreamToMemoryStreamKeepsAtMostOneMebibyte()
        {
            // Three MiB in gives exactly 1,048,576 bytes out, while a smaller stream is copied
            // whole.
            Assert.Equal(1048576, WebCrawlor.StreamToMemoryStream(new MemoryStream(new byte[3 * 1048576])).Length);
            Assert.Equal(5000, WebCrawlor.StreamToMemoryStream(new MemoryStream(new byte[5000])).Length);
        }
    }
}

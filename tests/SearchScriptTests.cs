using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using MIL.Html;
using Obvevia;
using SearchScriptCrawler;
using Xunit;

namespace Tests
{
    public class SearchScriptTests : IDisposable
    {
        private const string ListPage = "<!DOCTYPE html>\n<html>\n<head><title>News</title></head>\n<body>Today\n" +
            "<div class=\"nav\"><a href=\"/\">home</a></div>\n<!-- list -->\n<div class=\"news\">\n<ul>\n" +
            "<li><span>12-01</span> <a href=\"d1.html\">First</a></li>\n" +
            "<li><span>12-02</span> <a href=\"/d2.html\">Second &amp; last</a></li>\n</ul></div>\n</body></html>";
        private const string ListPattern = "<li><span>(?<Time>(.)*?)</span><a href=\"(?<WebLink>(.)*?)\">(?<Title>(.)*?)</a></li>";
        private readonly TestServer server = new TestServer();

        public SearchScriptTests()
        {
            server.Page("list.html", ListPage);
            server.Page("d1.html", "<html><body><h1>First</h1><div class=\"text\"><p>one</p></div></body></html>");
            server.Page("d2.html", "<html><body><h1>Second</h1><div class=\"text\"><p>two</p></div></body></html>");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// The search path that the generator builds for the node picked in its DOM tree.
        /// </summary>
        private static string GeneratorPath(string html, Func<HtmlElement, bool> pick)
        {
            HtmlNode node = Find(HtmlDocument.Create(html, false).Nodes, pick);
            using (SearchScriptGenerationForm form = new SearchScriptGenerationForm())
            {
                MethodInfo method = typeof(SearchScriptGenerationForm).GetMethod("GetDataNodeSearchPath", BindingFlags.NonPublic | BindingFlags.Instance);
                return (string)method.Invoke(form, new object[] { node });
            }
        }

        private static HtmlNode Find(HtmlNodeCollection nodes, Func<HtmlElement, bool> pick)
        {
            foreach (HtmlNode node in nodes)
            {
                HtmlElement element = node as HtmlElement;
                if (element == null) continue;
                if (pick(element)) return element;
                HtmlNode found = Find(element.Nodes, pick);
                if (found != null) return found;
            }
            return null;
        }

        private List<SearchScript> TwoLevels()
        {
            string newsPath = GeneratorPath(ListPage, e => e.ToString() == "<div class=\"news\">");
            string textPath = GeneratorPath("<html><body><h1>x</h1><div class=\"text\"><p>y</p></div></body></html>", e => e.Name == "div");
            return new List<SearchScript>
            {
                new SearchScript(server.Root + "list.html", newsPath, ListPattern, null),
                new SearchScript("", textPath, "<p>(?<Content>(.)*?)</p>", Encoding.UTF8)
            };
        }

        [Fact]
        public void ParsedPagesHoldElementsAndTextOnly()
        {
            HtmlDocument doc = HtmlDocument.Create(ListPage, false);
            HtmlElement html = (HtmlElement)doc.Nodes[0];
            HtmlElement body = (HtmlElement)html.Nodes[1];

            Assert.Equal("html", html.Name);
            Assert.Null(html.Next);
            Assert.Null(html.Parent);
            Assert.IsType<HtmlText>(body.FirstChild);
            Assert.Same(body, body.FirstChild.Next.Parent);
            Assert.Equal("<div class=\"nav\">", body.FirstChild.Next.ToString());
            Assert.Equal("<div class=\"news\">", body.FirstChild.Next.Next.ToString());
            Assert.Equal("<div class=\"nav\"><a href=\"/\">home</a></div>", body.FirstChild.Next.HTML);
            Assert.Equal("a < b & c", HtmlEncoder.DecodeValue("a &lt; b &amp; c"));
        }

        [Fact]
        public void TheGeneratorsSearchPathLeadsTheCrawlerToThePickedElement()
        {
            string path = GeneratorPath(ListPage, e => e.ToString() == "<div class=\"news\">");
            List<SearchScript> scripts = new List<SearchScript> { new SearchScript(server.Root + "list.html", path, ListPattern, null) };

            List<SearchResultRecord> records = SearchScriptBasedCrawler.SearchRecords(scripts);

            Assert.Equal(new[] { "12-01", "12-02" }, records.Select(r => r.Time));
            Assert.Equal(new[] { "First", "Second & last" }, records.Select(r => r.Title));
            Assert.Equal(new[] { server.Root.Substring(7) + "d1.html", server.Root.Substring(7) + "d2.html" }, records.Select(r => r.Weblink));
        }

        [Fact]
        public void APathThatLeadsNowhereGivesNull()
        {
            List<SearchScript> scripts = new List<SearchScript> { new SearchScript(server.Root + "list.html", "html\r\nhead\tbody\tdiv", ListPattern, null) };

            Assert.Null(SearchScriptBasedCrawler.SearchRecords(scripts));
        }

        [Fact]
        public void ATwoLevelCrawlGivesTheTreeAndBothListLayouts()
        {
            List<SearchResultRecord> tree = SearchScriptBasedCrawler.SearchRecords(TwoLevels());

            Assert.Equal(new[] { "First", "Second & last" }, tree.Select(r => r.Title));
            Assert.Equal("one", tree[0].Nodes.Single().Content);
            Assert.Equal("two", tree[1].Nodes.Single().Content);

            List<SearchResultRecord> list = SearchScriptBasedCrawler.SearchResultTreeToList(tree);
            Assert.Equal(new[] { "First//##//", "Second & last//##//" }, list.Select(r => r.Title));
            Assert.Equal(new[] { "//##//one", "//##//two" }, list.Select(r => r.Content));

            List<SearchResultRecord> signified = SearchScriptBasedCrawler.SignifySearchScriptResults(list);
            Assert.Equal(new[] { "12-01", "12-02" }, signified.Select(r => r.Time));
            Assert.Equal(new[] { "First", "Second & last" }, signified.Select(r => r.Title));
            Assert.Equal(new[] { "one", "two" }, signified.Select(r => r.Content));
            Assert.Equal(server.Root.Substring(7) + "d1.html", signified[0].Weblink);
        }

        [Fact]
        public void TheGeneratorStartedAsTheProgramDoesEndsOnFinish()
        {
            Thread thread = new Thread(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
                    {
                        if (form is SearchScriptGenerationForm && form.Visible)
                        {
                            timer.Stop();
                            ((System.Windows.Forms.Button)form.Controls.Find("buttonFinish", true)[0]).PerformClick();
                            return;
                        }
                    }
                };
                timer.Start();
                typeof(SearchScriptGenerationForm).Assembly.EntryPoint.Invoke(null, null);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            Assert.True(thread.Join(30000));
        }

        [Fact]
        public void AnExportedScriptSetIsImportedBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".asim");
            List<SearchScript> scripts = TwoLevels();
            Assert.True(Serializer.SerializeObject(new ArrayList(scripts), file, false));

            List<SearchScript> back = ((ArrayList)Serializer.DeSerializeObject(file, false)).Cast<SearchScript>().ToList();

            Assert.Equal(scripts.Select(s => s.Url + "|" + s.SearchPath + "|" + s.RegexPattern), back.Select(s => s.Url + "|" + s.SearchPath + "|" + s.RegexPattern));
            Assert.Null(back[0].HttpEncoding);
            Assert.Equal(Encoding.UTF8, back[1].HttpEncoding);
            Assert.Equal(2, SearchScriptBasedCrawler.SearchRecords(back).Count);
        }
    }
}

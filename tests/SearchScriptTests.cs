/*
 * Tests the search-script side: parsing HTML into an element tree, building a search path for a
 * picked element with the generator form, crawling pages served by a local TestServer with that
 * path and a regex, and reshaping the resulting record tree. The constructor registers a list page
 * and two detail pages on the server. TwoLevels builds a two-level script set: level one finds the
 * news list and yields titles and links, and level two, with an empty URL, is applied to each
 * linked page to take its paragraph text. Other tests drive the generator form's buttons and
 * menus, its import of .asim files, and the generator program's entry point.
 */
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
        /// <summary>
        /// A text node before the first div, a comment, and an escaped ampersand in the second
        /// title; the first link is relative to the page, the second to the server root.
        /// </summary>
        private const string ListPage = "<!DOCTYPE html>\n<html>\n<head><title>News</title></head>\n<body>Today\n" +
            "<div class=\"nav\"><a href=\"/\">home</a></div>\n<!-- list -->\n<div class=\"news\">\n<ul>\n" +
            "<li><span>12-01</span> <a href=\"d1.html\">First</a></li>\n" +
            "<li><span>12-02</span> <a href=\"/d2.html\">Second &amp; last</a></li>\n</ul></div>\n</body></html>";
        /// <summary>
        /// Named groups Time, WebLink and Title; the page has a space between &lt;/span&gt; and
        /// &lt;a that the pattern lacks, and the tests still expect both items to match.
        /// </summary>
        private const string ListPattern = "<li><span>(?<Time>(.)*?)</span><a href=\"(?<WebLink>(.)*?)\">(?<Title>(.)*?)</a></li>";
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own server, pages and
        /// hit counts.
        /// </summary>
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
            // Takes the first element, depth first, that pick accepts.
            HtmlNode node = Find(HtmlDocument.Create(html, false).Nodes, pick);
            using (SearchScriptGenerationForm form = new SearchScriptGenerationForm())
            {
                // GetDataNodeSearchPath is private, so it is invoked by reflection on a form that
                // is disposed right after.
                MethodInfo method = typeof(SearchScriptGenerationForm).GetMethod("GetDataNodeSearchPath", BindingFlags.NonPublic | BindingFlags.Instance);
                return (string)method.Invoke(form, new object[] { node });
            }
        }

        /// <summary>
        /// Pre-order depth-first search over elements only; text nodes are skipped, and null means
        /// nothing matched.
        /// </summary>
        private static HtmlNode Find(HtmlNodeCollection nodes, Func<HtmlElement, bool> pick)
        {
            foreach (HtmlNode node in nodes)
            {
                HtmlElement element = node as HtmlElement;
                if (element == null) continue;
                // A matching parent is returned before its children are visited.
                if (pick(element)) return element;
                HtmlNode found = Find(element.Nodes, pick);
                if (found != null) return found;
            }
            return null;
        }

        private List<SearchScript> TwoLevels()
        {
            // The path to the news div on the list page, which level one searches.
            string newsPath = GeneratorPath(ListPage, e => e.ToString() == "<div class=\"news\">");
            // The detail pages share one shape, so a path built from a sample with the same body
            // fits both; the first div is the text div.
            string textPath = GeneratorPath("<html><body><h1>x</h1><div class=\"text\"><p>y</p></div></body></html>", e => e.Name == "div");
            // Level one leaves the encoding null, while level two has no URL and decodes as UTF-8.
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
            // Neither the doctype nor whitespace is a node here, so html is the first top-level
            // node and has no next sibling.
            HtmlElement html = (HtmlElement)doc.Nodes[0];
            // Index 1 is body, straight after head, so the whitespace-only text between them is
            // not kept.
            HtmlElement body = (HtmlElement)html.Nodes[1];

            Assert.Equal("html", html.Name);
            Assert.Null(html.Next);
            Assert.Null(html.Parent);
            // Body starts with the "Today" text; the nav div follows, then the news div, with the
            // newline and comment between them left out.
            Assert.IsType<HtmlText>(body.FirstChild);
            Assert.Same(body, body.FirstChild.Next.Parent);
            // ToString gives only the opening tag, while HTML gives the element's full markup.
            Assert.Equal("<div class=\"nav\">", body.FirstChild.Next.ToString());
            Assert.Equal("<div class=\"news\">", body.FirstChild.Next.Next.ToString());
            Assert.Equal("<div class=\"nav\"><a href=\"/\">home</a></div>", body.FirstChild.Next.HTML);
            // The entity decoding that turns "Second &amp; last" into the plain title.
            Assert.Equal("a < b & c", HtmlEncoder.DecodeValue("a &lt; b &amp; c"));
        }

        [Fact]
        public void TheGeneratorsSearchPathLeadsTheCrawlerToThePickedElement()
        {
            string path = GeneratorPath(ListPage, e => e.ToString() == "<div class=\"news\">");
            List<SearchScript> scripts = new List<SearchScript> { new SearchScript(server.Root + "list.html", path, ListPattern, null) };

            // Level one alone: each record's fields come from the pattern's named groups.
            List<SearchResultRecord> records = SearchScriptBasedCrawler.SearchRecords(scripts);

            Assert.Equal(new[] { "12-01", "12-02" }, records.Select(r => r.Time));
            // The title arrives entity-decoded.
            Assert.Equal(new[] { "First", "Second & last" }, records.Select(r => r.Title));
            // The page-relative d1.html and the root-relative /d2.html both resolve against the
            // list page's URL to the server root.
            Assert.Equal(new[] { server.Root + "d1.html", server.Root + "d2.html" }, records.Select(r => r.Weblink));
        }

        [Fact]
        public void APathThatLeadsNowhereGivesNull()
        {
            // A hand-written path that finds no element on the page; the crawler returns null
            // rather than an empty list.
            List<SearchScript> scripts = new List<SearchScript> { new SearchScript(server.Root + "list.html", "html\r\nhead\tbody\tdiv", ListPattern, null) };

            Assert.Null(SearchScriptBasedCrawler.SearchRecords(scripts));
        }

        [Fact]
        public void ATwoLevelCrawlGivesTheTreeAndBothListLayouts()
        {
            // Each level-one record carries its level-two results as child Nodes.
            List<SearchResultRecord> tree = SearchScriptBasedCrawler.SearchRecords(TwoLevels());

            Assert.Equal(new[] { "First", "Second & last" }, tree.Select(r => r.Title));
            Assert.Equal("one", tree[0].Nodes.Single().Content);
            Assert.Equal("two", tree[1].Nodes.Single().Content);

            // Flattening joins parent and child fields with the "//##//" marker: "First" plus
            // marker plus the child's empty title, and the parent's empty content plus marker plus
            // "one".
            List<SearchResultRecord> list = SearchScriptBasedCrawler.SearchResultTreeToList(tree);
            Assert.Equal(new[] { "First//##//", "Second & last//##//" }, list.Select(r => r.Title));
            Assert.Equal(new[] { "//##//one", "//##//two" }, list.Select(r => r.Content));

            // Signifying drops the markers, keeping the parent's time, title and link with the
            // child's content.
            List<SearchResultRecord> signified = SearchScriptBasedCrawler.SignifySearchScriptResults(list);
            Assert.Equal(new[] { "12-01", "12-02" }, signified.Select(r => r.Time));
            Assert.Equal(new[] { "First", "Second & last" }, signified.Select(r => r.Title));
            Assert.Equal(new[] { "one", "two" }, signified.Select(r => r.Content));
            Assert.Equal(server.Root + "d1.html", signified[0].Weblink);
        }

        [Fact]
        public void LinksOnAFolderPageLeadIntoThatFolder()
        {
            // Registered under a path ending in a slash, so the page's relative link d1.html must
            // resolve inside news/.
            server.Page("news/", ListPage);
            server.Page("news/d1.html", "<html><body><h1>First</h1><div class=\"text\"><p>inside</p></div></body></html>");
            List<SearchScript> scripts = TwoLevels();
            // Only level one's URL changes; level two still follows each link.
            scripts[0].Url = server.Root + "news/";

            List<SearchResultRecord> tree = SearchScriptBasedCrawler.SearchRecords(scripts);

            Assert.Equal(server.Root + "news/d1.html", tree[0].Weblink);
            Assert.Equal("inside", tree[0].Nodes.Single().Content);
        }

        /// <summary>
        /// Presses a private button of the generator form found by its field name.
        /// </summary>
        private static void Click(SearchScriptGenerationForm form, string button)
        {
            AsimTests.FieldOf<System.Windows.Forms.Button>(form, button).PerformClick();
        }

        [Fact]
        public void AutoSelectPicksTheNextQuotedRunFromTheCaretOrAfterTheLastPick()
        {
            using (SearchScriptGenerationForm form = new SearchScriptGenerationForm())
            {
                form.Show();
                System.Windows.Forms.TextBox regex = form.textBoxRegex;
                // Positions: the quotes around ab sit at 2 and 5, those around cd at 7 and 10.
                regex.Text = "x \"ab\" \"cd\"";

                // The caret at 7, the opening quote of "cd", so the next quoted run from there is
                // cd.
                regex.Select(7, 0);
                Click(form, "buttonAutoSelect");
                Assert.Equal("cd", regex.SelectedText);

                // With the caret at 0 the first run, ab, is picked; the following click continues
                // after that pick and selects cd.
                regex.Select(0, 0);
                Click(form, "buttonAutoSelect");
                Assert.Equal("ab", regex.SelectedText);
                Click(form, "buttonAutoSelect");
                Assert.Equal("cd", regex.SelectedText);
            }
        }

        [Fact]
        public void AnotherLevelStartsWithItsOwnPatternAndNoUndo()
        {
            using (SearchScriptGenerationForm form = new SearchScriptGenerationForm())
            {
                form.Show();
                form.textBoxRegex.Text = "abc";
                // Wrapping the whole text as the Title group replaces "abc" with (?<Title>(.)*?)
                // in level one's script.
                form.textBoxRegex.SelectAll();
                Click(form, "buttonTitle");

                // Switching to level two adds an empty pattern, keeps level one's, and leaves undo
                // disabled.
                AsimTests.FieldOf<System.Windows.Forms.MenuItem>(form, "menuItemLevel2").PerformClick();

                Assert.False(AsimTests.FieldOf<System.Windows.Forms.Button>(form, "buttonUndo").Enabled);
                Assert.Equal("(?<Title>(.)*?)", form.SearchScriptSet[0].RegexPattern);
                Assert.Equal("", form.SearchScriptSet[1].RegexPattern);
            }
        }

        [Fact]
        public void ImportFromAHigherLevelStartsOverOnLevelOne()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".asim");
            string empty = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".asim");
            // A one-script file with UTF-8 encoding, and a file holding an empty list.
            Assert.True(Serializer.SerializeObject(new ArrayList { new SearchScript(server.Root + "list.html", "html", ListPattern, Encoding.UTF8) }, file, false));
            Assert.True(Serializer.SerializeObject(new ArrayList(), empty, false));
            using (SearchScriptGenerationForm form = new SearchScriptGenerationForm())
            {
                form.Show();
                System.Windows.Forms.MenuItem import = AsimTests.FieldOf<System.Windows.Forms.MenuItem>(form, "menuItemImportSearchScript");
                // Moves to level three before importing.
                AsimTests.FieldOf<System.Windows.Forms.MenuItem>(form, "menuItemLevel3").PerformClick();

                // Armed before the click, since the Open dialog blocks PerformClick.
                AsimTests.AnswerDialog("Open", "Open", file);
                import.PerformClick();
                // Import starts over with a single level-one script taken from the file, keeping
                // its pattern and encoding.
                Assert.Equal("Search Script Generation Level 1", form.Text);
                Assert.Equal(ListPattern, form.textBoxRegex.Text);
                Assert.Equal(Encoding.UTF8, form.SearchScriptSet.Single().HttpEncoding);

                // An empty file still leaves one script, with an empty URL.
                AsimTests.AnswerDialog("Open", "Open", empty);
                import.PerformClick();
                Assert.Equal("", form.SearchScriptSet.Single().Url);
            }
        }

        [Fact]
        public void TheGeneratorStartedAsTheProgramDoesEndsOnFinish()
        {
            // Runs the generator program's Main on its own STA thread, as Windows Forms needs; the
            // timer in that thread finds the visible generator form and presses Finish.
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
                // Invoked with null arguments, which fits only a Main without parameters.
                typeof(SearchScriptGenerationForm).Assembly.EntryPoint.Invoke(null, null);
            });
            // Background, so a program that never ends can't keep the test process alive.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // Finish must end the program within 30 seconds.
            Assert.True(thread.Join(30000));
        }

        [Fact]
        public void AnExportedScriptSetIsImportedBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".asim");
            List<SearchScript> scripts = TwoLevels();
            // Written as an ArrayList, the form the import tests also use.
            Assert.True(Serializer.SerializeObject(new ArrayList(scripts), file, false));

            List<SearchScript> back = ((ArrayList)Serializer.DeSerializeObject(file, false)).Cast<SearchScript>().ToList();

            Assert.Equal(scripts.Select(s => s.Url + "|" + s.SearchPath + "|" + s.RegexPattern), back.Select(s => s.Url + "|" + s.SearchPath + "|" + s.RegexPattern));
            // A null encoding stays null after the round trip.
            Assert.Null(back[0].HttpEncoding);
            Assert.Equal(Encoding.UTF8, back[1].HttpEncoding);
            // The read-back scripts still crawl the server, giving the two level-one records.
            Assert.Equal(2, SearchScriptBasedCrawler.SearchRecords(back).Count);
        }
    }
}

/*
 * Exercises the ASIM program through its alert box click areas, the local database's record
 * merging, save, load and reset, the main form's filters and HTML generation, the options dialog's
 * Add and Delete buttons, and session end. The constructor points each test at its own new
 * temporary working directory, so relative files such as LocalDataBase.dat are written and read
 * there, and Dispose puts the old directory back. The constructor also installs a fresh static
 * message queue whose arrivals are collected in queued. Private members are reached by reflection
 * through Call, FormWith and FieldOf, and modal file dialogs are answered by AnswerDialog's timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AAlertMessageBox;
using ASIM;
using MELNORA;
using Obvevia;
using SearchScriptCrawler;
using Xunit;

namespace Tests
{
    public class AsimTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor changes the working directory, so Dispose can restore
        /// it.
        /// </summary>
        private readonly string startDirectory = Environment.CurrentDirectory;
        private readonly List<object> queued = new List<object>();

        public AsimTests()
        {
            // A new GUID-named folder under the temp path for each test, so relative names like
            // LocalDataBase.dat and Mixed.asim resolve inside it.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // The queue is a static field, so it is replaced for each test to keep messages from
            // earlier tests out of queued.
            ASIMForm.aMessageQueueToBeDisplayed = new AMessageQueue();
            // Every message the queue raises is appended to queued under a lock on the list
            // itself.
            ASIMForm.aMessageQueueToBeDisplayed.OnMessageArrive += (sender, message) => { lock (queued) queued.Add(message); };
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = startDirectory;
        }

        /// <summary>
        /// Exposes the protected OnMouseUp so a test can click at form coordinates without a real
        /// mouse.
        /// </summary>
        private class ClickableAlert : AlertMessageBox
        {
            public void Click(int x, int y)
            {
                // Left button, one click, at (x, y), with no wheel movement.
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        private static List<SearchResultRecord> Records(params string[] titles)
        {
            List<SearchResultRecord> records = new List<SearchResultRecord>();
            foreach (string title in titles)
            {
                records.Add(new SearchResultRecord("12-01", title, "Content of " + title, "", "127.0.0.1/" + title, null));
            }
            return records;
        }

        private static object Call(ASIMForm form, string method, params object[] arguments)
        {
            // GetMethod returns null for a wrong name, which then fails as a
            // NullReferenceException, and an exception thrown inside the method arrives wrapped in
            // a TargetInvocationException.
            return typeof(ASIMForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, arguments);
        }

        private static ASIMForm FormWith(LocalDataBase database)
        {
            ASIMForm form = new ASIMForm();
            // Replaces the form's private database after construction, so a test can change that
            // database's settings and see the form act on them.
            typeof(ASIMForm).GetField("database", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, database);
            return form;
        }

        [Fact]
        public void AClickOnTheAlertsContentRaisesContentClickWithTheTextsShowWasGiven()
        {
            using (ClickableAlert alert = new ClickableAlert())
            {
                // A blank 400 by 150 background with magenta as the transparent key.
                alert.SetBackgroundBitmap(new System.Drawing.Bitmap(400, 150), System.Drawing.Color.Magenta);
                // The 16 by 16 close bitmap placed at (376, 10) covers x 376 to 392 and y 10 to
                // 26.
                alert.SetCloseBitmap(new System.Drawing.Bitmap(16, 16), System.Drawing.Color.Magenta, new System.Drawing.Point(376, 10));
                // Content spans x 140 to 380 and y 35 to 135: (10, 10) misses both areas, (200,
                // 80) falls inside the content, and (380, 15) is inside the close box only.
                alert.ContentRectangle = new System.Drawing.Rectangle(140, 35, 240, 100);
                alert.ContentClickable = true;
                alert.CloseClickable = true;
                int contentClicks = 0, closeClicks = 0;
                alert.ContentClick += (s, e) => contentClicks++;
                alert.CloseClick += (s, e) => closeClicks++;

                // The assertion below joins TitleText and ContentText to check both texts that
                // Show was given.
                alert.Show("Source", "Title", 0, 60000, 0);
                // Outside both areas, so no event is raised and the content count stays at one
                // after the next click.
                alert.Click(10, 10);
                alert.Click(200, 80);

                Assert.Equal(1, contentClicks);
                Assert.Equal("SourceTitle", alert.TitleText + alert.ContentText);
                Assert.True(alert.Visible);

                // Inside the close rectangle: the alert is expected to raise CloseClick and hide
                // itself.
                alert.Click(380, 15);
                Assert.Equal(1, closeClicks);
                Assert.False(alert.Visible);
            }
        }

        [Fact]
        public void RecordsFromACrawlAreKeptAndQueuedOncePerSourceAndTitle()
        {
            LocalDataBase database = new LocalDataBase();

            // The key is source name plus title, so the repeated B under Src collapses into one
            // entry while A under Other stays separate: A, B and C for Src plus A for Other gives
            // four keys and four queued messages.
            database.AddSearchResultRecords("Src", Records("A", "B"));
            database.AddSearchResultRecords("Src", Records("B", "C"));
            database.AddSearchResultRecords("Other", Records("A"));
            // Gives queued messages time to arrive before they are counted.
            System.Threading.Thread.Sleep(300);

            // The expected key order is sorted, not insertion order, because OtherA was added
            // last.
            Assert.Equal(new[] { "OtherA", "SrcA", "SrcB", "SrcC" }, database.MessageList.Keys);
            Assert.Equal(4, queued.Count);
            // The kept SrcC record carries the link from the crawl record of the second batch.
            Assert.Equal("127.0.0.1/C", ((MessageRecord)database.MessageList["SrcC"]).Weblink);
        }

        [Fact]
        public void SaveThenLoadGivesEverythingBackWithTheReadMarks()
        {
            LocalDataBase database = new LocalDataBase();
            database.AddSearchResultRecords("Src", Records("A", "B"));
            // Read marks are set by key, source name plus title.
            database.SetMessageRecordToBeRead("SrcA");
            database.SearchScriptSetList = new SortedList<string, List<SearchScript>> { { "Src", new List<SearchScript> { new SearchScript("http://127.0.0.1/", "html", "(?<Title>a)", null) } } };
            database.ActiveSourceNameList.Add("Src");
            database.AutoStartRetrievingEngine = true;
            database.AutoResizeListView = false;
            database.Save();

            // A fresh instance, so every assertion below checks what came back from the file.
            LocalDataBase loaded = new LocalDataBase();
            loaded.Load();

            Assert.True(((MessageRecord)loaded.MessageList["SrcA"]).HasBeenRead);
            Assert.False(((MessageRecord)loaded.MessageList["SrcB"]).HasBeenRead);
            Assert.Equal("(?<Title>a)", loaded.SearchScriptSetList["Src"][0].RegexPattern);
            Assert.Equal(new object[] { "Src" }, loaded.ActiveSourceNameList.ToArray());
            Assert.True(loaded.AutoStartRetrievingEngine);
            Assert.False(loaded.AutoResizeListView);
        }

        [Fact]
        public void ABrokenFileResetsToTheDefaults()
        {
            // Text that is not a serialized database, so Load cannot read it.
            File.WriteAllText("LocalDataBase.dat", "broken");
            LocalDataBase database = new LocalDataBase();
            // Added before Load to show that a failed load resets state instead of leaving it as
            // it was.
            database.ActiveSourceNameList.Add("Src");

            database.Load();

            Assert.Empty(database.ActiveSourceNameList);
            Assert.Empty(database.MessageList);
            // The default filter text and the default auto-start flag after the reset.
            Assert.Equal("Input Money Riser Filter Here", database.ActiveMessagingFilter);
            Assert.True(database.AutoStartRetrievingEngine);
        }

        [Fact]
        public void TheKeywordAndMoneyRiserFiltersPickWhatTheyShould()
        {
            LocalDataBase database = new LocalDataBase();
            MessageRecord shares = new MessageRecord("1", "12-01", "Src", "Shares rise", "Up 5%", "127.0.0.1/a", false);
            MessageRecord weather = new MessageRecord("2", "12-01", "Src", "Rain", "Cold", "127.0.0.1/b", false);
            using (ASIMForm form = FormWith(database))
            {
                // Before any search filter is set, even the weather record qualifies.
                Assert.True((bool)Call(form, "QualifiedAsSearchResult", weather));
                // Space-separated words act as alternatives: "Shares rise" passes on "Shares"
                // although "Bonds" is missing, while "Rain" and "Cold" match neither word.
                database.SearchFilter = "Bonds Shares";
                Assert.True((bool)Call(form, "QualifiedAsSearchResult", shares));
                Assert.False((bool)Call(form, "QualifiedAsSearchResult", weather));

                // Before the messaging filter is changed, the weather record may still show an
                // alert.
                Assert.True((bool)Call(form, "QualifyToShowAlertBox", weather));
                // Terms joined by '+' act as alternatives: shares passes through the "5%" in its
                // content without "Gold", and weather matches neither term.
                database.ActiveMessagingFilter = "5%+Gold";
                Assert.True((bool)Call(form, "QualifyToShowAlertBox", shares));
                Assert.False((bool)Call(form, "QualifyToShowAlertBox", weather));
                // With messaging off, no alert is allowed even for a record that matches the
                // filter.
                database.ActiveMessaging = false;
                Assert.False((bool)Call(form, "QualifyToShowAlertBox", shares));
            }
        }

        [Fact]
        public void DeleteRemovesTheSelectedSourceAfterThePageIsRefreshedAsMonoDoesBeforeTheClick()
        {
            LocalDataBase database = new LocalDataBase();
            database.SearchScriptSetList = new SortedList<string, List<SearchScript>>
            {
                { "One", new List<SearchScript> { new SearchScript("http://127.0.0.1/1", "html", "(?<Title>a)", null) } },
                { "Two", new List<SearchScript> { new SearchScript("http://127.0.0.1/2", "html", "(?<Title>a)", null) } }
            };
            database.ActiveSourceNameList.AddRange(new[] { "One", "Two" });
            // The dialog works on the database's script sets and its active source list.
            using (Options options = new Options(database))
            {
                options.Show();
                // Selects "One", then raises the tab page's Enter event by reflection, which per
                // the test's name refreshes the page before the Delete click, so the selection
                // must survive that refresh.
                FieldOf<ListView>(options, "listViewSearchScriptSetList").Items[0].Selected = true;
                typeof(Control).GetMethod("OnEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FieldOf<TabPage>(options, "tabPageSearchScript"), new object[] { EventArgs.Empty });
                FieldOf<Button>(options, "buttonDelete").PerformClick();

                // The deleted source leaves both the dialog's script sets and the database's
                // active list.
                Assert.Equal(new[] { "Two" }, options.SearchScriptSetList.Keys);
                Assert.Equal(new object[] { "Two" }, database.ActiveSourceNameList.ToArray());
            }
        }

        /// <summary>
        /// A wrong field name fails as a NullReferenceException and a wrong T as an
        /// InvalidCastException; the lookup uses the owner's runtime type.
        /// </summary>
        internal static T FieldOf<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Once a dialog with this title shows, types fileName (if any) into its file name box and
        /// clicks the button.
        /// </summary>
        internal static void AnswerDialog(string title, string button, string fileName)
        {
            // A Windows Forms timer ticks through the message loop, which the modal dialog keeps
            // pumping, so it must be started before the click that opens the dialog, because that
            // click blocks until the dialog closes.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms)
                {
                    // Skips every other open form, including the one that opened the dialog.
                    if (dialog.Text != title || !dialog.Visible) continue;
                    // Stopped at once so one call answers exactly one dialog; another dialog needs
                    // another call.
                    timer.Stop();
                    foreach (Control control in dialog.Controls)
                    {
                        ComboBox box = control as ComboBox;
                        // Only editable drop-down combo boxes get the name, which leaves out
                        // drop-down-list boxes.
                        if (fileName != null && box != null && box.DropDownStyle == ComboBoxStyle.DropDown) box.Text = fileName;
                    }
                    // A second pass, so the file name is in place before the button is pressed
                    // whatever the control order.
                    foreach (Control control in dialog.Controls)
                    {
                        if (control is Button && control.Text == button) ((Button)control).PerformClick();
                    }
                    // If no such dialog ever shows, the timer keeps ticking.
                    return;
                }
            };
            timer.Start();
        }

        [Fact]
        public void AddTakesTheScriptsOfAFileAndLeavesOutAFileWithNone()
        {
            // Full paths inside the temporary working directory, handed whole to the Open dialog.
            string mixed = Path.GetFullPath("Mixed.asim"), empty = Path.GetFullPath("Empty.asim");
            // A plain string beside one script: only the SearchScript is expected to be taken,
            // leaving Mixed with a single script.
            Serializer.SerializeObject(new ArrayList { "not a script", new SearchScript("http://127.0.0.1/m", "html", "(?<Title>a)", null) }, mixed, false);
            // A file holding no scripts, expected to add no source at all.
            Serializer.SerializeObject(new ArrayList(), empty, false);
            using (Options options = new Options(new LocalDataBase()))
            {
                options.Show();
                // Each answer is armed before its click, since PerformClick blocks while the Open
                // dialog is shown.
                foreach (string file in new[] { mixed, empty })
                {
                    AnswerDialog("Open", "Open", file);
                    FieldOf<Button>(options, "buttonAdd").PerformClick();
                }

                // The source is named after the file without its extension, and the empty file
                // adds nothing.
                Assert.Equal(new[] { "Mixed" }, options.SearchScriptSetList.Keys);
                Assert.Equal("http://127.0.0.1/m", options.SearchScriptSetList["Mixed"][0].Url);
                Assert.Single(options.SearchScriptSetList["Mixed"]);
                Assert.Single(FieldOf<ListView>(options, "listViewSearchScriptSetList").Items);
            }
        }

        [Fact]
        public void AgreeingToEndTheSessionStopsTheCrawlersAndSaves()
        {
            LocalDataBase saved = new LocalDataBase();
            // The port is free and nothing is started on it, so the crawler runs with no server to
            // answer.
            saved.SearchScriptSetList = new SortedList<string, List<SearchScript>> { { "Src", new List<SearchScript> { new SearchScript("http://127.0.0.1:" + TestServer.FreePort() + "/", "html", "(?<Title>a)", null) } } };
            saved.ActiveSourceNameList.Add("Src");
            // With auto start on, showing the form starts a crawler thread for the active source.
            saved.AutoStartRetrievingEngine = true;
            saved.Save();
            using (ASIMForm form = new ASIMForm())
            {
                form.Show();
                // Copied so the threads can be checked after the form has handled the message.
                List<Thread> crawlers = new List<Thread>(FieldOf<List<Thread>>(form, "workerThreads"));
                // Deleted so the existence check below proves the file is written again when the
                // session ends.
                File.Delete("LocalDataBase.dat");

                // The form is expected to ask through a dialog titled "Reminer"; the timer presses
                // OK to agree.
                AnswerDialog("Reminer", "OK", null);
                // WndProc is protected, so the message is built for the form's handle and
                // delivered by reflection, as the window system would deliver it.
                object[] arguments = { Message.Create(form.Handle, 0x0011, IntPtr.Zero, IntPtr.Zero) };
                typeof(ASIMForm).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, arguments);

                Assert.Single(crawlers);
                // Waits up to five seconds for the single crawler thread to finish.
                Assert.True(crawlers[0].Join(5000));
                Assert.True(File.Exists("LocalDataBase.dat"));
            }
        }

        [Fact]
        public void GenerateHtmlFillsEveryToken()
        {
            // Title and content hold markup and the link is https with a trailing slash, to check
            // escaping and link handling.
            MessageRecord record = new MessageRecord("1", "12-01 09:30", "Src", "A <b> title", "<p>Body</p>", "https://127.0.0.1/a/", false);
            using (ASIMForm form = FormWith(new LocalDataBase()))
            {
                string html = (string)Call(form, "GenerateHTML", record);

                // Template placeholders, none of which may remain after generation.
                foreach (string token in new[] { "-ASIMVersion-", "-Time", "-From-", "-Title", "-Content-", "-SourceLink-" })
                {
                    Assert.DoesNotContain(token, html);
                }
                Assert.Contains("12-01 09:30", html);
                // Markup in the record is HTML-encoded, not passed through.
                Assert.Contains("A &lt;b&gt; title", html);
                Assert.Contains("&lt;p&gt;Body&lt;/p&gt;", html);
                Assert.Contains("http://127.0.0.1/a", html);
                // The version placeholder becomes "ASIM " plus the program assembly's version.
                Assert.Contains("ASIM " + typeof(ASIMForm).Assembly.GetName().Version, html);
            }
        }
    }
}

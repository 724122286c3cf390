/*
 * Shows news-like message records gathered by background crawler threads in a tray-resident
 * window. StartRetrieving starts one thread per active source; each thread loops forever, crawling
 * with its search scripts, flattening the results and handing them to the shared LocalDataBase,
 * then sleeping. New records arrive through the static AMessageQueue, whose handler moves to the
 * UI thread, checks the keyword filter, adds a list row and may pop an alert box. Selecting a row,
 * or clicking an alert, rebuilds a Source+Title key, looks the record up in database.MessageList
 * under SyncRoot, renders it in the browser and marks it read. Closing only hides the form until
 * an exit path sets systemClose. TRACE is defined so the Trace.TraceError calls are compiled in.
 */
#define TRACE
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using MELNORA;
using AAlertMessageBox;

using SearchScriptCrawler;

#endregion

namespace ASIM
{
    public partial class ASIMForm : Form
    {
        #region Declaration

        /// <summary>
        /// Stays false until an exit path sets it; while false, ASIMForm_Closing cancels the close
        /// and only hides the form.
        /// </summary>
        bool systemClose;

        private AlertMessageBox alertMessageBoxMyStock;

        /// <summary>
        /// Shared by the UI thread and every worker thread; MessageList is read under
        /// database.SyncRoot in UpdateUI and BrowseMessage.
        /// </summary>
        private LocalDataBase database;
        /// <summary>
        /// Holds one crawler thread per active source started by StartRetrieving; StopRetrieving
        /// aborts them and empties the list.
        /// </summary>
        private List<Thread> workerThreads;
        /// <summary>
        /// Milliseconds each worker waits between crawl passes; Load sets it to 180000, which is
        /// three minutes.
        /// </summary>
        private int sleepingTime;
        private Color unreadTextColor;

        /// <summary>
        /// Static, so it can be reached without a form reference; its OnMessageArrive handler is
        /// attached in Load.
        /// </summary>
        public static AMessageQueue aMessageQueueToBeDisplayed;
        /// <summary>
        /// Recreated on every AutoResizeLayout call; the previous timer is stopped and disposed
        /// first, so only one splitter animation runs at a time.
        /// </summary>
        private System.Windows.Forms.Timer timerResizeLayout;
        #endregion

        #region Initial Interface

        public ASIMForm()
        {
            InitializeComponent();
        }

        private void ASIMForm_Load(object sender, EventArgs e)
        {
            this.Text = "ASIM " + Program.Version;
            this.notifyIcon.Text = "ASIM " + Program.Version;

            // The database must be loaded before anything below reads its settings, including
            // UpdateUI and StartRetrieving.
            database = new LocalDataBase();
            database.Load();

            // The designer code already subscribes ASIMForm_Closing, so it now runs twice on each
            // close; it only sets Cancel and Visible, so the second run changes nothing.
            this.Closing += new CancelEventHandler(ASIMForm_Closing);
            workerThreads = new List<Thread>();

            this.sleepingTime = 180000;
            aMessageQueueToBeDisplayed = new AMessageQueue();
            aMessageQueueToBeDisplayed.OnMessageArrive += new AMessageQueue.MessageArriveHandler(aMessageQueueToBeDisplayed_OnMessageArrive);
            alertMessageBoxMyStock = new AlertMessageBox();
            alertMessageBoxMyStock.SetBackgroundBitmap(Properties.Resources.aImage, Color.FromArgb(255, 0, 255));
            alertMessageBoxMyStock.SetCloseBitmap(Properties.Resources.close, Color.FromArgb(255, 0, 255), new Point(376, 10));
            alertMessageBoxMyStock.TitleRectangle = new Rectangle(140, 15, 240, 20);
            alertMessageBoxMyStock.ContentRectangle = new Rectangle(140, 35, 240, 100);
            alertMessageBoxMyStock.ContentClick += new EventHandler(alertMessageBoxMyStock_ContentClick);
            alertMessageBoxMyStock.CloseClick += new EventHandler(alertMessageBoxMyStock_CloseClick);

            this.unreadTextColor = Color.Green;


            // With auto-resize on, the list starts at 2/7 of the form width, the narrow end of the
            // splitter animation; for example, a width of 1400 gives 400. Otherwise the split is
            // half the width.
            if (database.AutoResizeListView)
            {
                this.splitContainerV.SplitterDistance = this.Width * 2 / 7;
            }
            else
            {
                this.splitContainerV.SplitterDistance = this.Width / 2;
            }

            // Copies the saved filters into the controls and fills the list before any retrieval
            // starts.
            UpdateUI();

            if (database.AutoStartRetrievingEngine)
            {
                this.StartRetrieving();
            }
        }

        /// <summary>
        /// The source is passed as the alert's title and the message title as its content.
        /// alertMessageBoxMyStock_ContentClick joins them back in that order to rebuild the lookup
        /// key.
        /// </summary>
        private void ShowAlertMessageBox(string source, string title)
        {
            alertMessageBoxMyStock.CloseClickable = true;
            alertMessageBoxMyStock.ContentClickable = true;
            alertMessageBoxMyStock.EnableSelectionRectangle = true;
            alertMessageBoxMyStock.KeepVisibleOnMousOver = true;
            alertMessageBoxMyStock.ReShowOnMouseOver = true;
            alertMessageBoxMyStock.Show(source, title, 500, 6000, 1000);
        }



        /// <summary>
        /// Runs on whichever thread raises the queue event. That thread is paused for 200 ms after
        /// each message is displayed.
        /// </summary>
        private void aMessageQueueToBeDisplayed_OnMessageArrive(object sender, object message)
        {
            DisplayNewMessageRecord(message as MessageRecord);
            Thread.Sleep(200);
        }

        private delegate void DisplayNewMessageRecordHandler(MessageRecord mr);

        /// <summary>
        /// When called off the UI thread, the method re-invokes itself synchronously through
        /// Invoke, so the list work in the else branch always runs on the UI thread. A message that
        /// is not a MessageRecord becomes null and ends in the catch.
        /// </summary>
        private void DisplayNewMessageRecord(MessageRecord mr)
        {
            DisplayNewMessageRecordHandler dNMRDelegate = new DisplayNewMessageRecordHandler(DisplayNewMessageRecord);

            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(dNMRDelegate, mr);
                }
                else
                {
                    // A record that fails the current search filter gets no row, and also no
                    // alert, because this return comes before the alert check.
                    if (!QualifiedAsSearchResult(mr)) { return; }
                    listView.BeginUpdate();

                    // Fills the ID, Time, Source and Title columns. BrowseSelected later reads
                    // SubItems 2 and 3 (Source and Title) to form the record key.
                    ListViewItem item = new ListViewItem(new string[] { mr.RetrievingTime, mr.Time, mr.Source, mr.Title });
                    item.ForeColor = this.unreadTextColor;
                    listView.Items.Add(item);

                    listView.EndUpdate();

                    //Show Alert Message Box
                    if (QualifyToShowAlertBox(mr))
                    {
                        ShowAlertMessageBox(mr.Source, mr.Title);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// No alerts while messaging is off. A blank filter, or the placeholder text, alerts on
        /// every message. Otherwise any single keyword is enough: the filter "gold+oil" splits into
        /// "gold" and "oil", and a message containing "oil" anywhere qualifies.
        /// </summary>
        private bool QualifyToShowAlertBox(MessageRecord mr)
        {
            if (!database.ActiveMessaging)
            {
                return false;
            }
            else
            {
                // The placeholder must match the text used by the filter box handlers. Because
                // TextChanged stores whatever the box shows, the placeholder itself ends up in
                // ActiveMessagingFilter.
                if (database.ActiveMessagingFilter == "Input Money Riser Filter Here" || database.ActiveMessagingFilter.Trim() == "")
                {
                    return true;
                }
                else
                {
                    string[] keywords = database.ActiveMessagingFilter.Split(new char[] { ' ', '+', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    bool found = false;

                    // The fields are joined with no separator, so a keyword can match across two
                    // fields. IndexOf(string) compares case-sensitively using the current culture.
                    string fullSearchString = mr.Source + mr.Title + mr.Content + mr.Weblink;
                    for (int i = 0; i < keywords.Length; i++)
                    {
                        if (fullSearchString.IndexOf(keywords[i]) >= 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    return found;
                }
            }
        }

        /// <summary>
        /// Uses the same any-keyword matching as the alert check, but against SearchFilter; a blank
        /// filter accepts every record.
        /// </summary>
        private bool QualifiedAsSearchResult(MessageRecord mr)
        {
            if (database.SearchFilter.Trim() == "") { return true; }

            string[] keywords = database.SearchFilter.Split(new char[] { ' ', '+', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            bool found = false;

            string fullSearchString = mr.Source + mr.Title + mr.Content + mr.Weblink;

            for (int i = 0; i < keywords.Length; i++)
            {
                if (fullSearchString.IndexOf(keywords[i]) >= 0)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        private delegate void UpdateUIHandler();

        /// <summary>
        /// Setting the filter controls fires their change handlers, which write the same values
        /// back into the database. The list is then rebuilt from MessageList under SyncRoot.
        /// Clearing the items drops the selection, so the closing BrowseSelected call shows the
        /// logo page.
        /// </summary>
        private void UpdateUI()
        {
            UpdateUIHandler UIDelegate = new UpdateUIHandler(UpdateUI);

            if (this.listView.InvokeRequired)
            {
                listView.Invoke(UIDelegate);
            }
            else
            {
                checkBoxMoneyRiser.Checked = database.ActiveMessaging;
                textBoxMoneyRiserFilter.Text = database.ActiveMessagingFilter;

                textBoxKeywordForSearch.Text = database.SearchFilter;

                listView.BeginUpdate();

                lock (database.SyncRoot)
                {
                    listView.Items.Clear();

                    // The sorter is detached while rows are added and put back afterwards, so rows
                    // are not compared on each Add.
                    System.Collections.IComparer comparer = this.listView.ListViewItemSorter;
                    listView.ListViewItemSorter = null;

                    for (int j = 0; j < database.MessageList.Count; j++)
                    {
                        MessageRecord tempMR = database.MessageList.GetByIndex(j) as MessageRecord;

                        if (QualifiedAsSearchResult(tempMR))
                        {
                            ListViewItem item = new ListViewItem(new string[] { tempMR.RetrievingTime, tempMR.Time, tempMR.Source, tempMR.Title });

                            // Read records keep the list's default colour; only unread ones are
                            // shown in the unread colour.
                            if (!tempMR.HasBeenRead)
                            {
                                item.ForeColor = unreadTextColor;
                            }

                            listView.Items.Add(item);
                        }
                    }

                    listView.ListViewItemSorter = comparer;
                }

                listView.EndUpdate();
                BrowseSelected();
            }

            // This runs after either branch, so the Goto menu is rebuilt on every call: "Display
            // All", a separator, then each active source name.
            toolStripMenuItemGoto.DropDownItems.Clear();

            AddGotoTarget("Display All", toolStripMenuItemGoto);
            AddGotoTarget("-", toolStripMenuItemGoto);

            foreach (string source in database.ActiveSourceNameList)
            {
                AddGotoTarget(source, toolStripMenuItemGoto);
            }
        }

        /// <summary>
        /// The "-" name is turned into a separator. A name whose text is already in the menu is
        /// skipped, and the click handler is attached only when the item is actually added.
        /// </summary>
        private void AddGotoTarget(string source, ToolStripMenuItem toolStripMenuItemGoto)
        {
            if (source == "-")
            {
                ToolStripSeparator separator = new ToolStripSeparator();
                toolStripMenuItemGoto.DropDownItems.Add(separator);

                return;
            }

            ToolStripMenuItem tempToolStripItem = new ToolStripMenuItem();
            tempToolStripItem.Name = source;
            tempToolStripItem.Text = source;

            if (!ItemExists(toolStripMenuItemGoto, tempToolStripItem))
            {
                toolStripMenuItemGoto.DropDownItems.Add(tempToolStripItem);
                tempToolStripItem.Click += new EventHandler(tempToolStripItem_Click);
            }
        }

        /// <summary>
        /// Scans the drop-down items linearly and compares Text, skipping separators.
        /// </summary>
        private bool ItemExists(ToolStripMenuItem toolStripMenuItemGoto, ToolStripMenuItem tempToolStripItem)
        {
            bool itemExists = false;
            for (int i = 0; i < toolStripMenuItemGoto.DropDownItems.Count; i++)
            {
                if (!(toolStripMenuItemGoto.DropDownItems[i] is ToolStripSeparator))
                {
                    ToolStripMenuItem item = toolStripMenuItemGoto.DropDownItems[i] as ToolStripMenuItem;

                    if (item.Text == tempToolStripItem.Text)
                    {
                        itemExists = true;
                        break;
                    }
                }
            }

            return itemExists;
        }

        /// <summary>
        /// Picking a source puts its name in the search box; TextChanged stores it in SearchFilter,
        /// and UpdateUI then filters by it. This matches the name anywhere in a record's joined
        /// fields, not only in Source. "Display All" clears the box, and a blank filter shows every
        /// record.
        /// </summary>
        private void tempToolStripItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            if (item.Text == "Display All")
            {
                this.textBoxKeywordForSearch.Text = "";
            }
            else
            {
                this.textBoxKeywordForSearch.Text = item.Text;
            }

            UpdateUI();
        }

        private void alertMessageBoxMyStock_CloseClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// TitleText + ContentText gives Source + Title, the same key form that BrowseSelected
        /// builds. Unlike BrowseSelected, this path does not mark the record as read.
        /// </summary>
        private void alertMessageBoxMyStock_ContentClick(object sender, EventArgs e)
        {
            string mrKey = alertMessageBoxMyStock.TitleText + alertMessageBoxMyStock.ContentText;
            mrKey = mrKey.Trim();
            BrowseMessage(mrKey);
            this.Show();
        }

        private void alertMessageBoxMyStock_TitleClick(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Keeps the application in the tray: unless an exit path has set systemClose, the close is
        /// cancelled and the window is only hidden.
        /// </summary>
        private void ASIMForm_Closing(object sender, CancelEventArgs e)
        {
            if (systemClose == false)
            {
                e.Cancel = true;
                this.Visible = false;
            }
        }


        private void textBoxMoneyRiserFilter_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.textBoxMoneyRiserFilter.Text == "Input Money Riser Filter Here")
            {
                this.textBoxMoneyRiserFilter.Text = "";
            }
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// StopRetrieving already saves; the second Save follows. systemClose must be set before
        /// Close, otherwise the Closing handler would cancel the close.
        /// </summary>
        private void contextMenuItemExit_Click(object sender, EventArgs e)
        {
            StopRetrieving();

            database.Save();
            systemClose = true;
            notifyIcon.Visible = false;
            this.Close();
        }

        /// <summary>
        /// A left click toggles the window; the right-click menu comes from the ContextMenuStrip
        /// assigned in the designer.
        /// </summary>
        private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!this.Visible)
                {
                    this.Visible = true;
                }
                else
                {
                    this.Visible = false;
                }
            }
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SetupOptions();
        }

        /// <summary>
        /// Configuration is refused while IsRunning is true; StartRetrieving sets that flag and
        /// StopRetrieving clears it. Running workers keep the script lists they were started with.
        /// On OK, the edited script sets are copied back and saved. The warning path returns early
        /// and skips UpdateUI.
        /// </summary>
        private void SetupOptions()
        {
            if (!database.IsRunning)
            {
                Options optionForm = new Options(database);

                if (optionForm.ShowDialog() == DialogResult.OK)
                {
                    database.SearchScriptSetList = optionForm.SearchScriptSetList;

                    database.Save();
                }
            }
            else
            {
                MessageBox.Show("The kernel is running. Please stop it before making configurations.", "Warning!");
                return;
            }

            UpdateUI();
        }

        /// <summary>
        /// Leaving the empty box restores the placeholder, and entering it clears the placeholder
        /// again. Each change passes through TextChanged into ActiveMessagingFilter, where the
        /// placeholder is treated as no filter.
        /// </summary>
        private void textBoxMoneyRiserFilter_MouseLeave(object sender, EventArgs e)
        {
            if (this.textBoxMoneyRiserFilter.Text == "")
            {
                this.textBoxMoneyRiserFilter.Text = "Input Money Riser Filter Here";
            }
        }

        private void textBoxMoneyRiserFilter_MouseEnter(object sender, EventArgs e)
        {
            if (this.textBoxMoneyRiserFilter.Text == "Input Money Riser Filter Here")
            {
                this.textBoxMoneyRiserFilter.Text = "";
            }
        }

        /// <summary>
        /// Turning messaging off hides the filter box and makes QualifyToShowAlertBox refuse every
        /// alert.
        /// </summary>
        private void checkBoxMoneyRiser_CheckStateChanged(object sender, EventArgs e)
        {
            this.textBoxMoneyRiserFilter.Visible = this.checkBoxMoneyRiser.Checked;
            database.ActiveMessaging = this.checkBoxMoneyRiser.Checked;
        }

        #endregion

        #region Main Engine

        private void toolStripMenuItemStart_Click(object sender, EventArgs e)
        {
            StartRetrieving();
        }

        /// <summary>
        /// Starts a thread only for sources that are in both SearchScriptSetList and
        /// ActiveSourceNameList. Each thread gets a one-entry SortedList, so its single start
        /// argument carries both the source name and its scripts. The menu and IsRunning switch to
        /// running even if no source was active and no thread started.
        /// </summary>
        private void StartRetrieving()
        {
            if (database.SearchScriptSetList.Count == 0)
            {
                MessageBox.Show("Please add search scripts first. Tools->Options...");
            }
            else
            {
                for (int i = 0; i < database.SearchScriptSetList.Count; i++)
                {
                    string source = database.SearchScriptSetList.Keys[i];
                    List<SearchScript> searchScriptList = database.SearchScriptSetList.Values[i];

                    if (database.ActiveSourceNameList.Contains(source))
                    {
                        //Create a new thread to crawl web
                        Thread workerThread = new Thread(RetrieveMessageRecords);
                        SortedList<string, List<SearchScript>> tempList = new SortedList<string, List<SearchScript>>();
                        tempList.Add(source, searchScriptList);
                        workerThread.Start(tempList);

                        this.workerThreads.Add(workerThread);
                    }
                }

                toolStripMenuItemStart.Enabled = false;
                toolStripMenuItemStop.Enabled = true;
                database.IsRunning = true;
            }
        }

        /// <summary>
        /// The loop has no exit condition; a thread ends only when StopRetrieving aborts it. Crawl
        /// or sleep failures are traced and the loop continues. A ThreadAbortException is traced by
        /// these catches, then rethrown by the runtime at the end of the catch, which ends the
        /// thread.
        /// </summary>
        private void RetrieveMessageRecords(Object o)
        {
            SortedList<string, List<SearchScript>> sList = o as SortedList<string, List<SearchScript>>;
            string providerName = sList.Keys[0];
            List<SearchScript> searchScriptList = sList.Values[0];

            while (true)
            {
                try
                {
                    List<SearchResultRecord> treeSearchResultRecords = SearchScriptBasedCrawler.SearchRecords(searchScriptList);
                    treeSearchResultRecords = PreProcessSearchResultRecords(treeSearchResultRecords);

                    // Records are stored under this thread's source name.
                    database.AddSearchResultRecords(providerName, treeSearchResultRecords);
                }
                catch (System.Exception ex)
                {
                    Trace.TraceError(ex.ToString());
                }
                try
                {
                    Thread.Sleep(sleepingTime);
                }
                catch (System.Exception ex)
                {
                    Trace.TraceError(ex.ToString());
                }
            }

        }

        /// <summary>
        /// Flattens the crawler's result tree into a list and passes it through
        /// SignifySearchScriptResults. The order is then reversed before the records are stored.
        /// </summary>
        private List<SearchResultRecord> PreProcessSearchResultRecords(List<SearchResultRecord> treeSearchResultRecords)
        {
            List<SearchResultRecord> listSearchResultRecords = SearchScriptBasedCrawler.SearchResultTreeToList(treeSearchResultRecords);
            listSearchResultRecords = SearchScriptBasedCrawler.SignifySearchScriptResults(listSearchResultRecords);
            listSearchResultRecords.Reverse();
            return listSearchResultRecords;
        }

        private void toolStripMenuItemStop_Click(object sender, EventArgs e)
        {
            StopRetrieving();
        }

        /// <summary>
        /// Abort returns without waiting for each thread to finish. The list is emptied so a later
        /// StartRetrieving begins with a fresh set of threads.
        /// </summary>
        private void StopRetrieving()
        {
            for (int i = 0; i < this.workerThreads.Count; i++)
            {
                workerThreads[i].Abort();
            }
            workerThreads.Clear();

            database.Save();

            toolStripMenuItemStart.Enabled = true;
            toolStripMenuItemStop.Enabled = false;
            database.IsRunning = false;
        }

        private void listView_MouseEnter(object sender, EventArgs e)
        {
            if (database.AutoResizeListView)
            {
                AutoResizeLayout(true);
            }
        }

        /// <summary>
        /// Each 5 ms tick moves the splitter by 100 px until a bound is reached. With a width of
        /// 1400 and a start at 400, ToLeft steps to 500, then 600, then stops at the 3/7 bound of
        /// 600.
        /// </summary>
        private void AutoResizeLayout(bool moveToLeft)
        {
            if (timerResizeLayout != null)
            {
                timerResizeLayout.Stop();
                timerResizeLayout.Dispose();
            }

            timerResizeLayout = new System.Windows.Forms.Timer();
            timerResizeLayout.Interval = 5;

            if (moveToLeft)
            {
                timerResizeLayout.Tick += new EventHandler(timerResizeLayout_Tick_ToLeft);
            }
            else
            {
                timerResizeLayout.Tick += new EventHandler(timerResizeLayout_Tick_ToRight);
            }

            timerResizeLayout.Enabled = true;
            timerResizeLayout.Start();
        }

        /// <summary>
        /// Growing SplitterDistance widens Panel1, which holds the list. The bound is checked
        /// before each step, so the splitter can pass it by up to 99 px; from 550 it goes to 650.
        /// </summary>
        void timerResizeLayout_Tick_ToLeft(object sender, EventArgs e)
        {
            if (splitContainerV.SplitterDistance < this.Width * 3 / 7)
            {
                splitContainerV.SplitterDistance += 100;
            }
            else
            {
                timerResizeLayout.Stop();
            }
        }

        /// <summary>
        /// Shrinks back toward 2/7 of the width, with the same 100 px steps and possible overshoot
        /// as the widening direction.
        /// </summary>
        void timerResizeLayout_Tick_ToRight(object sender, EventArgs e)
        {
            if (splitContainerV.SplitterDistance > this.Width * 2 / 7)
            {
                splitContainerV.SplitterDistance -= 100;
            }
            else
            {
                timerResizeLayout.Stop();
            }
        }

        private void listView_MouseLeave(object sender, EventArgs e)
        {
            if (database.AutoResizeListView)
            {
                AutoResizeLayout(false);
            }
        }

        private void listView_Click(object sender, EventArgs e)
        {
            BrowseSelected();
        }

        private delegate void BrowserSelectedHandler();
        /// <summary>
        /// The key is the trimmed Source + Title of the selected row. The row turns black and the
        /// record is marked read in the database. With no selection, the logo page is shown.
        /// </summary>
        private void BrowseSelected()
        {
            BrowserSelectedHandler bSDelegate = new BrowserSelectedHandler(BrowseSelected);

            if (this.InvokeRequired)
            {
                this.Invoke(bSDelegate);
            }
            else
            {
                if (listView.SelectedItems.Count > 0)
                {
                    ListViewItem item = listView.SelectedItems[0];
                    string mrKey = item.SubItems[2].Text + item.SubItems[3].Text;
                    mrKey = mrKey.Trim();
                    BrowseMessage(mrKey);
                    item.ForeColor = Color.Black;

                    database.SetMessageRecordToBeRead(mrKey);
                }
                else
                {
                    BrowseMessage("");
                }
            }
        }
        private delegate void BrowseMessageHandler(String messageRecordSignature);
        /// <summary>
        /// An empty signature shows the logo page, with the version filled in, and resets the four
        /// status labels. These are Time, Source, Title and Weblink, in designer order. Otherwise
        /// the record is read under SyncRoot. Any failure in lookup or rendering is swallowed,
        /// leaving earlier values in place for whatever was not reached.
        /// </summary>
        private void BrowseMessage(string messageRecordSignature)
        {
            BrowseMessageHandler bmDelegate = new BrowseMessageHandler(BrowseMessage);

            if (this.InvokeRequired)
            {
                this.Invoke(bmDelegate, messageRecordSignature);
            }
            else
            {
                if (messageRecordSignature == "")
                {
                    Application.DoEvents();

                    this.webBrowser.DocumentText = Properties.Resources.logo.Replace("-ASIMVersion-", ("ASIM " + Program.Version));
                    this.statusStrip.Items[0].Text = "Report Time";
                    this.statusStrip.Items[1].Text = "News Source";
                    this.statusStrip.Items[2].Text = "Title";
                    this.statusStrip.Items[3].Text = "Weblink";
                }
                else
                {
                    try
                    {
                        MessageRecord tempMessageRecord;
                        lock (database.SyncRoot)
                        {
                            tempMessageRecord = database.MessageList[messageRecordSignature] as MessageRecord;
                        }

                        this.webBrowser.DocumentText = GenerateHTML(tempMessageRecord);
                        this.statusStrip.Items[0].Text = tempMessageRecord.Time;
                        this.statusStrip.Items[1].Text = tempMessageRecord.Source;
                        this.statusStrip.Items[2].Text = tempMessageRecord.Title;
                        this.statusStrip.Items[3].Text = tempMessageRecord.Weblink;
                    }
                    catch
                    {
                    }
                }
            }
        }

        private string GenerateHTML(MessageRecord mr)
        {
            string outputHTML = Properties.Resources.ContentWebpage;
            outputHTML = outputHTML.Replace("-ASIMVersion-", ("ASIM " + Program.Version));
            outputHTML = outputHTML.Replace("-Time", WebUtility.HtmlEncode(mr.Time));
            outputHTML = outputHTML.Replace("-From-", WebUtility.HtmlEncode(mr.Source));
            outputHTML = outputHTML.Replace("-Title", WebUtility.HtmlEncode(mr.Title));
            outputHTML = outputHTML.Replace("-Content-", WebUtility.HtmlEncode(mr.Content));

            string weblink = "http://" + RemoveProtocol(mr.Weblink);
            outputHTML = outputHTML.Replace("-SourceLink-", WebUtility.HtmlEncode(weblink));
            return outputHTML;
        }

        private string RemoveProtocol(string url)
        {
            url = url.Trim();
            int i = url.IndexOf("://");

            if (i >= 0)
            {
                url = url.Substring(i + 3);
            }

            if (url.EndsWith("/"))
            {
                url = url.Substring(0, url.Length - 1);
            }

            return url;
        }

        /// <summary>
        /// The filter takes effect immediately, because QualifyToShowAlertBox reads
        /// ActiveMessagingFilter for each new message.
        /// </summary>
        private void textBoxMoneyRiserFilter_TextChanged(object sender, EventArgs e)
        {
            database.ActiveMessagingFilter = textBoxMoneyRiserFilter.Text;
        }

        private void toolStripMenuItemSave_Click(object sender, EventArgs e)
        {
            database.Save();
        }
        #endregion

        /// <summary>
        /// Uses the same shutdown sequence as the tray menu's Exit item.
        /// </summary>
        private void toolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            StopRetrieving();

            database.Save();
            systemClose = true;
            notifyIcon.Visible = false;
            this.Close();
        }

        private void contextMenuItemOptions_Click(object sender, EventArgs e)
        {
            this.SetupOptions();
        }

        private void contextMenuItemSave_Click(object sender, EventArgs e)
        {
            database.Save();
        }

        private void toolStripMenuItemAbout_Click(object sender, EventArgs e)
        {
            this.ShowAboutDialog();
        }

        private void ShowAboutDialog()
        {
            AboutBox about = new AboutBox();
            about.ShowDialog();
        }

        private void contextMenuItemAbout_Click(object sender, EventArgs e)
        {
            this.ShowAboutDialog();
        }

        /// <summary>
        /// The text is stored at once but only applied when UpdateUI runs: the Search button, Enter
        /// through AcceptButton, or a Goto item.
        /// </summary>
        private void textBoxKeywordForSearch_TextChanged(object sender, EventArgs e)
        {
            database.SearchFilter = textBoxKeywordForSearch.Text;
        }

        /// <summary>
        /// WM_QUERYENDSESSION (0x0011) is sent when the Windows session is ending. On OK, the
        /// threads are stopped and saved, and systemClose lets the coming close through. On Cancel,
        /// the form is hidden again by the Closing handler. The message is passed on to base either
        /// way.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            int WM_QUERYENDSESSION = 0x0011;
            if (m.Msg == WM_QUERYENDSESSION)
            {
                if (MessageBox.Show("Shut down ASIM?", "Reminer", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    StopRetrieving();
                    systemClose = true;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// KeyDown runs before the control moves the selection and KeyUp after it, so the view
        /// follows keyboard navigation.
        /// </summary>
        private void listView_KeyUp(object sender, KeyEventArgs e)
        {
            BrowseSelected();
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            BrowseSelected();
        }

        private void toolStripStatusLabelWeblink_Click(object sender, EventArgs e)
        {
            ToolStripStatusLabel temp = sender as ToolStripStatusLabel;

            string weblink = "http://" + RemoveProtocol(temp.Text);
            try
            {
                System.Diagnostics.Process.Start(weblink);
            }
            catch (System.Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }


    }
}

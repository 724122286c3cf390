/*
 * A settings dialog that edits a LocalDataBase handed to its constructor. The constructor takes
 * the database's active-source list and its source-to-scripts map, and the event handlers change
 * those collections directly. UpdateUI rebuilds the list view from the map and ticks each row
 * whose name is in the active list. The second tab reads and writes two flags on the database, and
 * its reset and clear buttons change the database and call Save. Both Close buttons set
 * DialogResult to OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obvevia;
using SearchScriptCrawler;


namespace ASIM
{
    public class Options : Form
    {
        private IContainer components;
        private ListView listViewSearchScriptSetList;
        private ColumnHeader columnHeaderActive;
        private ColumnHeader columnHeaderName;
        private Button buttonAdd;
        private Button buttonDelete;
        private TabControl tabControl;
        private TabPage tabPageSearchScript;
        private TabPage tabPageOther;
        private Button buttonClose;
        private ColumnHeader columnHeaderWebsite;
        private Button buttonResetAll;
        private CheckBox checkBoxAutoResizeListView;
        private Button buttonClearAllMessages;
        private GroupBox groupBoxSystemConfiguration;
        private GroupBox groupBoxUIConfiguration;
        private Button buttonClose2;
        private CheckBox checkBoxAutoStartRetrievingEngine;
        /// <summary>
        /// Exposes the map that UpdateUI draws from. Setting it replaces only the map;
        /// activeSourceNameList is left unchanged.
        /// </summary>
        internal SortedList<string, List<SearchScript>> SearchScriptSetList
        {
            get { return searchScriptSetList; }
            set { searchScriptSetList = value; }
        }

        private LocalDataBase database;
        /// <summary>
        /// Names of the sources whose row is ticked. The add paths check Contains first, and the
        /// remove paths loop until every copy is gone, so a name appears at most once after any
        /// edit made here.
        /// </summary>
        private ArrayList activeSourceNameList;
        /// <summary>
        /// Maps a source name, taken from the script file name, to the scripts loaded from that
        /// file. SortedList keeps the keys in sorted order, so the rows appear in that order.
        /// </summary>
        private SortedList<string, List<SearchScript>> searchScriptSetList;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two tab pages and wires each control event to its handler below.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Options));
            this.listViewSearchScriptSetList = new ListView();
            this.columnHeaderActive = new ColumnHeader();
            this.columnHeaderName = new ColumnHeader();
            this.columnHeaderWebsite = new ColumnHeader();
            this.buttonAdd = new Button();
            this.buttonDelete = new Button();
            this.tabControl = new TabControl();
            this.tabPageSearchScript = new TabPage();
            this.buttonClose = new Button();
            this.tabPageOther = new TabPage();
            this.groupBoxSystemConfiguration = new GroupBox();
            this.checkBoxAutoStartRetrievingEngine = new CheckBox();
            this.buttonClearAllMessages = new Button();
            this.buttonResetAll = new Button();
            this.groupBoxUIConfiguration = new GroupBox();
            this.checkBoxAutoResizeListView = new CheckBox();
            this.buttonClose2 = new Button();
            this.tabControl.SuspendLayout();
            this.tabPageSearchScript.SuspendLayout();
            this.tabPageOther.SuspendLayout();
            this.groupBoxSystemConfiguration.SuspendLayout();
            this.groupBoxUIConfiguration.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewSearchScriptSetList
            // 
            this.listViewSearchScriptSetList.CheckBoxes = true;
            this.listViewSearchScriptSetList.Columns.AddRange(new ColumnHeader[] {
            this.columnHeaderActive,
            this.columnHeaderName,
            this.columnHeaderWebsite});
            this.listViewSearchScriptSetList.Dock = DockStyle.Left;
            this.listViewSearchScriptSetList.FullRowSelect = true;
            this.listViewSearchScriptSetList.GridLines = true;
            this.listViewSearchScriptSetList.HideSelection = false;
            this.listViewSearchScriptSetList.Location = new Point(3, 3);
            this.listViewSearchScriptSetList.Name = "listViewSearchScriptSetList";
            this.listViewSearchScriptSetList.ShowItemToolTips = true;
            this.listViewSearchScriptSetList.Size = new Size(393, 331);
            this.listViewSearchScriptSetList.TabIndex = 0;
            this.listViewSearchScriptSetList.UseCompatibleStateImageBehavior = false;
            this.listViewSearchScriptSetList.View = View.Details;
            this.listViewSearchScriptSetList.ItemChecked += new ItemCheckedEventHandler(this.listViewSearchScriptSetList_ItemChecked);
            // 
            // columnHeaderActive
            // 
            this.columnHeaderActive.Text = "Active";
            this.columnHeaderActive.Width = 31;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Source Name";
            this.columnHeaderName.Width = 130;
            // 
            // columnHeaderWebsite
            // 
            this.columnHeaderWebsite.Text = "Website";
            this.columnHeaderWebsite.Width = 278;
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new Point(417, 53);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(75, 23);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "Add";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new Point(417, 82);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new Size(75, 23);
            this.buttonDelete.TabIndex = 2;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageSearchScript);
            this.tabControl.Controls.Add(this.tabPageOther);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(519, 363);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageSearchScript
            // 
            this.tabPageSearchScript.Controls.Add(this.buttonClose);
            this.tabPageSearchScript.Controls.Add(this.buttonDelete);
            this.tabPageSearchScript.Controls.Add(this.listViewSearchScriptSetList);
            this.tabPageSearchScript.Controls.Add(this.buttonAdd);
            this.tabPageSearchScript.Location = new Point(4, 22);
            this.tabPageSearchScript.Name = "tabPageSearchScript";
            this.tabPageSearchScript.Padding = new Padding(3);
            this.tabPageSearchScript.Size = new Size(511, 337);
            this.tabPageSearchScript.TabIndex = 0;
            this.tabPageSearchScript.Text = "Search Scritp Management";
            this.tabPageSearchScript.UseVisualStyleBackColor = true;
            this.tabPageSearchScript.Enter += new EventHandler(this.tabPageSearchScript_Enter);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(419, 267);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // tabPageOther
            // 
            this.tabPageOther.Controls.Add(this.groupBoxSystemConfiguration);
            this.tabPageOther.Controls.Add(this.groupBoxUIConfiguration);
            this.tabPageOther.Controls.Add(this.buttonClose2);
            this.tabPageOther.Location = new Point(4, 22);
            this.tabPageOther.Name = "tabPageOther";
            this.tabPageOther.Padding = new Padding(3);
            this.tabPageOther.Size = new Size(511, 337);
            this.tabPageOther.TabIndex = 1;
            this.tabPageOther.Text = "Other";
            this.tabPageOther.UseVisualStyleBackColor = true;
            this.tabPageOther.Enter += new EventHandler(this.tabPageOther_Enter);
            // 
            // groupBoxSystemConfiguration
            // 
            this.groupBoxSystemConfiguration.Controls.Add(this.checkBoxAutoStartRetrievingEngine);
            this.groupBoxSystemConfiguration.Controls.Add(this.buttonClearAllMessages);
            this.groupBoxSystemConfiguration.Controls.Add(this.buttonResetAll);
            this.groupBoxSystemConfiguration.Location = new Point(8, 176);
            this.groupBoxSystemConfiguration.Name = "groupBoxSystemConfiguration";
            this.groupBoxSystemConfiguration.Size = new Size(392, 155);
            this.groupBoxSystemConfiguration.TabIndex = 1;
            this.groupBoxSystemConfiguration.TabStop = false;
            this.groupBoxSystemConfiguration.Text = "System Configuration";
            // 
            // checkBoxAutoStartRetrievingEngine
            // 
            this.checkBoxAutoStartRetrievingEngine.AutoSize = true;
            this.checkBoxAutoStartRetrievingEngine.Location = new Point(6, 28);
            this.checkBoxAutoStartRetrievingEngine.Name = "checkBoxAutoStartRetrievingEngine";
            this.checkBoxAutoStartRetrievingEngine.Size = new Size(160, 17);
            this.checkBoxAutoStartRetrievingEngine.TabIndex = 0;
            this.checkBoxAutoStartRetrievingEngine.Text = "Auto Start Retrieving Engine";
            this.checkBoxAutoStartRetrievingEngine.UseVisualStyleBackColor = true;
            this.checkBoxAutoStartRetrievingEngine.CheckedChanged += new EventHandler(this.checkBoxAutoStartRetrievingEngine_CheckedChanged);
            // 
            // buttonClearAllMessages
            // 
            this.buttonClearAllMessages.Location = new Point(6, 51);
            this.buttonClearAllMessages.Name = "buttonClearAllMessages";
            this.buttonClearAllMessages.Size = new Size(111, 23);
            this.buttonClearAllMessages.TabIndex = 1;
            this.buttonClearAllMessages.Text = "Clear All Messages";
            this.buttonClearAllMessages.UseVisualStyleBackColor = true;
            this.buttonClearAllMessages.Click += new EventHandler(this.buttonClearAllMessages_Click);
            // 
            // buttonResetAll
            // 
            this.buttonResetAll.Location = new Point(6, 80);
            this.buttonResetAll.Name = "buttonResetAll";
            this.buttonResetAll.Size = new Size(111, 23);
            this.buttonResetAll.TabIndex = 2;
            this.buttonResetAll.Text = "Reset All";
            this.buttonResetAll.UseVisualStyleBackColor = true;
            this.buttonResetAll.Click += new EventHandler(this.buttonResetAll_Click);
            // 
            // groupBoxUIConfiguration
            // 
            this.groupBoxUIConfiguration.Controls.Add(this.checkBoxAutoResizeListView);
            this.groupBoxUIConfiguration.Location = new Point(8, 6);
            this.groupBoxUIConfiguration.Name = "groupBoxUIConfiguration";
            this.groupBoxUIConfiguration.Size = new Size(392, 164);
            this.groupBoxUIConfiguration.TabIndex = 0;
            this.groupBoxUIConfiguration.TabStop = false;
            this.groupBoxUIConfiguration.Text = "UI Configuration";
            // 
            // checkBoxAutoResizeListView
            // 
            this.checkBoxAutoResizeListView.AutoSize = true;
            this.checkBoxAutoResizeListView.Location = new Point(8, 19);
            this.checkBoxAutoResizeListView.Name = "checkBoxAutoResizeListView";
            this.checkBoxAutoResizeListView.Size = new Size(186, 17);
            this.checkBoxAutoResizeListView.TabIndex = 0;
            this.checkBoxAutoResizeListView.Text = "Auto Rezise Effect for Record List";
            this.checkBoxAutoResizeListView.UseVisualStyleBackColor = true;
            this.checkBoxAutoResizeListView.CheckedChanged += new EventHandler(this.checkBoxAutoResizeListView_CheckedChanged);
            // 
            // buttonClose2
            // 
            this.buttonClose2.Location = new Point(419, 267);
            this.buttonClose2.Name = "buttonClose2";
            this.buttonClose2.Size = new Size(75, 23);
            this.buttonClose2.TabIndex = 2;
            this.buttonClose2.Text = "Close";
            this.buttonClose2.UseVisualStyleBackColor = true;
            this.buttonClose2.Click += new EventHandler(this.buttonClose2_Click);
            // 
            // Options
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(519, 363);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Options";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.tabControl.ResumeLayout(false);
            this.tabPageSearchScript.ResumeLayout(false);
            this.tabPageOther.ResumeLayout(false);
            this.groupBoxSystemConfiguration.ResumeLayout(false);
            this.groupBoxSystemConfiguration.PerformLayout();
            this.groupBoxUIConfiguration.ResumeLayout(false);
            this.groupBoxUIConfiguration.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// InitializeComponent must run first, because UpdateUI fills the list view it creates.
        /// </summary>
        public Options(LocalDataBase database)
        {
            InitializeComponent();

            this.database = database;
            activeSourceNameList = database.ActiveSourceNameList;
            searchScriptSetList = database.SearchScriptSetList;
            UpdateUI();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            List<SearchScript> searchScriptSet = new List<SearchScript>();
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "ASIM Script (*.asim)|*.asim";
            openFileDialog.InitialDirectory = Environment.ExpandEnvironmentVariables("%userprofile%") + "\\Desktop";
            DialogResult dialogResult = openFileDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // If the file does not deserialize to an ArrayList, the cast gives null and the
                // method returns without a message.
                ArrayList deserialized = Serializer.DeSerializeObject(openFileDialog.FileName, false) as ArrayList;
                if (deserialized == null)
                    return;
                // Only SearchScript elements are kept. A file with none is ignored, so every
                // stored set has at least one script, which UpdateUI relies on when it reads index
                // 0.
                for (int i = 0; i < deserialized.Count; i++)
                    if (deserialized[i] is SearchScript)
                        searchScriptSet.Add(deserialized[i] as SearchScript);
                if (searchScriptSet.Count == 0)
                    return;
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(openFileDialog.FileName);
                // The name is the file name with its extension removed; for example "news.asim"
                // gives "news".
                string sourceName = fileInfo.Name.Replace(fileInfo.Extension, "");
                // If the name already exists, nothing is replaced and only a message is shown.
                if (!searchScriptSetList.ContainsKey(sourceName))
                {
                    searchScriptSetList.Add(sourceName, searchScriptSet);
                    if (!activeSourceNameList.Contains(sourceName))
                        activeSourceNameList.Add(sourceName);
                    // Sets the working directory back to the application folder, because the file
                    // dialog can change it.
                    Environment.CurrentDirectory = Application.StartupPath;
                    UpdateUI();
                }
                else
                    MessageBox.Show("Search Scritp Already Exist!");
            }
        }

        private void UpdateUI()
        {
            // Rows are recreated below, so the selection is remembered by source name and restored
            // afterwards.
            List<string> selectedSourceNames = new List<string>();
            foreach (ListViewItem selectedItem in listViewSearchScriptSetList.SelectedItems)
                selectedSourceNames.Add(selectedItem.SubItems[1].Text);
            listViewSearchScriptSetList.Items.Clear();
            
            listViewSearchScriptSetList.BeginUpdate();
            for (int i = 0; i < searchScriptSetList.Count; i++)
            {
                string sourceName = searchScriptSetList.Keys[i];
                List<SearchScript> searchScriptSet = searchScriptSetList.Values[i];
                bool isActive = false;
                if (activeSourceNameList.Contains(sourceName))
                    isActive = true;
                // The Website column shows the URL of the first script in the set.
                string website = searchScriptSet[0].Url;

                ListViewItem activeItem = new ListViewItem(new string[] { "", sourceName, website });
                activeItem.Checked = isActive;
                // Items.Add returns the new row, which is selected again if its name was selected
                // before the rebuild.
                listViewSearchScriptSetList.Items.Add(activeItem).Selected = selectedSourceNames.Contains(sourceName);
            }
            listViewSearchScriptSetList.EndUpdate();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = listViewSearchScriptSetList.SelectedItems;
            if (items.Count == 0)
                return;
            // Removing names from the map does not change SelectedItems, so the loop can safely
            // read every selected row before UpdateUI rebuilds the list.
            for (int i = 0; i < items.Count; i++)
            {
                string sourceName = items[i].SubItems[1].Text;
                if (searchScriptSetList.ContainsKey(sourceName))
                    searchScriptSetList.Remove(sourceName);
                // ArrayList.Remove removes only the first match, so the loop runs until no copy
                // remains.
                while (activeSourceNameList.Contains(sourceName))
                    activeSourceNameList.Remove(sourceName);
            }
            UpdateUI();
        }

        /// <summary>
        /// Keeps activeSourceNameList in step with the tick box on each row, using the source name
        /// in column 1.
        /// </summary>
        private void listViewSearchScriptSetList_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            bool isChecked = e.Item.Checked;
            string sourceName = e.Item.SubItems[1].Text;
            if (isChecked)
            {
                if (!activeSourceNameList.Contains(sourceName))
                    activeSourceNameList.Add(sourceName);
            }
            else
            {
                while (activeSourceNameList.Contains(sourceName))
                    activeSourceNameList.Remove(sourceName);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void buttonResetAll_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Please be reminded that all information and configuration will be deleted.", "Warning!", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Purge returns a database object, and both cached collections are read again from
                // it. Without this, later edits would go to the lists taken before the purge.
                database = database.Purge(); 
                activeSourceNameList = database.ActiveSourceNameList;
                searchScriptSetList = database.SearchScriptSetList;
                database.Save();
                UpdateUI();
            } 
        }

        /// <summary>
        /// The list is redrawn each time this tab is entered.
        /// </summary>
        private void tabPageSearchScript_Enter(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void checkBoxAutoResizeListView_CheckedChanged(object sender, EventArgs e)
        {
            database.AutoResizeListView = checkBoxAutoResizeListView.Checked;
        }

        private void tabPageOther_Enter(object sender, EventArgs e)
        {
            // Setting Checked raises CheckedChanged, which writes the same value back to the
            // database.
            checkBoxAutoResizeListView.Checked = database.AutoResizeListView;
            checkBoxAutoStartRetrievingEngine.Checked = database.AutoStartRetrievingEngine;
        }

        private void buttonClearAllMessages_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Please be reminded that all message records will be deleted.", "Warning!", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // UpdateUI redraws only the script list. Messages are not shown on this form.
                database.MessageList.Clear();
                database.Save();
                UpdateUI();
            }
            
        }

        private void buttonClose2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void checkBoxAutoStartRetrievingEngine_CheckedChanged(object sender, EventArgs e)
        {
            database.AutoStartRetrievingEngine = checkBoxAutoStartRetrievingEngine.Checked;
        }
    }
}

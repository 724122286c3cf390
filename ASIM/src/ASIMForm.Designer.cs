#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MELNORA;

#endregion


namespace ASIM
{
    public partial class ASIMForm
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ASIMForm));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStripNotifyIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemSave = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderID = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTime = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSource = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemStart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemStop = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemGoto = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemTools = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.labelKeyword = new System.Windows.Forms.Label();
            this.textBoxKeywordForSearch = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBoxMoneyRiserFilter = new System.Windows.Forms.TextBox();
            this.checkBoxMoneyRiser = new System.Windows.Forms.CheckBox();
            this.splitContainerV = new System.Windows.Forms.SplitContainer();
            this.toolStripStatusLabelTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelSource = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusTitle = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelWeblink = new System.Windows.Forms.ToolStripStatusLabel();
            this.contextMenuStripNotifyIcon.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainerV.Panel1.SuspendLayout();
            this.splitContainerV.Panel2.SuspendLayout();
            this.splitContainerV.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStripNotifyIcon;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "ASIM Version";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseClick);
            // 
            // contextMenuStripNotifyIcon
            // 
            this.contextMenuStripNotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemOptions,
            this.contextMenuItemAbout,
            this.contextMenuItemSave,
            this.contextMenuItemExit});
            this.contextMenuStripNotifyIcon.Name = "contextMenuStripForNotifyIcon";
            this.contextMenuStripNotifyIcon.Size = new System.Drawing.Size(144, 92);
            this.contextMenuStripNotifyIcon.TabStop = true;
            // 
            // contextMenuItemOptions
            // 
            this.contextMenuItemOptions.Name = "contextMenuItemOptions";
            this.contextMenuItemOptions.Size = new System.Drawing.Size(143, 22);
            this.contextMenuItemOptions.Text = "&Options...";
            this.contextMenuItemOptions.Click += new System.EventHandler(this.contextMenuItemOptions_Click);
            // 
            // contextMenuItemAbout
            // 
            this.contextMenuItemAbout.Name = "contextMenuItemAbout";
            this.contextMenuItemAbout.Size = new System.Drawing.Size(143, 22);
            this.contextMenuItemAbout.Text = "&About ASIM...";
            this.contextMenuItemAbout.Click += new System.EventHandler(this.contextMenuItemAbout_Click);
            // 
            // contextMenuItemSave
            // 
            this.contextMenuItemSave.Name = "contextMenuItemSave";
            this.contextMenuItemSave.Size = new System.Drawing.Size(143, 22);
            this.contextMenuItemSave.Text = "&Save";
            this.contextMenuItemSave.Click += new System.EventHandler(this.contextMenuItemSave_Click);
            // 
            // contextMenuItemExit
            // 
            this.contextMenuItemExit.Name = "contextMenuItemExit";
            this.contextMenuItemExit.Size = new System.Drawing.Size(143, 22);
            this.contextMenuItemExit.Text = "E&xit";
            this.contextMenuItemExit.Click += new System.EventHandler(this.contextMenuItemExit_Click);
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(390, 491);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.Url = new System.Uri("", System.UriKind.Relative);
            // 
            // listView
            // 
            this.listView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderID,
            this.columnHeaderTime,
            this.columnHeaderSource,
            this.columnHeaderTitle});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.listView.ShowItemToolTips = true;
            this.listView.Size = new System.Drawing.Size(398, 491);
            this.listView.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.MouseEnter += new System.EventHandler(this.listView_MouseEnter);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            this.listView.MouseLeave += new System.EventHandler(this.listView_MouseLeave);
            this.listView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView_KeyUp);
            this.listView.Click += new System.EventHandler(this.listView_Click);
            // 
            // columnHeaderID
            // 
            this.columnHeaderID.Text = "ID";
            this.columnHeaderID.Width = 30;
            // 
            // columnHeaderTime
            // 
            this.columnHeaderTime.Text = "Time";
            // 
            // columnHeaderSource
            // 
            this.columnHeaderSource.Text = "Source";
            this.columnHeaderSource.Width = 70;
            // 
            // columnHeaderTitle
            // 
            this.columnHeaderTitle.Text = "Title";
            this.columnHeaderTitle.Width = 800;
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolStripMenuItemGoto,
            this.toolStripMenuItemTools,
            this.toolStripMenuItemHelp});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(792, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemStart,
            this.toolStripMenuItemStop,
            this.toolStripMenuItemSave,
            this.toolStripMenuItemExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // toolStripMenuItemStart
            // 
            this.toolStripMenuItemStart.Name = "toolStripMenuItemStart";
            this.toolStripMenuItemStart.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItemStart.Text = "St&art";
            this.toolStripMenuItemStart.Click += new System.EventHandler(this.toolStripMenuItemStart_Click);
            // 
            // toolStripMenuItemStop
            // 
            this.toolStripMenuItemStop.Enabled = false;
            this.toolStripMenuItemStop.Name = "toolStripMenuItemStop";
            this.toolStripMenuItemStop.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItemStop.Text = "St&op";
            this.toolStripMenuItemStop.Click += new System.EventHandler(this.toolStripMenuItemStop_Click);
            // 
            // toolStripMenuItemSave
            // 
            this.toolStripMenuItemSave.Name = "toolStripMenuItemSave";
            this.toolStripMenuItemSave.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItemSave.Text = "&Save";
            this.toolStripMenuItemSave.Click += new System.EventHandler(this.toolStripMenuItemSave_Click);
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            this.toolStripMenuItemExit.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItemExit.Text = "E&xit";
            this.toolStripMenuItemExit.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            // 
            // toolStripMenuItemGoto
            // 
            this.toolStripMenuItemGoto.Name = "toolStripMenuItemGoto";
            this.toolStripMenuItemGoto.Size = new System.Drawing.Size(42, 20);
            this.toolStripMenuItemGoto.Text = "Goto";
            // 
            // toolStripMenuItemTools
            // 
            this.toolStripMenuItemTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOptions});
            this.toolStripMenuItemTools.Name = "toolStripMenuItemTools";
            this.toolStripMenuItemTools.Size = new System.Drawing.Size(44, 20);
            this.toolStripMenuItemTools.Text = "&Tools";
            // 
            // toolStripMenuItemOptions
            // 
            this.toolStripMenuItemOptions.Name = "toolStripMenuItemOptions";
            this.toolStripMenuItemOptions.Size = new System.Drawing.Size(123, 22);
            this.toolStripMenuItemOptions.Text = "&Options...";
            this.toolStripMenuItemOptions.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // toolStripMenuItemHelp
            // 
            this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAbout});
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            this.toolStripMenuItemHelp.Size = new System.Drawing.Size(40, 20);
            this.toolStripMenuItemHelp.Text = "&Help";
            // 
            // toolStripMenuItemAbout
            // 
            this.toolStripMenuItemAbout.Name = "toolStripMenuItemAbout";
            this.toolStripMenuItemAbout.Size = new System.Drawing.Size(143, 22);
            this.toolStripMenuItemAbout.Text = "&About ASIM...";
            this.toolStripMenuItemAbout.Click += new System.EventHandler(this.toolStripMenuItemAbout_Click);
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(263, 1);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(75, 23);
            this.buttonSearch.TabIndex = 2;
            this.buttonSearch.Text = "Search";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // labelKeyword
            // 
            this.labelKeyword.AutoSize = true;
            this.labelKeyword.Location = new System.Drawing.Point(12, 6);
            this.labelKeyword.Name = "labelKeyword";
            this.labelKeyword.Size = new System.Drawing.Size(48, 13);
            this.labelKeyword.TabIndex = 0;
            this.labelKeyword.Text = "Keyword";
            // 
            // textBoxKeywordForSearch
            // 
            this.textBoxKeywordForSearch.Location = new System.Drawing.Point(66, 3);
            this.textBoxKeywordForSearch.Name = "textBoxKeywordForSearch";
            this.textBoxKeywordForSearch.Size = new System.Drawing.Size(191, 20);
            this.textBoxKeywordForSearch.TabIndex = 1;
            this.textBoxKeywordForSearch.TextChanged += new System.EventHandler(this.textBoxKeywordForSearch_TextChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.textBoxMoneyRiserFilter);
            this.panel1.Controls.Add(this.checkBoxMoneyRiser);
            this.panel1.Controls.Add(this.textBoxKeywordForSearch);
            this.panel1.Controls.Add(this.buttonSearch);
            this.panel1.Controls.Add(this.labelKeyword);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(792, 29);
            this.panel1.TabIndex = 1;
            // 
            // textBoxMoneyRiserFilter
            // 
            this.textBoxMoneyRiserFilter.Location = new System.Drawing.Point(507, 4);
            this.textBoxMoneyRiserFilter.Name = "textBoxMoneyRiserFilter";
            this.textBoxMoneyRiserFilter.Size = new System.Drawing.Size(273, 20);
            this.textBoxMoneyRiserFilter.TabIndex = 4;
            this.textBoxMoneyRiserFilter.Text = "Input Money Riser Filter Here";
            this.textBoxMoneyRiserFilter.MouseLeave += new System.EventHandler(this.textBoxMoneyRiserFilter_MouseLeave);
            this.textBoxMoneyRiserFilter.MouseEnter += new System.EventHandler(this.textBoxMoneyRiserFilter_MouseEnter);
            this.textBoxMoneyRiserFilter.TextChanged += new System.EventHandler(this.textBoxMoneyRiserFilter_TextChanged);
            // 
            // checkBoxMoneyRiser
            // 
            this.checkBoxMoneyRiser.AutoSize = true;
            this.checkBoxMoneyRiser.Checked = true;
            this.checkBoxMoneyRiser.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxMoneyRiser.Location = new System.Drawing.Point(383, 6);
            this.checkBoxMoneyRiser.Name = "checkBoxMoneyRiser";
            this.checkBoxMoneyRiser.Size = new System.Drawing.Size(118, 17);
            this.checkBoxMoneyRiser.TabIndex = 3;
            this.checkBoxMoneyRiser.Text = "Active Money Riser";
            this.checkBoxMoneyRiser.UseVisualStyleBackColor = true;
            this.checkBoxMoneyRiser.CheckStateChanged += new System.EventHandler(this.checkBoxMoneyRiser_CheckStateChanged);
            // 
            // splitContainerV
            // 
            this.splitContainerV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerV.Location = new System.Drawing.Point(0, 53);
            this.splitContainerV.Name = "splitContainerV";
            // 
            // splitContainerV.Panel1
            // 
            this.splitContainerV.Panel1.Controls.Add(this.listView);
            // 
            // splitContainerV.Panel2
            // 
            this.splitContainerV.Panel2.Controls.Add(this.webBrowser);
            this.splitContainerV.Size = new System.Drawing.Size(792, 491);
            this.splitContainerV.SplitterDistance = 398;
            this.splitContainerV.TabIndex = 7;
            // 
            // toolStripStatusLabelTime
            // 
            this.toolStripStatusLabelTime.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelTime.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelTime.Name = "toolStripStatusLabelTime";
            this.toolStripStatusLabelTime.Size = new System.Drawing.Size(69, 17);
            this.toolStripStatusLabelTime.Text = "Report Time";
            // 
            // toolStripStatusLabelSource
            // 
            this.toolStripStatusLabelSource.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelSource.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelSource.Name = "toolStripStatusLabelSource";
            this.toolStripStatusLabelSource.Size = new System.Drawing.Size(73, 17);
            this.toolStripStatusLabelSource.Text = "News Source";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelTime,
            this.toolStripStatusLabelSource,
            this.toolStripStatusTitle,
            this.toolStripStatusLabelWeblink});
            this.statusStrip.Location = new System.Drawing.Point(0, 544);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(792, 22);
            this.statusStrip.TabIndex = 8;
            // 
            // toolStripStatusTitle
            // 
            this.toolStripStatusTitle.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusTitle.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.toolStripStatusTitle.Name = "toolStripStatusTitle";
            this.toolStripStatusTitle.Size = new System.Drawing.Size(31, 17);
            this.toolStripStatusTitle.Text = "Title";
            // 
            // toolStripStatusLabelWeblink
            // 
            this.toolStripStatusLabelWeblink.ActiveLinkColor = System.Drawing.Color.DarkGreen;
            this.toolStripStatusLabelWeblink.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelWeblink.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelWeblink.IsLink = true;
            this.toolStripStatusLabelWeblink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.toolStripStatusLabelWeblink.Name = "toolStripStatusLabelWeblink";
            this.toolStripStatusLabelWeblink.Size = new System.Drawing.Size(87, 17);
            this.toolStripStatusLabelWeblink.Text = "Original Weblink";
            this.toolStripStatusLabelWeblink.VisitedLinkColor = System.Drawing.Color.Gold;
            this.toolStripStatusLabelWeblink.Click += new System.EventHandler(this.toolStripStatusLabelWeblink_Click);
            // 
            // ASIMForm
            // 
            this.AcceptButton = this.buttonSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.splitContainerV);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ASIMForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ASIM Version";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ASIMForm_Closing);
            this.Load += new System.EventHandler(this.ASIMForm_Load);
            this.contextMenuStripNotifyIcon.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.splitContainerV.Panel1.ResumeLayout(false);
            this.splitContainerV.Panel2.ResumeLayout(false);
            this.splitContainerV.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private NotifyIcon notifyIcon;
        private WebBrowser webBrowser;
        private ListView listView;
        private ColumnHeader columnHeaderTime;
        private ColumnHeader columnHeaderSource;
        private ColumnHeader columnHeaderTitle;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItemExit;
        private ToolStripMenuItem toolStripMenuItemTools;
        private ToolStripMenuItem toolStripMenuItemOptions;
        private ToolStripMenuItem toolStripMenuItemHelp;
        private ToolStripMenuItem toolStripMenuItemAbout;
        private Button buttonSearch;
        private Label labelKeyword;
        private TextBox textBoxKeywordForSearch;
        private Panel panel1;
        private SplitContainer splitContainerV;
        private TextBox textBoxMoneyRiserFilter;
        private CheckBox checkBoxMoneyRiser;
        private ContextMenuStrip contextMenuStripNotifyIcon;
        private ToolStripMenuItem contextMenuItemOptions;
        private ToolStripMenuItem contextMenuItemAbout;
        private ToolStripMenuItem contextMenuItemExit;
        private ToolStripMenuItem toolStripMenuItemStart;
        private ToolStripMenuItem toolStripMenuItemStop;
        private ToolStripMenuItem toolStripMenuItemSave;
        private ToolStripMenuItem contextMenuItemSave;
        private ColumnHeader columnHeaderID;
        private ToolStripMenuItem toolStripMenuItemGoto;
        private ToolStripStatusLabel toolStripStatusLabelTime;
        private ToolStripStatusLabel toolStripStatusLabelSource;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel toolStripStatusTitle;
        private ToolStripStatusLabel toolStripStatusLabelWeblink;
        #endregion
    }
}

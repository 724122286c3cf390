/*
 * Builds a crawl script for each level by hand. A page is loaded from a file or a URL and parsed
 * into an HtmlNode tree shown in tvwDOM. Selecting a node records its search path and shows its
 * decoded HTML, and a double-click escapes that HTML into the regex box. The group buttons wrap
 * the selected part of the pattern in lazy capture groups, and each insert is kept in a
 * linked-list undo history that is reset when the level changes. The text boxes write their
 * contents back through their TextChanged handlers, so SelectSearchLevel updates currentLevel
 * before it refills them. Test runs the crawler over the whole set and formats the records as a
 * tree or a flat list, and Import and Export read and write the set as a serialized list.
 */
using MIL.Html;
using AWebCrawlor;
using Obvevia;
namespace SearchScriptCrawler
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.IO;
    using System.Collections.Generic;
    using System.Collections;

    /// <summary>
    /// Form that edits one SearchScript per crawl level. searchScriptSet[currentLevel - 1] is the
    /// script for the level on screen, and every handler reads and writes through that index.
    /// </summary>
    public class SearchScriptGenerationForm : System.Windows.Forms.Form {
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.TreeView tvwDOM;
        internal System.Windows.Forms.PictureBox objSlider;
        internal System.Windows.Forms.MainMenu MainMenu1;
        internal System.Windows.Forms.MenuItem menuItemLoadTargetWebpage;
        internal System.Windows.Forms.MenuItem menuItemLoadFromHtml;
        internal System.Windows.Forms.OpenFileDialog OpenHtmlFileDialog;
        internal System.Windows.Forms.ImageList ImageList1;
        internal System.Windows.Forms.ContextMenu TreeNodeMenu;
        internal System.Windows.Forms.MenuItem mnuViewHTML;
        internal System.Windows.Forms.MenuItem mnuViewXHTML;
        internal System.Windows.Forms.Panel pnlBottom;
        internal System.Windows.Forms.TextBox textBoxHTML;
        internal System.Windows.Forms.PropertyGrid grdProperties;
        internal System.Windows.Forms.SaveFileDialog SaveHtmlFileDialog;
        internal System.Windows.Forms.TextBox textBoxSearchPath;
        private System.Windows.Forms.MenuItem menuItemLoadFromUrl;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// The editable pattern. Its TextChanged handler stores the text into the current level's
        /// script on every change, including changes made by code.
        /// </summary>
        internal System.Windows.Forms.TextBox textBoxRegex;
        private System.Windows.Forms.Button buttonTime;
        private System.Windows.Forms.Button buttonOther;
        private System.Windows.Forms.Button buttonWeblink;
        private System.Windows.Forms.Button buttonContent;
        private System.Windows.Forms.Button buttonTitle;
        private System.Windows.Forms.Button buttonFinish;
        private System.Windows.Forms.Button buttonRedo;
        private System.Windows.Forms.Button buttonUndo;
        private System.Windows.Forms.Button buttonTest;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonAutoSelect;
        private System.Windows.Forms.MenuItem menuItemEncoding;
        private System.Windows.Forms.MenuItem menuItemUTF7;
        private System.Windows.Forms.MenuItem menuItemUTF8;
        private System.Windows.Forms.MenuItem menuItemUnicode;
        private System.Windows.Forms.MenuItem menuItemUnicodeBigEndian;
        private System.Windows.Forms.MenuItem menuItemASCII;
        private System.Windows.Forms.MenuItem menuItemGB2312;
        private System.Windows.Forms.MenuItem menuItemBig5;
        private System.Windows.Forms.MenuItem menuItemSearchingLevel;
        private System.Windows.Forms.MenuItem menuItemLevel1;
        private System.Windows.Forms.MenuItem menuItemLevel2;
        private System.Windows.Forms.MenuItem menuItemLevel3;
        private System.Windows.Forms.MenuItem menuItemLevel4;
        private System.Windows.Forms.MenuItem menuItemLevel5;
        private System.Windows.Forms.MenuItem menuItemLevel6;
        private System.Windows.Forms.MenuItem menuItemImportSearchScript;
        private System.Windows.Forms.MenuItem menuItemExportSearchScript;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox textBoxUrl;
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.MenuItem menuItemAuto;
        private System.Windows.Forms.Button buttonGo;
        /// <summary>
        /// Parsed form of the last loaded page, and null until the first load. ProcessHTML replaces
        /// it, and the Tags of the tree nodes point into it.
        /// </summary>
        private MIL.Html.HtmlDocument mDocument;
        /// <summary>
        /// Raw text of the last page fetched or read, which is what ProcessHTML parses.
        /// </summary>
        private string html;
        /// <summary>
        /// One-based level on screen. After the constructor, only SelectSearchLevel changes it.
        /// </summary>
        private int currentLevel;
        /// <summary>
        /// Undo history for textBoxRegex, oldest first. It stays empty until the first group
        /// insert, and its head then holds the text from before that insert.
        /// </summary>
        private LinkedList<TextBoxRegexState> textboxRegexStateList;
        /// <summary>
        /// Starts as a detached placeholder with no Previous or Next, so undo and redo stay
        /// disabled until the first insert.
        /// </summary>
        private LinkedListNode<TextBoxRegexState> currentTextboxRegexState;
        /// <summary>
        /// Element i is the script for level i + 1. The constructor seeds level 1 and
        /// SelectSearchLevel pads with empty scripts up to the selected level.
        /// </summary>
        private List<SearchScript> searchScriptSet;


        /// <summary>
        /// Releases the designer's component container only when called with disposing true, then
        /// lets the base form release itself.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Creates the controls and docks them into three split containers: the tree with the HTML
        /// and property views on top, and the search path with the regex editor and buttons below.
        /// Undo and Redo start disabled, and Level1 and Auto start checked, which matches the
        /// constructor's level 1 script with a null encoding.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchScriptGenerationForm));
            this.tvwDOM = new System.Windows.Forms.TreeView();
            this.ImageList1 = new System.Windows.Forms.ImageList(this.components);
            this.objSlider = new System.Windows.Forms.PictureBox();
            this.MainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuItemSearchingLevel = new System.Windows.Forms.MenuItem();
            this.menuItemLevel1 = new System.Windows.Forms.MenuItem();
            this.menuItemLevel2 = new System.Windows.Forms.MenuItem();
            this.menuItemLevel3 = new System.Windows.Forms.MenuItem();
            this.menuItemLevel4 = new System.Windows.Forms.MenuItem();
            this.menuItemLevel5 = new System.Windows.Forms.MenuItem();
            this.menuItemLevel6 = new System.Windows.Forms.MenuItem();
            this.menuItemEncoding = new System.Windows.Forms.MenuItem();
            this.menuItemAuto = new System.Windows.Forms.MenuItem();
            this.menuItemASCII = new System.Windows.Forms.MenuItem();
            this.menuItemUnicode = new System.Windows.Forms.MenuItem();
            this.menuItemUTF7 = new System.Windows.Forms.MenuItem();
            this.menuItemUTF8 = new System.Windows.Forms.MenuItem();
            this.menuItemUnicodeBigEndian = new System.Windows.Forms.MenuItem();
            this.menuItemGB2312 = new System.Windows.Forms.MenuItem();
            this.menuItemBig5 = new System.Windows.Forms.MenuItem();
            this.menuItemLoadTargetWebpage = new System.Windows.Forms.MenuItem();
            this.menuItemLoadFromUrl = new System.Windows.Forms.MenuItem();
            this.menuItemLoadFromHtml = new System.Windows.Forms.MenuItem();
            this.menuItemImportSearchScript = new System.Windows.Forms.MenuItem();
            this.menuItemExportSearchScript = new System.Windows.Forms.MenuItem();
            this.OpenHtmlFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.TreeNodeMenu = new System.Windows.Forms.ContextMenu();
            this.mnuViewHTML = new System.Windows.Forms.MenuItem();
            this.mnuViewXHTML = new System.Windows.Forms.MenuItem();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.grdProperties = new System.Windows.Forms.PropertyGrid();
            this.textBoxHTML = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonGo = new System.Windows.Forms.Button();
            this.textBoxUrl = new System.Windows.Forms.TextBox();
            this.labelUrl = new System.Windows.Forms.Label();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.textBoxSearchPath = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonAutoSelect = new System.Windows.Forms.Button();
            this.buttonTest = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonRedo = new System.Windows.Forms.Button();
            this.buttonUndo = new System.Windows.Forms.Button();
            this.buttonFinish = new System.Windows.Forms.Button();
            this.buttonOther = new System.Windows.Forms.Button();
            this.buttonWeblink = new System.Windows.Forms.Button();
            this.buttonContent = new System.Windows.Forms.Button();
            this.buttonTitle = new System.Windows.Forms.Button();
            this.buttonTime = new System.Windows.Forms.Button();
            this.textBoxRegex = new System.Windows.Forms.TextBox();
            this.SaveHtmlFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.objSlider)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvwDOM
            // 
            this.tvwDOM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvwDOM.HideSelection = false;
            this.tvwDOM.ImageIndex = 0;
            this.tvwDOM.ImageList = this.ImageList1;
            this.tvwDOM.Location = new System.Drawing.Point(0, 0);
            this.tvwDOM.Name = "tvwDOM";
            this.tvwDOM.SelectedImageIndex = 0;
            this.tvwDOM.Size = new System.Drawing.Size(215, 236);
            this.tvwDOM.TabIndex = 0;
            this.tvwDOM.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwDOM_AfterSelect);
            this.tvwDOM.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvwDOM_MouseDown);
            // 
            // ImageList1
            // 
            this.ImageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
            this.ImageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList1.Images.SetKeyName(0, "ASIM16.ico");
            this.ImageList1.Images.SetKeyName(1, "ASIM16.ico");
            // 
            // objSlider
            // 
            this.objSlider.BackColor = System.Drawing.SystemColors.Control;
            this.objSlider.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.objSlider.Location = new System.Drawing.Point(0, 248);
            this.objSlider.Name = "objSlider";
            this.objSlider.Size = new System.Drawing.Size(614, 10);
            this.objSlider.TabIndex = 1;
            this.objSlider.TabStop = false;
            // 
            // MainMenu1
            // 
            this.MainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSearchingLevel,
            this.menuItemEncoding,
            this.menuItemLoadTargetWebpage});
            // 
            // menuItemSearchingLevel
            // 
            this.menuItemSearchingLevel.Index = 0;
            this.menuItemSearchingLevel.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLevel1,
            this.menuItemLevel2,
            this.menuItemLevel3,
            this.menuItemLevel4,
            this.menuItemLevel5,
            this.menuItemLevel6});
            this.menuItemSearchingLevel.Text = "Searching Levels";
            // 
            // menuItemLevel1
            // 
            this.menuItemLevel1.Checked = true;
            this.menuItemLevel1.Index = 0;
            this.menuItemLevel1.RadioCheck = true;
            this.menuItemLevel1.Text = "Level1";
            this.menuItemLevel1.Click += new System.EventHandler(this.menuItemLevel1_Click);
            // 
            // menuItemLevel2
            // 
            this.menuItemLevel2.Index = 1;
            this.menuItemLevel2.RadioCheck = true;
            this.menuItemLevel2.Text = "Level2";
            this.menuItemLevel2.Click += new System.EventHandler(this.menuItemLevel2_Click);
            // 
            // menuItemLevel3
            // 
            this.menuItemLevel3.Index = 2;
            this.menuItemLevel3.RadioCheck = true;
            this.menuItemLevel3.Text = "Level3";
            this.menuItemLevel3.Click += new System.EventHandler(this.menuItemLevel3_Click);
            // 
            // menuItemLevel4
            // 
            this.menuItemLevel4.Index = 3;
            this.menuItemLevel4.RadioCheck = true;
            this.menuItemLevel4.Text = "Level4";
            this.menuItemLevel4.Click += new System.EventHandler(this.menuItemLevel4_Click);
            // 
            // menuItemLevel5
            // 
            this.menuItemLevel5.Index = 4;
            this.menuItemLevel5.RadioCheck = true;
            this.menuItemLevel5.Text = "Level5";
            this.menuItemLevel5.Click += new System.EventHandler(this.menuItemLevel5_Click);
            // 
            // menuItemLevel6
            // 
            this.menuItemLevel6.Index = 5;
            this.menuItemLevel6.RadioCheck = true;
            this.menuItemLevel6.Text = "Level6";
            this.menuItemLevel6.Click += new System.EventHandler(this.menuItemLevel6_Click);
            // 
            // menuItemEncoding
            // 
            this.menuItemEncoding.Index = 1;
            this.menuItemEncoding.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAuto,
            this.menuItemASCII,
            this.menuItemUnicode,
            this.menuItemUTF7,
            this.menuItemUTF8,
            this.menuItemUnicodeBigEndian,
            this.menuItemGB2312,
            this.menuItemBig5});
            this.menuItemEncoding.Text = "Encoding";
            // 
            // menuItemAuto
            // 
            this.menuItemAuto.Checked = true;
            this.menuItemAuto.Index = 0;
            this.menuItemAuto.RadioCheck = true;
            this.menuItemAuto.Text = "Auto";
            this.menuItemAuto.Click += new System.EventHandler(this.menuItemAuto_Click);
            // 
            // menuItemASCII
            // 
            this.menuItemASCII.Index = 1;
            this.menuItemASCII.RadioCheck = true;
            this.menuItemASCII.Text = "ASCII";
            this.menuItemASCII.Click += new System.EventHandler(this.menuItemASCII_Click);
            // 
            // menuItemUnicode
            // 
            this.menuItemUnicode.Index = 2;
            this.menuItemUnicode.RadioCheck = true;
            this.menuItemUnicode.Text = "Unicode";
            this.menuItemUnicode.Click += new System.EventHandler(this.menuItemUnicode_Click);
            // 
            // menuItemUTF7
            // 
            this.menuItemUTF7.Index = 3;
            this.menuItemUTF7.RadioCheck = true;
            this.menuItemUTF7.Text = "UTF-7";
            this.menuItemUTF7.Click += new System.EventHandler(this.menuItemUTF7_Click);
            // 
            // menuItemUTF8
            // 
            this.menuItemUTF8.Index = 4;
            this.menuItemUTF8.RadioCheck = true;
            this.menuItemUTF8.Text = "UTF-8";
            this.menuItemUTF8.Click += new System.EventHandler(this.menuItemUTF8_Click);
            // 
            // menuItemUnicodeBigEndian
            // 
            this.menuItemUnicodeBigEndian.Index = 5;
            this.menuItemUnicodeBigEndian.RadioCheck = true;
            this.menuItemUnicodeBigEndian.Text = "Unicode Big Endian";
            this.menuItemUnicodeBigEndian.Click += new System.EventHandler(this.menuItemUnicodeBigEndian_Click);
            // 
            // menuItemGB2312
            // 
            this.menuItemGB2312.Index = 6;
            this.menuItemGB2312.RadioCheck = true;
            this.menuItemGB2312.Text = "GB2312";
            this.menuItemGB2312.Click += new System.EventHandler(this.menuItemGB2312_Click);
            // 
            // menuItemBig5
            // 
            this.menuItemBig5.Index = 7;
            this.menuItemBig5.RadioCheck = true;
            this.menuItemBig5.Text = "Big5";
            this.menuItemBig5.Click += new System.EventHandler(this.menuItemBig5_Click);
            // 
            // menuItemLoadTargetWebpage
            // 
            this.menuItemLoadTargetWebpage.Index = 2;
            this.menuItemLoadTargetWebpage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLoadFromUrl,
            this.menuItemLoadFromHtml,
            this.menuItemImportSearchScript,
            this.menuItemExportSearchScript});
            this.menuItemLoadTargetWebpage.Text = "&Load Target Webpage";
            // 
            // menuItemLoadFromUrl
            // 
            this.menuItemLoadFromUrl.Index = 0;
            this.menuItemLoadFromUrl.Text = "Load from URL ...";
            this.menuItemLoadFromUrl.Click += new System.EventHandler(this.menuItemLoadFromUrl_Click);
            // 
            // menuItemLoadFromHtml
            // 
            this.menuItemLoadFromHtml.Index = 1;
            this.menuItemLoadFromHtml.Text = "&Load from HTML file...";
            this.menuItemLoadFromHtml.Click += new System.EventHandler(this.mnuOpenFile_Click);
            // 
            // menuItemImportSearchScript
            // 
            this.menuItemImportSearchScript.Index = 2;
            this.menuItemImportSearchScript.Text = "Import Search Script...";
            this.menuItemImportSearchScript.Click += new System.EventHandler(this.menuItemImportSearchScript_Click);
            // 
            // menuItemExportSearchScript
            // 
            this.menuItemExportSearchScript.Index = 3;
            this.menuItemExportSearchScript.Text = "Export Search Script...";
            this.menuItemExportSearchScript.Click += new System.EventHandler(this.menuItemExportSearchScript_Click);
            // 
            // OpenHtmlFileDialog
            // 
            this.OpenHtmlFileDialog.Filter = "HTML Files|*.html;*.htm";
            // 
            // TreeNodeMenu
            // 
            this.TreeNodeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuViewHTML,
            this.mnuViewXHTML});
            // 
            // mnuViewHTML
            // 
            this.mnuViewHTML.Index = 0;
            this.mnuViewHTML.Text = "View HTML";
            // 
            // mnuViewXHTML
            // 
            this.mnuViewXHTML.Index = 1;
            this.mnuViewXHTML.Text = "View XHTML";
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.splitContainer2);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.Location = new System.Drawing.Point(0, 0);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(715, 472);
            this.pnlBottom.TabIndex = 2;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer2.Size = new System.Drawing.Size(715, 472);
            this.splitContainer2.SplitterDistance = 236;
            this.splitContainer2.TabIndex = 4;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tvwDOM);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.grdProperties);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxHTML);
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Size = new System.Drawing.Size(715, 236);
            this.splitContainer1.SplitterDistance = 215;
            this.splitContainer1.TabIndex = 3;
            // 
            // grdProperties
            // 
            this.grdProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdProperties.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.grdProperties.Location = new System.Drawing.Point(271, 34);
            this.grdProperties.Name = "grdProperties";
            this.grdProperties.Size = new System.Drawing.Size(225, 202);
            this.grdProperties.TabIndex = 2;
            this.grdProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.grdProperties_PropertyValueChanged);
            // 
            // textBoxHTML
            // 
            this.textBoxHTML.Dock = System.Windows.Forms.DockStyle.Left;
            this.textBoxHTML.Location = new System.Drawing.Point(0, 34);
            this.textBoxHTML.Multiline = true;
            this.textBoxHTML.Name = "textBoxHTML";
            this.textBoxHTML.ReadOnly = true;
            this.textBoxHTML.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxHTML.Size = new System.Drawing.Size(271, 202);
            this.textBoxHTML.TabIndex = 0;
            this.textBoxHTML.DoubleClick += new System.EventHandler(this.txtHTML_DoubleClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.buttonGo);
            this.panel2.Controls.Add(this.textBoxUrl);
            this.panel2.Controls.Add(this.labelUrl);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(496, 34);
            this.panel2.TabIndex = 3;
            // 
            // buttonGo
            // 
            this.buttonGo.Location = new System.Drawing.Point(387, 4);
            this.buttonGo.Name = "buttonGo";
            this.buttonGo.Size = new System.Drawing.Size(75, 23);
            this.buttonGo.TabIndex = 2;
            this.buttonGo.Text = "Go";
            this.buttonGo.UseVisualStyleBackColor = true;
            this.buttonGo.Click += new System.EventHandler(this.buttonGo_Click);
            // 
            // textBoxUrl
            // 
            this.textBoxUrl.Location = new System.Drawing.Point(29, 6);
            this.textBoxUrl.Name = "textBoxUrl";
            this.textBoxUrl.ReadOnly = true;
            this.textBoxUrl.Size = new System.Drawing.Size(352, 20);
            this.textBoxUrl.TabIndex = 1;
            // 
            // labelUrl
            // 
            this.labelUrl.AutoSize = true;
            this.labelUrl.Location = new System.Drawing.Point(3, 9);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(20, 13);
            this.labelUrl.TabIndex = 0;
            this.labelUrl.Text = "Url";
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.IsSplitterFixed = true;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.textBoxSearchPath);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.panel1);
            this.splitContainer3.Panel2.Controls.Add(this.textBoxRegex);
            this.splitContainer3.Size = new System.Drawing.Size(715, 232);
            this.splitContainer3.SplitterDistance = 215;
            this.splitContainer3.TabIndex = 0;
            // 
            // textBoxSearchPath
            // 
            this.textBoxSearchPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxSearchPath.Location = new System.Drawing.Point(0, 0);
            this.textBoxSearchPath.Multiline = true;
            this.textBoxSearchPath.Name = "textBoxSearchPath";
            this.textBoxSearchPath.ReadOnly = true;
            this.textBoxSearchPath.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxSearchPath.Size = new System.Drawing.Size(215, 232);
            this.textBoxSearchPath.TabIndex = 3;
            this.textBoxSearchPath.WordWrap = false;
            this.textBoxSearchPath.TextChanged += new System.EventHandler(this.textBoxSearchPath_TextChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonAutoSelect);
            this.panel1.Controls.Add(this.buttonTest);
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Controls.Add(this.buttonRedo);
            this.panel1.Controls.Add(this.buttonUndo);
            this.panel1.Controls.Add(this.buttonFinish);
            this.panel1.Controls.Add(this.buttonOther);
            this.panel1.Controls.Add(this.buttonWeblink);
            this.panel1.Controls.Add(this.buttonContent);
            this.panel1.Controls.Add(this.buttonTitle);
            this.panel1.Controls.Add(this.buttonTime);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(271, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(225, 232);
            this.panel1.TabIndex = 5;
            // 
            // buttonAutoSelect
            // 
            this.buttonAutoSelect.Location = new System.Drawing.Point(7, 15);
            this.buttonAutoSelect.Name = "buttonAutoSelect";
            this.buttonAutoSelect.Size = new System.Drawing.Size(156, 23);
            this.buttonAutoSelect.TabIndex = 10;
            this.buttonAutoSelect.Text = "Auto Select";
            this.buttonAutoSelect.UseVisualStyleBackColor = true;
            this.buttonAutoSelect.Click += new System.EventHandler(this.buttonAutoSelect_Click);
            // 
            // buttonTest
            // 
            this.buttonTest.Location = new System.Drawing.Point(7, 171);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(156, 23);
            this.buttonTest.TabIndex = 9;
            this.buttonTest.Text = "Test";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(88, 200);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonRedo
            // 
            this.buttonRedo.Enabled = false;
            this.buttonRedo.Location = new System.Drawing.Point(88, 136);
            this.buttonRedo.Name = "buttonRedo";
            this.buttonRedo.Size = new System.Drawing.Size(75, 23);
            this.buttonRedo.TabIndex = 7;
            this.buttonRedo.Text = "Redo";
            this.buttonRedo.UseVisualStyleBackColor = true;
            this.buttonRedo.Click += new System.EventHandler(this.buttonRedo_Click);
            // 
            // buttonUndo
            // 
            this.buttonUndo.Enabled = false;
            this.buttonUndo.Location = new System.Drawing.Point(7, 136);
            this.buttonUndo.Name = "buttonUndo";
            this.buttonUndo.Size = new System.Drawing.Size(75, 23);
            this.buttonUndo.TabIndex = 6;
            this.buttonUndo.Text = "Undo";
            this.buttonUndo.UseVisualStyleBackColor = true;
            this.buttonUndo.Click += new System.EventHandler(this.buttonUndo_Click);
            // 
            // buttonFinish
            // 
            this.buttonFinish.Location = new System.Drawing.Point(7, 200);
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.Size = new System.Drawing.Size(75, 23);
            this.buttonFinish.TabIndex = 5;
            this.buttonFinish.Text = "Finish";
            this.buttonFinish.UseVisualStyleBackColor = true;
            this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
            // 
            // buttonOther
            // 
            this.buttonOther.Location = new System.Drawing.Point(7, 102);
            this.buttonOther.Name = "buttonOther";
            this.buttonOther.Size = new System.Drawing.Size(156, 23);
            this.buttonOther.TabIndex = 4;
            this.buttonOther.Text = "Other";
            this.buttonOther.UseVisualStyleBackColor = true;
            this.buttonOther.Click += new System.EventHandler(this.buttonOther_Click);
            // 
            // buttonWeblink
            // 
            this.buttonWeblink.Location = new System.Drawing.Point(88, 73);
            this.buttonWeblink.Name = "buttonWeblink";
            this.buttonWeblink.Size = new System.Drawing.Size(75, 23);
            this.buttonWeblink.TabIndex = 3;
            this.buttonWeblink.Text = "Weblink";
            this.buttonWeblink.UseVisualStyleBackColor = true;
            this.buttonWeblink.Click += new System.EventHandler(this.buttonWeblink_Click);
            // 
            // buttonContent
            // 
            this.buttonContent.Location = new System.Drawing.Point(88, 44);
            this.buttonContent.Name = "buttonContent";
            this.buttonContent.Size = new System.Drawing.Size(75, 23);
            this.buttonContent.TabIndex = 2;
            this.buttonContent.Text = "Content";
            this.buttonContent.UseVisualStyleBackColor = true;
            this.buttonContent.Click += new System.EventHandler(this.buttonContent_Click);
            // 
            // buttonTitle
            // 
            this.buttonTitle.Location = new System.Drawing.Point(7, 73);
            this.buttonTitle.Name = "buttonTitle";
            this.buttonTitle.Size = new System.Drawing.Size(75, 23);
            this.buttonTitle.TabIndex = 1;
            this.buttonTitle.Text = "Title";
            this.buttonTitle.UseVisualStyleBackColor = true;
            this.buttonTitle.Click += new System.EventHandler(this.buttonTitle_Click);
            // 
            // buttonTime
            // 
            this.buttonTime.Location = new System.Drawing.Point(7, 44);
            this.buttonTime.Name = "buttonTime";
            this.buttonTime.Size = new System.Drawing.Size(75, 23);
            this.buttonTime.TabIndex = 0;
            this.buttonTime.Text = "Time";
            this.buttonTime.UseVisualStyleBackColor = true;
            this.buttonTime.Click += new System.EventHandler(this.buttonTime_Click);
            // 
            // textBoxRegex
            // 
            this.textBoxRegex.Dock = System.Windows.Forms.DockStyle.Left;
            this.textBoxRegex.Location = new System.Drawing.Point(0, 0);
            this.textBoxRegex.Multiline = true;
            this.textBoxRegex.Name = "textBoxRegex";
            this.textBoxRegex.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxRegex.Size = new System.Drawing.Size(271, 232);
            this.textBoxRegex.TabIndex = 3;
            this.textBoxRegex.TextChanged += new System.EventHandler(this.textBoxRegex_TextChanged);
            // 
            // SaveHtmlFileDialog
            // 
            this.SaveHtmlFileDialog.FileName = "doc1";
            this.SaveHtmlFileDialog.Filter = "HTML Files|*.html;*.htm|XHTML Files|*.xml";
            // 
            // SearchScriptGenerationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(715, 472);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.objSlider);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.MainMenu1;
            this.Name = "SearchScriptGenerationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Search Script Generation Level 1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Resize += new System.EventHandler(this.SearchScriptGenerationForm_Resize);
            this.Load += new System.EventHandler(this.SearchScriptGenerationForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.objSlider)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel1.PerformLayout();
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.Panel2.PerformLayout();
            this.splitContainer3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<SearchScript> SearchScriptSet {
            get {
                return searchScriptSet;
            }
        }

        /// <summary>
        /// Sets up the controls, an empty undo history and a script set with one level.
        /// currentLevel 1 matches the checked Level1 item and the designer's window title.
        /// </summary>
        public SearchScriptGenerationForm() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Panes take 4/11 of the width: 786 * 4 / 11 = 285 with integer division. Resize keeps
            // the same ratio.
            this.Width = 786;
            splitContainer1.SplitterDistance = this.Width * 4 / 11;
            splitContainer3.SplitterDistance = this.Width * 4 / 11;
            textBoxHTML.Width = this.Width * 4 / 11;
            textBoxRegex.Width = this.Width * 4 / 11;

            textboxRegexStateList = new LinkedList<TextBoxRegexState>();
            // Not attached to any list. AddFirstTextboxRegexState replaces it while the history is
            // empty.
            currentTextboxRegexState = new LinkedListNode<TextBoxRegexState>(new TextBoxRegexState("", 0, 0));

            html = "";
            searchScriptSet = new List<SearchScript>();
            // Level 1 starts empty with a null encoding, which SelectEncoding shows as Auto.
            searchScriptSet.Add(new SearchScript("", "", "", null));
            currentLevel = 1;
        }

        /// <summary>
        /// Used by the file load, the URL menu and Go once the raw text is in hand. Callers clear
        /// textBoxHTML themselves, because nothing is selected in the new tree.
        /// </summary>
        private void ProcessHTML(string html) {
            tvwDOM.Nodes.Clear();
            // The tree is rebuilt on every load, and its node Tags refer to the new document.
            mDocument = MIL.Html.HtmlDocument.Create(html, false);
            BuildTree(mDocument.Nodes, tvwDOM.Nodes);
        }

        private void BuildTree(HtmlNodeCollection nodes, TreeNodeCollection treeNodes) {
            // The redraw is suspended once around the whole recursion instead of once per node.
            tvwDOM.BeginUpdate();
            HiddenBuildTree(nodes, treeNodes);
            tvwDOM.EndUpdate();
        }

        /// <summary>
        /// Depth-first recursion that mirrors the HtmlNode tree. Each node gets a TreeNode under
        /// treeNodes, and elements recurse into their own children, so the depth of the recursion
        /// equals the nesting depth of the document.
        /// </summary>
        private void HiddenBuildTree(HtmlNodeCollection nodes, TreeNodeCollection treeNodes) {
            TreeNode node;
            foreach (HtmlNode n in nodes) {
                // Add a new TreeNode to the parent TreeNode (treeNodes)
                node = new TreeNode(n.ToString());
                // Tag holds the HtmlNode so selection and property-grid edits can reach it.
                node.Tag = n;
                treeNodes.Add(node);

                // check if we found an element, or plain text
                if (n is MIL.Html.HtmlElement) {
                    node.SelectedImageIndex = 0;
                    node.ImageIndex = 0;

                    // process this node with child nodes
                    HiddenBuildTree(((MIL.Html.HtmlElement)n).Nodes, node.Nodes);
                } else {
                    // Every text node is shown as "(text)" with image 1; elements use ToString and
                    // image 0.
                    node.Text = "(text)";

                    node.SelectedImageIndex = 1;
                    node.ImageIndex = 1;
                }
            }
        }

        /// <summary>
        /// Ends the whole process with exit code 0, not only this form.
        /// </summary>
        private void mnuExit_Click(object sender, System.EventArgs e) {
            Environment.Exit(0);
        }
        #region Load target webpage
        /// <summary>
        /// Loads the HTML file picked in the dialog into the current level. Nothing changes if the
        /// dialog is cancelled.
        /// </summary>
        private void mnuOpenFile_Click(object sender, System.EventArgs e) {
            if (OpenHtmlFileDialog.ShowDialog(this) == DialogResult.OK) {
                try {
                    // Url is recorded before the read, so a failed read still leaves this path in
                    // the script.
                    searchScriptSet[currentLevel - 1].Url = OpenHtmlFileDialog.FileName;
                    //record Url
                    textBoxUrl.Text = searchScriptSet[currentLevel - 1].Url;

                    // Auto (a null encoding) reads the file with the default encoding.
                    using (StreamReader sr = new StreamReader(OpenHtmlFileDialog.FileName, GetHTMLEncoding() ?? Encoding.Default)) {
                        html = sr.ReadToEnd();
                        sr.Close();
                    }
                    ProcessHTML(html);
                    textBoxHTML.Text = "";
                    // The path is set before the pattern, so if textBoxRegex_TextChanged fires it
                    // copies back this level's own path. A new page does not reset the saved path
                    // or pattern.
                    textBoxSearchPath.Text = searchScriptSet[currentLevel - 1].SearchPath;
                    textBoxRegex.Text = searchScriptSet[currentLevel - 1].RegexPattern;
                } catch (Exception ex) {
                    // Errors from reading and from parsing both end here, and the message box
                    // shows the full exception text.
                    MessageBox.Show("Fail to open this file.\r\n Details:\r\n" + ex.ToString());
                }
            }
        }


        #endregion

        /// <summary>
        /// Builds the path from the root to the node. Earlier siblings are joined with a tab, and
        /// each step into a child starts a new line. With html &gt; (head, body) and body &gt; div
        /// &gt; (h1, p), selecting p gives "html\r\nhead\tbody\r\ndiv\r\nh1\tp".
        /// </summary>
        private string GetDataNodeSearchPath(HtmlNode node) {
            string result = "";
            if (node is MIL.Html.HtmlElement) {
                MIL.Html.HtmlElement element = (MIL.Html.HtmlElement)node;
                if (element.Previous != null) {
                    // Recursing on the previous sibling first builds the row of earlier siblings,
                    // so only the first child of a parent adds a line break before its name.
                    result = GetDataNodeSearchPath(element.Previous) + '\t' + element.Name;
                } else if (element.Parent != null) {
                    // A first child takes its parent's full path and then starts a new line for
                    // its own level.
                    result = GetDataNodeSearchPath(element.Parent)+"\r\n" + element.Name;
                } else {
                    // An element with neither a previous sibling nor a parent starts the path with
                    // its own name.
                    result = element.Name;
                }
            } else {
                // Text nodes add no name of their own. They pass through to the sibling before
                // them; a first child starts its parent's next line with an empty name, so the
                // element after it is one step on. One with neither yields "".
                if (node.Previous != null) {
                    result = GetDataNodeSearchPath(node.Previous);
                } else if (node.Parent != null) {
                    result = GetDataNodeSearchPath(node.Parent) + "\r\n";
                } else {
                    result = "";
                }
            }
            return result;
        }

        /// <summary>
        /// Runs after a selection made by click, by keyboard or by tvwDOM_MouseDown setting
        /// SelectedNode. Every TreeNode built by HiddenBuildTree carries its HtmlNode in Tag, so
        /// the cast holds for those nodes.
        /// </summary>
        private void tvwDOM_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
            if (tvwDOM.SelectedNode == null) {
                return;
            }
            HtmlNode node = (HtmlNode)tvwDOM.SelectedNode.Tag;
            // The decoded HTML shown here is what txtHTML_DoubleClick later escapes into the
            // pattern.
            textBoxHTML.Text = MIL.Html.HtmlEncoder.DecodeValue(node.HTML);
            // Selecting a node overwrites the current level's SearchPath.
            searchScriptSet[currentLevel - 1].SearchPath = GetDataNodeSearchPath(node);
            grdProperties.SelectedObject = node;
            grdProperties.Text = node.GetType().ToString();
            // Setting this box fires textBoxSearchPath_TextChanged, which refreshes the mark style
            // of the current level's menu item.
            textBoxSearchPath.Text = searchScriptSet[currentLevel - 1].SearchPath;
        }

        private void tvwDOM_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            // Any mouse button selects the node under the cursor, so the context menu acts on the
            // clicked node. The menu is attached only for right clicks.
            TreeNode node = tvwDOM.GetNodeAt(new Point(e.X, e.Y));
            if (node == null) {
                return;
            }
            tvwDOM.SelectedNode = node;
            if (e.Button == MouseButtons.Right) {
                tvwDOM.ContextMenu = TreeNodeMenu;
            } else {
                tvwDOM.ContextMenu = null;
            }
        }

        /// <summary>
        /// Runs after an edit in the property grid. It leaves the tree alone when the grid is not
        /// showing an HtmlNode or when no tree node is selected.
        /// </summary>
        private void grdProperties_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e) {
            HtmlNode node = grdProperties.SelectedObject as HtmlNode;
            if (node == null) {
                return;
            }
            if (tvwDOM.SelectedNode == null) {
                return;
            }
            // Children are rebuilt from the edited element because a property edit can change
            // them.
            tvwDOM.SelectedNode.Nodes.Clear();

            if (node is MIL.Html.HtmlElement) {
                tvwDOM.SelectedNode.Text = node.ToString();
                // BuildTree wraps the rebuild in BeginUpdate and EndUpdate on the whole tree, and
                // the new child nodes carry their HtmlNodes in Tag just as on a full load.
                BuildTree(((MIL.Html.HtmlElement)node).Nodes, tvwDOM.SelectedNode.Nodes);
            } else {
                // Text nodes keep the same "(text)" label that HiddenBuildTree gives them.
                tvwDOM.SelectedNode.Text = "(text)";
            }
        }

        #region Saving
        /// <summary>
        /// Writes the parsed document's HTML or XHTML property, not the raw html field. It returns
        /// at once if no page has been loaded.
        /// </summary>
        private void mnuFileSaveAs_Click(object sender, System.EventArgs e) {
            if (mDocument == null) {
                return;
            }
            if (SaveHtmlFileDialog.ShowDialog() == DialogResult.OK) {
                try {
                    System.IO.StreamWriter sw = System.IO.File.CreateText(SaveHtmlFileDialog.FileName);
                    if (SaveHtmlFileDialog.FilterIndex == 0) {
                        sw.Write(mDocument.HTML);
                    } else {
                        sw.Write(mDocument.XHTML);
                    }
                    sw.Close();
                } catch (Exception) {
                    // Any error while creating or writing the file shows one fixed message with no
                    // details.
                    MessageBox.Show("Sorry, I couldn't save that file for some reason.. try another one!");
                }
            }
        }
        #endregion

        #region Encoding

        /// <summary>
        /// Encoding chosen for the current level. Null stands for the Auto menu item.
        /// </summary>
        private Encoding GetHTMLEncoding() {
            return searchScriptSet[currentLevel - 1].HttpEncoding;
        }
        /// <summary>
        /// Asks for an address in URLInputForm and stores it in the level's script before fetching,
        /// so the Go button can fetch it again later.
        /// </summary>
        private void menuItemLoadFromUrl_Click(object sender, EventArgs e) {
            URLInputForm urlInputForm = new URLInputForm();
            if (urlInputForm.ShowDialog() == DialogResult.OK) {
                searchScriptSet[currentLevel - 1].Url = urlInputForm.Url;
                //record Url
                textBoxUrl.Text =  urlInputForm.Url;

                // Fetches with the current level's encoding. The path and pattern shown are the
                // level's saved ones and are not derived from the new page.
                html = WebCrawlor.GetHTMLWebpageFromURL(searchScriptSet[currentLevel - 1].Url, 3, 20000, GetHTMLEncoding());
                ProcessHTML(html);
                textBoxHTML.Text = "";
                textBoxSearchPath.Text = searchScriptSet[currentLevel - 1].SearchPath;
                textBoxRegex.Text = searchScriptSet[currentLevel - 1].RegexPattern;
            }
        }

        /// <summary>
        /// Keeps the panes at 4/11 of the current width. For a form 1100 pixels wide that is 400.
        /// </summary>
        private void SearchScriptGenerationForm_Resize(object sender, EventArgs e) {

            splitContainer1.SplitterDistance = this.Width * 4 / 11;
            splitContainer3.SplitterDistance = this.Width * 4 / 11;
            textBoxHTML.Width = this.Width * 4 / 11;
            textBoxRegex.Width = this.Width * 4 / 11;
        }

        /// <summary>
        /// Clears every check mark, then sets the one matching encoding; an imported script holds
        /// a copy of the encoding, so they are compared by value. Storing the encoding in the
        /// level's script lets a later level switch restore it.
        /// </summary>
        private void SelectEncoding(Encoding encoding) {
            //Set all checked to false
            menuItemAuto.Checked = false;
            menuItemUnicode.Checked = false;
            menuItemASCII.Checked = false;
            menuItemUTF7.Checked = false;
            menuItemUTF8.Checked = false;
            menuItemUnicodeBigEndian.Checked = false;
            menuItemGB2312.Checked = false;
            menuItemBig5.Checked = false;
            //Select the encoding that the user want
            if (encoding == null) {
                menuItemAuto.Checked = true;
            }
            // Equals is called on each fixed encoding with the argument. A null argument matches
            // none of them, so only Auto ends up checked.
            if (Encoding.ASCII.Equals(encoding)) {
                menuItemASCII.Checked = true;
            }
            if (Encoding.Unicode.Equals(encoding)) {
                menuItemUnicode.Checked = true;
            }
            if (Encoding.UTF7.Equals(encoding)) {
                menuItemUTF7.Checked = true;
            }
            if (Encoding.UTF8.Equals(encoding)) {
                menuItemUTF8.Checked = true;
            }
            if (Encoding.BigEndianUnicode.Equals(encoding)) {
                menuItemUnicodeBigEndian.Checked = true;
            }
            // GB2312 and Big5 are looked up by name on every call, even when the argument is null
            // or a different encoding.
            if (Encoding.GetEncoding("GB2312").Equals(encoding)) {
                menuItemGB2312.Checked = true;
            }
            if (Encoding.GetEncoding("BIG5").Equals(encoding)) {
                menuItemBig5.Checked = true;
            }
            searchScriptSet[currentLevel - 1].HttpEncoding = encoding;
        }

        private void menuItemAuto_Click(object sender, EventArgs e) {
            SelectEncoding(null);
        }

        private void menuItemASCII_Click(object sender, EventArgs e) {
            SelectEncoding(Encoding.ASCII);
        }

        private void menuItemUnicode_Click(object sender, EventArgs e) {
            SelectEncoding(Encoding.Unicode);
        }

        private void menuItemUTF7_Click(object sender, EventArgs e) {
            SelectEncoding(Encoding.UTF7);
        }

        private void menuItemUTF8_Click(object sender, EventArgs e) {
            SelectEncoding(Encoding.UTF8);
        }

        private void menuItemUnicodeBigEndian_Click(object sender, EventArgs e) {
            SelectEncoding(Encoding.BigEndianUnicode);
        }

        /// <summary>
        /// The encoding names passed here are the same ones SelectEncoding compares against, so the
        /// matching item is the one checked.
        /// </summary>
        private void menuItemGB2312_Click(object sender, EventArgs e) {
            SelectEncoding(Encoding.GetEncoding("GB2312"));
        }

        private void menuItemBig5_Click(object sender, EventArgs e) {
            SelectEncoding(Encoding.GetEncoding("BIG5"));
        }
        #endregion

        #region Button

        /// <summary>
        /// Each click moves the selection to the next literal run in the pattern, either a quoted
        /// value or text between tags, which a group button can then replace.
        /// </summary>
        private void buttonAutoSelect_Click(object sender, EventArgs e) {
            Regex SearchedRegex;
            // Matches either a double-quoted run or a run from '>' to an escaped "\<", which is
            // how ReplaceRegexEscapes writes '<'. The search starts at the end of the current
            // selection.
            SearchedRegex = new Regex(@"(""(.)*?"")|(>(.)*?\\\<)");
            // IsMatch with a start offset looks only at the text after the current selection. If
            // there is no further run, the selection stays as it was and only the focus changes.
            if (SearchedRegex.IsMatch(textBoxRegex.Text, textBoxRegex.SelectionStart + textBoxRegex.SelectionLength)) {
                // Widens the selection by one character, when there is one that does not start at 0
                // and there is room, so the following search begins past the delimiter that ends it.
                if ((textBoxRegex.SelectionStart != 0) && (textBoxRegex.SelectionLength != 0) && (textBoxRegex.SelectionStart + textBoxRegex.SelectionLength + 1 <= textBoxRegex.Text.Length - 1)) {
                    textBoxRegex.SelectionLength = textBoxRegex.SelectionLength + 1;
                }
                Match referMatch = SearchedRegex.Match(textBoxRegex.Text, textBoxRegex.SelectionStart + textBoxRegex.SelectionLength);
                // Selects only the inside of the delimiters. A quoted match drops its two quotes.
                // A '>' match drops '>' and the two-character "\<": for ">abc\<" (length 6) it
                // selects 3 characters, "abc".
                if (referMatch.ToString().EndsWith(@"\<")) {
                    textBoxRegex.Select(referMatch.Index + 1, referMatch.Length - 3);
                } else {
                    textBoxRegex.Select(referMatch.Index + 1, referMatch.Length - 2);
                }

            }
            textBoxRegex.Focus();
        }

        /// <summary>
        /// Stores the pre-edit text as the head of the history only once, so undoing back to the
        /// start returns to the text as it was before the first insert.
        /// </summary>
        private void AddFirstTextboxRegexState() {
            if (textboxRegexStateList.Count == 0) {
                currentTextboxRegexState = new LinkedListNode<TextBoxRegexState>(new TextBoxRegexState(textBoxRegex.Text, textBoxRegex.SelectionStart, textBoxRegex.SelectionLength));
                textboxRegexStateList.AddFirst(currentTextboxRegexState);
            }
        }

        /// <summary>
        /// Inserts the new state after the current one and drops every later state, so an edit made
        /// after an undo discards the redo branch.
        /// </summary>
        private void AddTextboxRegexState() {
            // The new state records the text and the selection as they are after the insert.
            LinkedListNode<TextBoxRegexState> newTextboxRegexState = new LinkedListNode<TextBoxRegexState>(new TextBoxRegexState(textBoxRegex.Text, textBoxRegex.SelectionStart, textBoxRegex.SelectionLength));
            // AddAfter needs currentTextboxRegexState to belong to this list. Each insert handler
            // calls AddFirstTextboxRegexState first, which makes sure of that.
            textboxRegexStateList.AddAfter(currentTextboxRegexState, newTextboxRegexState);
            currentTextboxRegexState = newTextboxRegexState;
            // empty list after new node
            while (currentTextboxRegexState != textboxRegexStateList.Last) {
                textboxRegexStateList.RemoveLast();
            }
        }

        private void buttonTime_Click(object sender, EventArgs e) {
            AddFirstTextboxRegexState();
            int selectionStart = textBoxRegex.SelectionStart;
            // Replaces the selection with a lazy named group, then reselects it from the saved
            // start because assigning SelectedText leaves the caret after the insert. The state is
            // recorded after the edit.
            string textBoxText = @"(?<Time>(.)*?)";
            // Assigning SelectedText also fires textBoxRegex_TextChanged, so the level's pattern
            // is updated before the new state is recorded.
            textBoxRegex.SelectedText = textBoxText;
            // For "(?<Time>(.)*?)" the length is 14, so the Select call that follows covers
            // exactly the inserted group.
            int selectionLength = textBoxText.Length;
            textBoxRegex.Select(selectionStart, selectionLength);
            textBoxRegex.Focus();
            AddTextboxRegexState();
            ReconfigUndoAndRedoButtons();
        }

        /// <summary>
        /// Same steps as buttonTime_Click, with a group named Content.
        /// </summary>
        private void buttonContent_Click(object sender, EventArgs e) {
            AddFirstTextboxRegexState();
            int selectionStart = textBoxRegex.SelectionStart;
            string textBoxText = @"(?<Content>(.)*?)";
            textBoxRegex.SelectedText = textBoxText;
            int selectionLength = textBoxText.Length;
            textBoxRegex.Select(selectionStart, selectionLength);
            textBoxRegex.Focus();
            AddTextboxRegexState();
            ReconfigUndoAndRedoButtons();
        }

        /// <summary>
        /// Same steps as buttonTime_Click, with a group named Title.
        /// </summary>
        private void buttonTitle_Click(object sender, EventArgs e) {
            AddFirstTextboxRegexState();
            int selectionStart = textBoxRegex.SelectionStart;
            string textBoxText = @"(?<Title>(.)*?)";
            textBoxRegex.SelectedText = textBoxText;
            int selectionLength = textBoxText.Length;
            textBoxRegex.Select(selectionStart, selectionLength);
            textBoxRegex.Focus();
            AddTextboxRegexState();
            ReconfigUndoAndRedoButtons();
        }

        /// <summary>
        /// Same steps as buttonTime_Click, with a group named WebLink (capital L).
        /// </summary>
        private void buttonWeblink_Click(object sender, EventArgs e) {
            AddFirstTextboxRegexState();
            int selectionStart = textBoxRegex.SelectionStart;
            string textBoxText = @"(?<WebLink>(.)*?)";
            textBoxRegex.SelectedText = textBoxText;
            int selectionLength = textBoxText.Length;
            textBoxRegex.Select(selectionStart, selectionLength);
            textBoxRegex.Focus();
            AddTextboxRegexState();
            ReconfigUndoAndRedoButtons();
        }

        private void buttonOther_Click(object sender, EventArgs e) {
            AddFirstTextboxRegexState();
            int selectionStart = textBoxRegex.SelectionStart;
            // Unnamed group, so what it captures carries no field name.
            string textBoxText = @"((.)*?)";
            textBoxRegex.SelectedText = textBoxText;
            int selectionLength = textBoxText.Length;
            textBoxRegex.Select(selectionStart, selectionLength);
            textBoxRegex.Focus();
            AddTextboxRegexState();
            ReconfigUndoAndRedoButtons();
        }

        /// <summary>
        /// Undo and redo availability follow the current node's neighbours in the history.
        /// </summary>
        private void ReconfigUndoAndRedoButtons() {
            if (currentTextboxRegexState.Previous != null) {
                buttonUndo.Enabled = true;
            } else {
                buttonUndo.Enabled = false;
            }
            if (currentTextboxRegexState.Next != null) {
                buttonRedo.Enabled = true;
            } else {
                buttonRedo.Enabled = false;
            }
        }

        /// <summary>
        /// At the head of the history Previous is null, so the head state is applied again
        /// unchanged.
        /// </summary>
        private void buttonUndo_Click(object sender, EventArgs e) {
            if (currentTextboxRegexState.Previous != null) {
                currentTextboxRegexState = currentTextboxRegexState.Previous;
            }
            // Assigning Text fires textBoxRegex_TextChanged, which stores the restored pattern in
            // the current level's script.
            textBoxRegex.Text = currentTextboxRegexState.Value.Text;
            int selectionStart = currentTextboxRegexState.Value.SelectedStart;
            int selectionLength = currentTextboxRegexState.Value.SelectedLength;
            // Restores the selection recorded with that state, which after a group insert covers
            // the inserted group.
            textBoxRegex.Select(selectionStart, selectionLength);
            textBoxRegex.Focus();
            ReconfigUndoAndRedoButtons();
        }

        private void buttonRedo_Click(object sender, EventArgs e) {
            if (currentTextboxRegexState.Next != null) {
                buttonUndo.Enabled = true;
                currentTextboxRegexState = currentTextboxRegexState.Next;
            } else {
                buttonRedo.Enabled = false;
            }
            // Applies the state reached. Setting Text replaces the box contents and fires its
            // TextChanged handler, which stores the pattern into the level.
            textBoxRegex.Text = currentTextboxRegexState.Value.Text;
            int selectionStart = currentTextboxRegexState.Value.SelectedStart;
            int selectionLength = currentTextboxRegexState.Value.SelectedLength;
            textBoxRegex.Select(selectionStart, selectionLength);
            textBoxRegex.Focus();
            ReconfigUndoAndRedoButtons();
        }
        #endregion

        #region Test
        /// <summary>
        /// Each record becomes a block of four labelled, tab-separated lines, followed by two blank
        /// lines.
        /// </summary>
        private string GetOutputString_List_Structure(List<SearchResultRecord> records, bool signifyResult) {
            string result = "";
            // Flattens the result tree before the optional SignifySearchScriptResults pass.
            List<SearchResultRecord> flattenedList = SearchScriptBasedCrawler.SearchResultTreeToList(records);
            if (signifyResult) {
                flattenedList = SearchScriptBasedCrawler.SignifySearchScriptResults(flattenedList);
            }
            for (int i = 0; i < flattenedList.Count; i++) {
                result = result + "Time:\t" + flattenedList[i].Time + "\r\n" +
                    "Title:\t" + flattenedList[i].Title + "\r\n" +
                    "Content:\t" + flattenedList[i].Content + "\r\n" +
                    "Weblink:\t" + flattenedList[i].Weblink + "\r\n\r\n\r\n";
            }
            return result;
        }

        /// <param name="level">level=0 based</param>
        private string GetOutputString_Tree_Structure(List<SearchResultRecord> records, int level) {
            // Children are written after their parent with two more tabs per level, so a record at
            // level 2 has four leading tabs. The blank-line separator is not padded.
            string result = "";
            if (records == null || records.Count == 0) {
                return "";
            }
            foreach (SearchResultRecord rd in records) {
                string padding = "";
                for (int i = 0; i < level; i++) {
                    padding += "\t\t";
                }
                result = result + padding + "Time:\t" + rd.Time + "\r\n" +
                    padding + "Title:\t" + rd.Title + "\r\n" +
                    padding + "Content:\t" + rd.Content + "\r\n" +
                    padding + "WebLink:\t" + rd.Weblink + "\r\n" +
                    "\r\n\r\n\r\n";
                if (rd.Nodes != null) {
                    result += GetOutputString_Tree_Structure(rd.Nodes, level + 1);
                }
            }
            return result;
        }

        private void buttonTest_Click(object sender, EventArgs e) {
            // Always crawls from level 1's Url through the whole script set, whichever level is
            // shown.
            List<SearchResultRecord> records = SearchScriptBasedCrawler.SearchRecords(searchScriptSet[0].Url, SearchScriptSet, 1, searchScriptSet.Count);

            TestFormOptions testFormOptions = new TestFormOptions();
            string output = "";

            // If the options dialog is not confirmed, output stays "" and TestForm still opens.
            if (testFormOptions.ShowDialog() == DialogResult.OK) {
                // The three checks are tested one after another, so the last one that is checked
                // decides the output.
                if (testFormOptions.radioButtonTreeStructure.Checked) {
                    output = GetOutputString_Tree_Structure(records, 0);
                }
                if (testFormOptions.radioButtonListStructureAll.Checked) {
                    output = GetOutputString_List_Structure(records, false);
                }
                if (testFormOptions.radioButtonListStructureSignified.Checked) {
                    output = GetOutputString_List_Structure(records, true);
                }
            }
            // ShowDialog blocks until TestForm closes, so Focus runs only after that.
            TestForm form = new TestForm(output);
            form.ShowDialog();
            form.Focus();
        }
        #endregion

        /// <summary>
        /// Prefixes each listed metacharacter with a backslash. Backslash comes first in the list
        /// so that only backslashes already in the text get doubled; placed later, it would also
        /// double the escapes added for earlier characters. For example, "&lt;a.b&gt;" becomes
        /// "\&lt;a\.b\&gt;".
        /// </summary>
        private string ReplaceRegexEscapes(string input) {
            string escapes = @"\^[.${*(+)|?<>";
            // For "a|b" the loop reaches '|' and gives "a\|b". Characters not in the list, such as
            // ']' or '}', are left as they are.
            foreach (char e in escapes) {
                input = input.Replace(e.ToString(), @"\" + e.ToString());
            }
            return input;
        }

        private void txtHTML_DoubleClick(object sender, EventArgs e) {
            // Replaces the whole pattern with the escaped HTML of the selected node. This is not
            // recorded in the undo history.
            textBoxRegex.Text = ReplaceRegexEscapes(textBoxHTML.Text);
        }

        /// <summary>
        /// Setting DialogResult closes a form shown with ShowDialog. The script set can still be
        /// read through SearchScriptSet.
        /// </summary>
        private void buttonFinish_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Only the result differs from Finish. searchScriptSet still holds every edit, because
        /// edits are written through as they happen.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// A level outside 1 to 6 leaves every item unchecked but still becomes currentLevel.
        /// </summary>
        private void SelectSearchLevel(int level) {
            menuItemLevel1.Checked = false;
            menuItemLevel2.Checked = false;
            menuItemLevel3.Checked = false;
            menuItemLevel4.Checked = false;
            menuItemLevel5.Checked = false;
            menuItemLevel6.Checked = false;
            switch (level) {
                case 1: {
                    menuItemLevel1.Checked = true;
                    break;
                }
                case 2: {
                    menuItemLevel2.Checked = true;
                    break;
                }
                case 3: {
                    menuItemLevel3.Checked = true;
                    break;
                }
                case 4: {
                    menuItemLevel4.Checked = true;
                    break;
                }
                case 5: {
                    menuItemLevel5.Checked = true;
                    break;
                }
                case 6: {
                    menuItemLevel6.Checked = true;
                    break;
                }
            }
            // The title shows the level, in the same form as the designer's starting "Level 1"
            // text.
            Text = "Search Script Generation Level " + level;
            currentLevel = level;
            // The undo history belongs to the level that was on screen, so it starts again empty.
            textboxRegexStateList.Clear();
            currentTextboxRegexState = new LinkedListNode<TextBoxRegexState>(new TextBoxRegexState("", 0, 0));
            ReconfigUndoAndRedoButtons();
            //if current level is more than the record level, add search script without information to original
            while (searchScriptSet.Count < currentLevel) {
                searchScriptSet.Add(new SearchScript("", "", "", null));
            }

            // Order matters here. currentLevel is already updated and SearchPath is set before the
            // pattern, so the TextChanged handlers write into the new level, and
            // textBoxRegex_TextChanged copies back the new level's path rather than the old one.
            textBoxSearchPath.Text = searchScriptSet[currentLevel - 1].SearchPath;
            textBoxRegex.Text = searchScriptSet[currentLevel - 1].RegexPattern;
            textBoxUrl.Text = searchScriptSet[currentLevel - 1].Url;
            // SelectEncoding also writes the encoding back into the level's script, which here is
            // the value just read.
            SelectEncoding(searchScriptSet[currentLevel - 1].HttpEncoding);
        }

        private void menuItemLevel1_Click(object sender, EventArgs e) {
            SelectSearchLevel(1);
        }

        private void menuItemLevel2_Click(object sender, EventArgs e) {
            SelectSearchLevel(2);
        }

        private void menuItemLevel3_Click(object sender, EventArgs e) {
            SelectSearchLevel(3);
        }

        private void menuItemLevel4_Click(object sender, EventArgs e) {
            SelectSearchLevel(4);
        }

        private void menuItemLevel5_Click(object sender, EventArgs e) {
            SelectSearchLevel(5);
        }

        private void menuItemLevel6_Click(object sender, EventArgs e) {
            SelectSearchLevel(6);
        }

        /// <summary>
        /// Load handler connected by the designer. It does nothing.
        /// </summary>
        private void SearchScriptGenerationForm_Load(object sender, EventArgs e) {
        }

        private void textBoxRegex_TextChanged(object sender, EventArgs e) {
            // SearchPath is copied along with the pattern because its box is read-only and is only
            // filled from tree selection or level changes.
            searchScriptSet[currentLevel - 1].RegexPattern = textBoxRegex.Text;
            searchScriptSet[currentLevel - 1].SearchPath = textBoxSearchPath.Text;

            // A level whose pattern and HTML are both non-empty shows a check mark; otherwise it
            // shows a radio dot.
            if (textBoxRegex.Text.Trim().Length > 0 && textBoxHTML.Text.Trim().Length > 0) {
                TickLevelCheckBox(currentLevel, false);
            } else {
                TickLevelCheckBox(currentLevel, true);
            }

        }

        /// <summary>
        /// Writes the filled levels as an ArrayList through Serializer. Cancelling the dialog
        /// writes nothing, but the working directory is still reset.
        /// </summary>
        private void menuItemExportSearchScript_Click(object sender, EventArgs e) {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "ASIM Script (*.asim)|*.asim";
            // The default name ends with the day-month-two-digit-year date.
            sfd.FileName = "+Untitled " + DateTime.Now.ToString("dd-MM-yy");
            sfd.OverwritePrompt = true;
            // The dialog opens in the Desktop folder under the user profile.
            sfd.InitialDirectory = Environment.ExpandEnvironmentVariables("%userprofile%") + "\\Desktop";
            if (sfd.ShowDialog() == DialogResult.OK) {
                ArrayList al = new ArrayList();
                for (int i = 0; i < searchScriptSet.Count; i++) {
                    // Only levels with both a search path and a pattern are written. Empty levels
                    // in between are dropped, so later levels move down a place when the file is
                    // imported.
                    if (searchScriptSet[i].SearchPath.Length > 0 && searchScriptSet[i].RegexPattern.Length > 0) {
                        al.Add(searchScriptSet[i]);
                    }
                }
                Serializer.SerializeObject(al, sfd.FileName, false);
            }
            // File dialogs may change the process working directory, so it is reset to the startup
            // path.
            Environment.CurrentDirectory = Application.StartupPath;
        }

        private void menuItemImportSearchScript_Click(object sender, EventArgs e) {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "ASIM Script (*.asim)|*.asim";
            ofd.InitialDirectory = Environment.ExpandEnvironmentVariables("%userprofile%") + "\\Desktop";

            if (ofd.ShowDialog() == DialogResult.OK) {
                // Import replaces every level with the file's list. Selecting level 1 afterwards
                // refreshes the boxes, the URL and the encoding menu (from level 1's script), and
                // gives a file with no levels an empty level 1.
                ArrayList al = Serializer.DeSerializeObject(ofd.FileName, false) as ArrayList;
                searchScriptSet.Clear();
                for (int i = 0; i < al.Count; i++) {
                    // Keeps the order of the file, so item i becomes level i + 1.
                    searchScriptSet.Add(al[i] as SearchScript);
                }
                SelectSearchLevel(1);
            }

            Environment.CurrentDirectory = Application.StartupPath;
        }

        private void buttonGo_Click(object sender, EventArgs e) {
            // Reloads the Url stored for this level. textBoxUrl is read-only, so the address comes
            // from the load menu or an import.
            html = WebCrawlor.GetHTMLWebpageFromURL(searchScriptSet[currentLevel - 1].Url, 3, 20000, GetHTMLEncoding());
            ProcessHTML(html);
            // Nothing is selected in the rebuilt tree, so the HTML view is cleared.
            textBoxHTML.Text = "";
        }

        /// <summary>
        /// Changes only the mark style of the level item, not whether it is checked.
        /// </summary>
        private void TickLevelCheckBox(int level, bool setToRadioStyle) {
            // A level outside 1 to 6 changes nothing.
            switch (level) {
                case 1: {
                    menuItemLevel1.RadioCheck = setToRadioStyle;
                    break;
                }
                case 2: {
                    menuItemLevel2.RadioCheck = setToRadioStyle;
                    break;
                }
                case 3: {
                    menuItemLevel3.RadioCheck = setToRadioStyle;
                    break;
                }
                case 4: {
                    menuItemLevel4.RadioCheck = setToRadioStyle;
                    break;
                }
                case 5: {
                    menuItemLevel5.RadioCheck = setToRadioStyle;
                    break;
                }
                case 6: {
                    menuItemLevel6.RadioCheck = setToRadioStyle;
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same test as textBoxRegex_TextChanged, so the mark style follows whichever box
        /// changed last. Unlike that handler, it writes nothing to the script.
        /// </summary>
        private void textBoxSearchPath_TextChanged(object sender, EventArgs e) {
            if (textBoxRegex.Text.Trim().Length > 0 && textBoxHTML.Text.Trim().Length > 0) {
                TickLevelCheckBox(currentLevel, false);
            } else {
                TickLevelCheckBox(currentLevel, true);
            }
        }
    }
}

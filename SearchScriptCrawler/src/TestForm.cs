/*
 * A resizable window whose only control is a read-only, non-wrapping text box that fills it, with
 * both scroll bars, and shows the string given to the constructor.
 */
using System;
using System.Windows.Forms;

namespace SearchScriptCrawler
{
    /// <summary>
    /// Shows the records that a test crawl found.
    /// </summary>
    public class TestForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox textBoxResult;

        public TestForm(string result)
        {
            InitializeComponent();
            textBoxResult.Text = result;
        }

        private void InitializeComponent()
        {
            this.textBoxResult = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxResult
            // 
            this.textBoxResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxResult.Multiline = true;
            this.textBoxResult.Name = "textBoxResult";
            this.textBoxResult.ReadOnly = true;
            this.textBoxResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxResult.TabIndex = 0;
            this.textBoxResult.WordWrap = false;
            // 
            // TestForm
            // 
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.textBoxResult);
            this.Name = "TestForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Test Result";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

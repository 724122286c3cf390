/*
 * A fixed dialog with three radio buttons for the result layout, tree checked at first. The
 * buttons are internal so the caller can read the choice after OK closes the dialog with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace SearchScriptCrawler
{
    /// <summary>
    /// Asks how the test results are laid out.
    /// </summary>
    public class TestFormOptions : System.Windows.Forms.Form
    {
        internal System.Windows.Forms.RadioButton radioButtonTreeStructure;
        internal System.Windows.Forms.RadioButton radioButtonListStructureAll;
        internal System.Windows.Forms.RadioButton radioButtonListStructureSignified;
        private System.Windows.Forms.Button buttonOK;

        public TestFormOptions()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.radioButtonTreeStructure = new System.Windows.Forms.RadioButton();
            this.radioButtonListStructureAll = new System.Windows.Forms.RadioButton();
            this.radioButtonListStructureSignified = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radioButtonTreeStructure
            // 
            this.radioButtonTreeStructure.AutoSize = true;
            this.radioButtonTreeStructure.Checked = true;
            this.radioButtonTreeStructure.Location = new System.Drawing.Point(12, 12);
            this.radioButtonTreeStructure.Name = "radioButtonTreeStructure";
            this.radioButtonTreeStructure.TabIndex = 0;
            this.radioButtonTreeStructure.TabStop = true;
            this.radioButtonTreeStructure.Text = "Tree structure";
            // 
            // radioButtonListStructureAll
            // 
            this.radioButtonListStructureAll.AutoSize = true;
            this.radioButtonListStructureAll.Location = new System.Drawing.Point(12, 35);
            this.radioButtonListStructureAll.Name = "radioButtonListStructureAll";
            this.radioButtonListStructureAll.TabIndex = 1;
            this.radioButtonListStructureAll.Text = "List structure, all levels";
            // 
            // radioButtonListStructureSignified
            // 
            this.radioButtonListStructureSignified.AutoSize = true;
            this.radioButtonListStructureSignified.Location = new System.Drawing.Point(12, 58);
            this.radioButtonListStructureSignified.Name = "radioButtonListStructureSignified";
            this.radioButtonListStructureSignified.TabIndex = 2;
            this.radioButtonListStructureSignified.Text = "List structure, signified";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(157, 88);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // TestFormOptions
            // 
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(244, 123);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.radioButtonListStructureSignified);
            this.Controls.Add(this.radioButtonListStructureAll);
            this.Controls.Add(this.radioButtonTreeStructure);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestFormOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Test Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

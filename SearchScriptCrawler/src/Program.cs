/*
 * Shows the script generation form modally; the program ends when that dialog closes.
 */
using System;
using System.Windows.Forms;

namespace SearchScriptCrawler
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            new SearchScriptGenerationForm().ShowDialog();
        }
    }
}

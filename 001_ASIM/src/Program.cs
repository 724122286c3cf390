using System;
using System.Windows.Forms;

namespace ASIM
{
    static class Program
    {
        /// <summary>
        /// The assembly's version, shown in the title, the tray text and the pages.
        /// </summary>
        public static string Version
        {
            get { return typeof(Program).Assembly.GetName().Version.ToString(); }
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ASIMForm());
        }
    }
}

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

        /// <summary>
        /// LocalDataBase.dat is kept beside ASIM.exe: the forms set the working folder back to
        /// the startup path after each file dialog, so it starts there too.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Environment.CurrentDirectory = Application.StartupPath;
            Application.EnableVisualStyles();
            Application.Run(new ASIMForm());
        }
    }
}

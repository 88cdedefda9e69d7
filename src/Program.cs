using System;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();
            // Moves files from their old locations before Form1 is constructed, so the form loads
            // settings from the new paths.
            AppPaths.MigrateLegacyFiles();           // before Form1
            Application.Run(new Form1());
        }
    }
}

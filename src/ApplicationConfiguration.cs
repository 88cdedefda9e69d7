namespace VisualSegueEditorv2
{
    /// <summary>
    /// The start-up settings that .NET 6 and later generate for a Windows Forms program, written
    /// out for .NET Framework.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}

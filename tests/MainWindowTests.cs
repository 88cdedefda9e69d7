/*
 * Checks that the main window builds its file grid columns, its File, View and Tools menus and its
 * unregistered title, and that loading writes the default settings. Parallel runs are turned off
 * for the whole assembly because every test reads and writes the same Settings.ini and inspects
 * the application's open forms.
 */
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VisualSegueEditorv2.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowOpensWithGridColumnsAndMenus()
        {
            AppPaths.MigrateLegacyFiles();
            using (var form = new Form1())
            {
                form.Show();
                // Pumps pending window messages once so that queued work finishes before the
                // controls are inspected.
                Application.DoEvents();

                var grid = form.dataGridView_MAIN_Filelist;
                foreach (string column in new[] { "ColumnSelect", "_main_Title", "_main_Cue", "_main_Overlap", "_main_Intro",
                    "_main_HookStart", "_main_HookLength", "_main_Outro", "_main_Segue", "_main_Full_Path" })
                {
                    Assert.NotNull(grid.Columns[column]);
                }

                // Single fails the test if the form has no MenuStrip or more than one.
                MenuStrip menu = form.Controls.OfType<MenuStrip>().Single();
                // The cast throws if any top-level item is not a ToolStripMenuItem.
                var top = menu.Items.Cast<ToolStripMenuItem>().ToList();
                Assert.Contains(top, item => item.Text.Contains("File") && item.DropDownItems.Count > 0);
                Assert.Contains(top, item => item.Text.Contains("View") && item.DropDownItems.Count >= 4);
                Assert.Contains(top, item => item.Text.Contains("Tools") && item.DropDownItems.Count >= 3);
                Assert.Contains("UNREGISTERED", form.Text);
                // Form1_Load ran to its end: the default settings are written.
                Assert.Equal("internal", new IniFile("Settings.ini").Read("TagMethod", "Main"));
            }
        }
    }
}

/*
 * Each test gets a new template dialog. Reflection points its private _connectionString at a
 * database file in the test's own temp folder, and the dialog is then driven by calling its
 * private handlers and setting its controls. Results are read back in three ways: through the
 * form's ReadTemplates, through the text of its template combo box, or through a second dialog
 * opened on the same file, which shows what survives a restart. Every dialog made is kept in forms
 * so Dispose can dispose them all before the folder is deleted.
 */
using System.Reflection;

namespace VisualSegueEditorv2.Tests
{
    // Drives the DayPart Templates dialog through its own handlers on a database in a temp folder.
    // The overwrite and delete prompts are MessageBoxes, so those paths call the methods below them.
    public class DaypartTemplateTests : IDisposable
    {
        /// <summary>
        /// Lets the reflection lookups find public and private instance members alike.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own folder and
        /// database file.
        /// </summary>
        private readonly string dir = TestSupport.NewFolder();
        /// <summary>
        /// Holds every dialog opened, including those from later Open calls, so Dispose can dispose
        /// each one.
        /// </summary>
        private readonly List<daypart_restrictions> forms = new List<daypart_restrictions>();
        private readonly daypart_restrictions form;

        public DaypartTemplateTests()
        {
            form = Open();
        }

        public void Dispose()
        {
            // Collecting and waiting for finalizers before Directory.Delete lets anything still
            // holding the database file be finalized first. An IOException from the delete is
            // ignored.
            forms.ForEach(f => f.Dispose());
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        // A dialog as Tools > DayPart Templates shows it, but on this test's own database file.
        private daypart_restrictions Open()
        {
            var f = new daypart_restrictions();
            // The field is set before InitializeDatabase runs, so the tables are created in this
            // test's file rather than the dialog's usual one.
            typeof(daypart_restrictions).GetField("_connectionString", Any)
                .SetValue(f, $"Data Source={Path.Combine(dir, "dptemplate.db")};Version=3;");
            Call(f, "InitializeDatabase");
            forms.Add(f);
            // Show plus DoEvents processes the messages that showing the dialog queues, so its
            // load handling has run before the test touches it.
            f.Show();
            Application.DoEvents();
            return f;
        }

        /// <summary>
        /// The method is chosen by the runtime types of the arguments, which tells overloads apart.
        /// Every argument must therefore be non-null, or GetType throws.
        /// </summary>
        private static object Call(daypart_restrictions f, string method, params object[] args) =>
            typeof(daypart_restrictions).GetMethod(method, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(f, args);

        /// <summary>
        /// Event handlers are invoked with the dialog itself as sender and EventArgs.Empty.
        /// </summary>
        private static void Click(daypart_restrictions f, string handler) => Call(f, handler, f, EventArgs.Empty);

        /// <summary>
        /// Searches nested containers by name, and Single throws unless exactly one control has
        /// that name.
        /// </summary>
        private static T Get<T>(daypart_restrictions f, string name) where T : Control => (T)f.Controls.Find(name, true).Single();

        /// <summary>
        /// New runs first to clear what an earlier save left in the fields. Then the name is typed,
        /// the boxes are ticked, and Save is pressed.
        /// </summary>
        private void SaveNew(string name, params string[] ticked)
        {
            Click(form, "buttonTemplateNew_Click");
            Get<TextBox>(form, "textBoxTemplateName6Plus").Text = name;
            foreach (string box in ticked)
                Get<CheckBox>(form, box).Checked = true;
            Click(form, "ButtonSaveTemplate_Click");
        }

        private static List<string> Listed(daypart_restrictions f)
        {
            var combo = Get<ComboBox>(f, "comboBoxTemplates");
            // GetItemText returns the text the combo shows, whatever item objects it holds.
            return combo.Items.Cast<object>().Select(combo.GetItemText).ToList();
        }

        [Fact]
        public void ToolsMenuOpensTheDialogEachTime()
        {
            int shown = 0;
            using (var main = new Form1())
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                main.Show();
                // The timer closes each visible dialog that is not one of the test's own, counting
                // it. The two clicks must therefore count 2.
                timer.Tick += (s, e) =>
                {
                    // forms.Contains leaves out the dialog the constructor opened, which is also
                    // open.
                    foreach (var open in Application.OpenForms.OfType<daypart_restrictions>().Where(f => f.Visible && !forms.Contains(f)).ToList())
                    {
                        shown++;
                        open.Close();
                    }
                };
                timer.Start();
                var tools = main.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripMenuItem>().Single(i => i.Text.Contains("Tools"));
                var item = tools.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("DayPart"));
                // Clicking twice checks that the menu item opens a dialog again after the first
                // one has closed.
                item.PerformClick();
                item.PerformClick();
            }
            Assert.Equal(2, shown);
        }

        [Fact]
        public void NewClearsNameDaysHoursAndActive()
        {
            Get<TextBox>(form, "textBoxTemplateName6Plus").Text = "Morning";
            foreach (string box in new[] { "checkBox_Monday_Active", "checkBox_D0_H06", "checkBoxActiveV61Above" })
                Get<CheckBox>(form, box).Checked = true;

            Click(form, "buttonTemplateNew_Click");

            Assert.Equal("", Get<TextBox>(form, "textBoxTemplateName6Plus").Text);
            Assert.False(Get<CheckBox>(form, "checkBox_Monday_Active").Checked);
            Assert.False(Get<CheckBox>(form, "checkBox_D0_H06").Checked);
            Assert.False(Get<CheckBox>(form, "checkBoxActiveV61Above").Checked);
        }

        [Fact]
        public void SaveStoresTickedDaysAndHours()
        {
            SaveNew("Morning", "checkBox_Monday_Active", "checkBox_D0_H06", "checkBoxActiveV61Above");

            // ReadTemplates returns one dictionary per stored row. A ticked box comes back as 1L
            // and an unticked one as 0L.
            var row = ((List<Dictionary<string, object>>)Call(form, "ReadTemplates")).Single();
            Assert.Equal("Morning", row["TemplateName"]);
            Assert.Equal(1L, row["MonActive"]);
            Assert.Equal(0L, row["TueActive"]);
            Assert.Equal(1L, row["D0_H06"]);
            Assert.Equal(0L, row["D0_H07"]);
            // Ticking checkBoxActiveV61Above is what stores TemplateActive as 1.
            Assert.Equal(1L, row["TemplateActive"]);
        }

        [Fact]
        public void ChoosingATemplateLoadsItsDaysAndHours()
        {
            SaveNew("A Morning", "checkBox_Monday_Active", "checkBox_D0_H06");
            SaveNew("B Evening", "checkBox_Friday_Active", "checkBox_D4_H20");

            // Setting SelectedIndex raises the combo's selection handling, which fills in the name
            // and boxes. Index 0 is "A Morning" because the list is sorted by name.
            Get<ComboBox>(form, "comboBoxTemplates").SelectedIndex = 0;

            Assert.Equal("A Morning", Get<TextBox>(form, "textBoxTemplateName6Plus").Text);
            Assert.True(Get<CheckBox>(form, "checkBox_Monday_Active").Checked);
            Assert.True(Get<CheckBox>(form, "checkBox_D0_H06").Checked);
            Assert.False(Get<CheckBox>(form, "checkBox_Friday_Active").Checked);
            Assert.False(Get<CheckBox>(form, "checkBox_D4_H20").Checked);
        }

        [Fact]
        public void LoadBringsBackTheChosenTemplatesSavedHours()
        {
            SaveNew("A Morning", "checkBox_D0_H06");
            SaveNew("B Evening", "checkBox_D4_H20");
            Get<ComboBox>(form, "comboBoxTemplates").SelectedIndex = 0;
            // These edits to the boxes are not saved, so Load below must undo them.
            Get<CheckBox>(form, "checkBox_D0_H06").Checked = false;
            Get<CheckBox>(form, "checkBox_D1_H09").Checked = true;

            // Load reads the chosen template back from the database: the saved D0_H06 tick returns
            // and the unsaved D1_H09 tick goes.
            Get<Button>(form, "buttonTemplateLoad").PerformClick();

            Assert.True(Get<CheckBox>(form, "checkBox_D0_H06").Checked);
            Assert.False(Get<CheckBox>(form, "checkBox_D1_H09").Checked);
        }

        [Fact]
        public void DeleteRemovesOnlyThatTemplate()
        {
            SaveNew("Morning", "checkBox_D0_H06");
            SaveNew("Evening", "checkBox_D4_H20");

            // DeleteTemplate is called by name with the template to delete.
            Call(form, "DeleteTemplate", "Morning");

            // Listing through a newly opened dialog shows what is stored, not what this dialog's
            // combo still holds.
            Assert.Equal(new[] { "Evening" }, Listed(Open()));
        }

        [Fact]
        public void ListShowsEverySavedTemplateAfterARestart()
        {
            SaveNew("Morning");
            SaveNew("Evening");
            SaveNew("Overnight");

            // Templates are listed in name order, not the order they were saved, both here and
            // after reopening.
            Assert.Equal(new[] { "Evening", "Morning", "Overnight" }, Listed(form));
            Assert.Equal(new[] { "Evening", "Morning", "Overnight" }, Listed(Open()));
        }

        [Fact]
        public void SavingUnderAnExistingNameAsksAndOverwriteUpdatesInPlace()
        {
            SaveNew("Morning", "checkBox_Monday_Active", "checkBox_D0_H06");
            // TemplateNameExists is the check that decides whether a save has to ask before
            // overwriting.
            Assert.True((bool)Call(form, "TemplateNameExists", "Morning"));
            Assert.False((bool)Call(form, "TemplateNameExists", "Evening"));

            Click(form, "buttonTemplateNew_Click");
            Get<CheckBox>(form, "checkBox_Tuesday_Active").Checked = true;
            // SaveTemplate takes the name, the data TemplateData collects from the current
            // controls, and true to overwrite. The single row is updated in place, so Monday and
            // D0_H06 go back to 0 and Tuesday becomes 1.
            Call(form, "SaveTemplate", "Morning", Call(form, "TemplateData"), true);

            var row = ((List<Dictionary<string, object>>)Call(form, "ReadTemplates")).Single();
            Assert.Equal(0L, row["MonActive"]);
            Assert.Equal(1L, row["TueActive"]);
            Assert.Equal(0L, row["D0_H06"]);
        }

        [Fact]
        public void OtherSaveHandlersInsertATypedNewNameWhileATemplateIsSelected()
        {
            SaveNew("Morning", "checkBox_D0_H06");
            Click(form, "buttonTemplateNew_Click");
            Get<TextBox>(form, "textBoxTemplateName6Plus").Text = "Evening";
            // With Morning still selected, this handler saves under the name typed into
            // textBoxTemplateName6Plus, and it adds a row rather than changing Morning.
            Click(form, "buttonSaveTemplate61Above_Click");
            ((TextBox)typeof(daypart_restrictions).GetField("textBox2", Any).GetValue(form)).Text = "Night";
            // "Night" was typed into textBox2 just before, and Night is the name this handler
            // stores.
            Click(form, "buttonSaveTemplate_Click");

            var rows = (List<Dictionary<string, object>>)Call(form, "ReadTemplates");
            // ReadTemplates returns the rows in the order they were inserted.
            Assert.Equal(new[] { "Morning", "Evening", "Night" }, rows.Select(r => r["TemplateName"]));
            // Morning keeps its hour tick, so neither handler overwrote it.
            Assert.Equal(1L, rows[0]["D0_H06"]);
        }
    }
}

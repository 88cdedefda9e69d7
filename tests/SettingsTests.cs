/*
 * Checks that the settings dialog, the ini files and the exit prompt behave across form instances.
 * Values saved through FormSettings are checked in a later dialog or a new Form1, which reads them
 * back from Settings.ini. Tests that change Settings.ini write defaults back before they end, so
 * later tests start from known values. Modal windows are handled by timers that tick during their
 * message loop, or by TestSupport.AnswerMessageBoxes.
 */
namespace VisualSegueEditorv2.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsDialogKeepsWhatIsSavedAndClosesBackToTheMainWindow()
        {
            using (var main = new Form1())
            {
                main.Show();
                using (var settings = new FormSettings())
                {
                    settings.Show();
                    TestSupport.Control<CheckBox>(settings, "checkBoxAutoPopulate").Checked = true;
                    TestSupport.Control<ComboBox>(settings, "comboBoxDisplayModeDefault").SelectedItem = "Spectral View";
                    // The save shows a single confirmation box, which is answered with OK.
                    var shown = TestSupport.AnswerMessageBoxes(() => TestSupport.Control<Button>(settings, "buttonSaveSettings").PerformClick());
                    Assert.Equal(new[] { "Settings saved successfully!" }, shown);
                }

                // Tools > Settings opens it again, modally, with the saved values, and its Close
                // returns to a usable main window.
                bool autoLoad = false;
                object mode = null;
                // The menu opens the dialog modally, so PerformClick below does not return until
                // the dialog closes. The timer reads the values and closes it from inside that
                // modal loop.
                using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // Only a visible dialog counts, so a tick that fires before it is shown
                        // does nothing.
                        var reopened = Application.OpenForms.OfType<FormSettings>().FirstOrDefault(f => f.Visible);
                        if (reopened == null)
                            return;
                        // Stopped first so that a later tick cannot act on the dialog a second
                        // time.
                        timer.Stop();
                        autoLoad = TestSupport.Control<CheckBox>(reopened, "checkBoxAutoPopulate").Checked;
                        mode = TestSupport.Control<ComboBox>(reopened, "comboBoxDisplayModeDefault").SelectedItem;
                        // button1 is the dialog's close button.
                        TestSupport.Control<Button>(reopened, "button1").PerformClick();
                    };
                    timer.Start();
                    // The Tools menu is found by its text, which may carry a mnemonic "&".
                    var tools = main.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripMenuItem>().Single(i => i.Text.Contains("Tools"));
                    tools.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("Settings")).PerformClick();
                }
                Assert.True(autoLoad);
                Assert.Equal("Spectral View", mode);
                // After the modal close, the main window must be usable again.
                Assert.True(main.Enabled);
                var ini = new IniFile(AppPaths.SettingsFile);
                // The setting is stored as lowercase "true".
                Assert.Equal("true", ini.Read("AutoPopulateFileList", "Main"));
                // Later tests open the main window with the defaults again.
                ini.Write("AutoPopulateFileList", "false", "Main");
                // Puts back "false" and "Split View" as the values later tests expect.
                ini.Write("DisplayModeDefault", "Split View", "Main");
            }
        }

        [Fact]
        public void EachSavedThemeIsTickedAtTheNextStart()
        {
            using (var main = new Form1())
            using (var settings = new FormSettings())
            {
                main.Show();
                settings.Show();
                var themes = TestSupport.Control<ComboBox>(settings, "comboBoxSpectralDisplayTheme");
                try
                {
                    // A copy of the items is taken before the loop changes the selection.
                    foreach (string theme in themes.Items.Cast<string>().ToList())
                    {
                        themes.SelectedItem = theme;
                        TestSupport.AnswerMessageBoxes(() => TestSupport.Control<Button>(settings, "buttonSaveSettings").PerformClick());
                        using (var next = new Form1())
                        {
                            // Starting a new window with the saved theme must show no message box.
                            Assert.Empty(TestSupport.AnswerMessageBoxes(next.Show));
                            // The theme's first letter is lowered and "ToolStripMenuItem" added:
                            // "Viridis" gives "viridisToolStripMenuItem".
                            string item = char.ToLower(theme[0]) + theme.Substring(1) + "ToolStripMenuItem";
                            Assert.True(EditorTests.Get<ToolStripMenuItem>(next, item).Checked, theme);
                        }
                    }
                }
                finally
                {
                    // Runs even if an assertion fails, so later tests start with the Viridis
                    // theme.
                    new IniFile(AppPaths.SettingsFile).Write("SpectralDisplayThemeDefault", "Viridis", "Main");
                }
            }
        }

        [Fact]
        public void BareFileNameLandsInTheUserDataFolderAndMissingKeysReadEmpty()
        {
            var ini = new IniFile("SettingsTest.ini");
            // A key that is missing reads as an empty string, not null.
            Assert.Equal("", ini.Read("Missing", "Main"));

            ini.Write("Key", "one", "Main");
            ini.Write("Other", "x", "Second");
            // Keys ignore case, so this overwrites "Key", and the file keeps the spelling of the
            // last write. Sections stay in the order they were first written.
            ini.Write("key", "two", "Main");

            string file = Path.Combine(AppPaths.UserDataDir, "SettingsTest.ini");
            Assert.Equal(new[] { "[Main]", "key=two", "[Second]", "Other=x" }, File.ReadAllLines(file));
            // Section names ignore case too.
            Assert.Equal("two", ini.Read("KEY", "main"));
            // A key is only found in its own section.
            Assert.Equal("", ini.Read("Other", "Main"));
        }

        [Fact]
        public void ClosingTheWindowAsksAndClosesOnYes()
        {
            // Not in a using block, because the test checks that closing disposes the form itself.
            var form = new Form1();
            form.Show();
            var shown = TestSupport.AnswerMessageBoxes(() =>
            {
                form.Close();
                // Waits up to 400 × 20 ms = 8 s, pumping messages so the close and its
                // confirmation box can be handled.
                for (int i = 0; i < 400 && !form.IsDisposed; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
            }, DialogResult.Yes);

            Assert.Equal(new[] { "Are you sure you wish to exit?" }, shown);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ExitFromTheMenuAnsweredNoKeepsPlaying()
        {
            using (Form1 form = EditorTests.OpenInEditor(TestSupport.MakeWav(TestSupport.NewFolder(), "track.wav", 3, channels: 2)))
            {
                EditorTests.Call(form, "playFromStartButton_Click", null, EventArgs.Empty);
                var shown = TestSupport.AnswerMessageBoxes(() =>
                {
                    EditorTests.Call(form, "exitToolStripMenuItem_Click", null, EventArgs.Empty);
                    // Pumps for 800 ms while the No answer is given.
                    EditorTests.Pump(800);
                }, DialogResult.No);

                Assert.Equal(new[] { "Are you sure you wish to exit?" }, shown);
                // Form1.output is static, so the playback state is read there after the menu exit
                // was refused.
                Assert.Equal(NAudio.Wave.PlaybackState.Playing, Form1.output.PlaybackState);
                // Stops playback so that it does not carry into later tests.
                EditorTests.Call(form, "buttonStop_Click", null, EventArgs.Empty);
            }
        }
    }
}

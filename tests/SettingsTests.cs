namespace VisualSegueEditorv2.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsDialogKeepsWhatIsSavedAcrossARestart()
        {
            using (var main = new Form1())
            {
                main.Show();
                using (var settings = new FormSettings())
                {
                    settings.Show();
                    TestSupport.Control<CheckBox>(settings, "checkBoxAutoPopulate").Checked = true;
                    TestSupport.Control<ComboBox>(settings, "comboBoxDisplayModeDefault").SelectedItem = "Spectral View";
                    var shown = TestSupport.AnswerMessageBoxes(() => TestSupport.Control<Button>(settings, "buttonSaveSettings").PerformClick());
                    Assert.Equal(new[] { "Settings saved successfully!" }, shown);
                }

                using (var reopened = new FormSettings())
                {
                    reopened.Show();
                    Assert.True(TestSupport.Control<CheckBox>(reopened, "checkBoxAutoPopulate").Checked);
                    Assert.Equal("Spectral View", TestSupport.Control<ComboBox>(reopened, "comboBoxDisplayModeDefault").SelectedItem);
                }
                Assert.Equal("true", new IniFile(AppPaths.SettingsFile).Read("AutoPopulateFileList", "Main"));
            }
        }

        [Fact]
        public void BareFileNameLandsInTheUserDataFolderAndMissingKeysReadEmpty()
        {
            var ini = new IniFile("SettingsTest.ini");
            Assert.Equal("", ini.Read("Missing", "Main"));

            ini.Write("Key", "one", "Main");
            ini.Write("Other", "x", "Second");
            ini.Write("key", "two", "Main");

            string file = Path.Combine(AppPaths.UserDataDir, "SettingsTest.ini");
            Assert.Equal(new[] { "[Main]", "key=two", "[Second]", "Other=x" }, File.ReadAllLines(file));
            Assert.Equal("two", ini.Read("KEY", "main"));
            Assert.Equal("", ini.Read("Other", "Main"));
        }
    }
}

using System.Text;

namespace VisualSegueEditorv2.Tests
{
    /// <summary>
    /// Tools > Metadata Exchange and "Remove SPL Metadata - Process...", run on WAV files with APE
    /// tags in a temporary folder, listed in a main window's file list.
    /// </summary>
    public class MetadataDialogTests
    {
        [Fact]
        public void MetadataExchangeCopiesCuePointsOfTickedFilesToTheirNamesakes()
        {
            string dir = NewFolder();
            string target = Directory.CreateDirectory(Path.Combine(dir, "target")).FullName;
            string a = MakeWav(Path.Combine(dir, "a.wav"), ("Cue", "1000"), ("Outro", "9000"), ("Title", "Source title"));
            string b = MakeWav(Path.Combine(dir, "b.wav"), ("Cue", "2000"));
            string targetA = MakeWav(Path.Combine(target, "a.wav"), ("Cue", "5"), ("Title", "Kept title"));
            string targetB = MakeWav(Path.Combine(target, "b.wav"));

            AppPaths.MigrateLegacyFiles();
            using (var form = new Form1())
            using (var dialog = new FormMetadataExchange(form))
            {
                AddRow(form, a, true);
                AddRow(form, b, false);

                Assert.Equal(1, dialog.CopyTickedFiles(target));
            }

            Assert.Equal("1000", Item(targetA, "Cue"));
            Assert.Equal("9000", Item(targetA, "Outro"));
            Assert.Equal("Kept title", Item(targetA, "Title"));
            Assert.Equal(2, new APETag.TAPETag().ReadFromFile(targetB));
        }

        [Fact]
        public void RemoveSplMetadataClearsTheTickedFilesAndTheirRows()
        {
            string dir = NewFolder();
            string a = MakeWav(Path.Combine(dir, "a.wav"), ("Cue", "1000"));
            string b = MakeWav(Path.Combine(dir, "b.wav"), ("Cue", "2000"));

            AppPaths.MigrateLegacyFiles();
            var ini = new IniFile("Settings.ini");
            string savedTool = ini.Read("TagLocation", "Main");
            try
            {
                using (var form = new Form1())
                using (var dialog = new process_remove_spl_tags(form))
                {
                    // The tag tool stand-in that run.sh builds.
                    ini.Write("TagLocation", Environment.GetEnvironmentVariable("VSE_TAG_TOOL"), "Main");
                    DataGridViewRow rowA = AddRow(form, a, true);
                    DataGridViewRow rowB = AddRow(form, b, false);

                    Assert.Equal(1, dialog.RemoveFromTickedFiles());
                    Assert.Equal("", rowA.Cells["_main_Cue"].Value);
                    Assert.Equal("2000", rowB.Cells["_main_Cue"].Value);
                }
            }
            finally
            {
                ini.Write("TagLocation", savedTool, "Main");
            }

            Assert.Equal(2, new APETag.TAPETag().ReadFromFile(a));
            Assert.Equal("2000", Item(b, "Cue"));
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "vse-meta-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Writes a short silent 8 kHz mono WAV with the given APE items.
        /// </summary>
        private static string MakeWav(string path, params (string Name, string Value)[] items)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + 1600);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                writer.Write(16000);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(1600);
                writer.Write(new byte[1600]);
            }

            if (items.Length > 0)
            {
                var tag = new APETag.TAPETag();
                foreach (var item in items)
                {
                    tag.UpdateField(item.Name, Encoding.UTF8.GetBytes(item.Value), path, 0);
                }

                Assert.True(tag.WriteTagInFile(path));
            }

            return path;
        }

        private static string Item(string path, string name)
        {
            var tag = new APETag.TAPETag();
            tag.ReadFromFile(path);
            APETag.RField field = tag.Fields.FirstOrDefault(f => f.Name == name);
            return field == null ? null : Encoding.UTF8.GetString(field.Value);
        }

        /// <summary>
        /// Lists the file in the main grid the way a loaded file shows, with its Cue column.
        /// </summary>
        private static DataGridViewRow AddRow(Form1 form, string path, bool ticked)
        {
            DataGridViewRow row = form.dataGridView_MAIN_Filelist.Rows[form.dataGridView_MAIN_Filelist.Rows.Add()];
            row.Cells["ColumnSelect"].Value = ticked;
            row.Cells["_main_Full_Path"].Value = path;
            row.Cells["_main_Cue"].Value = Item(path, "Cue");
            return row;
        }
    }
}

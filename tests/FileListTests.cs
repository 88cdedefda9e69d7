/*
 * Drives the main window's file list end to end. Each test builds a Form1 against settings written
 * to the app's settings file, presses its buttons, drops files, clicks its menus and answers its
 * dialogs, then checks the grid cells that result. xUnit creates a new instance for each test and
 * calls Dispose afterwards, so the temp folder, the IniFile, the form and its grid belong to one
 * test only; static Global values do not, and tests that change them set them back. Some tests
 * call private Form1 methods by reflection to check the tag readers, fade detectors and
 * restriction decoder directly. Timer helpers answer the modal file dialogs, which block the
 * calling code until they close.
 */
using System.Data.SQLite;
using System.Diagnostics;
using System.Reflection;
using NAudio.Wave;
using static VisualSegueEditorv2.Tests.TestSupport;

namespace VisualSegueEditorv2.Tests
{
    /// <summary>
    /// The main file list: loading folders, dropped files and the tree dialog's picks into the
    /// grid, and the grid's own buttons and menu. Each test gets a main window built the way
    /// Program.Main builds it, with the tag tool stand-in as [Main] TagLocation.
    /// </summary>
    public class FileListTests : IDisposable
    {
        /// <summary>
        /// A fresh folder from NewFolder. Every file a test makes goes here, and Dispose deletes it
        /// with everything in it.
        /// </summary>
        private readonly string dir = NewFolder();
        private readonly IniFile ini;
        private readonly Form1 form;
        /// <summary>
        /// The form's file list. Every helper that reads rows or columns reads them from this grid.
        /// </summary>
        private readonly DataGridView grid;

        public FileListTests()
        {
            AppPaths.MigrateLegacyFiles();
            ini = new IniFile(AppPaths.SettingsFile);
            // The tag tool's path comes from the VSE_TAG_TOOL environment variable of the test
            // run, so a test can switch TagMethod to "tag" and have a tool to call.
            ini.Write("TagLocation", Environment.GetEnvironmentVariable("VSE_TAG_TOOL"), "Main");
            // Loads use the form's own reader by default. The tag-method test writes "tag" here to
            // route every file through the tool.
            ini.Write("TagMethod", "internal", "Main");
            ini.Write("AutoPopulateFileList", "false", "Main");
            // As at a fresh start: only a folder load fills it in.
            Global.executablePath = "";
            form = new Form1();
            form.Show();
            // Lets the messages queued by Show be handled before any test touches the controls.
            Application.DoEvents();
            grid = form.dataGridView_MAIN_Filelist;
        }

        /// <summary>
        /// Runs after each test. The recursive delete removes the sample files and subfolder, plus
        /// any saved list, export or tool script the test wrote.
        /// </summary>
        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LoadFolderFillsRowsFromTheFilesAndTakesSubfoldersWhenTicked()
        {
            // Loads the sample folder and checks tag fields, lengths, status, restriction dates,
            // the day-part image and the recent-folder entry, then reloads with subfolders ticked.
            MakeFolder();
            Load(dir);

            // Expects five names: notes.txt and six.m4a give no row, and sub/deep.wav is left out
            // while subfolders are unticked. The names are sorted because the load order is not
            // what is being checked.
            Assert.Equal(new[] { "five.mp3", "four.mp3", "one.wav", "three.wav", "two.wav" }, Column("_main_Filename").OrderBy(n => n));
            var one = Row("one.wav");
            // The columns are read in the order the tags were set in MakeFolder: Cue 300,
            // CueOverlap 800 into Overlap, Intro 1500, Outro 2500, Segue 3000. The 4 s file shows
            // its length as 00:00:04.0.
            Assert.Equal(new object[] { "Song One", "Band A", "00:00:04.0", "300", "800", "1500", "2500", "3000" },
                new[] { "_main_Title", "_main_Artist", "_main_Length", "_main_Cue", "_main_Overlap", "_main_Intro", "_main_Outro", "_main_Segue" }.Select(c => one.Cells[c].Value));
            Assert.Equal(new object[] { "Five", "250", "00:00:03.0" }, new[] { "_main_Title", "_main_Cue", "_main_Length" }.Select(c => Row("five.mp3").Cells[c].Value));
            Assert.Equal("00:00:03.0", Row("four.mp3").Cells["_main_Length"].Value);
            // The status tooltip is checked on a tagged WAV and on an untagged MP3 alike.
            Assert.All(new[] { "one.wav", "four.mp3" }, name => Assert.Equal("File is healthy", Row(name).Cells["ColumnStatus"].ToolTipText));
            var three = Row("three.wav");
            // three.wav carries the 73-byte restriction blob, which the decoder test also reads as
            // version "6.1-".
            Assert.Equal(new object[] { "6.1-", "2025-JAN-01", "2025-DEC-31" }, new[] { "ColumnSPLTagVersion", "ColumnDateFrom", "ColumnDateTo" }.Select(c => three.Cells[c].Value));
            // Samples the pixel at x = 9 * 4 + 1 = 37, y = 1, and expects Coral there. The blob
            // gives Monday to Friday a window from 8 to 17 o'clock.
            Assert.Equal(Color.Coral.ToArgb(), ((Bitmap)three.Cells["ColumnDayPartImage"].Value).GetPixel(9 * 4 + 1, 1).ToArgb());
            // A folder load records the folder as Recent01 in the [Main] section.
            Assert.Equal(dir, ini.Read("Recent01", "Main"));

            TestSupport.Control<CheckBox>(form, "checkBox_includeSubFolders").Checked = true;
            Load(dir);
            // 6 is the five top-level rows plus sub/deep.wav. It is not 11, so the second load
            // does not leave the first load's rows doubled.
            Assert.Equal(6, grid.Rows.Count);
            Assert.Equal("00:00:02.0", Row("deep.wav").Cells["_main_Length"].Value);
        }

        [Fact]
        public void SecondLoadPressCancelsTheRunningLoad()
        {
            // Sixty short tagged files make a load long enough for a second press to land while it
            // is still running.
            for (int i = 0; i < 60; i++)
            {
                Tag(MakeWav(dir, $"t{i:D2}.wav", 0.2), ("Cue", "1"));
            }

            var button = TestSupport.Control<Button>(form, "btnLoadDirectory");
            // A WinForms timer ticks only while the UI thread pumps messages, so the second press
            // happens from inside the running load. The handler stops the timer first, so there is
            // only one press.
            using (var timer = new System.Windows.Forms.Timer { Interval = 1 })
            {
                timer.Tick += (s, e) => { timer.Stop(); button.PerformClick(); };
                timer.Start();
                Load(dir);
            }
            // Some rows but not all 60 were read before the cancel took effect.
            Assert.InRange(grid.Rows.Count, 1, 59);
            // The load button is back on its idle caption after the cancel.
            Assert.Equal("Add Files from Path", button.Text);

            // The cancel ends with that load: files added afterwards are read again.
            Click("button3");
            // A load that finishes with one row shows the cancel did not carry over into later
            // loads.
            form.LoadFileList(new[] { Path.Combine(dir, "t00.wav") });
            Assert.Equal(1, grid.Rows.Count);
        }

        [Fact]
        public void EveryFileIsReadThroughTheTagToolWhenTagMethodIsTag()
        {
            Tag(MakeWav(dir, "a.wav", 1), ("Cue", "111"));
            Tag(MakeWav(dir, "b.wav", 1), ("Cue", "222"));
            // The method is switched after the files are tagged and before the load that reads
            // them.
            ini.Write("TagMethod", "tag", "Main");
            Load(dir);

            Assert.Equal(new[] { "111", "222" }, Column("_main_Cue").OrderBy(v => v));
            // ColumnTagSystem records which reader filled each row. Here every row must say "tag".
            Assert.Equal(new[] { "tag", "tag" }, Column("ColumnTagSystem"));
        }

        [Fact]
        public void DroppedAudioFilesAreReadIntoTheGrid()
        {
            string tagged = Tag(MakeWav(dir, "one.wav", 1), ("Cue", "300"));
            string plain = MakeMp3(dir, "plain.mp3", 2);
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "x");

            // Four paths are dropped: two audio files, a text file and the folder itself. Only the
            // audio files may give rows.
            Drop(tagged, plain, Path.Combine(dir, "notes.txt"), dir);

            // Exactly two rows, so neither the text file nor the folder path adds anything. Row's
            // Single would also fail on a duplicate.
            Assert.Equal(new[] { "one.wav", "plain.mp3" }, Column("_main_Filename").OrderBy(n => n));
            Assert.Equal("300", Row("one.wav").Cells["_main_Cue"].Value);
            Assert.Equal("00:00:02.0", Row("plain.mp3").Cells["_main_Length"].Value);
        }

        [Fact]
        public void AfterATrackIsOpenedADropAddsItsRowAndReloadDataRereadsEveryRow()
        {
            string one = Tag(MakeWav(dir, "one.wav", 1), ("Cue", "300"));
            Tag(MakeWav(dir, "two.wav", 1), ("Cue", "400"));
            Load(dir);
            // Calls the grid's double-click handler by reflection on cell column 1 of two.wav's
            // row, so a track is open before the drop.
            EditorTests.Call(form, "dataGridView_MAIN_Filelist_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, Row("two.wav").Index));

            // A drop while a track is open still adds a row and reads the new file's length.
            Drop(MakeWav(dir, "three.wav", 1));
            Assert.Equal("00:00:01.0", Row("three.wav").Cells["_main_Length"].Value);

            // one.wav is retagged on disk after it was loaded, so only a real re-read can show Cue
            // 900.
            Tag(one, ("Cue", "900"));
            Click("buttonReloadData");
            // Reload keeps all three rows, including the one added by the drop.
            Assert.Equal(new[] { "one.wav", "three.wav", "two.wav" }, Column("_main_Filename").OrderBy(n => n));
            Assert.Equal(new object[] { "900", "400" }, new[] { "one.wav", "two.wav" }.Select(n => Row(n).Cells["_main_Cue"].Value));
        }

        [Fact]
        public void TreeDialogAddsTheTickedFilesOfTheChosenFolder()
        {
            MakeWav(dir, "one.wav", 1);
            MakeWav(dir, "two.wav", 1);
            // CurrentDirectory is process-wide. It is saved here and restored in finally so later
            // tests do not resolve relative paths against the temp folder.
            string cwd = Environment.CurrentDirectory;
            TestSupport.Control<Button>(form, "buttonTreeViews").PerformClick();
            var tree = Application.OpenForms.OfType<TreeViewAdd>().Single();
            try
            {
                // A folder that is not on a drive letter is listed when typed and loaded.
                Environment.CurrentDirectory = Path.GetDirectoryName(dir);
                // Only the folder's own name is typed, so it must be resolved against the current
                // directory set just above.
                TestSupport.Control<ComboBox>(tree, "textBoxPath").Text = Path.GetFileName(dir);
                TestSupport.Control<Button>(tree, "btnGoToPath").PerformClick();
                // The dialog's file grid lists both WAVs of the chosen folder.
                Assert.Equal(2, TestSupport.Control<DataGridView>(tree, "dataGridViewFiles").Rows.Count);

                var view = TestSupport.Control<TreeView>(tree, "treeViewFolders");
                // Starts at the root node tagged "/" and walks down one path segment at a time.
                // Each node is expanded before its children are matched by text, and Single fails
                // if a level is missing.
                TreeNode node = view.Nodes.Cast<TreeNode>().Single(n => (string)n.Tag == "/");
                foreach (string part in dir.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    node.Expand();
                    node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == part);
                }
                view.SelectedNode = node;
                // The upper-case filter still leaves two.wav, so the dialog matches names
                // regardless of case.
                TestSupport.Control<TextBox>(tree, "textBoxFilter").Text = "TWO";
                // Select all, then none, then invert ticks only the rows the filter leaves
                // visible; button1 then adds the ticked files. The outcome is checked after the
                // dialog closes.
                foreach (string button in new[] { "buttonSelectAll", "buttonSelectNone", "buttonInvertSelection", "button1" })
                {
                    TestSupport.Control<Button>(tree, button).PerformClick();
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                tree.Close();
            }

            // Only two.wav reaches the main grid, although the folder holds both files.
            Assert.Equal(new[] { "two.wav" }, Column("_main_Filename"));
            Assert.Equal("00:00:01.0", Row("two.wav").Cells["_main_Length"].Value);
        }

        [Fact]
        public void RestrictedFileGetsItsDatesFromTheHashTablesAndItsDayPartImage()
        {
            // Seeds the hashes database's day table. Each hash string is the hex of one four-byte
            // half of the blob's date bytes below, so the decoder can look up days 15 and 20.
            using (var db = new SQLiteConnection(form._connectionString_hashes))
            {
                db.Open();
                var insert = new SQLiteCommand("INSERT INTO date_hashes_day (day, hash) VALUES (@day, @hash)", db);
                foreach (var (day, hash) in new[] { ("15", "01000500"), ("20", "02000700") })
                {
                    // The one command is reused for both rows, so its parameters are cleared
                    // before each insert.
                    insert.Parameters.Clear();
                    insert.Parameters.AddWithValue("@day", day);
                    insert.Parameters.AddWithValue("@hash", hash);
                    insert.ExecuteNonQuery();
                }
            }
            // The blob gives Monday to Friday a window from 6 to 9 o'clock.
            string file = Tag(MakeWav(dir, "dyn.wav", 1), ("XRestrictions", Blob73(new byte[] { 0x01, 0x00, 0x05, 0x00, 0x02, 0x00, 0x07, 0x00 }, 6, 9)));

            // Adds the file by path directly, without a folder load.
            form.LoadFileList(new[] { file });

            var row = Row("dyn.wav");
            Assert.Equal(new object[] { "6.1-", "15", "20" }, new[] { "ColumnSPLTagVersion", "ColumnDateFrom", "ColumnDateTo" }.Select(c => row.Cells[c].Value));
            // Samples x = 7 * 4 + 1 = 29, y = 1, and expects Coral there; this blob's window runs
            // from 6 to 9 o'clock.
            Assert.Equal(Color.Coral.ToArgb(), ((Bitmap)row.Cells["ColumnDayPartImage"].Value).GetPixel(7 * 4 + 1, 1).ToArgb());
        }

        [Fact]
        public void FilterTickButtonsRemoveTickedAndClearListWorkOnTheRows()
        {
            foreach (string name in new[] { "alpha.wav", "beta.wav", "gamma.wav" })
            {
                // Titles become "alpha song", "beta song" and "gamma song", so the filter below
                // can match on names.
                Tag(MakeWav(dir, name, 0.5), ("Title", name.Replace(".wav", " song")));
            }
            Load(dir);

            // The upper-case filter leaves only beta.wav visible, so the grid's filter ignores
            // case.
            TestSupport.Control<TextBox>(form, "textBox_Filter").Text = "BETA";
            Assert.Equal(new[] { "beta.wav" }, grid.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => r.Cells["_main_Filename"].Value));
            Click("buttonSelectAll");
            TestSupport.Control<TextBox>(form, "textBox_Filter").Text = "";
            Assert.Equal(new[] { "beta.wav" }, Ticked());
            // Invert works on every row, hidden or not: beta is unticked and alpha and gamma are
            // ticked.
            Click("buttonInvertSelection");
            Assert.Equal(new[] { "alpha.wav", "gamma.wav" }, Ticked().OrderBy(n => n));
            // Removing the ticked rows leaves only beta.wav.
            Click("buttonRemoveSelectedFiles");
            Assert.Equal(new[] { "beta.wav" }, Column("_main_Filename"));
            Click("buttonSelectAll");
            // Select None unticks everything that Select All had just ticked.
            Click("buttonSelectNone");
            Assert.Empty(Ticked());
            Click("button3");
            Assert.Equal(0, grid.Rows.Count);
        }

        [Fact]
        public void ExportListWritesThePipeDelimitedGrid()
        {
            Tag(MakeWav(dir, "one.wav", 1), ("Title", "Song One"), ("Cue", "300"));
            Load(dir);
            string csv = Path.Combine(dir, "out.csv");

            // Two dialogs are answered: the file dialog gets the csv path, and the texts of the
            // message boxes shown are collected.
            var shown = TestSupport.AnswerMessageBoxes(() => AnswerFileDialog(csv, () => Click("buttonExportList")));

            Assert.Equal(new[] { "Data exported successfully!" }, shown);
            string[] lines = File.ReadAllLines(csv);
            // The first line holds the column captions, joined by '|'.
            Assert.StartsWith("Select|Status|SPL Tag|", lines[0]);
            string[] cells = lines[1].Split('|');
            // After splitting on '|', cells 6, 7 and 11 hold the filename, title and cue, and cell
            // 19 holds the full path.
            Assert.Equal(new[] { "one.wav", "Song One", "300" }, new[] { 6, 7, 11 }.Select(i => cells[i]));
            Assert.Equal(Path.Combine(dir, "one.wav"), cells[19]);
        }

        [Fact]
        public void SavedListLoadsBackTheSameRowsInAFreshWindowWithNothingMarkedEdited()
        {
            MakeFolder();
            Load(dir);
            string json = Path.Combine(dir, "list.json");
            // Saves the loaded grid as JSON, answering the save dialog with the path.
            AnswerFileDialog(json, () => Click("buttonSaveList"));

            // The second window reads the same settings file, so it starts like the first one.
            using (var fresh = new Form1())
            {
                fresh.Show();
                AnswerFileDialog(json, () => TestSupport.Control<Button>(fresh, "buttonLoadList").PerformClick());

                var loaded = fresh.dataGridView_MAIN_Filelist.Rows.Cast<DataGridViewRow>().ToList();
                // Texts compares every text cell in order, leaving out images and the file id.
                Assert.Equal(Texts(grid.Rows.Cast<DataGridViewRow>()), Texts(loaded));
                // Cells marked as edited turn LightGreen, so a loaded list must have none of them.
                Assert.DoesNotContain(loaded.SelectMany(r => r.Cells.Cast<DataGridViewCell>()), c => c.Style.BackColor == Color.LightGreen);

                // An empty file is reported and leaves the list as it is.
                File.WriteAllText(json, "");
                // Assert.Single requires exactly one message box for the empty file.
                string box = Assert.Single(TestSupport.AnswerMessageBoxes(() => AnswerFileDialog(json, () => TestSupport.Control<Button>(fresh, "buttonLoadList").PerformClick())));
                Assert.StartsWith("The file is not a saved file list", box);
                // The rows loaded earlier are still there after the failed load.
                Assert.Equal(loaded.Count, fresh.dataGridView_MAIN_Filelist.Rows.Count);
            }
        }

        [Fact]
        public void ExpandButtonGrowsTheGridOverTheWindowAndShrinksItBack()
        {
            int top = grid.Top;
            Click("buttonExpand");
            // Expanding moves the grid to the top of the window.
            Assert.Equal(0, grid.Top);
            Assert.Equal("Shrink", TestSupport.Control<Button>(form, "buttonExpand").Text);
            Click("buttonExpand");
            // Shrinking puts the grid's top back at 635, and the same button changes its caption
            // back to Expand.
            Assert.Equal(635, grid.Top);
            Assert.Equal("Expand", TestSupport.Control<Button>(form, "buttonExpand").Text);
        }

        [Fact]
        public void ContextMenuCopiesPathOrNameAndOpensTheFileInTheConfiguredTools()
        {
            string file = Tag(MakeWav(dir, "one.wav", 0.5), ("Cue", "1"));
            Load(dir);
            // Exactly one whole row is selected, so the menu items act on one file.
            grid.ClearSelection();
            grid.Rows[0].Selected = true;

            MenuItem(grid.ContextMenuStrip, "Copy Filename Path").PerformClick();
            Assert.Equal(file, Clipboard.GetText());
            MenuItem(grid.ContextMenuStrip, "Copy Filename Only").PerformClick();
            Assert.Equal("one.wav", Clipboard.GetText());

            string log = Path.Combine(dir, "tool.log");
            string tool = Path.Combine(dir, "tool.sh");
            // The shell script appends each call's arguments as one line to tool.log, so the
            // launches can be checked. chmod makes it executable.
            File.WriteAllText(tool, "#!/bin/sh\necho \"$@\" >> '" + log + "'\n");
            Process.Start("chmod", "+x '" + tool + "'").WaitForExit();
            // Each section maps a menu choice's text to the program it launches. Both choices
            // point at the script.
            ini.Write("Test TrackTool", tool, "TrackToolVersions");
            ini.Write("Test Editor", tool, "OpenInMisc");

            // Each item shows a further menu of choices. ShownMenus finds it as the visible strip,
            // other than the grid's own menu, that holds the choice.
            foreach (var (item, choice) in new[] { ("Open in TrackTool", "Test TrackTool"), ("Open in...", "Test Editor") })
            {
                MenuItem(grid.ContextMenuStrip, item).PerformClick();
                ToolStrip chooser = ShownMenus().Single(m => m != grid.ContextMenuStrip && m.Items.Cast<ToolStripItem>().Any(i => i.Text == choice));
                MenuItem(chooser, choice).PerformClick();
                // The chooser is hidden so the next loop's search does not find two visible menus.
                chooser.Hide();
            }
            // The launched processes run on their own, so the log is polled for up to 10 s until
            // it has two lines.
            var watch = Stopwatch.StartNew();
            while ((!File.Exists(log) || File.ReadAllLines(log).Length < 2) && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(50);
            }
            // The TrackTool choice passes "/f" before the path, and the other tool gets the path
            // alone.
            Assert.Equal(new[] { "/f " + file, file }, File.ReadAllLines(log));
            MenuItem(grid.ContextMenuStrip, "Copy Filename Only").PerformClick();
            grid.ClearSelection();
            // Only the title cell is selected now, not the whole row. The path is still found from
            // the cell's row.
            grid.Rows[0].Cells["_main_Title"].Selected = true;
            MenuItem(grid.ContextMenuStrip, "Copy Filename Path").PerformClick();
            Assert.Equal(file, Clipboard.GetText());
        }

        [Fact]
        public void RefreshMetadataReportsAChangeOnlyWhenACellDiffersFromTheFile()
        {
            string file = Tag(MakeWav(dir, "one.wav", 0.5), ("Title", "Song"), ("Artist", "Band"), ("Cue", "1"));
            Load(dir);
            // Returns false while every cell already matches the file.
            Assert.False(form.readCuePointsOnly_gridcheck(file));

            Row("one.wav").Cells["_main_Artist"].Value = "Old";
            // Returns true for the changed artist, and the cell is rewritten from the file.
            Assert.True(form.readCuePointsOnly_gridcheck(file));
            Assert.Equal("Band", Row("one.wav").Cells["_main_Artist"].Value);
            // Global.File_1_Loading is static and outlives this test, so it is set back to 0.
            Global.File_1_Loading = 0;
        }

        [Fact]
        public void ScanFillsCueOverlapAndSegueOfTheTickedFileFromItsAudio()
        {
            // A 4 s file with a tone from 0.5 s to 3.0 s. The cue is expected in 450–550 ms and
            // the segue in 2500–3100 ms, around the tone's edges.
            MakeWav(dir, "one.wav", 4, toneFrom: 0.5, toneTo: 3.0);
            MakeWav(dir, "two.wav", 1);
            Load(dir);
            // Only one.wav is ticked, so two.wav must keep its empty cue.
            Row("one.wav").Cells["ColumnSelect"].Value = true;

            Click("buttonScanFiles");

            var one = Row("one.wav");
            Assert.InRange(int.Parse((string)one.Cells["_main_Cue"].Value), 450, 550);
            Assert.NotNull(one.Cells["_main_Overlap"].Value);
            Assert.InRange(int.Parse((string)one.Cells["_main_Segue"].Value), 2500, 3100);
            Assert.Equal("", Row("two.wav").Cells["_main_Cue"].Value);
            // The scan button is back on its idle caption after the scan.
            Assert.Equal("Scan Cue Values", TestSupport.Control<Button>(form, "buttonScanFiles").Text);

            // The list's menu item scans too, also after a cancel left the flag down.
            Global.ScanningCueFiles = 0;
            Row("two.wav").Cells["ColumnSelect"].Value = true;
            MenuItem(grid.ContextMenuStrip, "Scan Selected File(s) Cue Values").PerformClick();
            // two.wav has no tone, so its scanned cue comes out as "0".
            Assert.Equal("0", Row("two.wav").Cells["_main_Cue"].Value);
        }

        [Fact]
        public void FadeDetectorsFindWhereTheToneEndsAndReturn()
        {
            // A stereo tone for the first 100 ms, then silence up to 2 s.
            string path = MakeWav(dir, "fade.wav", 2, channels: 2, toneTo: 0.1);
            // Each call opens a new stream because every detector reads its stream through. The
            // reader gives float samples and the block-align stream wraps them.
            Func<BlockAlignReductionStream> open = () => new BlockAlignReductionStream(new WaveChannel32(new AudioFileReader(path)));

            // Picks the overload taking a stream, a float and an int. Its two results are expected
            // within 95–100 ms, where the tone ends, and equal to each other.
            var (fadeStart, cue) = ((float?, float?))typeof(Form1).GetMethod("DetectFadeOut", BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(BlockAlignReductionStream), typeof(float), typeof(int) }, null).Invoke(form, new object[] { open(), 1.5f, 90000 });
            Assert.InRange(fadeStart.Value, 95, 100);
            Assert.Equal(fadeStart, cue);
            // The two-argument overload is expected to find the same tone end, within 95–101 ms.
            Assert.InRange(((float?)typeof(Form1).GetMethod("DetectFadeOut", BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(BlockAlignReductionStream), typeof(float) }, null).Invoke(form, new object[] { open(), -40f })).Value, 95, 101);
            Assert.InRange(((float?)EditorTests.Call(form, "DetectFadeOutPoint", open(), -60f, 1f)).Value, 95, 101);
            using (var reader = new AudioFileReader(path))
            {
                // The averaging reader reports a TimeSpan, so its milliseconds are checked.
                Assert.InRange(((TimeSpan)EditorTests.Call(form, "GetEndFadePointByAveraging", reader, (sbyte)-40, 10, 0.9f)).TotalMilliseconds, 95, 101);
            }

            // The scans from the end step back a frame at a time until they stop.
            foreach (string method in new[] { "DetectAudioFadeWithoutAveragingFromEnd", "DetectAudioFadeWithAveragingFromEnd" })
            {
                // These methods read their input from the static Global.stream, so a new stream is
                // set before each one.
                Global.stream = open();
                // Runs on a pool thread with a 20 s limit, so a scan that never stops fails this
                // test, named by the method, instead of hanging the run.
                Assert.True(Task.Run(() => EditorTests.Call(form, method, 0)).Wait(20000), method);
            }
            // Clears the shared static so no later test sees this stream.
            Global.stream = null;
        }

        [Fact]
        public void ApeReaderReadsATagInFrontOfId3v1AndTellsAFileWithoutOne()
        {
            string plain = MakeWav(dir, "plain.wav", 0.2);
            string tagged = MakeWav(dir, "tagged.wav", 0.2);
            // AppendId3v1 adds an ID3v1 block first, so the APE tag written after it sits in front
            // of that block.
            Tag(AppendId3v1(tagged, ""), ("Cue", "300"), ("XRestrictions", new byte[] { 0x0A, 0xFF }));

            var tag = new APETag.TAPETag();
            // ReadFromFile returns 2 for the untagged file and more than 2 for the tagged one.
            Assert.Equal(2, tag.ReadFromFile(plain));
            Assert.False(tag.Exists);
            Assert.True(tag.ReadFromFile(tagged) > 2);
            // The fields come back in the order they were written.
            Assert.Equal(new[] { "Cue", "XRestrictions" }, tag.Fields.Select(f => f.Name));

            // Form1's reader gives null for no tag (the caller then tries the tag tool), else
            // "Name: text" and "NameHex: bytes" lines.
            Assert.Null(ReadInternal(plain));
            string text = ReadInternal(tagged);
            Assert.Contains("Cue: 300", text);
            Assert.Contains("XRestrictionsHex: 0A FF", text);

            // The hex scan ends a value where the next item's header starts, here a size of 0x10.
            Tag(tagged, ("ID", "abc"), ("Next", "0123456789ABCDEF"));
            // Calls the static SearchAndExtract by reflection. The ID value "abc" comes back as
            // the hex text "616263".
            Assert.Equal("616263", typeof(Form1).GetMethod("SearchAndExtract", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { tagged, "ID" }));
        }

        [Fact]
        public void XmlPacketReaderFindsAPacketNearTheFileEnd()
        {
            string path = Path.Combine(dir, "x.wav");
            // The file holds only a RIFF header text followed by a short packet.
            File.WriteAllText(path, "RIFF<?xpacket end='w'?>");
            // The hex search string is passed as given, and the four strings returned are checked.
            Assert.Equal(new[] { "1", "4", "13", "" }, Form1.readRIFFWAVE_XML_Tag(path, "3C3F787061636B6574"));
        }

        [Fact]
        public void RestrictionDecoderReadsEachBlobLength()
        {
            byte[] dates = { 0x5A, 0xB2, 0, 0, 0xC6, 0xB3, 0, 0 };

            // The 73-byte form is read as version "6.1-".
            form.InterpretRestrictions(Blob73(dates, 8, 17));
            Assert.Equal(new[] { "6.1-", "2025-JAN-01", "2025-DEC-31" }, new[] { Global.SPLVersionActive, Global.startdate, Global.enddate });

            byte[] old = new byte[32];
            new byte[] { 0x5A, 0xB2, 0xC6, 0xB3 }.CopyTo(old, 0);
            // A 32-byte blob holds its dates in the first four bytes and is read as "5.1-".
            form.InterpretRestrictions(old);
            Assert.Equal(new[] { "5.1-", "2025-JAN-01", "2025-DEC-31" }, new[] { Global.SPLVersionActive, Global.startdate, Global.enddate });

            // A 52-byte blob is read as "6.1+", with a day's active flag and its hour masks
            // following the dates.
            byte[] current = new byte[52];
            dates.CopyTo(current, 0);
            current[17] = 1;       // Monday active; its hour masks are stored swapped
            current[18] = 0x80;    // hour 16
            current[20] = 0x01;    // hour 7
            // Returns each weekday's active hours. Monday gets 7 and 16 from the two mask bits,
            // and Tuesday gets none.
            var hours = form.InterpretRestrictions(current);
            Assert.Equal("6.1+", Global.SPLVersionActive);
            // No hash table knows these dates, so the computed fallback gives them.
            Assert.Equal(new[] { "2025-JAN-01", "2025-DEC-31" }, new[] { Global.startdate, Global.enddate });
            Assert.Equal(new[] { 7, 16 }, hours["Monday"].OrderBy(h => h));
            Assert.Empty(hours["Tuesday"]);

            // Cleared first so EndsWith checks only what this call writes.
            Global.FileError = "";
            // A length the decoder does not know gives "Unknown" and names the length in
            // FileError.
            form.InterpretRestrictions(new byte[45]);
            Assert.Equal("Unknown", Global.SPLVersionActive);
            Assert.EndsWith("Length:45", Global.FileError);

            // Times and dates are encoded as the decoders read them: 2025-01-01 08:00:10 packs to 5A21 4005.
            Assert.Equal("20:30:15", Form1.ConvertHexToTime(Form1.ConvertTimeToHex(new DateTime(2025, 1, 1, 20, 30, 15))));
            Assert.Equal("0540215A", form.PlayDateConversion_ToHex(new[] { "45", "1", "1", "8", "0", "10" }));
        }

        // ---- helpers ----

        /// <summary>
        /// Three WAVs (one tagged with cues, one with an XRestrictions blob), two MP3s (one with
        /// an APE tag), a WAV in a subfolder, a text file and an M4A that only Media Foundation
        /// (Windows) could open, which gets no row here.
        /// </summary>
        private void MakeFolder()
        {
            Tag(MakeWav(dir, "one.wav", 4), ("Title", "Song One"), ("Artist", "Band A"), ("Cue", "300"), ("CueOverlap", "800"),
                ("Intro", "1500"), ("Outro", "2500"), ("Segue", "3000"));
            MakeWav(dir, "two.wav", 3);
            Tag(MakeWav(dir, "three.wav", 2), ("Title", "Song Three"), ("XRestrictions", Blob73(new byte[] { 0x5A, 0xB2, 0, 0, 0xC6, 0xB3, 0, 0 }, 8, 17)));
            MakeMp3(dir, "four.mp3", 3);
            Tag(MakeMp3(dir, "five.mp3", 3), ("Title", "Five"), ("Cue", "250"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            MakeWav(dir, Path.Combine("sub", "deep.wav"), 2);
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not audio");
            File.WriteAllBytes(Path.Combine(dir, "six.m4a"), new byte[4096]);
        }

        /// <summary>
        /// Types the folder into the path box and presses Load, as a user does.
        /// </summary>
        private void Load(string folder)
        {
            TestSupport.Control<ComboBox>(form, "cmbDirectoryPath").Text = folder;
            Click("btnLoadDirectory");
        }

        private void Click(string button) => TestSupport.Control<Button>(form, button).PerformClick();

        /// <summary>
        /// Drops the paths on the grid, as from a file manager.
        /// </summary>
        private void Drop(params string[] paths) =>
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });

        /// <summary>
        /// Single fails if the name is missing or appears twice, so each lookup also checks for
        /// duplicates.
        /// </summary>
        private DataGridViewRow Row(string filename) =>
            grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["_main_Filename"].Value == filename);

        /// <summary>
        /// Values come in grid order, so callers that do not care about order sort them.
        /// </summary>
        private IEnumerable<object> Column(string column) => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value);

        /// <summary>
        /// Convert.ToBoolean turns an unset null value into false, so rows never ticked count as
        /// unticked.
        /// </summary>
        private IEnumerable<object> Ticked() =>
            grid.Rows.Cast<DataGridViewRow>().Where(r => Convert.ToBoolean(r.Cells["ColumnSelect"].Value)).Select(r => r.Cells["_main_Filename"].Value);

        /// <summary>
        /// Every text cell of the rows except the file id, which a load hands out anew; an unset
        /// tick box counts as unticked.
        /// </summary>
        private static List<string> Texts(IEnumerable<DataGridViewRow> rows) =>
            rows.SelectMany(r => r.Cells.Cast<DataGridViewCell>()
                .Where(c => !(c.Value is Image) && c.OwningColumn.Name != "ColumnFileID")
                .Select(c => c.OwningColumn.Name + "=" + (c.OwningColumn.Name == "ColumnSelect" ? Convert.ToBoolean(c.Value) : c.Value ?? ""))).ToList();

        /// <summary>
        /// Calls the private reader with the file and an empty second argument, returning its text
        /// or null.
        /// </summary>
        private string ReadInternal(string file) =>
            (string)typeof(Form1).GetMethod("Read_Internal_metadata_from_file", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { file, "" });

        /// <summary>
        /// Single makes a missing or repeated caption fail the test.
        /// </summary>
        private static ToolStripItem MenuItem(ToolStrip menu, string text) => menu.Items.Cast<ToolStripItem>().Single(i => i.Text == text);

        /// <summary>
        /// The tool strips on screen; under Mono the ones a handler builds and shows are only
        /// reachable through ToolStripManager's list.
        /// </summary>
        private static IEnumerable<ToolStrip> ShownMenus() =>
            ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
                .Select(w => w.Target).OfType<ToolStrip>().Where(t => t.Visible);

        /// <summary>
        /// Runs action, answering the file dialog it opens (a form of its own under Mono) with
        /// path.
        /// </summary>
        private static void AnswerFileDialog(string path, Action action)
        {
            // The action blocks in the modal dialog, so a 50 ms timer that ticks within the
            // dialog's message loop answers it.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().FullName.Contains("CommonDialog"));
                    // The dialog may not be open yet; the timer keeps polling until it is.
                    if (dialog == null)
                        return;
                    // Stopped before answering so the dialog is answered only once.
                    timer.Stop();
                    // The file name box is the plain ComboBox with DropDown style. The exact type
                    // check leaves out subclasses.
                    dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                };
                timer.Start();
                // The timer is already running, so it can answer a dialog that opens during the
                // action.
                action();
            }
        }

        /// <summary>
        /// A 73-byte (SPL before 6.1) restriction: 8 date bytes, 2 spare, then 7 days of
        /// (active, start seconds, end seconds) with Monday to Friday active from..to o'clock.
        /// </summary>
        private static byte[] Blob73(byte[] dates, int from, int to)
        {
            // The 8 date bytes plus 2 zeros, then 9 bytes per day: a flag and two 4-byte second
            // counts in machine byte order. With 8 date bytes that gives 10 + 7 * 9 = 73. For from
            // = 8, the start is 8 * 3600 = 28800 seconds.
            var blob = new List<byte>(dates) { 0, 0 };
            for (int day = 0; day < 7; day++)
            {
                blob.Add((byte)(day < 5 ? 1 : 0));
                blob.AddRange(BitConverter.GetBytes(from * 3600));
                blob.AddRange(BitConverter.GetBytes(to * 3600));
            }
            return blob.ToArray();
        }
    }
}

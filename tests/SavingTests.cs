/*
 * Drives Form1 through its private handlers by reflection (Call) on WAV and MP3 files that
 * TestSupport builds and tags. The results are read back with the program's own APE reader
 * (Items), or with TagLib where the test needs an independent reader. The constructor starts each
 * test as a fresh session: it zeroes Global.numberofsaves and forces the default display mode to
 * "Wave View" in Settings.ini, and Dispose writes the earlier mode back. AddRows fills grid rows
 * as loaded values, and Open double-clicks one of them to load it into the editor. AnswerDialogs
 * and TestSupport.AnswerMessageBoxes close the modal dialogs the handlers show.
 */
using System.Reflection;
using System.Text;
using static VisualSegueEditorv2.Tests.TestSupport;

namespace VisualSegueEditorv2.Tests
{
    /// <summary>
    /// Saving cue points into the files' APE tags: the editor's Save button within the
    /// unregistered limit, grid edit mode, the crossfade button, the grid's "Edit ..." menu, and
    /// the tag writer (Form1.Write_TAG_metadata_to_file) they all rest on.
    /// </summary>
    public class SavingTests : IDisposable
    {
        /// <summary>
        /// The label background the editor uses for a cue that has been saved.
        /// </summary>
        private static readonly Color Saved = ColorTranslator.FromHtml("#F0FFF0");

        // A test WAV's header and samples (2 seconds of 44.1 kHz mono), the bytes in front of its tag.
        private const int WavBytes = 44 + 88200 * 2;

        /// <summary>
        /// The display mode read from Settings.ini before the constructor replaces it, restored in
        /// Dispose.
        /// </summary>
        private readonly string displayMode;

        public SavingTests()
        {
            // Each test is a new session of the program, opening files in the default wave view.
            Global.numberofsaves = 0;
            AppPaths.MigrateLegacyFiles();
            var ini = new IniFile("Settings.ini");
            displayMode = ini.Read("DisplayModeDefault", "Main");
            // The arguments are in the order key, value, section.
            ini.Write("DisplayModeDefault", "Wave View", "Main");
        }

        public void Dispose()
        {
            new IniFile("Settings.ini").Write("DisplayModeDefault", displayMode, "Main");
        }

        [Fact]
        public void SaveWritesTheChangedCuesAndShowsThemInTheRowAndLabels()
        {
            // The hook starts at 1000 ms with a length of 500 ms, so it ends at 1500 ms before the
            // edit.
            string a = Tag(MakeWav(NewFolder(), "a.wav", 2), ("Title", "Kept"), ("Intro", "700"), ("HookStart", "1000"), ("HookLen", "500"));
            using (Form1 form = NewForm())
            {
                DataGridViewRow row = AddRows(form, a)[0];
                Open(form, row);

                // The editor's times are typed as hh:mm:ss.fff.
                TestSupport.Control<TextBox>(form, "itemText_Cue").Text = "00:00:00.250";
                TestSupport.Control<TextBox>(form, "itemText_Outro").Text = "00:00:01.600";
                // Only the end of the hook moves; the tag keeps the hook's length.
                TestSupport.Control<TextBox>(form, "itemText_HookLen").Text = "00:00:01.800";
                Call(form, "button_APE_SaveDate_Click", null, EventArgs.Empty);

                // Items already in the tag keep their place. HookLen becomes 1800 - 1000 = 800,
                // and Cue, CueDB, Outro and SegueDB are appended after them.
                Assert.Equal(new[] { "Title=Kept", "Intro=700", "HookStart=1000", "HookLen=800", "Cue=250", "CueDB=250", "Outro=1600", "SegueDB=1" },
                    Items(a));
                Assert.Equal("250", row.Cells["_main_Cue"].Value);
                Assert.Equal("1600", row.Cells["_main_Outro"].Value);
                Assert.Equal("800", row.Cells["_main_HookLength"].Value);
                Assert.Equal(Saved, TestSupport.Control<Label>(form, "label_Name_HookLen").BackColor);
                Assert.Equal(Saved, TestSupport.Control<Label>(form, "label_Name_Outro").BackColor);
            }
        }

        [Fact]
        public void TheSixthSaveOfAnUnregisteredSessionOpensTheRegistrationFormAndSavesNothing()
        {
            string a = Tag(MakeWav(NewFolder(), "a.wav", 2), ("Title", "T"));
            using (Form1 form = NewForm())
            {
                // 0 marks the session as unregistered, which is the case the save limit applies
                // to.
                Assert.Equal(0, Global.registered);
                Open(form, AddRows(form, a)[0]);

                // Saves 1 to 6 type Cue times of 100 to 600 ms.
                for (int save = 1; save <= 6; save++)
                {
                    TestSupport.Control<TextBox>(form, "itemText_Cue").Text = "00:00:00." + (100 * save);
                    Call(form, "button_APE_SaveDate_Click", null, EventArgs.Empty);
                }

                Form registration = Application.OpenForms.OfType<registration>().Single();
                // Closed here so that the form does not stay open into later tests.
                registration.Close();
                // Cue=500 is the fifth save. The sixth (600) was never written.
                Assert.Contains("Cue=500", Items(a));
            }
        }

        [Fact]
        public void GridEditModeSavesEachEditedCellIntoItsFile()
        {
            string dir = NewFolder();
            string a = Tag(MakeWav(dir, "a.wav", 2), ("Title", "A"), ("Cue", "100"));
            string b = Tag(MakeWav(dir, "b.wav", 2), ("Title", "B"));
            using (Form1 form = NewForm())
            {
                // The third path names no file on disk.
                List<DataGridViewRow> rows = AddRows(form, a, b, Path.Combine(dir, "gone.wav"));
                // Switches on edit mode, which makes the cue columns editable.
                Call(form, "btnToggleEdit_Click", null, EventArgs.Empty);
                Assert.False(form.dataGridView_MAIN_Filelist.Columns["_main_Outro"].ReadOnly);

                rows[0].Cells["_main_Cue"].Value = "300";
                rows[1].Cells["_main_Outro"].Value = "4000";
                rows[2].Cells["_main_Cue"].Value = "500";
                // Any confirmation the save asks is answered Yes.
                TestSupport.AnswerMessageBoxes(() => Call(form, "buttonSaveAdjustments_Click", null, EventArgs.Empty), DialogResult.Yes);

                // The edit that could not be written keeps its mark for the next save.
                Assert.Equal(Color.LightGreen, rows[2].Cells["_main_Cue"].Style.BackColor);
            }

            // Checked after the form is disposed. a's existing Cue changes in place, and b gains a
            // new Outro item.
            Assert.Equal(new[] { "Title=A", "Cue=300" }, Items(a));
            Assert.Equal(new[] { "Title=B", "Outro=4000" }, Items(b));
        }

        [Fact]
        public void CrossfadeButtonSetsSegueDbOnTheTickedRowsOfAListJustLoaded()
        {
            string dir = NewFolder();
            string a = Tag(MakeWav(dir, "a.wav", 2), ("Title", "A"));
            string b = Tag(MakeWav(dir, "b.wav", 2), ("Title", "B"));
            using (Form1 form = NewForm())
            {
                // Rows as "Load List" fills them: no file has been read by the form yet.
                List<DataGridViewRow> rows = AddRows(form, a, b);
                // Only the first row is ticked.
                rows[0].Cells["ColumnSelect"].Value = true;
                // With this box unticked, the SegueDB value written is -1, as asserted below.
                TestSupport.Control<CheckBox>(form, "checkBoxCrossFadeSegueDB").Checked = false;

                TestSupport.AnswerMessageBoxes(() => Call(form, "button2_Click_1", null, EventArgs.Empty), DialogResult.Yes);

                Assert.Equal("-1", rows[0].Cells["_main_SegueDB"].Value);
            }

            Assert.Equal(new[] { "Title=A", "SegueDB=-1" }, Items(a));
            // The unticked row's file keeps its tag unchanged.
            Assert.Equal(new[] { "Title=B" }, Items(b));
        }

        [Fact]
        public void EditMenuWritesOtherFilesAtOnceAndTheOpenTrackIntoTheEditor()
        {
            string dir = NewFolder();
            string a = Tag(MakeWav(dir, "a.wav", 2), ("Title", "A"));
            string b = Tag(MakeWav(dir, "b.wav", 2), ("Title", "B"));
            using (Form1 form = NewForm())
            using (AnswerDialogs("1600"))
            {
                List<DataGridViewRow> rows = AddRows(form, a, b);
                Open(form, rows[0]);
                DataGridView grid = form.dataGridView_MAIN_Filelist;

                // A cue of a row other than the open track is written straight into that row's
                // file.
                grid.CurrentCell = rows[1].Cells["_main_Intro"];
                Call(form, "menuItemEditCueValue_Click", null, EventArgs.Empty);
                // A cue of the track open in the editor goes into the editor's text box and is not
                // written to the file.
                grid.CurrentCell = rows[0].Cells["_main_Outro"];
                Call(form, "menuItemEditCueValue_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { "Title=B", "Intro=1600" }, Items(b));
                Assert.Equal("1600", rows[1].Cells["_main_Intro"].Value);
                Assert.DoesNotContain(Items(a), item => item.StartsWith("Outro"));
                Assert.Equal("00:00:01.600", TestSupport.Control<TextBox>(form, "itemText_Outro").Text);
                // The pink label marks the Outro as changed but not yet saved.
                Assert.Equal(Color.LightPink, TestSupport.Control<Label>(form, "label_Name_Outro").BackColor);
            }
        }

        [Fact]
        public void WriterAppendsAValidTagToAnUntaggedFileAndLeavesTheAudio()
        {
            string mp3 = MakeMp3(NewFolder(), "a.mp3", 1);
            byte[] audio = File.ReadAllBytes(mp3);
            using (Form1 form = NewForm())
            {
                // The MP3 has no tag at the start, so "update" has to create one.
                form.Write_TAG_metadata_to_file("Cue", "1500", mp3, "update");
            }

            byte[] written = File.ReadAllBytes(mp3);
            // The original bytes stay as an unchanged prefix, so the tag is added after the audio.
            Assert.Equal(audio, written.Take(audio.Length));
            Assert.Equal("1500", TagLibApe(mp3).GetItem("Cue").ToString());
        }

        [Fact]
        public void WriterUpdatesOneItemAndRemovesAnotherKeepingTheRest()
        {
            string wav = Tag(MakeWav(NewFolder(), "a.wav", 2), ("Title", "T"), ("Cue", "100"), ("Intro", "700"), ("Outro", "9000"));
            // The first WavBytes bytes (44 + 176400 = 176444) are the header and samples,
            // everything in front of the tag.
            byte[] audio = File.ReadAllBytes(wav).Take(WavBytes).ToArray();
            using (Form1 form = NewForm())
            {
                form.Write_TAG_metadata_to_file("Cue", "2000", wav, "update");
                // "remove" with an empty value deletes the Intro item.
                form.Write_TAG_metadata_to_file("Intro", "", wav, "remove");
            }

            // The updated Cue keeps its position, and Intro is gone.
            Assert.Equal(new[] { "Title=T", "Cue=2000", "Outro=9000" }, Items(wav));
            Assert.Equal(audio, File.ReadAllBytes(wav).Take(WavBytes));
        }

        [Fact]
        public void WriterPutsTheTagInFrontOfAnId3v1TagAndKeepsIt()
        {
            // The ID3v1 tag is the last 128 bytes of the file.
            string mp3 = AppendId3v1(MakeMp3(NewFolder(), "a.mp3", 1), "Old title");
            byte[] before = File.ReadAllBytes(mp3);
            using (Form1 form = NewForm())
            {
                form.Write_TAG_metadata_to_file("Cue", "1500", mp3, "update");
                // The second write has to find and update the APE tag the first one created.
                form.Write_TAG_metadata_to_file("Outro", "9000", mp3, "update");
            }

            byte[] after = File.ReadAllBytes(mp3);
            // Everything in front of the ID3v1 block is unchanged.
            Assert.Equal(before.Take(before.Length - 128), after.Take(before.Length - 128));
            // The last 128 bytes are still the old ID3v1 block, so the APE tag was placed between
            // the audio and the ID3v1 tag.
            Assert.Equal(before.Skip(before.Length - 128), after.Skip(after.Length - 128));
            TagLib.Ape.Tag ape = TagLibApe(mp3);
            Assert.Equal("1500", ape.GetItem("Cue").ToString());
            Assert.Equal("9000", ape.GetItem("Outro").ToString());
            using (TagLib.File file = TagLib.File.Create(mp3))
            {
                Assert.Equal("Old title", file.GetTag(TagLib.TagTypes.Id3v1).Title);
            }
        }

        [Fact]
        public void WavWriterOverwritesTheWholeOfALongerStoredValue()
        {
            string wav = Tag(MakeWav(NewFolder(), "a.wav", 2), ("Title", "Hello"), ("Cue", "100"));
            WavMetadataCRUD.WriteMetadata(wav, "Title", "Hi");
            // The shorter "Hi" is padded with three NUL bytes up to the 5 bytes "Hello" took.
            Assert.Equal(new[] { "Title=Hi\0\0\0", "Cue=100" }, Items(wav));
        }

        private static Form1 NewForm()
        {
            var form = new Form1();
            form.Show();
            // Lets the messages queued by showing the form run before the test drives it.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Lists the files the way "Load List" fills the grid: loaded values, not edits.
        /// </summary>
        private static List<DataGridViewRow> AddRows(Form1 form, params string[] paths)
        {
            DataGridView grid = form.dataGridView_MAIN_Filelist;
            // While this flag is 1 the values go in as loaded values. Resetting it afterwards
            // makes any later cell change in a test count as an edit.
            Global.File_1_Loading = 1;
            // Each path gets a new row; Rows.Add returns the index of that row.
            List<DataGridViewRow> rows = paths.Select(path => grid.Rows[grid.Rows.Add()]).ToList();
            for (int i = 0; i < paths.Length; i++)
            {
                rows[i].Cells["_main_Full_Path"].Value = paths[i];
            }

            Global.File_1_Loading = 0;
            return rows;
        }

        /// <summary>
        /// Opens the row's file in the editor by double-clicking it.
        /// </summary>
        private static void Open(Form1 form, DataGridViewRow row)
        {
            // The double-click is sent for column 0 of the row.
            Call(form, "dataGridView_MAIN_Filelist_CellDoubleClick", null, new DataGridViewCellEventArgs(0, row.Index));
        }

        /// <summary>
        /// Answers every dialog in front of the main window while it is open, the value prompt
        /// included: types the text into its text boxes and presses OK or Yes.
        /// </summary>
        private static IDisposable AnswerDialogs(string text)
        {
            // A Windows Forms timer ticks on the UI thread, including inside a modal dialog's
            // message loop. Disposing the returned timer stops it.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // A copy is taken because clicking a button closes forms, which changes OpenForms
                // while the loop runs.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => !(f is Form1)).ToList())
                {
                    foreach (TextBox box in Descendants(dialog).OfType<TextBox>())
                    {
                        box.Text = text;
                    }

                    // The "&" mnemonic marker is stripped so that "&OK" and "&Yes" match too.
                    Descendants(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") is "OK" or "Yes")?.PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            // Recursive; each control is listed before its own children.
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static void Call(Form1 form, string name, params object[] args)
        {
            // Public methods are looked up as well. A name that is not found makes GetMethod
            // return null, and the call then throws.
            typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, args);
        }

        /// <summary>
        /// The file's APE items as "Name=Value", in file order, read by the program's tag reader.
        /// </summary>
        private static string[] Items(string path)
        {
            var tag = new APETag.TAPETag();
            tag.ReadFromFile(path);
            // Values are decoded as UTF-8, so binary items come out as their raw bytes read as
            // text.
            return tag.Fields.Select(field => field.Name + "=" + Encoding.UTF8.GetString(field.Value)).ToArray();
        }

        private static TagLib.Ape.Tag TagLibApe(string path)
        {
            using (TagLib.File file = TagLib.File.Create(path))
            {
                // Passing false makes TagLib return null when the file has no APE tag, instead of
                // creating one.
                return (TagLib.Ape.Tag)file.GetTag(TagLib.TagTypes.Ape, false);
            }
        }
    }
}

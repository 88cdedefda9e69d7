/*
 * Tests the metadata tools on real WAV files with APE tags that the TestSupport helpers create in
 * fresh folders. Each test lists the files in a Form1 grid through AddRow and ticks some of them.
 * It then calls the dialog method, or clicks a button, and checks both the grid cells and the tags
 * read back from disk. Dialogs that open in their own modal loop are driven by a WinForms Timer,
 * whose Tick handler finds the visible forms and clicks or closes them.
 */
using System.Collections;
using System.Reflection;
using static VisualSegueEditorv2.Tests.TestSupport;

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
            // The namesakes live in a separate target folder under the same file names, a.wav and
            // b.wav.
            string target = Directory.CreateDirectory(Path.Combine(dir, "target")).FullName;
            string a = Tag(MakeWav(dir, "a.wav", 0.1), ("Cue", "1000"), ("Outro", "9000"), ("Title", "Source title"));
            string b = Tag(MakeWav(dir, "b.wav", 0.1), ("Cue", "2000"));
            // targetA already has Cue 5 and its own Title, so the asserts below show that Cue is
            // overwritten, Outro is added and Title is left alone.
            string targetA = Tag(MakeWav(target, "a.wav", 0.1), ("Cue", "5"), ("Title", "Kept title"));
            // targetB gets no tag, and b stays unticked, so it must read back like any untagged
            // file.
            string targetB = MakeWav(target, "b.wav", 0.1);

            AppPaths.MigrateLegacyFiles();
            using (var form = new Form1())
            using (var dialog = new FormMetadataExchange(form))
            {
                AddRow(form, a, true);
                AddRow(form, b, false);

                // Only a is ticked, so exactly one file is expected to be copied.
                Assert.Equal(1, dialog.CopyTickedFiles(target));
            }

            Assert.Equal("1000", ReadItem(targetA, "Cue"));
            Assert.Equal("9000", ReadItem(targetA, "Outro"));
            Assert.Equal("Kept title", ReadItem(targetA, "Title"));
            Assert.Equal(2, new APETag.TAPETag().ReadFromFile(targetB));
        }

        [Fact]
        public void RemoveSplMetadataClearsTheTickedFilesAndTheirRows()
        {
            string dir = NewFolder();
            string a = Tag(MakeWav(dir, "a.wav", 0.1), ("Cue", "1000"));
            string b = Tag(MakeWav(dir, "b.wav", 0.1), ("Cue", "2000"));

            AppPaths.MigrateLegacyFiles();
            var ini = new IniFile("Settings.ini");
            // The current tag tool path is saved so that the finally block can put it back.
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

                    // Only rowA is ticked, so the count is 1. The Cue cell of that row is blanked,
                    // and rowB keeps 2000.
                    Assert.Equal(1, dialog.RemoveFromTickedFiles());
                    Assert.Equal("", rowA.Cells["_main_Cue"].Value);
                    Assert.Equal("2000", rowB.Cells["_main_Cue"].Value);
                }
            }
            finally
            {
                // Runs even when an assert fails, so later tests see the earlier TagLocation.
                ini.Write("TagLocation", savedTool, "Main");
            }

            // a is expected to give the same ReadFromFile result as the untagged targetB in the
            // test above.
            Assert.Equal(2, new APETag.TAPETag().ReadFromFile(a));
            Assert.Equal("2000", ReadItem(b, "Cue"));
        }

        [Fact]
        public void DateMetadataShowsTheFileItemsAndSchedulesTheTickedRows()
        {
            string a = Tag(MakeWav(NewFolder(), "a.wav", 0.1), ("Title", "Morning Show"), ("Cue", "1000"));
            var items = new List<string>();
            IDictionary schedule = null;

            AppPaths.MigrateLegacyFiles();
            using (var form = new Form1())
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                form.Show();
                DataGridViewRow row = AddRow(form, a, true);
                row.Cells["_main_Filename"].Value = "a.wav";
                // This is a three-day range, and the test expects the schedule to end up with
                // three entries.
                row.Cells["ColumnDateFrom"].Value = "2025-JAN-01";
                row.Cells["ColumnDateTo"].Value = "2025-JAN-03";
                row.Selected = true;

                // Date Metadata opens the item list; its calendar button opens the schedule of
                // the ticked rows on top of it.
                timer.Tick += (s, e) =>
                {
                    // The Visible filter skips instances that are already closed or hidden.
                    var calendar = Application.OpenForms.OfType<ScheduleCalendar>().FirstOrDefault(f => f.Visible);
                    var metadata = Application.OpenForms.OfType<All_Metadata>().FirstOrDefault(f => f.Visible);
                    // The calendar opens on top of the item list, so it is handled first. Its
                    // private schedule is read by reflection before it is closed.
                    if (calendar != null)
                    {
                        schedule = (IDictionary)typeof(ScheduleCalendar).GetField("episodeSchedule", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(calendar);
                        calendar.Close();
                    }
                    else if (metadata != null && schedule == null && items.Count == 0)
                    {
                        foreach (DataGridViewRow item in metadata.Controls.OfType<DataGridView>().Single().Rows)
                            items.Add(item.Cells[0].Value + "=" + item.Cells[1].Value);
                        // BeginInvoke queues the calendar button click to run after this Tick
                        // handler returns, so the calendar's own loop does not start inside the
                        // handler.
                        metadata.BeginInvoke(new Action(() => metadata.Controls.OfType<Button>().Single().PerformClick()));
                    }
                    else if (metadata != null && schedule != null)
                    {
                        timer.Stop();
                        metadata.Close();
                    }
                };
                timer.Start();
                // The asserts after the using block rely on the Tick handler having filled items
                // and schedule by the time this click returns.
                Control<Button>(form, "buttonMetadata").PerformClick();
            }

            // The items must appear in this order: Title first, then Cue.
            Assert.Equal(new[] { "Title=Morning Show", "Cue=1000" }, items);
            Assert.Equal(3, schedule.Count);
        }

        [Fact]
        public void AddingAnEpisodeOnADayKeepsTheMonthsAroundToday()
        {
            AppPaths.MigrateLegacyFiles();
            using (var form = new Form1())
            using (var calendar = new ScheduleCalendar(null))
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                calendar.Show();
                DataGridView grid = calendar.Controls.OfType<DataGridView>().Single();
                // The first row's first cell holds the label of the earliest month shown, in "MMMM
                // yyyy" format.
                object firstMonth = grid.Rows[0].Cells[0].Value;
                // Cells whose Tag is a DateTime are the day cells, and the first one is chosen as
                // the day to add the episode to.
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).First(c => c.Tag is DateTime);
                grid.BeginEdit(true);

                // The Add Episode dialog gets a title and its OK inside its modal loop.
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Add Episode" && f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    // The last TextBox receives the episode title, and the first Button is the
                    // dialog's OK.
                    dialog.Controls.OfType<TextBox>().Last().Text = "Night News";
                    dialog.Controls.OfType<Button>().First().PerformClick();
                };
                timer.Start();
                // The first item of the grid's context menu opens the Add Episode dialog, which
                // the timer then fills in.
                grid.ContextMenuStrip.Items[0].PerformClick();

                // The calendar starts twelve months before today.
                Assert.Equal(DateTime.Today.AddMonths(-12).ToString("MMMM yyyy"), firstMonth);
                // Adding the episode must not shift the month range.
                Assert.Equal(firstMonth, grid.Rows[0].Cells[0].Value);
                Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), r => r.Cells.Cast<DataGridViewCell>().Any(c => c.Value is string v && v.Contains("• Night News")));
            }
        }

        /// <summary>
        /// Lists the file in the main grid the way a loaded file shows, with its Cue column.
        /// </summary>
        private static DataGridViewRow AddRow(Form1 form, string path, bool ticked)
        {
            // Rows.Add() returns the new row's index, which is then used to fetch the row itself.
            DataGridViewRow row = form.dataGridView_MAIN_Filelist.Rows[form.dataGridView_MAIN_Filelist.Rows.Add()];
            row.Cells["ColumnSelect"].Value = ticked;
            row.Cells["_main_Full_Path"].Value = path;
            // Cue is read from the file on disk, so the removal test can see the cell cleared.
            row.Cells["_main_Cue"].Value = ReadItem(path, "Cue");
            return row;
        }
    }
}

/*
 * The tests drive the track editor end to end through Form1. OpenInEditor shows a window, adds the
 * test file as a grid row and fires that row's double-click handler. Each test then calls private
 * handlers with Call, reads private fields with Get, and checks what is left in Global, such as
 * the marker millisecond arrays and the playing stream, and on the plot. Plot x values are days,
 * so times are divided or multiplied by MsPerDay. Click and Drag turn a time into a pixel and send
 * mouse events. Pump runs the message loop so timers and playback advance, and HoldCtrl sets the
 * Ctrl state that turns a click into a clear.
 */
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;
using NAudio.Wave;
using ScottPlot;
using ScottPlot.Plottables;
using ScottPlot.WinForms;
using Label = System.Windows.Forms.Label;
using SystemColors = System.Drawing.SystemColors;
using static VisualSegueEditorv2.Tests.TestSupport;

namespace VisualSegueEditorv2.Tests
{
    /// <summary>
    /// The track editor and playback: a main window built as Program.Main builds it opens WAV and MP3
    /// files that the tests write into a temporary folder, its markers are set, moved and cleared
    /// through its own handlers, and it plays through the output device it chooses.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// Plot x coordinates are in days, so a time in ms is divided by this before it is placed,
        /// and a line's X is multiplied by it to read ms back. For example, 1500 ms is about
        /// 1.736e-5 days.
        /// </summary>
        private const double MsPerDay = 86400000.0;

        // HookLen is the hook's length: it ends at 2000 ms.
        private static readonly (string, object)[] AllMarkers =
        {
            ("Cue", "500"), ("CueOverlap", "900"), ("Intro", "1200"), ("HookStart", "1500"),
            ("HookLen", "500"), ("Outro", "2400"), ("Segue", "2700")
        };

        [Fact]
        public void DoubleClickOnARowOpensTheTrackWithItsMarkersAndTitles()
        {
            // Tag writes the markers and titles into the WAV before it is opened, so all of them
            // have to come from the file's tag.
            string wav = Tag(MakeWav(NewFolder(), "track.wav", 3, channels: 2), AllMarkers.Concat(new (string, object)[] { ("Title", "Song"), ("Artist", "Band"), ("Album", "Record") }).ToArray());
            using (Form1 form = OpenInEditor(wav, wave: false))
            {
                // Times are shown as hh:mm:ss.fff, so a stored 500 becomes 00:00:00.500.
                Assert.Equal("00:00:00.500", Get<TextBox>(form, "itemText_Cue").Text);
                Assert.Equal("00:00:00.900", Get<TextBox>(form, "itemText_CueOverLap").Text);
                Assert.Equal("00:00:02.700", Get<TextBox>(form, "itemText_Segue").Text);
                // A line's X is in days; multiplied by MsPerDay it gives ms, compared with zero
                // decimal places.
                Assert.Equal(1200, Get<VerticalLine>(form, "vLine_intro").X * MsPerDay, 0);
                Assert.Equal(2400, Get<VerticalLine>(form, "vLine_outro").X * MsPerDay, 0);
                Assert.True(Get<VerticalLine>(form, "vLine_hook_len").IsVisible);
                Assert.Equal("Song", Get<TextBox>(form, "textBox_SongTitle").Text);
                Assert.Equal("Band", Get<TextBox>(form, "textBox_ArtistName").Text);
                Assert.Equal("Record", Get<TextBox>(form, "textBox_AlbumName").Text);
                Assert.NotEmpty(Plot(form).GetPlottables<Signal>());
                Assert.NotNull(Get<ImageRect>(form, "imgTop"));

                // A hook start with decimals, under a culture that writes them with a comma.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // Under fr-FR the stored "1500.0" must still read as 1500 ms, as the asserts below
                // require. The test's culture is restored in finally.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
                try
                {
                    OpenRow(form, Tag(MakeWav(NewFolder(), "track.wav", 3), ("HookStart", "1500.0"), ("HookLen", "500")));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                Assert.Equal("00:00:01.500", Get<TextBox>(form, "itemText_HookStart").Text);
                // The hook end line sits at HookStart plus HookLen: 1500 + 500 = 2000 ms.
                Assert.Equal(2000, Get<VerticalLine>(form, "vLine_hook_len").X * MsPerDay, 0);
            }
        }

        [Fact]
        public void AFileThatCannotBeReadEndsItsLoadInEachView()
        {
            string bad = Path.Combine(NewFolder(), "bad.wav");
            File.WriteAllText(bad, "not audio");
            // The unreadable file is opened once in the dB Levels view and once in the default
            // view.
            foreach (bool wave in new[] { true, false })
            {
                Form1 form = null;
                // The open runs under AnswerMessageBoxes, which handles any message boxes the
                // failed load shows.
                TestSupport.AnswerMessageBoxes(() => form = OpenInEditor(bad, wave));
                using (form)
                {
                    // A hidden welcome label and File_1_Loading back at 0 show that the failed
                    // load still finished in this view.
                    Assert.False(Get<Label>(form, "label_WelcomeText").Visible);
                    Assert.Equal(0, Global.File_1_Loading);
                }
            }
        }

        [Fact]
        public void AnMp3OpensWithItsMarkersAndPlaysFromItsCue()
        {
            string mp3 = Tag(MakeMp3(NewFolder(), "track.mp3", 3), ("Cue", "1000"), ("Outro", "2500"));
            using (Form1 form = OpenInEditor(mp3, wave: false))
            {
                Assert.Equal("00:00:01.000", Get<TextBox>(form, "itemText_Cue").Text);
                Assert.Equal(2500, Get<VerticalLine>(form, "vLine_outro").X * MsPerDay, 0);
                Assert.NotEmpty(Plot(form).GetPlottables<Signal>());

                // Play starts from the Cue, so 300 ms later the position must lie between 1000 and
                // 2000 ms.
                Call(form, "playButton_Click", null, EventArgs.Empty);
                Pump(300);
                Assert.InRange(Global.stream.CurrentTime.TotalMilliseconds, 1000, 2000);
                // Play from start moves the position back near 0, and the output must still be
                // playing.
                Call(form, "playFromStartButton_Click", null, EventArgs.Empty);
                Assert.Equal(PlaybackState.Playing, Form1.output.PlaybackState);
                Assert.InRange(Global.stream.CurrentTime.TotalMilliseconds, 0, 300);
                Call(form, "buttonStop_Click", null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The test checks that each setting really changes the picture. The four views must give
        /// four different images, each colour map a different one, and intensity and mix must each
        /// change the image too.
        /// </summary>
        [Fact]
        public void EachViewColourMapIntensityAndMixDrawsADifferentPicture()
        {
            using (Form1 form = OpenInEditor(Tag(MakeWav(NewFolder(), "track.wav", 2, channels: 2), ("Cue", "500"))))
            {
                var views = new List<string>();
                // Zoomed into the first second: each spectral image still spans the whole track.
                Plot(form).Axes.SetLimitsX(0, 1000 / MsPerDay);
                foreach (string view in new[] { "spectraldBLevelsToolStripMenuItem_Click", "splitWaveSpectralToolStripMenuItem_Click",
                    "dBLevelsToolStripMenuItem_Click", "spectralToolStripMenuItem_Click" })
                {
                    Call(form, view, null, EventArgs.Empty);
                    views.Add(Picture(form));
                    // The dB Levels view is left out of the imgTop check.
                    if (view != "dBLevelsToolStripMenuItem_Click")
                    {
                        Assert.Equal(2000, Get<ImageRect>(form, "imgTop").Rect.Right * MsPerDay, 0);
                    }
                }
                // Pictures are compared by their hashes, and four distinct hashes mean no two
                // views drew the same 400×200 image.
                Assert.Equal(4, views.Distinct().Count());

                // In the Spectral view, left in Viridis.
                var maps = new List<string>();
                foreach (string map in new[] { "argo", "blues", "greyscale", "greyscaleInverted", "greens", "inferno",
                    "lopora", "magma", "plasma", "turbo", "viridis" })
                {
                    // Each handler's name is the map name followed by ToolStripMenuItem_Click.
                    Call(form, map + "ToolStripMenuItem_Click", null, EventArgs.Empty);
                    maps.Add(Picture(form));
                }
                Assert.Equal(11, maps.Distinct().Count());
                // Setting a TrackBar's Value does not raise Scroll, so the Scroll handler is
                // called by hand afterwards.
                Get<TrackBar>(form, "trackBarSpectral_Intensity").Value += 3;
                Call(form, "trackBarSpectral_Intensity_Scroll", null, EventArgs.Empty);
                Assert.NotEqual(maps.Last(), Picture(form));

                Call(form, "spectraldBLevelsToolStripMenuItem_Click", null, EventArgs.Empty);
                string overlay = Picture(form);
                // The mix is set to three quarters of its range, and the Scroll handler call below
                // applies it.
                Get<TrackBar>(form, "trackBarSpectralWaveMix").Value = Get<TrackBar>(form, "trackBarSpectralWaveMix").Maximum * 3 / 4;
                Call(form, "trackBarSpectralWaveMix_Scroll", null, EventArgs.Empty);
                Assert.NotEqual(overlay, Picture(form));
            }
        }

        /// <summary>
        /// Markers are set four ways: the Set button then a plot click, a drag, typed text, and
        /// marking at the paused play position. Each change turns the marker's label and the save
        /// button LightPink.
        /// </summary>
        [Fact]
        public void MarkersAreSetByClickDragTypingAndThePlayPosition()
        {
            using (Form1 form = OpenInEditor(Tag(MakeWav(NewFolder(), "track.wav", 3, channels: 2), AllMarkers)))
            {
                Call(form, "buttonSetOutro_Click", null, EventArgs.Empty);
                // A click goes through a pixel, so the stored time can be a few ms off; hence the
                // 1795–1805 range.
                Click(form, 1800);
                Assert.InRange(Global.Meta_Outro_ms[0], 1795, 1805);
                Assert.Equal(1800, Get<VerticalLine>(form, "vLine_outro").X * MsPerDay, 5);
                Assert.StartsWith("00:00:01.8", Get<TextBox>(form, "itemText_Outro").Text);
                Assert.Equal(System.Drawing.Color.LightPink, Get<Label>(form, "label_Name_Outro").BackColor);
                Assert.Equal(System.Drawing.Color.LightPink, Get<Button>(form, "button_APE_SaveData").BackColor);

                // The drag starts on the Segue line at 2700 ms and ends at 2200 ms.
                Drag(form, 2700, 2200);
                Assert.InRange(Get<VerticalLine>(form, "vLine_segue").X * MsPerDay, 2190, 2210);
                Assert.StartsWith("00:00:02.", Get<TextBox>(form, "itemText_Segue").Text);
                Assert.Equal(System.Drawing.Color.LightPink, Get<Label>(form, "label_Name_Segue").BackColor);
                // Setting the Segue text through this method moves its line to 2100 ms.
                Call(form, "SetTextitemText_Segue", "00:00:02.100");
                Assert.Equal(2100, Get<VerticalLine>(form, "vLine_segue").X * MsPerDay, 1);

                // A bare number is read as milliseconds, so "2500" puts the Cue line at 2500 ms.
                Get<TextBox>(form, "itemText_Cue").Text = "2500";
                Assert.Equal(2500, Get<VerticalLine>(form, "vLine_cue").X * MsPerDay, 1);
                Get<TextBox>(form, "itemText_Intro").Text = "00:00:01.250";
                Assert.Equal(1250, Global.Meta_Intro_ms[0]);
                Assert.Equal(1250, Get<VerticalLine>(form, "vLine_intro").X * MsPerDay, 1);
                // Malformed text leaves the stored time and its line as they were.
                Get<TextBox>(form, "itemText_Intro").Text = "1:02";
                // "1:02" fails to parse; the format test below shows ParseTimeString giving
                // TimeSpan.MinValue for it.
                Assert.Equal(1250, Global.Meta_Intro_ms[0]);
                Assert.Equal(1250, Get<VerticalLine>(form, "vLine_intro").X * MsPerDay, 1);

                // Marked twice at the paused play position: the second leaves the box as it was.
                Call(form, "pictureBox_OverlapPlay_Click", null, EventArgs.Empty);
                // Playback runs from the Overlap marker at 900 ms for 300 ms before it is paused.
                Pump(300);
                Call(form, "pauseButton_Click", null, EventArgs.Empty);
                Call(form, "pictureBox_SegueMarker_Click", null, EventArgs.Empty);
                Call(form, "pictureBox_SegueMarker_Click", null, EventArgs.Empty);
                // The position is read before Stop. It is the upper bound for the marked Segue,
                // and the 900 ms start is the lower bound.
                double playedMs = Global.stream.CurrentTime.TotalMilliseconds;
                Call(form, "buttonStop_Click", null, EventArgs.Empty);
                Assert.InRange(Global.Meta_Segue_ms[0], 900, playedMs + 1);
                Assert.Equal(Global.Meta_Segue_ms[0], Get<VerticalLine>(form, "vLine_segue").X * MsPerDay, 1);
            }
        }

        [Fact]
        public void HookEndSetTakesTheClickAndADragMovesOnlyTheLineItStartedOn()
        {
            using (Form1 form = OpenInEditor(Tag(MakeWav(NewFolder(), "track.wav", 3, channels: 2), AllMarkers)))
            {
                // After Set Hook Len, a click stores the clicked time itself, so Meta_HookLen_ms
                // holds about 2600 here.
                Call(form, "buttonSetHookLen_Click", null, EventArgs.Empty);
                Click(form, 2600);
                Assert.StartsWith("00:00:02.6", Get<TextBox>(form, "itemText_HookLen").Text);
                Assert.InRange(Global.Meta_HookLen_ms[0], 2595, 2605);

                // Intro dragged over Hook Start and beyond it.
                Drag(form, 1200, 1500, 1800);
                // Intro follows the drag to 1800 ms, while Hook Start stays at 1500 ms and its
                // text is unchanged.
                Assert.InRange(Get<VerticalLine>(form, "vLine_intro").X * MsPerDay, 1790, 1810);
                Assert.Equal(1500, Get<VerticalLine>(form, "vLine_hook_start").X * MsPerDay, 1);
                Assert.Equal("00:00:01.500", Get<TextBox>(form, "itemText_HookStart").Text);

                // The Overlap line is dragged from 900 to 1700 ms, so playing from Overlap then
                // starts near 1700 ms.
                Drag(form, 900, 1700);
                Assert.InRange(Global.Meta_CueOverlap_ms[0], 1695, 1705);
                Call(form, "pictureBox_OverlapPlay_Click", null, EventArgs.Empty);
                Assert.InRange(Global.stream.CurrentTime.TotalMilliseconds, 1690, 1900);
                Call(form, "buttonStop_Click", null, EventArgs.Empty);
            }
        }

        [Fact]
        public void NextAndPreviousFileOpenTheNeighbouringRowsAfterAskingAboutChanges()
        {
            string folder = NewFolder();
            string[] files = { MakeWav(folder, "a.wav", 1), MakeWav(folder, "b.wav", 1), MakeWav(folder, "c.wav", 1) };
            using (Form1 form = OpenInEditor(files[0]))
            {
                DataGridView grid = form.dataGridView_MAIN_Filelist;
                foreach (string file in files.Skip(1))
                {
                    // The rows for b and c come after the row that OpenInEditor added for a.
                    grid.Rows[grid.Rows.Add()].Cells["_main_Full_Path"].Value = file;
                }
                // With the current cell on row 0, a is where Next and Previous step from.
                grid.CurrentCell = grid.Rows[0].Cells["_main_Full_Path"];
                TextBox current = Get<TextBox>(form, "textBox_CurrentFile");

                Call(form, "pictureBoxNextFile_Click", null, EventArgs.Empty);
                Assert.Equal(files[1], current.Text);
                Assert.Equal(1, grid.CurrentCell.RowIndex);
                Call(form, "pictureBoxPreviousFile_Click", null, EventArgs.Empty);
                Assert.Equal(files[0], current.Text);
                // Previous on the first row stays on a instead of wrapping around.
                Call(form, "pictureBoxPreviousFile_Click", null, EventArgs.Empty);
                Assert.Equal(files[0], current.Text);
                Assert.Equal(0, grid.CurrentCell.RowIndex);

                // Editing the Cue counts as a change, so Next asks exactly once. No discards the
                // change and moves on to b.
                Get<TextBox>(form, "itemText_Cue").Text = "00:00:00.500";
                List<string> asked = TestSupport.AnswerMessageBoxes(() => Call(form, "pictureBoxNextFile_Click", null, EventArgs.Empty), DialogResult.No);
                Assert.Contains("You have changes", Assert.Single(asked));
                Assert.Equal(files[1], current.Text);

                // A Cancel keeps the open file, and the next Next still steps from its row.
                Get<TextBox>(form, "itemText_Cue").Text = "00:00:00.600";
                // Cancel leaves b open. The following Next, answered No, then steps from b's row
                // to c.
                TestSupport.AnswerMessageBoxes(() => Call(form, "pictureBoxNextFile_Click", null, EventArgs.Empty), DialogResult.Cancel);
                Assert.Equal(files[1], current.Text);
                TestSupport.AnswerMessageBoxes(() => Call(form, "pictureBoxNextFile_Click", null, EventArgs.Empty), DialogResult.No);
                Assert.Equal(files[2], current.Text);

                // A single click on another row does not move where Previous steps from.
                grid.CurrentCell = grid.Rows[0].Cells["_main_Full_Path"];
                // Previous steps back from c's row to b, not from row 0, which was only selected
                // with a single click.
                Call(form, "pictureBoxPreviousFile_Click", null, EventArgs.Empty);
                Assert.Equal(files[1], current.Text);
            }
        }

        [Fact]
        public void MarkersAreClearedByCtrlClickAndTheirClearButtons()
        {
            using (Form1 form = OpenInEditor(Tag(MakeWav(NewFolder(), "track.wav", 3, channels: 2), AllMarkers)))
            {
                // A click a pixel beside the Intro line clears it and leaves the Overlap line beside it.
                double pixelMs = 3000.0 / Get<FormsPlot>(form, "formsPlot2").Width;
                // Ctrl is held only for this click and released in finally, so later clicks in
                // this or other tests are ordinary clicks.
                HoldCtrl(true);
                try
                {
                    // The click lands one pixel's worth of ms past 1200. With the 3000 ms track
                    // over, for example, 600 pixels, that is 1205 ms, still close enough to hit
                    // the Intro line.
                    Click(form, 1200 + pixelMs);
                }
                finally
                {
                    HoldCtrl(false);
                }
                Assert.Equal("", Get<TextBox>(form, "itemText_Intro").Text);
                Assert.Equal(0, Global.Meta_Intro_ms[0]);
                Assert.Equal("00:00:00.900", Get<TextBox>(form, "itemText_CueOverLap").Text);

                // The Outro remove button is passed as sender, and the Outro is what gets cleared.
                Call(form, "buttonRemoveTime_Click", Get<Button>(form, "buttonRemoveTimeOutro"), EventArgs.Empty);
                Assert.Equal("", Get<TextBox>(form, "itemText_Outro").Text);
                Assert.Equal(0, Global.Meta_Outro_ms[0]);

                // Later edits keep both lines hidden, and both labels stay marked for saving.
                Get<TextBox>(form, "itemText_Cue").Text = "700";
                // Editing the Cue makes the lines update, and the two cleared lines must stay
                // hidden.
                Assert.False(Get<VerticalLine>(form, "vLine_intro").IsVisible);
                Assert.False(Get<VerticalLine>(form, "vLine_outro").IsVisible);
                Assert.Equal(System.Drawing.Color.LightPink, Get<Label>(form, "label_Name_Intro").BackColor);
                Assert.Equal(System.Drawing.Color.LightPink, Get<Label>(form, "label_Name_Outro").BackColor);
                Assert.Equal(System.Drawing.Color.LightPink, Get<Button>(form, "button_APE_SaveData").BackColor);

                // Ctrl+click once playback has stopped and released the stream.
                Call(form, "playButton_Click", null, EventArgs.Empty);
                // Play then Stop first, so the Ctrl+click below happens after the stream has been
                // released.
                Call(form, "buttonStop_Click", null, EventArgs.Empty);
                HoldCtrl(true);
                try
                {
                    // 2000 ms is where the hook end line sits (1500 + 500), so this Ctrl+click
                    // clears HookLen.
                    Click(form, 2000);
                }
                finally
                {
                    HoldCtrl(false);
                }
                Assert.Equal("", Get<TextBox>(form, "itemText_HookLen").Text);
            }
        }

        [Fact]
        public void PlayFromCuePauseResumeAndStopMoveThePlayhead()
        {
            using (Form1 form = OpenInEditor(Tag(MakeWav(NewFolder(), "track.wav", 3, channels: 2), ("Cue", "1000"))))
            {
                Call(form, "playButton_Click", null, EventArgs.Empty);
                Pump(400);
                double playedMs = Get<VerticalLine>(form, "vLine_PlayHead").X * MsPerDay;
                // Playback goes through a WaveOutEvent held in the static Form1.output.
                Assert.IsType<WaveOutEvent>(Form1.output);
                Assert.InRange(playedMs, 1100, 2000);
                // The status label shows the playhead as text that TimeSpan.Parse accepts, and it
                // must already be past the 1000 ms cue.
                Assert.True(TimeSpan.Parse(Get<ToolStripStatusLabel>(form, "toolStripStatusLabel_Playhead").Text).TotalMilliseconds > 1000);

                Call(form, "pauseButton_Click", null, EventArgs.Empty);
                double pausedMs = Global.stream.CurrentTime.TotalMilliseconds;
                Pump(300);
                Assert.Equal(PlaybackState.Paused, Form1.output.PlaybackState);
                // While paused, the position must not move during the 300 ms pump.
                Assert.Equal(pausedMs, Global.stream.CurrentTime.TotalMilliseconds);
                // A wheel step of 120 over the plot must leave the playhead line at the paused
                // time.
                Call(form, "formsPlot2_MouseWheel", null, new MouseEventArgs(MouseButtons.None, 0, 100, 100, 120));
                Assert.InRange(Get<VerticalLine>(form, "vLine_PlayHead").X * MsPerDay, pausedMs - 1, pausedMs + 1);

                // A second press of pause resumes, so the position moves on again.
                Call(form, "pauseButton_Click", null, EventArgs.Empty);
                Pump(200);
                Assert.True(Global.stream.CurrentTime.TotalMilliseconds > pausedMs);

                Call(form, "buttonStop_Click", null, EventArgs.Empty);
                // Stop sets output to null, but the playhead line stays shown.
                Assert.Null(Form1.output);
                Assert.True(Get<VerticalLine>(form, "vLine_PlayHead").IsVisible);
            }
        }

        [Fact]
        public void PlaybackStartsFromThePlayheadTheStartAndEachMarker()
        {
            using (Form1 form = OpenInEditor(Tag(MakeWav(NewFolder(), "track.wav", 3, channels: 2), AllMarkers)))
            {
                // The click puts the playhead at 1700 ms, and play from playhead starts there.
                Click(form, 1700);
                Call(form, "playButtonFromPlayhead_Click", null, EventArgs.Empty);
                Assert.InRange(Global.stream.CurrentTime.TotalMilliseconds, 1690, 1900);

                Call(form, "playFromStartButton_Click", null, EventArgs.Empty);
                Assert.InRange(Global.stream.CurrentTime.TotalMilliseconds, 0, 200);

                // Pairs each marker's play handler with the Global array holding that marker;
                // element 0 is the ms playback must start from.
                var markers = new (string Handler, int[] Ms)[]
                {
                    ("pictureBox_CuePlay_Click", Global.Meta_Cue_ms), ("pictureBox_OverlapPlay_Click", Global.Meta_CueOverlap_ms),
                    ("pictureBox_IntroPlay_Click", Global.Meta_Intro_ms), ("pictureBox_HookPlay_Click", Global.Meta_HookStart_ms),
                    ("pictureBox_HookLenPlay_Click", Global.Meta_HookLen_ms), ("pictureBox_OutroPlay_Click", Global.Meta_Outro_ms),
                    ("pictureBox_SeguePlay_Click", Global.Meta_Segue_ms)
                };
                foreach (var marker in markers)
                {
                    Call(form, marker.Handler, null, EventArgs.Empty);
                    // The range allows 10 ms before the marker and 200 ms after it for rounding
                    // and audio already played.
                    Assert.InRange(Global.stream.CurrentTime.TotalMilliseconds, marker.Ms[0] - 10, marker.Ms[0] + 200);
                }
                Call(form, "buttonStop_Click", null, EventArgs.Empty);
            }
        }

        [Fact]
        public void HookPlaysToItsEndAndHookLoopReturnsToItsStart()
        {
            using (Form1 form = OpenInEditor(Tag(MakeWav(NewFolder(), "track.wav", 3, channels: 2), ("HookStart", "1000"), ("HookLen", "400"))))
            {
                // Play Hook runs from 1000 ms and must stop on its own at the hook end, 1000 + 400
                // = 1400. After 700 ms the output is Stopped near 1400–1600 ms.
                Call(form, "buttonPlayHook_Click", null, EventArgs.Empty);
                Pump(700);
                Assert.Equal(PlaybackState.Stopped, Form1.output.PlaybackState);
                Assert.InRange(Global.stream.CurrentTime.TotalMilliseconds, 1400, 1600);

                // Positions are sampled about every 20 ms for 900 ms. The highest sample must be
                // near the hook end, and a later sample below 1200 ms shows playback jumped back
                // to the start.
                Call(form, "buttonPlayHookLoop_Click", null, EventArgs.Empty);
                var heard = new List<double>();
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (clock.ElapsedMilliseconds < 900)
                {
                    Pump(20);
                    heard.Add(Global.stream.CurrentTime.TotalMilliseconds);
                }
                Call(form, "buttonStop_Click", null, EventArgs.Empty);
                int top = heard.IndexOf(heard.Max());
                Assert.InRange(heard[top], 1350, 1600);
                Assert.Contains(heard.Skip(top), ms => ms < 1200);

                // An upper-case extension plays its hook too.
                OpenRow(form, Tag(MakeWav(NewFolder(), "TRACK.WAV", 3, channels: 2), ("HookStart", "1000"), ("HookLen", "400")));
                // Play Hook on the upper-case .WAV file must also start near 1000 ms.
                Call(form, "buttonPlayHook_Click", null, EventArgs.Empty);
                Assert.InRange(Global.stream.CurrentTime.TotalMilliseconds, 990, 1200);
                Call(form, "buttonStop_Click", null, EventArgs.Empty);
            }
        }

        [Fact]
        public void PlaybackStopsByItselfAtTheEndOfTheTrack()
        {
            using (Form1 form = OpenInEditor(MakeWav(NewFolder(), "track.wav", 0.5, channels: 2)))
            {
                // The track is only half a second long, so 1200 ms of pumping is enough for it to
                // end on its own.
                Call(form, "playFromStartButton_Click", null, EventArgs.Empty);
                Pump(1200);
                Assert.Null(Form1.output);
                Assert.Null(Global.stream);
                // When playback ends, output and stream are null and the play button is back to
                // ButtonFace.
                Assert.Equal(SystemColors.ButtonFace, Get<Button>(form, "playButton").BackColor);
            }
        }

        [Fact]
        public void AudioDeviceMenuListsTheDevicesAndSwitchingKeepsPlaying()
        {
            using (Form1 form = OpenInEditor(MakeWav(NewFolder(), "track.wav", 3, channels: 2)))
            {
                // Device entries are the menu items whose Tag is a string, which leaves out any
                // other items in that menu.
                var devices = Get<ToolStripMenuItem>(form, "audioDeviceToolStripMenuItem").DropDownItems
                    .OfType<ToolStripMenuItem>().Where(item => item.Tag is string).ToList();
                Assert.Equal(new[] { "MME: (Windows Default)", "MME: Null output device" }, devices.Select(item => item.Text));
                Assert.True(devices[0].Checked);

                Call(form, "playFromStartButton_Click", null, EventArgs.Empty);
                Pump(200);
                // Switching device while playing must keep playing past the 200 ms already played,
                // and it stores the choice in Settings.ini under Main.
                devices[1].PerformClick();
                Pump(200);
                Assert.True(devices[1].Checked);
                Assert.Equal(PlaybackState.Playing, Form1.output.PlaybackState);
                Assert.True(Global.stream.CurrentTime.TotalMilliseconds > 250);
                Assert.Equal("MME: Null output device", new IniFile("Settings.ini").Read("OutputDevice", "Main"));
                Call(form, "buttonStop_Click", null, EventArgs.Empty);
                // Switching back to the first device restores the stored setting that later tests
                // read.
                devices[0].PerformClick();
            }
        }

        [Fact]
        public void SwitchingTrackWithUnsavedChangesAsksAndCancelKeepsTheTrack()
        {
            string first = Tag(MakeWav(NewFolder(), "track.wav", 2, channels: 2), ("Cue", "500"));
            string second = Tag(MakeWav(NewFolder(), "track.wav", 2, channels: 2), ("Cue", "800"));
            using (Form1 form = OpenInEditor(first))
            {
                Get<TextBox>(form, "itemText_Cue").Text = "00:00:01.000";

                // Cancel must leave the first track both shown and selected.
                List<string> asked = TestSupport.AnswerMessageBoxes(() => OpenRow(form, second), DialogResult.Cancel);
                Assert.Contains("You have changes", Assert.Single(asked));
                Assert.Equal(first, Get<TextBox>(form, "textBox_CurrentFile").Text);
                Assert.Equal(first, form.global_File_selected);

                // Yes saves the changes into the track they were made on, then opens the other one.
                Global.numberofsaves = 0; // a session of its own: the first save of five unregistered
                // Yes writes Cue 1000 into the first file, as ReadItem shows, before the second
                // file opens with its own Cue of 800.
                TestSupport.AnswerMessageBoxes(() => OpenRow(form, second), DialogResult.Yes);
                Assert.Equal(second, Get<TextBox>(form, "textBox_CurrentFile").Text);
                Assert.Equal("00:00:00.800", Get<TextBox>(form, "itemText_Cue").Text);
                Assert.Equal("1000", ReadItem(first, "Cue"));
                Assert.Equal("800", ReadItem(second, "Cue"));
            }
        }

        [Fact]
        public void TimeTextIsParsedAndFormatted()
        {
            // ParseTimeString and ConvertMillisecondsToFormatted are private static methods, so
            // reflection is used to reach them.
            Func<string, TimeSpan> parse = text => (TimeSpan)typeof(Form1).GetMethod("ParseTimeString", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { text });
            Func<double, string> format = ms => (string)typeof(Form1).GetMethod("ConvertMillisecondsToFormatted", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { ms });

            // A bare number is ms. "00:01:02.345" is 60000 + 2000 + 345 = 62345 ms. "1:02" gives
            // TimeSpan.MinValue.
            Assert.Equal(2500, parse("2500").TotalMilliseconds);
            Assert.Equal(62345, parse("00:01:02.345").TotalMilliseconds);
            Assert.Equal(TimeSpan.MinValue, parse("1:02"));
            // 3723004 ms is 1 h, 2 min, 3 s and 4 ms; NaN formats as an empty string.
            Assert.Equal("01:02:03.004", format(3723004));
            Assert.Equal("", format(double.NaN));
            // ParseCueMs rounds 4999.7 to 5000, and text that is not a number gives 0.
            Assert.Equal(5000, Form1.ParseCueMs("4999.7"));
            Assert.Equal(0, Form1.ParseCueMs("none"));
        }

        [Fact]
        public void SetPositionKeepsToWholeBlocksWithinTheStream()
        {
            using (var reader = new WaveFileReader(MakeWav(NewFolder(), "track.wav", 1, channels: 2)))
            {
                // The stream is 176400 bytes for one second, and positions snap down to whole
                // 4-byte blocks: 1003 becomes 1000.
                reader.SetPosition(1003L);
                Assert.Equal(1000, reader.Position);
                // Negative positions clamp to 0 and positions past the end clamp to the length,
                // 176400.
                reader.SetPosition(-8L);
                Assert.Equal(0, reader.Position);
                reader.SetPosition(10000000L);
                Assert.Equal(176400, reader.Position);
                // 0.25 gives 44100, a quarter of the 176400 bytes.
                reader.SetPosition(0.25);
                Assert.Equal(44100, reader.Position);
            }
        }

        /// <summary>
        /// Shows a main window as Program.Main does, lists the file in the grid and double-clicks its
        /// row. Unless wave is false, View > dB Levels is chosen first, which loads fastest.
        /// </summary>
        internal static Form1 OpenInEditor(string path, bool wave = true)
        {
            AppPaths.MigrateLegacyFiles();
            var form = new Form1();
            form.Show();
            Application.DoEvents();
            if (wave)
            {
                // dB Levels is chosen before the row opens, so the first load is already drawn in
                // that view.
                Call(form, "dBLevelsToolStripMenuItem_Click", null, EventArgs.Empty);
            }
            OpenRow(form, path);
            return form;
        }

        private static void OpenRow(Form1 form, string path)
        {
            DataGridView grid = form.dataGridView_MAIN_Filelist;
            DataGridViewRow row = grid.Rows[grid.Rows.Add()];
            row.Cells["_main_Full_Path"].Value = path;
            // The double-click handler gets the grid as sender and column 1 of the new row, and
            // DoEvents then lets the load's queued messages run.
            Call(form, "dataGridView_MAIN_Filelist_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, row.Index));
            Application.DoEvents();
        }

        private static Plot Plot(Form1 form)
        {
            return Get<FormsPlot>(form, "formsPlot2").Plot;
        }

        private static string Picture(Form1 form)
        {
            // Hashing a 400×200 render with SHA1 lets two pictures be compared as short strings.
            using (var sha = SHA1.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Plot(form).GetImage(400, 200).GetImageBytes()));
            }
        }

        /// <summary>
        /// A left click (press and release) on the plot at the given time.
        /// </summary>
        private static void Click(Form1 form, double ms)
        {
            // The time is turned into days for the plot, and y 0.5 picks a point on it. Press and
            // release use the same event, so both happen at one pixel.
            Pixel at = Plot(form).GetPixel(new Coordinates(ms / MsPerDay, 0.5));
            var e = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(at.X), (int)at.Y, 0);
            Call(form, "formsPlot2_MouseDown", Get<FormsPlot>(form, "formsPlot2"), e);
            Call(form, "formsPlot2_MouseUp", Get<FormsPlot>(form, "formsPlot2"), e);
        }

        /// <summary>
        /// Presses the left button on the plot at one time, moves through the others in turn and
        /// releases it at the last.
        /// </summary>
        private static void Drag(Form1 form, double fromMs, params double[] toMs)
        {
            FormsPlot plot = Get<FormsPlot>(form, "formsPlot2");
            Pixel from = Plot(form).GetPixel(new Coordinates(fromMs / MsPerDay, 0.5));
            // Down and up events carry a click count of 1 and the moves 0, and up comes at the
            // last point reached.
            Call(form, "formsPlot2_MouseDown", plot, new MouseEventArgs(MouseButtons.Left, 1, (int)from.X, (int)from.Y, 0));
            Pixel to = from;
            foreach (double ms in toMs)
            {
                to = Plot(form).GetPixel(new Coordinates(ms / MsPerDay, 0.5));
                Call(form, "formsPlot2_MouseMove", plot, new MouseEventArgs(MouseButtons.Left, 0, (int)to.X, (int)to.Y, 0));
            }
            Call(form, "formsPlot2_MouseUp", plot, new MouseEventArgs(MouseButtons.Left, 1, (int)to.X, (int)to.Y, 0));
        }

        /// <summary>
        /// Holds or releases Ctrl in Mono's X11 keyboard state, which Control.ModifierKeys reads.
        /// </summary>
        private static void HoldCtrl(bool down)
        {
            // Reaches the private XplatUIX11.Keyboard object and its key_state_table byte array;
            // 0x80 marks Ctrl as pressed and 0 as released.
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keyboard);
            keys[(int)Keys.ControlKey] = (byte)(down ? 0x80 : 0);
        }

        /// <summary>
        /// Runs the window's messages (and so its timers) for the given time.
        /// </summary>
        internal static void Pump(int ms)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < ms)
            {
                // DoEvents runs queued messages and timer ticks, and the 10 ms sleep lets audio
                // play without a busy loop.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        internal static T Get<T>(Form1 form, string field)
        {
            // Finds public and private instance fields alike; T must match the field's type or the
            // cast throws.
            return (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        internal static object Call(Form1 form, string method, params object[] args)
        {
            // The method is looked up by name alone, so an overloaded name would throw
            // AmbiguousMatchException.
            return typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(form, args);
        }
    }
}

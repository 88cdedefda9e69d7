/*
 * Shows a spectrogram behind the two waveform plots on formsPlot2, keeps the marker lines and
 * spans on that plot in step with their text fields, and drives the colormap menu, the file-list
 * filter and row loading. The overlay switch resets the waveforms to full height and blends the
 * cached base bitmap (spectralBaseBitmap) into Global.tempbmp. It puts the result in imgTop as an
 * image spanning the whole track, then rebuilds the marker lines. The mix slider re-blends the
 * same cached bitmap in place, and lastSpectralAlphaApplied records the alpha last baked in so
 * that small slider moves skip the work; -1 forces the next rebake. Each colormap item asks about
 * unsaved changes first, then clears every colormap check, checks itself and redraws.
 */
using System.Windows.Forms.VisualStyles;
using NAudio.Wave;
using ScottPlot;
using ScottPlot.Plottables;
using TagLib;

namespace VisualSegueEditorv2 {
    public partial class Form1 : Form {
        /// <summary>
        /// Returns false without touching the plot when either waveform is missing or
        /// EnsureSpectralBuilt fails; otherwise returns true once the new image, wave alpha and
        /// markers are in place and the plot has been refreshed.
        /// </summary>
        private bool SwitchToOverlayViewLightweight() {
            if (dataX1_plot == null || dataX2_plot == null) return false;
            if (!EnsureSpectralBuilt()) return false;

            // Undoes the half-height layout set by ApplySplitLayout, so both waveforms are drawn
            // over the full image height instead of the upper half.
            ResetSplitLayout();

            dataX1_plot.IsVisible = true;
            dataX2_plot.IsVisible = true;

            // The image spans the whole track on the time axis, whatever part of it is zoomed into
            // view; for a 180 s track the image covers 0..180 s on X and 0..1 on Y.
            double audioLen = Global.SampleMaxLimit_Calculated;

            // The previous image is removed before a new one is added, so repeated switches leave
            // only one spectral image in the plot.
            formsPlot2.Plot.Remove(imgTop);

            var spectralRect = new CoordinateRect(0, audioLen, 0, 1);

            // The old blended bitmap is released before Global.tempbmp is replaced; any exception
            // from Dispose is swallowed so the rebuild still goes ahead.
            try { Global.tempbmp?.Dispose(); } catch { }

            // Blending works from the cached base bitmap, which stays unmodified so later rebakes
            // can start from it again.
            Global.tempbmp = BlendSpectralForMix(spectralBaseBitmap);
            imgTop = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, spectralRect);
            SendSpectralImageToBack(imgTop);
            imgTop.AntiAlias = true;

            // This runs after SendSpectralImageToBack as well, so the image sits behind the
            // waveforms when they are drawn.
            formsPlot2.Plot.MoveToBack(imgTop);
            ApplyWaveAlpha();
            // Stores the mix alpha baked into this image, so RebakeSpectralWithMix skips
            // rebuilding until the target differs from it by at least 0.01.
            lastSpectralAlphaApplied = MixSpectralAlpha();

            // Marker lines are removed and re-added after the image has been added.
            refresh_v_lines();
            formsPlot2.Refresh();

            // Forces a full collection and waits for finalizers so memory from the discarded
            // bitmap is reclaimed before the method returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return true;
        }

        /// <summary>
        /// Rebuilds the unblended base bitmap from Global.sg at the current intensity trackbar
        /// value. When Global.sg is null it returns at once and leaves any existing cache and alpha
        /// marker as they were.
        /// </summary>
        private void RefreshSpectralCache() {
            if (Global.sg == null) return;

            spectralBaseBitmap?.Dispose();
            spectralBaseBitmap = Global.sg.GetBitmap(
                trackBarSpectral_Intensity.Value,
                false, 1, false, false);
            // -1 can never be within 0.01 of a real alpha, so the next RebakeSpectralWithMix
            // always re-blends the new base.
            lastSpectralAlphaApplied = -1;
        }
        /// <summary>
        /// Re-blends the cached base into the existing imgTop rather than adding a new plottable,
        /// so the image keeps its place in the plot. Returns with no change when there is no image
        /// yet, or when the cache can't be built because Global.sg is null.
        /// </summary>
        private void RebakeSpectralWithMix() {
            if (imgTop == null) {
                return;
            }
            if (spectralBaseBitmap == null) {
                RefreshSpectralCache();
            }
            if (spectralBaseBitmap == null) {
                return;
            }
            // With the dB spectral menu item unchecked the target is fixed at 1.0. Example: if
            // 0.50 was last applied, a target of 0.505 differs by 0.005 and is skipped, while 0.52
            // triggers a rebuild.
            double targetAlpha = (dBSpectralToolStripMenuItem.Checked) ? MixSpectralAlpha() : 1.0;
            if (lastSpectralAlphaApplied >= 0 && Math.Abs(targetAlpha - lastSpectralAlphaApplied) < 0.01) {
                return;
            }

            try { Global.tempbmp?.Dispose(); } catch { }

            Global.tempbmp = BlendSpectralForMix(spectralBaseBitmap);
            // Swapping the Image property replaces the bitmap on the same plottable, so nothing
            // has to be removed or re-added.
            imgTop.Image = Global.tempbmp;
            imgTop.AntiAlias = true;
            lastSpectralAlphaApplied = targetAlpha;
        }


        /// <summary>
        /// Each waveform value y is drawn at 0.5·y + 0.5, so 0 lands at 0.5 and 1.0 stays at 1.0,
        /// squeezing the trace into half the height. Alpha is also forced back to fully opaque.
        /// </summary>
        private void ApplySplitLayout() {
            if (dataX1_plot != null) {
                dataX1_plot.Data.YScale = 0.5;
                dataX1_plot.Data.YOffset = 0.5;
                dataX1_plot.Color = dataX1_plot.Color.WithAlpha(1.0);
            }
            if (dataX2_plot != null) {
                dataX2_plot.Data.YScale = 0.5;
                dataX2_plot.Data.YOffset = 0.5;
                dataX2_plot.Color = dataX2_plot.Color.WithAlpha(1.0);
            }
        }

        /// <summary>
        /// Restores scale 1 and offset 0 for whichever waveforms exist; unlike ApplySplitLayout it
        /// leaves the colour alpha alone.
        /// </summary>
        private void ResetSplitLayout() {
            if (dataX1_plot != null) {
                dataX1_plot.Data.YScale = 1.0;
                dataX1_plot.Data.YOffset = 0.0;
            }
            if (dataX2_plot != null) {
                dataX2_plot.Data.YScale = 1.0;
                dataX2_plot.Data.YOffset = 0.0;
            }
        }

        /// <summary>
        /// Ignored unless the dB spectral item is checked. Wave alpha is applied first, then the
        /// image is rebaked (possibly skipped for a change under 0.01), and one refresh shows both.
        /// </summary>
        private void trackBarSpectralWaveMix_Scroll(object sender, EventArgs e) {
            if (!dBSpectralToolStripMenuItem.Checked) {
                return;
            }
            ApplyWaveAlpha();
            RebakeSpectralWithMix();
            formsPlot2.Refresh();
        }

        /// <summary>
        /// Runs the same steps as the scroll handler once the mouse is released on the slider.
        /// </summary>
        private void trackBarSpectralWaveMix_MouseUp(object sender, MouseEventArgs e) {
            if (!dBSpectralToolStripMenuItem.Checked) {
                return;
            }
            ApplyWaveAlpha();
            RebakeSpectralWithMix();
            formsPlot2.Refresh();
        }

        /// <summary>
        /// Enables the tag text boxes and, for each of the seven markers (cue, overlap, intro, hook
        /// start, hook length, outro, segue), its time field, remove and set buttons, and play and
        /// marker picture boxes. Nothing in this method disables them again.
        /// </summary>
        public void activateButtonsAfterLoad() {
            textBox_SongTitle.Enabled = true;
            textBox_ArtistName.Enabled = true;
            textBox_AlbumName.Enabled = true;
            textBox_CurrentFile.Enabled = true;
            itemText_Cue.Enabled = true;
            itemText_CueOverLap.Enabled = true;
            itemText_Intro.Enabled = true;
            itemText_HookStart.Enabled = true;
            itemText_HookLen.Enabled = true;
            itemText_Outro.Enabled = true;
            itemText_Segue.Enabled = true;
            buttonRemoveTimeCue.Enabled = true;
            buttonRemoveTimeOverLap.Enabled = true;
            buttonRemoveTimeIntro.Enabled = true;
            buttonRemoveTimeHookStart.Enabled = true;
            buttonRemoveTimeHookLen.Enabled = true;
            buttonRemoveTimeOutro.Enabled = true;
            buttonRemoveTimeSegue.Enabled = true;
            buttonSetCue.Enabled = true;
            buttonSetOverlap.Enabled = true;
            buttonSetIntro.Enabled = true;
            buttonSetHookStart.Enabled = true;
            buttonSetHookLen.Enabled = true;
            buttonSetOutro.Enabled = true;
            buttonSetSegue.Enabled = true;
            pictureBox_CuePlay.Enabled = true;
            pictureBox_OverlapPlay.Enabled = true;
            pictureBox_IntroPlay.Enabled = true;
            pictureBox_HookPlay.Enabled = true;
            pictureBox_HookLenPlay.Enabled = true;
            pictureBox_OutroPlay.Enabled = true;
            pictureBox_SeguePlay.Enabled = true;
            pictureBox_CueMarker.Enabled = true;
            pictureBox_OverlapMarker.Enabled = true;
            pictureBox_IntroMarker.Enabled = true;
            pictureBox_HookMarker.Enabled = true;
            pictureBox_HookLenMarker.Enabled = true;
            pictureBox_OutroMarker.Enabled = true;
            pictureBox_SegueMarker.Enabled = true;
        }

        /// <summary>
        /// Removes the seven marker lines and two spans and re-creates them with their labels,
        /// colours and drag settings. Because they are added again here, they come after any
        /// plottable added since, such as a new spectral image, in the plot's list.
        /// </summary>
        private void refresh_v_lines() {
            formsPlot2.Plot.Remove(vLine_cue);
            formsPlot2.Plot.Remove(vLine_overlap);
            formsPlot2.Plot.Remove(vLine_intro);
            formsPlot2.Plot.Remove(vLine_hook_start);
            formsPlot2.Plot.Remove(vLine_hook_len);
            formsPlot2.Plot.Remove(vLine_outro);
            formsPlot2.Plot.Remove(vLine_segue);
            formsPlot2.Plot.Remove(vLineCueMinus);
            formsPlot2.Plot.Remove(vLineHookSpan);

            // The old line's X is evaluated as the argument before the field is reassigned, so
            // each re-created marker keeps its previous position.
            vLine_cue = formsPlot2.Plot.Add.VerticalLine(vLine_cue.X);
            vLine_cue.Label.Text = "Cue";
            vLine_cue.Color = ScottPlot.Color.FromHex("#FF0000");
            vLine_cue.LineWidth = 3;
            vLine_cue.IsVisible = true;
            vLine_cue.IsDraggable = true;

            vLine_overlap = formsPlot2.Plot.Add.VerticalLine(vLine_overlap.X);
            vLine_overlap.Label.Text = "Overlap";
            vLine_overlap.Color = ScottPlot.Color.FromHex("#0081B9"); ;
            vLine_overlap.LineWidth = 3;
            vLine_overlap.IsDraggable = true;

            vLine_intro = formsPlot2.Plot.Add.VerticalLine(vLine_intro.X);
            vLine_intro.Label.Text = "Intro";
            vLine_intro.Color = ScottPlot.Color.FromHex("#00B9B4"); ;
            vLine_intro.LineWidth = 3;
            vLine_intro.IsDraggable = true;

            vLine_hook_start = formsPlot2.Plot.Add.VerticalLine(vLine_hook_start.X);
            vLine_hook_start.Label.Text = "Hook Start";
            vLine_hook_start.Color = ScottPlot.Color.FromHex("#6C76F8"); ;
            vLine_hook_start.LineWidth = 3;
            vLine_hook_start.IsDraggable = true;

            vLine_hook_len = formsPlot2.Plot.Add.VerticalLine(vLine_hook_len.X);
            vLine_hook_len.Label.Text = "Hook Out";
            vLine_hook_len.Color = ScottPlot.Color.FromHex("#B900B4");
            vLine_hook_len.LineWidth = 3;
            vLine_hook_len.IsDraggable = true;

            vLine_outro = formsPlot2.Plot.Add.VerticalLine(vLine_outro.X);
            vLine_outro.Label.Text = "Outro";
            vLine_outro.Color = ScottPlot.Color.FromHex("#1BB900");
            vLine_outro.LineWidth = 3;
            vLine_outro.IsDraggable = true;

            vLine_segue = formsPlot2.Plot.Add.VerticalLine(vLine_segue.X);
            vLine_segue.Label.Text = "Segue";
            vLine_segue.Color = ScottPlot.Color.FromHex("#0055B9");
            vLine_segue.LineWidth = 3;
            vLine_segue.IsDraggable = true;

            // The cue span always starts at 0 and keeps its old right edge, while the hook span
            // keeps both edges; neither span can be dragged.
            vLineCueMinus = formsPlot2.Plot.Add.HorizontalSpan(0, vLineCueMinus.X2);
            vLineCueMinus.Label.Text = "vLineCueMinus";
            vLineCueMinus.IsDraggable = false;
            vLineCueMinus.LineColor = ScottPlot.Color.FromHex("#00FFFF");
            vLineCueMinus.FillStyle.Color = ScottPlot.Color.FromHex("#00FFFF").WithAlpha(.2);

            vLineHookSpan = formsPlot2.Plot.Add.HorizontalSpan(vLineHookSpan.X1, vLineHookSpan.X2);
            vLineHookSpan.LineColor = ScottPlot.Color.FromHex("#00FFFF");
            vLineHookSpan.FillStyle.Color = ScottPlot.Color.FromHex("#00FFFF").WithAlpha(.2);
            vLineHookSpan.Label.Text = "vLineHookSpan";
            vLineHookSpan.IsDraggable = false;

            // A marker is hidden when its field is empty or reads exactly 00:00:00.000; hiding the
            // cue also hides its span.
            if (itemText_Cue.Text == "" || itemText_Cue.Text == "00:00:00.000") {
                vLine_cue.IsVisible = false;
                vLineCueMinus.IsVisible = false;
            }
            if (itemText_CueOverLap.Text == "" || itemText_CueOverLap.Text == "00:00:00.000") {
                vLine_overlap.IsVisible = false;
            }
            if (itemText_Intro.Text == "" || itemText_Intro.Text == "00:00:00.000") {
                vLine_intro.IsVisible = false;
            }
            // Hook start and hook length are hidden only when their field is empty, so an all-zero
            // time still shows. Either one being empty hides the hook span.
            if (itemText_HookStart.Text == "") {
                Global.ShowDebug("test 1");
                vLine_hook_start.IsVisible = false;
                vLineHookSpan.IsVisible = false;
            }
            if (itemText_HookLen.Text == "") {
                Global.ShowDebug("test 1a");
                vLine_hook_len.IsVisible = false;
                vLineHookSpan.IsVisible = false;
            }
            if (itemText_Outro.Text == "" || itemText_Outro.Text == "00:00:00.000") {
                vLine_outro.IsVisible = false;
            }
            if (itemText_Segue.Text == "" || itemText_Segue.Text == "00:00:00.000") {
                vLine_segue.IsVisible = false;
            }
            // The playhead is made visible whatever the marker fields hold.
            vLine_PlayHead.IsVisible = true;
        }

        /// <summary>
        /// Empty event handlers: raising these events has no effect.
        /// </summary>
        private void label_WelcomeText_Click(object sender, EventArgs e) {

        }

        private void checkBox_LoadWave_CheckedChanged(object sender, EventArgs e) {

        }

        private void checkBox_includeSubFolders_CheckedChanged(object sender, EventArgs e) {

        }

        private void textBox_CurrentFile_TextChanged(object sender, EventArgs e) {

        }

        private void label4_Click(object sender, EventArgs e) {

        }

        private void label3_Click(object sender, EventArgs e) {

        }

        private void label2_Click(object sender, EventArgs e) {

        }

        private void pictureBox_ScottPlot_Mouse_Cursor_Click(object sender, EventArgs e) {

        }

        private void label15_Click(object sender, EventArgs e) {

        }

        private void itemText_HookStart_TextChanged_1(object sender, EventArgs e) {

        }

        private void label12_Click(object sender, EventArgs e) {

        }

        private void itemText_Intro_TextChanged_1(object sender, EventArgs e) {

        }

        private void label7_Click(object sender, EventArgs e) {

        }

        /// <summary>
        /// The two playback-mode items are kept mutually exclusive by setting both checks by hand.
        /// </summary>
        private void fullSongToolStripMenuItem_Click(object sender, EventArgs e) {
            fullSongToolStripMenuItem.Checked = true;
            introModeToolStripMenuItem.Checked = false;
        }

        private void introModeToolStripMenuItem_Click_1(object sender, EventArgs e) {
            fullSongToolStripMenuItem.Checked = false;
            introModeToolStripMenuItem.Checked = true;
        }

        /// <summary>
        /// Goes ahead only when check_files_for_spectral_changes returns 1; a Cancel returns 3 and
        /// leaves everything as it was. It then disables saving, hides cue points and clears every
        /// colormap check before checking this one, so exactly one is checked when
        /// update_Spectral_Intensity redraws.
        /// </summary>
        private void argoToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); argoToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence as the argo handler, selecting the blues colormap.
        /// </summary>
        private void bluesToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); bluesToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting greyscale.
        /// </summary>
        private void greyscaleToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); greyscaleToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting inverted greyscale.
        /// </summary>
        private void greyscaleInvertedToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); greyscaleInvertedToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting greens.
        /// </summary>
        private void greensToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); greensToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting inferno.
        /// </summary>
        private void infernoToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); infernoToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting lopora.
        /// </summary>
        private void loporaToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); loporaToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting magma.
        /// </summary>
        private void magmaToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); magmaToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting plasma.
        /// </summary>
        private void plasmaToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); plasmaToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting turbo.
        /// </summary>
        private void turboToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); turboToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Same sequence, selecting viridis.
        /// </summary>
        private void viridisToolStripMenuItem_Click(object sender, EventArgs e) {
            if (check_files_for_spectral_changes() == 1) {
                button_APE_SaveData.Enabled = false;
                HideCuePoints();
                reset_spectral_menu(); viridisToolStripMenuItem.Checked = true;
                update_Spectral_Intensity();
                reset_SaveButton();
            }
        }

        /// <summary>
        /// Puts the save button back to the default colour and disables it; Refresh repaints it at
        /// once instead of waiting for the next paint.
        /// </summary>
        public void reset_SaveButton() {
            button_APE_SaveData.BackColor = SystemColors.Control;
            button_APE_SaveData.Refresh();
            button_APE_SaveData.Enabled = false;
        }

        /// <summary>
        /// A LightPink save button marks unsaved changes. Without that colour the method returns 1
        /// at once, with no prompt. Yes and No both return 1 and Cancel returns 3.
        /// </summary>
        private int check_files_for_spectral_changes() {

            if (button_APE_SaveData.BackColor == System.Drawing.Color.LightPink) {
                DialogResult dialogResult = MessageBox.Show("You have changes to your current audio file. Do you wish to save the changes (Yes) and swap to the new Spectral Colour, or ignore those changes and just change the Spectral Colour? (No). Clicking on cancel will let you continue making changes to the current file.", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (dialogResult == DialogResult.Yes) {
                    // The save runs in beta mode, when registered is 1, or while numberofsaves is
                    // at most 4. Example: at 4 the save runs and the counter becomes 5, so the
                    // next unregistered Yes skips the save.
                    if (BetaManager.IsBetaMode) {
                        SaveAPE_Data();
                    } else {
                        if (Global.registered == 1) {
                            SaveAPE_Data();
                        } else {
                            if (Global.numberofsaves <= 4) {
                                SaveAPE_Data();
                            }
                        }
                    }
                    // The counter is incremented on every Yes, whether or not a save ran above.
                    Global.numberofsaves++;
                    buttonPlayHook.BackColor = SystemColors.ButtonFace;
                    // An empty Color lets the control fall back to its default fore colour.
                    buttonPlayHook.ForeColor = new System.Drawing.Color();
                    buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
                    buttonPlayHookLoop.ForeColor = new System.Drawing.Color();
                    playButton.BackColor = SystemColors.ButtonFace;
                    playButton.ForeColor = new System.Drawing.Color();
                    pauseButton.BackColor = SystemColors.ButtonFace;
                    pauseButton.ForeColor = new System.Drawing.Color();
                    buttonPlayHook.BackColor = SystemColors.ButtonFace;
                    buttonPlayHook.ForeColor = new System.Drawing.Color();
                    button_APE_SaveData.BackColor = SystemColors.Control;
                    button_APE_SaveData.Refresh();
                    pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
                    vLine_PlayHead.IsVisible = false;
                    return 1;
                } else if (dialogResult == DialogResult.No) {
                    // No discards the pending-change colour without saving, so the next check
                    // proceeds silently.
                    button_APE_SaveData.BackColor = SystemColors.Control;
                    button_APE_SaveData.Refresh();
                    return 1;
                } else if (dialogResult == DialogResult.Cancel) {
                    return 3;
                }
            }
            return 1;
        }

        /// <summary>
        /// Unchecks all eleven colormap items; each colormap handler then checks only its own.
        /// </summary>
        private void reset_spectral_menu() {
            argoToolStripMenuItem.Checked = false;
            bluesToolStripMenuItem.Checked = false;
            greyscaleToolStripMenuItem.Checked = false;
            greyscaleInvertedToolStripMenuItem.Checked = false;
            greensToolStripMenuItem.Checked = false;
            infernoToolStripMenuItem.Checked = false;
            loporaToolStripMenuItem.Checked = false;
            magmaToolStripMenuItem.Checked = false;
            plasmaToolStripMenuItem.Checked = false;
            turboToolStripMenuItem.Checked = false;
            viridisToolStripMenuItem.Checked = false;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e) {

        }

        private void toolStripStatusLabel6_Click(object sender, EventArgs e) {

        }

        private void timer30Seconds_Tick(object sender, EventArgs e) {

        }

        /// <summary>
        /// Re-runs the filter on every edit of the filter box.
        /// </summary>
        private void textBox_Filter_TextChanged(object sender, EventArgs e) {
            TextBoxFilterRun();
        }

        /// <summary>
        /// Matches case-insensitively by upper-casing both the trimmed filter and each cell's text,
        /// then testing for a substring. Example: " beat " becomes "BEAT" and matches a title
        /// "Heartbeat". An empty or blank filter shows every row. A row is hidden when no listed
        /// cell contains the filter, including when all of those cells are null.
        /// </summary>
        public void TextBoxFilterRun() { 
            string filter = textBox_Filter.Text.ToUpper().Trim();

            if (string.IsNullOrEmpty(filter)) {
                foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows) {
                    row.Visible = true;
                }
                return;
            }

            string[] filterColumns = new string[] {
                "_main_Filename", "ColumnSPLTagVersion", "ColumnDateFrom", "ColumnDateTo",
                "_main_Title", "_main_Artist", "_main_Album", "_main_Length",
                "_main_Cue", "_main_Overlap", "_main_Intro", "_main_HookStart",
                "_main_HookLength", "_main_Outro", "_main_Segue", "_main_Full_Path"
            };

            foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows) {
                // The grid's new-row placeholder is skipped, so its visibility is never changed.
                if (row.IsNewRow) continue;

                bool match = false;

                foreach (string columnName in filterColumns) {
                    DataGridViewCell cell = row.Cells[columnName];
                    if (cell?.Value == null) continue;

                    if (cell.Value.ToString().ToUpper().Contains(filter)) {
                        match = true;
                        break;
                    }
                }

                row.Visible = match;
            }
        }

        private void dataGridView_MAIN_Filelist_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            // RowIndex -1 is the column header row, so header double-clicks are ignored.
            if (e.RowIndex > -1) {
                DataGridViewRow clickedRow = dataGridView_MAIN_Filelist.Rows[e.RowIndex];
                // The grid is disabled while the file loads so further clicks can't start another
                // load, and is enabled again once LoadFilesFromListView returns.
                dataGridView_MAIN_Filelist.Enabled = false;
                global_File_selected = clickedRow.Cells["_main_Full_Path"].Value.ToString();
                LoadFilesFromListView();
                dataGridView_MAIN_Filelist.Enabled = true;
            }
        }
    }

    
}

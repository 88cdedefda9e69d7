/*
 * Partial Form1 code that resets the cue-marker and playback controls and loads the selected audio
 * file into the formsPlot2 chart. UpdateGraph takes its path from global_File_selected and sets
 * the bottom axis to show times. When either spectral menu item is checked, it draws a spectrogram
 * image behind the plot. It then reads cue points and, only if that read returns nonzero, enables
 * the playback controls and refreshes the plot. resetAllButtonsToDefault restores control colors
 * and clears slot 0 of each Global.Meta_* array, and LoadFilesFromListView forwards to
 * LoadSelectedFile.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VisualSegueEditorv2;

public partial class Form1 : Form
{
    /// <summary>
    /// Re-enables the seven Set buttons, returns buttons and the three tag text boxes to system
    /// colors, then clears the cached cue data.
    /// </summary>
    private void resetAllButtonsToDefault()
    {
        buttonSetCue.Enabled = true;
        buttonSetOverlap.Enabled = true;
        buttonSetIntro.Enabled = true;
        buttonSetHookStart.Enabled = true;
        buttonSetHookLen.Enabled = true;
        buttonSetOutro.Enabled = true;
        buttonSetSegue.Enabled = true;
        buttonSetCue.BackColor = SystemColors.ButtonFace;
        buttonSetCue.ForeColor = default(Color);
        buttonSetCue.UseVisualStyleBackColor = false;
        buttonSetOverlap.BackColor = SystemColors.ButtonFace;
        buttonSetOverlap.ForeColor = default(Color);
        buttonSetOverlap.UseVisualStyleBackColor = false;
        buttonSetIntro.BackColor = SystemColors.ButtonFace;
        buttonSetIntro.ForeColor = default(Color);
        buttonSetIntro.UseVisualStyleBackColor = false;
        buttonSetHookStart.BackColor = SystemColors.ButtonFace;
        buttonSetHookStart.ForeColor = default(Color);
        buttonSetHookStart.UseVisualStyleBackColor = false;
        buttonSetHookLen.BackColor = SystemColors.ButtonFace;
        buttonSetHookLen.ForeColor = default(Color);
        buttonSetHookLen.UseVisualStyleBackColor = false;
        buttonSetOutro.BackColor = SystemColors.ButtonFace;
        buttonSetOutro.ForeColor = default(Color);
        buttonSetOutro.UseVisualStyleBackColor = false;
        buttonSetSegue.BackColor = SystemColors.ButtonFace;
        buttonSetSegue.ForeColor = default(Color);
        playButton.BackColor = SystemColors.ButtonFace;
        playButton.ForeColor = default(Color);
        playButton.UseVisualStyleBackColor = false;
        pauseButton.BackColor = SystemColors.ButtonFace;
        pauseButton.ForeColor = default(Color);
        pauseButton.UseVisualStyleBackColor = false;
        buttonPlayHook.BackColor = SystemColors.ButtonFace;
        buttonPlayHook.ForeColor = default(Color);
        buttonPlayHook.UseVisualStyleBackColor = false;
        buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
        buttonPlayHookLoop.ForeColor = default(Color);
        buttonPlayHookLoop.UseVisualStyleBackColor = false;
        buttonStop.BackColor = SystemColors.ButtonFace;
        buttonStop.ForeColor = default(Color);
        buttonStop.UseVisualStyleBackColor = false;
        button_APE_SaveData.BackColor = SystemColors.ButtonFace;
        button_APE_SaveData.ForeColor = default(Color);
        textBox_SongTitle.BackColor = SystemColors.Window;
        textBox_ArtistName.BackColor = SystemColors.Window;
        textBox_AlbumName.BackColor = SystemColors.Window;
        // Only index 0 of each Meta array is cleared: milliseconds become 0 and time strings
        // become empty, and any other slots keep their values.
        Global.Meta_Intro_ms[0] = 0;
        Global.Meta_CueDB_ms[0] = 0;
        Global.Meta_Cue_ms[0] = 0;
        Global.Meta_CueOverlap_ms[0] = 0;
        Global.Meta_Segue_ms[0] = 0;
        Global.Meta_Outro_ms[0] = 0;
        Global.Meta_HookStart_ms[0] = 0;
        Global.Meta_HookLen_ms[0] = 0;
        Global.Meta_Intro_time[0] = "";
        Global.Meta_CueDB_time[0] = "";
        Global.Meta_Cue_time[0] = "";
        Global.Meta_CueOverlap_time[0] = "";
        Global.Meta_Segue_time[0] = "";
        Global.Meta_Outro_time[0] = "";
        Global.Meta_HookStart_time[0] = "";
        Global.Meta_HookLen_time[0] = "";
    }

    private void UpdateGraph()
    {
        // Every later read in this method, including the samples and the cue points, uses this
        // path.
        Audio_Filename1 = global_File_selected;
        textBox_CurrentFile.Text = Audio_Filename1;
        // The plot stays disabled while loading and is re-enabled only at the end, so either early
        // return leaves it disabled.
        formsPlot2.Enabled = false;
        var file = TagLib.File.Create(Audio_Filename1);
        formsPlot2.Plot.Axes.DateTimeTicksBottom();
        // Before each render, every bottom tick label is rewritten by treating its position as an
        // OLE Automation date; a position of 0.5 becomes "12:00:00.000".
        formsPlot2.Plot.RenderManager.RenderStarting += delegate (object s, ScottPlot.RenderPack e)
        {
            var ticks = formsPlot2.Plot.Axes.Bottom.TickGenerator.Ticks;
            for (int i = 0; i < ticks.Length; i++)
            {
                DateTime dateTime = DateTime.FromOADate(ticks[i].Position);
                string label = dateTime.ToString("HH:mm:ss.fff");
                ticks[i] = new ScottPlot.Tick(ticks[i].Position, label);
            }
        };
        // The limits are captured before any spectrogram image is added, and their X maximum is
        // copied to Global.limitsXMax below.
        ScottPlot.AxisLimits limits = formsPlot2.Plot.Axes.GetLimits();
        if (dBSpectralToolStripMenuItem.Checked || spectralToolStripMenuItem.Checked)
        {
            // An empty sample array ends the method before the cue points are read.
            var (monoSamples, sampleRate) = ReadMono(Audio_Filename1, 16000.0, 1);
            if (monoSamples.Length == 0)
            {
                return;
            }
            int fftSize = 4096;
            int targetFrameCount = 5000;
            // The step aims for about 5000 FFT frames across the song; 2,400,000 samples gives a
            // step of 480. Fewer than 5000 samples gives the smallest step, 1.
            int stepSize = Math.Max(1, monoSamples.Length / targetFrameCount);
            // The generator uses a 4096-point FFT and keeps frequencies from 0 to 3000 Hz, so the
            // image height covers only that band.
            Global.sg = new Spectrogram.SpectrogramGenerator(sampleRate, fftSize, stepSize, 0.0, 3000.0);
            Global.sg.Add(monoSamples);
            Global.sg.SetColormap(Spectrogram.Colormap.Viridis);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Global.limitsXMax = limits.XRange.Max;
            // The trackbar value sets the image intensity, and false selects the non-dB scale.
            Bitmap bitmap = Global.sg.GetBitmap(trackBarSpectral_Intensity.Value, false);
            // The previous stream is disposed before being replaced, and the bitmap is encoded as
            // BMP bytes to build the ScottPlot image.
            Global.ms?.Dispose();
            Global.ms = new MemoryStream();
            bitmap.Save(Global.ms, System.Drawing.Imaging.ImageFormat.Bmp);
            Global.tempbmp = new ScottPlot.Image(Global.ms.ToArray());
            bitmap.Dispose();
            if (dBSpectralToolStripMenuItem.Checked)
            {
                // The image is stretched from 0 to Global.SampleMaxLimit_Calculated on X and from
                // 0 to 1 on Y, then moved behind the other plottables.
                ScottPlot.Plottables.ImageRect imageRect = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, new ScottPlot.CoordinateRect(0.0, Global.SampleMaxLimit_Calculated, 0.0, 1.0));
                SendSpectralImageToBack(imageRect);
                imageRect.AntiAlias = true;
            }
            // If both menu items are checked, two identical images are added.
            if (spectralToolStripMenuItem.Checked)
            {
                ScottPlot.Plottables.ImageRect imageRect2 = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, new ScottPlot.CoordinateRect(0.0, Global.SampleMaxLimit_Calculated, 0.0, 1.0));
                SendSpectralImageToBack(imageRect2);
                imageRect2.AntiAlias = true;
            }
            // The playhead is brought forward after the images so it draws on top of them.
            MovePlayheadToFront();
            Global.ShowDebug(limits);
        }
        // A zero result returns with the plot still disabled and the playback buttons unchanged.
        if (ReadCuePointsOnly(Audio_Filename1, 0) == 0)
        {
            return;
        }
        buttonPlayHook.Enabled = false;
        buttonPlayHookLoop.Enabled = false;
        playButton.Enabled = true;
        pauseButton.Enabled = false;
        buttonStop.Enabled = false;
        button_APE_SaveData.Enabled = true;
        // -1 is below any real millisecond position, so the playhead starts with no position.
        playheadPositionMs = -1.0;
        playButtonFromPlayhead.Enabled = true;
        button_APE_SaveData.BackColor = SystemColors.ButtonFace;
        button_APE_SaveData.ForeColor = default(Color);
        label_WelcomeText.Visible = false;
        formsPlot2.Enabled = true;
        // A failed refresh is reported through Global.ShowDebug and not rethrown.
        try
        {
            formsPlot2.Refresh();
        }
        catch
        {
            Global.ShowDebug("Couldn't render/refresh");
        }
    }

    private void LoadFilesFromListView()
    {
        // Loading from the list view uses the same path as any other file selection.
        LoadSelectedFile();
    }
}

/*
 * Loads the audio file named by global_File_selected into the editor. It stops and releases any
 * playback output, asks whether to save unsaved changes, then decodes the file into the shared
 * Global.pcm and Global.stream chain and draws its waveform. When any of the three spectral views
 * is checked, it decodes the file again, reads mono samples, builds or reuses a spectrogram bitmap
 * and places it on formsPlot2 as an image rectangle spanning the wave's X range. It then reads the
 * cue points and APE tag, resets buttons and labels, and disposes the decoders still held in
 * Global.stream, Global.pcm and the viewer. Global.File_1_Loading is 1 while decoding and while
 * cue points are read, and 0 after the wave is drawn and at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using NAudio.Wave;
using System.Text.Json;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Data.SQLite;
namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Needs global_File_selected to hold the path to open and Audio_Filename1 to hold the file
        /// now shown. On return, Audio_Filename1 names the new file unless the user cancelled. If
        /// the new file isn't on disk, nothing after the save prompt runs, but playback has already
        /// been stopped and LoadDirectoryAbort set.
        /// </summary>
        private void LoadSelectedFile()
        {
            // Playback is stopped and its output released first, so the old file is no longer
            // being played while its streams are replaced below. Any error from Stop or Dispose is
            // swallowed so that loading goes on.
            try
            {
                if (output != null)
                {
                    if (output.PlaybackState != NAudio.Wave.PlaybackState.Stopped)
                    {
                        output.Stop();
                    }
                    output.Dispose();
                    output = null;
                }
            }
            catch { }

            // Times the whole load. The elapsed milliseconds are logged near the end, so a load
            // that returns early logs no time.
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // Set to true here and never reset anywhere in this method.
            LoadDirectoryAbort = true;

            //// Check if there are unsaved changes before switching files
            if (button_APE_SaveData.BackColor == Color.LightPink)
            {
                // The save button's LightPink back colour is what marks unsaved changes. Loading
                // resets it to ButtonFace near the end.
                DialogResult result = System.Windows.Forms.MessageBox.Show("You have changes to your current audio file. Do you wish to save the changes (Yes) and move to the next file, or ignore those changes and open the next file? (No). Clicking on cancel will let you continue making changes to the current file.", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                // Process the user's response
                if (result == DialogResult.Yes)
                {
                    // Save and continue. The row already named the next file, so the current one
                    // is named again for the save.
                    string nextFile = global_File_selected;
                    global_File_selected = Audio_Filename1;
                    // Saving is gated. Beta mode or a registration value of 1 always saves;
                    // otherwise a save runs only while Global.numberofsaves is 4 or less. With the
                    // count at 4 the save runs and the count becomes 5; at 5 the registration
                    // dialog opens instead and the changes are not saved.
                    if (BetaManager.IsBetaMode || Global.registered == 1)
                    {
                        this.SaveAPE_Data();
                    }
                    else
                    {
                        if (Global.numberofsaves <= 4)
                        {
                            this.SaveAPE_Data();
                        }
                        else
                        {
                            // The registration dialog is shown modally and CheckLicence runs after
                            // it closes. This load then carries on without saving.
                            registration g_registration = new registration();
                            g_registration.ShowDialogTracked();
                            CheckLicence();
                        }
                    }
                    // Puts the next file's name back so that the load below opens it, not the file
                    // just saved.
                    global_File_selected = nextFile;

                    // The count rises on every Yes answer, including one where the licence check
                    // refused the save.
                    Global.numberofsaves = Global.numberofsaves + 1;
                    // The play, hook and pause buttons go back to default colours, and the cursor
                    // overlay and playhead line are hidden, since the old file's playback was
                    // stopped above.
                    buttonPlayHook.BackColor = System.Drawing.SystemColors.ButtonFace;
                    buttonPlayHook.ForeColor = System.Drawing.Color.Empty;
                    buttonPlayHookLoop.BackColor = System.Drawing.SystemColors.ButtonFace;
                    buttonPlayHookLoop.ForeColor = System.Drawing.Color.Empty;
                    playButton.BackColor = System.Drawing.SystemColors.ButtonFace;
                    playButton.ForeColor = System.Drawing.Color.Empty;
                    pauseButton.BackColor = System.Drawing.SystemColors.ButtonFace;
                    pauseButton.ForeColor = System.Drawing.Color.Empty;
                    buttonPlayHook.BackColor = System.Drawing.SystemColors.ButtonFace;
                    buttonPlayHook.ForeColor = System.Drawing.Color.Empty;

                    pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
                    vLine_PlayHead.IsVisible = false;
                }
                else if (result == DialogResult.No)
                {
                    // Ignore changes and continue with file switch
                }
                else if (result == DialogResult.Cancel)
                {
                    // Cancel the file switch, keeping the current file selected
                    global_File_selected = Audio_Filename1;
                    // Cancel keeps the current file loaded and skips every later step. Playback
                    // stopped at the top is not restarted.
                    return;
                }
            }



            // From here the selected file becomes the current one. If it isn't on disk, the whole
            // load body below is skipped.
            Audio_Filename1 = global_File_selected;
            if (System.IO.File.Exists(Audio_Filename1))
            {
                // Start LOAD ==============
                activateButtonsAfterLoad();
                // Saving stays off while the file loads.
                button_APE_SaveData.Enabled = false;

                Global.ShowDebug("SECTION 1");
                textBox_CurrentFile.Text = Audio_Filename1;

                // The plot takes no mouse input until loading completes and it is enabled again.
                formsPlot2.Enabled = false;
                textBox_SongTitle.Text = "";
                textBox_ArtistName.Text = "";
                textBox_AlbumName.Text = "";

                Global.ShowDebug("SECTION 2");
                resetAllButtonsToDefault();
                Global.CurrentlyLoadFile = Audio_Filename1;
                Global.toolStripProgressBar3Value = 1;

                // Marks a file load in progress. It is cleared after the wave is drawn, raised
                // again for the cue read, and cleared at the end.
                Global.File_1_Loading = 1;
                newfileloaded_initialised = false;

                // Releases the previous decoder chain before ClosingCleanUpExit runs.
                DisposeWave();
                if (Global.stream != null)
                {
                    Global.stream.Dispose();
                }

                ClosingCleanUpExit();

                // Global.stream is disposed above but not set to null, so this test depends on
                // what ClosingCleanUpExit leaves. When a stream is still referenced, this branch
                // only drops the reference and disposes the viewer, and no decoder is built for
                // this file.
                if (Global.stream != null)
                {
                    Global.stream = null;

                    DisposeWave();
                    Audio_Filename1.ToString();
                    this.customWaveViewer1.Dispose();
                }
                else
                {

                    string filename_NEW = Audio_Filename1;

                    // A missing file at this point returns with Global.File_1_Loading still 1 and
                    // the save button disabled.
                    if (System.IO.File.Exists(filename_NEW) == false)
                    {


                        return; // no file.

                    }

                    // The viewer is disposed before each decode. If the field is null, the load
                    // stops here.
                    if (this.customWaveViewer1 != null)
                    {
                        this.customWaveViewer1.Dispose();
                    }
                    else { return; }



                    DisposeWave();
                    // Forcing a collection and waiting for finalizers lets objects released above
                    // finish cleaning up before a file is opened again.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    System.IO.FileInfo fi = new System.IO.FileInfo(filename_NEW);
                    // The lower-cased extension picks the decoder, so .MP3 and .mp3 take the same
                    // branch. An extension not listed below is only logged, which leaves
                    // Global.stream null.
                    string FileDataExtension2 = fi.Extension.ToLower();

                    if (FileDataExtension2 == ".mp3")
                    {

                        Global.stream = null;
                        try
                        {
                            // MP3 is decoded through Media Foundation, so it depends on the codecs
                            // installed in Windows; without it Mp3FileReader decodes it.
                            Global.pcm = new WaveChannel32(OpenAudioReader(filename_NEW));
                            // WaveChannel32 turns the decoded audio into 32-bit float samples.
                            // BlockAlignReductionStream serves reads and seeks that don't fall on
                            // block boundaries. Each branch below builds this same two-step chain.
                            Global.stream = new BlockAlignReductionStream(Global.pcm);

                            // For MP3 the viewer's stream is not set; the viewer is disposed again
                            // instead.
                            if (FileDataExtension2 == ".mp3") { this.customWaveViewer1.Dispose(); }

                        }
                        catch (Exception error)
                        {
                            // A decode failure is only logged and leaves Global.stream null;
                            // loading goes on to the drawing step.
                            Global.ShowDebug("Error: " + error.Message);
                        }

                    }
                    else if (FileDataExtension2 == ".wav")
                    {
                        // WAV file handling with MediaFoundationReader fallback for compressed WAV formats
                        try
                        {

                            Global.stream = null;
                            WaveStream waveReaderStream = null;

                            // First try WaveFileReader for standard PCM WAV files
                            // If that fails due to unsupported encoding, fall back to MediaFoundationReader.
                            try
                            {
                                // WaveFileReader reads the header. Any encoding other than plain
                                // PCM is thrown out here to reach the Media Foundation reader.
                                waveReaderStream = new WaveFileReader(filename_NEW);

                                // Check if the WAV format is supported for decoding
                                if (waveReaderStream.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                                {
                                    waveReaderStream.Dispose();
                                    throw new Exception($"Format is {waveReaderStream.WaveFormat.Encoding}, not PCM");
                                }
                            }
                            catch (Exception waveFileError)
                            {
                                // Fallback to MediaFoundationReader for compressed WAV formats (MP3, AAC, ADPCM, etc.)
                                try
                                {
                                    // Media Foundation decodes compressed WAV payloads. If it also
                                    // fails, the exception reaches the outer catch.
                                    waveReaderStream = new MediaFoundationReader(filename_NEW);
                                }
                                catch (Exception mediaFoundationError)
                                {
                                    throw mediaFoundationError;
                                }
                            }

                            // The same reader is the viewer's stream and the source of the
                            // playback chain.
                            customWaveViewer1.WaveStream = waveReaderStream;
                            Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());

                            // Handle format conversion for playback
                            WaveStream playbackStream = waveReaderStream;
                            // A float stream is converted to PCM where possible. If the conversion
                            // throws, the float stream is used as it is.
                            if (waveReaderStream.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
                            {
                                // Convert float samples to PCM for playback
                                try
                                {
                                    playbackStream = WaveFormatConversionStream.CreatePcmStream(waveReaderStream);
                                }
                                catch (Exception decodeError)
                                {
                                    playbackStream = waveReaderStream;
                                }
                            }

                            Global.pcm = new WaveChannel32(playbackStream);
                            Global.stream = new BlockAlignReductionStream(Global.pcm);

                        }
                        catch (Exception error)
                        {
                            // Any failure in the WAV path logs its message, disposes the viewer
                            // and leaves Global.stream null, and loading still goes on.
                            Global.ShowDebug("Error with Incorrect Format - #1: " + error.Message);
                            this.customWaveViewer1.Dispose();
                        }
                    }
                    else if (FileDataExtension2 == ".m4a")
                    {
                        // m4a file
                        try
                        {
                            Global.stream = null;
                            // M4A is read only through Media Foundation, so decoding depends on
                            // the codecs installed in Windows. One reader object serves as both
                            // the viewer's stream and the source of Global.pcm.
                            customWaveViewer1.WaveStream = new MediaFoundationReader(filename_NEW);
                            Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());

                            Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                        catch
                        {
                            Global.ShowDebug("Incorrect Format - #1");
                            // A failure here is logged and the viewer disposed, and loading
                            // continues with Global.stream null.
                            customWaveViewer1.Dispose();
                        }
                    }
                    else if (FileDataExtension2 == ".flac")
                    {
                        // FLAC file
                        try
                        {
                            Global.stream = null;
                            // FLAC takes the same Media Foundation path as M4A.
                            customWaveViewer1.WaveStream = new MediaFoundationReader(filename_NEW);
                            Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());

                            Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                        catch
                        {
                            Global.ShowDebug("Incorrect Format - #1");
                            customWaveViewer1.Dispose();
                        }
                    }
                    else if (FileDataExtension2 == ".wma")
                    {
                        // WMA file
                        try
                        {
                            Global.stream = null;
                            // WMA takes the same path, but a failure returns from the method,
                            // leaving the loading flag at 1 and the plot disabled.
                            customWaveViewer1.WaveStream = new MediaFoundationReader(filename_NEW);
                            Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());

                            Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                        catch
                        {
                            Global.ShowDebug("Incorrect Format - #1");
                            customWaveViewer1.Dispose();
                            return;
                        }
                    }
                    else if (FileDataExtension2 == ".aac")
                    {
                        // AAC file
                        try
                        {
                            Global.stream = null;
                            // AAC takes the same Media Foundation path; a failure is logged and
                            // loading continues.
                            customWaveViewer1.WaveStream = new MediaFoundationReader(filename_NEW);
                            Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());

                            Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                        catch
                        {
                            Global.ShowDebug("Incorrect Format - #1");
                            customWaveViewer1.Dispose();
                        }
                    }
                    else if (FileDataExtension2 == ".ogg")
                    {
                        // OGG file
                        try
                        {
                            Global.stream = null;
                            // OGG takes the same Media Foundation path; a failure is logged and
                            // loading continues.
                            customWaveViewer1.WaveStream = new MediaFoundationReader(filename_NEW);
                            Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());

                            Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                        catch
                        {
                            Global.ShowDebug("Incorrect Format - #1");
                            customWaveViewer1.Dispose();
                        }
                    }
                    else if (FileDataExtension2 == ".mp2")
                    {
                        // MP2 file
                        try
                        {
                            Global.stream = null;
                            // MP2 takes the same path, and like WMA a failure returns from the
                            // method with the loading flag still 1.
                            customWaveViewer1.WaveStream = new MediaFoundationReader(filename_NEW);
                            Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());

                            Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                        catch
                        {
                            Global.ShowDebug("Incorrect Format - #1");
                            customWaveViewer1.Dispose();
                            return;
                        }
                    }
                    else if (FileDataExtension2 == ".aif")
                    {
                        // AIF file
                        try
                        {
                            Global.stream = null;
                            // AIF takes the same Media Foundation path; a failure is logged and
                            // loading continues.
                            customWaveViewer1.WaveStream = new MediaFoundationReader(filename_NEW);
                            Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());

                            Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                        catch
                        {
                            Global.ShowDebug("Incorrect Format - #1");
                            customWaveViewer1.Dispose();
                        }
                    }
                    else
                    {
                        // Unlisted extensions get no decoder, but the waveform step below still
                        // runs.
                        Global.ShowDebug("Not correct format");
                    }

                }



                Global.ShowDebug("end of section");

                // Hide the segue-point vertical lines BEFORE the wave renders so the first paint
                // already shows them hidden.
                HideCuePoints();

                Global.ShowDebug("Loading real waveform (hidden later if spectral-only)");

                // Show loading message while the real wave displays
                label_WelcomeText.Text = "Loading File...";
                // The label is hidden again once the cue point and tag reads finish, or on the
                // early return after a failed cue read.
                label_WelcomeText.Visible = true;

                LoadWaveToMemory(0); // <---- THIS IS THE PLOT LOADING THE WAVE FORM
                // The wave buffers are released right after drawing, and then a collection is
                // forced.
                DisposeWave();
                GC.Collect();
                GC.WaitForPendingFinalizers();



                Global.ShowDebug("SECTION 3");

                // In intro mode this refresh is skipped; the plot is still refreshed near the end.
                if (!introModeToolStripMenuItem.Checked)
                    formsPlot2.Refresh();


                // Cleared once the wave is drawn. The X limits read next are the drawn wave's
                // range, and the spectral step reuses them.
                Global.File_1_Loading = 0;
                ScottPlot.AxisLimits xLimits;
                xLimits = formsPlot2.Plot.Axes.GetLimits();

                Global.ShowDebug("SECTION 4");

                Global.ShowDebug("SampleMaxLimit_Calculated: " + Global.SampleMaxLimit_Calculated.ToString());

                // Starts at 0. The length check below sets 0 again, and the spectral-only check
                // sets 1, so it ends as 1 exactly when the spectral-only view is checked.
                int doSpectralCode = 0;

                // Runs for any of the three spectral views. The file is decoded a second time
                // here, separately from the first decode.
                if (dBSpectralToolStripMenuItem.Checked || spectralToolStripMenuItem.Checked || splitWaveSpectralToolStripMenuItem.Checked)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(Audio_Filename1);
                    string FileDataExtension2 = fi.Extension.ToLower();
                    try
                    {
                        if (FileDataExtension2 == ".mp3")
                        {
                            // MP3 here goes through Mp3FileReader with a PCM conversion, not
                            // through the reader used in the first decode.
                            Global.pcm = WaveFormatConversionStream.CreatePcmStream(new Mp3FileReader(Audio_Filename1));
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                        else if (FileDataExtension2 == ".wav")
                        {
                            // Try WaveFileReader first, fallback to MediaFoundationReader if needed
                            try
                            {
                                // WAV tries WaveFileReader and falls back to Media Foundation when
                                // it throws. Unlike the first decode, there is no PCM-only check.
                                Global.pcm = new WaveChannel32(new WaveFileReader(Audio_Filename1));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);
                            }
                            catch (Exception waveFileError)
                            {
                                try
                                {
                                    Global.pcm = new WaveChannel32(new MediaFoundationReader(Audio_Filename1));
                                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                                }
                                catch (Exception mediaFoundationError)
                                {
                                    throw mediaFoundationError;
                                }
                            }
                        }
                        else
                        {
                            // For all other audio formats, use MediaFoundationReader
                            Global.pcm = new WaveChannel32(new MediaFoundationReader(Audio_Filename1));
                            Global.stream = new BlockAlignReductionStream(Global.pcm);
                        }
                    }
                    catch (Exception error)
                    {
                        // As in the decoding above, a file that can't be decoded is only noted
                        // here. ReadMono below reports it, and no spectrogram is built from it.
                        Global.ShowDebug("Error with Incorrect Format - #2: " + error.Message);
                    }

                    // The generator below is given the sample rate ReadMono returns, not the 16000
                    // passed in.
                    var (audioAsSingleArray, sampleRate) = ReadMono(Audio_Filename1, 16000, 1);

                    if (audioAsSingleArray.Length == 0 && LastErrorFromLoad == "Array dimensions exceeded supported range.")
                        doSpectralCode = 0;

                    if (spectralToolStripMenuItem.Checked)
                        doSpectralCode = 1;

                    // At 16000 Hz an FFT of 2048 samples gives bins of 16000 / 2048 = 7.8125 Hz.
                    // maxFreq caps the image at 3000 Hz.
                    int fftSize = 2048;
                    int targetFrameCount = 5000;
                    // stepSize is the sample count divided by 5000, so a 60 second track read at
                    // 16000 Hz mono gives 960000 / 5000 = a step of 192. A track shorter than 5000
                    // samples gives the smallest step, 1.
                    int stepSize = Math.Max(1, audioAsSingleArray.Length / targetFrameCount);
                    // This blank 800 by 600 bitmap is what gets placed when there is no cached
                    // image and no samples.
                    int imageWidth = 800;
                    int imageHeight = 600;
                    var localbmp = new System.Drawing.Bitmap(imageWidth, imageHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                    bool needsSpectral = spectralToolStripMenuItem.Checked || dBSpectralToolStripMenuItem.Checked || splitWaveSpectralToolStripMenuItem.Checked;
                    // The cached image is reused only when it was built for this same path and
                    // both the generator and the base bitmap still exist.
                    bool cached = needsSpectral
                                  && spectralLoadedForFile == Audio_Filename1
                                  && Global.sg != null
                                  && spectralBaseBitmap != null;

                    if (needsSpectral && cached)
                    {
                        localbmp.Dispose();
                        // A copy is taken so that disposing localbmp later leaves
                        // spectralBaseBitmap intact.
                        localbmp = new System.Drawing.Bitmap(spectralBaseBitmap);
                    }
                    else if (needsSpectral && audioAsSingleArray.Length > 0)
                    {
                        // The previous spectral resources are freed before a new generator
                        // replaces Global.sg.
                        DisposeSpectralResources(true);
                        Global.sg = new Spectrogram.SpectrogramGenerator(sampleRate, fftSize, stepSize, maxFreq: 3000);
                        Global.sg.Add(audioAsSingleArray);

                        // The checked colormap items are applied in this order, so when several
                        // are checked the last one listed wins. With none checked, the generator
                        // keeps its default.
                        if (argoToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Argo);
                        if (bluesToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Blues);
                        if (greyscaleToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Grayscale);
                        if (greyscaleInvertedToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.GrayscaleReversed);
                        if (greensToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Greens);
                        if (infernoToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Inferno);
                        if (loporaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Lopora);
                        if (magmaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Magma);
                        if (plasmaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Plasma);
                        if (turboToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Turbo);
                        if (viridisToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Viridis);

                        localbmp.Dispose();
                        // Rendered at the intensity from trackBarSpectral_Intensity with decibel
                        // scaling off. A separate copy is kept in spectralBaseBitmap together with
                        // the path, so the next load of the same file can skip the FFT.
                        localbmp = Global.sg.GetBitmap((double)trackBarSpectral_Intensity.Value, false, 1, false);
                        spectralBaseBitmap?.Dispose();
                        spectralBaseBitmap = new System.Drawing.Bitmap(localbmp);
                        spectralLoadedForFile = Audio_Filename1;
                    }

                    // The sample array is dropped and a collection forced so its memory can be
                    // reclaimed before the bitmap is encoded.
                    Global.limitsXMax = xLimits.XRange.Max;
                    audioAsSingleArray = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    Global.ms = new MemoryStream();
                    // The bitmap is saved as BMP bytes in a MemoryStream because ScottPlot.Image
                    // is built here from an encoded byte array.
                    localbmp.Save(Global.ms, System.Drawing.Imaging.ImageFormat.Bmp);

                    Global.tempbmp = new ScottPlot.Image(Global.ms.ToArray());
                    localbmp.Dispose();

                    // The limits are read again, and SampleMaxLimit_Calculated takes the plot's
                    // current X maximum so the image spans the wave's full width. For a wave whose
                    // X range ends at 1,000,000, the image covers 0 to 1,000,000 across and 0 to 1
                    // up.
                    xLimits = formsPlot2.Plot.Axes.GetLimits();
                    Global.limitsXMax = xLimits.XRange.Max;
                    Global.SampleMaxLimit_Calculated = xLimits.XRange.Max;
                    ScottPlot.CoordinateRect coordinates = new ScottPlot.CoordinateRect(0, Global.SampleMaxLimit_Calculated, 0, 1);
                    Global.ShowDebug(formsPlot2.Plot.Axes.GetAxes());
                    Global.ShowDebug(formsPlot2.Plot.Axes.Right.Max.ToString());
                    Global.ShowDebug(xLimits.Right.ToString());
                    Global.ShowDebug(xLimits.XRange.Max.ToString());

                    if (dBSpectralToolStripMenuItem.Checked)
                    {
                        // The earlier image is removed before the new one is added, so only one
                        // spectral image sits under the wave. ApplyWaveAlpha and
                        // RebakeSpectralWithMix then blend wave and spectrogram.
                        formsPlot2.Plot.Remove(imgTop);
                        imgTop = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, coordinates);
                        SendSpectralImageToBack(imgTop);
                        imgTop.AntiAlias = true;
                        formsPlot2.Plot.MoveToBack(imgTop);
                        ApplyWaveAlpha();
                        RebakeSpectralWithMix();
                    }

                    // SPLIT VIEW


                    if (splitWaveSpectralToolStripMenuItem.Checked)
                    {

                        // Split Wave and Spectral: (0 - 0.5) = spectral



                        ScottPlot.CoordinateRect coordinates2 = new ScottPlot.CoordinateRect(0, Global.SampleMaxLimit_Calculated, 0, 0.5);
                        // In the split view the image fills only the lower half, from 0 to 0.5,
                        // and ApplySplitLayout arranges the rest.
                        formsPlot2.Plot.Remove(imgTop);
                        imgTop = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, coordinates2);
                        SendSpectralImageToBack(imgTop);
                        imgTop.AntiAlias = true;

                        // Apply split layout (shared with Ctrl+6 menu item)
                        ApplySplitLayout();

                        // Sync wave x-axis lock from spectral — prevents horizontal drift

                        double splitMax = Global.SampleMaxLimit_Calculated;
                        // Wave axis: hard pin. Clear all rules (zoom/pan filters), allow
                        // only the MaximumBoundary rule to run on the wave axis.
                        formsPlot2.Plot.Axes.Rules.Clear();
                        // The limits are set before the rules are added and again after them, so
                        // the view opens at the full 0 to splitMax span with the vertical axis
                        // fixed at 0 to 1.
                        formsPlot2.Plot.Axes.SetLimits(0, splitMax, 0, 1);
                        var splitLockedRule = new ScottPlot.AxisRules.LockedVertical(formsPlot2.Plot.Axes.Left, 0, 1);
                        formsPlot2.Plot.Axes.Rules.Add(splitLockedRule);
                        // MaximumBoundary keeps zoom-out and pan within 0 to splitMax across and 0
                        // to 1 up.
                        var splitBoundaryRule = new ScottPlot.AxisRules.MaximumBoundary(
                            formsPlot2.Plot.Axes.Bottom,
                            formsPlot2.Plot.Axes.Left,
                            new ScottPlot.AxisLimits(0, splitMax, 0, 1));
                        formsPlot2.Plot.Axes.Rules.Add(splitBoundaryRule);
                        formsPlot2.Plot.Axes.SetLimits(0, splitMax, 0, 1);

                    }


                    if (spectralToolStripMenuItem.Checked)
                    {
                        // In this view doSpectralCode is 1, so the image is replaced at full
                        // height. The two wave plots are then hidden, which leaves only the
                        // spectrogram.
                        if (doSpectralCode != 0)
                        {
                            formsPlot2.Plot.Remove(imgTop);
                            imgTop = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, coordinates);
                            SendSpectralImageToBack(imgTop);
                        }
                        if (dataX1_plot != null) { dataX1_plot.IsVisible = false; }
                        if (dataX2_plot != null) { dataX2_plot.IsVisible = false; }
                    }


                }



                // The hook buttons start disabled for every file that gets this far.
                buttonPlayHook.Enabled = false;
                buttonPlayHookLoop.Enabled = false;
                // The loading flag is raised again while the cue points and tags are read.
                Global.File_1_Loading = 1;

                // End Load ================

                Global.ShowDebug("SECTION 5");

                // If the cue points cannot be read, the method stops here. The play buttons stay
                // as they were, the save button and the plot stay disabled, and the loading
                // message, flag and decoders are cleared as at the end of a load.
                bool cuereadworked = ReadCuePointsOnly(Audio_Filename1, 0) == 1;
                if (cuereadworked == false)
                {
                    label_WelcomeText.Visible = false;
                    FinishLoadingProgress();
                    DisposeWave();
                    if (Global.pcm != null) { Global.pcm.Dispose(); }
                    if (customWaveViewer1.WaveStream != null) { customWaveViewer1.WaveStream.Dispose(); }
                    Global.File_1_Loading = 0;
                    return;
                }

                // Read .ape Tags
                ReadTheAPETag(Audio_Filename1);
                // Runs after the tag read so that no decoder buffers stay held afterwards.
                DisposeWave();




                label_WelcomeText.Visible = false;

                GC.Collect();
                GC.WaitForPendingFinalizers();
                Global.ShowDebug("SECTION 6");

            // Playback can start from the beginning or from the playhead. Pause and stop stay off
            // because nothing is playing.
            playFromStartButton.Enabled = true;
            playButton.Enabled = true;
            pauseButton.Enabled = false;
            buttonStop.Enabled = false;
            
            button_APE_SaveData.Enabled = true;
            // The default colour clears the LightPink unsaved marker for the new file.
            button_APE_SaveData.BackColor = System.Drawing.SystemColors.ButtonFace;
            button_APE_SaveData.ForeColor = System.Drawing.Color.Empty;
            // Loading complete — hide the "Loading File..." message now that the wave has rendered.
            label_WelcomeText.Visible = false;

            formsPlot2.Enabled = true;

            // Fully clear progress bar
            FinishLoadingProgress();
            // -1 means no playhead position, and the line returns to X = 0.
            playheadPositionMs = -1;
            if (vLine_PlayHead != null) vLine_PlayHead.X = 0;
            playButtonFromPlayhead.Enabled = true;


            try
            {
                // A render failure here is only logged, and the rest of the reset still runs.
                formsPlot2.Refresh();
            }
            catch { Global.ShowDebug("Couldn't render/refresh"); };

            // All seven cue-name labels get the same HTML colour, and the three metadata boxes get
            // the window colour.
            label_Name_Cue.BackColor = System.Drawing.ColorTranslator.FromHtml("#F0FFF0");
            label_Name_CueOverLap.BackColor = System.Drawing.ColorTranslator.FromHtml("#F0FFF0");
            label_Name_Intro.BackColor = System.Drawing.ColorTranslator.FromHtml("#F0FFF0");
            label_Name_HookStart.BackColor = System.Drawing.ColorTranslator.FromHtml("#F0FFF0");
            label_Name_HookLen.BackColor = System.Drawing.ColorTranslator.FromHtml("#F0FFF0");
            label_Name_Outro.BackColor = System.Drawing.ColorTranslator.FromHtml("#F0FFF0");
            label_Name_Segue.BackColor = System.Drawing.ColorTranslator.FromHtml("#F0FFF0");

            textBox_SongTitle.BackColor = System.Drawing.SystemColors.Window;
            textBox_ArtistName.BackColor = System.Drawing.SystemColors.Window;
            textBox_AlbumName.BackColor = System.Drawing.SystemColors.Window;


            

            

            Global.ShowDebug("SECTION 7");
            // The decoders held in Global.stream, Global.pcm and the viewer are disposed here, and
            // their references are kept. The playback output is also released and set to null.
            if (Global.stream != null) { Global.stream.Dispose(); }




            if (Global.pcm != null) { Global.pcm.Dispose(); }




            if (customWaveViewer1.WaveStream != null) { customWaveViewer1.WaveStream.Dispose(); }
            if (output != null)
            {
                output.Dispose();
                output = null;
            }

            // The save button ends the load disabled, after its colour was reset above.
            button_APE_SaveData.Enabled = false;


            sw.Stop();
            // The elapsed time covers everything from the stop of playback to this point,
            // including both decodes and the spectrogram.
            Global.ShowDebug($"Execution Time: {sw.ElapsedMilliseconds} ms");
            // The loading flag is cleared only here or on the failed cue read, so a return from an
            // earlier branch leaves it at 1.
            Global.File_1_Loading = 0;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            }
        }

        // Event handler for listView1 double-click
        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking a row hands loading over to LoadFilesFromListView.
            LoadFilesFromListView();
        }





        //---------

        private void InOutCoordinates_of_screen()
        {

        }

        /// <summary>
        /// Load event of the wave viewer. Its body is empty, so the event has no effect.
        /// </summary>
        private void customWaveViewer1_Load(object sender, EventArgs e)
        {

        }




    }
}

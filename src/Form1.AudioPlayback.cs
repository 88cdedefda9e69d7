/*
 * Opens an audio file by extension through NAudio readers, wraps it in a WaveChannel32 and
 * BlockAlignReductionStream chain, and plays it on an output device the user picked. Global.pcm
 * and Global.stream hold the chain, customWaveViewer1.WaveStream holds the reader or the chain,
 * and the field output holds the player. All three are shared by every method here. audioPlay runs
 * audioStop, then reloadWaveFile, then DisposeWave, then reopens the file, seeks, and hands the
 * stream to CreateAndInitPlaybackDevice. The device helpers write prefixed names such as "MME:
 * name", and CreatePlaybackDevice parses the same strings back into an NAudio player.
 */
using NAudio;
using NAudio.Wave;
using Spectrogram;
using System.Diagnostics.Eventing.Reader;
using VisualSegueEditorv2;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Opens an MP3 or WAV through Media Foundation, or through Mp3FileReader or
        /// WaveFileReader where Media Foundation cannot be started (it exists only on Windows).
        /// </summary>
        private static WaveStream OpenAudioReader(string file)
        {
            // The when filter compares the extension case-insensitively, so a failed "SONG.WAV" is
            // retried with WaveFileReader. Every other extension, not only .mp3, is retried with
            // Mp3FileReader, and an exception from that second reader reaches the caller.
            try { return new MediaFoundationReader(file); }
            catch (Exception) when (file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase)) { return new WaveFileReader(file); }
            catch (Exception) { return new Mp3FileReader(file); }
        }

        /// <summary>
        /// Works in two modes. If Global.stream is already set, the call only unloads and returns.
        /// Otherwise it opens Audio_Filename1 into customWaveViewer1.WaveStream, Global.pcm and
        /// Global.stream, choosing the reader by extension. For every extension except .mp3, a load
        /// failure is logged, the viewer is disposed, and the method returns with Global.stream
        /// null.
        /// </summary>
        public void reloadWaveFile()
        {
            ClosingCleanUpExit();

            // Global.stream is set to null before DisposeWave runs, so DisposeWave finds no stream
            // and only stops and releases output.
            if (Global.stream != null)
            {
                Global.stream = null;
                DisposeWave();
                Audio_Filename1.ToString();
                customWaveViewer1?.Dispose();
                return;
            }
            else
            {
                string audioFile = Audio_Filename1;
                // A missing file ends the call silently and leaves Global.stream as it was.
                if (!File.Exists(audioFile))
                {
                    return;
                }
                else
                {
                    // Each format branch below assigns the viewer's WaveStream, so a null viewer
                    // ends the load here.
                    if (customWaveViewer1 != null)
                    {
                        customWaveViewer1.Dispose();
                    }
                    else
                    {
                        return;
                    }
                }

                // Output is released first. The forced collection and the wait for pending
                // finalizers then let readers that were dropped without disposal finalize before
                // the same file is opened again.
                DisposeWave();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                FileInfo fileInfo = new FileInfo(audioFile);
                // FileInfo.Extension includes the dot, and lowercasing lets ".MP3" match ".mp3". A
                // file with no extension yields "" and lands in the final else.
                string fileExtension = fileInfo.Extension.ToLower();

                if (fileExtension == ".mp3")
                {

                    Global.stream = null;

                    Global.stream = null;
                    // MP3 goes through OpenAudioReader: Media Foundation first, then
                    // Mp3FileReader. There is no try here, so if both readers fail the exception
                    // leaves reloadWaveFile and reaches the caller.
                    customWaveViewer1.WaveStream = OpenAudioReader(audioFile);
                    Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                    // WaveChannel32 presents the source as 32-bit float stereo, and
                    // BlockAlignReductionStream wraps it as the stream used for positioning and
                    // playback. Every format branch builds this same two-stage chain.
                    Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                    Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);

                }
                else if (fileExtension == ".wav")
                {
                    // For WAV, WaveFileReader is tried first and only plain PCM is kept. A file
                    // whose encoding is, for example, IEEE float or ADPCM is disposed, and the
                    // thrown exception sends it to MediaFoundationReader in the catch below.
                    try
                    {
                        Global.stream = null;
                        NAudio.Wave.WaveStream reader = null;
                        try
                        {
                            reader = new NAudio.Wave.WaveFileReader(audioFile);
                            if (reader.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                            {
                                reader.Dispose();
                                throw new Exception($"Format is {reader.WaveFormat.Encoding}, not PCM");
                            }
                        }
                        catch (Exception)
                        {
                            try
                            {
                                reader = new MediaFoundationReader(audioFile);
                            }
                            catch (Exception ex2)
                            {
                                throw ex2;
                            }
                        }

                        // The same reader object is both the viewer's stream and the source of
                        // Global.pcm.
                        customWaveViewer1.WaveStream = reader;

                        Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                        Global.pcm = new WaveChannel32(reader);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch (Exception ex)
                    {
                        // This catches a failure in WaveFileReader, in MediaFoundationReader, or
                        // while building the chain. The message carries the inner reason, and
                        // Global.stream stays null.
                        Global.ShowDebug("Error with Incorrect Format - #1" + (": ") + ex.Message);
                        customWaveViewer1.Dispose();
                        return;
                    }
                }
                else if (fileExtension == ".m4a")
                {
                    // M4A has no managed decoder in this code path and is opened only through
                    // Media Foundation.
                    try
                    {
                        Global.stream = null;
                        customWaveViewer1.WaveStream = new MediaFoundationReader(audioFile);
                        Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                        Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch
                    {
                        Global.ShowDebug("Incorrect Format - #1");
                        customWaveViewer1.Dispose();
                        return;
                    }

                }
                else if (fileExtension == ".flac")
                {
                    // FLAC tries FlacWaveStream first and falls back to Media Foundation. If the
                    // fallback also fails, the outer catch disposes the viewer.
                    try
                    {
                        Global.stream = null;
                        try
                        {
                            customWaveViewer1.WaveStream = new FlacWaveStream(audioFile);
                        }
                        catch (Exception flacEx)
                        {
                            Global.ShowDebug("CSCore could not reload the FLAC, falling back to Media Foundation: " + flacEx.Message);
                            customWaveViewer1.WaveStream = new MediaFoundationReader(audioFile);
                        }

                        Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                        Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch
                    {
                        Global.ShowDebug("Incorrect Format - #1");
                        customWaveViewer1.Dispose();
                        return;
                    }
                }
                else if (fileExtension == ".wma")
                {
                    // WMA, AAC, OGG, MP2 and AIF below all use the same Media Foundation-only
                    // pattern as M4A. Whether a given file decodes depends on the decoders
                    // installed with Media Foundation.
                    try
                    {
                        Global.stream = null;
                        customWaveViewer1.WaveStream = new MediaFoundationReader(audioFile);
                        Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                        Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch
                    {
                        Global.ShowDebug("Incorrect Format - #1");
                        customWaveViewer1.Dispose();
                        return;
                    }

                }
                else if (fileExtension == ".aac")
                {
                    try
                    {
                        Global.stream = null;
                        customWaveViewer1.WaveStream = new MediaFoundationReader(audioFile);
                        Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                        Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch
                    {
                        Global.ShowDebug("Incorrect Format - #1");
                        customWaveViewer1.Dispose();
                        return;
                    }

                }
                else if (fileExtension == ".ogg")
                {
                    try
                    {
                        Global.stream = null;
                        customWaveViewer1.WaveStream = new MediaFoundationReader(audioFile);
                        Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                        Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch
                    {
                        Global.ShowDebug("Incorrect Format - #1");
                        customWaveViewer1.Dispose();
                        return;
                    }

                }
                else if (fileExtension == ".mp2")
                {
                    try
                    {
                        Global.stream = null;
                        customWaveViewer1.WaveStream = new MediaFoundationReader(audioFile);
                        Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                        Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch
                    {
                        Global.ShowDebug("Incorrect Format - #1");
                        customWaveViewer1.Dispose();
                        return;
                    }

                }
                else if (fileExtension == ".aif")
                {
                    // Only the three-letter ".aif" is matched. A ".aiff" file falls through to the
                    // "Not correct format" branch.
                    try
                    {
                        Global.stream = null;
                        customWaveViewer1.WaveStream = new MediaFoundationReader(audioFile);
                        Global.ShowDebug(customWaveViewer1.WaveStream.WaveFormat.ToString());
                        Global.pcm = new WaveChannel32(customWaveViewer1.WaveStream);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch
                    {
                        Global.ShowDebug("Incorrect Format - #1");
                        customWaveViewer1.Dispose();
                        return;
                    }

                }
                else
                {
                    // Any extension not listed above, for example ".opus", is rejected here before
                    // any reader is created.
                    Global.ShowDebug("Not correct format");
                    return;
                }

                // This runs only after a successful load. Global.pcm and Global.stream stay set
                // for later use.
                customWaveViewer1.Dispose();
            }
        }



        /// <summary>
        /// startMs is in milliseconds, and the default -1 means "play from the first cue". The file
        /// named by global_File_selected is opened anew here, independently of what reloadWaveFile
        /// built from Audio_Filename1.
        /// </summary>
        private void audioPlay(double startMs = -1)
        {
            try
            {
                // audioStop leaves output, Global.stream and Global.pcm null, so reloadWaveFile
                // takes its loading path. DisposeWave then releases whatever that load created
                // before this method opens its own reader.
                audioStop();
                reloadWaveFile();
                DisposeWave();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                FileInfo fileInfo = new FileInfo(global_File_selected);
                string fileExtension = fileInfo.Extension.ToLower();

                NAudio.Wave.WaveStream reader;
                // The switch compares the lowercased extension exactly. Unknown types throw, and
                // the catch at the end of the method only logs them.
                switch (fileExtension)
                {
                    case ".mp3":
                    case ".m4a":
                    case ".wma":
                    case ".aac":
                    case ".aif":
                    case ".ogg":
                    case ".mp2":
                    case ".flac":
                        // Every compressed format, FLAC included, is decoded here through Media
                        // Foundation (MP3 falls back to Mp3FileReader). This differs from
                        // reloadWaveFile, which tries FlacWaveStream first for FLAC.
                        reader = fileExtension == ".mp3" ? OpenAudioReader(global_File_selected) : new MediaFoundationReader(global_File_selected);
                        break;
                    case ".wav":
                        // WAV is opened with WaveFileReader without the PCM check that
                        // reloadWaveFile does. Any decoding problem surfaces from the
                        // WaveChannel32 construction below.
                        reader = new NAudio.Wave.WaveFileReader(global_File_selected);
                        break;
                    default:
                        throw new InvalidOperationException("Unsupported audio file type.");
                }

                Global.pcm = new WaveChannel32(reader);
                Global.stream = new BlockAlignReductionStream(Global.pcm);
                // The viewer receives the finished chain here, not the raw reader as in
                // reloadWaveFile, so the viewer and playback share one stream object.
                customWaveViewer1.WaveStream = Global.stream;

                // If no explicit start was requested, use the cue position.
                double seekMs = startMs >= 0 ? startMs : Global.Meta_Cue_ms[0];
                // Out-of-range seeks restart at the beginning rather than clamping to the end. For
                // example, a cue of 250000 ms on a 180000 ms track plays from 0.
                double totalMs = Global.stream.TotalTime.TotalMilliseconds;
                if (seekMs > totalMs) seekMs = 0;
                if (seekMs < 0) seekMs = 0;

                // Milliseconds become a byte offset through AverageBytesPerSecond. After
                // WaveChannel32, a 44100 Hz source is float stereo at 352800 bytes per second, so
                // seekMs 1500 gives 1.5 × 352800 = 529200 bytes.
                WaveStreamExtensions.SetPosition(Global.stream, (long)((seekMs / 1000.0) * Global.stream.WaveFormat.AverageBytesPerSecond));
                // The byte position just set is passed along with the stream. A null result means
                // no device could be created, and the method returns before Play.
                output = CreateAndInitPlaybackDevice(Global.stream, Global.stream.Position);
                if (output == null)
                {
                    Global.ShowDebug("No audio output available.");
                    return;
                }

                // This logs the position the stream reports after seeking, in both bytes and
                // milliseconds. It can differ from seekMs if the stream adjusted the requested
                // offset.
                Global.ShowDebug("Playing from byte " + Global.stream.Position.ToString()
                    + " (" + Global.stream.CurrentTime.TotalMilliseconds.ToString("0") + " ms).");
                output.Play();

                buttonStop.Enabled = true;
                pauseButton.Enabled = true;
                // Stopped = 0 marks playback active, and audioStop sets it back to 1.
                Global.Stopped = 0;

                Global.ShowDebug("Playing: " + global_File_selected);
            }
            catch (Exception ex)
            {
                // Every failure in the method ends here with only a debug message. The stop and
                // pause buttons keep whatever state audioStop left.
                Global.ShowDebug("audioPlay() error: " + ex.Message);
            }
        }

        /// <summary>
        /// Tears down in dependency order: the player first, then the viewer's stream, then
        /// Global.stream and Global.pcm, and finally resets the play buttons' colours and the
        /// playhead visuals.
        /// </summary>
        private void audioStop()
        {
            try
            {
                // The flag is set before any disposal, so it is already 1 even if a later step
                // throws.
                Global.Stopped = 1;

                output?.Stop();
                output?.Dispose();
                output = null;

                if (customWaveViewer1 != null)
                {
                    // The viewer's WaveStream is disposed before the viewer itself, and the
                    // null-conditional skips it when nothing is loaded.
                    customWaveViewer1.WaveStream?.Dispose();
                    customWaveViewer1.Dispose();
                }

                Global.stream?.Dispose();
                Global.stream = null;
                Global.pcm?.Dispose();
                Global.pcm = null;

                // Every play variant's highlight is reset, so whichever button was painted as
                // active returns to ButtonFace.
                buttonPlayHook.BackColor = SystemColors.ButtonFace;
                buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
                playButton.BackColor = SystemColors.ButtonFace;
                pauseButton.BackColor = SystemColors.ButtonFace;
                playFromStartButton.BackColor = SystemColors.ButtonFace;
                playButtonFromPlayhead.BackColor = SystemColors.ButtonFace;
                buttonPlayHook.BackColor = SystemColors.ButtonFace;

                buttonStop.Enabled = false;
                pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
                vLine_PlayHead.IsVisible = true;
            }
            catch (Exception ex)
            {
                // The first exception skips every later step. If a dispose throws, for example,
                // the button colours and playhead visibility are not reset.
                Global.ShowDebug("audioStop() error: " + ex.Message);
            }
        }


        /// <summary>
        /// An alternate play path that always starts at the first cue, given as seconds. Here MP3
        /// goes straight to MediaFoundationReader, and format failures also raise a user
        /// notification through ShowNotification. At the end it enables the pause button and sets
        /// restartwavepainting to 1, whether or not playback started.
        /// </summary>
        private void old_audioPlay()
        {
            audioStop();
            reloadWaveFile();
            try
            {
                Global.ShowDebug("Trying to play");
                // This releases the player and stream that reloadWaveFile may have built, so the
                // reader opened below is the only one in use.
                if (Global.stream != null)
                {
                    if (output != null)
                    {
                        output.Stop();
                        output.Dispose();
                    }
                    Global.stream.Dispose();
                    DisposeWave();
                }

            }
            catch (Exception ex)
            {
                Global.ShowDebug("There was a problem with playback: audioPlay()" + ex.ToString());
            }
            try
            {
                DisposeWave();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                FileInfo fileInfo = new FileInfo(global_File_selected);
                string fileExtension = fileInfo.Extension.ToLower();
                if (fileExtension == ".mp3")
                {
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(global_File_selected));
                    Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                }
                else if (fileExtension == ".wav")
                {
                    // This uses the same PCM-only rule for WaveFileReader as reloadWaveFile. Here
                    // a Media Foundation failure is caught by the inner catch, which logs the
                    // error and notifies the user instead of propagating it.
                    try
                    {
                        NAudio.Wave.WaveStream reader2 = null;
                        try
                        {
                            reader2 = new NAudio.Wave.WaveFileReader(global_File_selected);
                            if (reader2.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                            {
                                reader2.Dispose();
                                throw new Exception($"Format is {reader2.WaveFormat.Encoding}, not PCM");
                            }
                        }
                        catch (Exception)
                        {
                            reader2 = new MediaFoundationReader(global_File_selected);
                        }
                        customWaveViewer1.WaveStream = reader2;

                        Global.pcm = new WaveChannel32(reader2);
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch (Exception ex)
                    {
                        Global.ShowDebug("Problem with WAV file: " + ex.Message);
                        ShowNotification("Problem loading the WAV file: " + ex.Message, 0);
                    }
                }
                else if (fileExtension == ".m4a")
                {
                    try
                    {
                        Global.pcm = new WaveChannel32(new MediaFoundationReader(global_File_selected));
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }


                    catch (Exception ex)
                    {
                        Global.ShowDebug("Problem with M4A file: " + ex.Message);
                        ShowNotification("Problem loading the M4A file: " + ex.Message, 0);
                    }
                }
                else if (fileExtension == ".flac")
                {
                    try
                    {
                        Global.pcm = new WaveChannel32(new MediaFoundationReader(global_File_selected));
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch (Exception ex)
                    {
                        Global.ShowDebug("Problem with FLAC file: " + ex.Message);
                        ShowNotification("Problem loading the FLAC file: " + ex.Message, 0);
                    }


                }
                else if (fileExtension == ".wma")
                {
                    try
                    {
                        Global.pcm = new WaveChannel32(new MediaFoundationReader(global_File_selected));
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch (Exception ex)
                    {
                        Global.ShowDebug("Problem with WMA file: " + ex.Message);
                        ShowNotification("Problem loading the WMA file: " + ex.Message, 0);
                    }

                }
                else if (fileExtension == ".aac")
                {
                    try
                    {
                        Global.pcm = new WaveChannel32(new MediaFoundationReader(global_File_selected));
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch (Exception ex)
                    {
                        Global.ShowDebug("Problem with AAC file: " + ex.Message);
                        ShowNotification("Problem loading the ACC file: " + ex.Message, 0);
                    }

                }
                else if (fileExtension == ".aif")
                {
                    try
                    {
                        Global.pcm = new WaveChannel32(new MediaFoundationReader(global_File_selected));
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch (Exception ex)
                    {
                        Global.ShowDebug("Problem with AIF file: " + ex.Message);
                        ShowNotification("Problem loading the AIF file: " + ex.Message, 0);
                    }

                }
                else if (fileExtension == ".ogg")
                {
                    try
                    {
                        Global.pcm = new WaveChannel32(new MediaFoundationReader(global_File_selected));
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch (Exception ex)
                    {
                        Global.ShowDebug("Problem with OGG file: " + ex.Message);
                        ShowNotification("Problem loading OGG ACC file: " + ex.Message, 0);
                    }

                }
                else if (fileExtension == ".mp2")
                {
                    try
                    {
                        Global.pcm = new WaveChannel32(new MediaFoundationReader(global_File_selected));
                        Global.stream = new NAudio.Wave.BlockAlignReductionStream(Global.pcm);
                    }
                    catch (Exception ex)
                    {
                        Global.ShowDebug("Problem with MP2 file: " + ex.Message);
                        ShowNotification("Problem loading the MP2 file: " + ex.Message, 0);
                    }

                }
                else
                {
                    // An unknown extension throws into the outer catch, which logs a generic
                    // playback message.
                    throw new InvalidOperationException("Not a correct audio file type.");
                }

                // The cue in milliseconds becomes seconds for the SetPosition overload that takes
                // a double. For example, 2500 ms gives 2.5.
                double pos = Global.Meta_Cue_ms[0] / 1000.0;
                WaveStreamExtensions.SetPosition(Global.stream, pos);
                // This path passes -1 where audioPlay passes the current byte position.
                output = CreateAndInitPlaybackDevice(Global.stream, -1);
                if (output == null)
                {
                    Global.ShowDebug("No audio output available.");
                    return;
                }
                Global.ShowDebug("play");
                // Play has its own try, so a Play failure is logged separately and execution still
                // reaches Stopped = 0 below.
                try
                {
                    output.Play();
                    buttonStop.Enabled = true;
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Exception during audio playback: " + ex.Message);
                }

                Global.ShowDebug("Playing: " + global_File_selected);
                Global.Stopped = 0;
            }

            catch (Exception)
            {
                Global.ShowDebug("There was a problem with playback 2: audioPlay()");
            }

            // This runs after both try blocks. It only logs whether the device reports Playing and
            // changes no state.
            if (output?.PlaybackState == PlaybackState.Playing)
            {
                Global.ShowDebug("yep, playing");
            }
            pauseButton.Enabled = true;

            restartwavepainting = 1;
        }

        /// <summary>
        /// Full teardown happens only when Global.stream is set. When there is a stream but no
        /// player, only the stream is disposed before returning. The button colour resets at the
        /// end run in every case that does not return early.
        /// </summary>
        private void old_audioStop()
        {
            if (Global.stream != null)
            {
                // This path sets Stopped to 0, where audioStop sets it to 1.
                Global.Stopped = 0;
                buttonPlayHook.BackColor = SystemColors.ButtonFace;
                buttonPlayHook.ForeColor = Color.Empty;
                buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
                buttonPlayHookLoop.ForeColor = Color.Empty;
                playButton.BackColor = SystemColors.ButtonFace;
                playButton.ForeColor = Color.Empty;
                pauseButton.BackColor = SystemColors.ButtonFace;
                pauseButton.ForeColor = Color.Empty;
                buttonPlayHook.BackColor = SystemColors.ButtonFace;
                buttonPlayHook.ForeColor = Color.Empty;
                pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
                vLine_PlayHead.IsVisible = true;

                buttonStop.Enabled = false;

                if (output == null)
                {
                    if (Global.stream != null)
                    {
                        Global.stream.Dispose();
                        Global.stream = null;
                    }
                    return;
                }


                if (output != null)
                {
                    // Only a Playing device is stopped. A paused device goes straight to Dispose.
                    if (output.PlaybackState == PlaybackState.Playing)
                    {
                        output.Stop();
                    }
                    output.Dispose();
                    output = null;
                }
                if (Global.stream != null)
                {
                    Global.stream.Dispose();
                    Global.stream = null;
                }
                if (Global.pcm != null)
                {
                    Global.pcm.Dispose();
                    Global.pcm = null;
                }

                // After the nulling above, these checks see null, and only the viewer's stream and
                // the viewer itself are disposed here.
                Global.ShowDebug("SECTION 7");
                if (Global.stream != null) { Global.stream.Dispose(); }
                if (Global.pcm != null) { Global.pcm.Dispose(); }
                customWaveViewer1.WaveStream.Dispose();
                customWaveViewer1.Dispose();

                if (output != null) { output.Dispose(); }

            }
            // This runs even when no stream was loaded, so the play and pause highlights always
            // clear.
            buttonPlayHook.BackColor = SystemColors.ButtonFace;
            buttonPlayHook.ForeColor = Color.Empty;
            buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
            buttonPlayHookLoop.ForeColor = Color.Empty;
            playButton.BackColor = SystemColors.ButtonFace;
            playButton.ForeColor = Color.Empty;
            pauseButton.BackColor = SystemColors.ButtonFace;
            pauseButton.ForeColor = Color.Empty;


        }

        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        {
            // After a normal stop, e.Exception is null, and the message ends with an empty reason.
            Global.ShowDebug("Playback stopped. Reason: " + e.Exception?.Message);
        }



        private void playButton_Click(object sender, EventArgs e)
        {
            // Stopped is set to 1 before playback is started through audioPlayCuePosition with the
            // first cue.
            Global.Stopped = 1;
            buttonPlayHook.BackColor = SystemColors.ButtonFace;
            buttonPlayHook.ForeColor = Color.Empty;
            buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
            buttonPlayHookLoop.ForeColor = Color.Empty;
            buttonStop.Enabled = true;
            pauseButton.Enabled = true;

            vLine_PlayHead.IsVisible = true;

            audioPlayCuePosition(Global.Meta_Cue_ms[0], playButton);
            // The button is painted after audioPlayCuePosition returns, marking it as the active
            // play mode until a stop resets it.
            playButton.BackColor = Color.Tomato;


        }

        /// <summary>
        /// Current playhead position in ms, derived from the draggable playhead line's X
        /// value (in OLE automation days). Returns 0 if there's no valid line or sample rate,
        /// or if the position lies beyond the stream length.
        /// </summary>
        private double PlayheadMs()
        {
            // A missing line or a sample rate of 0 or less yields 0, which means "play from the
            // start".
            if (vLine_PlayHead == null || Global.special_sample_rate[0] <= 0) return 0;

            int sampleRate = Global.special_sample_rate[0];
            double daysToSampleIndex = sampleRate * TimeSpan.FromDays(1).TotalSeconds;
            // The sample rate cancels out: X × rate × 86400 / rate = X × 86400 seconds. For
            // example, X = 0.0000347222 days gives about 3.0 s, or 3000 ms. The rate only gates
            // the call above.
            double playheadMs = (vLine_PlayHead.X * daysToSampleIndex / sampleRate) * 1000;

            // A NaN, infinite or negative X falls back to 0 rather than passing a bad seek on.
            if (double.IsNaN(playheadMs) || double.IsInfinity(playheadMs) || playheadMs < 0) return 0;

            double streamMs = Global.streamlength[0];
            // A stream length of 0 or less skips the bound check. A playhead at 200000 ms on a
            // 180000 ms stream returns 0.
            if (streamMs > 0 && playheadMs > streamMs) return 0;

            return playheadMs;
        }

        private void playButtonFromPlayhead_Click(object sender, EventArgs e)
        {
            // An empty filename means there is nothing to play, so no state is changed.
            if (Audio_Filename1.Length <= 0)
            {
                return; // no track loaded, nothing to play
            }

            Global.Stopped = 1;
            buttonPlayHook.BackColor = SystemColors.ButtonFace;
            buttonPlayHook.ForeColor = Color.Empty;
            buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
            buttonPlayHookLoop.ForeColor = Color.Empty;
            buttonStop.Enabled = true;
            pauseButton.Enabled = true;

            vLine_PlayHead.IsVisible = true;

            // PlayheadMs already reduces invalid positions to 0, so audioPlayCuePosition always
            // receives a non-negative value.
            double playheadMs = PlayheadMs();
            audioPlayCuePosition(playheadMs, playButtonFromPlayhead);
            Global.ShowDebug("Play from playhead at ms: " + playheadMs);
        }
        /// <summary>
        /// Releases the player before the stream it reads from, and leaves both fields null so
        /// later null checks skip them. Global.pcm and the viewer's stream are not touched here.
        /// </summary>
        private void DisposeWave()
        {
            if (output != null)
            {
                // Only a Playing device is stopped first. A paused or stopped device is simply
                // disposed.
                if (output.PlaybackState == PlaybackState.Playing)
                {
                    output.Stop();
                }
                output.Dispose();
                output = null;
            }
            if (Global.stream != null)
            {
                Global.stream.Dispose();
                Global.stream = null;
            }
        }

        // ----- Output device helpers (WASAPI / ASIO / DirectSound / MME) -----

        // Enumerate playback devices grouped by API type (WASAPI, DirectSound, MME, ASIO).
        // Each group except ASIO starts with a "(Windows Default)" entry.
        public List<List<string>> BuildOutputDeviceGroups()
        {
            // A group is added only if it gained at least one named device beyond its default
            // entry, which is why the checks compare Count with 1. Each API is enumerated in its
            // own try, so one failing API does not drop the others.
            var rawGroups = new List<List<string>>();
            var WASAPIList = new List<string> { "WASAPI: (Windows Default)" };

            // WASAPI
            try
            {
                using var enumerator = new NAudio.CoreAudioApi.MMDeviceEnumerator();
                // Each MMDevice is disposed as soon as its name is read, and the enumerator is
                // disposed when the try block ends.
                foreach (var d in enumerator.EnumerateAudioEndPoints(NAudio.CoreAudioApi.DataFlow.Render, NAudio.CoreAudioApi.DeviceState.Active))
                    using (d) if (!string.IsNullOrWhiteSpace(d.FriendlyName)) WASAPIList.Add("WASAPI: " + d.FriendlyName);
                if (WASAPIList.Count > 1) rawGroups.Add(WASAPIList);
            }
            catch (Exception ex) { Global.ShowDebug("WASAPI enum failed: " + ex.Message); }

            // DirectSound
            try
            {
                var dsList = new List<string> { "DirectSound: (Windows Default)" };
                foreach (var d in NAudio.Wave.DirectSoundOut.Devices)
                    if (!string.IsNullOrWhiteSpace(d.Description)) dsList.Add("DirectSound: " + d.Description);
                if (dsList.Count > 1) rawGroups.Add(dsList);
            }
            catch (Exception ex) { Global.ShowDebug("DirectSound enum failed: " + ex.Message); }

            // MME (WaveOut)
            try
            {
                var mmeList = new List<string> { "MME: (Windows Default)" };
                // The names come from the WaveOut capabilities, which the operating system limits
                // to 31 characters. CreatePlaybackDevice matches against the same names, so the
                // two stay consistent.
                for (int i = 0; i < NAudio.Wave.WaveOut.DeviceCount; i++)
                {
                    var cap = NAudio.Wave.WaveOut.GetCapabilities(i);
                    if (!string.IsNullOrWhiteSpace(cap.ProductName)) mmeList.Add("MME: " + cap.ProductName);
                }
                if (mmeList.Count > 1) rawGroups.Add(mmeList);
            }
            catch (Exception ex) { Global.ShowDebug("MME enum failed: " + ex.Message); }

            // ASIO
            try
            {
                // ASIO gets no "(Windows Default)" entry, because a driver must be named to open
                // it. Blank driver names are skipped.
                string[] driverNames = NAudio.Wave.AsioOut.GetDriverNames();
                if (driverNames != null && driverNames.Length > 0)
                {
                    var asioList = new List<string>();
                    foreach (var d in driverNames)
                        if (!string.IsNullOrWhiteSpace(d)) asioList.Add("ASIO: " + d);
                    if (asioList.Count > 0) rawGroups.Add(asioList);
                }
            }
            catch (Exception ex) { Global.ShowDebug("ASIO enum failed: " + ex.Message); }

            // With no usable API at all, the list still offers one DirectSound default entry, so
            // the picker never ends up empty.
            if (rawGroups.Count == 0)
                rawGroups.Add(new List<string> { "DirectSound: (Windows Default)" });

            return rawGroups;
        }

        // Flattened list of every device, in group order.
        public List<string> BuildOutputDeviceList()
        {
            // Groups are concatenated in their built order. For example, [[WASAPI default,
            // "WASAPI: Speakers"], [MME default, "MME: X"]] becomes those four strings in that
            // order.
            var result = new List<string>();
            foreach (var group in BuildOutputDeviceGroups())
                result.AddRange(group);
            return result;
        }

        // Creates the playback device based on Global.OutputDevice (prefixed string). Falls back
        // to WasapiOut() / DirectSoundOut() default if nothing matches.
        private IWavePlayer CreatePlaybackDevice()
        {
            // This matches the text after the prefix, once it has been trimmed. A bare "WASAPI:"
            // therefore counts as the default.
            static bool isDefault(string s) => s == "" || s == "(Default)" || s == "(Windows Default)";

            // A null setting becomes "". It matches no prefix, so it falls through to the final
            // WASAPI or DirectSound default.
            string id = Global.OutputDevice ?? "";

            try
            {
                if (id.StartsWith("WASAPI:", StringComparison.OrdinalIgnoreCase))
                {
                    string name = id.Substring("WASAPI:".Length).Trim();
                    if (!isDefault(name))
                    {
                        var enumerator = new NAudio.CoreAudioApi.MMDeviceEnumerator();
                        foreach (var d in enumerator.EnumerateAudioEndPoints(NAudio.CoreAudioApi.DataFlow.Render, NAudio.CoreAudioApi.DeviceState.Active))
                        {
                            // Names are compared exactly and case-sensitively, and with duplicate
                            // names the first active device wins. A match opens WASAPI in shared
                            // mode with event sync and 200 ms latency.
                            if (d.FriendlyName == name)
                                return new NAudio.Wave.WasapiOut(d, NAudio.CoreAudioApi.AudioClientShareMode.Shared, true, 200);
                        }
                        Global.ShowDebug("WASAPI device not found, using default: " + name);
                    }
                    return new NAudio.Wave.WasapiOut();
                }

                if (id.StartsWith("DirectSound:", StringComparison.OrdinalIgnoreCase))
                {
                    string name = id.Substring("DirectSound:".Length).Trim();
                    if (!isDefault(name))
                    {
                        foreach (var d in NAudio.Wave.DirectSoundOut.Devices)
                        {
                            // DirectSound devices are opened by their Guid once the description
                            // matches.
                            if (d.Description == name)
                                return new NAudio.Wave.DirectSoundOut(d.Guid);
                        }
                        Global.ShowDebug("DirectSound device not found, using default: " + name);
                    }
                    return new NAudio.Wave.DirectSoundOut();
                }

                if (id.StartsWith("MME:", StringComparison.OrdinalIgnoreCase))
                {
                    string name = id.Substring("MME:".Length).Trim();
                    if (!isDefault(name))
                    {
                        for (int i = 0; i < NAudio.Wave.WaveOut.DeviceCount; i++)
                        {
                            // The MME device is selected by its index in the WaveOut device list.
                            if (NAudio.Wave.WaveOut.GetCapabilities(i).ProductName == name)
                                return new NAudio.Wave.WaveOutEvent { DeviceNumber = i };
                        }
                        Global.ShowDebug("MME device not found, using default: " + name);
                    }
                    return new NAudio.Wave.WaveOutEvent();
                }

                // An ASIO name that matches no driver has no default branch. It leaves the try
                // block and ends at the WASAPI default below.
                if (id.StartsWith("ASIO:", StringComparison.OrdinalIgnoreCase))
                {
                    string name = id.Substring("ASIO:".Length).Trim();
                    foreach (var d in NAudio.Wave.AsioOut.GetDriverNames())
                    {
                        if (d == name)
                        {
                            // The notification has its own try, so a failure to show it still
                            // returns the ASIO device.
                            try { ShowNotification("ASIO selected. If you hear nothing, check the ASIO driver's own control panel / routing.", 1); } catch { }
                            return new NAudio.Wave.AsioOut(name);
                        }
                    }
                    Global.ShowDebug("ASIO driver not found, using default output: " + name);
                }
            }
            catch (Exception ex)
            {
                // Any exception from enumeration or from a player constructor falls back to the
                // default output below.
                Global.ShowDebug("CreatePlaybackDevice failed, using default: " + ex.Message);
            }

            // This is the last resort for unknown prefixes, unmatched ASIO names and earlier
            // exceptions. DirectSound is used only if the default WasapiOut constructor throws.
            try { return new NAudio.Wave.WasapiOut(); }
            catch { return new NAudio.Wave.DirectSoundOut(); }
        }
    }
}

/*
 * Plays the loaded track from a stored marker position or from the hook start, and sets marker
 * positions from the live stream position. Playback either seeks the running Global.stream and
 * Global.pcm or tears them down and reopens the file with a reader chosen by extension. The marker
 * handlers turn the stream's byte position into a plot X value equal to seconds divided by 86400.
 * They turn that X back into milliseconds and store it in the matching Global.Meta_*_ms[0] slot,
 * update its text box and light the save button. itemText_Cue_TextChanged runs the same conversion
 * in reverse from typed text, and a few static helpers decode and check a registration key. All of
 * this shares Global.stream, Global.pcm, output and Global.special_sample_rate[0].
 */
using ScottPlot;
using System.Windows.Forms;
using System;
using System.IO;
using NAudio.Wave;
using NAudio.Dsp;
using System.Security.Cryptography;
using System.Threading;
using System.Net.Mail;
using Microsoft.Win32;
using MySqlConnector;
using System.Drawing;
using NAudio.CoreAudioApi.Interfaces;
using NAudio.Utils;
using TagLib.NonContainer;
using System.Text;
using System.Text.Json;
using TagLib;
using System.Security.Principal;
using ScottPlot.Plottables;
using ScottPlot.Colormaps;
using System.Numerics;
using System.Linq;
using Color = System.Drawing.Color;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Starts playback at metaposition, a time in milliseconds, and lights litButton when one
        /// is given. If the device is already playing, it only seeks the existing streams.
        /// Otherwise it stops and releases everything, reopens the file and seeks. It then starts a
        /// device and seeks again once the device runs. Both the outer BlockAlignReductionStream
        /// and the inner WaveChannel32 are positioned at each step.
        /// </summary>
        private void audioPlayCuePosition(double metaposition, Button litButton = null)
        {
            // With no file name loaded there is nothing to open, so the call returns and no button
            // is lit.
            if (Audio_Filename1.Length <= 0)
            {
                return;
            }
            try
            {
                //playing already, seek to position without rebuilding the stream.
                if (output != null && output.PlaybackState == PlaybackState.Playing && Global.stream != null)
                {
                    // The milliseconds are divided by 1000 for SetPosition, and the inner stream
                    // gets the same instant as a TimeSpan; for example, 12,500 ms seeks both to
                    // 12.5 s.
                    Global.stream.SetPosition(metaposition / 1000);
                    if (Global.pcm != null) Global.pcm.CurrentTime = TimeSpan.FromMilliseconds(metaposition);
                    Global.ShowDebug("Already playing - moved to " + metaposition + " ms (byte " + Global.stream.Position + ") without rebuilding the stream.");
                    // On this fast path the three play buttons are reset before litButton is lit,
                    // but the pause button keeps its colours.
                    if (litButton != null)
                    {
                        foreach (Button b in new Button[] { playButton, playFromStartButton, playButtonFromPlayhead })
                        {
                            if (b != null)
                            {
                                b.BackColor = SystemColors.ButtonFace;
                                b.ForeColor = new Color();
                            }
                        }
                        litButton.BackColor = Color.Tomato;
                    }
                    return;
                }
            }
            catch (Exception ee)
            {
                // A failed seek on the live stream is only logged, and control falls through to
                // the full rebuild below, which reopens the file and seeks again.
                Global.ShowDebug("Could not move within the playing track: " + ee.Message);
            }
            // The rebuild path resets all three play buttons and the pause button before lighting
            // litButton, so only one button shows the playing colour.
            foreach (Button b in new Button[] { playButton, playFromStartButton, playButtonFromPlayhead })
            {
                if (b != null)
                {
                    b.BackColor = SystemColors.ButtonFace;
                    b.ForeColor = new Color();
                }
            }
            pauseButton.BackColor = SystemColors.ButtonFace;
            pauseButton.ForeColor = new Color();
            if (litButton != null) litButton.BackColor = Color.Tomato;
            Global.ShowDebug("Trying to play meta position");
            // Playback is halted and the current streams released in this order: device stop,
            // audioStop, reloadWaveFile, then DisposeWave. All of this happens before any reader
            // is opened again on the same file.
            if (Global.stream != null && output != null)
            {
                output.Stop();
            }
            audioStop();
            reloadWaveFile();
            Global.ShowDebug("metaposition:" + metaposition + " (sampleRate=" + Global.special_sample_rate[0] + " cue=" + Global.Meta_Cue_ms[0] + " intro=" + Global.Meta_Intro_ms[0] + " segue=" + Global.Meta_Segue_ms[0] + " outro=" + Global.Meta_Outro_ms[0] + ")");
            String this_filename = Audio_Filename1;
            DisposeWave();
            // A forced collection and a wait for pending finalizers run before the file is
            // reopened, so readers dropped by DisposeWave have been finalized by then.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            int dotindex = Audio_Filename1.IndexOf('.') + 1;
            String File_ext1 = Audio_Filename1.Substring(dotindex);
            FileInfo File_Info1 = new FileInfo(this_filename);
            // The extension compared below comes from FileInfo, with its leading dot and
            // lower-cased, so "Song.MP3" matches ".mp3"; it replaces the substring computed just
            // above.
            File_ext1 = File_Info1.Extension.ToLower();
            if (File_ext1 == ".mp3")
            {
                // Each branch wraps its reader in WaveChannel32 and then
                // BlockAlignReductionStream, giving the seek and device code below one common
                // stream shape.
                Global.pcm = new WaveChannel32(OpenAudioReader(this_filename));
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (File_ext1 == ".wav")
            {
                //keep WaveFileReader when it opens PCM data; fall back to Media Foundation otherwise.
                try
                {
                    WaveStream readerStream = null;
                    try
                    {
                        readerStream = new WaveFileReader(this_filename);
                        // A WAV whose format is not plain PCM, such as IEEE float or compressed
                        // data, is disposed and rejected here, so the catch below reopens it
                        // through Media Foundation.
                        if (readerStream.WaveFormat.Encoding != WaveFormatEncoding.Pcm) { readerStream.Dispose(); throw new Exception($"Format is {readerStream.WaveFormat.Encoding}, not PCM"); }
                    }
                    catch (Exception)
                    {
                        // Media Foundation is the second attempt; if it also fails, the exception
                        // reaches the outer catch and this branch assigns no new reader.
                        try { readerStream = new MediaFoundationReader(this_filename); }
                        catch (Exception ex) { throw ex; }//shouldn't happen as wave format is already in input check method.
                    }
                    Global.pcm = new WaveChannel32(readerStream);//pcm = 32-bit pcm (input stream)
                    Global.stream = new BlockAlignReductionStream(Global.pcm);//stream = 32-bit pcm block align reduced
                }
                catch (Exception)
                {
                    //unsupported wave format - leave the player empty
                }
            }
            else if (File_ext1 == ".m4a")
            {
                Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename));
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (File_ext1 == ".aac")
            {
                Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename));
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (File_ext1 == ".flac")
            {

                try
                {
                    // FLAC is tried with FlacWaveStream first. A failure is logged and the file is
                    // opened with MediaFoundationReader instead, and only that second attempt can
                    // throw out of this branch.
                    Global.pcm = new WaveChannel32(new FlacWaveStream(this_filename));
                }
                catch (Exception mme)
                {
                    Global.ShowDebug("CSCore could not open the FLAC for playback, falling back to Media Foundation: " + mme.Message);
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename));
                }
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (File_ext1 == ".wma")
            {
                Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename));
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (File_ext1 == ".ogg")
            {
                Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename));//no native ogg decoder - use Media Foundation
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (File_ext1 == ".aif")
            {
                Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename));
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (File_ext1 == ".mp2")
            {
                Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename));
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else
            {
                // Any other extension throws InvalidOperationException; this method does not catch
                // it, so it leaves through the calling click handler.
                throw new InvalidOperationException("Not a correct audio file type.");
            }
            // The seek happens before the device is created, so CreateAndInitPlaybackDevice
            // receives the stream already at the target byte position.
            double newPosition = (metaposition / 1000);
            Global.stream.SetPosition(newPosition);
            //set the inner stream's position too.
            if (Global.pcm != null)
            {
                // A failure positioning the inner stream is only logged, and playback continues
                // from the outer stream's position.
                try { Global.pcm.CurrentTime = TimeSpan.FromSeconds(newPosition); } catch (Exception ite) { Global.ShowDebug("Could not position the inner stream: " + ite.Message); }
            }
            output = CreateAndInitPlaybackDevice(Global.stream, Global.stream.Position);
            // With no output device the method returns before Play, leaving the pause and stop
            // buttons as they were.
            if (output == null)
            {
                Global.ShowDebug("No audio output available.");
                return;
            }
            Global.ShowDebug("play");
            output.Play();
            //Wait for the device to start, then set the position on both the outer and inner stream again.
            try
            {
                // Polls the device state at most 40 times with 5 ms sleeps, so it blocks the
                // calling thread for about 200 ms at most. It carries on even if Playing is never
                // reached.
                for (int waits = 0; waits < 40 && output.PlaybackState != PlaybackState.Playing; waits++)
                {
                    Thread.Sleep(5);
                }
                Global.ShowDebug("Device reached " + output.PlaybackState.ToString() + " - moving now.");
                // The same newPosition from before Play is reused, so the time spent waiting does
                // not move the start point.
                Global.stream.SetPosition(newPosition);
                if (Global.pcm != null)
                {
                    Global.pcm.CurrentTime = TimeSpan.FromSeconds(newPosition);
                }
                Global.ShowDebug("Playing from byte " + Global.stream.Position + " (outer " + Global.stream.CurrentTime.TotalMilliseconds.ToString("0") + " ms, inner " + (Global.pcm != null ? Global.pcm.CurrentTime.TotalMilliseconds.ToString("0") : "n/a") + " ms), re-applied after Play().");
            }
            catch (Exception eee)
            {
                Global.ShowDebug("Could not re-apply the position after Play(): " + eee.Message);
            }
            // Pause and stop are enabled only once playback has started, because the early returns
            // above skip these lines.
            pauseButton.Enabled = true;
            restartwavepainting = 1;//we only use this to display replay only
            buttonStop.Enabled = true;
        }
        /// <summary>
        /// Restarts playback from Meta_HookStart_ms[0], reopening the file much as
        /// audioPlayCuePosition does. It has no fast seek path, no wait for finalizers and no
        /// second seek after Play. It only seeks to the hook start; nothing here stops playback at
        /// Meta_HookLen_ms[0].
        /// </summary>
        private void audioPlayHook()
        {
            if (Global.Meta_HookStart_ms[0].ToString() == "")
            {
                return;
            }
            if (Global.Meta_HookLen_ms[0].ToString() == "")
            {
                return;
            }
            // Only playButton and pauseButton are reset here; the click handlers colour the hook
            // buttons after this method returns.
            playButton.BackColor = SystemColors.ButtonFace;
            playButton.ForeColor = new Color();
            pauseButton.BackColor = SystemColors.ButtonFace;
            pauseButton.ForeColor = new Color();
            Global.ShowDebug("Trying to play Hook");
            if (Global.stream != null && output != null)
            {
                output.Stop();
            }
            audioStop();
            reloadWaveFile();
            String this_filename = Audio_Filename1;
            DisposeWave();
            // The extension is lower-cased, as on the cue path, so ".WAV" and ".wav" are treated
            // alike; the other formats open with the cue path's readers.
            String File_ext1 = new FileInfo(this_filename).Extension.ToLower();
            if (File_ext1 == ".mp3")
            {
                // MP3 here goes through WaveFormatConversionStream.CreatePcmStream rather than
                // WaveChannel32, so the stream format can differ from the cue path's. That format
                // feeds the bytes-per-frame arithmetic in the marker handlers.
                Global.pcm = WaveFormatConversionStream.CreatePcmStream(new Mp3FileReader(this_filename));//pcm = 32-bit pcm (input stream)
                Global.stream = new BlockAlignReductionStream(Global.pcm);//stream = 32-bit pcm block align reduced
            }
            else if (File_ext1 == ".wav")
            {
                // WAV files go straight to WaveFileReader here, without the non-PCM check and
                // Media Foundation fallback used in audioPlayCuePosition.
                Global.pcm = new WaveChannel32(new WaveFileReader(this_filename));
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (File_ext1 == ".flac")
            {
                try { Global.pcm = new WaveChannel32(new FlacWaveStream(this_filename)); }
                catch (Exception) { Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename)); }
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (new[] { ".m4a", ".aac", ".wma", ".ogg", ".aif", ".mp2" }.Contains(File_ext1))
            {
                Global.pcm = new WaveChannel32(new MediaFoundationReader(this_filename));
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else
            {
                throw new InvalidOperationException("Not a correct audio file type.");
            }
            // Dividing by 1000.0 keeps the fraction, so a hook start of 61,250 ms seeks to 61.25
            // s.
            double newPosition = (Global.Meta_HookStart_ms[0] / 1000.0);
            Global.stream.SetPosition(newPosition);
            // Unlike the cue path, the device is created with -1 rather than the stream's current
            // byte position.
            output = CreateAndInitPlaybackDevice(Global.stream, -1);
            if (output == null)
            {
                Global.ShowDebug("No audio output available.");
                return;
            }
            Global.ShowDebug("play");
            output.Play();
            pauseButton.Enabled = true;
            restartwavepainting = 1;//we only use this to display replay only
        }
        /// <summary>
        /// Sets Global.Stopped to 1 and shows the playhead line, then starts hook playback. The
        /// hook button is lit after audioPlayHook returns, even when that call returned early for
        /// lack of an output device.
        /// </summary>
        private void buttonPlayHook_Click(object sender, EventArgs e)
        {
            Global.Stopped = 1;
            buttonStop.Enabled = true;
            pauseButton.Enabled = true;
            buttonPlayHook.ForeColor = new Color();
            buttonPlayHookLoop.ForeColor = new Color();
            buttonPlayHookLoop.Refresh();
            vLine_PlayHead.IsVisible = true;
            audioPlayHook();
            buttonStop.Enabled = true;
            buttonPlayHook.BackColor = Color.Tomato;
        }

        private void trackBarAudioVol1_Scroll(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Makes the same state changes and the same audioPlayHook call as buttonPlayHook_Click.
        /// What differs is that the loop button is lit, before the call and again after it, and the
        /// plain hook button is reset.
        /// </summary>
        private void buttonPlayHookLoop_Click(object sender, EventArgs e)
        {
            Global.Stopped = 1;
            buttonStop.Enabled = true;
            pauseButton.Enabled = true;
            buttonStop.Enabled = true;
            buttonPlayHook.BackColor = SystemColors.ButtonFace;
            buttonPlayHook.ForeColor = new Color();
            buttonPlayHookLoop.BackColor = Color.Tomato;
            buttonPlayHookLoop.Refresh();
            pauseButton.BackColor = SystemColors.ButtonFace;
            pauseButton.ForeColor = new Color();
            vLine_PlayHead.IsVisible = true;
            audioPlayHook();
            buttonPlayHookLoop.BackColor = Color.Tomato;
            buttonStop.Enabled = true;
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            audioStop();
        }

        /// <summary>
        /// A cue of 0 is treated as unset, so this picture box plays nothing for a cue at the very
        /// start. pictureBox_CuePlay_Click passes 0 through instead.
        /// </summary>
        private void pictureBox12_Click_1(object sender, EventArgs e)
        {
            if (Global.Meta_Cue_ms[0].ToString() == "0")
            {
                return;
            }
            audioPlayCuePosition(Global.Meta_Cue_ms[0]);
        }

        /// <summary>
        /// There is no guard here, so an overlap of 0 plays from the start of the track.
        /// </summary>
        private void pictureBox_OverlapPlay_Click(object sender, EventArgs e)
        {
            audioPlayCuePosition(Global.Meta_CueOverlap_ms[0]);
        }

        /// <summary>
        /// There is no guard here, so an intro of 0 plays from the start of the track.
        /// </summary>
        private void pictureBox_IntroPlay_Click(object sender, EventArgs e)
        {
            audioPlayCuePosition(Global.Meta_Intro_ms[0]);
        }

        /// <summary>
        /// The hook start must be positive; 0 and negative values return before playback.
        /// </summary>
        private void pictureBox_HookPlay_Click(object sender, EventArgs e)
        {
            if (Global.Meta_HookStart_ms[0].ToString() == "0")
            {
                return;
            }
            else if (Global.Meta_HookStart_ms[0].ToString() == "")
            {
                return;
            }
            if (Global.Meta_HookStart_ms[0] < 0)
            {
                return;
            }
            audioPlayCuePosition(Global.Meta_HookStart_ms[0]);
        }

        /// <summary>
        /// Meta_HookLen_ms[0] is passed as a position in the track, as the marker handlers store it
        /// (the hook start plus 10,000 ms by default), so this plays from the hook's end point.
        /// </summary>
        private void pictureBox_HookLenPlay_Click(object sender, EventArgs e)
        {
            if (Global.Meta_HookLen_ms[0].ToString() == "0")
            {
                return;
            }
            else if (Global.Meta_HookLen_ms[0].ToString() == "")
            {
                return;
            }
            audioPlayCuePosition(Global.Meta_HookLen_ms[0]);
        }

        /// <summary>
        /// An outro of 0 counts as unset and plays nothing.
        /// </summary>
        private void pictureBox_OutroPlay_Click(object sender, EventArgs e)
        {
            if (Global.Meta_Outro_ms[0].ToString() == "0")
            {

                return;
            }
            audioPlayCuePosition(Global.Meta_Outro_ms[0]);
        }

        /// <summary>
        /// A segue of 0 counts as unset and plays nothing.
        /// </summary>
        private void pictureBox_SeguePlay_Click(object sender, EventArgs e)
        {
            if (Global.Meta_Segue_ms[0].ToString() == "0")
            {
                return;
            }
            audioPlayCuePosition(Global.Meta_Segue_ms[0]);
        }

        private void pictureBox_CuePlay_Click(object sender, EventArgs e)
        {
            audioPlayCuePosition(Global.Meta_Cue_ms[0]);
        }
        /// <summary>
        /// Sets the cue at the current stream position. The byte position is divided by 86400 times
        /// the sample rate and by bytes per frame, giving seconds divided by 86400 as the plot's X.
        /// For example, at 44,100 Hz with a 32-bit stereo format (8 bytes per frame), byte
        /// 3,528,000 is 441,000 frames, or 10 s, so X is about 0.00011574 and 10,000 ms is stored.
        /// With no stream nothing changes.
        /// </summary>
        public void pictureBox_CueMarker_Click(object sender, EventArgs e)
        {
            int outsampleRate = Global.special_sample_rate[0];
            double duration = (86400d * outsampleRate);
            if (Global.stream != null)
            {
                // Bytes per frame come from the stream's current format: 32/8*2 = 8 for 32-bit
                // stereo, and 16/8*2 = 4 for 16-bit stereo.
                float bytesPerFrame = Global.stream.WaveFormat.BitsPerSample / (float)8 * (float)Global.stream.WaveFormat.Channels;
                vLine_cue.X = ((double)Global.stream.Position / duration) / bytesPerFrame;//convert to Xaxis position. The 4 is for byte size being 2 bytes per channel times 2 channels.
                // The cue-minus span runs from X 0 to the cue and cannot be dragged, marking the
                // part of the track before the cue.
                vLineCueMinus.X1 = 0;
                vLineCueMinus.X2 = vLine_cue.X;
                vLine_cue.IsVisible = true;
                vLineCueMinus.IsVisible = true;
                vLineCueMinus.IsDraggable = false;
                formsPlot2.Refresh();
                // Each marker handler lights and enables the save button after moving its line,
                // the same two steps SaveButton_red performs.
                button_APE_SaveData.BackColor = Color.LightPink;
                button_APE_SaveData.Enabled = true;
                int ix = 0;
                // This reverses the X conversion: X * 86400 * rate / rate * 1000 reduces to X *
                // 86,400,000, so the result depends on X only, and the int cast below drops
                // fractions of a millisecond.
                double newcue = ((vLine_cue.X * duration) / (double)Global.special_sample_rate[0]) * 1000;
                // An infinite result is not stored, leaving the previous cue value and text in
                // place.
                if (!double.IsInfinity(newcue))
                {
                    Global.Meta_Cue_ms[ix] = (int)newcue;
                    itemText_Cue.Text = ConvertMillisecondsToFormatted(newcue);
                }
            }
        }
        /// <summary>
        /// Uses the same conversion as the cue marker, storing Meta_CueOverlap_ms[0] and its text
        /// box from the current position; no span is drawn for the overlap.
        /// </summary>
        private void pictureBox_OverlapMarker_Click(object sender, EventArgs e)
        {
            int outsampleRate = Global.special_sample_rate[0];
            double duration = (86400d * outsampleRate);
            if (Global.stream != null)
            {
                float bytesPerFrame = Global.stream.WaveFormat.BitsPerSample / (float)8 * (float)Global.stream.WaveFormat.Channels;
                vLine_overlap.X = (((double)Global.stream.Position / duration) / bytesPerFrame);//convert to Xaxis position. 
                vLine_overlap.IsVisible = true;
                formsPlot2.Refresh();
                button_APE_SaveData.BackColor = Color.LightPink;
                button_APE_SaveData.Enabled = true;
                int ix = 0;
                double newcue = ((vLine_overlap.X * duration) / (double)Global.special_sample_rate[0]) * 1000;
                if (!double.IsInfinity(newcue))
                {
                    Global.Meta_CueOverlap_ms[ix] = (int)newcue;
                    itemText_CueOverLap.Text = ConvertMillisecondsToFormatted(newcue);
                }
            }
        }

        /// <summary>
        /// Uses the same conversion as the cue marker, storing Meta_Intro_ms[0] and its text box
        /// from the current position.
        /// </summary>
        private void pictureBox_IntroMarker_Click(object sender, EventArgs e)
        {
            int outsampleRate = Global.special_sample_rate[0];
            double duration = (86400d * outsampleRate);
            if (Global.stream != null)
            {
                float bytesPerFrame = Global.stream.WaveFormat.BitsPerSample / (float)8 * (float)Global.stream.WaveFormat.Channels;
                vLine_intro.X = (((double)Global.stream.Position / duration) / bytesPerFrame);//convert to Xaxis position. 
                vLine_intro.IsVisible = true;
                formsPlot2.Refresh();
                button_APE_SaveData.BackColor = Color.LightPink;
                button_APE_SaveData.Enabled = true;
                int ix = 0;
                double newcue = ((vLine_intro.X * duration) / (double)Global.special_sample_rate[0]) * 1000;
                if (!double.IsInfinity(newcue))
                {
                    Global.Meta_Intro_ms[ix] = (int)newcue;
                    itemText_Intro.Text = ConvertMillisecondsToFormatted(newcue);
                }
            }
        }

        /// <summary>
        /// Sets the hook start line from the current position and redraws the hook span between the
        /// start and end lines. When no hook end is stored yet, it also fills in a default end
        /// 10,000 ms after the start.
        /// </summary>
        private void pictureBox_HookMarker_Click(object sender, EventArgs e)
        {
            int outsampleRate = Global.special_sample_rate[0];
            double duration = (86400d * outsampleRate);
            if (Global.stream != null)
            {
                float bytesPerFrame = Global.stream.WaveFormat.BitsPerSample / (float)8 * (float)Global.stream.WaveFormat.Channels;
                // The span is hidden first and shown again only if the new start lies left of the
                // span's previous right end and the end line's X is positive.
                vLineHookSpan.IsVisible = false;
                vLine_hook_start.X = (((double)Global.stream.Position / duration) / bytesPerFrame);//convert to Xaxis position. 
                vLine_hook_start.IsVisible = true;
                vLineHookSpan.X1 = vLine_hook_start.X;
                if (vLineHookSpan.X1 < vLineHookSpan.X2)
                {
                    vLineHookSpan.X2 = vLine_hook_len.X;
                    if(vLineHookSpan.X2 > 0)
                    {
                        vLineHookSpan.IsVisible = true;
                    }
                }
                //no hook length yet: default it to ten seconds after the start
                if ((Global.Meta_HookLen_ms[0] == 0 || itemText_HookLen.Text == "") && itemText_HookLen.Text != "" || Global.Meta_HookLen_ms[0] == 0)
                {
                    // Checked case by case, the condition above is true exactly when
                    // Meta_HookLen_ms[0] is 0. The start taken here from CurrentTime is
                    // overwritten below by the value derived from vLine_hook_start.X. The end
                    // becomes start plus 10,000, so a start of 45,000 ms gives 55,000 ms.
                    Global.Meta_HookStart_ms[0] = (int)Global.stream.CurrentTime.TotalMilliseconds;
                    Global.Meta_HookLen_ms[0] = Global.Meta_HookStart_ms[0] + 10000;
                    Global.ShowDebug(Global.Meta_HookLen_ms[0]);
                    itemText_HookLen.Text = ConvertMillisecondsToFormatted(Global.Meta_HookLen_ms[0]);
                    label_Name_HookStart.BackColor = Color.LightPink;
                    label_Name_HookLen.BackColor = Color.LightPink;
                    buttonPlayHook.BackColor = SystemColors.ButtonFace;
                    buttonPlayHook.ForeColor = new Color();
                    vLine_hook_len.IsVisible = true;
                    // The span's right end is taken from vLine_hook_len's current X, which this
                    // handler does not move.
                    vLineHookSpan.X1 = ((double)Global.stream.Position / duration) / bytesPerFrame;//convert to Xaxis position. 
                    vLineHookSpan.X2 = vLine_hook_len.X;


                }
                formsPlot2.Refresh();
                button_APE_SaveData.BackColor = Color.LightPink;
                button_APE_SaveData.Enabled = true;
                int ix = 0;
                // This value, from the start line's X, is the hook start that remains stored after
                // the handler finishes.
                double newcue = ((vLine_hook_start.X * duration) / (double)Global.special_sample_rate[0]) * 1000;
                if (!double.IsInfinity(newcue))
                {
                    Global.Meta_HookStart_ms[ix] = (int)newcue;
                    itemText_HookStart.Text = ConvertMillisecondsToFormatted(newcue);
                }
            }
        }
        /// <summary>
        /// Stores the current position as the hook end in Meta_HookLen_ms[0], as a position rather
        /// than a duration. The span's left end is re-read from the start line only when start X is
        /// less than end X; otherwise the span keeps its previous left end and visibility.
        /// </summary>
        private void pictureBox_HookLenMarker_Click(object sender, EventArgs e)
        {
            int outsampleRate = Global.special_sample_rate[0];
            double duration = (86400d * outsampleRate);
            if (Global.stream != null)
            {
                float bytesPerFrame = Global.stream.WaveFormat.BitsPerSample / (float)8 * (float)Global.stream.WaveFormat.Channels;
                vLine_hook_len.X = (((double)Global.stream.Position / duration) / bytesPerFrame);//convert to Xaxis position. 
                vLine_hook_len.IsVisible = true;
                vLineHookSpan.X2 = vLine_hook_len.X;
                if (vLineHookSpan.X1 < vLineHookSpan.X2)
                {
                    vLineHookSpan.X1 = vLine_hook_start.X;
                    vLineHookSpan.IsVisible = true;
                }
                formsPlot2.Refresh();
                button_APE_SaveData.BackColor = Color.LightPink;
                button_APE_SaveData.Enabled = true;
                int ix = 0;
                double newcue = ((vLine_hook_len.X * duration) / (double)Global.special_sample_rate[0]) * 1000;
                if (!double.IsInfinity(newcue))
                {
                    Global.Meta_HookLen_ms[ix] = (int)newcue;
                    itemText_HookLen.Text = ConvertMillisecondsToFormatted(newcue);
                }
            }
        }
        /// <summary>
        /// Uses the same conversion as the cue marker, storing Meta_Outro_ms[0] and its text box
        /// from the current position.
        /// </summary>
        private void pictureBox_OutroMarker_Click(object sender, EventArgs e)
        {
            int outsampleRate = Global.special_sample_rate[0];
            double duration = (86400d * outsampleRate);
            if (Global.stream != null)
            {
                float bytesPerFrame = Global.stream.WaveFormat.BitsPerSample / (float)8 * (float)Global.stream.WaveFormat.Channels;
                vLine_outro.X = (((double)Global.stream.Position / duration) / bytesPerFrame);//convert to Xaxis position. 
                vLine_outro.IsVisible = true;
                formsPlot2.Refresh();
                button_APE_SaveData.BackColor = Color.LightPink;
                button_APE_SaveData.Enabled = true;
                int ix = 0;
                double newcue = ((vLine_outro.X * duration) / (double)Global.special_sample_rate[0]) * 1000;
                if (!double.IsInfinity(newcue))
                {
                    Global.Meta_Outro_ms[ix] = (int)newcue;
                    itemText_Outro.Text = ConvertMillisecondsToFormatted(newcue);
                }
            }
        }

        /// <summary>
        /// Uses the same conversion as the cue marker, storing Meta_Segue_ms[0] and its text box
        /// from the current position.
        /// </summary>
        private void pictureBox_SegueMarker_Click(object sender, EventArgs e)
        {
            int outsampleRate = Global.special_sample_rate[0];
            double duration = (86400d * outsampleRate);
            if (Global.stream != null)
            {
                float bytesPerFrame = Global.stream.WaveFormat.BitsPerSample / (float)8 * (float)Global.stream.WaveFormat.Channels;
                vLine_segue.X = (((double)Global.stream.Position / duration) / bytesPerFrame);//convert to Xaxis position. 
                vLine_segue.IsVisible = true;
                formsPlot2.Refresh();
                button_APE_SaveData.BackColor = Color.LightPink;
                button_APE_SaveData.Enabled = true;
                int ix = 0;
                double newcue = ((vLine_segue.X * duration) / (double)Global.special_sample_rate[0]) * 1000;
                if (!double.IsInfinity(newcue))
                {
                    Global.Meta_Segue_ms[ix] = (int)newcue;
                    itemText_Segue.Text = ConvertMillisecondsToFormatted(newcue);
                }
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("This program was made during the crazy year of 2020. \n(c) 2020 Example Author\nExample Studio\nAustralia\n\nstudio.example");
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Lights and enables the save button, the same pair of steps the marker handlers run
        /// inline after changing a marker.
        /// </summary>
        public void SaveButton_red()
        {
            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
        }

        /// <summary>
        /// CheckLicence runs after ShowRegistrationForm returns, so the licence check sees whatever
        /// the form left behind.
        /// </summary>
        private void registerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            ShowRegistrationForm();
            CheckLicence();
        }

        /// <summary>
        /// Decodes key to a decimal digit string, and len is the digit count of mod (97 gives 2).
        /// Each of three rounds skips one character and reads len digits as f's input. It compares
        /// f of that value, reduced modulo mod, with the next len digits, then drops 2*len
        /// characters. For s = "9123456789...", round one feeds 12 and compares with 34, then s
        /// becomes "456789...". A string that runs out throws from Substring, which is not caught
        /// here.
        /// </summary>
        private static bool ValidateKey(string key, Func<int, long> f, int mod)
        {
            string s = base26ToBase10(key);
            int len = mod.ToString().Length;
            for (int i = 0; i < 3; i++)
            {
                if (modulo(f(Convert.ToInt32(s.Substring(1, len))), mod) == Convert.ToInt32(s.Substring(len + 1, len)))
                    s = s.Substring(2 * len);
                else
                    return false;
            }
            return true;
        }

        private static string base26ToBase10(string s)
        {
            // Each character's index in alpha is the value of that digit.
            string alpha = "ABCDEFGHIJKLMNOPQRSTUVWXY";
            BigInteger product = new BigInteger();
            for (int i = 0; i <= s.Length - 1; i++)
            {
                // Each character's index in alpha is multiplied by 25 to the power of its distance
                // from the end, and the products are summed in a BigInteger; "BC" gives 1*25 + 2 =
                // 27. A character not in alpha, including any lower-case letter, has index -1 and
                // subtracts. An empty string returns "0".
                BigInteger power = powof(25, s.Length - i - 1);
                product += (alpha.IndexOf(s.Substring(i, 1)) * power);
            }
            return product.ToString();
        }

        /// <summary>
        /// Raises x to the power y by repeated multiplication, with shortcuts for y of 0 and 1; a
        /// negative y skips the loop and returns 1.
        /// </summary>
        private static BigInteger powof(int x, int y)
        {
            BigInteger curpower = 1;
            if (y == 0)
                return 1;
            if (y == 1)
                return x;
            for (int i = 0; i <= y - 1; i++)
            {
                curpower = curpower * x;
            }
            return curpower;
        }

        /// <summary>
        /// Floored modulo computed through decimal division, so the result takes the sign of _base:
        /// modulo(7, 5) is 2 and modulo(-7, 5) is 3. A _base of 0 throws DivideByZeroException.
        /// </summary>
        private static int modulo(long _num, long _base)
        {
            return (int)(_num - (_base * Convert.ToInt64(Math.Floor(decimal.Parse(_num.ToString()) / decimal.Parse(_base.ToString())))));
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void button2_Click_2(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Moves the cue line to match typed text, or clears the cue when the box is emptied.
        /// </summary>
        private void itemText_Cue_TextChanged(object sender, EventArgs e)
        {
            // It returns without changes while Global.mousemovingplots is 1, while a file is
            // loading, or before the plot has any plottables.
            if (Global.mousemovingplots == 1)
                return;
            if (Global.File_1_Loading == 1)
            {
                return;
            }
            if (formsPlot2.Plot.GetPlottables().Count() == 0)
                return;
            if (Global.File_1_Loading == 1)
            {
                return;
            }
            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
            if (itemText_Cue.Text == "")
            {
                // An empty box resets the cue to 0 and hides both cue lines. The stream is rewound
                // only when a stream and an output device both exist.
                Global.Meta_Cue_ms[0] = 0;
                if( Global.stream != null && output != null)
                {//don't move to start if playback has finished
                    Global.stream.SetPosition(0);
                }
                vLineCueMinus.IsDraggable = false;
                vLineCueMinus.IsVisible = false;
                vLine_cue.IsVisible = false;
                // X 0 keeps CheckVLineVisibility below from showing the cleared line again.
                vLine_cue.X = 0;
            }
            else
            {
                try
                {
                int outsampleRate = Global.special_sample_rate[0];

            double duration = (86400d * outsampleRate);
                    // ParseTimeString's result is the cue time; any exception it throws is caught
                    // below, which hides the cue line and leaves Meta_Cue_ms unchanged.
                    TimeSpan newts = ParseTimeString(itemText_Cue.Text);
                    int ix = 0;
                    // The checked cast throws OverflowException for times above int.MaxValue
                    // milliseconds, about 24.8 days, and the catch below handles it the same way.
                    Global.Meta_Cue_ms[ix] = checked((int)newts.TotalMilliseconds);
                    Global.Meta_Cue_time[ix] = newts.ToString();
                    // The milliseconds become samples, and dividing by 86400 times the rate gives
                    // the plot's X. For example, 90,000 ms at 44,100 Hz is 3,969,000 samples, and
                    // 3,969,000 / 3,810,240,000 ≈ 0.0010417, which is 90/86400.
                    double newpixel = ((double)Global.Meta_Cue_ms[ix] * (double)Global.special_sample_rate[ix]) / 1000;//convert to Xaxis position.
                    vLine_cue.IsVisible = true;
                    vLine_cue.X = newpixel/duration;
                    vLineCueMinus.IsDraggable = false;
                    vLineCueMinus.IsVisible = true;
                    vLineCueMinus.X1 = 0d;
                    vLineCueMinus.X2 = vLine_cue.X;
                    label_Name_Cue.BackColor = Color.LightPink;
                }
                catch
                {
                    // Only the cue line is hidden on failure; the minus span and the stored values
                    // keep what they had before the failing step.
                    Console.Write("itemText_Cue");
                    vLine_cue.IsVisible = false;

                }

            }
            // Visibility is re-checked after every path, including the cleared and failed ones,
            // and the redraw is skipped while Global.ReadingMetadata_NoRefresh is 1.
            CheckVLineVisibility();
            if(Global.ReadingMetadata_NoRefresh != 1)
            formsPlot2.Refresh();
        }
    }
}

/*
 * Handles audio output and the transport controls for the form. It builds the output-device menu,
 * keeps the choice in the OutputDevice setting, and creates playback devices through a fallback
 * chain that keeps the decode stream's position across Init. A live device switch tears down the
 * shared output device and rebuilds it over Global.stream, then restores play or pause. If that
 * fails, the UI is reset so playback can resume from the playhead. A timer tick drives the
 * progress bar, playhead, cursor, hook stop and loop, and end-of-file cleanup from the stream
 * position, while closing is intercepted, confirmed, awaited for telemetry with a timeout, cleaned
 * up on the UI thread and then let through.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using NAudio.Wave;
namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        // Creates the playback device according to the "OutputDevice" settings value and Init()s it.
        // Returns the created device, or null if no device family works.
        private IWavePlayer CreateAndInitPlaybackDevice(IWaveProvider source, long desiredPosition = -1)
        {
            // Capture the wanted start position up front: Init() may seek the source, so the exact
            // position is re-applied after Init.
            var stream = source as WaveStream;
            long wanted = desiredPosition;
            // With no explicit position (-1), the stream's current position is used instead. If
            // reading it throws, wanted stays -1 and every RestorePosition call below does
            // nothing.
            if (wanted < 0 && stream != null) { try { wanted = stream.Position; } catch { } }

            // 1) The user-selected device.
            IWavePlayer candidate = CreatePlaybackDevice();
            try
            {
                // The position is restored both before and after Init, so the device starts from
                // the wanted byte offset even if Init reads or seeks the stream.
                RestorePosition(stream, wanted);
                candidate.Init(source);
                RestorePosition(stream, wanted);
                Global.ShowDebug("Playing through " + candidate.GetType().Name + " (setting: " + Global.OutputDevice + ")");
                return candidate;
            }
            catch (Exception ex)
            {
                // Only a message containing this code gets the exclusive-use hint appended; any
                // other failure is logged with its plain message.
                string extra = ex.Message.Contains("8889000A") ? " (the device is being used exclusively by another program)" : "";
                Global.ShowDebug("Selected output Init failed (" + Global.OutputDevice + "): " + ex.Message + extra);
                // The failed device is disposed before trying other families, and errors from
                // Dispose are swallowed so the fallback walk still runs.
                try { candidate.Dispose(); } catch { }
            }

            // 2) Fallbacks: walk the device families in turn.
            Func<IWavePlayer>[] fallbacks =
            {
                () => new WasapiOut(),
                () => new DirectSoundOut(),
                () => new WaveOutEvent()
            };
            // Families are tried in array order: WASAPI, then DirectSound, then WaveOutEvent. The
            // first one whose Init succeeds is returned and the rest are never built.
            foreach (Func<IWavePlayer> make in fallbacks)
            {
                IWavePlayer cand = null;
                try
                {
                    // Each attempt first puts the stream back at the wanted position, since an
                    // earlier failed Init may have moved it.
                    RestorePosition(stream, wanted);
                    cand = make();
                    cand.Init(source);
                    Global.ShowDebug("Fell back to " + cand.GetType().Name + " (the selected device, " + Global.OutputDevice + ", would not start)");
                    return cand;
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Fallback output Init failed: " + ex.Message);
                    // cand is still null when the constructor itself threw, so only a device that
                    // was actually built is disposed.
                    try { if (cand != null) cand.Dispose(); } catch { }
                }
            }
            Global.ShowDebug("No usable audio output device could be initialized.");
            // Callers must handle null. SwitchPlaybackDeviceLive, for example, turns it into a UI
            // recovery instead of calling Play.
            return null;
        }

        // Diagnostic only: logs the position of each layer of the audio chain and the device state.
        // Wrapped in try/catch so it can never affect playback.
        private void LogStreamState(string when)
        {
            try
            {
                // Each layer reports "n/a" when its global is null, so the line can be logged at
                // any point in the stream's lifetime.
                string outerT = "n/a", innerT = "n/a";
                string outerKey = "n/a", innerKey = "n/a";
                if (Global.stream != null)
                {
                    outerKey = Global.stream.GetType().Name;
                    outerT = Global.stream.Position + " bytes / " + Global.stream.CurrentTime.TotalMilliseconds.ToString("0") + " ms (len " + Global.stream.Length + ")";
                }
                if (Global.pcm != null)
                {
                    innerKey = Global.pcm.GetType().Name;
                    innerT = Global.pcm.Position + " bytes / " + Global.pcm.CurrentTime.TotalMilliseconds.ToString("0") + " ms (len " + Global.pcm.Length + ")";
                }
                // Outer is Global.stream and inner is Global.pcm. Each part shows byte position,
                // time in ms and length, plus the device type and PlaybackState, or "none".
                Global.ShowDebug("POS [" + when + "]  outer " + outerKey + ": " + outerT + "  |  inner " + innerKey + ": " + innerT + "  |  device: " + (output == null ? "none" : output.GetType().Name + " " + output.PlaybackState.ToString()));
            }
            catch (Exception ex)
            {
                // Any read that throws, such as on a disposed stream, is reported in the log
                // instead of reaching the caller.
                Global.ShowDebug("POS [" + when + "] could not be read: " + ex.Message);
            }
        }

        // "M:SS" for a duration measured in minutes: 3.55 -> "3:33".
        private static string FormatMinutes(double minutes)
        {
            // Negative input is clamped, so -1.2 formats as "0:00".
            if (minutes < 0) minutes = 0;
            int m = (int)minutes;
            int s = (int)Math.Round((minutes - m) * 60);
            // Rounding can reach 60 seconds: 3.999 minutes gives m=3 and s=round(59.94)=60, which
            // carries to "4:00" instead of "3:60".
            if (s == 60) { m++; s = 0; }
            return m + ":" + s.ToString("00");
        }

        // Put the decode stream back where it was, in case an output's Init() seeked it away from
        // the wanted start position.
        private static void RestorePosition(WaveStream stream, long wanted)
        {
            // A null stream or a negative wanted position (the "unknown" value from
            // CreateAndInitPlaybackDevice) means there is nothing to restore.
            if (stream == null || wanted < 0) return;
            try
            {
                // The seek and its log line happen only when the position actually moved, so the
                // debug log shows when an Init seeks the stream.
                if (stream.Position != wanted)
                {
                    Global.ShowDebug("Output Init moved the stream from " + wanted + " to " + stream.Position + " - putting it back.");
                    stream.Position = wanted;
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Could not restore the stream position: " + ex.Message);
            }
        }

        // Builds the "Output Device" menu: a "Refresh Devices" item, then one radio-style item per
        // output device, with separators between the device groups. Each item's Tag holds the value
        // stored in the OutputDevice setting.
        public void PopulateAudioDeviceMenu()
        {
            // The menu is rebuilt from scratch on every call, which is how "Refresh Devices" picks
            // up added or removed devices.
            if (this.audioDeviceToolStripMenuItem == null) return;
            this.audioDeviceToolStripMenuItem.DropDownItems.Clear();

            var refreshItem = new ToolStripMenuItem("Refresh Devices");
            refreshItem.Click += refreshAudioDevices_Click;
            this.audioDeviceToolStripMenuItem.DropDownItems.Add(refreshItem);
            this.audioDeviceToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());

            // Each inner list becomes one block of menu items, and a separator is added before
            // every block except the first.
            List<List<string>> groups = BuildOutputDeviceGroups();
            bool anyChecked = false;
            string firstDevice = null;
            for (int g = 0; g < groups.Count; g++)
            {
                if (g > 0) this.audioDeviceToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
                foreach (string kindName in groups[g])
                {
                    if (firstDevice == null) firstDevice = kindName;
                    var item = new ToolStripMenuItem(kindName) { CheckOnClick = false };
                    // The Tag equals the displayed text, and that string is what the click handler
                    // saves to the OutputDevice setting.
                    item.Tag = kindName;
                    // The saved setting is matched by exact string comparison, so a device whose
                    // name changed ends up with no item checked.
                    if (kindName == Global.OutputDevice) { item.Checked = true; anyChecked = true; }
                    item.Click += audioDeviceItem_Click;
                    this.audioDeviceToolStripMenuItem.DropDownItems.Add(item);
                }
            }

            // If the saved device is not in the list, the first listed device becomes the
            // selection and is persisted. With no devices at all, the setting is left untouched.
            if (!anyChecked && firstDevice != null)
            {
                Global.OutputDevice = firstDevice;
                SaveSettingsValue("OutputDevice", Global.OutputDevice, "Main");
                foreach (object element in this.audioDeviceToolStripMenuItem.DropDownItems)
                {
                    // Separators and the refresh item are skipped: the refresh item's Tag is null
                    // and never equals a device name.
                    if (element is ToolStripMenuItem devItem && devItem.Tag as string == Global.OutputDevice)
                        devItem.Checked = true;
                }
            }
        }

        private void audioDeviceItem_Click(object sender, EventArgs e)
        {
            // Only menu items with a string Tag (the device entries) can change the setting.
            if (!(sender is ToolStripMenuItem item)) return;
            string kindName = item.Tag as string;
            if (kindName == null) return;

            Global.OutputDevice = kindName;
            SaveSettingsValue("OutputDevice", Global.OutputDevice, "Main");

            foreach (object element in this.audioDeviceToolStripMenuItem.DropDownItems)
            {
                // CheckOnClick is off, so the radio behaviour lives here: exactly the items whose
                // Tag equals the chosen name are checked, and every other item is cleared.
                if (element is ToolStripMenuItem devItem)
                    devItem.Checked = (devItem.Tag as string) == kindName;
            }

            // The setting is saved before the switch, so it persists even when no playback is
            // running and the switch returns early.
            SwitchPlaybackDeviceLive();
        }

        // Switch the output device while audio is playing, keeping position and state.
        // The old device is stopped and disposed, then the new one is built and Init()-ed.
        private void SwitchPlaybackDeviceLive()
        {
            if (output == null || Global.stream == null) return;
            PlaybackState state = output.PlaybackState;
            // A stopped or missing device is not rebuilt.
            if (state == PlaybackState.Stopped) return;

            double pos = 0;
            // The time in ms is kept separately for RecoverPlaybackUIToResumable, which moves the
            // playhead there if the switch fails.
            try { pos = Global.stream.CurrentTime.TotalMilliseconds; } catch { }
            try
            {
                // The byte position is read before Stop and Dispose, so the stream can be rewound
                // to it after the old device has pulled its last buffers.
                long streamPos = Global.stream.Position;
                output.Stop();
                output.Dispose();
                output = null;
                Global.stream.Position = streamPos;      // Init() must not see a half-consumed stream
                // CreateAndInitPlaybackDevice gets no explicit position here, so it reads the
                // stream position just restored and keeps it across Init.
                output = CreateAndInitPlaybackDevice(Global.stream);
                if (output == null) { Global.ShowDebug("Live switch: no usable output device."); RecoverPlaybackUIToResumable(pos); return; }
                // A new device starts Stopped. Playing is restored with Play, and Paused is
                // reached with Play followed straight away by Pause.
                if (state == PlaybackState.Playing) output.Play();
                else if (state == PlaybackState.Paused) { output.Play(); output.Pause(); }
                Global.ShowDebug("Switched playback device live to: " + Global.OutputDevice);
            }
            catch (Exception ex)
            {
                // Something failed: put the UI back into a playable state.
                Global.ShowDebug("Live device switch failed: " + ex.Message);
                // Any exception after the old device was released also ends in the recovery path,
                // which disposes whatever output is left.
                RecoverPlaybackUIToResumable(pos);
            }
        }

        // Restore the UI to a sane, playable state after output-device trouble. The stream is left
        // intact, so playback can resume from the remembered position rather than from 0:00.
        private void RecoverPlaybackUIToResumable(double resumeMs)
        {
            // Stop and Dispose are each wrapped separately, so a device that fails one call still
            // gets the other and is then dropped.
            try { output?.Stop(); } catch { }
            try { output?.Dispose(); } catch { }
            output = null;
            // Stopped = 1 is the flag the timer tick checks (together with PlaybackState Stopped)
            // to reset the transport at end of stream.
            Global.Stopped = 1;
            playButton.BackColor = SystemColors.ButtonFace;
            playButton.ForeColor = default(Color);
            pauseButton.BackColor = SystemColors.ButtonFace;
            pauseButton.Enabled = false;
            buttonStop.Enabled = false;

            // Move the playhead and mark the position so playback can resume from where the
            // device failed.
            if (resumeMs >= 0 && Global.special_sample_rate[0] > 0)
            {
                playheadPositionMs = resumeMs;
                int sr = Global.special_sample_rate[0];
                double daySampleRate = 86400.0 * sr;
                // Plot X is measured in days, so sr cancels out: 90000 ms at 44100 Hz gives 90 *
                // 44100 / (86400 * 44100) = 90 / 86400 ≈ 0.00104.
                if (vLine_PlayHead != null) { vLine_PlayHead.X = resumeMs / 1000.0 * sr / daySampleRate; vLine_PlayHead.IsVisible = true; }
                playButtonFromPlayhead.Enabled = true;
                ShowNotification("That output device couldn't play - press 'Play from playhead' to resume, or pick another device.", 1);
            }
            // Refresh is guarded so a plot that is not ready cannot turn recovery into a new
            // failure.
            try { formsPlot2.Refresh(); } catch { }
        }

        private void refreshAudioDevices_Click(object sender, EventArgs e)
        {
            PopulateAudioDeviceMenu();
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            // Pause toggles: from Playing it pauses and marks the pause button Tomato; from Paused
            // it resumes, clears the pause button and marks play Tomato. Any other state changes
            // nothing except enabling play.
            if (output != null)
            {
                if (output.PlaybackState == PlaybackState.Playing)
                {
                    pauseButton.BackColor = Color.Tomato;
                    output.Pause();
                }
                else if (output.PlaybackState == PlaybackState.Paused)
                {
                    pauseButton.BackColor = SystemColors.ButtonFace;
                    pauseButton.ForeColor = default(Color);
                    playButton.BackColor = Color.Tomato;
                    output.Play();
                }
                playButton.Enabled = true;
            }
        }



        public void timer1_Tick(object sender, EventArgs e)
        {
            if (!Global.LoadingWaveform)
            {
                // The progress bar is updated only while no waveform is loading. The peak count is
                // clamped into the bar's range so setting Value cannot throw.
                toolStripProgressBar2.Maximum = Global.wavepeakloadedMax;
                if ((Global.wavepeakloaded) > toolStripProgressBar2.Maximum) toolStripProgressBar2.Value = toolStripProgressBar2.Maximum;
                else if ((Global.wavepeakloaded) < toolStripProgressBar2.Minimum) toolStripProgressBar2.Value = toolStripProgressBar2.Minimum;
                else toolStripProgressBar2.Value = Global.wavepeakloaded;
            }
            if (Global.stream != null && output != null)
            {
                if (output.PlaybackState == PlaybackState.Playing)
                {
                    if (customWaveViewer1 != null)
                    {
                        // scrubtimevalue is the playback time in whole ms, used to place the
                        // mouse-cursor picture box.
                        var scrubtimevalue = (int)Global.stream.CurrentTime.TotalMilliseconds;
                        float bytesPerSample2 = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
                        // This converts ms to a sample-frame index at the viewer's sample rate:
                        // 2500 ms at 44100 Hz gives 110250.
                        var StreamPos = Convert.ToInt32(customWaveViewer1.WaveStream.WaveFormat.SampleRate * (double)scrubtimevalue / 1000);

                        var limits3 = this.formsPlot2.Plot.Axes.GetLimits();
                        double xRange3 = limits3.XRange.Max - limits3.XRange.Min;
                        double unitsPerPixel = xRange3 / (double)formsPlot2.Width;
                        int sr = Global.special_sample_rate[0];
                        double daySampleRate = 86400.0 * sr;

                        // This converts the sample position to axis days, takes it relative to the
                        // visible left edge, and divides by axis units per pixel to get a pixel
                        // column. The small unitsPerPixel / bytesPerSample term shifts the cursor
                        // slightly left.
                        int pos3 = (int)(((StreamPos / daySampleRate) - limits3.XRange.Min - (unitsPerPixel / bytesPerSample2)) / unitsPerPixel);

                        pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
                        pictureBox_ScottPlot_Mouse_Cursor.Left = pos3;
                        // Bytes divided by bytes per frame give frames, and frames divided by
                        // (86400 * sr) give plot days. For 16-bit stereo (4 bytes) at 44100 Hz,
                        // byte 1,764,000 is frame 441,000, which is 10 s or 10/86400 days.
                        vLine_PlayHead.X = (Global.stream.Position / daySampleRate) / bytesPerSample2;
                        vLine_PlayHead.IsVisible = true;


                        formsPlot2.Refresh();

                    }

                    // A Tomato hook button means a one-shot hook play is running. Playback stops
                    // once the current time reaches Meta_HookLen_ms[0].
                    if (buttonPlayHook.BackColor == Color.Tomato)
                    {
                        if (Global.stream.CurrentTime.TotalMilliseconds >= (double)Global.Meta_HookLen_ms[0])
                        {
                            output.Stop();
                            buttonPlayHook.BackColor = SystemColors.ButtonFace;
                        }
                    }

                    // In loop mode, reaching Meta_HookLen_ms[0] seeks back to the hook start in
                    // seconds: a start of 30000 ms gives SetPosition(30.0). Playback keeps
                    // running.
                    if (buttonPlayHookLoop.BackColor == Color.Tomato)
                    {
                        if (Global.stream != null)
                        {
                            if (Global.stream.CurrentTime.TotalMilliseconds >= (double)Global.Meta_HookLen_ms[0])
                            {
                                double pos = (double)Global.Meta_HookStart_ms[0] / (double)1000;
                                Global.stream.SetPosition(pos);
                            }
                        }
                    }

                    bool isPlaybackAtEnd = false;
                    try
                    {
                        // Requiring Length > 0 means a zero-length stream is never treated as
                        // finished here.
                        isPlaybackAtEnd = Global.stream != null && Global.stream.Length > 0 &&
                            (Global.stream.Position >= Global.stream.Length);
                    }
                    catch (Exception x)
                    {
                        // The decode chain is gone (UI-side track switch/dispose racing the tick):
                        // end playback cleanly instead of dying in an inner tick.
                        Global.ShowDebug("Stream went away while playing: " + x.Message);
                        isPlaybackAtEnd = true;
                    }

                    // At end of file the device and the stream are both disposed and nulled, so
                    // later ticks skip the whole playback block until a new stream and device
                    // exist.
                    if (isPlaybackAtEnd)
                    {
                        try
                        {
                            Global.ShowDebug("End of file reached: CurrentTime=" + Global.stream.CurrentTime.TotalMilliseconds.ToString("0") +
                                " TotalTime=" + Global.stream.TotalTime.TotalMilliseconds.ToString("0") +
                                " Position=" + Global.stream.Position + " Length=" + Global.stream.Length);
                        }
                        catch { }
                        if (output == null) return;
                        if (output != null)
                        {
                            if (output.PlaybackState == PlaybackState.Playing)
                            {
                                output.Stop();
                                // Stopped = 1 is set only when the device was still Playing at
                                // this point.
                                Global.Stopped = 1;
                            }
                            output.Dispose();
                            output = null;
                        }
                        if (Global.stream != null)
                        {
                            Global.stream.Dispose();
                            Global.stream = null;
                        }
                        playButton.BackColor = SystemColors.ButtonFace;
                    }
                }
                else if (output.PlaybackState != PlaybackState.Playing)
                {
                    bool isStreamAtEnd = false;
                    try
                    {
                        // In the non-playing branch, "at end" means within the last second of
                        // audio. At 176400 bytes/s with a length of 1,764,000, any position from
                        // 1,587,600 on counts.
                        isStreamAtEnd = Global.stream != null &&
                            !(Global.stream.Position < (Global.stream.Length - Global.stream.WaveFormat.AverageBytesPerSecond));
                    }
                    catch
                    {
                        isStreamAtEnd = true;
                    }

                    // The reset needs all three: a Stopped device, the Stopped flag set and the
                    // stream near its end. Clearing the flag makes it run only once per stop.
                    if ((output.PlaybackState.ToString() == "Stopped") && (Global.Stopped == 1) && isStreamAtEnd)
                    {
                        Global.Stopped = 0;
                        playButton.BackColor = SystemColors.ButtonFace;
                        playButton.ForeColor = default(Color);

                        buttonPlayHook.BackColor = SystemColors.ButtonFace;
                        buttonPlayHook.ForeColor = default(Color);

                        // The stream is rewound to the start, so the next Play begins at 0:00.
                        Global.stream.SetPosition(0);
                        if (vLine_PlayHead.IsVisible == true)
                        {
                            vLine_PlayHead.IsVisible = false;
                            toolStripStatusLabel_Playhead.Text = "00:00:00.000";
                        }

                        if (pictureBox_ScottPlot_Mouse_Cursor.Visible == true)
                        {
                            pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
                            toolStripStatusLabel_Playhead.Text = "00:00:00.000";
                        }
                    }
                    toolStripStatusLabel_Playhead.Text = "00:00:00.000";
                }
            }
            if (output != null)
            {
                // Whenever a device exists, the label is rewritten each tick from the stream's
                // CurrentTime as HH:MM:SS.mmm.
                int hours = Global.stream.CurrentTime.Hours;
                int mins = Global.stream.CurrentTime.Minutes;
                int secs = Global.stream.CurrentTime.Seconds;
                int msecs = Global.stream.CurrentTime.Milliseconds;

                toolStripStatusLabel_Playhead.Text = string.Format("{0:00}:{1:00}:{2:00}.{3:000}", hours, mins, secs, msecs);
            }
        }

        public async void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close() raises the FormClosing event, whose shutdown cleans up only once the exit is
            // confirmed.
            this.Close();
        }

        /// <summary>
        /// Releases the stream, the wave data, the output device and the viewer with its stream, in
        /// that order. One catch covers the whole sequence, so an exception cannot stop the form
        /// from closing.
        /// </summary>
        public void ClosingCleanUpExit()
        {
            try
            {
                if (Global.stream != null) Global.stream.Dispose();
                DisposeWave();
                if (output != null) output.Dispose();
                if (customWaveViewer1 != null)
                {
                    customWaveViewer1.Dispose();
                    if (customWaveViewer1.WaveStream != null)
                        customWaveViewer1.WaveStream.Dispose();
                }
            }
            catch { }
        }

        // Intercepts form closing and hands it to the graceful shutdown
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The flag is set by PerformGracefulShutdownAsync just before its own Close call,
            // which is the only close allowed to complete.
            if (isClosingCleanupDone) return;
            // Close requests that arrive while the dialog or cleanup is running are cancelled, so
            // only one shutdown sequence runs.
            if (isShutdownInProgress) { e.Cancel = true; return; }

            e.Cancel = true;
            isShutdownInProgress = true;
            // The timer is stopped first so ticks do not read or dispose the audio globals while
            // shutdown is in progress. It is restarted only if the user cancels.
            try { timer1.Stop(); } catch { }
            // The shutdown runs on a thread-pool task, so the handler returns at once and the
            // cancelled close completes.
            _ = Task.Run(async () => await PerformGracefulShutdownAsync());
        }

        /// <summary>
        /// Runs off the UI thread, so every control access, including the message box, goes through
        /// Invoke.
        /// </summary>
        private async Task PerformGracefulShutdownAsync()
        {
            try
            {
                this.Invoke(new Action(() => {
                    // The form is disabled while shutdown runs, which blocks user input until the
                    // dialog answer or the final close.
                    this.Enabled = false;
                    this.Cursor = Cursors.WaitCursor;
                }));

                var result = DialogResult.No;
                // Invoke blocks until the dialog closes, and the answer is passed out through the
                // captured result variable.
                this.Invoke(new Action(() => {
                    result = MessageBox.Show(this, "Are you sure you wish to exit?", "Quit program?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }));

                if (result == DialogResult.No)
                {
                    // On "No", everything started in FormClosing is undone: the in-progress flag,
                    // the disabled form and cursor, and the stopped timer.
                    isShutdownInProgress = false;
                    this.Invoke(new Action(() => {
                        this.Enabled = true;
                        this.Cursor = Cursors.Default;
                        try { timer1.Start(); } catch { }
                    }));
                    return;
                }

                // The token cancels after 10 seconds, so a slow telemetry shutdown delays the exit
                // by at most that long.
                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10)))
                {
                    try
                    {
                        await Global.ShutDownAppForTelemetryAsync(cts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // Timeout hit - proceed to close anyway
                    }
                }

                // Disposal runs on the UI thread because it touches controls and the output device
                // owned by the form.
                this.Invoke(new Action(ClosingCleanUpExit));

                this.Invoke(new Action(() => {
                    // The flag is set before Close, so FormClosing lets this call through instead
                    // of cancelling it. The form is enabled again first: Mono ignores Close on a
                    // disabled form.
                    isClosingCleanupDone = true;
                    this.Enabled = true;
                    this.Close();
                }));
            }
            catch (Exception)
            {
                // If any step fails, the flag is cleared and the form re-enabled, so the user can
                // try to close again. isClosingCleanupDone stays false, so the next close goes
                // through the full sequence.
                isShutdownInProgress = false;
                this.Invoke(new Action(() => {
                    this.Enabled = true;
                    this.Cursor = Cursors.Default;
                }));
            }
        }

        private void customWaveViewer1_OnMouseLeave(object sender, EventArgs e)
        {

        }

        private void customWaveViewer1_Click(object sender, EventArgs e)
        {
            Global.ShowDebug("Clicked on Waveform");
        }

        private void openWaveToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        private void pictureBox_Cue_In_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each marker button toggles between Tomato (armed) and ButtonFace. Arming one first
        /// clears all seven through SetButtonsSilver, so these handlers keep at most one armed.
        /// Disarming also shows the cue line.
        /// </summary>
        private void buttonSetCue_Click(object sender, EventArgs e)
        {
            if (buttonSetCue.BackColor == SystemColors.ButtonFace)
            {
                SetButtonsSilver();
                buttonSetCue.BackColor = Color.Tomato;
            }
            else
            {
                buttonSetCue.BackColor = SystemColors.ButtonFace;
            }
            vLine_cue.IsVisible = true;
            formsPlot2.Refresh();
        }

        /// <summary>
        /// Follows the marker-button pattern, and the intro line is made visible whether the button
        /// is armed or disarmed.
        /// </summary>
        private void buttonSetIntro_Click(object sender, EventArgs e)
        {
            if (buttonSetIntro.BackColor == SystemColors.ButtonFace)
            {
                SetButtonsSilver();
                buttonSetIntro.BackColor = Color.Tomato;
            }
            else
            {
                buttonSetIntro.BackColor = SystemColors.ButtonFace;
            }
            vLine_intro.IsVisible = true;
            formsPlot2.Refresh();
        }

        /// <summary>
        /// Follows the marker-button pattern, and the overlap line is made visible on both arm and
        /// disarm.
        /// </summary>
        private void buttonSetOverlap_Click(object sender, EventArgs e)
        {
            if (buttonSetOverlap.BackColor == SystemColors.ButtonFace)
            {
                SetButtonsSilver();
                buttonSetOverlap.BackColor = Color.Tomato;
            }
            else
            {
                buttonSetOverlap.BackColor = SystemColors.ButtonFace;
            }
            vLine_overlap.IsVisible = true;
            formsPlot2.Refresh();
        }

        /// <summary>
        /// The hook-start button toggles like the other markers but shows no line, so the click
        /// only changes the armed state and refreshes the plot.
        /// </summary>
        private void buttonSetHookStart_Click(object sender, EventArgs e)
        {
            if (buttonSetHookStart.BackColor == SystemColors.ButtonFace)
            {
                SetButtonsSilver();
                buttonSetHookStart.BackColor = Color.Tomato;
            }
            else
            {
                buttonSetHookStart.BackColor = SystemColors.ButtonFace;
            }
            formsPlot2.Refresh();
        }

        /// <summary>
        /// The hook-length button toggles the same way, with no line to show.
        /// </summary>
        private void buttonSetHookLen_Click(object sender, EventArgs e)
        {

            if (buttonSetHookLen.BackColor == SystemColors.ButtonFace)
            {
                SetButtonsSilver();
                buttonSetHookLen.BackColor = Color.Tomato;
            }
            else
            {
                buttonSetHookLen.BackColor = SystemColors.ButtonFace;
            }
            formsPlot2.Refresh();
        }

        /// <summary>
        /// Follows the marker-button pattern, and the segue line is made visible on both arm and
        /// disarm.
        /// </summary>
        private void buttonSetSegue_Click(object sender, EventArgs e)
        {
            if (buttonSetSegue.BackColor == SystemColors.ButtonFace)
            {
                SetButtonsSilver();
                buttonSetSegue.BackColor = Color.Tomato;
            }
            else
            {
                buttonSetSegue.BackColor = SystemColors.ButtonFace;
            }
            vLine_segue.IsVisible = true;
            formsPlot2.Refresh();
        }


        /// <summary>
        /// Follows the marker-button pattern, and the outro line is made visible on both arm and
        /// disarm.
        /// </summary>
        private void buttonSetOutro_Click(object sender, EventArgs e)
        {
            if (buttonSetOutro.BackColor == SystemColors.ButtonFace)
            {
                SetButtonsSilver();
                buttonSetOutro.BackColor = Color.Tomato;
            }
            else
            {
                buttonSetOutro.BackColor = SystemColors.ButtonFace;
            }
            vLine_outro.IsVisible = true;
            formsPlot2.Refresh();
        }


        /// <summary>
        /// Disarms all seven marker buttons. Line visibility is left alone, so markers already
        /// shown stay on the plot.
        /// </summary>
        public void SetButtonsSilver()
        {
            buttonSetCue.BackColor = SystemColors.ButtonFace;
            buttonSetOverlap.BackColor = SystemColors.ButtonFace;
            buttonSetIntro.BackColor = SystemColors.ButtonFace;
            buttonSetHookStart.BackColor = SystemColors.ButtonFace;
            buttonSetHookLen.BackColor = SystemColors.ButtonFace;
            buttonSetOutro.BackColor = SystemColors.ButtonFace;
            buttonSetSegue.BackColor = SystemColors.ButtonFace;
        }

    }
}

/*
 * Gathers main-form logic for audio peak scanning, editing of the file grid and the RadioDJ cue
 * workflow. The fade detectors read a BlockAlignReductionStream backwards frame by frame. They
 * turn a dB threshold into a linear peak and ask GetAmplitude for each frame's peak, giving a time
 * in milliseconds. Grid editing works through cell colour: CellValueChanged paints edited cells
 * LightGreen, and GridSaveTags writes exactly those cells into each file's tag, clearing the marks
 * as it goes. RadioDJ support rests on the shared cueTargets registry: picked songs are registered
 * and their cue times prefetched before they load, and StoreFor, SetSourceColumn and
 * TrySaveCuesToRadioDj look each path up there so cue points go back to RadioDJ instead of the
 * tag.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using NAudio.Wave;    // Ensure you install NAudio via NuGet
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScottPlot;
using Color = System.Drawing.Color;
using ScottPlot.WinForms;
using Spectrogram;
namespace VisualSegueEditorv2
{
    public partial class Form1
    {
        /// <summary>
        /// Appends one line per call, in the form amplitude:threshold, creating the folder first if
        /// needed; nothing truncates the file, so it grows across runs. The floats are formatted
        /// with the current culture, so in a locale with a comma decimal separator a line reads
        /// like 0,5:0,01.
        /// </summary>
        private void WriteAmplitudesToTempFile(float amplitude, float amplitudeThreshold)
        {
            string tempFilePath = @"C:\temp\amp.txt"; // Temporary file path
            Directory.CreateDirectory(Path.GetDirectoryName(tempFilePath)); // Ensure directory exists

            // Format both amplitude and threshold into a single line
            string line = $"{amplitude}:{amplitudeThreshold}";

            // Write to file
            File.AppendAllText(tempFilePath, line + Environment.NewLine);
        }

        /// <summary>
        /// Scans the stream backwards one frame at a time and returns, in milliseconds, the
        /// position of the last frame whose peak reaches the threshold, that is, where the audio
        /// last sits at or above the given dB level before the end. Trailing exact silence is
        /// stepped over first. Returns null when no frame qualifies or the bit depth is not 16, 24
        /// or 32.
        /// </summary>
        private float? DetectFadeOut(BlockAlignReductionStream stream, float thresholdDb)
        {
            int bitsPerSample = stream.WaveFormat.BitsPerSample;
            int channels = stream.WaveFormat.Channels;
            // Despite the name this is the size of one whole frame, all channels together: 16-bit
            // stereo gives 4 bytes, 24-bit stereo gives 6.
            int bytesPerSample = (bitsPerSample / 8) * channels;
            // Frame count, e.g. 1,764,000 bytes of 16-bit stereo is 441,000 frames.
            long totalSamples = stream.Length / bytesPerSample;

            switch (bitsPerSample)
            {
                case 16:
                case 24:
                case 32:
                    // Position starts at the end; the loop then reads each frame from the last
                    // one back.
                    stream.Position = stream.Length; // Start at the end
                    byte[] waveData = new byte[bytesPerSample];
                    // dB to linear peak: -20 dB gives 0.1, -40 dB gives 0.01, and 0 dB gives 1.0,
                    // full scale.
                    float amplitudeThreshold = (float)Math.Pow(10, thresholdDb / 20);
                    Global.ShowDebug($"Threshold (linear): {amplitudeThreshold}");

                    bool foundNonZeroSample = false;

                    for (long i = totalSamples - 1; i >= 0; i--)
                    {
                        // Read moves the stream forward, so the position is set before every read.
                        stream.Position = i * bytesPerSample;
                        stream.Read(waveData, 0, bytesPerSample);
                        float? amplitude = GetAmplitude(waveData, bitsPerSample, channels, stream.WaveFormat.Encoding);

                        // GetAmplitude returns a plain float, so this compares a real value; an
                        // exactly silent frame met before any sound is skipped without testing.
                        if (amplitude == 0f)
                        {
                            if (!foundNonZeroSample)
                            {
                                continue; // Skip trailing zero-amplitude samples
                            }
                        }
                        else
                        {
                            foundNonZeroSample = true;
                        }

                        // Only a frame at or above the threshold ends the scan; quieter non-zero
                        // frames are passed over, so the result is the last loud frame rather than
                        // the first quiet one.
                        if (foundNonZeroSample && amplitude >= amplitudeThreshold)
                        {
                            Global.ShowDebug($"Fade-out detected at sample index: {i}");

                            // Return the timestamp in milliseconds
                            return (float)i / (float)stream.WaveFormat.SampleRate * 1000;
                        }
                    }

                    Global.ShowDebug("No fade-out detected");
                    return null;
            }

            // Bit depths outside the switch, such as 8, fall through to here.
            Global.ShowDebug("Unsupported bit depth: " + bitsPerSample);
            return null;
        }



        /// <summary>
        /// Variant that stops at the first frame at or below the threshold once any frame with
        /// positive amplitude has been seen, converting its index to milliseconds the same way.
        /// Position is moved back relative to where the previous Read left it rather than set from
        /// the loop index.
        /// </summary>
        private float? DetectFadeOut__(BlockAlignReductionStream stream, float thresholdDb)
        {
            int bitsPerSample = stream.WaveFormat.BitsPerSample;
            int channels = stream.WaveFormat.Channels;
            int bytesPerSample = (bitsPerSample / 8) * channels;
            long totalSamples = stream.Length / bytesPerSample;

            switch (bitsPerSample)
            {
                case 16:
                case 24:
                case 32:
                    stream.Position = stream.Length; // Start at the end
                    byte[] waveData = new byte[bytesPerSample];
                    float amplitudeThreshold = (float)Math.Pow(10, thresholdDb / 20);
                    Global.ShowDebug($"Threshold (linear): {amplitudeThreshold}");

                    bool foundNonZeroSample = false;

                    for (long i = totalSamples - 1; i >= 0; i--)
                    {
                        stream.Position -= bytesPerSample;
                        stream.Read(waveData, 0, bytesPerSample);
                        float? amplitude = GetAmplitude(waveData, bitsPerSample, channels, stream.WaveFormat.Encoding);

                        // A positive peak arms the check; until then no frame can end the scan, so
                        // silence before any sound is not taken as the fade.
                        if (amplitude > 0f) // Ignore zero-amplitude samples
                        {
                            foundNonZeroSample = true;
                        }

                        // Unlike DetectFadeOut this returns on the quiet side of the threshold,
                        // and the frame that armed the check can itself satisfy it when its peak
                        // lies between zero and the threshold.
                        if (foundNonZeroSample && amplitude <= amplitudeThreshold)
                        {
                            Global.ShowDebug($"Fade-out detected at sample index: {i}");

                            // Return the timestamp in milliseconds
                            return (float)i / (float)stream.WaveFormat.SampleRate * 1000;
                        }
                    }

                    Global.ShowDebug("No fade-out detected");
                    return null;
            }

            Global.ShowDebug("Unsupported bit depth: " + bitsPerSample);
            return null;
        }

        /// <summary>
        /// Simplest variant: returns the first examined frame whose peak is at or below the
        /// threshold, with no arming on non-zero audio, so a file ending in silence yields a result
        /// on the first frame examined.
        /// </summary>
        private float? DetectFadeOut_(BlockAlignReductionStream stream, float thresholdDb)
        {
            int bitsPerSample = stream.WaveFormat.BitsPerSample;
            int channels = stream.WaveFormat.Channels;
            int bytesPerSample = (bitsPerSample / 8) * channels;
            long totalSamples = stream.Length / bytesPerSample;

            switch (bitsPerSample)
            {
                case 16:
                case 24:
                case 32:
                    stream.Position = stream.Length; // Start at the end
                    byte[] waveData = new byte[bytesPerSample];
                    float amplitudeThreshold = (float)Math.Pow(10, thresholdDb / 20);
                    Global.ShowDebug($"Threshold (linear): {amplitudeThreshold}");

                    for (long i = totalSamples - 1; i >= 0; i--)
                    {
                        stream.Position -= bytesPerSample;
                        stream.Read(waveData, 0, bytesPerSample);
                        float? amplitude = GetAmplitude(waveData, bitsPerSample, channels, stream.WaveFormat.Encoding);

                        if (amplitude <= amplitudeThreshold)
                        {
                            Global.ShowDebug($"Fade-out detected at sample index: {i}");

                            // Return the timestamp in milliseconds
                            return (float)i / (float)stream.WaveFormat.SampleRate * 1000;
                        }
                    }

                    Global.ShowDebug("No fade-out detected");
                    return null;
            }

            Global.ShowDebug("Unsupported bit depth: " + bitsPerSample);
            return null;
        }


        /// <summary>
        /// Returns the largest absolute sample in the buffer, scaled to roughly 0..1, for 16- and
        /// 24-bit integer PCM and for 32-bit PCM or IEEE float. The loop steps by a whole frame, so
        /// only the first channel's bytes of each frame are decoded; with DetectFadeOut's one-frame
        /// buffer that is one sample. An unsupported depth or 32-bit encoding throws
        /// NotSupportedException; an empty buffer returns 0.
        /// </summary>
        private float GetAmplitude(byte[] waveData, int bitsPerSample, int channels, WaveFormatEncoding encoding)
        {
            float maxAmplitude = 0f;

            if (bitsPerSample == 16)
            {
                for (int i = 0; i < waveData.Length; i += 2 * channels)
                {
                    // Little-endian 16-bit: -16384 becomes about -0.5, and its absolute value 0.5
                    // is compared.
                    float sample = BitConverter.ToInt16(waveData, i) / 32767f;
                    maxAmplitude = Math.Max(maxAmplitude, Math.Abs(sample));
                }
            }
            else if (bitsPerSample == 24)
            {
                for (int i = 0; i < waveData.Length; i += 3 * channels)
                {
                    // Assembles three little-endian bytes into the low 24 bits of an int.
                    int sample = waveData[i] | (waveData[i + 1] << 8) | (waveData[i + 2] << 16);
                    // Bit 23 is the sign; filling the top byte extends it, so bytes FF FF FF
                    // become 0xFFFFFF, then -1, about -1.2e-7 after scaling.
                    if ((sample & 0x800000) != 0)
                    {
                        sample |= unchecked((int)0xFF000000);
                    }
                    // 2^23 is full scale for 24-bit, so 0x400000 maps to 0.5.
                    float normalizedSample = sample / 8388608f;
                    maxAmplitude = Math.Max(maxAmplitude, Math.Abs(normalizedSample));
                }
            }
            else if (bitsPerSample == 32)
            {
                // 32-bit splits on encoding because the same four bytes are either an integer or a
                // float.
                if (encoding == WaveFormatEncoding.Pcm) // PCM 32-bit
                {
                    for (int i = 0; i < waveData.Length; i += 4 * channels)
                    {
                        float sample = BitConverter.ToInt32(waveData, i) / 2147483648f; // Normalize to [-1, 1]
                        maxAmplitude = Math.Max(maxAmplitude, Math.Abs(sample));
                    }
                }
                else if (encoding == WaveFormatEncoding.IeeeFloat) // IEEE Float 32-bit
                {
                    for (int i = 0; i < waveData.Length; i += 4 * channels)
                    {
                        float sample = BitConverter.ToSingle(waveData, i); // Native 32-bit float
                        maxAmplitude = Math.Max(maxAmplitude, Math.Abs(sample));
                    }
                }
                else
                {
                    throw new NotSupportedException($"Unsupported encoding for 32-bit audio: {encoding}");
                }
            }
            else
            {
                throw new NotSupportedException($"Unsupported bit depth: {bitsPerSample}");
            }

            return maxAmplitude;
        }



        /// <summary>
        /// Same peak measure, but an all-zero buffer gives null so silent frames can be told apart
        /// from quiet ones. 32-bit data is always read as IEEE float, and any other bit depth
        /// returns 0 instead of throwing.
        /// </summary>
        private float? GetAmplitude_(byte[] waveData, int bitsPerSample, int channels)
        {
            float maxAmplitude = 0f;

            // Check for zero amplitude fast (all bytes are zero)
            bool isZero = true;
            // Stops at the first non-zero byte, so only a silent buffer is read in full.
            for (int i = 0; i < waveData.Length; i++)
            {
                if (waveData[i] != 0)
                {
                    isZero = false;
                    break;
                }
            }
            if (isZero)
            {
                // SKIP: Do not log, just return null to exclude from amplitude calcs!
                return null;
            }

            if (bitsPerSample == 16)
            {
                for (int i = 0; i < waveData.Length; i += 2 * channels)
                {
                    float normalizedSample = BitConverter.ToInt16(waveData, i) / 32767f;
                    maxAmplitude = Math.Max(maxAmplitude, Math.Abs(normalizedSample));
                }
            }
            else if (bitsPerSample == 24)
            {
                for (int i = 0; i < waveData.Length; i += 3 * channels)
                {
                    int sample = waveData[i] | (waveData[i + 1] << 8) | (waveData[i + 2] << 16);
                    // Handle negative
                    if ((sample & 0x800000) != 0)
                    {
                        sample |= unchecked((int)0xFF000000);
                    }
                    float normalizedSample = sample / 8388608f;
                    maxAmplitude = Math.Max(maxAmplitude, Math.Abs(normalizedSample));
                }
            }
            else if (bitsPerSample == 32)
            {
                for (int i = 0; i < waveData.Length; i += 4 * channels)
                {
                    float normalizedSample = BitConverter.ToSingle(waveData, i);
                    maxAmplitude = Math.Max(maxAmplitude, Math.Abs(normalizedSample));
                }
            }

            return maxAmplitude;
        }


        private void btnToggleEdit_Click(object sender, EventArgs e)
        {
            // "swap" just flips edit mode; only "read only" changes the outcome in ToggleEditGrid.
            ToggleEditGrid("swap");
        }

        /// <summary>
        /// Flips isEditable, then applies it to the main grid's columns; "read only" forces the
        /// result to false, any other string keeps the flip. Path, length, filename, error and id
        /// columns stay read-only in both modes, and the selection checkbox stays writable so rows
        /// can be ticked while editing is off.
        /// </summary>
        private void ToggleEditGrid(string status)
        {

            // The flip comes first, so "read only" overrides it rather than being flipped again.
            isEditable = !isEditable;
            if (status == "read only")
            {
                isEditable = false;
            }
            btnToggleEdit.Text = isEditable ? "Disable Edit Mode" : "Enable Edit Mode";

            foreach (DataGridViewColumn col in dataGridView_MAIN_Filelist.Columns)
            {
                if (col.Name == "_main_Full_Path" ||
                    col.Name == "_main_Length" ||
                    col.Name == "_main_Filename" ||
                    col.Name == "ColumnErrorComment" ||
                    col.Name == "ColumnFileID")
                {
                    col.ReadOnly = true;
                }

                else if (col.Name == "ColumnSelect")
                {
                    col.ReadOnly = false;
                }
                else
                {
                    col.ReadOnly = !isEditable;
                }
            }

            // The grid background is the visible cue for the mode: white when editable,
            // FloralWhite when locked.
            dataGridView_MAIN_Filelist.DefaultCellStyle.BackColor = isEditable ? Color.White : Color.FloralWhite;
        }

        /// <summary>
        /// Paints an edited cell LightGreen, which is the only record GridSaveTags has of what
        /// changed. Nothing is marked while saving, while the first file loads or while
        /// suppressCellValueChanged is set.
        /// </summary>
        private void DataGridView_MAIN_Filelist_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

            if (Global.isSaving) { return; }
            if (Global.File_1_Loading == 1) { return; }
            if (suppressCellValueChanged) { return; }
            // Header cells give index -1 and are ignored; ticking ColumnSelect is a selection, not
            // a tag change, so it is never marked.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 &&
                dataGridView_MAIN_Filelist.Columns[e.ColumnIndex].Name != "ColumnSelect")
            {
                dataGridView_MAIN_Filelist.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.LightGreen;
            }
        }

        private void buttonSaveAdjustments_Click(object sender, EventArgs e)
        {
            GridSaveTags();
        }

        /// <summary>
        /// Walks every row with a full path and, for each LightGreen cell, writes that one field
        /// into the file's tag. The tag key is the column's header text, not its Name. A failed
        /// write asks whether to carry on, and No stops the whole save without the completion
        /// message. Successfully saved cells and unmarked cells lose their colour, so after a clean
        /// run no row is marked.
        /// </summary>
        public void GridSaveTags()
        {
            toolStripProgressBar2.Maximum = dataGridView_MAIN_Filelist.Rows.Count;
            toolStripProgressBar2.Value = 0;
            bool aborted = false;

            foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows)
            {
                // The maximum is raised whenever the row count outgrows it, so Value never exceeds
                // Maximum, which would throw.
                if (toolStripProgressBar2.Value + 1 > toolStripProgressBar2.Maximum)
                { toolStripProgressBar2.Maximum = toolStripProgressBar2.Value + 1; }
                toolStripProgressBar2.Value = toolStripProgressBar2.Value + 1;

                string fullPath = row.Cells["_main_Full_Path"]?.Value?.ToString();

                if (!string.IsNullOrWhiteSpace(fullPath))
                {
                    // One tag object is made per row and reused for each of that row's edited
                    // cells.
                    APETag.TAPETag customTag = new APETag.TAPETag();

                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        if (cell.Style.BackColor == Color.LightGreen)
                        {
                            string fieldKey = dataGridView_MAIN_Filelist.Columns[cell.ColumnIndex].HeaderText;
                            string value = "";

                            if (cell.Value != null)
                            {
                                value = cell.Value.ToString();
                            }

                            // The Crossfade column is saved under the SegueDB key, with its value
                            // taken from the _main_SegueDB column when that column exists and
                            // holds a value; otherwise the Crossfade cell's own text is kept.
                            if (fieldKey == "Crossfade")
                            {
                                fieldKey = "SegueDB";

                                int colIndex = dataGridView_MAIN_Filelist.Columns.Cast<DataGridViewColumn>()
                                    .FirstOrDefault(c => c.Name == "_main_SegueDB")?.Index ?? -1;

                                if (colIndex != -1)
                                {
                                    object val = row.Cells[colIndex].Value;
                                    if (val != null)
                                    {
                                        value = val.ToString();
                                        Console.WriteLine($"FieldKey: {fieldKey}, Value: {value}");
                                    }
                                }

                            }

                            else if (cell.Value != null)
                            {
                                value = cell.Value.ToString();
                                Console.WriteLine($"FieldKey: {fieldKey}, Value: {value}");
                            }

                            // value is never null here, so an empty cell is written as an empty
                            // UTF-8 field.
                            byte[] bufValueUTF8 = System.Text.Encoding.UTF8.GetBytes((value == null) ? "" : value);

                            // Each edited cell leads to its own WriteTagInFile call, so a row with
                            // three marked cells writes its file three times.
                            customTag.UpdateField(fieldKey, bufValueUTF8, fullPath, 0);
                            Global.ShowDebug("File: " + fullPath);
                            Global.ShowDebug(fieldKey + ": " + value);

                            // Call WriteTag to persist the change
                            bool success = customTag.WriteTagInFile(fullPath);
                            if (!success)
                            {
                                DialogResult answer = MessageBox.Show(
                                    $"Failed to save tag '{fieldKey}' for file: '{fullPath}'" + "\n\nDo you want to continue saving other files?",
                                    "Save Error",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Warning
                                    );

                                // Error - exit gracefully
                                if (answer != DialogResult.Yes)
                                {
                                    MessageBox.Show(
                                       $"Save process aborted.",
                                       "Aborted",
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Information
                                       );
                                    aborted = true;
                                    // This exits the cell loop before the clearing below, so the failed cell
                                    // keeps its green mark and is retried on the next save. The
                                    // outer loop is left by the if (aborted) check after the cell loop.
                                    break;
                                }
                                // Continuing also skips the clearing below, so the failed cell
                                // keeps its green mark and is retried on the next save.
                                continue;
                            }

                        }
                        // Runs for every cell reached but a failed one, edited or not, so a
                        // successful save leaves no green marks on that row.
                        cell.Style.BackColor = Color.Empty;
                    }

                    // Leaves the row loop once No was chosen, so later rows keep their marks
                    // untouched.
                    if (aborted) { break; }
                }
            }

            // An aborted save returns without the completion message, the Aborted box having
            // already been shown.
            if (aborted) { return; }
            MessageBox.Show(
                "Save process completed.",
                "Done",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
            );
        }

        private void dayPartTemplatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowDaypartRestrictionsForm();
        }

        /// <summary>
        /// Opens the daypart restrictions dialog modally when no live instance exists, otherwise
        /// brings the existing one forward.
        /// </summary>
        private void ShowDaypartRestrictionsForm()
        {
            if (_daypartForm == null || _daypartForm.IsDisposed)
            {
                _daypartForm = new daypart_restrictions();
                _daypartForm.ShowDialogTracked();
                // A closed modal dialog is only hidden; disposing it lets the next click open a new one.
                _daypartForm.Dispose();
            }
            else
            {
                _daypartForm.BringToFront();
            }
        }

        private void ShowRegistrationForm()
        {
            // Shows registration modelessly but disables this form until it closes, blocking the
            // main window without ShowDialog; the FormClosed handler is what re-enables it.
            if (_registrationForm == null || _registrationForm.IsDisposed)
            {
                _registrationForm = new registration();
                this.Enabled = false;
                // Attached before Show, so the main form comes back whenever registration closes.
                _registrationForm.FormClosed += (s, e) => this.Enabled = true;
                _registrationForm.Show();
            }
            else
            {
                _registrationForm.BringToFront();
            }
        }

        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            CheckAll(dataGridView_MAIN_Filelist, "ColumnSelect"); // Ensure column name matches
        }

        private void buttonSelectNone_Click(object sender, EventArgs e)
        {
            UncheckAll(dataGridView_MAIN_Filelist, "ColumnSelect");
        }

        private void buttonInvertSelection_Click_1(object sender, EventArgs e)
        {
            InvertSelection(dataGridView_MAIN_Filelist, "ColumnSelect");
        }

        /// <summary>
        /// Only visible rows change, so rows hidden by a filter keep their ticks; UncheckAll and
        /// InvertSelection follow the same rule.
        /// </summary>
        private void CheckAll(DataGridView dataGridView, string columnName)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Visible)
                {
                    row.Cells[columnName].Value = true;
                }
            }
        }

        private void UncheckAll(DataGridView dataGridView, string columnName)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Visible)
                {
                    row.Cells[columnName].Value = false;
                }
            }
        }

        private void InvertSelection(DataGridView dataGridView, string columnName)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Visible)
                {
                    // Convert.ToBoolean turns a null cell into false, so a never-touched box
                    // becomes ticked.
                    bool isChecked = Convert.ToBoolean(row.Cells[columnName].Value);
                    row.Cells[columnName].Value = !isChecked;
                }
            }
        }

        // Metadata Button
        private void buttonMetadata_Click(object sender, EventArgs e)
        {
            // The Metadata button reuses the menu item's handler, passing on its own sender and
            // args.
            menuItemMoreMetadata_Click(sender, e);
        }

        // Expand Button
        private void buttonExpand_Click(object sender, EventArgs e)
        {
            // The button caption doubles as the state flag, so its text must stay exactly "Expand"
            // for this branch to run.
            if (buttonExpand.Text == "Expand")
            {

                // Captures the grid's current bottom edge; with Top set to 0, a height equal to
                // that edge keeps the bottom in place, so the grid grows upwards over the controls
                // above it.
                int maxBottom = dataGridView_MAIN_Filelist.Bottom;
                dataGridView_MAIN_Filelist.Top = 0;  // Or your desired top position
                dataGridView_MAIN_Filelist.Left = 0;  // Or your desired left position
                dataGridView_MAIN_Filelist.Width = this.ClientSize.Width;
                dataGridView_MAIN_Filelist.Height = maxBottom;
                dataGridView_MAIN_Filelist.BringToFront();
                buttonExpand.Text = "Shrink";
                // The button is raised after the grid so the expanded grid does not cover it.
                buttonExpand.BringToFront();
            }
            else
            {
                // Shrink puts the grid back at a fixed 635 pixels from the top with 60 left below,
                // so a 1000-pixel-high client area gives a 305-pixel grid. The grid is hidden
                // while its bounds change and shown again afterwards.
                dataGridView_MAIN_Filelist.Visible = false;
                dataGridView_MAIN_Filelist.Top = 635; // Or your desired top position
                dataGridView_MAIN_Filelist.Height = this.ClientSize.Height - 635 - 60;


                dataGridView_MAIN_Filelist.Visible = true;
                buttonExpand.Text = "Expand";
                buttonExpand.BringToFront();
            }

        }

        private void toolStripProgressBar2_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the feedback page in the default browser; UseShellExecute is what lets a web
        /// address, rather than an executable, be started. A failure is only reported in a message
        /// box.
        /// </summary>
        private void sendFeedbacnkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Open URL in the default browser
                Process.Start(new ProcessStartInfo("https://dravovex.com/store/submit-ticket/") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error opening the URL: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the beta feedback dialog; the menu item is shown only in beta builds.
        /// </summary>
        private void sendBETAFeedbackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog once it closes.
            using (var feedbackForm = new FeedbackForm())
            {
                feedbackForm.ShowDialogTracked(this);
            }
        }

        private void cmbDirectoryPath_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        // AutoCorrect Directory Paths to use "\"
        private void cmbDirectoryPath_KeyDown(object sender, KeyEventArgs e)
        {
            // Only handle Enter key
            if (e.KeyCode == Keys.Enter)
            {
                // Check if AutoCorrect is enabled
                string autoCorrectSetting = new IniFile("Settings.ini").Read("AutoCorrectFileNames", "Main");
                // The setting must read exactly "true" in lower case; any other value leaves Enter
                // to normal handling.
                if (autoCorrectSetting == "true")
                {
                    // Enter is swallowed only when correction runs.
                    e.SuppressKeyPress = true; // Prevent Enter from being processed as a normal keypress

                    // Trimmed before slashes are swapped: " /music/a " becomes "\music\a", and
                    // "//srv/share" becomes "\\srv\share".
                    string raw = cmbDirectoryPath.Text.Trim();

                    // Always convert forward slashes to backslashes
                    string corrected = raw.Replace('/', '\\');

                    // Ensure it still starts with two backslashes if it's a UNC path
                    if (!corrected.StartsWith(@"\\") && corrected.StartsWith(@"\"))
                    {
                        // Check if input originally used "//" at the beginning
                        if (raw.StartsWith("//"))
                        {
                            corrected = @"\" + corrected;
                        }
                    }

                    cmbDirectoryPath.Text = corrected;
                }
            }
        }


        private void checkBoxCrossFadeSegueDB_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sets crossfade on every ticked row: the tag gets SegueDB "1" when the checkbox is
        /// checked and "-1" when not, and the grid's _main_SegueDB cell is set to match. An empty
        /// list, or none ticked, stops with a message before the confirmation, which words the
        /// choice as TRUE or FALSE.
        /// </summary>
        private void button2_Click_1(object sender, EventArgs e)
        {
            // Check if there are any rows in the grid
            if (dataGridView_MAIN_Filelist.Rows.Count == 0 || dataGridView_MAIN_Filelist.Rows.Cast<DataGridViewRow>().All(r => r.IsNewRow))
            {
                MessageBox.Show(
                    "There are no rows to process.",
                    "Empty List",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
                return;
            }

            // Check if any checkboxes are checked
            bool anyChecked = dataGridView_MAIN_Filelist.Rows
                .Cast<DataGridViewRow>()
                .Where(r => !r.IsNewRow)
                .Any(r => Convert.ToBoolean(r.Cells["ColumnSelect"].Value));

            if (!anyChecked)
            {
                MessageBox.Show(
                    "There are no checked files to update.",
                    "Nothing Selected",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
                return;
            }

            string crossfadeState = checkBoxCrossFadeSegueDB.Checked ? "TRUE" : "FALSE";

            // Popup Message
            DialogResult answer = MessageBox.Show(
                $"All the files that are checked will have their crossfade set to {crossfadeState}." + "\n\nDo you want to continue?",
                "Confirm Crossfade Change",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning
            );

            // If user clicked Yes, do the updates
            if (answer == DialogResult.Yes)
            {
                // Loop through all rows
                foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows)
                {
                    // Unlike the select buttons, this acts on ticked rows whether visible or not,
                    // so a filter does not keep rows out of the update.
                    if (!row.IsNewRow && Convert.ToBoolean(row.Cells["ColumnSelect"].Value))
                    {
                        string fullPath = row.Cells["_main_Full_Path"].Value?.ToString();
                        if (!string.IsNullOrEmpty(fullPath))
                        {
                            string crossfadeValue = checkBoxCrossFadeSegueDB.Checked ? "1" : "-1";
                            // The tag write is requested before the grid cell changes; rows
                            // without a path are skipped.
                            Write_TAG_metadata_to_file("SegueDB", crossfadeValue, fullPath, "update");

                            // Update main file list
                            row.Cells["_main_SegueDB"].Value = crossfadeValue;
                        }
                    }
                }

                MessageBox.Show(
                    "Crossfade updates completed.",
                    "Done",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
            }
        }

        private void buttonTreeViews_Click(object sender, EventArgs e)
        {

            // Keeps one tree view window: a disposed one is replaced, a live one is raised and
            // focused. It is shown modelessly and given this form.
            if (treeViewAddForm == null || treeViewAddForm.IsDisposed)
            {
                treeViewAddForm = new TreeViewAdd(this);
                treeViewAddForm.Show();
            }
            else
            {
                treeViewAddForm.BringToFront();
                treeViewAddForm.Focus();
            }
        }

        /// <summary>
        /// Pre-increment, so the id is one past the previous value: a counter at 41 yields "42" and
        /// stays at 42. Invariant culture keeps the digits plain.
        /// </summary>
        private string NextFileId()
        {
            return (++nextFileId).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Fills a row's Source column from the file path, naming whether the song came off
        /// disk or out of RadioDJ.
        /// </summary>
        private void SetSourceColumn(DataGridViewRow row)
        {
            // A null row, a null path or a cell holding a non-string all end up as null through
            // the ?. chain and the as cast, and leave the Source cell unchanged.
            string filePath = row?.Cells["_main_Full_Path"]?.Value as string;
            if (filePath == null || filePath.Length == 0)
            {
                return;
            }

            row.Cells["ColumnSource"].Value = cueTargets.Resolve(filePath).SourceName;
        }

        /// <summary>
        /// The cue store used for one file, chosen by where that file came from: a RadioDJ
        /// song's cues go back to RadioDJ.
        /// </summary>
        internal ICueStore StoreFor(string filePath)
        {
            // Each call loads the RadioDJ settings afresh and returns a new store.
            if (cueTargets.Resolve(filePath).IsFromRadioDj)
            {
                return new RadioDjCueStore(RadioDjSettings.Load());
            }

            return new ApeTagCueStore(this);
        }

        /// <summary>
        /// Exposes the same path lookup that StoreFor and SetSourceColumn use to other code in the
        /// assembly.
        /// </summary>
        internal CueTarget TargetFor(string filePath)
        {
            return cueTargets.Resolve(filePath);
        }

        /// <summary>
        /// Builds a tag string out of the cached cue times of a RadioDJ song, without opening
        /// a connection. Returns null when the file is not from RadioDJ or nothing is cached.
        /// </summary>
        private string RadioDjTagTextFromCache(string filename)
        {
            if (!cueTargets.IsFromRadioDj(filename))
            {
                return null;
            }

            string raw;
            if (!cueTargets.TryGetCueTimes(filename, out raw))
            {
                return null;
            }

            // Three steps: parse the cached raw cue times, convert them to cue points, then render
            // those as tag text.
            return RadioDjCueStore.RenderTagText(RadioDjCueStore.ToCuePoints(RadioDjCueTimes.Parse(raw)));
        }

        /// <summary>
        /// The form's cue boxes, read back as milliseconds.
        /// </summary>
        private CuePoints ReadMarkersFromForm()
        {
            // Each box is read on its own, so one empty or unreadable box gives null for that
            // marker while the rest keep their values.
            return new CuePoints
            {
                Cue          = MarkerMs(itemText_Cue),
                Intro        = MarkerMs(itemText_Intro),
                HookStart    = MarkerMs(itemText_HookStart),
                HookLen      = MarkerMs(itemText_HookLen),
                Outro        = MarkerMs(itemText_Outro),
                Segue        = MarkerMs(itemText_Segue),
                CueOverlap   = MarkerMs(itemText_CueOverLap),
            };
        }

        /// <summary>
        /// Parses a box as a TimeSpan with the invariant culture and returns whole milliseconds,
        /// rounded: "00:01:30.5" gives 90500. Blank or unparsable text gives null. A bare number
        /// parses as days, so "5" means five days, and "1:30" is one hour thirty minutes, not a
        /// minute and a half.
        /// </summary>
        private static int? MarkerMs(TextBox box)
        {
            string text = box?.Text?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            TimeSpan span;
            if (!TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out span))
            {
                return null;
            }

            return (int)Math.Round(span.TotalMilliseconds);
        }

        /// <summary>
        /// Resets the cue labels and the save button to their unedited colours.
        /// </summary>
        private void ClearCueEditedHighlights()
        {
            Color labelDefault = ColorTranslator.FromHtml("#F0FFF0");

            label_Name_Cue.BackColor = labelDefault;
            label_Name_CueOverLap.BackColor = labelDefault;
            label_Name_Intro.BackColor = labelDefault;
            label_Name_HookStart.BackColor = labelDefault;
            label_Name_HookLen.BackColor = labelDefault;
            label_Name_Outro.BackColor = labelDefault;
            label_Name_Segue.BackColor = labelDefault;

            button_APE_SaveData.BackColor = SystemColors.ButtonFace;
            // Assigning default, an empty Color, resets ForeColor so the button takes its parent's
            // text colour again.
            button_APE_SaveData.ForeColor = default;
        }

        /// <summary>
        /// Returns the box's text when it is marked as edited, otherwise null.
        /// </summary>
        private static string EditedText(TextBox box)
        {
            // LightPink marks an edited box; any other colour, or a missing box, counts as
            // unedited.
            if (box == null || box.BackColor != Color.LightPink)
            {
                return null;
            }

            return box.Text;
        }

        /// <summary>
        /// Asks before saving the cue points of a RadioDJ track when Title, Artist or Album
        /// were edited, since those are not saved.
        /// </summary>
        private bool ConfirmDiscardMetadataEdits()
        {
            // No prompt appears when none of the three boxes is marked, so a cue-only edit saves
            // straight away.
            if (EditedText(textBox_SongTitle) == null &&
                EditedText(textBox_ArtistName) == null &&
                EditedText(textBox_AlbumName) == null)
            {
                return true;
            }

            DialogResult answer = MessageBox.Show(
                "This track came from RadioDJ, so VSE2 saves its cue points back to the RadioDJ database and nothing else.\n\n" +
                "Your changes to Title, Artist or Album will NOT be saved - edit those in RadioDJ itself.\n\n" +
                "Save the cue points anyway?",
                "Add from RadioDJ",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);

            // Any answer but Yes cancels.
            return answer == DialogResult.Yes;
        }

        /// <summary>
        /// Writes the saved cue points into the file's marker columns on the file list.
        /// </summary>
        private void UpdateCueColumnsOnFileList(string filename, CuePoints cues)
        {
            // Hook length comes from HookDurationMs, and the cue overlap has no column here, so it
            // is not shown on the list.
            UpdateARowOnFileList(filename, "_main_Cue", MsText(cues.Cue));
            UpdateARowOnFileList(filename, "_main_Intro", MsText(cues.Intro));
            UpdateARowOnFileList(filename, "_main_HookStart", MsText(cues.HookStart));
            UpdateARowOnFileList(filename, "_main_HookLength", MsText(cues.HookDurationMs));
            UpdateARowOnFileList(filename, "_main_Outro", MsText(cues.Outro));
            UpdateARowOnFileList(filename, "_main_Segue", MsText(cues.Segue));
        }

        /// <summary>
        /// Sets one cell of the file list row whose full path is filename; nothing happens when
        /// the file is not listed.
        /// </summary>
        public void UpdateARowOnFileList(string filename, string columnName, string value)
        {
            foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows)
            {
                // The match ignores case and every matching row is set, so a file listed twice
                // gets both rows updated.
                if (string.Equals(row.Cells["_main_Full_Path"].Value?.ToString(), filename, StringComparison.OrdinalIgnoreCase))
                {
                    row.Cells[columnName].Value = value;
                }
            }
        }

        /// <summary>
        /// Null becomes an empty cell; 90500 becomes "90500".
        /// </summary>
        private static string MsText(int? milliseconds)
        {
            return milliseconds?.ToString(CultureInfo.InvariantCulture) ?? "";
        }

        /// <summary>
        /// Saves the item being edited back to RadioDJ instead of into its tag. Returns
        /// false for a file that did not come from RadioDJ.
        /// </summary>
        private bool TrySaveCuesToRadioDj(string filename)
        {
            // Every RadioDJ path returns true, including a cancelled prompt and a failed save;
            // false is kept for a file that did not come from RadioDJ.
            CueTarget target = cueTargets.Resolve(filename);
            if (!target.IsFromRadioDj)
            {
                return false;
            }

            if (!ConfirmDiscardMetadataEdits())
            {
                Global.ShowDebug("RadioDJ save cancelled by user for " + filename);
                return true;
            }

            try
            {
                RadioDjSettings settings = RadioDjSettings.Load();
                RadioDjCueStore store = new RadioDjCueStore(settings);
                // The cues come from the form's boxes, not from the grid.
                CuePoints cues = ReadMarkersFromForm();

                store.Save(target, cues);
                // The list changes only after Save returned without throwing, so a failed save
                // leaves the old values shown.
                UpdateCueColumnsOnFileList(filename, cues);

                // Refresh the cached cue times before the highlights are cleared.
                try
                {
                    cueTargets.InvalidateCueTimes();
                    cueTargets.PrefetchCueTimes(settings);
                }
                catch (System.Exception cacheException)
                {
                    // The save is complete; only the cache refresh failed.
                    Global.ShowDebug("RadioDJ cue refresh after save failed: " + cacheException.Message);
                }

                // Reached only after a successful save, so on failure the edited highlights stay
                // and still show the unsaved state.
                ClearCueEditedHighlights();

                Global.ShowDebug($"Saved cues to RadioDJ #{target.RadioDjSongId} for {filename}");
                return true;
            }
            catch (System.Exception ex)
            {
                // The error is reported here and true is still returned, so nothing goes on to
                // write the file's tag.
                MessageBox.Show(
                    "Could not save the cue points to RadioDJ.\n\n" + ex.Message +
                    "\n\nThe audio file has not been changed.",
                    "RadioDJ",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return true;
            }
        }

        private void buttonAddFromRadioDJ_Click(object sender, EventArgs e)
        {
            // Settings are loaded once and shared by the picker and the prefetch.
            RadioDjSettings settings = RadioDjSettings.Load();
            if (!settings.IsConfigured)
            {
                MessageBox.Show(
                    "RadioDJ is not set up yet.\n\nAdd the database details under Settings before importing.",
                    "Add from RadioDJ",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            using (RadioDjPicker picker = new RadioDjPicker(settings))
            {
                // Cancelling the picker, or confirming with nothing picked, adds nothing.
                if (picker.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                if (picker.SelectedTargets.Count == 0)
                {
                    return;
                }

                // The picked targets are registered before the list loads, so path lookups made
                // while rows are added already know these files as RadioDJ songs.
                cueTargets.RegisterRange(picker.SelectedTargets);

                try
                {
                    cueTargets.PrefetchCueTimes(settings);
                }
                catch (System.Exception ex)
                {
                    // The import goes on without cached cue times.
                    Global.ShowDebug("RadioDJ cue prefetch failed: " + ex.Message);
                }

                // Only the file paths go into the normal file list load; the RadioDJ identity
                // stays in cueTargets, looked up by path.
                string[] paths = picker.SelectedTargets.Select(t => t.FilePath).ToArray();
                LoadFileList(paths);

                Global.ShowDebug($"Added {picker.SelectedTargets.Count} track(s) from RadioDJ.");
            }
        }
    }
}

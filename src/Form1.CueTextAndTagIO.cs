/*
 * Handles the form's cue-point text boxes, its title, artist and album boxes, and reading and
 * writing of APE tags. Each cue TextChanged handler parses its box with ParseTimeString and stores
 * the milliseconds and the TimeSpan text in slot 0 of a Global array. It then places a vertical
 * line on formsPlot2 at that time as a fraction of 24 hours and marks the save button pink. Tag
 * work goes through the shared FileTag object: Read_Internal_metadata_from_file replaces it with a
 * fresh TAPETag read from the file, and Write_TAG_metadata_to_file releases the audio streams
 * before updating or removing fields and writing them back. Three methods run an external tool
 * named by a path setting and collect its stdout and stderr for up to two seconds.
 * SearchAndExtract scans the last 4096 bytes of a file, as hex text, for a keyword's value.
 */
using NAudio.Wave;
using ScottPlot;
using Color = System.Drawing.Color;
using ScottPlot.AxisRules;
using ScottPlot.Plottables;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using APETag;
using System.Text.RegularExpressions;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using NAudio.MediaFoundation;
using NAudio.Wave.SampleProviders;


namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// CUE TEXT BOXES EVENTS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        #region cue_events
        private void itemText_CueOverLap_TextChanged(object sender, EventArgs e)
        {
            int I = 0;  // supports 1 cue only.

            // Returns at once while Global.mousemovingplots is 1, so while that flag is set, text
            // changes leave the stored overlap, the line and the save button alone.
            if (Global.mousemovingplots == 1)
            {
                return;
            }

            //return if section is loading. If the plot_Cue_markers_lines has 0 items, the logic will be incorrect below.
            if (Global.File_1_Loading == 1)
                return;

            // An empty plot makes the handler stop before the save button or any stored value
            // changes.
            if (formsPlot2.Plot.GetPlottables().Count() == 0)
            {
                return;
            }


            if (Global.File_1_Loading == 1)
                return;

            // The save button is marked pending before the text is parsed, so text that fails to
            // parse, or a cleared box, still leaves it enabled and pink.
            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            // An empty box clears the cue: the stored milliseconds become 0 and the line is hidden
            // and moved to 0, while Meta_CueOverlap_time keeps its last value.
            if (itemText_CueOverLap.Text == "")
            {

                Global.Meta_CueOverlap_ms[I] = 0;
                vLine_overlap.IsVisible = false;
                vLine_overlap.X = 0;

            }
            else
            {
                try
                {
                    int f0_sampleRate = Global.special_sample_rate[0];

                    // This is the number of samples in 86400 seconds. Dividing a cue's sample
                    // position by it gives the cue as a fraction of 24 hours, and the sample rate
                    // cancels out.
                    double f0_durationInSamples = 86400d * f0_sampleRate; // Total number of samples

                    TimeSpan timeSpan = ParseTimeString(itemText_CueOverLap.Text);

                    // ParseTimeString returns TimeSpan.MinValue on bad input; the checked cast
                    // overflows on it, so malformed text goes to the catch block and is not stored.
                    Global.Meta_CueOverlap_ms[I] = checked((int)timeSpan.TotalMilliseconds);
                    Global.Meta_CueOverlap_time[I] = timeSpan.ToString();

                    double f0_cueOverlapSample = ((double)Global.Meta_CueOverlap_ms[I] * Global.special_sample_rate[I]) / 1000.0;

                    vLine_overlap.IsVisible = true;
                    // Worked example: "00:00:30.000" gives 30000 ms, which at 44100 Hz is
                    // 1,323,000 samples, and 1,323,000 / 3,810,240,000 ≈ 0.000347, the same as 30
                    // / 86400.
                    vLine_overlap.X = f0_cueOverlapSample / f0_durationInSamples;

                    // The label turns pink only after a successful parse, unlike the save button
                    // above.
                    label_Name_CueOverLap.BackColor = Color.LightPink;
                }
                catch
                {
                    // Every failure lands here, including the overflow from unparsable text and a
                    // value above int.MaxValue ms (about 24.8 days). The stored milliseconds keep
                    // their previous value while the line is hidden.
                    Global.ShowDebug("overlap");
                    //ignore
                    vLine_overlap.IsVisible = false;
                }

            }

            // check if ANY vlines are visible

            CheckVLineVisibility();
            // When Global.ReadingMetadata_NoRefresh is 1 the plot is not redrawn here, so whoever
            // set that flag must refresh formsPlot2 once the values are in place.
            if (Global.ReadingMetadata_NoRefresh != 1)
            {
                formsPlot2.Refresh();
            }

        }
        /// <summary>
        /// Mirrors the overlap handler for the intro cue, writing Meta_Intro_ms and Meta_Intro_time
        /// and moving vLine_intro.
        /// </summary>
        private void itemText_Intro_TextChanged(object sender, EventArgs e)
        {
            int I = 0; // supports 1 cue only.

            if (Global.mousemovingplots == 1)
            {
                return;
            }


            //return if section is loading. If the plot_Cue_markers_lines has 0 items, the logic will be incorrect below.
            if (Global.File_1_Loading == 1)
                return;

            if (formsPlot2.Plot.GetPlottables().Count() == 0)
            {
                return;
            }


            if (Global.File_1_Loading == 1)
                return;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            if (itemText_Intro.Text == "")
            {

                Global.Meta_Intro_ms[I] = 0;
                vLine_intro.IsVisible = false;
                vLine_intro.X = 0;

            }
            else
            {
                try
                {
                    int f0_sampleRate = Global.special_sample_rate[0];

                    double f0_durationInSamples = 86400d * f0_sampleRate; // Total number of samples

                    TimeSpan timeSpan = ParseTimeString(itemText_Intro.Text);

                    // ParseTimeString's MinValue on bad text makes this checked cast throw, so the
                    // catch hides the line and the earlier Meta_Intro_ms stays.
                    Global.Meta_Intro_ms[I] = checked((int)timeSpan.TotalMilliseconds);
                    Global.Meta_Intro_time[I] = timeSpan.ToString();

                    double f0_introSample = ((double)Global.Meta_Intro_ms[I] * Global.special_sample_rate[I]) / 1000.0;

                    vLine_intro.IsVisible = true;
                    vLine_intro.X = f0_introSample / f0_durationInSamples;
                    label_Name_Intro.BackColor = Color.LightPink;
                }
                catch
                {
                    Global.ShowDebug("Intro");
                    //ignore
                    vLine_intro.IsVisible = false;
                }

            }

            // check if ANY vlines are visible
            CheckVLineVisibility();
            if (Global.ReadingMetadata_NoRefresh != 1)
            {
                formsPlot2.Refresh();
            }
        }
        /// <summary>
        /// Handles the hook start cue, which also drives the two hook play buttons and the left
        /// edge of the shaded span between the hook start and hook length lines.
        /// </summary>
        private void itemText_HookStart_TextChanged(object sender, EventArgs e)
        {
            int I = 0; // supports 1 cue only.

            if (Global.mousemovingplots == 1)
            {
                return;
            }


            //return if section is loading. If the plot_Cue_markers_lines has 0 items, the logic will be incorrect below.
            if (Global.File_1_Loading == 1)
                return;

            if (formsPlot2.Plot.GetPlottables().Count() == 0)
            {
                return;
            }

            if (Global.File_1_Loading == 1)
                return;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            if (itemText_HookStart.Text == "")
            {

                // Clearing the start disables both play buttons and hides the span as well as the
                // start line.
                Global.Meta_HookStart_ms[I] = 0;
                buttonPlayHook.Enabled = false;
                buttonPlayHookLoop.Enabled = false;
                vLineHookSpan.IsVisible = false;
                vLine_hook_start.IsVisible = false;
                vLine_hook_start.X = 0;
            }
            else
            {
                try
                {
                    int f0_sampleRate = Global.special_sample_rate[0];

                    double f0_durationInSamples = 86400d * f0_sampleRate; // Total number of samples

                    TimeSpan timeSpan = ParseTimeString(itemText_HookStart.Text);

                    Global.Meta_HookStart_ms[I] = checked((int)timeSpan.TotalMilliseconds);
                    Global.Meta_HookStart_time[I] = timeSpan.ToString();

                    double f0_hookstartSample = ((double)Global.Meta_HookStart_ms[I] * Global.special_sample_rate[I]) / 1000.0;

                    vLine_hook_start.IsVisible = true;
                    vLine_hook_start.X = f0_hookstartSample / f0_durationInSamples;
                    // A good start value enables both buttons whether or not a hook length is set.
                    buttonPlayHook.Enabled = true;
                    buttonPlayHookLoop.Enabled = true;

                    // The span's left edge follows the start only while the length line is shown;
                    // its visibility is not recomputed here and is decided in the length handler.
                    if (vLine_hook_len.IsVisible)
                    {
                        vLineHookSpan.X1 = f0_hookstartSample / f0_durationInSamples;
                    }

                    label_Name_HookStart.BackColor = Color.LightPink;
                }
                catch
                {
                    //ignore
                    vLine_hook_start.IsVisible = false;
                    // A failed parse hides the span together with the start line, while the play
                    // buttons keep whatever state they had.
                    vLineHookSpan.IsVisible = false;
                }

            }

            // check if ANY vlines are visible
            CheckVLineVisibility();

            if (Global.ReadingMetadata_NoRefresh != 1)
            {
                formsPlot2.Refresh();
            }

        }
        /// <summary>
        /// Handles the hook length box, whose value is placed on the plot as an absolute time like
        /// the other cues and serves as the right edge of the hook span.
        /// </summary>
        private void itemText_HookLen_TextChanged(object sender, EventArgs e)
        {
            if (Global.mousemovingplots == 1)
            {
                return;
            }

            //return if section is loading. If the plot_Cue_markers_lines has 0 items, the logic will be incorrect below.
            if (Global.File_1_Loading == 1)
                return;

            if (formsPlot2.Plot.GetPlottables().Count() == 0)
            {
                return;
            }

            if (Global.File_1_Loading == 1)
                return;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            // Only this handler trims, so a box holding only spaces counts as empty and its text
            // is replaced with the trimmed empty string.
            if (itemText_HookLen.Text.Trim() == "")
            {

                Global.Meta_HookLen_ms[0] = 0;
                itemText_HookLen.Text = itemText_HookLen.Text.Trim();
                buttonPlayHook.Enabled = false;
                buttonPlayHookLoop.Enabled = false;
                vLine_hook_len.IsVisible = false;
                vLine_hook_len.X = 0;

            }
            else
            {
                // The play buttons are enabled before parsing, so they stay enabled even when the
                // text then fails to parse.
                buttonPlayHook.Enabled = true;
                buttonPlayHookLoop.Enabled = true;
                try
                {
                    int f0_sampleRate = Global.special_sample_rate[0];

                    double f0_durationInSamples = 86400d * f0_sampleRate; // Total number of samples

                    TimeSpan timeSpan = ParseTimeString(itemText_HookLen.Text);

                    int I = 0;

                    Global.Meta_HookLen_ms[I] = checked((int)timeSpan.TotalMilliseconds);
                    Global.Meta_HookLen_time[I] = timeSpan.ToString();

                    double f0_hooklenSample = ((double)Global.Meta_HookLen_ms[I] * Global.special_sample_rate[I]) / 1000.0;

                    vLine_hook_len.IsVisible = true;
                    vLine_hook_len.X = f0_hooklenSample / f0_durationInSamples;
                    buttonPlayHook.Enabled = true;
                    buttonPlayHookLoop.Enabled = true;

                    if (vLine_hook_start.IsVisible)
                    {
                        vLineHookSpan.X1 = vLine_hook_start.X;
                        vLineHookSpan.X2 = f0_hooklenSample / f0_durationInSamples;
                        // The span runs from the start line's X to the new length X and is shown
                        // only when start ≤ length; for example, start X 0.0003 with length X
                        // 0.0002 hides it, and equal values show it.
                        if (!(vLine_hook_start.X > vLine_hook_len.X))
                        {
                            vLineHookSpan.IsVisible = true;
                        }
                        else
                        {
                            vLineHookSpan.IsVisible = false;
                        }

                    }
                    label_Name_HookLen.BackColor = Color.LightPink;
                }
                catch
                {
                    //ignore

                    vLine_hook_len.IsVisible = false;
                }

            }

            // check if ANY vlines are visible
            CheckVLineVisibility();

            if (Global.ReadingMetadata_NoRefresh != 1)
            {
                formsPlot2.Refresh();
            }

        }
        /// <summary>
        /// Mirrors the overlap handler for the outro cue, writing Meta_Outro_ms and Meta_Outro_time
        /// and moving vLine_outro.
        /// </summary>
        private void itemText_Outro_TextChanged(object sender, EventArgs e)
        {
            int I = 0; // supports 1 cue only.

            if (Global.mousemovingplots == 1)
            {
                return;
            }

            //return if section is loading. If the plot_Cue_markers_lines has 0 items, the logic will be incorrect below.
            if (Global.File_1_Loading == 1)
                return;


            if (Global.File_1_Loading == 1)
                return;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            if (itemText_Outro.Text == "")
            {

                Global.Meta_Outro_ms[I] = 0;
                vLine_outro.IsVisible = false;
                vLine_outro.X = 0;

            }
            else
            {
                try
                {
                    int f0_sampleRate = Global.special_sample_rate[0];

                    double f0_durationInSamples = 86400d * f0_sampleRate; // Total number of samples

                    TimeSpan timeSpan = ParseTimeString(itemText_Outro.Text);

                    Global.Meta_Outro_ms[I] = checked((int)timeSpan.TotalMilliseconds);
                    Global.Meta_Outro_time[I] = timeSpan.ToString();

                    double f0_existingOutroSample = ((double)Global.Meta_Outro_ms[I] * Global.special_sample_rate[I]) / 1000.0;

                    vLine_outro.IsVisible = true;
                    vLine_outro.X = f0_existingOutroSample / f0_durationInSamples;
                    label_Name_Outro.BackColor = Color.LightPink;
                }
                catch
                {
                    Global.ShowDebug("Outro");

                    //ignore
                    vLine_outro.IsVisible = false;
                }
            }

            // check if ANY vlines are visible
            CheckVLineVisibility();
            if (Global.ReadingMetadata_NoRefresh != 1)
            {
                formsPlot2.Refresh();
            }

        }
        /// <summary>
        /// Mirrors the overlap handler for the segue cue, writing Meta_Segue_ms and Meta_Segue_time
        /// and moving vLine_segue.
        /// </summary>
        private void itemText_Segue_TextChanged(object sender, EventArgs e)
        {
            int I = 0;

            if (Global.mousemovingplots == 1)
            {
                return;
            }

            //return if section is loading. If the plot_Cue_markers_lines has 0 items, the logic will be incorrect below.
            if (Global.File_1_Loading == 1)
                return;

            if (formsPlot2.Plot.GetPlottables().Count() == 0)
            {
                return;
            }

            if (Global.File_1_Loading == 1)
                return;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            if (itemText_Segue.Text == "")
            {

                Global.Meta_Segue_ms[I] = 0;
                vLine_segue.IsVisible = false;
                vLine_segue.X = 0;

            }
            else
            {
                try
                {
                    int f0_sampleRate = Global.special_sample_rate[0];
                    double f0_durationInSamples = 86400d * f0_sampleRate;
                    TimeSpan timeSpan = ParseTimeString(itemText_Segue.Text);

                    // The checked cast throws on ParseTimeString's MinValue, leaving Meta_Segue_ms
                    // at its previous value while the catch hides the line.
                    Global.Meta_Segue_ms[I] = checked((int)timeSpan.TotalMilliseconds);
                    Global.Meta_Segue_time[I] = timeSpan.ToString();
                    double f0_segueSample = ((double)Global.Meta_Segue_ms[I] * Global.special_sample_rate[I]) / 1000.0;


                    vLine_segue.IsVisible = true;
                    vLine_segue.X = f0_segueSample / f0_durationInSamples;
                    label_Name_Segue.BackColor = Color.LightPink;
                }
                catch
                {


                    Global.ShowDebug("Segue");
                    //ignore
                    vLine_segue.IsVisible = false;
                }
            }

            // check if ANY vlines are visible
            CheckVLineVisibility();
            if (Global.ReadingMetadata_NoRefresh != 1)
            {
                formsPlot2.Refresh();
            }

        }
        #endregion

        private void toolStripStatusLabel1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Marks the save button and the title box pink on an edit; while LoadingMetadata is true,
        /// text filled in by code leaves both alone.
        /// </summary>
        private void textBox_SongTitle_TextChanged(object sender, EventArgs e)
        {
            if (LoadingMetadata) return;
            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
            textBox_SongTitle.BackColor = Color.LightPink;
        }

        /// <summary>
        /// Same pending-change marking as the title box, applied to the artist box.
        /// </summary>
        private void textBox_ArtistName_TextChanged(object sender, EventArgs e)
        {
            if (LoadingMetadata) return;
            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
            textBox_ArtistName.BackColor = Color.LightPink;
        }

        /// <summary>
        /// Same pending-change marking as the title box, applied to the album box.
        /// </summary>
        private void textBox_AlbumName_TextChanged(object sender, EventArgs e)
        {
            if (LoadingMetadata) return;
            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
            textBox_AlbumName.BackColor = Color.LightPink;
        }

        /// <summary>
        /// Opens a fixed support address. UseShellExecute is set so the system hands the address to
        /// its default handler instead of trying to run it as a program.
        /// </summary>
        private void sendFeedbackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string url = "https://support.example/store/submit-ticket/";
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        private void statusStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Accepts either a whole number of milliseconds, such as "5000" for five seconds, or the
        /// hh:mm:ss.fff form parsed with the invariant culture, such as "01:02:03.004" for
        /// 3,723,004 ms.
        /// </summary>
        private static TimeSpan ParseTimeString(string input)
        {

            // The integer form is tried first, so "-250" yields a negative quarter second, which
            // callers store as it is.
            if (long.TryParse(input, out long milliseconds))
            {
                // TimeSpan.FromMilliseconds can throw OverflowException for values beyond
                // TimeSpan's range; the callers' catch blocks handle that.
                return TimeSpan.FromMilliseconds(milliseconds);
            }
            else
            {
                // Try parsing the time as hh:mm:ss.fff format
                if (TimeSpan.TryParseExact(input, @"hh\:mm\:ss\.fff", CultureInfo.InvariantCulture, out TimeSpan parsedTime))
                {
                    return parsedTime;
                }
            }

            // Default return value if parsing fails
            return TimeSpan.MinValue;

        }
        /// <summary>
        /// Rebuilds the tag without the named field. Every field read from the file goes back
        /// through AppendField unless its name matches tagName ignoring case, so every field with
        /// that name is dropped, and the result is then written to the file.
        /// </summary>
        public void RemoveTag(string tagName, string fileName)
        {
            List<(string, byte[], int)> allTags = null;

            try
            {
                // If reading throws, the method returns with no message and the file untouched.
                allTags = this.FileTag.ReadAllFromFile(fileName);
            }
            catch (Exception)
            {
                return;
            }

            if (allTags == null)
                return;

            // manually re-write all tags except the tag to remove
            foreach ((string name, byte[] value, int flag) in allTags)
            {
                // skip only the specified tag name
                if (!string.Equals(name, tagName, StringComparison.OrdinalIgnoreCase))
                {
                    this.FileTag.AppendField(name, value, flag);
                }
            }

            // save
            if (!System.IO.File.Exists(fileName) ||
                !this.FileTag.WriteTagInFile(fileName))
            {
                // Shown both when the file is gone and when WriteTagInFile reports failure; the ||
                // short-circuits, so a missing file is never written.
                MessageBox.Show("Cannot save tag to the file: " + fileName);
            }
        }

        /// <summary>
        /// Runs the external tool from the TagLocation setting with --remove and the quoted path,
        /// gathers its stdout and stderr into one text, and logs it.
        /// </summary>
        public void RemoveTag_TAG(string tagName, string fileName)
        {
            IniFile inif = new IniFile("Settings.ini");
            // The tool path is reread from Settings.ini on every call and also stored in
            // Global.executablePath.
            Global.executablePath = inif.Read("TagLocation", "Main");
            string captureoutput = "";
            Process proc = new Process();
            proc.StartInfo.FileName = Global.executablePath;
            proc.StartInfo.Arguments = "--remove \"" + fileName + "\"";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.EnableRaisingEvents = true;
            proc.StartInfo.CreateNoWindow = true;

            // Counts down once for each stream's end-of-data null, so the Wait below returns only
            // after both streams have finished.
            System.Threading.CountdownEvent outputCollectedEvent = new System.Threading.CountdownEvent(2);

            // Define the error output handler
            proc.ErrorDataReceived += (sender, e) =>
            {
                // Handlers run on thread-pool threads, so the two streams take turns at the
                // string concatenation.
                if (e.Data == null) outputCollectedEvent.Signal();
                else lock (outputCollectedEvent) { captureoutput += e.Data + Environment.NewLine; }
            };

            // Define the standard output handler
            proc.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null) outputCollectedEvent.Signal();
                else lock (outputCollectedEvent) { captureoutput += e.Data + Environment.NewLine; }
            };

            // Start the process and begin asynchronous read for both streams
            proc.Start();
            // Reading starts only after Start. Both Begin calls are needed for the countdown to
            // reach zero, since each stream signals once at its end.
            proc.BeginErrorReadLine();  // This begins reading stderr
            proc.BeginOutputReadLine(); // This begins reading stdout

            int timeOutms = 2000; // Timeout set to 2 seconds
            // After two seconds the process is killed and whatever output was gathered so far is
            // logged; the wait for the end-of-stream signals is skipped in that case.
            if (!proc.WaitForExit(timeOutms))
            {
                Global.ShowDebug("Problem removing the tags. Killing process.");
                proc.Kill();
            }
            else
            {
                // Wait until the asynchronous output is collected
                outputCollectedEvent.Wait(); // Waits until all output is read
                proc.Dispose();
                outputCollectedEvent.Dispose();
            }

            Global.ShowDebug("Remove tags output: ");
            Global.ShowDebug(captureoutput);
        }

        /// <summary>
        /// Performs the same tool run as RemoveTag_TAG: --remove on the quoted file name with a
        /// two-second limit, with the combined output logged through Global.ShowDebug.
        /// </summary>
        public void Remove_ALL_TAGs_metadata_file(string filename)
        {
            IniFile inif = new IniFile("Settings.ini");
            Global.executablePath = inif.Read("TagLocation", "Main");
            string captureoutput = "";
            Process proc = new Process();
            proc.StartInfo.FileName = Global.executablePath;
            proc.StartInfo.Arguments = "--remove \"" + filename + "\"";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.EnableRaisingEvents = true;
            proc.StartInfo.CreateNoWindow = true;

            System.Threading.CountdownEvent outputCollectedEvent = new System.Threading.CountdownEvent(2);

            // Define the error output handler
            proc.ErrorDataReceived += (sender, e) =>
            {
                if (e.Data == null) outputCollectedEvent.Signal();
                else lock (outputCollectedEvent) { captureoutput += e.Data + Environment.NewLine; }
            };

            // Define the standard output handler
            proc.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null) outputCollectedEvent.Signal();
                else lock (outputCollectedEvent) { captureoutput += e.Data + Environment.NewLine; }
            };

            // Start the process and begin asynchronous read for both streams
            proc.Start();
            proc.BeginErrorReadLine();  // This begins reading stderr
            proc.BeginOutputReadLine(); // This begins reading stdout

            int timeOutms = 2000; // Timeout set to 2 seconds
            // The same two-second limit applies; on timeout the kill branch skips the countdown
            // wait, so the logged text may be partial.
            if (!proc.WaitForExit(timeOutms))
            {
                Global.ShowDebug("Problem removing the tags. Killing process.");
                proc.Kill();
            }
            else
            {
                // Wait until the asynchronous output is collected
                outputCollectedEvent.Wait(); // Waits until all output is read
                proc.Dispose();
                outputCollectedEvent.Dispose();
            }

            Global.ShowDebug("Remove tags output: ");
            Global.ShowDebug(captureoutput);
        }
        #region "Tag Operations"


        /// <summary>
        /// This routine is used to write metadata
        /// </summary>
        /// <param name="field"></param>
        /// <param name="fieldValue"></param>
        /// <param name="filename"></param>
        /// <param name="action"></param>
        /// 
        public void Write_TAG_metadata_to_file(string field, string fieldValue, string filename, string action)
        {
            // The player and audio streams are released first, so this form's own handles on the
            // file are closed before the tag is written.
            ReleaseAudioFile();
            Global.ShowDebug("Field: " + field);
            Global.ShowDebug("Value: " + fieldValue);
            // The action is matched case-insensitively: "Update", "UPDATEHEX" and "remove" all
            // work.
            switch (action.ToLower())
            {
                case "update":
                    // UpdateField receives the value as UTF-8 bytes together with
                    // Global.FieldFlag, then SaveTag writes FileTag to the file; FileError is
                    // cleared only when that succeeds.
                    this.FileTag.UpdateField(field, System.Text.Encoding.UTF8.GetBytes(fieldValue), filename, Global.FieldFlag);
                    if (!SaveTag(filename))
                    {
                        MessageBox.Show("Cannot save tag to the file: " + filename);
                    }
                    else
                    {
                        Global.FileError = "";
                    }
                    break;

                case "updatehex":
                    // The value here is unseparated hex, for example "0AFF" for bytes 0x0A and
                    // 0xFF. An odd length or a non-hex digit throws out of this method, since
                    // nothing here catches it.
                    this.FileTag.UpdateField(field, Form1.ConvertHexToByteArray(fieldValue), filename, Global.FieldFlag);

                    if (!SaveTag(filename))
                    {
                        MessageBox.Show("Cannot save tag to the file: " + filename);
                    }
                    else
                    {
                        Global.FileError = "";
                    }
                    break;

                case "remove":
                    // remove ANY tag that matches the name
                    RemoveTag(field, filename);
                    Global.FileError = "";
                    break;

                default:
                    MessageBox.Show("Unsupported action: " + action);
                    break;
            }

            // FieldFlag is reset after every action, including an unsupported one, so each caller
            // must set it before the call that needs it.
            Global.FieldFlag = 0;
        }

        /// <summary>
        /// Closes the player and each open stream in turn, setting each reference to null so that a
        /// second call skips it.
        /// </summary>
        public void ReleaseAudioFile()
        {
            try
            {
                // Stop and dispose WaveOutEvent (UI player)
                if (output != null)
                {
                    // The player is stopped before disposal so that playback ends before the
                    // streams below are disposed.
                    output.Stop();
                    output.Dispose();
                    output = null;
                }

                // Dispose FileStream
                if (Global.stream != null)
                {
                    Global.stream.Dispose();
                    Global.stream = null;
                }

                // Dispose PCM stream
                if (Global.pcm != null)
                {
                    Global.pcm.Dispose();
                    Global.pcm = null;
                }

                // Dispose WaveStream from WaveViewer
                if (customWaveViewer1.WaveStream != null)
                {
                    customWaveViewer1.WaveStream.Dispose();
                    customWaveViewer1.WaveStream = null;
                }

                // Force garbage collection
                GC.Collect();
                // Collect followed by WaitForPendingFinalizers runs the finalizers of the released
                // objects before returning, letting any handles they hold close.
                GC.WaitForPendingFinalizers();

            }
            catch (Exception ex)
            {
                // One failure logs its message and skips every later release step, since all steps
                // share this try.
                Global.ShowDebug("ReleaseAudioFile exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false without writing when the file is missing, and also when WriteTagInFile
        /// fails.
        /// </summary>
        public bool SaveTag(string filename)
        {
            if (!System.IO.File.Exists(filename) ||
                !this.FileTag.WriteTagInFile(filename))
                return false;

            return true;
        }

        #endregion

        #region "Utilities"

        /// <summary>
        /// Turns each pair of hex digits into one byte: "0AFF" gives {0x0A, 0xFF}, "" gives an
        /// empty array, and an odd length throws ArgumentException before any parsing.
        /// </summary>
        public static byte[] ConvertHexToByteArray(string hex)
        {
            if (hex.Length % 2 != 0)
            {
                throw new ArgumentException("Invalid hex string");
            }

            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < hex.Length; i += 2)
            {
                // Convert.ToByte with base 16 accepts either letter case and throws
                // FormatException for a non-hex pair such as "0G".
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Space-separated hex such as "0A FF" as bytes, the form the tag's XRestrictionsHex holds.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            // Only spaces are removed, so the dash-separated form from BitConverter.ToString would
            // still fail.
            return ConvertHexToByteArray(hex.Replace(" ", ""));
        }

        /// <summary>
        /// Opening with FileShare.None fails while any other handle is open, which is reported as
        /// locked. A missing file also lands in the catch, because FileNotFoundException derives
        /// from IOException.
        /// </summary>
        private bool IsFileLocked(string filename)
        {
            try
            {
                using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false; // File is accessible
                }
            }
            catch (IOException)
            {
                return true; // File is locked
            }
        }

        /// <summary>
        /// Polls IsFileLocked every 500 ms on the calling thread until the file opens or timeout ms
        /// pass. The default 5000 allows about ten checks, and a missing file counts as locked
        /// until time runs out.
        /// </summary>
        private bool WaitUntilFileIsClosed(string filename, int timeout = 5000)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            while (stopwatch.ElapsedMilliseconds < timeout)
            {
                if (!IsFileLocked(filename))
                {
                    Global.ShowDebug($"File {filename} is ready.");
                    return true;
                }
                Thread.Sleep(500); // Wait before checking again
            }

            Global.ShowDebug($"Timeout waiting for {filename} to become available.");
            return false;
        }
        #endregion

        /// <summary>
        /// Reads the APE tag through a new TAPETag stored in FileTag, the object the write and
        /// remove methods above also use. It returns "" for an empty name, a missing file, an
        /// exception or no usable fields. It returns null for tagLen 2, or for no tag when the
        /// method is internal.
        /// </summary>
        private string Read_Internal_metadata_from_file(string filename, string tag)
        {

            // wrong filename, so exit
            if (filename == "")
            {
                return "";
            }

            try
            {
                if (System.IO.File.Exists(filename))
                {
                    // Replacing FileTag discards any fields set on the previous object but not yet
                    // written.
                    this.FileTag = new APETag.TAPETag();
                    int tagLen = this.FileTag.ReadFromFile(filename);

                    // no APE in file
                    if (tagLen == 2)
                    {
                        return null;
                    }
                    if (tagLen > 0)
                    {
                        if (this.FileTag.Exists)
                        {
                            string fieldNamePlusValue = "";
                            foreach (APETag.RField field in this.FileTag.Fields)
                            {
                                // Null or empty fields are only logged and add nothing to the
                                // text.
                                if (field == null || field.Value == null || field.Value.Length == 0)
                                {
                                    Global.ShowDebug("field value is null or empty.");
                                }
                                else
                                {
                                    Global.ShowDebug("field value: " + field.Value.ToString());

                                    string asciiValue = System.Text.Encoding.UTF8.GetString(field.Value);
                                    // Hex is written as upper-case pairs joined by spaces, the
                                    // form HexStringToByteArray takes back. For example, bytes 41
                                    // 42 in a field Title give the lines "Title: AB" and
                                    // "TitleHex: 41 42".
                                    string Hexvalue = BitConverter.ToString(field.Value).Replace("-", " ");

                                    fieldNamePlusValue += field.Name + ": " + asciiValue + Environment.NewLine;
                                    fieldNamePlusValue += field.Name + "Hex: " + Hexvalue + Environment.NewLine;
                                }


                            }

                            return fieldNamePlusValue;

                        }

                    }
                    else
                    {
                        // When no tag length comes back and the method is internal,
                        // Global.TagMethod switches to "tag", Global.DoNotCountExtra is set, and
                        // null is returned; any other method falls through to "".
                        if (Global.TagMethod == "internal")
                        {
                            Global.TagMethod = "tag";
                            Global.DoNotCountExtra = "1";

                            return null;
                        }
                    }




                }
                else
                {
                    // A missing file is reported to the user, and the method still returns "".
                    MessageBox.Show("The file does not exist: " + filename);
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Error is: " + ex.Message);
                Global.ShowDebug("Error is: " + ex.StackTrace);
                // FileError holds the stack trace after any exception, and the method returns "".
                Global.FileError = "Metadata Loss is possible: " + ex.StackTrace.ToString();

            }

            return "";
        }

        /// <summary>
        /// Runs the external tool with --ape2 on the file. Global.TagLocation, read from
        /// Settings.ini at start-up, names the tool; this method does not read Settings.ini. It
        /// writes to the form-level captureoutput field.
        /// </summary>
        private string Read_TAG_metadata_from_file(string filename, string tag)
        {

            // The field is cleared first, since both stream handlers only append to it.
            captureoutput = "";
            Process proc = new Process();
            proc.StartInfo.FileName = Global.TagLocation;
            proc.StartInfo.Arguments = "--ape2 \"" + filename + "\" --nocheck";
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.EnableRaisingEvents = true;
            proc.StartInfo.CreateNoWindow = true;

            System.Threading.CountdownEvent outputCollectedEvent = new System.Threading.CountdownEvent(2);

            // Define the error output handler
            proc.ErrorDataReceived += (sender, e) =>
            {
                if (e.Data == null) outputCollectedEvent.Signal();
                else lock (outputCollectedEvent) { captureoutput += e.Data + Environment.NewLine; }
            };

            // Define the standard output handler
            proc.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null) outputCollectedEvent.Signal();
                else lock (outputCollectedEvent) { captureoutput += e.Data + Environment.NewLine; }
            };

            // Start the process and begin asynchronous read for both streams
            proc.Start();
            proc.BeginErrorReadLine();  // This begins reading stderr
            proc.BeginOutputReadLine(); // This begins reading stdout

            int timeOutms = 2000; // Timeout set to 2 seconds
            if (!proc.WaitForExit(timeOutms))
            {
                Global.ShowDebug("Problem reading the file. Killing process");
                proc.Kill();
            }
            else
            {
                // Wait until the asynchronous output is collected
                outputCollectedEvent.Wait(); // Waits until all output is read
                proc.Dispose();
                outputCollectedEvent.Dispose();
            }

            // (tag variable is the field name, like "cover art")
            // tag will be empty when loading all internal.
            if (tag == "")
            {
                // An empty tag returns the tool's raw combined output, with stdout and stderr
                // lines in arrival order.
                return captureoutput;
            }
            else
            {
                Global.ShowDebug("Output 4: tag.exe");

                // Split the result into lines
                string[] lines = captureoutput.Split('\n');

                // Regular expression to capture key-value pairs
                // Handles spaces in the value and can include numbers
                string pattern = @"(\w+)[=:]\s*(.+)";

                // Lines come from splitting on '\n' only, so on Windows each keeps a trailing
                // '\r', which '.+' includes. "Title=My Song" matches with "Title" and "My Song" as
                // the groups.
                foreach (string line in lines)
                {

                    // Match the regex pattern to the line
                    Match match = Regex.Match(line, pattern);
                    if (match.Success)
                    {
                        Global.ShowDebug("Captured correctly:");
                    }
                }
            }
            // A named tag always yields "" here; matches are only logged.
            return "";
        }

        /// <summary>
        /// Reads the whole tool output for the current file; the returned text is discarded,
        /// leaving it only in the captureoutput field.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Read_TAG_metadata_from_file(textBox_CurrentFile.Text, "");
        }

        /// <summary>
        /// Appends each line after a newline, the reverse of the lambdas' trailing NewLine, and
        /// logs it with an "s:" prefix. The end-of-stream call, where Data is null, appends a bare
        /// newline.
        /// </summary>
        public void proc_DataReceived(object sender, DataReceivedEventArgs e)
        {

            captureoutput += "\n" + e.Data;
            Global.ShowDebug("s:" + e.Data);
        }

        /// <summary>
        /// Looks for a keyword in the last 4096 bytes of the file and returns the bytes after it as
        /// upper-case hex text, or null when neither of two prefixes matches.
        /// </summary>
        static string SearchAndExtract(string filePath, string keyword)
        {

            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {

                    // Files shorter than 4096 bytes are read from offset 0, and bytesRead limits
                    // the hex text to what was actually read.
                    long readStartPosition = Math.Max(0, fs.Length - 4096);

                    fs.Seek(readStartPosition, SeekOrigin.Begin);

                    byte[] buffer = new byte[4096];

                    // Convert the keyword to hex
                    string keywordHex = BitConverter.ToString(System.Text.Encoding.ASCII.GetBytes(keyword)).Replace("-", "");

                    // Read the buffer content into a string
                    int bytesRead = fs.Read(buffer, 0, 4096);
                    // The search runs on hex text, so a match can begin on an odd digit. For
                    // example, keyword "ID" is bytes 49 44, so the pattern is ten zero digits,
                    // then "4944", then "00".
                    string searchString = "0000000000" + keywordHex + "00";
                    // BitConverter.ToString gives upper-case pairs; dropping the dashes leaves two
                    // characters per byte.
                    string bufferContent = BitConverter.ToString(buffer, 0, bytesRead).Replace("-", "");

                    // Find the last occurrence of the keyword
                    int lastIndex = bufferContent.LastIndexOf(searchString);
                    if (lastIndex != -1)
                    {
                        // Find the end of the sequence (next occurrence of "00000000" after the keyword)
                        int endIndex = bufferContent.IndexOf("00000000", lastIndex + searchString.Length);
                        // A match on an odd digit starts inside a byte ending in 0; the zero bytes
                        // start with the next pair.
                        if (endIndex % 2 == 1) endIndex++;

                        // Extract the substring from the keyword to the end marker
                        if (lastIndex + searchString.Length >= 0 && endIndex != -1)
                        {
                            // The -2 drops one byte before the zero run.
                            string id = bufferContent.Substring(lastIndex + searchString.Length, endIndex - (lastIndex + searchString.Length) - 2);
                            // This fixed hex run is cut out of the extracted value wherever it
                            // occurs before the value is returned.
                            string sequenceToRemove = "4150455441474558D0070000";
                            return RemoveHexSequence(id, sequenceToRemove);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here, such as an unreadable file, fall through to the second pass.
                Global.ShowDebug("Error: " + ex.Message);
            }

            Global.ShowDebug("Not found. Trying alt");

            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    long readStartPosition = Math.Max(0, fs.Length - 4096);
                    fs.Seek(readStartPosition, SeekOrigin.Begin);

                    byte[] buffer = new byte[4096];

                    // Convert the keyword to hex
                    string keywordHex = BitConverter.ToString(System.Text.Encoding.ASCII.GetBytes(keyword)).Replace("-", "");

                    int bytesRead = fs.Read(buffer, 0, 4096);
                    // The second pass uses a different prefix before the keyword but otherwise
                    // extracts the value the same way.
                    string searchString = "00000002" + keywordHex + "00";
                    string bufferContent = BitConverter.ToString(buffer, 0, bytesRead).Replace("-", "");

                    int lastIndex = bufferContent.LastIndexOf(searchString);
                    if (lastIndex != -1)
                    {
                        int endIndex = bufferContent.IndexOf("00000000", lastIndex + searchString.Length);
                        if (endIndex % 2 == 1) endIndex++;

                        if (lastIndex + searchString.Length >= 0 && endIndex != -1)
                        {
                            string id = bufferContent.Substring(lastIndex + searchString.Length, endIndex - (lastIndex + searchString.Length) - 2);
                            string sequenceToRemove = "4150455441474558D0070000";
                            return RemoveHexSequence(id, sequenceToRemove);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Error: " + ex.Message);
            }

            // Reached only after both passes fail to match or throw.
            return null;
        }

        /// <summary>
        /// Decodes hex pairs to characters with codes 0–255, skipping "00" pairs, so "410042" gives
        /// "AB". An odd length throws from Substring, and null gives "Not found".
        /// </summary>
        static string HexToAscii(string hex)
        {
            if (hex != null)
            {
                System.Text.StringBuilder asciiString = new System.Text.StringBuilder();

                // Loop through the hex string, 2 characters at a time
                for (int i = 0; i < hex.Length; i += 2)
                {
                    string hexPair = hex.Substring(i, 2);

                    if (hexPair != "00") // Skip "00" as it represents a null that we don't want in the ASCII output
                    {
                        char character = Convert.ToChar(Convert.ToInt32(hexPair, 16));
                        asciiString.Append(character);
                    }
                }

                return asciiString.ToString();
            }

            return "Not found";
        }

        /// <summary>
        /// The sequence is used as a regex pattern with IgnoreCase, so lower-case hex input matches
        /// too, and every occurrence is removed.
        /// </summary>
        static string RemoveHexSequence(string hexString, string sequenceToRemove)
        {
            // Use Regex to remove the sequence, ignoring case
            return Regex.Replace(hexString, sequenceToRemove, "", RegexOptions.IgnoreCase);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Mail;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Transactions;
using System.Windows.Forms;
using Microsoft.Win32;
using MySqlConnector;
using static System.Windows.Forms.LinkLabel;
using System.Data.SQLite;
using NAudio.Wave;

using Application = System.Windows.Forms.Application;


namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Reads the cue points of Audio_Filename1 into the grid fields and the Global.Meta_*
        /// slots, and redraws the draggable markers on formsPlot2. The audio itself is opened from
        /// filename, and it supplies the sample rate and length. Returns 1 on success and 0 when
        /// the tag or audio cannot be opened. An unsupported extension throws instead. When
        /// just_a_refresh is nonzero the text boxes keep their contents, but the Meta_* slots are
        /// still reset.
        /// </summary>
        public int ReadCuePointsOnly_forGridView(String? filename, int just_a_refresh)
        {
            // The plot stays disabled while loading. Every early return and the unsupported-type
            // throw leave it disabled; only the success path at the end turns it back on.
            formsPlot2.Enabled = false;

            // All per-file Global arrays are written at slot 0 only.
            int index = 0;
            string Cue = "";
            string CueOverLap = "";
            string intro1 = "";
            string HookStart = "";
            string HookLen = "";
            string outro1 = "";
            string Segue = "";
            int Metadata = 0; // Metadata should be 1 if some there

            Global.ShowDebug(Audio_Filename1);

            // LOAD FIRST FILE

            TagLib.File tagFile1;
            // If TagLib cannot open the file, the method stops here with 0 before any audio stream
            // is touched.
            try
            {

                tagFile1 = TagLib.File.Create(Audio_Filename1.ToString());
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Error: " + ex.Message);
                formsPlot2.Enabled = false;
                return 0;
            }
            tagFile1 = TagLib.File.Create(Audio_Filename1.ToString());
            // apeTag is null when the file carries no APE tag. In that case the cue points are
            // read from the text output of Read_TAG_metadata_from_file further down.
            var apeTag = (TagLib.Ape.Tag)tagFile1.GetTag(TagLib.TagTypes.Ape);
            // This runs before Global.pcm and Global.stream are reassigned below, so whatever it
            // releases belongs to the previous load.
            DisposeWave();

            FileInfo fileInfo1 = new FileInfo(filename);

            // Lower-casing makes ".MP3" and ".mp3" take the same branch.
            String extension = fileInfo1.Extension.ToLower();

            //WAVE PICTURE PROCESS

            if (extension == ".mp3")
            {
                WaveStream pcm = new Mp3FileReader(filename);
                // The MP3 branch has no try/catch, so a decoding failure here propagates to the
                // caller instead of returning 0.
                Global.pcm = WaveFormatConversionStream.CreatePcmStream(pcm);
                Global.stream = new BlockAlignReductionStream(Global.pcm);
            }
            else if (extension == ".wav")
            {
                try
                {
                    WaveStream w;
                    try
                    {
                        w = new WaveFileReader(filename);
                        // Non-PCM WAV data is thrown out on purpose so the catch below retries it
                        // with MediaFoundationReader.
                        if (w.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                        {
                            w.Dispose();
                            throw new Exception($"Format is {w.WaveFormat.Encoding}, not PCM");
                        }
                    }
                    catch (Exception ex)
                    {
                        // If MediaFoundationReader also fails, the exception reaches the outer
                        // catch, which reports it and returns 0.
                        try
                        {
                            w = new MediaFoundationReader(filename);
                        }
                        catch (Exception err)
                        {
                            throw err;
                        }
                    }


                    // WaveChannel32 outputs 32-bit IEEE float stereo, so every non-MP3 branch ends
                    // up at 8 bytes per frame.
                    Global.pcm = new WaveChannel32(w);
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with wave file" + ex.Message.ToString());
                    ShowNotification("Problem loading the file: " + ex.Message.ToString());
                    formsPlot2.Enabled = false;
                    return 0;
                }
            }
            else if (extension == ".m4a")
            {
                try
                {
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(filename));
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with M4A file: " + ex.Message);
                    ShowNotification("Problem loading the M4A file: " + ex.Message);
                    formsPlot2.Enabled = false;
                    return 0;
                }
            }
            else if (extension == ".flac")
            {
                try
                {
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(filename));
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with FLAC file: " + ex.Message);
                    ShowNotification("Problem loading the FLAC file: " + ex.Message);
                    formsPlot2.Enabled = false;
                    return 0;
                }
            }
            else if (extension == ".wma")
            {
                try
                {
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(filename));
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with WMA file: " + ex.Message);
                    ShowNotification("Problem loading the WMA file: " + ex.Message);
                    formsPlot2.Enabled = false;
                    return 0;
                }
            }
            else if (extension == ".aac")
            {
                try
                {
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(filename));
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with AAC file: " + ex.Message);
                    ShowNotification("Problem loading the AAC file: " + ex.Message);
                    formsPlot2.Enabled = false;
                    return 0;
                }
            }
            else if (extension == ".aif")
            {
                try
                {
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(filename));
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with AIF file: " + ex.Message);
                    ShowNotification("Problem loading the AIF file: " + ex.Message);
                    formsPlot2.Enabled = false;
                    return 0;
                }
            }
            else if (extension == ".ogg")
            {
                try
                {
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(filename));
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with OGG file: " + ex.Message);
                    ShowNotification("Problem loading the OGG file: " + ex.Message);
                    formsPlot2.Enabled = false;
                    return 0;
                }
            }
            else if (extension == ".mp2")
            {
                try
                {
                    Global.pcm = new WaveChannel32(new MediaFoundationReader(filename));
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with MP2 file: " + ex.Message);
                    ShowNotification("Problem loading the MP2 file: " + ex.Message);
                    formsPlot2.Enabled = false;
                    return 0;
                }
            }

            else
            {
                // Unlike the load failures above, an unknown extension throws rather than
                // returning 0.
                throw new InvalidOperationException("Not a correct audio file type.");
            }

            // Bits are divided by 8 in integer arithmetic before multiplying by channels. For
            // example, 16-bit stereo gives 2 * 2 = 4 bytes per frame and 32-bit float stereo gives
            // 4 * 2 = 8.
            float sampleSize_stream = (Global.stream.WaveFormat.BitsPerSample / 8) * Global.stream.WaveFormat.Channels;

            if (!newfileloaded_initialised)
            {
                newfileloaded_initialised = true;
            }

            int fileSampleRate = (Global.stream.WaveFormat.SampleRate);
            // Slot 0 is read back as SSR in every marker conversion below, so it must be set
            // before the cue blocks run.
            Global.special_sample_rate[index] = Global.stream.WaveFormat.SampleRate;

            // ADD A FEW LINES AND SET THINGS UP

            if (customWaveViewer1.WaveStream == null)
            {
                // The viewer only gets a new reader when it has none, so a stream already attached
                // is kept.
                customWaveViewer1.WaveStream = new AudioFileReader(filename);
            }
            if (customWaveViewer1.WaveStream == null)
            {
                Global.ShowDebug("no wavestream - readcuepoints");
                formsPlot2.Enabled = false;
                return (0);

            }


            Global.bytesPerSample1[index] = (Global.stream.WaveFormat.BitsPerSample / 8) * Global.stream.WaveFormat.Channels;

            // This is a frame count, not a byte count. For example, 21,168,000 bytes / 8 bytes per
            // frame = 2,646,000 frames, which is 60 s at 44,100 Hz.
            Global.samples[index] = (int)((Global.stream.Length) / sampleSize_stream);

            Global.streamsamplelength[index] = Global.stream.Length;

            Global.streamlength[index] = Global.stream.TotalTime.TotalMilliseconds;

            // The old markers are removed before new ones are added, so repeated loads do not
            // stack duplicate lines on the plot.
            formsPlot2.Plot.Remove(vLine_cue);
            formsPlot2.Plot.Remove(vLine_overlap);
            formsPlot2.Plot.Remove(vLine_intro);
            formsPlot2.Plot.Remove(vLine_hook_start);
            formsPlot2.Plot.Remove(vLine_hook_len);
            formsPlot2.Plot.Remove(vLine_outro);
            formsPlot2.Plot.Remove(vLine_segue);
            formsPlot2.Plot.Remove(vLineCueMinus);
            formsPlot2.Plot.Remove(vLineHookSpan);

            // Create vertical line markers and store them as references
            // Cue
            vLine_cue = formsPlot2.Plot.Add.VerticalLine(1);
            vLine_cue.Label.Text = "Cue";
            vLine_cue.Color = ScottPlot.Color.FromHex("#FF0000");
            vLine_cue.LineWidth = 3;
            vLine_cue.Position = 1;
            vLine_cue.IsDraggable = true;

            // CueOverLap
            vLine_overlap = formsPlot2.Plot.Add.VerticalLine(2);
            vLine_overlap.Label.Text = "Overlap";
            vLine_overlap.Color = ScottPlot.Color.FromHex("#0081B9");
            vLine_overlap.LineWidth = 3;
            vLine_overlap.IsDraggable = true;

            // Intro
            vLine_intro = formsPlot2.Plot.Add.VerticalLine(3);
            vLine_intro.Label.Text = "Intro";
            vLine_intro.Color = ScottPlot.Color.FromHex("#00B9B4");
            vLine_intro.LineWidth = 3;
            vLine_intro.IsDraggable = true;

            // HookStart
            vLine_hook_start = formsPlot2.Plot.Add.VerticalLine(4);
            vLine_hook_start.Label.Text = "Hook Start";
            vLine_hook_start.Color = ScottPlot.Color.FromHex("#6C76F8");
            vLine_hook_start.LineWidth = 3;
            vLine_hook_start.IsDraggable = true;

            // HookLen
            vLine_hook_len = formsPlot2.Plot.Add.VerticalLine(5);
            vLine_hook_len.Label.Text = "Hook Out";
            vLine_hook_len.Color = ScottPlot.Color.FromHex("#B900B4");
            vLine_hook_len.LineWidth = 3;
            vLine_hook_len.IsDraggable = true;

            // Outro
            vLine_outro = formsPlot2.Plot.Add.VerticalLine(6);
            vLine_outro.Label.Text = "Outro";
            vLine_outro.Color = ScottPlot.Color.FromHex("#1BB900");
            vLine_outro.LineWidth = 3;
            vLine_outro.IsDraggable = true;

            // Segue
            vLine_segue = formsPlot2.Plot.Add.VerticalLine(7);
            vLine_segue.Label.Text = "Segue";
            vLine_segue.Color = ScottPlot.Color.FromHex("#0055B9");
            vLine_segue.LineWidth = 3;
            vLine_segue.IsDraggable = true;

            // vLineCueMinus
            vLineCueMinus = formsPlot2.Plot.Add.HorizontalSpan(3.1, 25);
            vLineCueMinus.Label.Text = "vLineCueMinus";
            vLineCueMinus.IsDraggable = false;
            vLineCueMinus.LineColor = ScottPlot.Color.FromARGB(1280134992);

            // vLineHookSpan
            vLineHookSpan = formsPlot2.Plot.Add.HorizontalSpan(3.2, 25);
            vLineHookSpan.LineColor = ScottPlot.Color.FromHex("#00FFFF");
            vLineHookSpan.Label.Text = "vLineHookSpan";
            vLineHookSpan.IsDraggable = true;
            vLineHookSpan.X1 = 1;
            vLineHookSpan.X2 = 2;

            vLine_PlayHead = formsPlot2.Plot.Add.VerticalLine(10);
            vLine_PlayHead.Label.Text = "";
            vLine_PlayHead.Color = ScottPlot.Color.FromHex("#FF0000");
            vLine_PlayHead.LineWidth = 3;
            vLine_PlayHead.IsDraggable = false;
            vLine_PlayHead.LabelRotation = -45;
            vLine_PlayHead.LabelAlignment = ScottPlot.Alignment.LowerLeft;

            // Only a full load clears the text boxes. A refresh keeps the user's edits visible.
            if (just_a_refresh == 0)
            {
                itemText_Cue.Text = "";
                itemText_CueOverLap.Text = "";
                itemText_Intro.Text = "";
                itemText_HookStart.Text = "";
                itemText_HookLen.Text = "";
                itemText_Outro.Text = "";
                itemText_Segue.Text = "";
            }
            // The Meta_* slots are zeroed on every call, so a marker missing from this file cannot
            // inherit a value from the previous one.
            Global.Meta_Cue_ms[index] = 0;
            Global.Meta_Cue_time[index] = "";
            Global.Meta_CueOverlap_ms[index] = 0;
            Global.Meta_CueOverlap_time[index] = "";
            Global.Meta_Intro_ms[index] = 0;
            Global.Meta_Intro_time[index] = "";
            Global.Meta_Outro_ms[index] = 0;
            Global.Meta_Outro_time[index] = "";
            Global.Meta_Segue_ms[index] = 0;
            Global.Meta_Segue_time[index] = "";
            Global.Meta_HookStart_ms[index] = 0;
            Global.Meta_HookStart_time[index] = "";
            Global.Meta_HookLen_ms[index] = 0;
            Global.Meta_HookLen_time[index] = "";


            // This is the fallback when there is no APE tag. Its variables (Cue, intro1 and so on)
            // are only filled on this path, so the tag and text sources never both contribute to
            // the same marker.
            if (apeTag == null)
            {
                Global.File_1_Loading = 1;
                string output2 = Read_TAG_metadata_from_file(filename.ToString(), "");
                Global.ShowDebug("Output 2:");

                // Trim on the captured value strips any trailing '\r' left by splitting on '\n'
                // alone.
                string[] infoLines2 = output2.Split('\n');

                // Regex pattern to capture key-value pairs
                string pattern = @"(\w+)[=:]\s*(.+)";

                // The match is unanchored, and it takes the first word followed by '=' or ':'.
                // "Cue=1500" and "  Cue: 1500" both give key "Cue". "X:Cue=1500" gives key "X" and
                // is ignored.
                foreach (string line in infoLines2)
                {
                    System.Text.RegularExpressions.Match match = Regex.Match(line, pattern);
                    if (match.Success)
                    {
                        // Any matching line sets the flag, even a Title line or an unknown key.
                        // The block below then runs with empty values and draws nothing.
                        Metadata = 1;
                        Global.ShowDebug("Captured correctly 2:");
                        string key = match.Groups[1].Value.Trim();
                        string value = match.Groups[2].Value.Trim();

                        switch (key)
                        {
                            case "Title":
                                break;

                            case "Album":
                                break;

                            case "Intro":
                                intro1 = value;
                                break;

                            case "Outro":
                                outro1 = value;
                                break;

                            case "HookStart":
                                HookStart = value;
                                break;

                            case "HookLen":
                                HookLen = value;
                                break;

                            case "Cue":
                                Cue = value;
                                break;

                            case "CueOverlap":
                                CueOverLap = value;
                                break;

                            case "Segue":
                                Segue = value;
                                break;

                        }
                    }

                }

            }

            if (apeTag != null || Metadata == 1)
            {
                string TextItem = "";
                if (apeTag != null)
                {
                    var TextItem_value2 = apeTag.GetItem("Cue");
                    if (TextItem_value2 != null)
                    {
                        TextItem = TextItem_value2.ToString();
                    }
                    else
                    {
                        // not found, so TextItem will be empty anyway
                    }
                }
                if (Cue != "")
                {
                    TextItem = Cue;
                }
                if (TextItem != "")
                {
                    Global.ShowDebug("Cue:" + TextItem);
                    SetTextitemText_Cue(TextItem);
                    itemText_Cue.Text = TextItem;

                    TimeSpan timeSpan = TimeSpan.FromMilliseconds(ParseCueMs(TextItem));
                    // The time is formatted as HH:MM:SS.mmm. For example, 3,723,004 ms gives
                    // "01:02:03.004". TimeSpan.Hours wraps at 24, so whole days are dropped.
                    string formattedTime = $"{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D3}";
                    itemText_Cue.Text = formattedTime;
                    int TextItemInt = ParseCueMs(TextItem);
                    string TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                    // The value passed here is in whole minutes, truncated by integer division.
                    // For example, 150,000 ms gives "2".
                    SetTextitemText_Cue((TextItemInt / 60 / 1000).ToString());
                    TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                    TextItemInt = ParseCueMs(TextItem);
                    float bytesPerSample = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
                    Global.ShowDebug((fileSampleRate / bytesPerSample));
                    Global.ShowDebug((TextItemInt * bytesPerSample));

                    Global.Meta_Cue_ms[index] = ParseCueMs(TextItem);
                    Global.Meta_Cue_time[index] = TextItemInt3.ToString();

                    // The Cue marker and the shaded region before it are only drawn for a positive
                    // time. The other markers are drawn even at 0.
                    if (Global.Meta_Cue_ms[index] > 0)
                    {
                        // This converts ms to sample frames and then to a fraction of a day. SSR
                        // comes from slot 0, which equals fileSampleRate, so the rate cancels and
                        // X = ms / 86,400,000. For example, 90,000 ms gives about 0.0010417.
                        double outcue = (Global.Meta_Cue_ms[index]*(double)fileSampleRate/1000d);
                        int SSR = Global.special_sample_rate[0];
                        double samplesPerDay = 24d * 60d * 60d * SSR; // Number of samples in a day
                        outcue = outcue / samplesPerDay;

                        vLine_cue.X = outcue;
                        vLine_cue.IsVisible = true;
                        vLineCueMinus.X1 = 0;
                        // The shaded span runs from the start of the track to the Cue marker.
                        vLineCueMinus.X2 = outcue;
                        vLineCueMinus.IsVisible = true;
                        vLineCueMinus.IsDraggable = false;
                        vLineCueMinus.LineColor = ScottPlot.Color.FromARGB(1280134992);
                        vLineCueMinus.FillColor = ScottPlot.Color.FromARGB(1280134992);
                    }
                }
                {

                    string TextItem_CueOverLap = "";
                    if (apeTag != null)
                    {
                        var TextItem_value2 = apeTag.GetItem("CueOverlap");
                        if (TextItem_value2 != null)
                        {
                            TextItem_CueOverLap = TextItem_value2.ToString();
                        }
                        else
                        {
                            // not found, so TextItem will be empty anyway
                        }
                    }
                    if (CueOverLap != "")
                    {
                        TextItem_CueOverLap = CueOverLap;
                    }
                    if (TextItem_CueOverLap != "")
                    {
                        Global.ShowDebug("CueOverlap:" + TextItem_CueOverLap);
                        SetTextitemText_CueOverLap(TextItem_CueOverLap);
                        itemText_CueOverLap.Text = TextItem_CueOverLap;

                        TimeSpan timeSpan = TimeSpan.FromMilliseconds(ParseCueMs(TextItem_CueOverLap));
                        string formattedTime = $"{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D3}";
                        itemText_CueOverLap.Text = formattedTime;
                        int TextItemInt = ParseCueMs(TextItem_CueOverLap);
                        string TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                        SetTextitemText_CueOverLap((TextItemInt / 60 / 1000).ToString());
                        TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                        TextItemInt = ParseCueMs(TextItem_CueOverLap);
                        float bytesPerSample = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
                        Global.ShowDebug((fileSampleRate / bytesPerSample));
                        Global.ShowDebug((TextItemInt * bytesPerSample));

                        Global.Meta_CueOverlap_ms[index] = ParseCueMs(TextItem_CueOverLap);
                        Global.Meta_CueOverlap_time[index] = TextItemInt3.ToString();

                        double outcue = (Global.Meta_CueOverlap_ms[index] * (double)fileSampleRate / 1000d);
                        int SSR = Global.special_sample_rate[0];
                        double samplesPerDay = 24d * 60d * 60d * SSR; // Number of samples in a day
                        outcue = outcue / samplesPerDay;

                        vLine_overlap.IsVisible = true;
                        vLine_overlap.X = outcue;
                    }
                }
                {

                    string TextItem_intro1 = "";
                    if (apeTag != null)
                    {
                        var TextItem_value2 = apeTag.GetItem("Intro");
                        if (TextItem_value2 != null)
                        {
                            TextItem_intro1 = TextItem_value2.ToString();
                        }
                        else
                        {
                            // not found, so TextItem will be empty anyway
                        }
                    }
                    if (intro1 != "")
                    {
                        TextItem_intro1 = intro1;
                    }
                    if (TextItem_intro1 != "")
                    {
                        Global.ShowDebug("Intro:" + TextItem_intro1);
                        SetTextitemText_Intro(TextItem_intro1);
                        itemText_Intro.Text = TextItem_intro1;
                        // A stored "-1" leaves the box showing "-1" and draws no Intro marker. The
                        // same check is applied to Outro, HookStart and HookLen.
                        if (itemText_Intro.Text != "-1")
                        {

                            TimeSpan timeSpan = TimeSpan.FromMilliseconds(ParseCueMs(TextItem_intro1));
                            string formattedTime = $"{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D3}";
                            itemText_Intro.Text = formattedTime;
                            int TextItemInt = ParseCueMs(TextItem_intro1);
                            itemText_Intro.Text = (TextItemInt / 60 / 1000).ToString();
                            string TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                            TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                            // The box ends up showing formattedTime; the earlier assignments to
                            // the same box are overwritten.
                            itemText_Intro.Text = formattedTime;
                            TextItemInt = ParseCueMs(TextItem_intro1);
                            float bytesPerSample = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
                            Global.ShowDebug((fileSampleRate / bytesPerSample));
                            Global.ShowDebug((TextItemInt * bytesPerSample));

                            Global.Meta_Intro_ms[index] = ParseCueMs(TextItem_intro1);
                            Global.Meta_Intro_time[index] = TextItemInt3.ToString();

                            double outcue = (Global.Meta_Intro_ms[index] * (double)fileSampleRate / 1000d);
                            int SSR = Global.special_sample_rate[0];
                            double samplesPerDay = 24d * 60d * 60d * SSR; // Number of samples in a day
                            outcue = outcue / samplesPerDay;


                            vLine_intro.X = outcue;
                            vLine_intro.IsVisible = true;
                        }

                    }
                }
                {

                    string TextItem_Outro = "";
                    if (apeTag != null)
                    {
                        var TextItem_value2 = apeTag.GetItem("Outro");
                        if (TextItem_value2 != null)
                        {
                            TextItem_Outro = TextItem_value2.ToString();
                        }
                        else
                        {
                            // not found, so TextItem will be empty anyway
                        }
                    }
                    if (outro1 != "")
                    {
                        TextItem_Outro = outro1;
                    }
                    if (TextItem_Outro != "")
                    {
                        Global.ShowDebug("Intro:" + TextItem_Outro);
                        SetTextitemText_Outro(TextItem_Outro);
                        itemText_Outro.Text = TextItem_Outro;
                        if (itemText_Outro.Text != "-1")
                        {

                            TimeSpan timeSpan = TimeSpan.FromMilliseconds(ParseCueMs(TextItem_Outro));
                            string formattedTime = $"{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D3}";
                            itemText_Outro.Text = formattedTime;
                            int TextItemInt = ParseCueMs(TextItem_Outro);
                            itemText_Outro.Text = (TextItemInt / 60 / 1000).ToString();
                            string TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                            TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                            itemText_Outro.Text = formattedTime;

                            Global.Meta_Outro_ms[index] = ParseCueMs(TextItem_Outro);
                            Global.Meta_Outro_time[index] = TextItemInt3.ToString();

                            double outcue = (Global.Meta_Outro_ms[index] * (double)fileSampleRate / 1000d);
                            int SSR = Global.special_sample_rate[0];
                            double samplesPerDay = 24d * 60d * 60d * SSR; // Number of samples in a day
                            outcue = outcue / samplesPerDay;


                            vLine_outro.X = outcue;
                            vLine_outro.IsVisible = true;
                        }

                    }
                }
                {

                    string TextItem_Segue = "";
                    if (apeTag != null)
                    {
                        var TextItem_value2 = apeTag.GetItem("Segue");
                        if (TextItem_value2 != null)
                        {
                            TextItem_Segue = TextItem_value2.ToString();
                        }
                        else
                        {
                            // not found, so TextItem will be empty anyway
                        }
                    }
                    if (Segue != "")
                    {
                        TextItem_Segue = Segue;
                    }
                    if (TextItem_Segue != "")
                    {

                        TimeSpan timeSpan = TimeSpan.FromMilliseconds(ParseCueMs(TextItem_Segue));
                        string formattedTime = $"{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D3}";
                        itemText_Segue.Text = formattedTime;
                        int TextItemInt = ParseCueMs(TextItem_Segue);

                        Global.Meta_Segue_ms[index] = ParseCueMs(TextItem_Segue);
                        Global.Meta_Segue_time[index] = ConvertMillisecondsToFormatted(TextItemInt);

                        double outcue = (Global.Meta_Segue_ms[index] * (double)fileSampleRate / 1000d);
                        int SSR = Global.special_sample_rate[0];
                        double samplesPerDay = 24d * 60d * 60d * SSR; // Number of samples in a day
                        outcue = outcue / samplesPerDay;


                        vLine_segue.X = outcue;
                        vLine_segue.IsVisible = true;
                    }
                }
                // This is declared outside its block because the HookLen block needs to know
                // whether a HookStart value was found.
                string TextItem_HookStart = "";
                {

                    if (apeTag != null)
                    {
                        var TextItem_value2 = apeTag.GetItem("HookStart");
                        if (TextItem_value2 != null)
                        {
                            TextItem_HookStart = TextItem_value2.ToString();
                        }
                        else
                        {
                            // not found, so TextItem will be empty anyway
                        }
                    }
                    if (HookStart != "")
                    {
                        TextItem_HookStart = HookStart;
                    }
                    // This block must run before HookLen. It sets vLineHookSpan.X1, which the X1 <
                    // X2 test below reads.
                    if (TextItem_HookStart != "")
                    {

                        SetTextitemText_HookStart(TextItem_HookStart);
                        itemText_HookStart.Text = TextItem_HookStart;
                        if (TextItem_HookStart != "-1")
                        {
                            TimeSpan timeSpan = TimeSpan.FromMilliseconds(ParseCueMs(TextItem_HookStart));
                            string formattedTime = $"{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D3}";
                            itemText_HookStart.Text = formattedTime;
                            float TextItemInt = ParseCueMs(TextItem_HookStart);
                            itemText_HookStart.Text = (TextItemInt / 60 / 1000).ToString();
                            string TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                            TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                            itemText_HookStart.Text = formattedTime;

                            Global.Meta_HookStart_ms[index] = ParseCueMs(TextItem_HookStart);
                            Global.Meta_HookStart_time[index] = TextItemInt3.ToString();

                            double outcue = (Global.Meta_HookStart_ms[index]*(double)fileSampleRate/1000d);
                            int SSR = Global.special_sample_rate[0];
                            double samplesPerDay = 24d * 60d * 60d * SSR; // Number of samples in a day
                            outcue = outcue / samplesPerDay;


                            vLine_hook_start.X = outcue;
                            // The hook span's left edge follows the HookStart marker.
                            vLineHookSpan.X1 = outcue;
                            vLine_hook_start.IsVisible = true;
                        }
                    }
                }
                {

                    string TextItem_HookLen = "";
                    if (apeTag != null)
                    {
                        var TextItem_value2 = apeTag.GetItem("HookLen");
                        if (TextItem_value2 != null)
                        {
                            TextItem_HookLen = TextItem_value2.ToString();
                        }
                        else
                        {
                            // not found, so TextItem will be empty anyway
                        }
                    }
                    if (HookLen != "")
                    {
                        TextItem_HookLen = HookLen;
                    }
                    // HookLen is ignored entirely unless a HookStart value exists.
                    if (TextItem_HookLen != "")
                    {
                        if (TextItem_HookStart != "")
                        {
                            if (TextItem_HookLen != "-1")
                            {
                                int TextItem_HookStart2 = ParseCueMs(TextItem_HookStart);
                                int TextItem_HookLen2 = ParseCueMs(TextItem_HookLen);
                                // HookLen is stored as a length relative to HookStart. The marker
                                // is placed at the absolute end. For example, a start of 60,000
                                // plus a length of 15,000 gives 75,000 ms, which shows as
                                // "00:01:15.000".
                                int overallLength = TextItem_HookStart2 + TextItem_HookLen2;
                                Global.ShowDebug("HookLen:" + TextItem_HookLen);

                                SetTextitemText_HookLen(overallLength.ToString());
                                itemText_HookLen.Text = overallLength.ToString();
                                TimeSpan timeSpan = TimeSpan.FromMilliseconds(ParseCueMs(overallLength.ToString()));
                                string formattedTime = $"{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D3}";
                                itemText_HookLen.Text = formattedTime;
                                float TextItemInt = float.Parse(overallLength.ToString());
                                itemText_HookLen.Text = (TextItemInt / 60 / 1000).ToString();
                                string TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                                TextItemInt3 = ConvertMillisecondsToFormatted(TextItemInt);

                                itemText_HookLen.Text = formattedTime;
                                TextItemInt = ParseCueMs(overallLength.ToString());

                                // The stored value is the absolute end time, not the raw length
                                // read from the tag.
                                Global.Meta_HookLen_ms[index] = ParseCueMs(TextItemInt.ToString());
                                Global.Meta_HookLen_time[index] = TextItemInt3.ToString();

                                double outcue = (Global.Meta_HookLen_ms[index] * (double)fileSampleRate / 1000d);
                                int SSR = Global.special_sample_rate[0];
                                double samplesPerDay = 24d * 60d * 60d * SSR; // Number of samples in a day
                                outcue = outcue / samplesPerDay;

                                vLine_hook_len.X = outcue;
                                vLine_hook_len.IsVisible = true;
                                vLineHookSpan.X2 = outcue;

                                vLineHookSpan.FillColor = ScottPlot.Color.FromARGB(1280134992);

                                if (vLine_hook_start.IsVisible && vLine_hook_len.IsVisible)
                                {
                                    // The span and the hook play buttons are only enabled when the
                                    // hook ends after it starts. A zero or negative length hides
                                    // the span.
                                    if (vLineHookSpan.X1 < vLineHookSpan.X2)
                                    {
                                        vLineHookSpan.IsVisible = true;
                                        buttonPlayHook.Enabled = true;
                                        buttonPlayHookLoop.Enabled = true;
                                    }
                                    else
                                    {
                                        vLineHookSpan.IsVisible = false;
                                    }
                                }
                                else
                                {
                                    vLineHookSpan.IsVisible = false;
                                }

                            }
                            else
                            {
                                // A "-1" length is shown as-is, and no end marker or span is set.
                                itemText_HookLen.Text = TextItem_HookLen;
                            }
                        }

                    }

                }

                // Global.stream is disposed here only when metadata was found.
                if (Global.stream != null)
                {
                    Global.stream.Dispose();
                }
            }
            // With or without cue points the decoder and tag file are released.
            tagFile1.Dispose();
            DisposeWave();
            formsPlot2.Enabled = true;
            return (1);

        }
    }
}

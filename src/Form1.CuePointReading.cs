/*
 * Loads one audio file far enough to learn its decoded sample rate and length, then reads its cue
 * points (Cue, CueOverlap, Intro, Outro, Segue, HookStart, HookLen) and draws them as marker lines
 * and shaded spans on formsPlot2. ReadCuePointsOnly picks a decoder by file extension and places
 * it in Global.pcm and Global.stream, records per-file figures in Global arrays at index 0, and
 * rebuilds the marker plottables. It then takes key/value text from the RadioDJ database, the tag
 * reader or the internal reader, and a value found there overrides the APE tag item of the same
 * name. Each result is stored in a Global.Meta_* array, shown in an itemText_* box and turned into
 * a plot X position. The plot stays disabled from entry until the success path re-enables it.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using NAudio;
using NAudio.Wave; // Add the NAudio namespace
using NAudio.Dsp;  // or the relevant namespace where FFT is defined
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Text.Json;
using System.Drawing.Drawing2D;
using Newtonsoft.Json;
using System.Text;
using TagLib;
using System.Net.Http;
using System.Data.SQLite;
using MySqlConnector;
using ScottPlot;
using ScottPlot.WinForms;
using ScottPlot.Plottables;
using ScottPlot.DataSources;
using ScottPlot.TickGenerators;
using Color = ScottPlot.Color;


namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {


        /// <summary>
        /// Returns 1 when the file was decoded and its markers rebuilt, and 0 when TagLib, the
        /// decoder or the stream checks fail. A just_a_refresh of 0 clears the seven itemText_*
        /// boxes before reading. Any other value leaves their old text in place until a field found
        /// in the metadata overwrites it. An extension with no branch below throws
        /// InvalidOperationException instead of returning.
        /// </summary>
        public int ReadCuePointsOnly(String filename,int just_a_refresh)
        {           
            formsPlot2.Enabled = false;
            // Index into the per-file Global arrays, fixed at 0 here. The position maths below
            // reads special_sample_rate[0], so the value stored with this index is the one it
            // uses.
            int specification = 0;

            Global.ShowDebug(filename);

            TagLib.File file;
            try
            {
                // TagLib.File.Create is called here only to learn whether TagLib can open the
                // file. Its result is dropped, and the file is opened again just below once this
                // has succeeded. A failure returns 0 with the plot still disabled.
                TagLib.File.Create(filename.ToString());
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Error: " + ex.Message);
                formsPlot2.Enabled = false ;
                return 0;
            }

            // Continue with other operations since the file was successfully created.
                  file = TagLib.File.Create(filename.ToString());
            // With create set to false, GetTag gives null when the file carries no APE tag.
            // Whether tag is null later decides, together with foundMetadata, whether any cue
            // field is processed at all.
            TagLib.Ape.Tag tag = (TagLib.Ape.Tag)file.GetTag(TagLib.TagTypes.Ape, false);

            // Releases the previous decoder state before one of the branches below reassigns
            // Global.pcm and Global.stream.
            DisposeWave();
            FileInfo fileInfo = new FileInfo(filename);

            // Lower-casing sends ".MP3" and ".mp3" to the same branch. The extension keeps its
            // leading dot. Any extension not listed, such as ".aiff", reaches the throw after the
            // last branch.
            string extension = fileInfo.Extension.ToLower();

            if (extension == ".mp3")
            {
                try
                {
                    // Every branch builds the same pair: a WaveChannel32 over the decoder in
                    // Global.pcm, wrapped by a BlockAlignReductionStream in Global.stream. All
                    // byte and sample figures below describe that wrapped output, not the file's
                    // own encoding. For MP3 the decoder comes from OpenAudioReader.
                    Global.pcm = new WaveChannel32(
                        OpenAudioReader(filename)
                    );
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    // Each failing branch logs, notifies the user, stores the message in
                    // Global.FileError and returns 0, so a caller can show why loading failed.
                    Global.ShowDebug("Problem with wave file" + ex.Message.ToString());
                    ShowNotification("Problem loading the file: " + ex.Message.ToString(), 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else if (extension == ".wav")
            {
                try
                {
                    WaveStream? rd = null;
                    try
                    {
                        // Try the plain PCM reader first - it's the fast path for classic WAVs
                        rd = new WaveFileReader(filename);
                        // WaveFileReader can open WAV files whose encoding is not PCM, for
                        // instance IEEE float or extensible. Such a reader is disposed, and the
                        // throw sends control to the Media Foundation fallback in the catch below.
                        if (rd.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
                        {
                            rd.Dispose();
                            throw new Exception($"Format is {rd.WaveFormat.Encoding}, not PCM");
                        }
                    }
                    catch (Exception)
                    {
                        // Fall back to Media Foundation for anything WaveFileReader can't handle
                        try
                        {
                            // If Media Foundation also cannot open the file, its exception is
                            // rethrown to the outer handler, which reports it and returns 0.
                            rd = new MediaFoundationReader(filename);
                        }
                        catch (Exception eMf)
                        {
                            // Let the outer handler report the failure
                            throw eMf;
                        }
                    }

                    // rd is whichever reader succeeded, the PCM WaveFileReader or the
                    // MediaFoundationReader.
                    Global.pcm = new WaveChannel32(rd);
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with wave file" + ex.Message.ToString());
                    ShowNotification("Problem loading the file: " + ex.Message.ToString(), 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else if (extension == ".m4a")
            {
                try
                {
                    // M4A goes straight to Media Foundation, so whether it loads depends on the
                    // decoders available in Windows.
                    Global.pcm = new WaveChannel32(
                        new MediaFoundationReader(filename)
                    );
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with M4A file: " + ex.Message);
                    ShowNotification("Problem loading the M4A file: " + ex.Message, 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else if (extension == ".flac")
            {
                try
                {
                    // Prefer the FlacWaveStream decoder; fall back to Media Foundation
                    // only if it cannot open the file.
                    try
                    {
                    // If FlacWaveStream throws, the exception is only logged and Media Foundation
                    // is tried. A second failure reaches the outer catch.
                    Global.pcm = new WaveChannel32(
                            new FlacWaveStream(filename)
                        );
                    }
                    catch (Exception cscoreEx)
                    {
                        Global.ShowDebug("CSCore could not open the FLAC, falling back to Media Foundation: " + cscoreEx.Message);
                    Global.pcm = new WaveChannel32(
                        new MediaFoundationReader(filename)
                    );
                }
                    // The stream is wrapped after either FLAC decoder succeeds, so both paths
                    // produce the same pair.
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with FLAC file: " + ex.Message);
                    ShowNotification("Problem loading the FLAC file: " + ex.Message, 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else if (extension == ".wma")
            {
                try
                {
                    // WMA, AAC, AIF, OGG and MP2 all use Media Foundation. These branches differ
                    // only in their messages, and loading depends on the decoders Windows provides
                    // for each format.
                    Global.pcm = new WaveChannel32(
                        new MediaFoundationReader(filename)
                    );
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with WMA file: " + ex.Message);
                    ShowNotification("Problem loading the WMA file: " + ex.Message, 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else if (extension == ".aac")
            {
                try
                {
                    Global.pcm = new WaveChannel32(
                        new MediaFoundationReader(filename)
                    );
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with AAC file: " + ex.Message);
                    ShowNotification("Problem loading the AAC file: " + ex.Message, 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else if (extension == ".aif")
            {
                try
                {
                    Global.pcm = new WaveChannel32(
                        new MediaFoundationReader(filename)
                    );
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with AIF file: " + ex.Message);
                    ShowNotification("Problem loading the AIF file: " + ex.Message, 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else if (extension == ".ogg")
            {
                try
                {
                    Global.pcm = new WaveChannel32(
                        new MediaFoundationReader(filename)
                    );
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with OGG file: " + ex.Message);
                    ShowNotification("Problem loading the OGG file: " + ex.Message, 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else if (extension == ".mp2")
            {
                try
                {
                    Global.pcm = new WaveChannel32(
                        new MediaFoundationReader(filename)
                    );
                    Global.stream = new BlockAlignReductionStream(Global.pcm);
                }
                catch (Exception ex)
                {
                    Global.ShowDebug("Problem with MP2 file: " + ex.Message);
                    ShowNotification("Problem loading the MP2 file: " + ex.Message, 0);
                    formsPlot2.Enabled = false;
                    Global.FileError = ex.Message.ToString();
                    return 0;
                }
            }
            else
            {
                // The exception is thrown rather than returned as 0, so callers must handle it.
                // formsPlot2 stays disabled, as set on entry.
                throw new InvalidOperationException("Not a correct audio file type.");
            }

            // Defensive guard: if the branch above failed to populate Global.stream,
            // bail out here before the .Length / .WaveFormat access below throws NullReferenceException.
            if (Global.stream == null || Global.pcm == null)
            {
                // Reached if a branch completed without filling both globals. The method returns 0
                // the same way as the other failures.
                Global.ShowDebug("Global.stream/pcm not ready in ReadCuePointsOnly");
                formsPlot2.Enabled = false;
                return 0;
            }

            // Touch the wave format so a half-initialised decoder returns 0 instead of throwing later
            try
            {
                // wfCheck is never used; reading the property is the whole check.
                var wfCheck = Global.stream.WaveFormat;
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Global.stream not usable in ReadCuePointsOnly: " + ex.Message);
                formsPlot2.Enabled = false;
                return 0;
            }

            // Set to true by the first file that passes the decoder checks, and never reset in
            // this method.
            if (newfileloaded_initialised == false)
            {                
                newfileloaded_initialised = true;
            }

            WaveFormat wfs;
            long sl;
            TimeSpan ts ;
            double totalMilliseconds;
            // The four values are read inside one try so that a decoder failing on Length or
            // TotalTime returns 0 rather than throwing out of the method.
            try
            {
                wfs = Global.stream.WaveFormat;
                sl = Global.stream.Length;
                ts = Global.stream.TotalTime;
                totalMilliseconds = ts.TotalMilliseconds;
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Global.stream became unusable in ReadCuePointsOnly: " + ex.Message);
                formsPlot2.Enabled = false;
                return 0;
            }

            // Every marker position below divides by a figure built from this rate, so a
            // non-positive rate ends loading with a notification and FileError set.
            if (wfs.SampleRate <= 0)
            {
                Global.ShowDebug("Sample rate came back as " + wfs.SampleRate + " for " + filename + " - cue point positions cannot be calculated.");
                ShowNotification("Windows could not decode this file properly, so its cue points cannot be positioned. This usually means a missing codec for this format.", 0);
                formsPlot2.Enabled = false;
                Global.FileError = "Sample rate unavailable (codec problem)";
                return 0;
            }

            // Store the actual sample rate this file decodes at - other code reads special_sample_rate[0],
            // so set it per file rather than leaving it as whatever the last file loaded.
            Global.special_sample_rate[specification] = wfs.SampleRate;

            // Give the waveform viewer its own reader for this file
            if (customWaveViewer1.WaveStream == null)
            {
                // Assigned only when the viewer has no stream yet, so a viewer that already holds
                // one keeps it. AudioFileReader opens its own handle on the file, separate from
                // Global.stream.
                customWaveViewer1.WaveStream = new AudioFileReader(filename);
            }



            //These four are correct sample rate and length - so saving them separately


            // Cue points Load from Meta Data
            if (customWaveViewer1.WaveStream == null)
            {
                // Returns 0 if the viewer still has no stream after the assignment above.
                Global.ShowDebug("no wavestream - readcuepoints");
                formsPlot2.Enabled = false;
                return 0;
            }

            // sampleRate is the decoded rate, the same value just stored in
            // special_sample_rate[0].
            int sampleRate = wfs.SampleRate;                
            // This is bytes per sample frame (bytes per sample times channels). For 32-bit stereo, 4
            // * 2 = 8 bytes, so a 3,528,000-byte stream gives 441,000 frames.
            float bytesPerSample = wfs.BitsPerSample / 8 * wfs.Channels;
            // BitsPerSample / 8 is integer division done before the multiply. With 32-bit samples
            // and two channels it gives 4 × 2 = 8.
            Global.bytesPerSample1[specification] = wfs.BitsPerSample / 8 * wfs.Channels;
            // Byte length divided by bytes per frame, truncated to int: the number of whole sample
            // frames.
            Global.samples[specification] = (int)(sl / bytesPerSample);
            // streamsamplelength keeps the length in bytes and streamlength the duration in
            // milliseconds.
            Global.streamsamplelength[specification] = sl;
            Global.streamlength[specification] = totalMilliseconds;

            // Every cue-line is torn down and recreated below, so remove them all up front
            formsPlot2.Plot.Remove(vLine_cue);
            formsPlot2.Plot.Remove(vLine_overlap);
            formsPlot2.Plot.Remove(vLine_intro);
            formsPlot2.Plot.Remove(vLine_hook_start);
            formsPlot2.Plot.Remove(vLine_hook_len);
            formsPlot2.Plot.Remove(vLine_outro);
            formsPlot2.Plot.Remove(vLine_segue);
            formsPlot2.Plot.Remove(vLineCueMinus);
            formsPlot2.Plot.Remove(vLineHookSpan);
            formsPlot2.Plot.Remove(vLine_PlayHead);

            // Add.VerticalLine takes the starting X first and a line width second; LineWidth then
            // sets the width to 3. The starting X values 1 to 7 are placeholders, and a marker
            // keeps its placeholder when no position is computed for it below.
            vLine_cue = this.formsPlot2.Plot.Add.VerticalLine(1, 2);
            vLine_cue.Label.Text = "Cue";
            vLine_cue.Color = Color.FromHex("#FF0000");
            vLine_cue.LineWidth = 3; // note the line thickness
            vLine_cue.Position = 1;
            vLine_cue.IsDraggable = true; // allow user to a position by dragging the line

            vLine_overlap = this.formsPlot2.Plot.Add.VerticalLine(2, 2);
            vLine_overlap.Label.Text = "Overlap";
            vLine_overlap.Color = Color.FromHex("#0081B9");
            vLine_overlap.LineWidth = 3; // note the line thickness
            vLine_overlap.IsDraggable = true; // allow user to a position by dragging the line

            vLine_intro = this.formsPlot2.Plot.Add.VerticalLine(3, 2);
            vLine_intro.Label.Text = "Intro";
            vLine_intro.Color = Color.FromHex("#00B9B4");
            vLine_intro.LineWidth = 3; // note the line thickness
            vLine_intro.IsDraggable = true; // allow user to a position by dragging the line

            vLine_hook_start = this.formsPlot2.Plot.Add.VerticalLine(4, 2);
            vLine_hook_start.Label.Text = "Hook Start";
            vLine_hook_start.Color = Color.FromHex("#6C76F8");
            vLine_hook_start.LineWidth = 3; // note the line thickness
            vLine_hook_start.IsDraggable = true; // allow user to a position by dragging the line

            vLine_hook_len = this.formsPlot2.Plot.Add.VerticalLine(5, 2);
            vLine_hook_len.Label.Text = "Hook Out";
            vLine_hook_len.Color = Color.FromHex("#B900B4");
            vLine_hook_len.LineWidth = 3; // note the line thickness
            vLine_hook_len.IsDraggable = true; // allow user to a position by dragging the line

            vLine_outro = this.formsPlot2.Plot.Add.VerticalLine(6, 2);
            vLine_outro.Label.Text = "Outro";
            vLine_outro.Color = Color.FromHex("#1BB900");
            vLine_outro.LineWidth = 3; // note the line thickness
            vLine_outro.IsDraggable = true; // allow user to a position by dragging the line

            vLine_segue = this.formsPlot2.Plot.Add.VerticalLine(7, 2);
            vLine_segue.Label.Text = "Segue";
            vLine_segue.Color = Color.FromHex("#0055B9");
            vLine_segue.LineWidth = 3; // note the line thickness
            vLine_segue.IsDraggable = true; // allow user to a position by dragging the line


            // The span covers the X range 3.1 to 25 at first. Once a positive cue is found it is
            // reset to shade from 0 up to the cue line, and it can never be dragged.
            vLineCueMinus = this.formsPlot2.Plot.Add.HorizontalSpan(3.1, 25);
            vLineCueMinus.Label.Text = "vLineCueMinus";
            vLineCueMinus.IsDraggable = false;
            vLineCueMinus.LineColor = Color.FromARGB(0x4C4D4F50);

            // The hook span shades the stretch between the hook start and hook end lines. Its
            // placeholder edges 1 and 2 are replaced by the hook positions computed below.
            vLineHookSpan = this.formsPlot2.Plot.Add.HorizontalSpan(3.2, 25);
            vLineHookSpan.LineColor = Color.FromHex("#00FFFF");
            vLineHookSpan.Label.Text = "vLineHookSpan";
            vLineHookSpan.IsDraggable = true; // allow user to a position by dragging the line
            vLineHookSpan.X1 = 1;
            vLineHookSpan.X2 = 2;

            // The play head is rebuilt with the other markers but gets no position from the
            // metadata. Its label text is empty, and the label is rotated -45 degrees and anchored
            // lower-left.
            vLine_PlayHead = this.formsPlot2.Plot.Add.VerticalLine(10, 2);
            vLine_PlayHead.Label.Text = "";
            vLine_PlayHead.Color = Color.FromHex("#FF0000");
            vLine_PlayHead.LineWidth = 3; // note the line thickness
            vLine_PlayHead.IsDraggable = false;
            vLine_PlayHead.LabelRotation = -45;
            vLine_PlayHead.LabelAlignment = Alignment.LowerLeft;

            if (just_a_refresh == 0)
            {

                // Cleared only on a full load. On a refresh, a box whose field is missing keeps
                // its earlier text.
                itemText_Cue.Text = "";
                itemText_CueOverLap.Text = "";
                itemText_Intro.Text = "";
                itemText_HookStart.Text = "";
                itemText_HookLen.Text = "";
                itemText_Outro.Text = "";
                itemText_Segue.Text = "";
            }


            // Initilise the values first
            Global.Meta_Cue_ms[specification] = 0;
            // Reset so that a field missing from the metadata leaves 0 ms and an empty time
            // string, not the previous file's values.
            Global.Meta_Cue_time[specification] = "";
            Global.Meta_CueOverlap_ms[specification] = 0;
            Global.Meta_CueOverlap_time[specification] = "";
            Global.Meta_Intro_ms[specification] = 0;
            Global.Meta_Intro_time[specification] = "";
            Global.Meta_Outro_ms[specification] = 0;
            Global.Meta_Outro_time[specification] = "";
            Global.Meta_Segue_ms[specification] = 0;
            Global.Meta_Segue_time[specification] = "";
            Global.Meta_HookStart_ms[specification] = 0;
            Global.Meta_HookStart_time[specification] = "";
            Global.Meta_HookLen_ms[specification] = 0;
            Global.Meta_HookLen_time[specification] = "";
            // This bit reads the CUEmetadata

            String Cue1 = "";
            // These hold values parsed from metadata text. Empty means not found, and a non-empty
            // value later replaces the APE item of the same name. segue_db only feeds the checkbox
            // at the end.
            String CueOverlap = "";
            String Intro = "";
            String Outro = "";
            String Segue = "";
            String HookStart = "";
            String HookLen = "";
            String segue_db = "";
            String metadataText = "";
            int foundMetadata = 0;


            if (Global.TagMethod == "")
            {
                // An empty method is stored back into the global as "internal", so later calls see
                // the default too.
                Global.TagMethod = "internal";
            }

            // A file in the RadioDJ music folder takes this path whatever TagMethod says.
            if (cueTargets.IsFromRadioDj(filename))
            {
                // The file lives inside the RadioDJ music folder - read its cue
                // points back out of the RadioDJ database rather than the file itself.
                try
                {
                    var djSettings = RadioDjSettings.Load();
                    var djStore = new RadioDjCueStore(djSettings);
                    // The database text is parsed by the same line loop below as the output of the
                    // file readers.
                    metadataText = djStore.ReadAsTagText(cueTargets.Resolve(filename));
                }
                catch (Exception exDj)
                {
                    Global.ShowDebug("RadioDJ cue read failed for " + filename + ": " + exDj.Message);
                    // Fall back to whatever the file itself holds
                    metadataText = Read_TAG_metadata_from_file(filename, "");
                }
            }
            else if (Global.TagMethod == "tag")
            {
                // A TagMethod other than "tag" or "internal" leaves metadataText empty, so only
                // the APE tag can then supply values.
                metadataText = Read_TAG_metadata_from_file(filename, "");
            }
            else if (Global.TagMethod == "internal")
            {
                metadataText = Read_Internal_metadata_from_file(filename, "");
            }
            Global.ShowDebug("Output 2:");
            // The internal reader gives null for a file without an APE tag.
            string[] lines = (metadataText ?? "").Split('\n');
            // The key is the run of word characters directly before an '=' or ':'. The value is
            // the rest of the line after any spaces. "Cue=125500" gives key "Cue" and value
            // "125500", and "Intro: 5000" gives "Intro" and "5000". "Intro : 5000" does not match
            // at all, because a space sits between the key and the separator.
            string pattern = @"(\w+)[=:]\s*(.+)"; // Pattern to capture keys and values

            foreach (string line in lines)
            {
                Match match = Regex.Match(line, pattern);

                if (match.Success)
                {
                    // Any matching line sets foundMetadata, including Title or keys the switch
                    // ignores. So the cue block below can run even when no cue key was present.
                    foundMetadata = 1;
                    Global.ShowDebug("Captured correctly 2:");
                    string key = match.Groups[1].Value.Trim();
                    string tvalue = match.Groups[2].Value.Trim();

                    // Keys are compared case-sensitively, and a key with no case is skipped
                    // without error.
                    switch (key)
                    {
                        case "Title":
                            break;
                        case "Album":
                            break;
                        case "SegueDB":
                            segue_db = tvalue;
                            break;
                        case "Intro":
                            Intro = tvalue;
                            break;
                        case "Outro":
                            Outro = tvalue;
                            break;
                        case "HookStart":
                            HookStart = tvalue;
                            break;
                        case "HookLen":
                            HookLen = tvalue;
                            break;
                        case "Cue":
                            Cue1 = tvalue;
                            break;
                        case "CueOverlap":
                            CueOverlap = tvalue;
                            break;
                        case "Segue":
                            Segue = tvalue;
                            break;
                        case "XLastPlayed":
                            // The XLastPlayed and XRestrictions entries are only written to debug
                            // output. Nothing is stored from them.
                            Global.ShowDebug("XLastPlayed: " + tvalue);
                            break;
                        case "XLastPlayedHex":
                            Global.ShowDebug("XLastPlayedHex: " + tvalue);
                            break;
                        case "XRestrictions":
                            Global.ShowDebug(tvalue.Length);
                            Global.ShowDebug(tvalue);
                            break;
                        case "XRestrictionsHex":
                            Global.ShowDebug("XRestrictionsHex");
                            Global.ShowDebug(fileInfo.FullName.ToString());
                            // The hex text is converted to bytes. Fewer than 28 bytes is only
                            // logged; otherwise InterpretRestrictions maps each day to its hours.
                            byte[] hex_data = HexStringToByteArray(tvalue);
                            Global.ShowDebug(hex_data.Length);

                            Global.ShowDebug(tvalue);
                            if (hex_data.Length < 28)
                            {
                                Global.ShowDebug("The byte array is too short to represent the week's restrictions. 1a");
                            }
                            else
                            {
                                Global.ShowDebug("here we go");
                                try
                                {
                                    // Call the InterpretRestrictions function
                                    Dictionary<string, List<int>> result = InterpretRestrictions(hex_data);

                                    // Print the result
                                    foreach (var entry in result)
                                    {
                                        Global.ShowDebug("Day: " + entry.Key + ": b Active hours -> " + string.Join(", ", entry.Value));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Global.ShowDebug("Error: " + ex.Message);
                                }

                            }


                            break;


                    }
                }
            }


            // Runs when the file has an APE tag or the text gave at least one key. Otherwise every
            // Meta value stays at its reset and every marker at its placeholder.
            if ((tag != null) || (foundMetadata == 1))
            {
                String Cue = "";
                // Cue
                if (tag != null)
                {
                    // GetItem gives null when the tag has no item of that name, leaving Cue empty.
                    TagLib.Ape.Item item = tag.GetItem("Cue");
                    if (item != null)
                    {
                        Cue = item.ToString().ToString();
                    }
                }
                // The parsed text value wins over the APE item whenever it is non-empty. The same
                // rule is repeated for each field below.
                if (Cue1 != "")
                {
                    Cue = Cue1;
                }

                if (Cue != "")
                {
                    Global.ShowDebug("Cue:" + Cue);
                    SetTextitemText_Cue(Cue);
                    itemText_Cue.Text = Cue;
                    // The format uses TimeSpan.Hours, which wraps at 24, so any days part is
                    // dropped. If ParseCueMs yields 125,500, the box shows 00:02:05.500.
                    TimeSpan timeSpan1 = TimeSpan.FromMilliseconds(ParseCueMs(Cue));
                    string formattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                    timeSpan1.Hours, timeSpan1.Minutes, timeSpan1.Seconds, timeSpan1.Milliseconds);
                    itemText_Cue.Text = formattedTime;
                    int Cue_ms = ParseCueMs(Cue);
                    var values1 = ConvertMillisecondsToFormatted(Cue_ms);
                    // Integer division gives whole minutes: 125,500 ms becomes 2. That figure goes
                    // to SetTextitemText_Cue, while itemText_Cue itself keeps the formatted time.
                    var minutes1 = Cue_ms / 60 / 1000;
                    SetTextitemText_Cue(minutes1.ToString());
                    values1 = ConvertMillisecondsToFormatted(Cue_ms);
                    Cue_ms = ParseCueMs(Cue);
                    // BytesPerSample and the two figures logged here are debug output only and
                    // feed nothing else.
                    float BytesPerSample = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
                    Global.ShowDebug(sampleRate / BytesPerSample);
                    Global.ShowDebug(Cue_ms * BytesPerSample);
                    Global.Meta_Cue_ms[specification] = ParseCueMs(Cue);
                    Global.Meta_Cue_time[specification] = values1.ToString();
                    // Only a positive cue moves the line and the shading. Otherwise both keep
                    // their starting positions.
                    if (Global.Meta_Cue_ms[specification] > 0)
                    {
                        // Marker X is measured in days. ms × rate / 1000 gives a sample index, and
                        // dividing by the samples in 24 hours leaves ms / 86,400,000. For 30,000
                        // ms at 44,100 Hz that is 1,323,000 / 3,810,240,000 ≈ 0.000347. Because
                        // plotSampleRate equals sampleRate here, the rate cancels out.
                        double pos1 = Global.Meta_Cue_ms[specification] * sampleRate / 1000;
                        // bytesPerSample1[specification]*samples[specification]
                        int plotSampleRate = Global.special_sample_rate[0];
                        double samplesPerDay = 24d * 60 * 60 * plotSampleRate;
                        pos1 = pos1 / samplesPerDay;
                        vLine_cue.X = pos1;
                        // Make the line visible
                        vLine_cue.IsVisible = true;

                        // The grey span shades everything from the start of the track up to the
                        // cue line and cannot be dragged.
                        vLineCueMinus.X1 = 0;
                        vLineCueMinus.X2 = pos1;
                        vLineCueMinus.IsVisible = true;
                        vLineCueMinus.IsDraggable = false;
                        vLineCueMinus.LineColor = Color.FromARGB(0x4C4D4F50);
                        vLineCueMinus.FillColor = Color.FromARGB(0x4C4D4F50);



                    }
                }
                String CueOverlap1 = "";
                if (tag != null)
                {
                    TagLib.Ape.Item item2 = tag.GetItem("CueOverlap");
                    if (item2 != null)
                    {
                        CueOverlap1 = item2.ToString().ToString();
                    }
                }
                if (CueOverlap != "")
                {
                    CueOverlap1 = CueOverlap;
                }

                if (CueOverlap1 != "")
                {
                    Global.ShowDebug("CueOverlap:" + CueOverlap1);
                    SetTextitemText_CueOverLap(CueOverlap1);
                    itemText_CueOverLap.Text = CueOverlap1;
                    // Same conversion as for Cue. CueOverlap has no "-1" check, so its value is
                    // always positioned.
                    TimeSpan timeSpan22 = TimeSpan.FromMilliseconds(ParseCueMs(CueOverlap1));
                    string formattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                    timeSpan22.Hours, timeSpan22.Minutes, timeSpan22.Seconds, timeSpan22.Milliseconds);
                    itemText_CueOverLap.Text = formattedTime;
                    int CueOverlap_ms = ParseCueMs(CueOverlap1);
                    var values2 = ConvertMillisecondsToFormatted(CueOverlap_ms);
                    var minutes2 = CueOverlap_ms / 60 / 1000;
                    SetTextitemText_CueOverLap(minutes2.ToString());
                    values2 = ConvertMillisecondsToFormatted(CueOverlap_ms);
                    CueOverlap_ms = ParseCueMs(CueOverlap1);
                    float BytesPerSample2 = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
                    Global.ShowDebug(sampleRate / BytesPerSample2);
                    Global.ShowDebug(CueOverlap_ms * BytesPerSample2);
                    Global.Meta_CueOverlap_ms[specification] = ParseCueMs(CueOverlap1);
                    Global.Meta_CueOverlap_time[specification] = values2.ToString();
                    double pos2 = Global.Meta_CueOverlap_ms[specification] * sampleRate / 1000;
                    // bytesPerSample1[specification]*samples[specification]
                    int plotSampleRate = Global.special_sample_rate[0];
                    double samplesPerDay = 24d * 60 * 60 * plotSampleRate;
                    pos2 = pos2 / samplesPerDay;
                    // A non-positive overlap hides the line, but its X is still assigned just
                    // after.
                    if (pos2 <= 0)
                    {
                        vLine_overlap.IsVisible = false;
                    }
                    else
                    {
                        vLine_overlap.IsVisible = true;
                    }
                    vLine_overlap.X = pos2;
                }

                String Intro1 = "";
                if (tag != null)
                {
                    TagLib.Ape.Item item3 = tag.GetItem("Intro");
                    if (item3 != null)
                    {
                        Intro1 = item3.ToString().ToString();
                    }
                }
                if (Intro != "")
                {
                    Intro1 = Intro;
                }

                if (Intro1 != "")
                {
                    Global.ShowDebug("Intro:" + Intro1);
                    SetTextitemText_Intro(Intro1);
                    itemText_Intro.Text = Intro1;
                    // "-1" marks an unused field. The raw "-1" stays in the box, and neither the
                    // Meta values nor the marker are changed.
                    if (itemText_Intro.Text != "-1")
                    {
                        TimeSpan timeSpan3 = TimeSpan.FromMilliseconds(ParseCueMs(Intro1));
                        string formattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                        timeSpan3.Hours, timeSpan3.Minutes, timeSpan3.Seconds, timeSpan3.Milliseconds);
                        itemText_Intro.Text = formattedTime;
                        int Intro_ms = ParseCueMs(Intro1);
                        itemText_Intro.Text = (Intro_ms / 60 / 1000).ToString();
                        var values3 = ConvertMillisecondsToFormatted(Intro_ms);

                        values3 = ConvertMillisecondsToFormatted(Intro_ms);
                        // After the intermediate assignments above, the box ends up showing the
                        // formatted time.
                        itemText_Intro.Text = formattedTime;
                        Intro_ms = ParseCueMs(Intro1);
                        float BytesPerSample3 = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
                        Global.ShowDebug(sampleRate / BytesPerSample3);
                        Global.ShowDebug(Intro_ms * BytesPerSample3);
                        Global.Meta_Intro_ms[specification] = ParseCueMs(Intro1);
                        Global.Meta_Intro_time[specification] = values3.ToString();
                        // Same day-based position as the cue line. The intro line is hidden when
                        // the position is not positive.
                        double pos3 = Global.Meta_Intro_ms[specification] * sampleRate / 1000;
                        // bytesPerSample1[specification]*samples[specification]
                        int plotSampleRate = Global.special_sample_rate[0];
                        double samplesPerDay = 24d * 60 * 60 * plotSampleRate;
                        pos3 = pos3 / samplesPerDay;
                        if (pos3 <= 0)
                        {
                            vLine_intro.IsVisible = false;
                        }
                        else
                        {
                            vLine_intro.IsVisible = true;
                        }
                        vLine_intro.X = pos3;

                    }
                }
                String Outro1 = "";
                if (tag != null)
                {
                    TagLib.Ape.Item item31 = tag.GetItem("Outro");
                    if (item31 != null)
                    {
                        Outro1 = item31.ToString().ToString();
                    }
                }
                if (Outro != "")
                {
                    Outro1 = Outro;
                }

                if (Outro1 != "")
                {
                    Global.ShowDebug("Intro:" + Outro1);
                    SetTextitemText_Outro(Outro1);
                    itemText_Outro.Text = Outro1;
                    // Outro follows the Intro rules: "-1" keeps the raw text and leaves the marker
                    // and Meta values untouched.
                    if (itemText_Outro.Text != "-1")
                    {
                        TimeSpan timeSpan31 = TimeSpan.FromMilliseconds(ParseCueMs(Outro1));
                        string formattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                        timeSpan31.Hours, timeSpan31.Minutes, timeSpan31.Seconds, timeSpan31.Milliseconds);
                        itemText_Outro.Text = formattedTime;
                        int Outro_ms = ParseCueMs(Outro1);
                        itemText_Outro.Text = (Outro_ms / 60 / 1000).ToString();
                        var values31 = ConvertMillisecondsToFormatted(Outro_ms);
                        values31 = ConvertMillisecondsToFormatted(Outro_ms);
                        itemText_Outro.Text = formattedTime;
                        Outro_ms = ParseCueMs(Outro1);
                        Global.Meta_Outro_ms[specification] = ParseCueMs(Outro1);
                        Global.Meta_Outro_time[specification] = values31.ToString();
                        double pos31 = Global.Meta_Outro_ms[specification] * sampleRate / 1000;
                        // bytesPerSample1[specification]*samples[specification]
                        int plotSampleRate = Global.special_sample_rate[0];
                        double samplesPerDay = 24d * 60 * 60 * plotSampleRate;
                        pos31 = pos31 / samplesPerDay;
                        if (pos31 <= 0)
                        {
                            vLine_outro.IsVisible = false;
                        }
                        else
                        {
                            vLine_outro.IsVisible = true;
                        }
                        vLine_outro.X = pos31;

                    }
                }
                String Segue1 = "";
                if (tag != null)
                {
                    TagLib.Ape.Item item4 = tag.GetItem("Segue");
                    if (item4 != null)
                    {
                        Segue1 = item4.ToString().ToString();
                    }
                }
                if (Segue != "")
                {
                    Segue1 = Segue;
                }

                if (Segue1 != "")
                {
                    // Segue has no "-1" check. Whatever ParseCueMs returns is used, and the line
                    // is hidden when the position is not positive.
                    TimeSpan timeSpan4 = TimeSpan.FromMilliseconds(ParseCueMs(Segue1));
                    string formattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                    timeSpan4.Hours, timeSpan4.Minutes, timeSpan4.Seconds, timeSpan4.Milliseconds);
                    itemText_Segue.Text = formattedTime;
                    int Segue_ms = ParseCueMs(Segue1);
                    Global.Meta_Segue_ms[specification] = ParseCueMs(Segue1);
                    // Meta_Segue_time takes ConvertMillisecondsToFormatted's result directly,
                    // where the other fields call ToString on it.
                    Global.Meta_Segue_time[specification] = ConvertMillisecondsToFormatted(Segue_ms);
                    double pos4 = Global.Meta_Segue_ms[specification] * sampleRate / 1000;
                    // bytesPerSample1[specification]*samples[specification]
                    int plotSampleRate = Global.special_sample_rate[0];
                    double samplesPerDay = 24d * 60 * 60 * plotSampleRate;
                    pos4 = pos4 / samplesPerDay;
                    if (pos4 <= 0)
                    {
                        vLine_segue.IsVisible = false;
                    }
                    else
                    {
                        vLine_segue.IsVisible = true;
                    }
                    vLine_segue.X = pos4;

                }
                String HookStart1 = "";
                if (tag != null)
                {
                    TagLib.Ape.Item item5 = tag.GetItem("HookStart");
                    if (item5 != null)
                    {
                        HookStart1 = item5.ToString().ToString();
                    }
                }
                if (HookStart != "")
                {
                    HookStart1 = HookStart;
                }

                if (HookStart1 != "")
                {
                    SetTextitemText_HookStart(HookStart1);
                    itemText_HookStart.Text = HookStart1;
                    // A "-1" hook start keeps its raw text and skips positioning, as for Intro.
                    if (HookStart1 != "-1")
                    {
                        TimeSpan timeSpan41 = TimeSpan.FromMilliseconds(ParseCueMs(HookStart1));
                        string formattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                        timeSpan41.Hours, timeSpan41.Minutes, timeSpan41.Seconds, timeSpan41.Milliseconds);
                        itemText_HookStart.Text = formattedTime;
                        // Read as every other field is, so decimals and other cultures' separators
                        // don't stop the load.
                        float HookStart_ms = ParseCueMs(HookStart1); ;
                        itemText_HookStart.Text = (HookStart_ms / 60 / 1000).ToString();
                        var values4 = ConvertMillisecondsToFormatted(HookStart_ms);
                        values4 = ConvertMillisecondsToFormatted(HookStart_ms);
                        itemText_HookStart.Text = formattedTime;
                        HookStart_ms = ParseCueMs(HookStart1);
                        Global.Meta_HookStart_ms[specification] = ParseCueMs(HookStart1);
                        Global.Meta_HookStart_time[specification] = values4.ToString();
                        double pos41 = Global.Meta_HookStart_ms[specification] * sampleRate / 1000;
                        // bytesPerSample1[specification]*samples[specification]
                        int plotSampleRate = Global.special_sample_rate[0];
                        double samplesPerDay = 24d * 60 * 60 * plotSampleRate;
                        pos41 = pos41 / samplesPerDay;
                        vLine_hook_start.X = pos41;
                        // The hook span's left edge follows the hook start. The right edge is set
                        // in the HookLen section below.
                        vLineHookSpan.X1 = pos41;

                        if (pos41 <= 0)
                        {
                            vLine_hook_start.IsVisible = false;
                        }
                        else
                        {
                            vLine_hook_start.IsVisible = true;
                        }

                        vLine_hook_start.X = pos41;

                    }
                    // Checked after the "-1" path too, so the start line is hidden whenever its X
                    // is not positive.
                    if (vLine_hook_start.X <= 0)
                    {
                        vLine_hook_start.IsVisible = false;  // hide if its unused
                    }

                }

                String HookLen1 = "";
                if (tag != null)
                {
                    TagLib.Ape.Item item6 = tag.GetItem("HookLen");
                    if (item6 != null)
                    {
                        HookLen1 = item6.ToString().ToString();
                    }
                }
                if (HookLen != "")
                {
                    HookLen1 = HookLen;
                }

                // The hook end is computed as start plus length, so HookLen is used only when a
                // hook start string exists. This is why the hook start section must run first.
                if ((HookLen1 != "") && (HookStart1 != ""))
                { // very important that hook start processed first
                    if (HookLen1 != "-1")
                    {
                        int HookStart_ms1 = ParseCueMs(HookStart1);
                        int HookLen_ms = ParseCueMs(HookLen1);
                        // If ParseCueMs yields 60,000 for the start and 15,000 for the length, the
                        // stop is 75,000 and the box shows 00:01:15.000. Meta_HookLen_ms therefore
                        // holds the end time, not the length.
                        int HookStop_ms = HookStart_ms1 + HookLen_ms;

                        Global.ShowDebug("HookLen:" + HookLen1);
                        SetTextitemText_HookLen(HookStop_ms.ToString());
                        itemText_HookLen.Text = HookStop_ms.ToString();
                        TimeSpan timeSpan5 = TimeSpan.FromMilliseconds(ParseCueMs(HookStop_ms.ToString()));
                        string formattedTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}",
                        timeSpan5.Hours, timeSpan5.Minutes, timeSpan5.Seconds, timeSpan5.Milliseconds);
                        itemText_HookLen.Text = formattedTime;
                        float hookEndMs = float.Parse(HookStop_ms.ToString());
                        itemText_HookLen.Text = (hookEndMs / 60 / 1000).ToString();
                        var values5 = ConvertMillisecondsToFormatted(hookEndMs);
                        values5 = ConvertMillisecondsToFormatted(hookEndMs);
                        itemText_HookLen.Text = formattedTime;
                        hookEndMs = ParseCueMs(HookStop_ms.ToString());
                        // The end time is turned into a string and parsed again by ParseCueMs
                        // before it is stored.
                        Global.Meta_HookLen_ms[specification] = ParseCueMs(hookEndMs.ToString());
                        Global.Meta_HookLen_time[specification] = values5.ToString();
                        double pos5 = Global.Meta_HookLen_ms[specification] * sampleRate / 1000;
                        // bytesPerSample1[specification]*samples[specification]
                        int plotSampleRate = Global.special_sample_rate[0];
                        double samplesPerDay = 24d * 60 * 60 * plotSampleRate;
                        pos5 = pos5 / samplesPerDay;
                        // The hook end line is set visible here. The checks after this branch hide
                        // it again if its X is not positive.
                        vLine_hook_len.X = pos5;
                        vLine_hook_len.IsVisible = true;

                        vLineHookSpan.X2 = pos5;
                        vLineHookSpan.FillColor = Color.FromARGB(0x4C4D4F50);
                        // The span is shown only when both hook lines are visible and the start
                        // lies before the end. Only then are the hook play buttons enabled, and
                        // nothing in this method disables them.
                        if (vLine_hook_start.IsVisible == true)
                        {

                            if (vLine_hook_len.IsVisible == true)
                            {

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
                            vLineHookSpan.IsVisible = false;
                        }

                    }
                    else
                    {
                        // A "-1" length keeps its raw text in the box so it still shows the stored
                        // value. The marker and Meta values are not changed.
                        itemText_HookLen.Text = HookLen1;
                        // need this so that these items are still populated with the string
                    }
                    // Runs for both paths and hides either hook line whose X is not positive.
                    if (vLine_hook_len.X <= 0)
                    {
                        vLine_hook_len.IsVisible = false;  // hide if its unused
                    }
                    if (vLine_hook_start.X <= 0)
                    {
                        vLine_hook_start.IsVisible = false;  // hide if its unused
                    }

                }

                // reset the stream
                if (Global.stream != null)
                {
                    // Disposed only inside this block. DisposeWave below runs whether or not any
                    // metadata was found.
                    Global.stream.Dispose();
                }
            }
            // With or without cue points the decoder and tag file are released.
            file.Dispose();
            DisposeWave();
            // The checkbox is checked unless SegueDB is exactly "-1". A missing key leaves
            // segue_db empty and so also checks it.
            checkBoxCrossFadeSegueDB.Checked = segue_db != "-1";
            // The only place the plot is re-enabled. Every failure path returns earlier with it
            // disabled.
            formsPlot2.Enabled = true;
            return 1;
        }

    }
}

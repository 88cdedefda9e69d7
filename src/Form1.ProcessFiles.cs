/*
 * Loads audio files into the main file grid, one row per file, and provides helpers that read raw
 * bytes and text out of audio files. ProcessFiles walks the given paths and skips any path already
 * listed. It opens each supported format once to prove it decodes, then gets cue and segue timing
 * text from a cache, the tag reader or the internal reader, and parses that text as key=value
 * lines. TagLib fills in a missing title, artist or album, and decoding the file gives the length.
 * Per-file results pass through shared Global fields (FileError, badtag, TagMethod,
 * restrictionsBytes, restrictionsHEX, the schedule image), which are reset before each file and
 * read back when the row is written. ReProcessFiles removes rows before calling ProcessFiles,
 * because ProcessFiles skips paths that are still listed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using NAudio.Wave;
using ScottPlot.Plottables;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TagLib;
using System.Text.RegularExpressions; 
using Application = System.Windows.Forms.Application; 
using System.Drawing.Drawing2D;
using System.Text.Json; // For JSON parsing with System.Text.Json
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using System.Net.Mail;
namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {



        /// <summary>
        /// Touches controls directly and pumps messages with Application.DoEvents between steps, so
        /// it runs on the UI thread and the progress bars and status label repaint while files
        /// load.
        /// </summary>
        private void ProcessFiles(string[] Files, bool reloaddata )
        {
            // Global.File_1_Loading stays 1 for the whole load and is set back to 0 only at the
            // bottom of this method.
            Global.File_1_Loading = 1;
            // An abort asked for earlier was meant for the load running then, not for this one.
            LoadDirectoryAbort = false;
            // The elapsed time is only written to the debug output when the method finishes.
            Stopwatch stopwatch = new Stopwatch();

            // Start the stopwatch
            stopwatch.Start();
            

          



            // Per-file values taken from the metadata text. Each is cleared before every file, and
            // again before tag reading, so nothing carries over from the previous file.
            string Cue = "";
            string CueOverlap = "";
            string Intro = "";
            string HookStart = "";
            string HookLen = "";
            string Outro = "";
            string Segue = "";
            string Artisttag = "";
            string AlbumTag = "";
            string trackLength = "";
            string Title = "";
            string SegueDB="";

            // Bar 1 follows files entered into the loop, and bar 2 with Global.wavepeakloaded
            // follows files finished. Both take Files.Length as their maximum, so an empty array
            // runs no iterations and leaves both at 0.
            toolStripProgressBar1.Maximum = Files.Length;

            //for status bar 
            toolStripProgressBar2.Maximum = Global.wavepeakloadedMax = Files.Length;
            toolStripProgressBar2.Value = Global.wavepeakloaded = 0;
            // wavefileadd counts files that have left the per-file loop.
            // toolStripProgressBar1count counts files entered, and DoNotCountExtra keeps a retried
            // file from being counted twice.
            int wavefileadd = 0;
            int toolStripProgressBar1count = 0;
            // Process files
            toolStripProgressBar1.Maximum = Files.Length;

            //for status bar 
            toolStripProgressBar2.Maximum = Global.wavepeakloadedMax = Files.Length;
            toolStripProgressBar2.Value = Global.wavepeakloaded = 0;

            // The inner while can run more than once for the same path. A continue, or the goto to
            // ReLoopThisFileIsEmpty, retries the file with the tag reader, and every other outcome
            // breaks out.
            foreach (string filePath in Files)
            {
            // Target of the goto taken when XRestrictionsHex decodes to zero bytes under the
            // internal reader. It re-enters the while loop for the same path.
            ReLoopThisFileIsEmpty: ;
                while (true)
                {
                    // An abort jumps straight to NoFile, so UpdateProgress1 is not called for this
                    // file. The check after the TagMethod reset then ends the foreach.
                    if (LoadDirectoryAbort == true)
                        goto NoFile;

                    // A retry sets DoNotCountExtra to "1" before looping back, so the same file is
                    // counted only once, and the flag is cleared again for the next pass. Example:
                    // with 3 files and a retry on the second, the label reads 1/3, 2/3, 2/3, 3/3.
                    if (Global.DoNotCountExtra == "0")
                    {
                        toolStripProgressBar1count++;

                    }  // used to avoid double counting when it retries a file.
                    Global.DoNotCountExtra = "0";
                    toolStripStatusLabel4.Text = "Files: " + toolStripProgressBar1count.ToString() + "/" + Files.Length.ToString();
                    ;
                    // Setting Value outside the bar's range throws. The exception is only logged
                    // through TelemetryHelper, and the load goes on.
                    try
                    {
                        toolStripProgressBar1.Value = toolStripProgressBar1count;



                    }
                    catch (Exception ex)
                    {
                        TelemetryHelper.LogException($"Setting toolStripProgressBar1.Value failed: {ex.Message}", ex);
                    }

                    // Runs queued UI messages, so the status label repaints and other event
                    // handlers can run between files.
                    Application.DoEvents();
                    // Proceed Looping through the files, even though we ignore blank or unnneded fields.
                    FileInfo fi = new FileInfo(filePath);

                    // The dates are global and nothing in this method assigns them. Clearing them
                    // here keeps a value left over from an earlier file out of this file's row.
                    Global.startdate = "";
                    Global.enddate = "";
                    Artisttag = "";
                    trackLength = "";
                    Title = "";
                    AlbumTag = "";
                    Cue = "";
                    CueOverlap = "";
                    Intro = "";
                    HookStart = "";
                    HookLen = "";
                    Outro = "";
                    Segue = "";
                    SegueDB = "";





                    // The lowercased extension both picks the decoder below and, with its dot
                    // removed, is looked up in allowedExtensions. For example, ".MP3" becomes
                    // ".mp3" and is looked up as "mp3".
                    var checkextension = fi.Extension.ToLower();






                    // Paths are compared case-insensitively, so "C:\Music\A.mp3" matches a listed
                    // "c:\music\a.MP3" and gets no second row. The break leaves the while loop, so
                    // the file still reaches UpdateProgress1 and the TagMethod reset.
                    if (dataGridView_MAIN_Filelist.Rows
                      .Cast<DataGridViewRow>()
                      .Any(row => row.Cells["_main_Full_Path"].Value != null &&
                        string.Equals(row.Cells["_main_Full_Path"].Value.ToString(), fi.FullName, StringComparison.OrdinalIgnoreCase)))
                    {
                        break;
                    }
                    // Any non-empty FileError later turns the status icon red and fills the error
                    // column. Each failing step overwrites it, so the last failure wins. A file
                    // whose extension is not in allowedExtensions gets no row and falls through to
                    // the break after this block.
                    Global.FileError = "";
                    // Set up the variables for file permitted MP3, WAV, M4A, FLAC, AC, MPFLAC (MP) and others.
                    if (allowedExtensions.Contains((checkextension.ToLower()).Replace(".", "")))
                    {

                        // Every format is opened the same way through Media Foundation (MP3 and WAV
                        // fall back to the managed readers), only to prove it decodes; the readers
                        // are closed straight away below. A failure here only records FileError,
                        // and the file still goes on to tag reading.
                        if (checkextension == ".mp3")
                        {


                            try
                            {
                                Global.pcm = new WaveChannel32(OpenAudioReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with mp3 file" + ex.Message.ToString()); Global.FileError = ex.Message.ToString(); }



                        }
                        else if (checkextension == ".wav")
                        {
                            try
                            {
                                Global.pcm = new WaveChannel32(OpenAudioReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with wave file" + ex.Message.ToString()); Global.FileError = ex.Message.ToString(); }

                        }
                        else if (checkextension == ".m4a")
                        {

                            try
                            {
                                Global.pcm = new WaveChannel32(new MediaFoundationReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with M4A file: " + ex.Message); Global.FileError = ex.Message.ToString(); }

                            //I dont know what format M4A can be, alway previously tried assumed MP3.  So use media foundation format.



                        }
                        else if (checkextension == ".flac")
                        {
                            try
                            {
                                Global.pcm = new WaveChannel32(new MediaFoundationReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with FLAC file: " + ex.Message); Global.FileError = ex.Message.ToString(); }
                            //Media foundationo format works on win 10.
                        }
                        else if (checkextension == ".wma")
                        {
                            //media foundaitno format works
                            try
                            {
                                Global.pcm = new WaveChannel32(new MediaFoundationReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with WMA file: " + ex.Message); Global.FileError = ex.Message.ToString(); }

                        }
                        else if (checkextension == ".aac")
                        {
                            //media foundaitno format works
                            try
                            {
                                Global.pcm = new WaveChannel32(new MediaFoundationReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with AAC file: " + ex.Message); Global.FileError = ex.Message.ToString(); }

                        }
                        else if (checkextension == ".aif")
                        {
                            //media foundaitno format works
                            try
                            {
                                Global.pcm = new WaveChannel32(new MediaFoundationReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with AIF file: " + ex.Message); Global.FileError = ex.Message.ToString(); }

                        }
                        else if (checkextension == ".ogg")
                        {
                            //media foundaitno format works
                            try
                            {
                                Global.pcm = new WaveChannel32(new MediaFoundationReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with OGG file: " + ex.Message); Global.FileError = ex.Message.ToString(); }

                        }
                        else if (checkextension == ".mp2")
                        {
                            //media foundaitno format works
                            try
                            {
                                Global.pcm = new WaveChannel32(new MediaFoundationReader(fi.FullName.ToString()));
                                Global.stream = new BlockAlignReductionStream(Global.pcm);

                            }
                            catch (Exception ex) { Global.ShowDebug("Problem with MP2 file: " + ex.Message); Global.FileError = ex.Message.ToString(); }
                        }

                        // Closes the probe readers so they are released before TagLib and the
                        // length readers open the same file below.
                        if (Global.pcm != null)
                        {
                            Global.pcm.Close();
                        }
                        if (Global.stream != null)
                        {
                            Global.stream.Close();
                        }

                        // Nulling the globals keeps one file's reader from being closed again on
                        // the next file when that file's probe throws before assigning new ones.
                        Global.pcm = null;
                        Global.stream = null;

                        try
                        {
                            
                            Artisttag = "";
                            AlbumTag = "";
                            trackLength = "";
                            Title = "";
                            Cue = "";
                            CueOverlap = "";
                            Intro = "";
                            HookStart = "";
                            HookLen = "";
                            Outro = "";
                            Segue = "";
                            SegueDB = "";
                            // badtag starts at "no" for every file. If it is "yes" when parsing
                            // begins, the key parsing is skipped and the row is marked "Bad Tag
                            // Data".
                            Global.badtag = "no";
                            Global.ShowDebug(fi.FullName);
                            string metadataOut = "";
                            // Cached metadata text for this path is used in place of any reader.
                            // With nothing cached, Global.TagMethod "tag" or "internal" picks the
                            // reader, and any other value leaves metadataOut empty, so only the
                            // TagLib fields and the length get filled.
                            var cachedTagText = RadioDjTagTextFromCache(fi.FullName.ToString());
                            if (cachedTagText != null)
                            {
                                metadataOut = cachedTagText;
                            }
                            else if (Global.TagMethod == "tag")
                            {
                                metadataOut = Read_TAG_metadata_from_file(fi.FullName.ToString(), "");
                            }

                            if (cachedTagText == null && Global.TagMethod == "internal")
                            {
                                metadataOut = Read_Internal_metadata_from_file(fi.FullName.ToString(), "");

                                // A null from the internal reader switches TagMethod to "tag" and
                                // restarts the while loop on the same file without counting it
                                // again. TagMethod is restored from Settings.ini once the file is
                                // done.
                                if (metadataOut == null)
                                {


                                    Global.TagMethod = "tag";
                                    Global.DoNotCountExtra = "1";
                                    continue;

                                }
                                
                            }
                            // Start with a blank schedule image for the restriction data
                            int RestrictionHeightImage = 21;
                            int RestrictionWidthImage = 100;
                            // The image ResetImage returns for width 100 and height 21 is the
                            // default schedule image. In this method it is replaced only when the
                            // file has no XRestrictionsHex key.
                            Global.tempColumnDayPartImage = ResetImage(RestrictionWidthImage, RestrictionHeightImage);

                            // restrictionsBytes stays null unless an XRestrictionsHex line is
                            // parsed, and that null decides below whether the always-available
                            // schedule image is used.
                            Global.restrictionsBytes = null;
                            Global.restrictionsHEX = "";
                            Global.ShowDebug("Output 1:");

                            // Lines are split on '\n' only, so a trailing '\r' ends up in the
                            // value capture, where Trim removes it.
                            string[] lines = metadataOut.Split('\n');
                            // The key is a run of word characters, then '=' or ':', optional
                            // spaces, and the rest of the line. "HookStart: 12.5" gives key
                            // "HookStart" and value "12.5", and "Title=A=B" gives "Title" and
                            // "A=B". The match is not anchored, and a line with nothing after the
                            // separator does not match and is skipped.
                            string pattern = @"(\w+)[=:]\s*(.+)";
                            if (Global.badtag != "yes")
                            {
                                // Cleared so the version is only non-empty when set by the
                                // restriction handling below, such as "Unknown" for a short byte
                                // array.
                                Global.SPLVersionActive = "";
                                foreach (string line in lines)
                                {
                                    Match match = Regex.Match(line, pattern);
                                    if (match.Success)
                                    {
                                        string key = match.Groups[1].Value.Trim();
                                        string value = match.Groups[2].Value.Trim();
                                        // Keys are matched case-sensitively and unrecognised keys
                                        // are ignored. The XLast… and XRestrictions keys are only
                                        // written to the debug output.
                                        switch (key)
                                        {
                                           
                                    case "Title":
                                        Title = value;
                                        break;
                                    case "Artist":
                                        Artisttag = value;
                                        break;
                                    case "Album":
                                        AlbumTag = value;
                                        break;
                                    case "Duration":
                                        trackLength = value;
                                        break;
                                    case "Intro":
                                        Intro = value;
                                        break;
                                    case "HookStart":
                                        HookStart = value;
                                        break;
                                    case "HookLen":
                                        HookLen = value;
                                        break;
                                    case "Outro":
                                        Outro = value;
                                        break;
                                    case "Segue":
                                        Segue = value;
                                        break;
                                    case "SegueDB":
                                        SegueDB = value;
                                        break;
                                    case "Cue":
                                        Cue = value;
                                        break;
                                    case "CueOverlap":
                                        CueOverlap = value;
                                        break;
                                    case "XLastScheduledHex":
                                        Global.ShowDebug($"XLastScheduledHex: {value}");
                                        break;
                                    case "XLastPlayedHex":
                                        Global.ShowDebug($"XLastPlayedHex: {value}");
                                        break;
                                    case "XLastScheduled":
                                        Global.ShowDebug($"XLastScheduled: {value}");
                                        break;
                                    case "XLastPlayed":
                                        Global.ShowDebug($"XLastPlayed: {value}");
                                        break;
                                    case "XRestrictions":
                                        Global.ShowDebug($"{value.Length}");
                                        Global.ShowDebug($"{value}");
                                        break;
                                    case "XRestrictionsHex":
                                        Global.ShowDebug($"XRestrictionsHex");
                                        Global.ShowDebug($"{fi.FullName.ToString()}");
                                           // The hex text is kept as given in restrictionsHEX,
                                           // which goes to the row's
                                           // ColumnOriginalxRestrictionsHex cell, while the
                                           // decoded byte count picks among the cases below.
                                           Global.restrictionsBytes = HexStringToByteArray(value);
                                                Global.restrictionsHEX = value.ToString();

                                            
                                                Global.ShowDebug(Global.restrictionsBytes.Length.ToString());
                                                Global.ShowDebug(value);
                                            
                                                // The byte count gives three outcomes. Zero bytes
                                                // under the internal reader retries the file with
                                                // the tag reader, and under the tag reader it leaves
                                                // only FileError set. One to 27 bytes marks the
                                                // version "Unknown" with an error. Twenty-eight or
                                                // more go to InterpretRestrictions, whose result is
                                                // only written to the debug output.
                                                if (Global.restrictionsBytes.Length < 28)
                                                {
                                                if (Global.restrictionsBytes.Length == 0)
                                                {
                                                    Global.FileError = "This XRestriction data format is:" + Global.restrictionsBytes.Length.ToString();
                                                    Global.SPLVersionActive = ""; Global.badtag = "no";
                                                    
                                                   //try the tag reader instead of the internal one
                                                   if(Global.TagMethod == "internal")
                                                    {
                                                        // The goto leaves the switch, the line loop and the
                                                        // while loop. The resets at the top of the while
                                                        // drop whatever this pass had parsed.
                                                        Global.TagMethod = "tag";
                                                        Global.DoNotCountExtra = "1";
                                                        goto ReLoopThisFileIsEmpty;
                                                    }
                                                   
                                                   
                                                }
                                                else
                                                {
                                                    Global.ShowDebug("The byte array is too short to represent the week's restrictions. 1a");
                                                        Global.SPLVersionActive = "Unknown";
                                                    Global.FileError = "This XRestriction data format is presently not known. Length:" + Global.restrictionsBytes.Length.ToString();
                                                }
                                            }
                                                else
                                                {
                                                    // A failure to interpret the bytes is only logged.
                                                    // FileError is left as it was, so the row stays
                                                    // green unless another step failed.
                                                    try
                                                    {
                                                        var restrictions = InterpretRestrictions(Global.restrictionsBytes);

                                                        foreach (var restriction in restrictions)
                                                        {
                                                            Global.ShowDebug($"Day: {restriction.Key}: a Active hours -> {string.Join(", ", restriction.Value)}");

                                                        }

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Global.ShowDebug($"Error: {ex.Message}");
                                                    }
                                                }



                                                break;
                                        default:
                                            break;

                                        }
                                    }
                                }



                            }
                       
                            {


                                // fill title, artist and album from the file's tags when missing
                                TagLib.File tagFile;
                                // TagLib fills title, artist and album only where the metadata
                                // text left them empty. An exception from TagLib lands in the
                                // outer catch, and the file gets no row.
                                tagFile = TagLib.File.Create(fi.FullName.ToString());
                                if (Title == "")
                                {
                                    Title = tagFile.Tag.Title;
                                    
                                }
                                if (Artisttag == "")
                                {
                                    Artisttag = tagFile.Tag.FirstArtist;
                                    
                                }
                                if (AlbumTag == "")
                                {
                                    AlbumTag = tagFile.Tag.Album;
                                    

                                }
                                tagFile.Dispose();

                                try
                                {
                                    // The length always comes from decoding the file and replaces
                                    // any Duration parsed above. AudioFileReader is tried first,
                                    // then MediaFoundationReader.
                                    using (var reader = new WaveChannel32(new AudioFileReader(filePath)))
                                    {
                                        TimeSpan totalTime = reader.TotalTime;
                                        // Tenths come from integer division of the milliseconds,
                                        // so 3 min 25.678 s gives "00:03:25.6".
                                        trackLength = $"{totalTime.Hours:D2}:{totalTime.Minutes:D2}:{totalTime.Seconds:D2}.{totalTime.Milliseconds / 100}";
                                        reader.Dispose();
                                    }
                                    
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        using (var reader = new WaveChannel32(new MediaFoundationReader(filePath)))
                                        {
                                            TimeSpan totalTime = reader.TotalTime;
                                            trackLength = $"{totalTime.Hours:D2}:{totalTime.Minutes:D2}:{totalTime.Seconds:D2}.{totalTime.Milliseconds / 100}";
                                            reader.Dispose();
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        // When neither reader opens the file, no row is added for
                                        // it. The message goes only to the debug output and to
                                        // FileError.
                                        Global.ShowDebug($"Skipping file (unsupported format): {filePath} - {ex1.Message}");
                                        Global.FileError = "Unsupported format: " + ex1.Message;   
                                        // Leaving the while loop, as every other failed file
                                        // does, still runs UpdateProgress1, the TagMethod reset
                                        // and the abort check.
                                        break;
                                        // Continue processing the next file
                                    }

                                }

                                
                                Global.pcm = null;
                                Global.stream = null;

                                // Only a file with no XRestrictionsHex key gets the
                                // always-available schedule image. When the key was present,
                                // whatever its byte count, the blank image set earlier stays.
                                if (Global.restrictionsBytes != null)
                                {
                                    Global.ShowDebug(Global.restrictionsBytes.Length);
                                }
                                else
                                {


                                    
                                    Global.ShowDebug("No Restrictions Set");
                                    var scheduleData = ProcessTimeRangesv6lower_Always_available();
                                    Bitmap scheduleImage = GenerateScheduleImageFromHex(scheduleData);
                                    Global.tempColumnDayPartImage = scheduleImage;

                                }




                                // Every '.' is removed from both dates before they go into the
                                // date cells.
                                string pickerdatestart = Global.startdate.ToString();
                                string pickerdateend = Global.enddate.ToString();
                                pickerdatestart = pickerdatestart.Replace(".", "");
                                pickerdateend = pickerdateend.Replace(".", "");
                                // Rows.Add returns the new row's index, which every cell
                                // assignment below uses.
                                var fillRowIndex = dataGridView_MAIN_Filelist.Rows.Add();

                                //set default to not matched
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnStatus"].Value = false;

                                // The status cell is used as an image cell. It is green (index 1)
                                // by default, and red (index 2) on any FileError or bad tag, with
                                // the tooltip carrying the error text.
                                DataGridViewImageCell imagecell = (DataGridViewImageCell)dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnStatus"];

                                //set the status image to green
                                imagecell.Value = imageList1.Images[1];
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnStatus"].ToolTipText = "File is healthy";

                                if (Global.FileError.ToString() != "")//
                                {
                                    imagecell.Value = imageList1.Images[2];  //red on error
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnStatus"].ToolTipText = Global.FileError.ToString();

                                }
                                // With bad tag data the timing and restriction columns stay empty
                                // and the version cell points to the track tool. Title, artist,
                                // album, length and path are still filled below.
                                if (Global.badtag != "yes")
                                {

                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnSPLTagVersion"].Value = Global.SPLVersionActive;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnDayPartImage"].Value = Global.tempColumnDayPartImage;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnDateFrom"].Value = pickerdatestart;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnDateTo"].Value = pickerdateend;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Cue"].Value = Cue;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Overlap"].Value = CueOverlap;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Intro"].Value = Intro;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_HookStart"].Value = HookStart;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_HookLength"].Value = HookLen;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Outro"].Value = Outro;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Segue"].Value = Segue;
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_SegueDB"].Value = SegueDB;


                                }
                                else
                                {

                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnSPLTagVersion"].Value = "Bad Tag Data";
                                    dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnSPLTagVersion"].ToolTipText = "Suggestions, go to SPL TrackTool and choose Remove SPL tag.";
                                    imagecell.Value = imageList1.Images[2];  //red on error


                                }


                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Title"].Value = Title; 
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Artist"].Value = Artisttag;
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Album"].Value = AlbumTag;
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Length"].Value = trackLength;

                                
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Filename"].Value = fi.Name.ToString();
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["_main_Full_Path"].Value = fi.FullName.ToString();
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnErrorComment"].Value = Global.FileError.ToString();

                                // Each row gets its ID from NextFileId at the moment it is added.
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnFileID"].Value = NextFileId();

                                // Stores the hex text exactly as read, which is empty when the
                                // file had no XRestrictionsHex key.
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnOriginalxRestrictionsHex"].Value = Global.restrictionsHEX.ToString();

                                // Records the reader actually used for this file, "tag" after a
                                // fallback, since the reset to the configured method happens only
                                // after the row is written.
                                dataGridView_MAIN_Filelist.Rows[fillRowIndex].Cells["ColumnTagSystem"].Value = Global.TagMethod;

                                SetSourceColumn(dataGridView_MAIN_Filelist.Rows[fillRowIndex]);


                                // Unlocks the select cell of the grid's last row. The read-only
                                // state of every column is set again once all files are in.
                                int rowCount = dataGridView_MAIN_Filelist.Rows.Count - 1;
                                if (rowCount >= 0)
                                {

                                    dataGridView_MAIN_Filelist.Rows[rowCount].Cells["ColumnSelect"].ReadOnly = false;
                                }
                                TextBoxFilterRun();



                            }



                        }

                        catch (Exception exx)
                        {

                            // Any exception from tag reading onward is logged with the file path.
                            // No row is added unless the failure came after Rows.Add, and the loop
                            // moves on to the next file.
                            Global.ShowDebug(exx.StackTrace.ToString());
                            Global.ShowDebug(exx.Message.ToString());
                            Global.ShowDebug("There was a problem with file:" + fi.FullName.ToString());

                            // Forces a collection and waits for finalizers, so objects dropped by
                            // the failure are finalized before the next file is read.
                            GC.Collect(); // Ensure garbage collection
                            GC.WaitForPendingFinalizers(); // Allow finalizers to complete

                        }


                    }
                    // Every pass not restarted by continue or goto ends here, including files with
                    // an extension that is not allowed.
                    break;

                }

                // Reached by every break from the while loop. The abort path jumps past it to
                // NoFile.
                UpdateProgress1();
                NoFile: ;
                // Reset to the method Settings.ini names after every file, so a fallback to the
                // tag reader lasts only for the file that needed it.
                Global.TagMethod = new IniFile("Settings.ini").Read("TagMethod", "Main");
                // Checked again after the reset so the foreach stops before the next file.
                // wavefileadd and bar 2 are not advanced for the aborted file.
                if (LoadDirectoryAbort == true)
                    break;
                // Bar 2 and Global.wavepeakloaded advance by one for each finished file, whether
                // or not it got a row.
                wavefileadd++;
                toolStripProgressBar2.Value = Global.wavepeakloaded = wavefileadd;

                Application.DoEvents();
            }
          
        
            // Runs once more after the loop, including when the load was aborted.
            TextBoxFilterRun();



            // After loading, every column is read-only except ColumnSelect, so only that column
            // can be edited.
            foreach (DataGridViewColumn col in dataGridView_MAIN_Filelist.Columns)
            {
                if (col.Name == "ColumnSelect")
                {
                    col.ReadOnly = false;
                }
                else
                {
                    col.ReadOnly = true;
                }
            }

            // The loading flag returns to 0 only when the method reaches its end.
            Global.File_1_Loading = 0;

            // Stop the stopwatch
            stopwatch.Stop();

            // Display the elapsed time
            Global.ShowDebug($"Time elapsed: {stopwatch.Elapsed}");
        }


        /// <summary>
        /// Returns up to byteCount bytes that follow the first occurrence of searchHex in the file,
        /// or null when it never occurs. The whole file is read into memory and compared at every
        /// offset. Example: in a 10-byte file with a 2-byte pattern at offset 6, the start is 8 and
        /// min(5, 10 − 8) gives 2 bytes for byteCount 5. An empty searchHex matches at offset 0.
        /// </summary>
        private static byte[] FindNextBytesAfterHex_FoundXRestrictions(string filePath, string searchHex, int byteCount)
        {
            // Check if the file exists
            if (!System.IO.File.Exists(filePath))
            {
                // A missing or zero-length file throws rather than returning null, so null only
                // means the pattern was not found.
                throw new FileNotFoundException("The specified file does not exist.");
            }

            // Convert the search hex string to a byte array
            byte[] searchBytes = HexStringToByteArray_FoundXRestrictions(searchHex);

            // Read the entire file as a byte array
            FileInfo fileInfo = new FileInfo(filePath);
            long fileLength = fileInfo.Length;

            if (fileLength == 0)
            {
                throw new InvalidOperationException("The file is empty and cannot be processed.");
            }

            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                byte[] fileBytes = new byte[fileLength];
                fs.Read(fileBytes, 0, fileBytes.Length);

                // Search for the pattern in the file
                for (int i = 0; i <= fileBytes.Length - searchBytes.Length; i++)
                {
                    // Check if the pattern matches
                    if (fileBytes.Skip(i).Take(searchBytes.Length).SequenceEqual(searchBytes))
                    {
                        int startPosition = i + searchBytes.Length;
                        int returnLength = Math.Min(byteCount, fileBytes.Length - startPosition);
                        return fileBytes.Skip(startPosition).Take(returnLength).ToArray();
                    }
                }
            }

            // Return null if no match is found
            return null;
        }


        /// <summary>
        /// Converts two hex digits per byte, so "0A1F" gives {0x0A, 0x1F}. An odd length throws
        /// ArgumentException, and a pair that is not hex throws FormatException from
        /// Convert.ToByte.
        /// </summary>
        private static byte[] HexStringToByteArray_FoundXRestrictions(string hex)
        {
            if (hex.Length % 2 != 0)
            {
                throw new ArgumentException("Hex string must have an even length.");
            }
            return Enumerable.Range(0, hex.Length / 2)
                             .Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16))
                             .ToArray();
        }




        /// <summary>
        /// Handles the grid's DataError event by logging the column header, column index and row.
        /// It then clears ThrowException so the grid shows no exception dialog.
        /// </summary>
        private void dataGridView_MAIN_Filelist_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Global.ShowDebug($"DataGridView error at column '{dataGridView_MAIN_Filelist.Columns[e.ColumnIndex].HeaderText}' (Index {e.ColumnIndex}), row {e.RowIndex}.");
            Global.ShowDebug("Exception message: " + e.Exception.Message);

            // Prevent default exception popup
            e.ThrowException = false;
        }


        /// <summary>
        /// Scans the file for the byte pattern given as hex in match and returns four strings: "1"
        /// or "0" for found, the pattern's start and end offsets, and the 369 UTF-8 characters
        /// after it. When nothing is found the array stays {"0","","",""}. FileShare.ReadWrite lets
        /// the scan run while another process has the file open for writing.
        /// </summary>
        public static string[] readRIFFWAVE_XML_Tag(string filePath, string match)
        {

            // match is hex text, converted two digits per byte by StringToByteArray.
            byte[] matching = StringToByteArray(match);
            string[] xpacketGPS = new string[4] { "0", "", "", "" };
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    int matchedCount = 0;
                    int b;
                    while ((b = stream.ReadByte()) != -1)
                    {
                        if (matching[matchedCount] == b)
                        {
                            matchedCount++;
                        }
                        else
                        {
                            // A mismatch restarts the search one byte after the start of the
                            // partial match, so a match that begins inside it is still found.
                            stream.Position -= matchedCount;
                            matchedCount = 0;
                        }

                        if (matchedCount == matching.Length)
                        {
                            if (Global.ShowDebugMessages == 1)
                                Global.ShowDebug("xpacket It found between " + (stream.Position - matching.Length).ToString() + " and " + (stream.Position).ToString());


                            // Offsets are taken before GetString moves the stream. For a 4-byte
                            // pattern ending at position 120, start is "116" and end is "120".
                            xpacketGPS[0] = "1"; //found xpacket enable

                        xpacketGPS[1] = (stream.Position - matching.Length).ToString(); //found xpacket start
                        xpacketGPS[2] = (stream.Position).ToString(); //found xpacket finish
                        // A null from GetString, which happens when fewer than 369 characters
                        // follow, is stored as "".
                        xpacketGPS[3] = GetString(stream, stream.Position, 369, System.Text.Encoding.UTF8) ?? "";
                        return xpacketGPS;


                    }
                }
                }
            return xpacketGPS;
        }

        /// <summary>
        /// Reads byte by byte from position until the decoded text would exceed stringLength
        /// characters, then returns the bytes before that last one. Example in ASCII: with
        /// stringLength 3 and bytes "abcde", the count reaches 4 after four bytes, so "abc" is
        /// returned. If the stream ends at exactly stringLength characters, all of them are
        /// returned. Any shortfall or error gives null.
        /// </summary>
        private static string GetString(Stream stream, long position, int stringLength, Encoding encoding)
        {
            try
            {
                int count;
                int writePosition = 0;
                // The buffer holds every byte from position to the end of the stream, which caps
                // how far the read can go.
                var buffer = new byte[stream.Length - position];
                stream.Seek(position, SeekOrigin.Begin);
                while ((count = stream.ReadByte()) != -1)
                {
                    buffer[writePosition++] = (byte)count;
                    ///when parameters filled, compare the the two string to see if exceed or equal to 369 bytes. (note might be prettier sorting tag).
                    if (encoding.GetCharCount(buffer, 0, writePosition) == stringLength + 1)
                        return encoding.GetString(buffer, 0, writePosition - 1);
                }

                // incase there's zero at end of file
                if (encoding.GetCharCount(buffer, 0, writePosition) == stringLength)
                    return encoding.GetString(buffer, 0, writePosition);
                // Thrown only to reach the catch below, which logs and returns null.
                throw new Exception(string.Format("Stream doesn't contains {0} characters", stringLength));
            }
            catch
            {
                if (Global.ShowDebugMessages == 1)
                    Global.ShowDebug("Stream doesn't contains {0} characters " + stringLength.ToString());


                return null;
            }
        }

        /// <summary>
        /// Converts pairs the same way as the helper above but without a length check. "0A1F" gives
        /// {0x0A, 0x1F}, and an odd-length string throws when Substring reaches its last single
        /// digit.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }







        /// <summary>
        /// Steps toolStripProgressBar1 by one, never past Maximum, and sets the label to the grid's
        /// row count over the file total. ProcessFiles sets the bar to its own counter before each
        /// file and calls this afterwards.
        /// </summary>
        private void UpdateProgress1()
        {
            int lastpercent = toolStripProgressBar1.Value;
            if (toolStripProgressBar1.Value < toolStripProgressBar1.Maximum)
            {
                toolStripProgressBar1.Value = toolStripProgressBar1.Value + 1;
                // Example: with 200 files, stepping from 10 to 11 gives percent 5. That differs
                // from the pre-step value 10, so the label is rewritten and messages are pumped.
                int percent = (int)(((double)toolStripProgressBar1.Value / (double)toolStripProgressBar1.Maximum) * 100);
                if (percent != lastpercent)
                {
                    lastpercent = percent;
                    toolStripStatusLabel4.Text = "Files: " + dataGridView_MAIN_Filelist.RowCount.ToString() + "/" + toolStripProgressBar1.Maximum.ToString();
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Redraws the status strip, so the wave-peak progress shows while the peaks load.
        /// </summary>
        private void UpdateProgress2()
        {
            statusStrip1.Refresh();
        }

        /// <summary>
        /// Reads the given files again: their rows are taken out of the list, and ProcessFiles
        /// adds them back with their tags, length and restrictions.
        /// </summary>
        private void ReProcessFiles(string[] files)
        {
            // The rows are copied with ToList first, so removing them does not alter the
            // collection being walked, and the new-row placeholder is skipped. Paths are compared
            // after Path.GetFullPath and case-insensitively, so "C:\a\..\b.mp3" matches
            // "c:\B.MP3".
            foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows.Cast<DataGridViewRow>().ToList())
            {
                string listed = row.Cells["_main_Full_Path"].Value?.ToString();
                if (!row.IsNewRow && listed != null && files.Any(f => string.Equals(Path.GetFullPath(f), Path.GetFullPath(listed), StringComparison.OrdinalIgnoreCase)))
                {
                    dataGridView_MAIN_Filelist.Rows.Remove(row);
                }
            }

            // The removal must come first, because ProcessFiles skips any path still in the grid.
            ProcessFiles(files, true);
        }

        /// <summary>
        /// Paths are gathered into an array before ReProcessFiles removes any rows, and rows with
        /// an empty path cell are left out.
        /// </summary>
        private void buttonReloadData_Click(object sender, EventArgs e)
        {
            // Every listed file is read again into its row.
            ReProcessFiles(dataGridView_MAIN_Filelist.Rows.Cast<DataGridViewRow>()
                .Select(row => row.Cells["_main_Full_Path"].Value?.ToString()).Where(path => path != null).ToArray());
        }



        /// <summary>
        /// Hides the nine cue, overlap, intro, hook, outro, segue, cue-minus and hook-span lines.
        /// Each is checked for null first, so the method can be called before any line exists.
        /// </summary>
        public void HideCuePoints()
        {

            if (vLine_cue != null)
                vLine_cue.IsVisible = false;
            if (vLine_overlap != null)
                vLine_overlap.IsVisible = false;
            if (vLine_intro != null)
                vLine_intro.IsVisible = false;
            if (vLine_hook_start != null)
                vLine_hook_start.IsVisible = false;
            if (vLine_hook_len != null)
                vLine_hook_len.IsVisible = false;
            if (vLine_outro != null)
                vLine_outro.IsVisible = false;
            if (vLine_segue != null)
                vLine_segue.IsVisible = false;
            if (vLineCueMinus != null)
                vLineCueMinus.IsVisible = false;
            if (vLineHookSpan != null)
                vLineHookSpan.IsVisible = false;
            Global.ShowDebug("Hide Cue POints");


        }
        /// <summary>
        /// Textbox for selected information in the list.
        /// </summary>

        private void SetTextitemText_Cue(string text)
        {
            // When called off the UI thread, the method re-invokes itself on the UI thread through
            // a SetTextCallback and Control.Invoke, which waits until that call returns.
            if (this.itemText_Cue.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetTextitemText_Cue);
                this.Invoke(d, new object[] { text });
            }
        }
        /// <summary>
        /// Uses the same thread check and Invoke pattern as SetTextitemText_Cue, for
        /// itemText_CueOverLap.
        /// </summary>
        private void SetTextitemText_CueOverLap(string text)
        {
            if (this.itemText_CueOverLap.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetTextitemText_CueOverLap);
                this.Invoke(d, new object[] { text });
            }
        }
        /// <summary>
        /// Uses the same thread check and Invoke pattern as SetTextitemText_Cue, for
        /// itemText_Intro.
        /// </summary>
        private void SetTextitemText_Intro(string text)
        {
            if (this.itemText_Intro.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetTextitemText_Intro);
                this.Invoke(d, new object[] { text });
            }
        }
    }


}

/*
 * Turns drags of the marker lines on formsPlot2 into cue, overlap, intro, hook, outro and segue
 * times, and also holds the form's loading-progress, plot layering, settings, licence and
 * folder-loading helpers. During a drag, the dragged plottable's Text picks which line moves. Each
 * marker's last-seen X is cached in a Global "_timeplot" array, so only a line whose X changed
 * gets a new millisecond value, a new time text and a pending Save button. The folder-loading path
 * runs LoadDirectoryButton → LoadDirectory → LoadFileList → ProcessFiles, and reads and writes
 * Settings.ini along the way.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.InteropServices;
using Spectrogram;
using MySqlConnector;
using NAudio.Dsp;
using NAudio.Wave;
using ScottPlot;
using ScottPlot.Plottables;

using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NAudio.MediaFoundation;
using Color = System.Drawing.Color;
using Label = System.Windows.Forms.Label;

namespace VisualSegueEditorv2;

public partial class Form1 : Form
{









   


    private void formsPlot2_MouseDragPlottable(object s, MouseEventArgs e)
    {
        // Writes the dragged plottable's Text to the console; the comparisons below use the same
        // value.
        Console.WriteLine(PlottableBeingDragged.Text.ToString());

        // Set to 1 for the length of this handler and cleared again at its last line.
        Global.mousemovingplots = 1;
        // Stream-indexed Global arrays are written at index 0 only, through this variable or a
        // literal 0.
        int streamNumber = 0;
        // The cue-minus span always starts at X = 0; only its right end X2 follows the cue.
        vLineCueMinus.X1 = 0.0;
      
        // Every marker's time is computed with the first stream's sample rate.
        int sampleRate = Global.special_sample_rate[0];
        double samplesPerDay = 86400d * sampleRate;

        // Turns the mouse pixel into plot coordinates, so newPosition is in the plot's X units
        // rather than pixels.
        Pixel mousePixel = new(e.Location.X, e.Location.Y);
        Coordinates mouseLocation = formsPlot2.Plot.GetCoordinates(mousePixel);
        double newPosition = mouseLocation.X;

        // Only the marker whose Text matches is moved, and its name label turns light pink to show
        // an unsaved edit.
        if (PlottableBeingDragged.Text.ToString() == "Cue")
        {
            vLine_cue.X = newPosition;
            label_Name_Cue.BackColor = Color.LightPink;
        }
   
        if (PlottableBeingDragged.Text.ToString() == "Overlap")
        {
            vLine_overlap.X = newPosition;
            label_Name_CueOverLap.BackColor = Color.LightPink;    
        }
            
        if (PlottableBeingDragged.Text.ToString() == "Intro")
        {
            vLine_intro.X = newPosition;
            label_Name_Intro.BackColor = Color.LightPink;
        }
  
        if (PlottableBeingDragged.Text.ToString() == "Hook Start")
        {
            vLine_hook_start.X = newPosition;
            label_Name_HookStart.BackColor = Color.LightPink;
        }

        if (PlottableBeingDragged.Text.ToString() == "Hook Out")
        {
            vLine_hook_len.X = newPosition;
            label_Name_HookLen.BackColor = Color.LightPink;
        }

        if (PlottableBeingDragged.Text.ToString() == "Outro")
        {
            vLine_outro.X = newPosition;
            label_Name_Outro.BackColor = Color.LightPink;
        }

        if (PlottableBeingDragged.Text.ToString() == "Segue")
        {
            vLine_segue.X = newPosition;
            label_Name_Segue.BackColor = Color.LightPink;
        }



        // The two span plottables are matched by these names, and a drag moves only their right
        // edge X2.
        if (PlottableBeingDragged.Text.ToString() == "vLineCueMinus")
        {       
            vLineCueMinus.X2 = newPosition;
        }

        if (PlottableBeingDragged.Text.ToString() == "vLineHookSpan")
        {
            vLineHookSpan.X2 = newPosition;
        }



        // The cached decimal is the cue's last-seen position; when X is unchanged, this block is
        // skipped and nothing is marked for saving.
        if (Global.plot_Meta_Cue_sample_timeplot[0] != (decimal)vLine_cue.X)
        {
            Global.plot_Meta_Cue_sample_timeplot[0] = (decimal)vLine_cue.X;
            // The plot's X axis is measured in days, so samplesPerDay and the sample-rate division
            // cancel and this is X × 86,400,000. For example, X = 0.0006944 gives about 60,000 ms
            // (one minute). A zero sample rate makes the result NaN or infinite, and the check
            // below skips it.
            double millisecondsPosition = (vLine_cue.X * samplesPerDay / Global.special_sample_rate[0]) * 1000;

            // Unlike the other markers, the cue also needs a positive time, so a cue at or left of
            // zero leaves the text box and Meta_Cue_ms unchanged.
            if (!double.IsInfinity(millisecondsPosition) && millisecondsPosition > 0)
            {
                itemText_Cue.Text = Form1.ConvertMillisecondsToFormatted(millisecondsPosition);
                Global.Meta_Cue_ms[0] = (int)millisecondsPosition;
            }

            // Keeps the raw plot X next to the millisecond value so the line can be placed at the
            // same spot again.
            Global.plot_Meta_Cue_sample[0] = vLine_cue.X;
               
            // Any marker move turns Save pink and enables it; the save itself lives elsewhere.
            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            // Stretches the cue-minus span from 0 to the new cue, e.g. a cue at X = 0.0006944
            // shades the first minute.
            vLineCueMinus.X1 = 0.0;
            vLineCueMinus.X2 = vLine_cue.X;
        }
        
        // An empty or all-zero cue time hides the cue-minus span and collapses it to zero width.
        if (itemText_Cue.Text == "" || itemText_Cue.Text == "00:00:00.000")
        {
            vLineCueMinus.IsVisible = false;
            vLineCueMinus.X2 = 0;
        }
           

        // Same cached-position test as the cue, applied to the overlap marker.
        if (Global.plot_Meta_CueOverlap_sample_timeplot[0] != (decimal)vLine_overlap.X)
        {
                
            Console.WriteLine(" vLine_overlap" + vLine_overlap.X.ToString());
            Console.WriteLine(" plot_Meta_CueOverlap_sample_timeplot[0]" + Global.plot_Meta_CueOverlap_sample_timeplot[0].ToString());

            Global.plot_Meta_CueOverlap_sample_timeplot[0] = (decimal)vLine_overlap.X;


            Console.WriteLine(" vLine_overlap");
            // Same day-to-millisecond conversion as the cue, without the positive-time check.
            double millisecondsPosition = (vLine_overlap.X * samplesPerDay / (double)Global.special_sample_rate[0]) * 1000;
                    
            if (!double.IsInfinity(millisecondsPosition))
            {
                    Global.Meta_CueOverlap_ms[streamNumber] = (int)millisecondsPosition;
                    itemText_CueOverLap.Text = Form1.ConvertMillisecondsToFormatted(millisecondsPosition);
            }


            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
            itemText_CueOverLap.Text = ConvertMillisecondsToFormatted(millisecondsPosition);
            Global.ShowDebug("here");
        }

        // Intro marker: stores its new millisecond value and its raw X, then marks Save as
        // pending.
        if (Global.plot_Meta_Intro_sample_timeplot[0] != (decimal)vLine_intro.X)
        {
            Global.plot_Meta_Intro_sample_timeplot[0] = (decimal)vLine_intro.X;
            double millisecondsPosition = (vLine_intro.X * samplesPerDay / Global.special_sample_rate[0]) * 1000;

            if (!double.IsInfinity(millisecondsPosition))
            {
                Global.Meta_Intro_ms[streamNumber] = (int)millisecondsPosition;
                itemText_Intro.Text = Form1.ConvertMillisecondsToFormatted(millisecondsPosition);
            }

            Global.plot_Meta_Intro_sample[0] = vLine_intro.X;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
                
        }

        // Hook start: its time is written only while the HookStart text box already holds a value.
        if (Global.plot_Meta_HookStart_sample_timeplot[0] != (decimal)vLine_hook_start.X)
        {

            Global.plot_Meta_HookStart_sample_timeplot[0] = (decimal)vLine_hook_start.X;
            double millisecondsPosition = (vLine_hook_start.X * samplesPerDay / Global.special_sample_rate[0]) * 1000;

            if (!double.IsInfinity(millisecondsPosition))
            {
                // An empty HookStart text means no hook start is set, so the line moves but no
                // time is stored and the hook span is hidden.
                if (itemText_HookStart.Text != "")
                {
                    Global.ShowDebug("test3");
                    Global.Meta_HookStart_ms[streamNumber] = (int)millisecondsPosition;
                    itemText_HookStart.Text = Form1.ConvertMillisecondsToFormatted(millisecondsPosition);
                }
                else
                {
                    Global.ShowDebug("test4");
                    vLineHookSpan.IsVisible = false; 
                }
            }

            Global.plot_Meta_HookStart_sample[0] = vLine_hook_start.X;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            // X1 follows the hook start. The span is shown only when the hook end is past zero and
            // to the right, e.g. start 0.001 and end 0.002 show a span from 0.001 to 0.002.
            vLineHookSpan.X1 = vLine_hook_start.X;
               
            if (vLine_hook_len.X > 0 && vLine_hook_start.X < vLine_hook_len.X)
            {
                vLineHookSpan.IsVisible = true;
                vLineHookSpan.X1 = vLine_hook_start.X;
                vLineHookSpan.X2 = vLine_hook_len.X;
            }
         
        }

        // Hook end: same rule as the hook start. A time is stored only when its text box is
        // non-empty, and the span's right edge follows this line.
        if (Global.plot_Meta_HookLen_sample_timeplot[0] != (decimal)vLine_hook_len.X)
        {

            Global.plot_Meta_HookLen_sample_timeplot[0] = (decimal)vLine_hook_len.X;

            Global.ShowDebug(" vLine_hook_len");
            double millisecondsPosition = (vLine_hook_len.X * samplesPerDay / Global.special_sample_rate[0]) * 1000;

            if (!double.IsInfinity(millisecondsPosition) && itemText_HookLen.Text != "")
            {
                Global.Meta_HookLen_ms[streamNumber] = (int)millisecondsPosition;
                itemText_HookLen.Text = Form1.ConvertMillisecondsToFormatted(millisecondsPosition);
            }   

            Global.plot_Meta_HookLen_sample[0] = vLine_hook_len.X;


            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
            vLineHookSpan.X2 = vLine_hook_len.X;
             
        }




        // Outro marker: stores its new millisecond value and its raw X, then marks Save as
        // pending.
        if (Global.plot_Meta_Outro_sample_timeplot[0] != (decimal)vLine_outro.X)
        {

            Global.plot_Meta_Outro_sample_timeplot[0] = (decimal)vLine_outro.X;
            double millisecondsPosition = (vLine_outro.X * samplesPerDay / Global.special_sample_rate[0]) * 1000;

            if (!double.IsInfinity(millisecondsPosition))
            {
                Global.Meta_Outro_ms[streamNumber] = (int)millisecondsPosition;
                itemText_Outro.Text = Form1.ConvertMillisecondsToFormatted(millisecondsPosition);
            }

            Global.plot_Meta_Outro_sample[0] = vLine_outro.X;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
        
        }
   
        

        // Segue marker: stores its new millisecond value and its raw X, then marks Save as
        // pending.
        if (Global.plot_Meta_Segue_sample_timeplot[0] != (decimal)vLine_segue.X)
        {

            Global.plot_Meta_Segue_sample_timeplot[0] = (decimal)vLine_segue.X;
            double millisecondsPosition = (vLine_segue.X * samplesPerDay / Global.special_sample_rate[0]) * 1000;

            if (!double.IsInfinity(millisecondsPosition))
            {
                Global.Meta_Segue_ms[streamNumber] = (int)millisecondsPosition;
                itemText_Segue.Text = Form1.ConvertMillisecondsToFormatted(millisecondsPosition);
            }


            Global.plot_Meta_Segue_sample[0] = vLine_segue.X;

            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;
        
        }
        
        // A hook marker with no time text is hidden along with the span, so a blanked hook point
        // disappears on the next drag.
        if (itemText_HookStart.Text == "")
        {
            Global.ShowDebug("test 1");
            vLine_hook_start.IsVisible = false;
            vLineHookSpan.IsVisible = false;
            vLine_hook_start.IsVisible = false;
        }

        if (itemText_HookLen.Text == "")
        {
            Global.ShowDebug("test 1a");
            vLine_hook_len.IsVisible = false;
            vLineHookSpan.IsVisible = false;
        }

        // Final span rule: the span stays visible only when both hook lines are visible, X1 < X2
        // and the start is not to the right of the end; every other case hides it.
        if(vLine_hook_start.IsVisible == true && vLine_hook_len.IsVisible == true)
        {
            if(vLineHookSpan.X1 < vLineHookSpan.X2)
            {
                Global.ShowDebug("test 2");
                if (vLine_hook_start.X > vLine_hook_len.X)
                {
                    vLineHookSpan.IsVisible = false;
                }
                else
                {
                    if (vLineHookSpan.IsVisible == true){
                    }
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
            

        // Records the cue line's position and label in form state after every drag, whichever
        // marker was moved.
        plotposition = vLine_cue.X;

        lasteditedplot = vLine_cue.Label.ToString();

            
        // Zero times are shown as blank. A blank HookStart or HookLen text makes the checks above
        // hide that line on the next drag.
        if (itemText_Cue.Text == "00:00:00.000")
        {
            itemText_Cue.Text = "";
        }
        if (itemText_CueOverLap.Text == "00:00:00.000")
        {
            itemText_CueOverLap.Text = "";
        }
        if (itemText_Intro.Text == "00:00:00.000")
        {
            itemText_Intro.Text = "";
        }
        if (itemText_HookStart.Text == "00:00:00.000")
        {
            itemText_HookStart.Text = "";
        }
        if (itemText_HookLen.Text == "00:00:00.000")
        {
            itemText_HookLen.Text = "";
        }
        if (itemText_Outro.Text == "00:00:00.000")
        {
            itemText_Outro.Text = "";
        }
        if (itemText_Segue.Text == "00:00:00.000")
        {
            itemText_Segue.Text = "";
        }

        Global.mousemovingplots = 0;
    }





    /// <summary>
    /// Maps Environment.OSVersion to a short label. Win32Windows is keyed on Version.Minor and
    /// Win32NT on Version.Major, with Minor used for majors 5 and 6.
    /// </summary>
    private string getOSInfo()
    {
        var osVersion = Environment.OSVersion;
        var version = osVersion.Version;

        string name = "";

        if (osVersion.Platform == PlatformID.Win32Windows)
        {
            switch (version.Minor)
            {
                case 0:
                    name = "0"; 
                    break;
                case 10:
                    if (version.Revision.ToString() == "2222A")
                        name = "1";
                    else
                        name = "2";
                    break;
                case 90:
                    name = "3"; 
                    break;
            }
        }
        else if (osVersion.Platform == PlatformID.Win32NT)
        {
            // For major 6, minor 0, 1 and 2 each get their own label, and any other minor falls
            // through to "8.1".
            switch (version.Major)
            {
                case 3:
                    name = "3.51"; 
                    break;
                case 4:
                    name = "4.0";
                    break;
                case 5:
                    if (version.Minor == 0)
                        name = "5.0";
                    else
                        name = "5.1";
                    break;
                case 6:
                    if (version.Minor == 0)
                        name = "6";
                    else if (version.Minor == 1)
                        name = "7";
                    else if (version.Minor == 2)
                        name = "8";
                    else
                        name = "8.1";
                    break;
                case 10:
                    name = "10";
                    break;
                case 11:
                    name = "11";
                    break;
            }
        }

        // Returns an empty string for any platform or version not matched above.
        return name;
    }


    /// <summary>
    /// Clamps the value to 0–100 before setting the bar, e.g. 150 becomes 100 and −5 becomes 0, so
    /// an out-of-range value never reaches the Value setter.
    /// </summary>
    private void SetLoadingProgress(int percent)
    {
        try
        {
            if (percent < 0)
                percent = 0;

            if (percent > 100)
                percent = 100;

            // Flags a waveform load in progress; FinishLoadingProgress clears it.
            Global.LoadingWaveform = true;
            toolStripProgressBar2.Minimum = 0;
            toolStripProgressBar2.Maximum = 100;
            toolStripProgressBar2.Value = percent;
            // Lets the UI repaint and handle queued messages while the caller is still busy on
            // this thread.
            Application.DoEvents();
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Could not set the loading progress bar: " + ex.Message);
        }
    }


    /// <summary>
    /// Shows a full bar for one DoEvents pass so the user sees completion, then empties it for the
    /// next load.
    /// </summary>
    private void FinishLoadingProgress()
    {
        try
        {
            Global.LoadingWaveform = false;
            toolStripProgressBar2.Minimum = 0;
            toolStripProgressBar2.Maximum = 100;
            toolStripProgressBar2.Value = 100;
            Application.DoEvents();
            toolStripProgressBar2.Value = 0;
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Could not finish the loading progress bar: " + ex.Message);
        }
    }


    /// <summary>
    /// Keeps the playhead line drawn above every other plottable; a null playhead is skipped.
    /// </summary>
    private void MovePlayheadToFront()
    {
        try
        {
            if (vLine_PlayHead is not null)
            {
                formsPlot2.Plot.MoveToFront(vLine_PlayHead);
            }
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Could not raise the playhead: " + ex.Message);
        }
    }


    /// <summary>
    /// Puts the spectrogram image under all other plottables so marker lines stay visible over it.
    /// </summary>
    private void SendSpectralImageToBack(ImageRect image)
    {
        try
        {
            if (image is not null)
            {
                formsPlot2.Plot.MoveToBack(image);
            }
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Could not lower the spectral image: " + ex.Message);
        }
    }


    /// <summary>
    /// Fills in Settings.ini defaults. A key is written only when it reads back as an empty string,
    /// so values the user already set are kept.
    /// </summary>
    private void EnsureDefaultSettings()
    {
        try
        {
            var settings = new IniFile("Settings.ini");

            var mainDefaults = new (string Key, string Value)[]
            {
                ("LastFolderLocation", @"C:\"),
                ("TagLocation", AppPaths.AppFile("Tag.exe")),
                ("TagMethod", "internal"),
                ("DisplayModeDefault", "Split View"),
                ("SpectralDisplayThemeDefault", "Viridis"),
                ("AutoPopulateFileList", "false"),
                ("PrioritiseMP3", "true"),
                ("UseAvailableMetadata", "true"),
                ("MetadateVersion", "Version 6.01 and below"),
                ("AutoPopulateFileListSubFolders", "false"),
                ("AutoCorrectFileNames", "true"),
                ("LastFolderLocationTreeView", @"C:\"),
                ("SendTelemetry", "false"),
                ("WriteDebugLog", "false"),
                ("OutputDevice", "WASAPI: (Windows Default)"),
            };

            foreach (var item in mainDefaults)
            {
                if (settings.Read(item.Key, "Main") == "")
                {
                    settings.Write(item.Key, item.Value, "Main");
                }
            }

            // Recent slot keys use two-digit numbers, so i = 1 gives "Recent01" and i = 20 gives
            // "Recent20"; 20 slots are made in each list.
            for (var i = 1; i <= 20; i++)
            {
                var recentKey = $"Recent{i:D2}";
                if (settings.Read(recentKey, "Main") == "")
                {
                    settings.Write(recentKey, "", "Main");
                }

                // Only the first RecentTree slot defaults to the C: root; the others start empty.
                var treeDefault = i == 1 ? @"C:\" : "";
                var recentTreeKey = $"RecentTree{i:D2}";
                if (settings.Read(recentTreeKey, "Main") == "")
                {
                    settings.Write(recentTreeKey, treeDefault, "Main");
                }

                // The MetaDataExchange section gets its own Recent01–Recent20 keys, separate from
                // those in Main.
                var metaKey = $"Recent{i:D2}";
                if (settings.Read(metaKey, "MetaDataExchange") == "")
                {
                    settings.Write(metaKey, "", "MetaDataExchange");
                }
            }

            if (settings.Read("Standard Version", "TrackToolVersions") == "")
            {
                settings.Write("Standard Version", @"C:\Program Files (x86)\StationPlaylist\TrackTool.exe", "TrackToolVersions");
            }

            // Each entry pairs an OpenInMisc key with a default executable path, written only when
            // the key is empty.
            foreach (var app in new[] { ("Audition 3", @"C:\Program Files (x86)\Adobe\Adobe Audition 3.0\Audition.exe"), ("Audition CC 2025", @"C:\Program Files\Adobe\Adobe Audition 2025\Adobe Audition.exe") })
            {
                if (settings.Read(app.Item1, "OpenInMisc") == "")
                {
                    settings.Write(app.Item1, app.Item2, "OpenInMisc");
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and telemetry is sent, but nothing is rethrown, so startup carries
            // on without defaults.
            Global.ShowDebug("Could not write the default settings.");
            TelemetryHelper.LogException("Could not write the default settings.", ex);
        }
    }

    /// <summary>
    /// Create a settings Value
    /// </summary>
    /// <param name="SettingName"></param>
    /// <param name="SettingValue"></param>
    /// <param name="SectionName"></param>
    public void CreateSettingsValue(string SettingName, string SettingValue, string SectionName)
    {
        // Opens Settings.ini and writes the value into the given section; a failed write is logged
        // and not thrown to the caller.
        try
        {
            var SettingsINI = new IniFile("Settings.ini");
            SettingsINI.Write(SettingName, SettingValue, SectionName);

        }
        catch (Exception ex)
        {
            Global.ShowDebug("Could not Save the settings.");
            TelemetryHelper.LogException("Could not Save the settings.", ex);
        }
    }


    /// <summary>
    /// Save Settings Value
    /// </summary>
    /// <param name="SettingName"></param>
    /// <param name="SettingValue"></param>
    /// <param name="SectionName"></param>
    public void SaveSettingsValue(string SettingName, string SettingValue, string SectionName)
    {
        // Same write as CreateSettingsValue; failures are logged through ShowDebug and telemetry
        // instead of being thrown.
        try
        {
            var SettingsINI = new IniFile("Settings.ini");
            SettingsINI.Write(SettingName, SettingValue, SectionName);
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Could not Save the settings.");
            TelemetryHelper.LogException("Could not Save the settings.", ex);
        }
    }



    private void CheckLicence()
    {
        // In beta mode the product is treated as registered and the licence file is never read;
        // the menu is recoloured as a visible marker.
        if (BetaManager.IsBetaMode)
        {
            Global.registered = 1;
            Global.registeredName = BetaManager.GetBetaUserName();
            Text = "Visual Segue Editor 2 - BETA TESTER IS: " + Global.registeredName + " [BETA]";

            // Visual indicator for beta mode
            menuStrip1.BackColor = Color.Red;
            menuStrip1.ForeColor = Color.Blue;
            foreach (ToolStripMenuItem item in menuStrip1.Items)
            {
                item.ForeColor = Color.Black;
                foreach (ToolStripItem subItem in item.DropDownItems)
                {
                    subItem.ForeColor = Color.Black;
                }
            }

            Global.ShowDebug("BETA MODE: License check bypassed for " + Global.registeredName);
            Refresh();
            return;
        }

        try
        {
            var hash_value = new Func<int, long>(Helper.HashValue);
            var base64Encoded_file_result = "";
            var base64Encoded_file_size = "";
            var base64Encoded_first_part = "";
            var base64Encoded_self_destruct = "";
            // A missing licence file leaves the product unregistered and returns at once.
            var licenceKeyPath = AppPaths.ResolveLicenceFile();

            if (!File.Exists(licenceKeyPath))
            {
                Global.registered = 0;
                Global.ShowDebug("Licence Key doesn't exists.");
                Text = "Visual Segue Editor 2 - UNREGISTERED";
                Refresh();
                return;
            }

            var encoding = Encoding.UTF8;
            // The file is base64 of UTF-8 text whose fields are split on ":::::"; field 0 becomes
            // the registered name.
            var contentBytes = Convert.FromBase64String(File.ReadAllText(licenceKeyPath));
            var content = encoding.GetString(contentBytes);
            var splitWord = new[] { ":::::" };
            var pieces = content.Split(splitWord, StringSplitOptions.RemoveEmptyEntries);
            base64Encoded_self_destruct = pieces[2];
            // The third field loses its first four characters and its hyphens, then splits into an
            // 18-character part and the remainder, which are checked one after the other.
            base64Encoded_self_destruct = base64Encoded_self_destruct.Substring(4, base64Encoded_self_destruct.Length - 4);
            base64Encoded_self_destruct = base64Encoded_self_destruct.Replace("-", "");
            var base64Encoded_bytes_we_want = base64Encoded_self_destruct.Substring(0, 18);
            var base64Encoded_string_of_name = base64Encoded_self_destruct.Substring(18, base64Encoded_self_destruct.Length - 18);
            base64Encoded_first_part = base64Encoded_string_of_name;
            base64Encoded_file_result = base64Encoded_bytes_we_want + base64Encoded_first_part;

            // Both parts must pass ValidateKey with Helper.HashValue and 3456; the first failure
            // marks the product unregistered and returns.
            if (!ValidateKey(base64Encoded_bytes_we_want, hash_value, 3456))
            {
                Global.registered = 0;
                Global.ShowDebug("Key 1 failed");
                Text = "Visual Segue Editor 2 - UNREGISTERED";
                Refresh();
                return;
            }

            if (!ValidateKey(base64Encoded_string_of_name, hash_value, 3456))
            {
                Global.registered = 0;
                Global.ShowDebug("Key 2 failed");
                Text = "Visual Segue Editor 2 - UNREGISTERED";
                Refresh();
                return;
            }

            base64Encoded_file_size = pieces[1];
            Global.registeredName = pieces[0];
            base64Encoded_self_destruct = pieces[2];
            ValidateKey(base64Encoded_file_result, hash_value, 3456);
            // Registration is set only after both checks pass, and the title shows the name taken
            // from field 0.
            Global.registered = 1;
            Text = "Visual Segue Editor 2 - Registered to: " + Global.registeredName;
            Refresh();
        }
        catch
        {
            Global.registered = 0;
            Text = "Visual Segue Editor 2 - UNREGISTERED";
            Refresh();
        }
    }

    private void btnDirectoryPath_Click(object sender, EventArgs e)
    {
        // The dialog opens at the combo box's current path, and the combo is updated only when the
        // user clicks OK.
        folderBrowserDialog1.SelectedPath = cmbDirectoryPath.Text;
        if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
        {
            cmbDirectoryPath.Text = folderBrowserDialog1.SelectedPath;
        }
    }


    public void LoadDirectory(string Dir)
    {

        try
        {
            // Only tests that the path can be turned into DirectoryInfo; a bad path is logged, and
            // the method still carries on.
            var Info = new DirectoryInfo(Dir);
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Problem With a Directory");
            TelemetryHelper.LogException("Problem With a Directory", ex);
        }


        try
        {
            var SettingsINI = new IniFile("Settings.ini");
            // Saves the folder as LastFolderLocation before any files are read.
            SettingsINI.Write("LastFolderLocation", Dir, "Main");
        }
        catch (Exception ex)
        {
            TelemetryHelper.LogException("Could not Save the settings.", ex);
        }


        try
        {
            // Sets the bar's maximum to the number of top-level files plus subfolders. If the
            // folder can't be listed, the old maximum stays.
            toolStripProgressBar1.Maximum = Directory.GetFiles(Dir, "*.*", SearchOption.TopDirectoryOnly).Length
                                            + Directory.GetDirectories(Dir, "*", SearchOption.TopDirectoryOnly).Length;
        }
        catch (Exception ex)
        {
            TelemetryHelper.LogException("Reading a directory failed", ex);
        }


        LoadFileList(Dir);
    }


    private void btnDirectoryPath_Click_1(object sender, EventArgs e)
    {
        folderBrowserDialog1.SelectedPath = cmbDirectoryPath.Text;
        // Same as btnDirectoryPath_Click, but the chosen folder is also saved to Settings.ini as
        // LastFolderLocation.
        if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
        {
            cmbDirectoryPath.Text = folderBrowserDialog1.SelectedPath;
                
            try
            {
                var SettingsINI = new IniFile("Settings.ini");
                SettingsINI.Write("LastFolderLocation", cmbDirectoryPath.Text, "Main");
            
            }
            catch (Exception ex)
            {
                TelemetryHelper.LogException("Could not Save the settings.", ex);
            }
        }
    }



    private void LoadDirectoryButton()
    {
        var settings = new IniFile("Settings.ini");
        // Refreshes the Tag executable path from settings on every click.
        Global.executablePath = settings.Read("TagLocation", "Main");

        // The button's caption doubles as state: "Cancel" means a load is running, and clicking it
        // then sets the abort flag instead of starting a new load.
        if (btnLoadDirectory.Text == "Cancel")
        {
            LoadDirectoryAbort = true;
        }
        else
        {
            LoadDirectoryAbort = false;
        }

        toolStripProgressBar1.Value = 0;

        toolTip1.ShowAlways = true;

        // Loads from Global.LastFolderLocation, not the combo text; an empty or missing folder
        // shows a message and loads nothing.
        if (Global.LastFolderLocation != "" && Directory.Exists(Global.LastFolderLocation))
        {
            if (!LoadDirectoryAbort)
            {
                btnLoadDirectory.Text = "Cancel";
                btnLoadDirectory.Refresh();
                LoadDirectory(Global.LastFolderLocation);
                btnLoadDirectory.Text = "Add Files from Path";
                // A cancel ends with this load; files dropped or added later are read again.
                LoadDirectoryAbort = false;
                // Fills the bar to its maximum when the load returns, whether it finished or was
                // cancelled.
                toolStripProgressBar1.Value = toolStripProgressBar1.Maximum;
            }
        }
        else
        {
            MessageBox.Show("An accessible directory is not available. Please check the path.");
        }
    }
        

    /// <summary>
    /// Walks subfolders depth-first, loading each one's files before going into its children. The
    /// abort flag is checked before each folder, so a cancel stops the walk at the next folder.
    /// </summary>
    private void LoadSubDirectories(string dir)
    {
        foreach (string d in Directory.GetDirectories(dir))
        {
            if (!LoadDirectoryAbort)
            {
                LoadFileList(d);
                LoadSubDirectories(d);
                UpdateProgress1();
            }
        }
    }


    private void LoadFileList(string dir)
    {
        if (!Directory.Exists(dir))
        {
            MessageBox.Show("Directory does not exist.");
            return;
        }

        // With the subfolder box ticked, one GetFiles call collects files from the whole tree.
        SearchOption searchOption = checkBox_includeSubFolders.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

        // Matching is done on the lowercased path, e.g. "Song.MP3" ends with ".mp3". An extension
        // in allowedExtensions that has capital letters never matches.
        var files = Directory.GetFiles(dir, "*.*", searchOption)
            .Where(file => allowedExtensions.Any(file.ToLower().EndsWith))
            .ToArray();

        ProcessFiles(files, false);
    }

        
    /// <summary>
    /// Takes an explicit list of paths, such as dropped files, and applies only the extension
    /// filter; there is no existence check or folder walk.
    /// </summary>
    public void LoadFileList(string[] files)
    {
        // Get a list of files to process using a filter
        var filesToProcess = files.Where(file => allowedExtensions.Any(file.ToLower().EndsWith)).ToArray();

        // Process the files
        ProcessFiles(filesToProcess, false);
    }



}

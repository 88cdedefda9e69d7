/*
 * Startup for the main editor window. Form1_Load reads Settings.ini into Global and optionally
 * starts telemetry and the beta check. It then builds the marker lines, spans and playhead on
 * formsPlot2, all hidden, and writes a default for each setting found empty. Next it syncs the
 * menu check marks, seeds the plot with placeholder data and time-formatted tick labels, and
 * finally completes form1Loaded. Form1_Shown waits on that task before it may load the directory
 * list. InitializeDatabase_templates creates the SQLite Templates table if it does not exist.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using NAudio.Wave;
using System.IO;
using MySqlConnector;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Text.Json;
using System.Security.Policy;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;
using System.Security.Authentication;
using System.Runtime.InteropServices;
using System.Media;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Data.SQLite;
using System.Reflection;
using TagLib;
using TagLib.Id3v2;
using TagLib.Matroska;
using TagLib.Riff;
using System.Web;
using NAudio.Wasapi;
using System.Net.Mail;
using NAudio.Dsp;
using ScottPlot;
using ScottPlot.WinForms;
using ScottPlot.Plottables;
using Color = ScottPlot.Color;


namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// What the beta and telemetry services are told about this program.
        /// </summary>
        private static readonly string VersionNumber = Application.ProductVersion;
        /// <summary>
        /// These values are passed with VersionNumber to BetaTelemetry.InitializeAsync and
        /// BetaManager.InitializeOrExitAsync; ApplicationName goes only to the beta manager.
        /// </summary>
        private const string ServerValidation = "https://beta.vendor.example";
        private const string ApplicationName = "VisualSegueEditor";
        private const string ApplicationId = "VSE2";

        /// <summary>
        /// Order matters here: the two flags are read before the optional awaits, the plot objects
        /// exist before the menu and plot set-up that follows, and form1Loaded is completed as the
        /// very last step.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {
            // One IniFile instance serves every Read in this method, while missing values are
            // written back through CreateSettingsValue rather than through this object.
            IniFile MyIni = new("Settings.ini");
            // SendTelemetry stays a string and is compared with "true" below. WriteDebugLog
            // becomes a bool, so any value other than exactly "true", including an empty one,
            // turns it off. It is set before the ShowDebug calls further down run.
            Global.SendTelemetry = MyIni.Read("SendTelemetry", "Main");
            Global.WriteDebugLog = MyIni.Read("WriteDebugLog", "Main") == "true";
            // Set before the beta block, which passes _mainForm to the beta manager.
            _mainForm = this;

            // Only the exact lowercase string "true" enables telemetry; "True" or "1" leave it
            // off.
            if (Global.SendTelemetry == "true")
            {
                // Telemetry is initialised before the workflow tracker, and the tracker is handed
                // this form.
                await BetaTelemetry.InitializeAsync(VersionNumber, ServerValidation, ApplicationId);
                BetaWorkflowTracker.Initialize(this);
            }

            // Global.BetaTesting is not assigned in this method. When it is exactly "true", the
            // beta start-up is awaited before the feedback menu item is made visible.
            if (Global.BetaTesting == "true")
            {
                await BetaManager.InitializeOrExitAsync(VersionNumber, ServerValidation, _mainForm, ApplicationName, ApplicationId);
                sendBETAFeedbackToolStripMenuItem.Visible = true;
            }

            // The seven marker lines get distinct placeholder X positions 1 to 7, so they do not
            // stack on each other before real positions are set.
            vLine_cue = formsPlot2.Plot.Add.VerticalLine(1);     // Vertical line to display the cue point
            vLine_cue.Label.Text = "Cue";
            vLine_cue.Color = Color.FromHex("#FF0000");
            vLine_cue.LineWidth = 3;
            vLine_cue.Position = 1;
            // Draggable, so the user can move the cue marker with the mouse; the playhead below is
            // the only vertical line created as not draggable.
            vLine_cue.IsDraggable = true;

            vLine_overlap = formsPlot2.Plot.Add.VerticalLine(2);     // Vertical line to display the overlap point
            vLine_overlap.Label.Text = "Overlap";
            vLine_overlap.Color = Color.FromHex("#0081B9");
            vLine_overlap.LineWidth = 3;
            vLine_overlap.IsDraggable = true;

            vLine_intro = formsPlot2.Plot.Add.VerticalLine(3);     // Vertical line to display the intro point
            vLine_intro.Label.Text = "Intro";
            vLine_intro.Color = Color.FromHex("#00B9B4");
            vLine_intro.LineWidth = 3;
            vLine_intro.IsDraggable = true;

            vLine_hook_start = formsPlot2.Plot.Add.VerticalLine(4);     // Vertical line to display the hook start point
            vLine_hook_start.Label.Text = "Hook Start";
            vLine_hook_start.Color = Color.FromHex("#6C76F8");
            vLine_hook_start.LineWidth = 3;
            vLine_hook_start.IsDraggable = true;

            vLine_hook_len = formsPlot2.Plot.Add.VerticalLine(5);     // Vertical line to display the hook out point
            vLine_hook_len.Label.Text = "Hook Out";
            vLine_hook_len.Color = Color.FromHex("#B900B4");
            vLine_hook_len.LineWidth = 3;
            vLine_hook_len.IsDraggable = true;

            vLine_outro = formsPlot2.Plot.Add.VerticalLine(6);     // Vertical line to display the outro point
            vLine_outro.Label.Text = "Outro";
            vLine_outro.Color = Color.FromHex("#1BB900");
            vLine_outro.LineWidth = 3;
            vLine_outro.IsDraggable = true;

            vLine_segue = formsPlot2.Plot.Add.VerticalLine(7);     // Vertical line to display the segue point
            vLine_segue.Label.Text = "Segue";
            vLine_segue.Color = Color.FromHex("#0055B9");
            vLine_segue.LineWidth = 3;
            vLine_segue.IsDraggable = true;


            // Despite its name this is a horizontal span covering X 3.1 to 25. It is not
            // draggable, and its line colour is given as a packed ARGB value rather than a hex
            // string.
            vLineCueMinus = formsPlot2.Plot.Add.HorizontalSpan(3.1, 25);
            vLineCueMinus.Label.Text = "vLineCueMinus";
            vLineCueMinus.IsDraggable = false;
            vLineCueMinus.LineColor = Color.FromARGB(0x4C4D4F50);

            // Created at 3.2 to 25 and then narrowed straight away to X 1 to 2. Unlike the span
            // above it can be dragged.
            vLineHookSpan = formsPlot2.Plot.Add.HorizontalSpan(3.2, 25);
            vLineHookSpan.LineColor = Color.FromHex("#00FFFF");
            vLineHookSpan.Label.Text = "vLineHookSpan";
            vLineHookSpan.IsDraggable = true;
            vLineHookSpan.X1 = 1;
            vLineHookSpan.X2 = 2;

            // Not draggable, so only code can move the playhead; it starts at placeholder X 10.
            vLine_PlayHead = formsPlot2.Plot.Add.VerticalLine(10);     // Vertical line to display the playhead point
            vLine_PlayHead.Label.Text = "Playhead";
            vLine_PlayHead.Color = Color.FromHex("#FF0000");
            vLine_PlayHead.LineWidth = 3;
            vLine_PlayHead.IsDraggable = false;

            // Start with everything hidden
            vLine_cue.IsVisible = false;
            vLine_overlap.IsVisible = false;
            vLine_intro.IsVisible = false;
            vLine_hook_start.IsVisible = false;
            vLine_hook_len.IsVisible = false;
            vLine_outro.IsVisible = false;
            vLine_segue.IsVisible = false;
            vLineHookSpan.IsVisible = false;
            vLineCueMinus.IsVisible = false;
            vLine_PlayHead.IsVisible = false;

            // Only the bottom axis stays visible, since it carries the time labels set up near the
            // end of this method.
            formsPlot2.Plot.Axes.Left.IsVisible = false;
            formsPlot2.Plot.Axes.Right.IsVisible = false;
            formsPlot2.Plot.Axes.Top.IsVisible = false;
            formsPlot2.Plot.Grid.MajorLineColor = Color.FromHex("#0e3d54");
            formsPlot2.Plot.FigureBackground.Color = Color.FromHex("#07263b");
            formsPlot2.Plot.DataBackground.Color = Color.FromHex("#0b3049");
            formsPlot2.Plot.Axes.Color(Color.FromHex("#a0acb5"));
            // Runs after the plot is built and before the system-information logging and the
            // settings defaults.
            CheckLicence();
            // Every public static property of SystemInformation is read by reflection;
            // GetValue(null, null) works because they are static. Each name and value is sent to
            // Global.ShowDebug.
            System.Reflection.PropertyInfo[] info = typeof(SystemInformation).GetProperties();
            foreach (var t in info)
            {
                // Mono leaves PowerStatus and some other properties unimplemented; those reads
                // are skipped so the rest of the start-up still runs.
                try
                {
                    Global.ShowDebug(t.Name + " -  " + t.GetValue(null, null)?.ToString());
                    // This one value is also kept. It is converted to int through its string form:
                    // for example 4 becomes "4" and then 4, which is stored in
                    // Global.HorizontalResizeBorderThicknessOffset.
                    if (t.Name == "HorizontalResizeBorderThickness")
                    {
                        Global.HorizontalResizeBorderThicknessOffset = Convert.ToInt32(t.GetValue(null, null).ToString());
                    }
                }
                catch (System.Reflection.TargetInvocationException)
                {
                }
            }

            // Runs before the reads below, so those reads see whatever defaults it writes.
            EnsureDefaultSettings();

            // The blocks below treat an empty string from Read as unset and replace it with a
            // default, saving that default to Settings.ini and to Global.
            Global.TagLocation = MyIni.Read("TagLocation", "Main");
            Global.DisplayModeDefault = MyIni.Read("DisplayModeDefault", "Main");
            Global.SpectralDisplayThemeDefault = MyIni.Read("SpectralDisplayThemeDefault", "Main");

            Global.TagLocation = MyIni.Read("TagLocation", "Main");
            Global.DisplayModeDefault = MyIni.Read("DisplayModeDefault", "Main");
            Global.SpectralDisplayThemeDefault = MyIni.Read("SpectralDisplayThemeDefault", "Main");
            Global.AutoPopulateFileList = MyIni.Read("AutoPopulateFileList", "Main");
            Global.AutoPopulateFileListSubFolders = MyIni.Read("AutoPopulateFileListSubFolders", "Main");

            //File menu
            if (cmbDirectoryPath.Text == "")
            {
                CreateSettingsValue("LastFolderLocation", "C:\\", "Main");
                Global.LastFolderLocation = "C:\\";
                cmbDirectoryPath.Text = Global.LastFolderLocation;
            }

            // An empty display mode becomes "Wave View" and is saved before it is normalised.
            if (Global.DisplayModeDefault == "")
            {
                CreateSettingsValue("DisplayModeDefault", "Wave View", "Main");
                Global.DisplayModeDefault = "Wave View";
            }

            // Normalisation applies to stored and default values alike. The switch below
            // recognises only three names, so "Wave View" or any other result checks the dB levels
            // item.
            Global.DisplayModeDefault = FormSettings.NormalizeDisplayMode(Global.DisplayModeDefault);

            // All four items are cleared first, so exactly one ends up checked after the switch.
            dBLevelsToolStripMenuItem.Checked = false;
            spectralToolStripMenuItem.Checked = false;
            dBSpectralToolStripMenuItem.Checked = false;
            splitWaveSpectralToolStripMenuItem.Checked = false;
            //display mode menu
            switch (Global.DisplayModeDefault)
            {
                case "Spectral View":
                    spectralToolStripMenuItem.Checked = true;
                    break;
                case "Overlay View":
                    dBSpectralToolStripMenuItem.Checked = true;
                    break;
                case "Split View":
                    splitWaveSpectralToolStripMenuItem.Checked = true;
                    break;
                default:
                    dBLevelsToolStripMenuItem.Checked = true;
                    break;
            }

            // An empty tag location defaults to the Tag.exe path built by AppPaths.AppFile, and
            // that path is saved back.
            if (Global.TagLocation == "")
            {
                string tl = AppPaths.AppFile("Tag.exe");
                CreateSettingsValue("TagLocation", tl, "Main");
                Global.TagLocation = tl;
            }

            // IsNullOrEmpty is used here instead of comparing with "", so a null result also
            // triggers the "WASAPI: (Windows Default)" default.
            Global.OutputDevice = MyIni.Read("OutputDevice", "Main");
            if (string.IsNullOrEmpty(Global.OutputDevice))
            {
                CreateSettingsValue("OutputDevice", "WASAPI: (Windows Default)", "Main");
                Global.OutputDevice = "WASAPI: (Windows Default)";
            }

            // Called after Global.OutputDevice is guaranteed to be non-empty, so the menu is built
            // against a concrete device name.
            PopulateAudioDeviceMenu();

            // First-run branch: all eleven theme items are cleared one by one and Viridis is
            // checked, matching the default just saved.
            if (Global.SpectralDisplayThemeDefault == "")
            {
                CreateSettingsValue("SpectralDisplayThemeDefault", "Viridis", "Main");
                Global.SpectralDisplayThemeDefault = "Viridis";

                argoToolStripMenuItem.Checked = false;
                bluesToolStripMenuItem.Checked = false;
                greyscaleToolStripMenuItem.Checked = false;
                greyscaleInvertedToolStripMenuItem.Checked = false;
                greensToolStripMenuItem.Checked = false;
                infernoToolStripMenuItem.Checked = false;
                loporaToolStripMenuItem.Checked = false;
                magmaToolStripMenuItem.Checked = false;
                plasmaToolStripMenuItem.Checked = false;
                turboToolStripMenuItem.Checked = false;
                viridisToolStripMenuItem.Checked = true;
            }
            else
            {
                // For a stored theme, the menu is reset and then the matching item checked. An
                // unrecognised name shows a message box and the switch checks no item.
                reset_spectral_menu();
                switch (Global.SpectralDisplayThemeDefault)
                {
                    case "Viridis":
                        viridisToolStripMenuItem.Checked = true;
                        break;
                    case "Argo":
                        argoToolStripMenuItem.Checked = true;
                        break;
                    case "Blues":
                        bluesToolStripMenuItem.Checked = true;
                        break;
                    case "Greyscale":
                        greyscaleToolStripMenuItem.Checked = true;
                        break;
                    case "GreyscaleInverted":
                        greyscaleInvertedToolStripMenuItem.Checked = true;
                        break;
                    case "Greens":
                        greensToolStripMenuItem.Checked = true;
                        break;
                    case "Inferno":
                        infernoToolStripMenuItem.Checked = true;
                        break;
                    case "Lopora":
                        loporaToolStripMenuItem.Checked = true;
                        break;
                    case "Magma":
                        magmaToolStripMenuItem.Checked = true;
                        break;
                    case "Plasma":
                        plasmaToolStripMenuItem.Checked = true;
                        break;
                    case "Turbo":
                        turboToolStripMenuItem.Checked = true;
                        break;
                    default:
                        MessageBox.Show("Unknown theme selected!");
                        break;
                }
            }
            // TagMethod is read as is, and no default is written when it is empty.
            Global.TagMethod = MyIni.Read("TagMethod", "Main");
            //Data Menu
            if (Global.AutoPopulateFileList == "")
            {
                CreateSettingsValue("AutoPopulateFileList", "false", "Main");
                Global.AutoPopulateFileList = "false";
            }
            if (Global.AutoPopulateFileListSubFolders == "")
            {
                CreateSettingsValue("AutoPopulateFileListSubFolders", "false", "Main");
                Global.AutoPopulateFileListSubFolders = "false";
            }
            // Any value other than exactly "true", including the default "false", leaves the
            // subfolder box unchecked.
            if (Global.AutoPopulateFileListSubFolders == "true")
            {
                checkBox_includeSubFolders.Checked = true;
            }
            else
            {
                checkBox_includeSubFolders.Checked = false;
            }

            // Two one-point signals of value 1 with period 1 give formsPlot2 data to render before
            // any audio is loaded; Refresh draws them once.
            double[] ys = new double[1];
            double[] ys2 = new double[1];
            ys[0] = 1;
            ys2[0] = 1;
            formsPlot2.Plot.Add.Signal(ys, 1);
            formsPlot2.Plot.Add.Signal(ys2, 1);
            formsPlot2.Refresh();
            // With date-time ticks, X positions are read as OLE Automation dates in days, so one
            // second is 1/86400.
            formsPlot2.Plot.Axes.DateTimeTicksBottom();

            // The handler runs before every render and rewrites each tick label in place while
            // keeping its position. For example, position 0.5 gives FromOADate noon, so the label
            // is "12:00:00:000".
            formsPlot2.Plot.RenderManager.RenderStarting += (s, d) =>
            {
                var ticks = formsPlot2.Plot.Axes.Bottom.TickGenerator.Ticks;
                for (int i = 0; i < ticks.Length; i++)
                {
                    DateTime time = DateTime.FromOADate(ticks[i].Position);
                    string label = $"{time:HH:mm:ss:fff}";
                    ticks[i] = new Tick(ticks[i].Position, label);
                }
            };
            // White tick labels stand out against the dark figure and data backgrounds set above;
            // the left and right tick labels stay hidden.
            formsPlot2.Plot.Axes.Bottom.TickLabelStyle.ForeColor = Color.FromHex("#ffffff");
            formsPlot2.Plot.Axes.Left.TickLabelStyle.IsVisible = false;
            formsPlot2.Plot.Axes.Right.TickLabelStyle.IsVisible = false;
            // Runs after the directory box has been given its default text.
            LoadRecentDirectories();
            // Reached only after every step above has finished, which is what releases
            // Form1_Shown. TrySetResult does not throw if the task is already complete.
            form1Loaded.TrySetResult(true);
        }

        /// <summary>
        /// Completed at the end of Form1_Load. Shown can be raised while the load waits on the
        /// telemetry or beta start-up, before the settings are read, so Form1_Shown waits for it.
        /// </summary>
        private readonly TaskCompletionSource<bool> form1Loaded = new TaskCompletionSource<bool>();

        /// <summary>
        /// Because it awaits form1Loaded, this check of Global.AutoPopulateFileList runs only after
        /// the settings have been read and defaulted, even when Shown fires during the load's
        /// awaits.
        /// </summary>
        private async void Form1_Shown(object sender, EventArgs e)
        {
            await form1Loaded.Task;
            // Loads the directory list only after the form is visible and its settings are read,
            // and only when the setting is exactly "true".
            if (Global.AutoPopulateFileList == "true")
            {
                LoadDirectoryButton();
            }
        }


        /// <summary>
        /// Opens a SQLite connection on _connectionString_templates and runs a single CREATE TABLE
        /// IF NOT EXISTS. Calling it again leaves an existing Templates table and its rows
        /// untouched. The schema has an autoincrement Id, a required TemplateName, StartDate and
        /// StopDate as text, and seven day flags from MonActive to SunActive. It then has 24
        /// columns H00 to H23 for each prefix D0 to D6, 168 in all. Every flag and hour column is a
        /// non-null integer that defaults to 0.
        /// </summary>
        private void InitializeDatabase_templates()
        {
            using (var connection = new SQLiteConnection(_connectionString_templates))
            {
                // The connection must be open before the command runs; both using blocks dispose
                // the command and connection even if the statement throws.
                connection.Open();

                using (var command = new SQLiteCommand(@"
            CREATE TABLE IF NOT EXISTS Templates (

            Id INTEGER PRIMARY KEY AUTOINCREMENT,
            TemplateName TEXT NOT NULL,
            StartDate TEXT,
            StopDate TEXT,
            MonActive INTEGER NOT NULL DEFAULT 0,
            TueActive INTEGER NOT NULL DEFAULT 0,
            WedActive INTEGER NOT NULL DEFAULT 0,
            ThuActive INTEGER NOT NULL DEFAULT 0,
            FriActive INTEGER NOT NULL DEFAULT 0,
            SatActive INTEGER NOT NULL DEFAULT 0,
            SunActive INTEGER NOT NULL DEFAULT 0,        
  
            D0_H00 INTEGER NOT NULL DEFAULT 0,
            D0_H01 INTEGER NOT NULL DEFAULT 0,
            D0_H02 INTEGER NOT NULL DEFAULT 0,
            D0_H03 INTEGER NOT NULL DEFAULT 0,
            D0_H04 INTEGER NOT NULL DEFAULT 0,
            D0_H05 INTEGER NOT NULL DEFAULT 0,
            D0_H06 INTEGER NOT NULL DEFAULT 0,
            D0_H07 INTEGER NOT NULL DEFAULT 0,
            D0_H08 INTEGER NOT NULL DEFAULT 0,
            D0_H09 INTEGER NOT NULL DEFAULT 0,
            D0_H10 INTEGER NOT NULL DEFAULT 0,
            D0_H11 INTEGER NOT NULL DEFAULT 0,
            D0_H12 INTEGER NOT NULL DEFAULT 0,
            D0_H13 INTEGER NOT NULL DEFAULT 0,
            D0_H14 INTEGER NOT NULL DEFAULT 0,
            D0_H15 INTEGER NOT NULL DEFAULT 0,
            D0_H16 INTEGER NOT NULL DEFAULT 0,
            D0_H17 INTEGER NOT NULL DEFAULT 0,
            D0_H18 INTEGER NOT NULL DEFAULT 0,
            D0_H19 INTEGER NOT NULL DEFAULT 0,
            D0_H20 INTEGER NOT NULL DEFAULT 0,
            D0_H21 INTEGER NOT NULL DEFAULT 0,
            D0_H22 INTEGER NOT NULL DEFAULT 0,
            D0_H23 INTEGER NOT NULL DEFAULT 0,

            D1_H00 INTEGER NOT NULL DEFAULT 0,
            D1_H01 INTEGER NOT NULL DEFAULT 0,
            D1_H02 INTEGER NOT NULL DEFAULT 0,
            D1_H03 INTEGER NOT NULL DEFAULT 0,
            D1_H04 INTEGER NOT NULL DEFAULT 0,
            D1_H05 INTEGER NOT NULL DEFAULT 0,
            D1_H06 INTEGER NOT NULL DEFAULT 0,
            D1_H07 INTEGER NOT NULL DEFAULT 0,
            D1_H08 INTEGER NOT NULL DEFAULT 0,
            D1_H09 INTEGER NOT NULL DEFAULT 0,
            D1_H10 INTEGER NOT NULL DEFAULT 0,
            D1_H11 INTEGER NOT NULL DEFAULT 0,
            D1_H12 INTEGER NOT NULL DEFAULT 0,
            D1_H13 INTEGER NOT NULL DEFAULT 0,
            D1_H14 INTEGER NOT NULL DEFAULT 0,
            D1_H15 INTEGER NOT NULL DEFAULT 0,
            D1_H16 INTEGER NOT NULL DEFAULT 0,
            D1_H17 INTEGER NOT NULL DEFAULT 0,
            D1_H18 INTEGER NOT NULL DEFAULT 0,
            D1_H19 INTEGER NOT NULL DEFAULT 0,
            D1_H20 INTEGER NOT NULL DEFAULT 0,
            D1_H21 INTEGER NOT NULL DEFAULT 0,
            D1_H22 INTEGER NOT NULL DEFAULT 0,
            D1_H23 INTEGER NOT NULL DEFAULT 0,

            D2_H00 INTEGER NOT NULL DEFAULT 0,
            D2_H01 INTEGER NOT NULL DEFAULT 0,
            D2_H02 INTEGER NOT NULL DEFAULT 0,
            D2_H03 INTEGER NOT NULL DEFAULT 0,
            D2_H04 INTEGER NOT NULL DEFAULT 0,
            D2_H05 INTEGER NOT NULL DEFAULT 0,
            D2_H06 INTEGER NOT NULL DEFAULT 0,
            D2_H07 INTEGER NOT NULL DEFAULT 0,
            D2_H08 INTEGER NOT NULL DEFAULT 0,
            D2_H09 INTEGER NOT NULL DEFAULT 0,
            D2_H10 INTEGER NOT NULL DEFAULT 0,
            D2_H11 INTEGER NOT NULL DEFAULT 0,
            D2_H12 INTEGER NOT NULL DEFAULT 0,
            D2_H13 INTEGER NOT NULL DEFAULT 0,
            D2_H14 INTEGER NOT NULL DEFAULT 0,
            D2_H15 INTEGER NOT NULL DEFAULT 0,
            D2_H16 INTEGER NOT NULL DEFAULT 0,
            D2_H17 INTEGER NOT NULL DEFAULT 0,
            D2_H18 INTEGER NOT NULL DEFAULT 0,
            D2_H19 INTEGER NOT NULL DEFAULT 0,
            D2_H20 INTEGER NOT NULL DEFAULT 0,
            D2_H21 INTEGER NOT NULL DEFAULT 0,
            D2_H22 INTEGER NOT NULL DEFAULT 0,
            D2_H23 INTEGER NOT NULL DEFAULT 0,

            D3_H00 INTEGER NOT NULL DEFAULT 0,
            D3_H01 INTEGER NOT NULL DEFAULT 0,
            D3_H02 INTEGER NOT NULL DEFAULT 0,
            D3_H03 INTEGER NOT NULL DEFAULT 0,
            D3_H04 INTEGER NOT NULL DEFAULT 0,
            D3_H05 INTEGER NOT NULL DEFAULT 0,
            D3_H06 INTEGER NOT NULL DEFAULT 0,
            D3_H07 INTEGER NOT NULL DEFAULT 0,
            D3_H08 INTEGER NOT NULL DEFAULT 0,
            D3_H09 INTEGER NOT NULL DEFAULT 0,
            D3_H10 INTEGER NOT NULL DEFAULT 0,
            D3_H11 INTEGER NOT NULL DEFAULT 0,
            D3_H12 INTEGER NOT NULL DEFAULT 0,
            D3_H13 INTEGER NOT NULL DEFAULT 0,
            D3_H14 INTEGER NOT NULL DEFAULT 0,
            D3_H15 INTEGER NOT NULL DEFAULT 0,
            D3_H16 INTEGER NOT NULL DEFAULT 0,
            D3_H17 INTEGER NOT NULL DEFAULT 0,
            D3_H18 INTEGER NOT NULL DEFAULT 0,
            D3_H19 INTEGER NOT NULL DEFAULT 0,
            D3_H20 INTEGER NOT NULL DEFAULT 0,
            D3_H21 INTEGER NOT NULL DEFAULT 0,
            D3_H22 INTEGER NOT NULL DEFAULT 0,
            D3_H23 INTEGER NOT NULL DEFAULT 0,

            D4_H00 INTEGER NOT NULL DEFAULT 0,
            D4_H01 INTEGER NOT NULL DEFAULT 0,
            D4_H02 INTEGER NOT NULL DEFAULT 0,
            D4_H03 INTEGER NOT NULL DEFAULT 0,
            D4_H04 INTEGER NOT NULL DEFAULT 0,
            D4_H05 INTEGER NOT NULL DEFAULT 0,
            D4_H06 INTEGER NOT NULL DEFAULT 0,
            D4_H07 INTEGER NOT NULL DEFAULT 0,
            D4_H08 INTEGER NOT NULL DEFAULT 0,
            D4_H09 INTEGER NOT NULL DEFAULT 0,
            D4_H10 INTEGER NOT NULL DEFAULT 0,
            D4_H11 INTEGER NOT NULL DEFAULT 0,
            D4_H12 INTEGER NOT NULL DEFAULT 0,
            D4_H13 INTEGER NOT NULL DEFAULT 0,
            D4_H14 INTEGER NOT NULL DEFAULT 0,
            D4_H15 INTEGER NOT NULL DEFAULT 0,
            D4_H16 INTEGER NOT NULL DEFAULT 0,
            D4_H17 INTEGER NOT NULL DEFAULT 0,
            D4_H18 INTEGER NOT NULL DEFAULT 0,
            D4_H19 INTEGER NOT NULL DEFAULT 0,
            D4_H20 INTEGER NOT NULL DEFAULT 0,
            D4_H21 INTEGER NOT NULL DEFAULT 0,
            D4_H22 INTEGER NOT NULL DEFAULT 0,
            D4_H23 INTEGER NOT NULL DEFAULT 0,

            D5_H00 INTEGER NOT NULL DEFAULT 0,
            D5_H01 INTEGER NOT NULL DEFAULT 0,
            D5_H02 INTEGER NOT NULL DEFAULT 0,
            D5_H03 INTEGER NOT NULL DEFAULT 0,
            D5_H04 INTEGER NOT NULL DEFAULT 0,
            D5_H05 INTEGER NOT NULL DEFAULT 0,
            D5_H06 INTEGER NOT NULL DEFAULT 0,
            D5_H07 INTEGER NOT NULL DEFAULT 0,
            D5_H08 INTEGER NOT NULL DEFAULT 0,
            D5_H09 INTEGER NOT NULL DEFAULT 0,
            D5_H10 INTEGER NOT NULL DEFAULT 0,
            D5_H11 INTEGER NOT NULL DEFAULT 0,
            D5_H12 INTEGER NOT NULL DEFAULT 0,
            D5_H13 INTEGER NOT NULL DEFAULT 0,
            D5_H14 INTEGER NOT NULL DEFAULT 0,
            D5_H15 INTEGER NOT NULL DEFAULT 0,
            D5_H16 INTEGER NOT NULL DEFAULT 0,
            D5_H17 INTEGER NOT NULL DEFAULT 0,
            D5_H18 INTEGER NOT NULL DEFAULT 0,
            D5_H19 INTEGER NOT NULL DEFAULT 0,
            D5_H20 INTEGER NOT NULL DEFAULT 0,
            D5_H21 INTEGER NOT NULL DEFAULT 0,
            D5_H22 INTEGER NOT NULL DEFAULT 0,
            D5_H23 INTEGER NOT NULL DEFAULT 0,
    
            D6_H00 INTEGER NOT NULL DEFAULT 0,
            D6_H01 INTEGER NOT NULL DEFAULT 0,
            D6_H02 INTEGER NOT NULL DEFAULT 0,
            D6_H03 INTEGER NOT NULL DEFAULT 0,
            D6_H04 INTEGER NOT NULL DEFAULT 0,
            D6_H05 INTEGER NOT NULL DEFAULT 0,
            D6_H06 INTEGER NOT NULL DEFAULT 0,
            D6_H07 INTEGER NOT NULL DEFAULT 0,
            D6_H08 INTEGER NOT NULL DEFAULT 0,
            D6_H09 INTEGER NOT NULL DEFAULT 0,
            D6_H10 INTEGER NOT NULL DEFAULT 0,
            D6_H11 INTEGER NOT NULL DEFAULT 0,
            D6_H12 INTEGER NOT NULL DEFAULT 0,
            D6_H13 INTEGER NOT NULL DEFAULT 0,
            D6_H14 INTEGER NOT NULL DEFAULT 0,
            D6_H15 INTEGER NOT NULL DEFAULT 0,
            D6_H16 INTEGER NOT NULL DEFAULT 0,
            D6_H17 INTEGER NOT NULL DEFAULT 0,
            D6_H18 INTEGER NOT NULL DEFAULT 0,
            D6_H19 INTEGER NOT NULL DEFAULT 0,
            D6_H20 INTEGER NOT NULL DEFAULT 0,
            D6_H21 INTEGER NOT NULL DEFAULT 0,
            D6_H22 INTEGER NOT NULL DEFAULT 0,
            D6_H23 INTEGER NOT NULL DEFAULT 0
        );", connection))
                {
                    // Because of IF NOT EXISTS, changes to this column list are not applied to a
                    // database file that already has a Templates table.
                    command.ExecuteNonQuery();
                }
            }
        }

    }
}

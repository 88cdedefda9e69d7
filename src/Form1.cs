/*
 * Builds and wires the main editor window: the constructor sets the window icon, prepares two
 * database connection strings, turns on double buffering, and attaches handlers to the designer
 * controls (plot, file grid, cue text boxes, directory combo box and right-click menu). The fields
 * hold state shared across the rest of the partial class: the selected audio file, the NAudio
 * reader and output device, the ScottPlot cue lines and spans, and loading and shutdown flags.
 * Construction order matters. InitializeComponent must run before any handler is attached, because
 * every control referenced afterwards is created there. The static Instance property is set during
 * construction so other code can reach the form without holding a reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ScottPlot.Plottables;
using Color = System.Drawing.Color;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        #region External DLL Declarations
        /// <summary>
        /// Win32 entry point that gives the process a new console window; it returns false when
        /// none could be created, for example when the process already has one.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool AllocConsole();
        #endregion

        #region Dark Title Bar Implementation
        // DWM (Desktop Window Manager) constants for dark title bar
        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        /// <summary>
        /// Attribute ids passed as the attr argument of DwmSetWindowAttribute. The value goes by
        /// reference as an int, so attrSize is 4; 20 takes a 0/1 flag, while 34 to 36 take a
        /// COLORREF colour.
        /// </summary>
        private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;
        private const int DWMWA_BORDER_COLOR = 34;
        private const int DWMWA_CAPTION_COLOR = 35;
        private const int DWMWA_TEXT_COLOR = 36;

        /// <summary>
        /// Read once, when the type is first used, from the system 3D border size; it is not
        /// refreshed if the system setting changes later.
        /// </summary>
        public static Size BorderSize { get; } = SystemInformation.Border3DSize;
        #endregion

        private static Form1 _mainForm;

        public int x_last_sample { get; set; }
        public int restartwavepainting { get; set; }
        /// <summary>
        /// Starts at -1 rather than 0, so an applied alpha of 0 can be told apart from the state
        /// where nothing has been applied yet.
        /// </summary>
        private double lastSpectralAlphaApplied = -1;


        private string spectralLoadedForFile = "";
        /// <summary>
        /// Readonly, so it can only be assigned in the constructor; the Data Source/Version=3 form
        /// is the SQLite ADO.NET connection string syntax.
        /// </summary>
        public readonly string _connectionString_templates;
        public readonly string _connectionString_hashes;
        private System.Drawing.Image original;
        public string global_File_selected = "";
        private Point oldLocation = Point.Empty;
        private ImageRect imgTop;
        /// <summary>
        /// ScottPlot Signal plottables, which draw values spaced evenly along the X axis.
        /// </summary>
        private Signal dataX1_plot, dataX2_plot;
        private Bitmap spectralBaseBitmap;
        private bool _tickRelabelSubscribed = false;
        public string Audio_Filename1 = "";
        public string Old_Audio_Filename1 = "";

        private daypart_restrictions _daypartForm;
        private registration _registrationForm;
        private TreeViewAdd treeViewAddForm;

        #region APE Tags / Remove APE Tags

        #region External EXE Captures
        public string captureoutput = "";
        #endregion

        #region APE tag data and grid edit mode
        /// <summary>
        /// Created with the form, so FileTag is never null when the constructor body starts.
        /// </summary>
        public APETag.TAPETag FileTag = new APETag.TAPETag();
        private bool isEditable = false;
        #endregion

        #endregion

        #region Form Initiailisation (Program first run)
        /// <summary>
        /// Field initializers, including the context menu items below, have already run when this
        /// body starts, so those items can be added to contextMenu here.
        /// </summary>
        public Form1()
        {
            // Must stay first: every control used by the handlers attached below is created by
            // this call.
            InitializeComponent();
            // Set the form and taskbar icon to the executable's icon
            try
            {
                // MainModule can be null, and reading it can throw when process information is
                // denied, hence the ?. operator, the empty-path check and the empty catch. On any
                // failure the icon set by the designer stays in place.
                var exePath = Process.GetCurrentProcess().MainModule?.FileName;
                if (!string.IsNullOrEmpty(exePath))
                {
                    // Returns the icon Windows shows for the executable file, so the title bar and
                    // taskbar match the program's file icon.
                    var icon = System.Drawing.Icon.ExtractAssociatedIcon(exePath);
                    if (icon != null)
                        this.Icon = icon;
                }
            }
            catch { }
            // Each connection string is assigned before its Initialize method is called, so those
            // methods can read the matching field.
            string dbpath = AppPaths.DatabaseFile("dptemplate.db");
            Global.ShowDebug("Database Path: " + dbpath);
            _connectionString_templates = $"Data Source={dbpath};Version=3;";
            InitializeDatabase_templates();
            dbpath = AppPaths.DatabaseFile("hashes.db");
            _connectionString_hashes = $"Data Source={dbpath};Version=3;";
            InitializeDatabase_hashes();

            // Paint is hooked here in code rather than in the designer; it runs each time the form
            // repaints.
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
            // Assigned partway through construction, so any step after this that reads
            // Form1.Instance gets this form.
            Instance = this;

            // add an event listener
            this.FormClosing += Form1_FormClosing;

            // screen updating issues
            // https://stackoverflow.com/questions/2612487/how-to-fix-the-flickering-in-user-controls

            dataGridView_MAIN_Filelist.DoubleBuffering(true);
            // Fires after a cell edit is committed, not on each keystroke.
            dataGridView_MAIN_Filelist.CellValueChanged += DataGridView_MAIN_Filelist_CellValueChanged;

            pictureBox_ScottPlot_Mouse_Cursor.DoubleBuffering(true);

            this.DoubleBuffered = true;
            // UserPaint with AllPaintingInWmPaint skips the separate background erase, and
            // OptimizedDoubleBuffer draws into an off-screen buffer first; UpdateStyles applies
            // the change at once to reduce flicker.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();

            // allow mouse wheel events to reach the scottplot so it can zoom in and out
            // some events raised anywhere in this form will trigger the specified event on the plot control
            formsPlot2.MouseMove += formsPlot2_MouseMove;
            // MouseMove now has two handlers, this one and the Focus lambda below, and they run in
            // the order they were added.
            formsPlot2.MouseUp += formsPlot2_MouseUp;
            formsPlot2.MouseWheel += formsPlot2_MouseWheel;
            // WinForms sends MouseWheel to the focused control, so the plot takes focus on hover
            // and on move so that wheel zooming reaches it without a click.
            formsPlot2.MouseHover  += (sender, e) => formsPlot2.Focus();
            formsPlot2.MouseMove += (sender, e) => formsPlot2.Focus();

            // Allow drag-and-drop features

            dataGridView_MAIN_Filelist.DragEnter += new DragEventHandler(dataGridView_MAIN_Filelist_DragEnter);
            // DragEnter and DragDrop only fire when the grid's AllowDrop property is true.
            dataGridView_MAIN_Filelist.DragDrop += new DragEventHandler(dataGridView_MAIN_Filelist_DragDrop);

            // Clear the ScottPlot Menu (Right click menu)

            formsPlot2.Menu?.Clear();
           

            // Each cue time box has its own TextChanged handler, so typing into a box raises only
            // the handler for that cue.
            itemText_Cue.TextChanged += itemText_Cue_TextChanged;
            itemText_CueOverLap.TextChanged += itemText_CueOverLap_TextChanged;
            itemText_Intro.TextChanged += itemText_Intro_TextChanged;
            itemText_HookStart.TextChanged += itemText_HookStart_TextChanged;
            itemText_HookLen.TextChanged += itemText_HookLen_TextChanged;
            itemText_Outro.TextChanged += itemText_Outro_TextChanged;
            // Segue is the last of the seven cue boxes, matching the seven vLine_ markers declared
            // below.
            itemText_Segue.TextChanged += itemText_Segue_TextChanged;

            // KeyDown on the directory combo box lets keys typed into the path box be handled
            // directly.
            cmbDirectoryPath.KeyDown += cmbDirectoryPath_KeyDown;

            // With KeyPreview on, the form's key events fire before those of the focused control.
            this.KeyPreview = true;

            notificationTimer = new System.Windows.Forms.Timer();
            // A WinForms Timer starts disabled, so the 30 second Tick only begins once something
            // starts the timer.
            notificationTimer.Interval = 30000; // 30 seconds in milliseconds
            notificationTimer.Tick += NotificationTimer_Tick;

            // Initialize notification label
            notificationLabel = new System.Windows.Forms.Label();
            // Placeholder text that is replaced before the label is shown; the label starts
            // hidden.
            notificationLabel.Text = "Your notification message";
            notificationLabel.ForeColor = Color.White;
            notificationLabel.BackColor = System.Drawing.Color.Red;
            // This font is replaced two lines down, so the label ends up 10 point bold in the
            // default font family.
            notificationLabel.Font = new System.Drawing.Font(notificationLabel.Font, System.Drawing.FontStyle.Bold);

            // Set a bold font for the label
            notificationLabel.Font = new System.Drawing.Font(notificationLabel.Font.FontFamily, 10, System.Drawing.FontStyle.Bold);
            // AutoSize is off so the label keeps the width set below instead of shrinking to its
            // text.
            notificationLabel.AutoSize = false;
            notificationLabel.Visible = false;
            notificationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            notificationLabel.Left = 0;
            // Width is taken once from the client width at construction and is not changed here
            // when the form is resized.
            notificationLabel.Width = this.ClientSize.Width;
            // A click on the label is handled, so the user can act on the notification before the
            // timer fires.
            notificationLabel.Click += NotificationLabel_Click;

            // Add notification label to the form controls
            Controls.Add(notificationLabel);

            // Add items:
            contextMenu.Items.AddRange([
                menuItemEditCueValue,
                menuItemCopy,
                menuItemCopyFilename,
                menuItemExplorePath,
                menuItemRemoveAPETag_process,
                menuItemMoreScanCueValues,
                menuItemOpenInTrackTool,
                menuItemOpenInMisc
            ]);

            // Context‐menu actions:
            menuItemEditCueValue.Click += menuItemEditCueValue_Click;
            // Runs each time the menu opens, so the Edit item reflects the current cell at that
            // moment. If there is no current cell, or its column name is not a key of CueColumns,
            // colName is null or unmatched and the item is hidden.
            contextMenu.Opening += (s, ev) =>
            {
                var cell = dataGridView_MAIN_Filelist.CurrentCell;
                var colName = cell?.OwningColumn?.Name;
                if (colName != null && CueColumns.ContainsKey(colName))
                {
                    // cell cannot be null here, because colName was non-null. A cue column whose
                    // header reads Intro gives the text "Edit Intro ...".
                    menuItemEditCueValue.Text = $"Edit {cell.OwningColumn.HeaderText} ...";
                    menuItemEditCueValue.Visible = true;
                }
                else
                {
                    menuItemEditCueValue.Visible = false;
                }
            };
            // Right-clicking anywhere in the file grid now opens this menu, with the Opening
            // handler above run first.
            dataGridView_MAIN_Filelist.ContextMenuStrip = contextMenu;

            // Each menu item added to contextMenu above gets its own Click handler.
            menuItemCopy.Click += menuItemCopy_Click;
            menuItemCopyFilename.Click += menuItemCopyFilename_Click;
            menuItemExplorePath.Click += menuItemExplorePath_Click;
            menuItemRemoveAPETag_process.Click += menuItemRemoveAPETag_process_Click;
            menuItemMoreScanCueValues.Click += menuItemMoreScanCueValues_Click;
            menuItemOpenInTrackTool.Click += menuItemOpenInTrackTool_Click;
            menuItemOpenInMisc.Click += menuItemOpenInMisc_Click;
            // Settings.ini is opened by a relative name, so which file is read depends on the
            // process's current directory.
            IniFile iniMetatag = new IniFile("Settings.ini");
            // The key "MetadateVersion" in section "Main" is read exactly as written, so the ini
            // file must use that same spelling for the value to be found.
            Global.MetadataVersion = iniMetatag.Read("MetadateVersion", "Main");
        }

        #endregion

        #region DataGird Procedures
        private System.Windows.Forms.ToolStripMenuItem menuItemPaste = new System.Windows.Forms.ToolStripMenuItem("Paste");
        #endregion

        #region Screen Controls

        // Right-click context menu and its 'Remove SPL Metadata...' item
        private System.Windows.Forms.ContextMenuStrip contextMenu = new System.Windows.Forms.ContextMenuStrip();
        /// <summary>
        /// Field initializers run before the constructor body, so every item exists by the time
        /// AddRange and the Click hookups use it.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemEditCueValue = new System.Windows.Forms.ToolStripMenuItem("Edit value ...");
        private System.Windows.Forms.ToolStripMenuItem menuItemCopy     = new System.Windows.Forms.ToolStripMenuItem("Copy Filename Path");
        private System.Windows.Forms.ToolStripMenuItem menuItemCopyFilename = new System.Windows.Forms.ToolStripMenuItem("Copy Filename Only");
        private System.Windows.Forms.ToolStripMenuItem menuItemRemoveAPETag_process = new System.Windows.Forms.ToolStripMenuItem("Remove SPL Metadata - Process...");
        private System.Windows.Forms.ToolStripMenuItem menuItemExplorePath    = new System.Windows.Forms.ToolStripMenuItem("Explore Path");
        private System.Windows.Forms.ToolStripMenuItem menuItemMoreMetadata  = new System.Windows.Forms.ToolStripMenuItem("Date Metadata...");
        private System.Windows.Forms.ToolStripMenuItem menuItemMoreScanCueValues = new System.Windows.Forms.ToolStripMenuItem("Scan Selected File(s) Cue Values");
        private System.Windows.Forms.ToolStripMenuItem menuItemOpenInTrackTool = new System.Windows.Forms.ToolStripMenuItem("Open in TrackTool");
        private System.Windows.Forms.ToolStripMenuItem menuItemOpenInMisc = new System.Windows.Forms.ToolStripMenuItem("Open in...");
        #endregion


        #region mouse
        private Point mousePos = new Point();
        private Point startPos = new Point();
        #endregion

        #region CheckFileLoad
        /// <summary>
        /// Default false; it tells a freshly loaded file apart from one whose initialisation has
        /// already been done.
        /// </summary>
        public bool newfileloaded_initialised = false; // flag for looking for a new file to be loaded, and initilisation being done.
        #endregion


        
        #region DragDropProcedures
        public Form1 form1;
        #endregion

        #region MP3 Player

        /// <summary>
        /// NAudio reader that decodes an MP3 file into a PCM wave stream. It holds the file open
        /// until it is disposed.
        /// </summary>
        public NAudio.Wave.Mp3FileReader WaveStreamNewMP3; // NAudio.Wave.Mp3FileReader or NAudio.Wave.WaveStream;
        /// <summary>
        /// Static, so one output device is shared by every Form1 instance rather than owned by a
        /// single window.
        /// </summary>
        public static NAudio.Wave.IWavePlayer output; // NAudio.Wave.DirectSoundOut or NAudio.Wave.WaveOut;
        

        #endregion

        #region Load File logic
        /// <summary>
        /// Checked during directory loading so that a long load can be stopped partway.
        /// </summary>
        public bool LoadDirectoryAbort = false;
        public bool LoadingMetadata = false;
        public int currentX = 0;
        public int currentY = 0;
        public int mousestartx = 0;
        /// <summary>
        /// Entries are lowercase with no leading dot, so an extension taken from a path must be
        /// normalised the same way before it is looked up here.
        /// </summary>
        public List<string> allowedExtensions = new List<string> { "wav", "mp3", "wma", "m4a", "aac", "flac", "mp2" };

        /// <summary>
        /// Empty until a load sets an error message for the UI to show.
        /// </summary>
        public string LastErrorFromLoad = "";
        #endregion


        #region wav image/svg generation

        int penWidth = 1;

        #endregion

        #region scottplot
        double plotposition = 0;
        
        // For Axis Line
        public VerticalLine vLine_cue;
        public VerticalLine vLine_overlap;
        public VerticalLine vLine_intro;
        public VerticalLine vLine_hook_start;
        public VerticalLine vLine_hook_len;
        public VerticalLine vLine_outro;
        public VerticalLine vLine_segue;

        /// <summary>
        /// HorizontalSpan shades a range along the X axis between two positions, rather than
        /// drawing a single line.
        /// </summary>
        public HorizontalSpan vLineCueMinus;
        public HorizontalSpan vLineHookSpan;
        /// <summary>
        /// Vertical line that marks the current playback position on the plot.
        /// </summary>
        public VerticalLine vLine_PlayHead;

        /// <summary>
        /// Defaults to null; it holds the axis line being moved while a mouse drag is in progress.
        /// </summary>
        private AxisLine PlottableBeingDragged;
        private string lasteditedplot = "";
        /// <summary>
        /// Starts at -1, a value no playhead position in milliseconds can take, so the unset state
        /// can be told apart from position 0.
        /// </summary>
        private double playheadPositionMs = -1;
        /// <summary>
        /// Readonly: the registry object is created once with the form and never replaced, though
        /// its contents may change.
        /// </summary>
        private readonly CueTargetRegistry cueTargets = new CueTargetRegistry();
        #endregion

        #region Notifiction
        /// <summary>
        /// The Tick handler runs on the UI thread, so it can update the notification label
        /// directly.
        /// </summary>
        private System.Windows.Forms.Timer notificationTimer;
        private System.Windows.Forms.Label notificationLabel;
        #endregion

        #region playback / playhead / mouse cursor line
        /// <summary>
        /// Defaults to false; a flag that lets code change grid cells without the change being
        /// treated as a user edit.
        /// </summary>
        private bool suppressCellValueChanged = false;
        #endregion

        #region data grid view Columns & sorting
        /// <summary>
        /// Two separate flags, so cleanup on closing and a shutdown already under way can be
        /// tracked independently.
        /// </summary>
        private bool isClosingCleanupDone = false;
        private bool isShutdownInProgress = false;
        // Track the column and sort order
        private System.Windows.Forms.ColumnHeader SortingColumn = null;

        /// <summary>
        /// Starts at 0; a counter that hands out file ids, one per file added to the list.
        /// </summary>
        private int nextFileId = 0;
        #endregion

        /// <summary>
        /// Only this class can set it. Each new Form1 overwrites it in its constructor, so it
        /// always refers to the most recently constructed form.
        /// </summary>
        public static Form1 Instance { get; private set; } // Singleton instance

        #region Designer Controls
        /// <summary>
        /// Designer container that collects components so they can be disposed together with the
        /// form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ScottPlot.WinForms.FormsPlot formsPlot2;
        private System.Windows.Forms.Button playButton;
        private System.Windows.Forms.Button pauseButton;
        private System.Windows.Forms.Button buttonPlayHook;
        private System.Windows.Forms.Button buttonPlayHookLoop;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.TextBox textBox_SongTitle;
        private System.Windows.Forms.TextBox textBox_ArtistName;
        private System.Windows.Forms.TextBox textBox_CurrentFile;
        private System.Windows.Forms.TextBox textBox_Filter;
        private System.Windows.Forms.CheckBox checkBox_LoadWave;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnDirectoryPath;
        private System.Windows.Forms.Button btnLoadDirectory;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Timer timer30Seconds;
        private System.Windows.Forms.Label label_Name_Cue;
        private System.Windows.Forms.Label label_Name_CueOverLap;
        private System.Windows.Forms.Label label_Name_Intro;
        private System.Windows.Forms.Label label_Name_HookStart;
        private System.Windows.Forms.Label label_Name_HookLen;
        private System.Windows.Forms.Label label_Name_Outro;
        private System.Windows.Forms.Label label_Name_Segue;
        private System.Windows.Forms.Button buttonSetCue;
        private System.Windows.Forms.Button buttonSetOverlap;
        private System.Windows.Forms.Button buttonSetIntro;
        private System.Windows.Forms.Button buttonSetHookStart;
        private System.Windows.Forms.Button buttonSetHookLen;
        private System.Windows.Forms.Button buttonSetOutro;
        private System.Windows.Forms.Button buttonSetSegue;
        private System.Windows.Forms.Button pictureBox_CuePlay;
        private System.Windows.Forms.Button pictureBox_CueMarker;
        private System.Windows.Forms.Button pictureBox_OverlapMarker;
        private System.Windows.Forms.Button pictureBox_OverlapPlay;
        private System.Windows.Forms.Button pictureBox_IntroPlay;
        private System.Windows.Forms.Button pictureBox_IntroMarker;
        private System.Windows.Forms.Button pictureBox_OutroMarker;
        private System.Windows.Forms.Button pictureBox_OutroPlay;
        private System.Windows.Forms.Button pictureBox_HookLenMarker;
        private System.Windows.Forms.Button pictureBox_HookLenPlay;
        private System.Windows.Forms.Button pictureBox_HookMarker;
        private System.Windows.Forms.Button pictureBox_HookPlay;
        private System.Windows.Forms.Button pictureBox_SeguePlay;
        private System.Windows.Forms.Button pictureBox_SegueMarker;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem audioDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dBLevelsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem spectralDisplaysToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem modesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.TrackBar trackBarSpectral_Intensity;
        private System.Windows.Forms.ToolStripMenuItem dBSpectralToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem spectralToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitWaveSpectralToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem argoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bluesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem greyscaleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem greyscaleInvertedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem greensToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem infernoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loporaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem magmaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem plasmaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem turboToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viridisToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem registerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendFeedbacnkToolStripMenuItem;
        private System.Windows.Forms.PictureBox pictureBox_ScottPlot_Mouse_Cursor;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_Cursor;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_Playhead;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelMessage;
        private System.Windows.Forms.Label label_WelcomeText;
        private System.Windows.Forms.ToolStripMenuItem fullSongToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem introModeToolStripMenuItem;
        private System.Windows.Forms.CheckBox checkBox_includeSubFolders;
        /// <summary>
        /// Custom wave display control, separate from the formsPlot2 plot.
        /// </summary>
        private CustomWaveViewer customWaveViewer1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonRemoveTimeIntro;
        private System.Windows.Forms.Button buttonRemoveTimeOverLap;
        private System.Windows.Forms.Button buttonRemoveTimeCue;
        private System.Windows.Forms.Button buttonRemoveTimeHookStart;
        private System.Windows.Forms.Button buttonRemoveTimeHookLen;
        private System.Windows.Forms.Button buttonRemoveTimeOutro;
        private System.Windows.Forms.Button buttonRemoveTimeSegue;
        private System.Windows.Forms.TextBox textBox_AlbumName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Button buttonPreviousFile;
        private System.Windows.Forms.Button buttonNextFile;
        /// <summary>
        /// Public, unlike most designer controls, so code outside this class can read and change
        /// the file grid directly.
        /// </summary>
        public System.Windows.Forms.DataGridView dataGridView_MAIN_Filelist;
        /// <summary>
        /// The cue time boxes are public, so other classes can set cue values that then raise the
        /// TextChanged handlers attached in the constructor.
        /// </summary>
        public System.Windows.Forms.TextBox itemText_Cue;
        public System.Windows.Forms.TextBox itemText_CueOverLap;
        public System.Windows.Forms.TextBox itemText_Intro;
        public System.Windows.Forms.TextBox itemText_HookStart;
        public System.Windows.Forms.TextBox itemText_HookLen;
        public System.Windows.Forms.TextBox itemText_Outro;
        public System.Windows.Forms.TextBox itemText_Segue;
        /// <summary>
        /// Public save button, reachable from outside the form like the cue boxes above.
        /// </summary>
        public System.Windows.Forms.Button button_APE_SaveData;
        private System.Windows.Forms.ComboBox cmbDirectoryPath;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem metadataExchangeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem1;
        private System.Windows.Forms.Button buttonExportList;
        private System.Windows.Forms.Button buttonScanFiles;
        private System.Windows.Forms.Button buttonSaveAdjustments;
        private System.Windows.Forms.Button btnToggleEdit;
        private System.Windows.Forms.ToolStripMenuItem dayPartTemplatesToolStripMenuItem;
        private System.Windows.Forms.Button buttonSelectAll;
        private System.Windows.Forms.Button buttonSelectNone;
        private System.Windows.Forms.Button buttonInvertSelection;
        private System.Windows.Forms.Button buttonMetadata;
        private System.Windows.Forms.Button buttonExpand;
        private System.Windows.Forms.CheckBox checkBoxCrossFadeSegueDB;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button buttonTreeViews;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button playFromStartButton;
        /// <summary>
        /// The grid's columns, in declaration order; CueColumns in the Opening handler is looked up
        /// by the Name of these columns.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnSelect;
        private System.Windows.Forms.DataGridViewImageColumn ColumnStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSPLTagVersion;
        private System.Windows.Forms.DataGridViewImageColumn ColumnDayPartImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDateFrom;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDateTo;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Filename;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Title;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Artist;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Album;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Length;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Cue;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Overlap;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Intro;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_HookStart;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_HookLength;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Outro;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Segue;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_SegueDB;
        private System.Windows.Forms.DataGridViewTextBoxColumn _main_Full_Path;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnErrorComment;
        /// <summary>
        /// The file id column, which can be filled from the nextFileId counter above.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFileID;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnOriginalxRestrictionsHex;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTagSystem;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSource;
        private System.Windows.Forms.Button buttonRemoveSelectedFiles;
        private System.Windows.Forms.Button buttonSaveList;
        private System.Windows.Forms.Button buttonLoadList;
        private System.Windows.Forms.Button buttonReloadData;
        private System.Windows.Forms.ToolStripMenuItem sendBETAFeedbackToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TrackBar trackBarSpectralWaveMix;
        private System.Windows.Forms.Button playButtonFromPlayhead;
        /// <summary>
        /// Button that adds files from the RadioDJ source into the list.
        /// </summary>
        private System.Windows.Forms.Button buttonAddFromRadioDJ;
        #endregion

    }
}

namespace VisualSegueEditorv2
{
    partial class Form1
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A small one-colour status image for imageList1 (there is no art for the row icons).
        /// Index 0 is fully transparent, so it shows nothing.
        /// </summary>
        private static System.Drawing.Bitmap CreateStatusImage(System.Drawing.Color color)
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.Clear(System.Drawing.Color.Transparent);
                if (color.A != 0)
                {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
                    {
                        graphics.FillEllipse(brush, 2, 2, 11, 11);
                    }
                }
            }
            return bitmap;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.formsPlot2 = new ScottPlot.WinForms.FormsPlot();
            this.pictureBox_ScottPlot_Mouse_Cursor = new System.Windows.Forms.PictureBox();
            this.customWaveViewer1 = new CustomWaveViewer();
            this.label_WelcomeText = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.trackBarSpectral_Intensity = new System.Windows.Forms.TrackBar();
            this.label7 = new System.Windows.Forms.Label();
            this.trackBarSpectralWaveMix = new System.Windows.Forms.TrackBar();
            this.checkBox_LoadWave = new System.Windows.Forms.CheckBox();
            this.playButton = new System.Windows.Forms.Button();
            this.pauseButton = new System.Windows.Forms.Button();
            this.buttonPlayHook = new System.Windows.Forms.Button();
            this.buttonPlayHookLoop = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.playFromStartButton = new System.Windows.Forms.Button();
            this.playButtonFromPlayhead = new System.Windows.Forms.Button();
            this.button_APE_SaveData = new System.Windows.Forms.Button();
            this.buttonPreviousFile = new System.Windows.Forms.Button();
            this.buttonNextFile = new System.Windows.Forms.Button();
            this.checkBoxCrossFadeSegueDB = new System.Windows.Forms.CheckBox();
            this.button2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_SongTitle = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_ArtistName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox_AlbumName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_CurrentFile = new System.Windows.Forms.TextBox();
            this.label_Name_Cue = new System.Windows.Forms.Label();
            this.itemText_Cue = new System.Windows.Forms.TextBox();
            this.buttonSetCue = new System.Windows.Forms.Button();
            this.pictureBox_CueMarker = new System.Windows.Forms.Button();
            this.pictureBox_CuePlay = new System.Windows.Forms.Button();
            this.buttonRemoveTimeCue = new System.Windows.Forms.Button();
            this.label_Name_CueOverLap = new System.Windows.Forms.Label();
            this.itemText_CueOverLap = new System.Windows.Forms.TextBox();
            this.buttonSetOverlap = new System.Windows.Forms.Button();
            this.pictureBox_OverlapMarker = new System.Windows.Forms.Button();
            this.pictureBox_OverlapPlay = new System.Windows.Forms.Button();
            this.buttonRemoveTimeOverLap = new System.Windows.Forms.Button();
            this.label_Name_Intro = new System.Windows.Forms.Label();
            this.itemText_Intro = new System.Windows.Forms.TextBox();
            this.buttonSetIntro = new System.Windows.Forms.Button();
            this.pictureBox_IntroMarker = new System.Windows.Forms.Button();
            this.pictureBox_IntroPlay = new System.Windows.Forms.Button();
            this.buttonRemoveTimeIntro = new System.Windows.Forms.Button();
            this.label_Name_HookStart = new System.Windows.Forms.Label();
            this.itemText_HookStart = new System.Windows.Forms.TextBox();
            this.buttonSetHookStart = new System.Windows.Forms.Button();
            this.pictureBox_HookMarker = new System.Windows.Forms.Button();
            this.pictureBox_HookPlay = new System.Windows.Forms.Button();
            this.buttonRemoveTimeHookStart = new System.Windows.Forms.Button();
            this.label_Name_HookLen = new System.Windows.Forms.Label();
            this.itemText_HookLen = new System.Windows.Forms.TextBox();
            this.buttonSetHookLen = new System.Windows.Forms.Button();
            this.pictureBox_HookLenMarker = new System.Windows.Forms.Button();
            this.pictureBox_HookLenPlay = new System.Windows.Forms.Button();
            this.buttonRemoveTimeHookLen = new System.Windows.Forms.Button();
            this.label_Name_Outro = new System.Windows.Forms.Label();
            this.itemText_Outro = new System.Windows.Forms.TextBox();
            this.buttonSetOutro = new System.Windows.Forms.Button();
            this.pictureBox_OutroMarker = new System.Windows.Forms.Button();
            this.pictureBox_OutroPlay = new System.Windows.Forms.Button();
            this.buttonRemoveTimeOutro = new System.Windows.Forms.Button();
            this.label_Name_Segue = new System.Windows.Forms.Label();
            this.itemText_Segue = new System.Windows.Forms.TextBox();
            this.buttonSetSegue = new System.Windows.Forms.Button();
            this.pictureBox_SegueMarker = new System.Windows.Forms.Button();
            this.pictureBox_SeguePlay = new System.Windows.Forms.Button();
            this.buttonRemoveTimeSegue = new System.Windows.Forms.Button();
            this.cmbDirectoryPath = new System.Windows.Forms.ComboBox();
            this.btnDirectoryPath = new System.Windows.Forms.Button();
            this.btnLoadDirectory = new System.Windows.Forms.Button();
            this.checkBox_includeSubFolders = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonLoadList = new System.Windows.Forms.Button();
            this.buttonSaveList = new System.Windows.Forms.Button();
            this.buttonExportList = new System.Windows.Forms.Button();
            this.buttonReloadData = new System.Windows.Forms.Button();
            this.buttonScanFiles = new System.Windows.Forms.Button();
            this.buttonMetadata = new System.Windows.Forms.Button();
            this.buttonAddFromRadioDJ = new System.Windows.Forms.Button();
            this.buttonTreeViews = new System.Windows.Forms.Button();
            this.dataGridView_MAIN_Filelist = new System.Windows.Forms.DataGridView();
            this.ColumnSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnStatus = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnSPLTagVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDayPartImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnDateFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDateTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Filename = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Title = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Artist = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Album = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Length = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Cue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Overlap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Intro = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_HookStart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_HookLength = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Outro = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Segue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_SegueDB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._main_Full_Path = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnErrorComment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFileID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnOriginalxRestrictionsHex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTagSystem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_Filter = new System.Windows.Forms.TextBox();
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.buttonSelectNone = new System.Windows.Forms.Button();
            this.buttonInvertSelection = new System.Windows.Forms.Button();
            this.buttonRemoveSelectedFiles = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.btnToggleEdit = new System.Windows.Forms.Button();
            this.buttonSaveAdjustments = new System.Windows.Forms.Button();
            this.buttonExpand = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dBLevelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dBSpectralToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spectralToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitWaveSpectralToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spectralDisplaysToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.argoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bluesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.greyscaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.greyscaleInvertedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.greensToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infernoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loporaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.magmaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plasmaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.turboToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viridisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullSongToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.introModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.audioDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.metadataExchangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.dayPartTemplatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendFeedbacnkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendBETAFeedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar2 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_Cursor = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_Playhead = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer30Seconds = new System.Windows.Forms.Timer(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.formsPlot2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ScottPlot_Mouse_Cursor)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpectral_Intensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpectralWaveMix)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_MAIN_Filelist)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // formsPlot2
            //
            this.formsPlot2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.formsPlot2.Controls.Add(this.pictureBox_ScottPlot_Mouse_Cursor);
            this.formsPlot2.Enabled = false;
            this.formsPlot2.Location = new System.Drawing.Point(0, 27);
            this.formsPlot2.Name = "formsPlot2";
            this.formsPlot2.Size = new System.Drawing.Size(1230, 409);
            this.formsPlot2.TabIndex = 0;
            this.formsPlot2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.formsPlot2_KeyUp);
            this.formsPlot2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.formsPlot2_MouseDown);
            this.formsPlot2.MouseEnter += (s, e) => this.formsPlot2_MouseEnter(s, e as System.Windows.Forms.MouseEventArgs);
            this.formsPlot2.MouseHover += new System.EventHandler(this.formsPlot2_MouseHover);
            //
            // pictureBox_ScottPlot_Mouse_Cursor
            //
            this.pictureBox_ScottPlot_Mouse_Cursor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox_ScottPlot_Mouse_Cursor.BackColor = System.Drawing.Color.Red;
            this.pictureBox_ScottPlot_Mouse_Cursor.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_ScottPlot_Mouse_Cursor.Name = "pictureBox_ScottPlot_Mouse_Cursor";
            this.pictureBox_ScottPlot_Mouse_Cursor.Size = new System.Drawing.Size(2, 409);
            this.pictureBox_ScottPlot_Mouse_Cursor.TabIndex = 0;
            this.pictureBox_ScottPlot_Mouse_Cursor.TabStop = false;
            this.pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
            this.pictureBox_ScottPlot_Mouse_Cursor.Click += new System.EventHandler(this.pictureBox_ScottPlot_Mouse_Cursor_Click);
            //
            // customWaveViewer1
            //
            this.customWaveViewer1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customWaveViewer1.Location = new System.Drawing.Point(0, 27);
            this.customWaveViewer1.Name = "customWaveViewer1";
            this.customWaveViewer1.Size = new System.Drawing.Size(1230, 409);
            this.customWaveViewer1.TabIndex = 1;
            this.customWaveViewer1.TabStop = false;
            this.customWaveViewer1.Visible = false;
            this.customWaveViewer1.Click += new System.EventHandler(this.customWaveViewer1_Click);
            this.customWaveViewer1.Load += new System.EventHandler(this.customWaveViewer1_Load);
            this.customWaveViewer1.MouseLeave += new System.EventHandler(this.customWaveViewer1_OnMouseLeave);
            //
            // label_WelcomeText
            //
            this.label_WelcomeText.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label_WelcomeText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(7)))), ((int)(((byte)(38)))), ((int)(((byte)(59)))));
            this.label_WelcomeText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_WelcomeText.ForeColor = System.Drawing.Color.White;
            this.label_WelcomeText.Location = new System.Drawing.Point(315, 196);
            this.label_WelcomeText.Name = "label_WelcomeText";
            this.label_WelcomeText.Size = new System.Drawing.Size(600, 70);
            this.label_WelcomeText.TabIndex = 2;
            this.label_WelcomeText.Text = "Welcome to the segue editor\r\nAdd files to the list below, then double-click a file to open it.";
            this.label_WelcomeText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_WelcomeText.Click += new System.EventHandler(this.label_WelcomeText_Click);
            //
            // groupBox1
            //
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.trackBarSpectral_Intensity);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.trackBarSpectralWaveMix);
            this.groupBox1.Controls.Add(this.checkBox_LoadWave);
            this.groupBox1.Location = new System.Drawing.Point(1234, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(146, 200);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Display";
            //
            // label5
            //
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(95, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Spectral intensity";
            //
            // trackBarSpectral_Intensity
            //
            this.trackBarSpectral_Intensity.Location = new System.Drawing.Point(6, 38);
            this.trackBarSpectral_Intensity.Maximum = 20;
            this.trackBarSpectral_Intensity.Minimum = 1;
            this.trackBarSpectral_Intensity.Name = "trackBarSpectral_Intensity";
            this.trackBarSpectral_Intensity.Size = new System.Drawing.Size(134, 45);
            this.trackBarSpectral_Intensity.TabIndex = 1;
            this.trackBarSpectral_Intensity.TickFrequency = 2;
            this.trackBarSpectral_Intensity.Value = 3;
            this.trackBarSpectral_Intensity.Scroll += new System.EventHandler(this.trackBarSpectral_Intensity_Scroll);
            //
            // label7
            //
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 90);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(106, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "Wave / spectral mix";
            this.label7.Click += new System.EventHandler(this.label7_Click);
            //
            // trackBarSpectralWaveMix
            //
            this.trackBarSpectralWaveMix.LargeChange = 10;
            this.trackBarSpectralWaveMix.Location = new System.Drawing.Point(6, 108);
            this.trackBarSpectralWaveMix.Maximum = 100;
            this.trackBarSpectralWaveMix.Name = "trackBarSpectralWaveMix";
            this.trackBarSpectralWaveMix.Size = new System.Drawing.Size(134, 45);
            this.trackBarSpectralWaveMix.SmallChange = 5;
            this.trackBarSpectralWaveMix.TabIndex = 3;
            this.trackBarSpectralWaveMix.TickFrequency = 10;
            this.trackBarSpectralWaveMix.Value = 50;
            this.trackBarSpectralWaveMix.Scroll += new System.EventHandler(this.trackBarSpectralWaveMix_Scroll);
            this.trackBarSpectralWaveMix.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarSpectralWaveMix_MouseUp);
            //
            // checkBox_LoadWave
            //
            this.checkBox_LoadWave.AutoSize = true;
            this.checkBox_LoadWave.Checked = true;
            this.checkBox_LoadWave.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_LoadWave.Location = new System.Drawing.Point(8, 166);
            this.checkBox_LoadWave.Name = "checkBox_LoadWave";
            this.checkBox_LoadWave.Size = new System.Drawing.Size(98, 17);
            this.checkBox_LoadWave.TabIndex = 4;
            this.checkBox_LoadWave.Text = "Load waveform";
            this.checkBox_LoadWave.UseVisualStyleBackColor = true;
            this.checkBox_LoadWave.CheckedChanged += new System.EventHandler(this.checkBox_LoadWave_CheckedChanged);
            //
            // label1
            //
            this.label1.Location = new System.Drawing.Point(426, 440);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 20);
            this.label1.TabIndex = 4;
            this.label1.Text = "Title";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            //
            // textBox_SongTitle
            //
            this.textBox_SongTitle.Enabled = false;
            this.textBox_SongTitle.Location = new System.Drawing.Point(468, 440);
            this.textBox_SongTitle.Name = "textBox_SongTitle";
            this.textBox_SongTitle.Size = new System.Drawing.Size(296, 20);
            this.textBox_SongTitle.TabIndex = 5;
            this.textBox_SongTitle.TextChanged += new System.EventHandler(this.textBox_SongTitle_TextChanged);
            //
            // label2
            //
            this.label2.Location = new System.Drawing.Point(766, 440);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 20);
            this.label2.TabIndex = 6;
            this.label2.Text = "Artist";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label2.Click += new System.EventHandler(this.label2_Click);
            //
            // textBox_ArtistName
            //
            this.textBox_ArtistName.Enabled = false;
            this.textBox_ArtistName.Location = new System.Drawing.Point(820, 440);
            this.textBox_ArtistName.Name = "textBox_ArtistName";
            this.textBox_ArtistName.Size = new System.Drawing.Size(250, 20);
            this.textBox_ArtistName.TabIndex = 7;
            this.textBox_ArtistName.TextChanged += new System.EventHandler(this.textBox_ArtistName_TextChanged);
            //
            // label6
            //
            this.label6.Location = new System.Drawing.Point(1070, 440);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(50, 20);
            this.label6.TabIndex = 8;
            this.label6.Text = "Album";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // textBox_AlbumName
            //
            this.textBox_AlbumName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_AlbumName.Enabled = false;
            this.textBox_AlbumName.Location = new System.Drawing.Point(1122, 440);
            this.textBox_AlbumName.Name = "textBox_AlbumName";
            this.textBox_AlbumName.Size = new System.Drawing.Size(258, 20);
            this.textBox_AlbumName.TabIndex = 9;
            this.textBox_AlbumName.TextChanged += new System.EventHandler(this.textBox_AlbumName_TextChanged);
            //
            // label3
            //
            this.label3.Location = new System.Drawing.Point(426, 466);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 20);
            this.label3.TabIndex = 10;
            this.label3.Text = "File";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label3.Click += new System.EventHandler(this.label3_Click);
            //
            // textBox_CurrentFile
            //
            this.textBox_CurrentFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_CurrentFile.Enabled = false;
            this.textBox_CurrentFile.Location = new System.Drawing.Point(468, 466);
            this.textBox_CurrentFile.Name = "textBox_CurrentFile";
            this.textBox_CurrentFile.ReadOnly = true;
            this.textBox_CurrentFile.Size = new System.Drawing.Size(912, 20);
            this.textBox_CurrentFile.TabIndex = 11;
            this.textBox_CurrentFile.TextChanged += new System.EventHandler(this.textBox_CurrentFile_TextChanged);
            //
            // playFromStartButton
            //
            this.playFromStartButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.playFromStartButton.Enabled = false;
            this.playFromStartButton.Location = new System.Drawing.Point(468, 492);
            this.playFromStartButton.Name = "playFromStartButton";
            this.playFromStartButton.Size = new System.Drawing.Size(110, 26);
            this.playFromStartButton.TabIndex = 12;
            this.playFromStartButton.Text = "Play from Start";
            this.playFromStartButton.UseVisualStyleBackColor = false;
            this.playFromStartButton.Click += new System.EventHandler(this.playFromStartButton_Click);
            //
            // playButton
            //
            this.playButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.playButton.Enabled = false;
            this.playButton.Location = new System.Drawing.Point(582, 492);
            this.playButton.Name = "playButton";
            this.playButton.Size = new System.Drawing.Size(100, 26);
            this.playButton.TabIndex = 13;
            this.playButton.Text = "Play from Cue";
            this.playButton.UseVisualStyleBackColor = false;
            this.playButton.Click += new System.EventHandler(this.playButton_Click);
            //
            // playButtonFromPlayhead
            //
            this.playButtonFromPlayhead.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.playButtonFromPlayhead.Enabled = false;
            this.playButtonFromPlayhead.Location = new System.Drawing.Point(686, 492);
            this.playButtonFromPlayhead.Name = "playButtonFromPlayhead";
            this.playButtonFromPlayhead.Size = new System.Drawing.Size(130, 26);
            this.playButtonFromPlayhead.TabIndex = 14;
            this.playButtonFromPlayhead.Text = "Play from Playhead";
            this.playButtonFromPlayhead.UseVisualStyleBackColor = false;
            this.playButtonFromPlayhead.Click += new System.EventHandler(this.playButtonFromPlayhead_Click);
            //
            // pauseButton
            //
            this.pauseButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.pauseButton.Enabled = false;
            this.pauseButton.Location = new System.Drawing.Point(820, 492);
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.Size = new System.Drawing.Size(70, 26);
            this.pauseButton.TabIndex = 15;
            this.pauseButton.Text = "Pause";
            this.pauseButton.UseVisualStyleBackColor = false;
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            //
            // buttonStop
            //
            this.buttonStop.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(894, 492);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(70, 26);
            this.buttonStop.TabIndex = 16;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = false;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            //
            // buttonPlayHook
            //
            this.buttonPlayHook.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonPlayHook.Enabled = false;
            this.buttonPlayHook.Location = new System.Drawing.Point(968, 492);
            this.buttonPlayHook.Name = "buttonPlayHook";
            this.buttonPlayHook.Size = new System.Drawing.Size(85, 26);
            this.buttonPlayHook.TabIndex = 17;
            this.buttonPlayHook.Text = "Play Hook";
            this.buttonPlayHook.UseVisualStyleBackColor = false;
            this.buttonPlayHook.Click += new System.EventHandler(this.buttonPlayHook_Click);
            //
            // buttonPlayHookLoop
            //
            this.buttonPlayHookLoop.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonPlayHookLoop.Enabled = false;
            this.buttonPlayHookLoop.Location = new System.Drawing.Point(1057, 492);
            this.buttonPlayHookLoop.Name = "buttonPlayHookLoop";
            this.buttonPlayHookLoop.Size = new System.Drawing.Size(85, 26);
            this.buttonPlayHookLoop.TabIndex = 18;
            this.buttonPlayHookLoop.Text = "Loop Hook";
            this.buttonPlayHookLoop.UseVisualStyleBackColor = false;
            this.buttonPlayHookLoop.Click += new System.EventHandler(this.buttonPlayHookLoop_Click);
            //
            // button_APE_SaveData
            //
            this.button_APE_SaveData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_APE_SaveData.BackColor = System.Drawing.SystemColors.Control;
            this.button_APE_SaveData.Enabled = false;
            this.button_APE_SaveData.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_APE_SaveData.Location = new System.Drawing.Point(1250, 492);
            this.button_APE_SaveData.Name = "button_APE_SaveData";
            this.button_APE_SaveData.Size = new System.Drawing.Size(130, 54);
            this.button_APE_SaveData.TabIndex = 19;
            this.button_APE_SaveData.Text = "Save Changes";
            this.button_APE_SaveData.UseVisualStyleBackColor = false;
            this.button_APE_SaveData.Click += new System.EventHandler(this.button_APE_SaveDate_Click);
            //
            // buttonPreviousFile
            //
            this.buttonPreviousFile.Location = new System.Drawing.Point(468, 522);
            this.buttonPreviousFile.Name = "buttonPreviousFile";
            this.buttonPreviousFile.Size = new System.Drawing.Size(110, 24);
            this.buttonPreviousFile.TabIndex = 20;
            this.buttonPreviousFile.Text = "< Previous File";
            this.buttonPreviousFile.UseVisualStyleBackColor = true;
            this.buttonPreviousFile.Click += new System.EventHandler(this.pictureBoxPreviousFile_Click);
            //
            // buttonNextFile
            //
            this.buttonNextFile.Location = new System.Drawing.Point(582, 522);
            this.buttonNextFile.Name = "buttonNextFile";
            this.buttonNextFile.Size = new System.Drawing.Size(100, 24);
            this.buttonNextFile.TabIndex = 21;
            this.buttonNextFile.Text = "Next File >";
            this.buttonNextFile.UseVisualStyleBackColor = true;
            this.buttonNextFile.Click += new System.EventHandler(this.pictureBoxNextFile_Click);
            //
            // checkBoxCrossFadeSegueDB
            //
            this.checkBoxCrossFadeSegueDB.AutoSize = true;
            this.checkBoxCrossFadeSegueDB.Location = new System.Drawing.Point(700, 526);
            this.checkBoxCrossFadeSegueDB.Name = "checkBoxCrossFadeSegueDB";
            this.checkBoxCrossFadeSegueDB.Size = new System.Drawing.Size(74, 17);
            this.checkBoxCrossFadeSegueDB.TabIndex = 22;
            this.checkBoxCrossFadeSegueDB.Text = "Crossfade";
            this.checkBoxCrossFadeSegueDB.UseVisualStyleBackColor = true;
            this.checkBoxCrossFadeSegueDB.CheckedChanged += new System.EventHandler(this.checkBoxCrossFadeSegueDB_CheckedChanged);
            //
            // button2
            //
            this.button2.Location = new System.Drawing.Point(820, 522);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(180, 24);
            this.button2.TabIndex = 23;
            this.button2.Text = "Apply Crossfade to Ticked";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click_1);
            //
            // label_Name_Cue
            //
            this.label_Name_Cue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
            this.label_Name_Cue.Location = new System.Drawing.Point(4, 438);
            this.label_Name_Cue.Name = "label_Name_Cue";
            this.label_Name_Cue.Size = new System.Drawing.Size(80, 21);
            this.label_Name_Cue.TabIndex = 24;
            this.label_Name_Cue.Text = "Cue";
            this.label_Name_Cue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // itemText_Cue
            //
            this.itemText_Cue.Enabled = false;
            this.itemText_Cue.Location = new System.Drawing.Point(88, 438);
            this.itemText_Cue.Name = "itemText_Cue";
            this.itemText_Cue.Size = new System.Drawing.Size(92, 20);
            this.itemText_Cue.TabIndex = 25;
            //
            // buttonSetCue
            //
            this.buttonSetCue.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonSetCue.Enabled = false;
            this.buttonSetCue.Location = new System.Drawing.Point(184, 438);
            this.buttonSetCue.Name = "buttonSetCue";
            this.buttonSetCue.Size = new System.Drawing.Size(48, 22);
            this.buttonSetCue.TabIndex = 26;
            this.buttonSetCue.Text = "Set";
            this.buttonSetCue.UseVisualStyleBackColor = false;
            this.buttonSetCue.Click += new System.EventHandler(this.buttonSetCue_Click);
            //
            // pictureBox_CueMarker
            //
            this.pictureBox_CueMarker.Enabled = false;
            this.pictureBox_CueMarker.Location = new System.Drawing.Point(235, 438);
            this.pictureBox_CueMarker.Name = "pictureBox_CueMarker";
            this.pictureBox_CueMarker.Size = new System.Drawing.Size(58, 22);
            this.pictureBox_CueMarker.TabIndex = 27;
            this.pictureBox_CueMarker.Text = "Mark";
            this.pictureBox_CueMarker.UseVisualStyleBackColor = true;
            this.pictureBox_CueMarker.Click += new System.EventHandler(this.pictureBox_CueMarker_Click);
            //
            // pictureBox_CuePlay
            //
            this.pictureBox_CuePlay.Enabled = false;
            this.pictureBox_CuePlay.Location = new System.Drawing.Point(296, 438);
            this.pictureBox_CuePlay.Name = "pictureBox_CuePlay";
            this.pictureBox_CuePlay.Size = new System.Drawing.Size(56, 22);
            this.pictureBox_CuePlay.TabIndex = 28;
            this.pictureBox_CuePlay.Text = "Play";
            this.pictureBox_CuePlay.UseVisualStyleBackColor = true;
            this.pictureBox_CuePlay.Click += new System.EventHandler(this.pictureBox_CuePlay_Click);
            //
            // buttonRemoveTimeCue
            //
            this.buttonRemoveTimeCue.Enabled = false;
            this.buttonRemoveTimeCue.Location = new System.Drawing.Point(355, 438);
            this.buttonRemoveTimeCue.Name = "buttonRemoveTimeCue";
            this.buttonRemoveTimeCue.Size = new System.Drawing.Size(60, 22);
            this.buttonRemoveTimeCue.TabIndex = 29;
            this.buttonRemoveTimeCue.Text = "Clear";
            this.buttonRemoveTimeCue.UseVisualStyleBackColor = true;
            this.buttonRemoveTimeCue.Click += new System.EventHandler(this.buttonRemoveTime_Click);
            //
            // label_Name_CueOverLap
            //
            this.label_Name_CueOverLap.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
            this.label_Name_CueOverLap.Location = new System.Drawing.Point(4, 460);
            this.label_Name_CueOverLap.Name = "label_Name_CueOverLap";
            this.label_Name_CueOverLap.Size = new System.Drawing.Size(80, 21);
            this.label_Name_CueOverLap.TabIndex = 30;
            this.label_Name_CueOverLap.Text = "Overlap";
            this.label_Name_CueOverLap.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // itemText_CueOverLap
            //
            this.itemText_CueOverLap.Enabled = false;
            this.itemText_CueOverLap.Location = new System.Drawing.Point(88, 460);
            this.itemText_CueOverLap.Name = "itemText_CueOverLap";
            this.itemText_CueOverLap.Size = new System.Drawing.Size(92, 20);
            this.itemText_CueOverLap.TabIndex = 31;
            //
            // buttonSetOverlap
            //
            this.buttonSetOverlap.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonSetOverlap.Enabled = false;
            this.buttonSetOverlap.Location = new System.Drawing.Point(184, 460);
            this.buttonSetOverlap.Name = "buttonSetOverlap";
            this.buttonSetOverlap.Size = new System.Drawing.Size(48, 22);
            this.buttonSetOverlap.TabIndex = 32;
            this.buttonSetOverlap.Text = "Set";
            this.buttonSetOverlap.UseVisualStyleBackColor = false;
            this.buttonSetOverlap.Click += new System.EventHandler(this.buttonSetOverlap_Click);
            //
            // pictureBox_OverlapMarker
            //
            this.pictureBox_OverlapMarker.Enabled = false;
            this.pictureBox_OverlapMarker.Location = new System.Drawing.Point(235, 460);
            this.pictureBox_OverlapMarker.Name = "pictureBox_OverlapMarker";
            this.pictureBox_OverlapMarker.Size = new System.Drawing.Size(58, 22);
            this.pictureBox_OverlapMarker.TabIndex = 33;
            this.pictureBox_OverlapMarker.Text = "Mark";
            this.pictureBox_OverlapMarker.UseVisualStyleBackColor = true;
            this.pictureBox_OverlapMarker.Click += new System.EventHandler(this.pictureBox_OverlapMarker_Click);
            //
            // pictureBox_OverlapPlay
            //
            this.pictureBox_OverlapPlay.Enabled = false;
            this.pictureBox_OverlapPlay.Location = new System.Drawing.Point(296, 460);
            this.pictureBox_OverlapPlay.Name = "pictureBox_OverlapPlay";
            this.pictureBox_OverlapPlay.Size = new System.Drawing.Size(56, 22);
            this.pictureBox_OverlapPlay.TabIndex = 34;
            this.pictureBox_OverlapPlay.Text = "Play";
            this.pictureBox_OverlapPlay.UseVisualStyleBackColor = true;
            this.pictureBox_OverlapPlay.Click += new System.EventHandler(this.pictureBox_OverlapPlay_Click);
            //
            // buttonRemoveTimeOverLap
            //
            this.buttonRemoveTimeOverLap.Enabled = false;
            this.buttonRemoveTimeOverLap.Location = new System.Drawing.Point(355, 460);
            this.buttonRemoveTimeOverLap.Name = "buttonRemoveTimeOverLap";
            this.buttonRemoveTimeOverLap.Size = new System.Drawing.Size(60, 22);
            this.buttonRemoveTimeOverLap.TabIndex = 35;
            this.buttonRemoveTimeOverLap.Text = "Clear";
            this.buttonRemoveTimeOverLap.UseVisualStyleBackColor = true;
            this.buttonRemoveTimeOverLap.Click += new System.EventHandler(this.buttonRemoveTime_Click);
            //
            // label_Name_Intro
            //
            this.label_Name_Intro.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
            this.label_Name_Intro.Location = new System.Drawing.Point(4, 482);
            this.label_Name_Intro.Name = "label_Name_Intro";
            this.label_Name_Intro.Size = new System.Drawing.Size(80, 21);
            this.label_Name_Intro.TabIndex = 36;
            this.label_Name_Intro.Text = "Intro";
            this.label_Name_Intro.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // itemText_Intro
            //
            this.itemText_Intro.Enabled = false;
            this.itemText_Intro.Location = new System.Drawing.Point(88, 482);
            this.itemText_Intro.Name = "itemText_Intro";
            this.itemText_Intro.Size = new System.Drawing.Size(92, 20);
            this.itemText_Intro.TabIndex = 37;
            this.itemText_Intro.TextChanged += new System.EventHandler(this.itemText_Intro_TextChanged_1);
            //
            // buttonSetIntro
            //
            this.buttonSetIntro.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonSetIntro.Enabled = false;
            this.buttonSetIntro.Location = new System.Drawing.Point(184, 482);
            this.buttonSetIntro.Name = "buttonSetIntro";
            this.buttonSetIntro.Size = new System.Drawing.Size(48, 22);
            this.buttonSetIntro.TabIndex = 38;
            this.buttonSetIntro.Text = "Set";
            this.buttonSetIntro.UseVisualStyleBackColor = false;
            this.buttonSetIntro.Click += new System.EventHandler(this.buttonSetIntro_Click);
            //
            // pictureBox_IntroMarker
            //
            this.pictureBox_IntroMarker.Enabled = false;
            this.pictureBox_IntroMarker.Location = new System.Drawing.Point(235, 482);
            this.pictureBox_IntroMarker.Name = "pictureBox_IntroMarker";
            this.pictureBox_IntroMarker.Size = new System.Drawing.Size(58, 22);
            this.pictureBox_IntroMarker.TabIndex = 39;
            this.pictureBox_IntroMarker.Text = "Mark";
            this.pictureBox_IntroMarker.UseVisualStyleBackColor = true;
            this.pictureBox_IntroMarker.Click += new System.EventHandler(this.pictureBox_IntroMarker_Click);
            //
            // pictureBox_IntroPlay
            //
            this.pictureBox_IntroPlay.Enabled = false;
            this.pictureBox_IntroPlay.Location = new System.Drawing.Point(296, 482);
            this.pictureBox_IntroPlay.Name = "pictureBox_IntroPlay";
            this.pictureBox_IntroPlay.Size = new System.Drawing.Size(56, 22);
            this.pictureBox_IntroPlay.TabIndex = 40;
            this.pictureBox_IntroPlay.Text = "Play";
            this.pictureBox_IntroPlay.UseVisualStyleBackColor = true;
            this.pictureBox_IntroPlay.Click += new System.EventHandler(this.pictureBox_IntroPlay_Click);
            //
            // buttonRemoveTimeIntro
            //
            this.buttonRemoveTimeIntro.Enabled = false;
            this.buttonRemoveTimeIntro.Location = new System.Drawing.Point(355, 482);
            this.buttonRemoveTimeIntro.Name = "buttonRemoveTimeIntro";
            this.buttonRemoveTimeIntro.Size = new System.Drawing.Size(60, 22);
            this.buttonRemoveTimeIntro.TabIndex = 41;
            this.buttonRemoveTimeIntro.Text = "Clear";
            this.buttonRemoveTimeIntro.UseVisualStyleBackColor = true;
            this.buttonRemoveTimeIntro.Click += new System.EventHandler(this.buttonRemoveTime_Click);
            //
            // label_Name_HookStart
            //
            this.label_Name_HookStart.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
            this.label_Name_HookStart.Location = new System.Drawing.Point(4, 504);
            this.label_Name_HookStart.Name = "label_Name_HookStart";
            this.label_Name_HookStart.Size = new System.Drawing.Size(80, 21);
            this.label_Name_HookStart.TabIndex = 42;
            this.label_Name_HookStart.Text = "Hook Start";
            this.label_Name_HookStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_Name_HookStart.Click += new System.EventHandler(this.label_Name_HookStart_Click);
            //
            // itemText_HookStart
            //
            this.itemText_HookStart.Enabled = false;
            this.itemText_HookStart.Location = new System.Drawing.Point(88, 504);
            this.itemText_HookStart.Name = "itemText_HookStart";
            this.itemText_HookStart.Size = new System.Drawing.Size(92, 20);
            this.itemText_HookStart.TabIndex = 43;
            this.itemText_HookStart.TextChanged += new System.EventHandler(this.itemText_HookStart_TextChanged_1);
            //
            // buttonSetHookStart
            //
            this.buttonSetHookStart.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonSetHookStart.Enabled = false;
            this.buttonSetHookStart.Location = new System.Drawing.Point(184, 504);
            this.buttonSetHookStart.Name = "buttonSetHookStart";
            this.buttonSetHookStart.Size = new System.Drawing.Size(48, 22);
            this.buttonSetHookStart.TabIndex = 44;
            this.buttonSetHookStart.Text = "Set";
            this.buttonSetHookStart.UseVisualStyleBackColor = false;
            this.buttonSetHookStart.Click += new System.EventHandler(this.buttonSetHookStart_Click);
            //
            // pictureBox_HookMarker
            //
            this.pictureBox_HookMarker.Enabled = false;
            this.pictureBox_HookMarker.Location = new System.Drawing.Point(235, 504);
            this.pictureBox_HookMarker.Name = "pictureBox_HookMarker";
            this.pictureBox_HookMarker.Size = new System.Drawing.Size(58, 22);
            this.pictureBox_HookMarker.TabIndex = 45;
            this.pictureBox_HookMarker.Text = "Mark";
            this.pictureBox_HookMarker.UseVisualStyleBackColor = true;
            this.pictureBox_HookMarker.Click += new System.EventHandler(this.pictureBox_HookMarker_Click);
            //
            // pictureBox_HookPlay
            //
            this.pictureBox_HookPlay.Enabled = false;
            this.pictureBox_HookPlay.Location = new System.Drawing.Point(296, 504);
            this.pictureBox_HookPlay.Name = "pictureBox_HookPlay";
            this.pictureBox_HookPlay.Size = new System.Drawing.Size(56, 22);
            this.pictureBox_HookPlay.TabIndex = 46;
            this.pictureBox_HookPlay.Text = "Play";
            this.pictureBox_HookPlay.UseVisualStyleBackColor = true;
            this.pictureBox_HookPlay.Click += new System.EventHandler(this.pictureBox_HookPlay_Click);
            //
            // buttonRemoveTimeHookStart
            //
            this.buttonRemoveTimeHookStart.Enabled = false;
            this.buttonRemoveTimeHookStart.Location = new System.Drawing.Point(355, 504);
            this.buttonRemoveTimeHookStart.Name = "buttonRemoveTimeHookStart";
            this.buttonRemoveTimeHookStart.Size = new System.Drawing.Size(60, 22);
            this.buttonRemoveTimeHookStart.TabIndex = 47;
            this.buttonRemoveTimeHookStart.Text = "Clear";
            this.buttonRemoveTimeHookStart.UseVisualStyleBackColor = true;
            this.buttonRemoveTimeHookStart.Click += new System.EventHandler(this.buttonRemoveTime_Click);
            //
            // label_Name_HookLen
            //
            this.label_Name_HookLen.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
            this.label_Name_HookLen.Location = new System.Drawing.Point(4, 526);
            this.label_Name_HookLen.Name = "label_Name_HookLen";
            this.label_Name_HookLen.Size = new System.Drawing.Size(80, 21);
            this.label_Name_HookLen.TabIndex = 48;
            this.label_Name_HookLen.Text = "Hook End";
            this.label_Name_HookLen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // itemText_HookLen
            //
            this.itemText_HookLen.Enabled = false;
            this.itemText_HookLen.Location = new System.Drawing.Point(88, 526);
            this.itemText_HookLen.Name = "itemText_HookLen";
            this.itemText_HookLen.Size = new System.Drawing.Size(92, 20);
            this.itemText_HookLen.TabIndex = 49;
            //
            // buttonSetHookLen
            //
            this.buttonSetHookLen.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonSetHookLen.Enabled = false;
            this.buttonSetHookLen.Location = new System.Drawing.Point(184, 526);
            this.buttonSetHookLen.Name = "buttonSetHookLen";
            this.buttonSetHookLen.Size = new System.Drawing.Size(48, 22);
            this.buttonSetHookLen.TabIndex = 50;
            this.buttonSetHookLen.Text = "Set";
            this.buttonSetHookLen.UseVisualStyleBackColor = false;
            this.buttonSetHookLen.Click += new System.EventHandler(this.buttonSetHookLen_Click);
            //
            // pictureBox_HookLenMarker
            //
            this.pictureBox_HookLenMarker.Enabled = false;
            this.pictureBox_HookLenMarker.Location = new System.Drawing.Point(235, 526);
            this.pictureBox_HookLenMarker.Name = "pictureBox_HookLenMarker";
            this.pictureBox_HookLenMarker.Size = new System.Drawing.Size(58, 22);
            this.pictureBox_HookLenMarker.TabIndex = 51;
            this.pictureBox_HookLenMarker.Text = "Mark";
            this.pictureBox_HookLenMarker.UseVisualStyleBackColor = true;
            this.pictureBox_HookLenMarker.Click += new System.EventHandler(this.pictureBox_HookLenMarker_Click);
            //
            // pictureBox_HookLenPlay
            //
            this.pictureBox_HookLenPlay.Enabled = false;
            this.pictureBox_HookLenPlay.Location = new System.Drawing.Point(296, 526);
            this.pictureBox_HookLenPlay.Name = "pictureBox_HookLenPlay";
            this.pictureBox_HookLenPlay.Size = new System.Drawing.Size(56, 22);
            this.pictureBox_HookLenPlay.TabIndex = 52;
            this.pictureBox_HookLenPlay.Text = "Play";
            this.pictureBox_HookLenPlay.UseVisualStyleBackColor = true;
            this.pictureBox_HookLenPlay.Click += new System.EventHandler(this.pictureBox_HookLenPlay_Click);
            //
            // buttonRemoveTimeHookLen
            //
            this.buttonRemoveTimeHookLen.Enabled = false;
            this.buttonRemoveTimeHookLen.Location = new System.Drawing.Point(355, 526);
            this.buttonRemoveTimeHookLen.Name = "buttonRemoveTimeHookLen";
            this.buttonRemoveTimeHookLen.Size = new System.Drawing.Size(60, 22);
            this.buttonRemoveTimeHookLen.TabIndex = 53;
            this.buttonRemoveTimeHookLen.Text = "Clear";
            this.buttonRemoveTimeHookLen.UseVisualStyleBackColor = true;
            this.buttonRemoveTimeHookLen.Click += new System.EventHandler(this.buttonRemoveTime_Click);
            //
            // label_Name_Outro
            //
            this.label_Name_Outro.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
            this.label_Name_Outro.Location = new System.Drawing.Point(4, 548);
            this.label_Name_Outro.Name = "label_Name_Outro";
            this.label_Name_Outro.Size = new System.Drawing.Size(80, 21);
            this.label_Name_Outro.TabIndex = 54;
            this.label_Name_Outro.Text = "Outro";
            this.label_Name_Outro.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // itemText_Outro
            //
            this.itemText_Outro.Enabled = false;
            this.itemText_Outro.Location = new System.Drawing.Point(88, 548);
            this.itemText_Outro.Name = "itemText_Outro";
            this.itemText_Outro.Size = new System.Drawing.Size(92, 20);
            this.itemText_Outro.TabIndex = 55;
            //
            // buttonSetOutro
            //
            this.buttonSetOutro.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonSetOutro.Enabled = false;
            this.buttonSetOutro.Location = new System.Drawing.Point(184, 548);
            this.buttonSetOutro.Name = "buttonSetOutro";
            this.buttonSetOutro.Size = new System.Drawing.Size(48, 22);
            this.buttonSetOutro.TabIndex = 56;
            this.buttonSetOutro.Text = "Set";
            this.buttonSetOutro.UseVisualStyleBackColor = false;
            this.buttonSetOutro.Click += new System.EventHandler(this.buttonSetOutro_Click);
            //
            // pictureBox_OutroMarker
            //
            this.pictureBox_OutroMarker.Enabled = false;
            this.pictureBox_OutroMarker.Location = new System.Drawing.Point(235, 548);
            this.pictureBox_OutroMarker.Name = "pictureBox_OutroMarker";
            this.pictureBox_OutroMarker.Size = new System.Drawing.Size(58, 22);
            this.pictureBox_OutroMarker.TabIndex = 57;
            this.pictureBox_OutroMarker.Text = "Mark";
            this.pictureBox_OutroMarker.UseVisualStyleBackColor = true;
            this.pictureBox_OutroMarker.Click += new System.EventHandler(this.pictureBox_OutroMarker_Click);
            //
            // pictureBox_OutroPlay
            //
            this.pictureBox_OutroPlay.Enabled = false;
            this.pictureBox_OutroPlay.Location = new System.Drawing.Point(296, 548);
            this.pictureBox_OutroPlay.Name = "pictureBox_OutroPlay";
            this.pictureBox_OutroPlay.Size = new System.Drawing.Size(56, 22);
            this.pictureBox_OutroPlay.TabIndex = 58;
            this.pictureBox_OutroPlay.Text = "Play";
            this.pictureBox_OutroPlay.UseVisualStyleBackColor = true;
            this.pictureBox_OutroPlay.Click += new System.EventHandler(this.pictureBox_OutroPlay_Click);
            //
            // buttonRemoveTimeOutro
            //
            this.buttonRemoveTimeOutro.Enabled = false;
            this.buttonRemoveTimeOutro.Location = new System.Drawing.Point(355, 548);
            this.buttonRemoveTimeOutro.Name = "buttonRemoveTimeOutro";
            this.buttonRemoveTimeOutro.Size = new System.Drawing.Size(60, 22);
            this.buttonRemoveTimeOutro.TabIndex = 59;
            this.buttonRemoveTimeOutro.Text = "Clear";
            this.buttonRemoveTimeOutro.UseVisualStyleBackColor = true;
            this.buttonRemoveTimeOutro.Click += new System.EventHandler(this.buttonRemoveTime_Click);
            //
            // label_Name_Segue
            //
            this.label_Name_Segue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(255)))), ((int)(((byte)(240)))));
            this.label_Name_Segue.Location = new System.Drawing.Point(4, 570);
            this.label_Name_Segue.Name = "label_Name_Segue";
            this.label_Name_Segue.Size = new System.Drawing.Size(80, 21);
            this.label_Name_Segue.TabIndex = 60;
            this.label_Name_Segue.Text = "Segue";
            this.label_Name_Segue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // itemText_Segue
            //
            this.itemText_Segue.Enabled = false;
            this.itemText_Segue.Location = new System.Drawing.Point(88, 570);
            this.itemText_Segue.Name = "itemText_Segue";
            this.itemText_Segue.Size = new System.Drawing.Size(92, 20);
            this.itemText_Segue.TabIndex = 61;
            //
            // buttonSetSegue
            //
            this.buttonSetSegue.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonSetSegue.Enabled = false;
            this.buttonSetSegue.Location = new System.Drawing.Point(184, 570);
            this.buttonSetSegue.Name = "buttonSetSegue";
            this.buttonSetSegue.Size = new System.Drawing.Size(48, 22);
            this.buttonSetSegue.TabIndex = 62;
            this.buttonSetSegue.Text = "Set";
            this.buttonSetSegue.UseVisualStyleBackColor = false;
            this.buttonSetSegue.Click += new System.EventHandler(this.buttonSetSegue_Click);
            //
            // pictureBox_SegueMarker
            //
            this.pictureBox_SegueMarker.Enabled = false;
            this.pictureBox_SegueMarker.Location = new System.Drawing.Point(235, 570);
            this.pictureBox_SegueMarker.Name = "pictureBox_SegueMarker";
            this.pictureBox_SegueMarker.Size = new System.Drawing.Size(58, 22);
            this.pictureBox_SegueMarker.TabIndex = 63;
            this.pictureBox_SegueMarker.Text = "Mark";
            this.pictureBox_SegueMarker.UseVisualStyleBackColor = true;
            this.pictureBox_SegueMarker.Click += new System.EventHandler(this.pictureBox_SegueMarker_Click);
            //
            // pictureBox_SeguePlay
            //
            this.pictureBox_SeguePlay.Enabled = false;
            this.pictureBox_SeguePlay.Location = new System.Drawing.Point(296, 570);
            this.pictureBox_SeguePlay.Name = "pictureBox_SeguePlay";
            this.pictureBox_SeguePlay.Size = new System.Drawing.Size(56, 22);
            this.pictureBox_SeguePlay.TabIndex = 64;
            this.pictureBox_SeguePlay.Text = "Play";
            this.pictureBox_SeguePlay.UseVisualStyleBackColor = true;
            this.pictureBox_SeguePlay.Click += new System.EventHandler(this.pictureBox_SeguePlay_Click);
            //
            // buttonRemoveTimeSegue
            //
            this.buttonRemoveTimeSegue.Enabled = false;
            this.buttonRemoveTimeSegue.Location = new System.Drawing.Point(355, 570);
            this.buttonRemoveTimeSegue.Name = "buttonRemoveTimeSegue";
            this.buttonRemoveTimeSegue.Size = new System.Drawing.Size(60, 22);
            this.buttonRemoveTimeSegue.TabIndex = 65;
            this.buttonRemoveTimeSegue.Text = "Clear";
            this.buttonRemoveTimeSegue.UseVisualStyleBackColor = true;
            this.buttonRemoveTimeSegue.Click += new System.EventHandler(this.buttonRemoveTime_Click);
            //
            // cmbDirectoryPath
            //
            this.cmbDirectoryPath.FormattingEnabled = true;
            this.cmbDirectoryPath.Location = new System.Drawing.Point(426, 561);
            this.cmbDirectoryPath.Name = "cmbDirectoryPath";
            this.cmbDirectoryPath.Size = new System.Drawing.Size(400, 21);
            this.cmbDirectoryPath.TabIndex = 66;
            this.cmbDirectoryPath.SelectedIndexChanged += new System.EventHandler(this.cmbDirectoryPath_SelectedIndexChanged);
            //
            // btnDirectoryPath
            //
            this.btnDirectoryPath.Location = new System.Drawing.Point(830, 559);
            this.btnDirectoryPath.Name = "btnDirectoryPath";
            this.btnDirectoryPath.Size = new System.Drawing.Size(32, 25);
            this.btnDirectoryPath.TabIndex = 67;
            this.btnDirectoryPath.Text = "...";
            this.btnDirectoryPath.UseVisualStyleBackColor = true;
            this.btnDirectoryPath.Click += new System.EventHandler(this.btnDirectoryPath_Click_1);
            //
            // btnLoadDirectory
            //
            this.btnLoadDirectory.Location = new System.Drawing.Point(866, 558);
            this.btnLoadDirectory.Name = "btnLoadDirectory";
            this.btnLoadDirectory.Size = new System.Drawing.Size(140, 26);
            this.btnLoadDirectory.TabIndex = 68;
            this.btnLoadDirectory.Text = "Add Files from Path";
            this.btnLoadDirectory.UseVisualStyleBackColor = true;
            this.btnLoadDirectory.Click += new System.EventHandler(this.btnLoadDirectory_Click);
            //
            // checkBox_includeSubFolders
            //
            this.checkBox_includeSubFolders.AutoSize = true;
            this.checkBox_includeSubFolders.Location = new System.Drawing.Point(1012, 562);
            this.checkBox_includeSubFolders.Name = "checkBox_includeSubFolders";
            this.checkBox_includeSubFolders.Size = new System.Drawing.Size(113, 17);
            this.checkBox_includeSubFolders.TabIndex = 69;
            this.checkBox_includeSubFolders.Text = "Include subfolders";
            this.checkBox_includeSubFolders.UseVisualStyleBackColor = true;
            this.checkBox_includeSubFolders.CheckedChanged += new System.EventHandler(this.checkBox_includeSubFolders_CheckedChanged);
            //
            // button1
            //
            this.button1.Location = new System.Drawing.Point(1150, 558);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 26);
            this.button1.TabIndex = 70;
            this.button1.Text = "Open Folder";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            //
            // buttonLoadList
            //
            this.buttonLoadList.Location = new System.Drawing.Point(4, 601);
            this.buttonLoadList.Name = "buttonLoadList";
            this.buttonLoadList.Size = new System.Drawing.Size(90, 26);
            this.buttonLoadList.TabIndex = 71;
            this.buttonLoadList.Text = "Load List...";
            this.buttonLoadList.UseVisualStyleBackColor = true;
            this.buttonLoadList.Click += new System.EventHandler(this.buttonLoadList_Click);
            //
            // buttonSaveList
            //
            this.buttonSaveList.Location = new System.Drawing.Point(98, 601);
            this.buttonSaveList.Name = "buttonSaveList";
            this.buttonSaveList.Size = new System.Drawing.Size(90, 26);
            this.buttonSaveList.TabIndex = 72;
            this.buttonSaveList.Text = "Save List...";
            this.buttonSaveList.UseVisualStyleBackColor = true;
            this.buttonSaveList.Click += new System.EventHandler(this.buttonSaveList_Click);
            //
            // buttonExportList
            //
            this.buttonExportList.Location = new System.Drawing.Point(192, 601);
            this.buttonExportList.Name = "buttonExportList";
            this.buttonExportList.Size = new System.Drawing.Size(100, 26);
            this.buttonExportList.TabIndex = 73;
            this.buttonExportList.Text = "Export CSV...";
            this.buttonExportList.UseVisualStyleBackColor = true;
            this.buttonExportList.Click += new System.EventHandler(this.buttonExportList_Click);
            //
            // buttonReloadData
            //
            this.buttonReloadData.Location = new System.Drawing.Point(296, 601);
            this.buttonReloadData.Name = "buttonReloadData";
            this.buttonReloadData.Size = new System.Drawing.Size(100, 26);
            this.buttonReloadData.TabIndex = 74;
            this.buttonReloadData.Text = "Reload Data";
            this.buttonReloadData.UseVisualStyleBackColor = true;
            this.buttonReloadData.Click += new System.EventHandler(this.buttonReloadData_Click);
            //
            // buttonScanFiles
            //
            this.buttonScanFiles.Location = new System.Drawing.Point(426, 601);
            this.buttonScanFiles.Name = "buttonScanFiles";
            this.buttonScanFiles.Size = new System.Drawing.Size(120, 26);
            this.buttonScanFiles.TabIndex = 75;
            this.buttonScanFiles.Text = "Scan Cue Values";
            this.buttonScanFiles.UseVisualStyleBackColor = true;
            this.buttonScanFiles.Click += new System.EventHandler(this.buttonScanFiles_Click);
            //
            // buttonMetadata
            //
            this.buttonMetadata.Location = new System.Drawing.Point(550, 601);
            this.buttonMetadata.Name = "buttonMetadata";
            this.buttonMetadata.Size = new System.Drawing.Size(120, 26);
            this.buttonMetadata.TabIndex = 76;
            this.buttonMetadata.Text = "Date Metadata...";
            this.buttonMetadata.UseVisualStyleBackColor = true;
            this.buttonMetadata.Click += new System.EventHandler(this.buttonMetadata_Click);
            //
            // buttonAddFromRadioDJ
            //
            this.buttonAddFromRadioDJ.Location = new System.Drawing.Point(674, 601);
            this.buttonAddFromRadioDJ.Name = "buttonAddFromRadioDJ";
            this.buttonAddFromRadioDJ.Size = new System.Drawing.Size(130, 26);
            this.buttonAddFromRadioDJ.TabIndex = 77;
            this.buttonAddFromRadioDJ.Text = "Add from RadioDJ...";
            this.buttonAddFromRadioDJ.UseVisualStyleBackColor = true;
            this.buttonAddFromRadioDJ.Click += new System.EventHandler(this.buttonAddFromRadioDJ_Click);
            //
            // buttonTreeViews
            //
            this.buttonTreeViews.Location = new System.Drawing.Point(808, 601);
            this.buttonTreeViews.Name = "buttonTreeViews";
            this.buttonTreeViews.Size = new System.Drawing.Size(110, 26);
            this.buttonTreeViews.TabIndex = 78;
            this.buttonTreeViews.Text = "Tree View...";
            this.buttonTreeViews.UseVisualStyleBackColor = true;
            this.buttonTreeViews.Click += new System.EventHandler(this.buttonTreeViews_Click);
            //
            // dataGridView_MAIN_Filelist
            //
            this.dataGridView_MAIN_Filelist.AllowDrop = true;
            this.dataGridView_MAIN_Filelist.AllowUserToAddRows = false;
            this.dataGridView_MAIN_Filelist.AllowUserToDeleteRows = false;
            this.dataGridView_MAIN_Filelist.AllowUserToOrderColumns = true;
            this.dataGridView_MAIN_Filelist.AllowUserToResizeRows = false;
            this.dataGridView_MAIN_Filelist.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView_MAIN_Filelist.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView_MAIN_Filelist.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_MAIN_Filelist.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnSelect,
            this.ColumnStatus,
            this.ColumnSPLTagVersion,
            this.ColumnDayPartImage,
            this.ColumnDateFrom,
            this.ColumnDateTo,
            this._main_Filename,
            this._main_Title,
            this._main_Artist,
            this._main_Album,
            this._main_Length,
            this._main_Cue,
            this._main_Overlap,
            this._main_Intro,
            this._main_HookStart,
            this._main_HookLength,
            this._main_Outro,
            this._main_Segue,
            this._main_SegueDB,
            this._main_Full_Path,
            this.ColumnErrorComment,
            this.ColumnFileID,
            this.ColumnOriginalxRestrictionsHex,
            this.ColumnTagSystem,
            this.ColumnSource});
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FloralWhite;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_MAIN_Filelist.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView_MAIN_Filelist.Location = new System.Drawing.Point(0, 635);
            this.dataGridView_MAIN_Filelist.Name = "dataGridView_MAIN_Filelist";
            this.dataGridView_MAIN_Filelist.RowHeadersVisible = false;
            this.dataGridView_MAIN_Filelist.RowTemplate.Height = 24;
            this.dataGridView_MAIN_Filelist.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_MAIN_Filelist.Size = new System.Drawing.Size(1384, 166);
            this.dataGridView_MAIN_Filelist.TabIndex = 79;
            this.dataGridView_MAIN_Filelist.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_MAIN_Filelist_CellDoubleClick);
            this.dataGridView_MAIN_Filelist.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView_MAIN_Filelist_DataError);
            this.dataGridView_MAIN_Filelist.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView_MAIN_Filelist_MouseDown);
            //
            // ColumnSelect
            //
            this.ColumnSelect.FalseValue = false;
            this.ColumnSelect.HeaderText = "Select";
            this.ColumnSelect.Name = "ColumnSelect";
            this.ColumnSelect.TrueValue = true;
            this.ColumnSelect.Width = 45;
            //
            // ColumnStatus
            //
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = null;
            this.ColumnStatus.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColumnStatus.HeaderText = "Status";
            this.ColumnStatus.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Normal;
            this.ColumnStatus.Name = "ColumnStatus";
            this.ColumnStatus.ReadOnly = true;
            this.ColumnStatus.Width = 45;
            //
            // ColumnSPLTagVersion
            //
            this.ColumnSPLTagVersion.HeaderText = "SPL Tag";
            this.ColumnSPLTagVersion.Name = "ColumnSPLTagVersion";
            this.ColumnSPLTagVersion.ReadOnly = true;
            this.ColumnSPLTagVersion.Width = 70;
            //
            // ColumnDayPartImage
            //
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.NullValue = null;
            this.ColumnDayPartImage.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnDayPartImage.HeaderText = "Day Part";
            this.ColumnDayPartImage.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
            this.ColumnDayPartImage.Name = "ColumnDayPartImage";
            this.ColumnDayPartImage.ReadOnly = true;
            this.ColumnDayPartImage.Width = 104;
            //
            // ColumnDateFrom
            //
            this.ColumnDateFrom.HeaderText = "Date From";
            this.ColumnDateFrom.Name = "ColumnDateFrom";
            this.ColumnDateFrom.ReadOnly = true;
            this.ColumnDateFrom.Width = 80;
            //
            // ColumnDateTo
            //
            this.ColumnDateTo.HeaderText = "Date To";
            this.ColumnDateTo.Name = "ColumnDateTo";
            this.ColumnDateTo.ReadOnly = true;
            this.ColumnDateTo.Width = 80;
            //
            // _main_Filename
            //
            this._main_Filename.HeaderText = "Filename";
            this._main_Filename.Name = "_main_Filename";
            this._main_Filename.ReadOnly = true;
            this._main_Filename.Width = 220;
            //
            // _main_Title
            //
            this._main_Title.HeaderText = "Title";
            this._main_Title.Name = "_main_Title";
            this._main_Title.ReadOnly = true;
            this._main_Title.Width = 160;
            //
            // _main_Artist
            //
            this._main_Artist.HeaderText = "Artist";
            this._main_Artist.Name = "_main_Artist";
            this._main_Artist.ReadOnly = true;
            this._main_Artist.Width = 140;
            //
            // _main_Album
            //
            this._main_Album.HeaderText = "Album";
            this._main_Album.Name = "_main_Album";
            this._main_Album.ReadOnly = true;
            this._main_Album.Width = 120;
            //
            // _main_Length
            //
            this._main_Length.HeaderText = "Length";
            this._main_Length.Name = "_main_Length";
            this._main_Length.ReadOnly = true;
            this._main_Length.Width = 75;
            //
            // _main_Cue
            //
            this._main_Cue.HeaderText = "Cue";
            this._main_Cue.Name = "_main_Cue";
            this._main_Cue.ReadOnly = true;
            this._main_Cue.Width = 80;
            //
            // _main_Overlap
            //
            this._main_Overlap.HeaderText = "CueOverlap";
            this._main_Overlap.Name = "_main_Overlap";
            this._main_Overlap.ReadOnly = true;
            this._main_Overlap.Width = 80;
            //
            // _main_Intro
            //
            this._main_Intro.HeaderText = "Intro";
            this._main_Intro.Name = "_main_Intro";
            this._main_Intro.ReadOnly = true;
            this._main_Intro.Width = 80;
            //
            // _main_HookStart
            //
            this._main_HookStart.HeaderText = "HookStart";
            this._main_HookStart.Name = "_main_HookStart";
            this._main_HookStart.ReadOnly = true;
            this._main_HookStart.Width = 80;
            //
            // _main_HookLength
            //
            this._main_HookLength.HeaderText = "HookLen";
            this._main_HookLength.Name = "_main_HookLength";
            this._main_HookLength.ReadOnly = true;
            this._main_HookLength.Width = 80;
            //
            // _main_Outro
            //
            this._main_Outro.HeaderText = "Outro";
            this._main_Outro.Name = "_main_Outro";
            this._main_Outro.ReadOnly = true;
            this._main_Outro.Width = 80;
            //
            // _main_Segue
            //
            this._main_Segue.HeaderText = "Segue";
            this._main_Segue.Name = "_main_Segue";
            this._main_Segue.ReadOnly = true;
            this._main_Segue.Width = 80;
            //
            // _main_SegueDB
            //
            this._main_SegueDB.HeaderText = "Crossfade";
            this._main_SegueDB.Name = "_main_SegueDB";
            this._main_SegueDB.ReadOnly = true;
            this._main_SegueDB.Width = 65;
            //
            // _main_Full_Path
            //
            this._main_Full_Path.HeaderText = "Full Path";
            this._main_Full_Path.Name = "_main_Full_Path";
            this._main_Full_Path.ReadOnly = true;
            this._main_Full_Path.Visible = false;
            this._main_Full_Path.Width = 300;
            //
            // ColumnErrorComment
            //
            this.ColumnErrorComment.HeaderText = "Error";
            this.ColumnErrorComment.Name = "ColumnErrorComment";
            this.ColumnErrorComment.ReadOnly = true;
            this.ColumnErrorComment.Visible = false;
            this.ColumnErrorComment.Width = 200;
            //
            // ColumnFileID
            //
            this.ColumnFileID.HeaderText = "File ID";
            this.ColumnFileID.Name = "ColumnFileID";
            this.ColumnFileID.ReadOnly = true;
            this.ColumnFileID.Visible = false;
            this.ColumnFileID.Width = 60;
            //
            // ColumnOriginalxRestrictionsHex
            //
            this.ColumnOriginalxRestrictionsHex.HeaderText = "Restrictions Hex";
            this.ColumnOriginalxRestrictionsHex.Name = "ColumnOriginalxRestrictionsHex";
            this.ColumnOriginalxRestrictionsHex.ReadOnly = true;
            this.ColumnOriginalxRestrictionsHex.Visible = false;
            this.ColumnOriginalxRestrictionsHex.Width = 200;
            //
            // ColumnTagSystem
            //
            this.ColumnTagSystem.HeaderText = "Tag System";
            this.ColumnTagSystem.Name = "ColumnTagSystem";
            this.ColumnTagSystem.ReadOnly = true;
            this.ColumnTagSystem.Visible = false;
            this.ColumnTagSystem.Width = 80;
            //
            // ColumnSource
            //
            this.ColumnSource.HeaderText = "Source";
            this.ColumnSource.Name = "ColumnSource";
            this.ColumnSource.ReadOnly = true;
            this.ColumnSource.Width = 80;
            //
            // label4
            //
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.Location = new System.Drawing.Point(4, 808);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 26);
            this.label4.TabIndex = 80;
            this.label4.Text = "Filter";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label4.Click += new System.EventHandler(this.label4_Click);
            //
            // textBox_Filter
            //
            this.textBox_Filter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBox_Filter.Location = new System.Drawing.Point(50, 811);
            this.textBox_Filter.Name = "textBox_Filter";
            this.textBox_Filter.Size = new System.Drawing.Size(200, 20);
            this.textBox_Filter.TabIndex = 81;
            this.textBox_Filter.TextChanged += new System.EventHandler(this.textBox_Filter_TextChanged);
            //
            // buttonSelectAll
            //
            this.buttonSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSelectAll.Location = new System.Drawing.Point(258, 808);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size(80, 26);
            this.buttonSelectAll.TabIndex = 82;
            this.buttonSelectAll.Text = "Select All";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
            //
            // buttonSelectNone
            //
            this.buttonSelectNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSelectNone.Location = new System.Drawing.Point(342, 808);
            this.buttonSelectNone.Name = "buttonSelectNone";
            this.buttonSelectNone.Size = new System.Drawing.Size(85, 26);
            this.buttonSelectNone.TabIndex = 83;
            this.buttonSelectNone.Text = "Select None";
            this.buttonSelectNone.UseVisualStyleBackColor = true;
            this.buttonSelectNone.Click += new System.EventHandler(this.buttonSelectNone_Click);
            //
            // buttonInvertSelection
            //
            this.buttonInvertSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonInvertSelection.Location = new System.Drawing.Point(431, 808);
            this.buttonInvertSelection.Name = "buttonInvertSelection";
            this.buttonInvertSelection.Size = new System.Drawing.Size(110, 26);
            this.buttonInvertSelection.TabIndex = 84;
            this.buttonInvertSelection.Text = "Invert Selection";
            this.buttonInvertSelection.UseVisualStyleBackColor = true;
            this.buttonInvertSelection.Click += new System.EventHandler(this.buttonInvertSelection_Click_1);
            //
            // buttonRemoveSelectedFiles
            //
            this.buttonRemoveSelectedFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRemoveSelectedFiles.Location = new System.Drawing.Point(545, 808);
            this.buttonRemoveSelectedFiles.Name = "buttonRemoveSelectedFiles";
            this.buttonRemoveSelectedFiles.Size = new System.Drawing.Size(120, 26);
            this.buttonRemoveSelectedFiles.TabIndex = 85;
            this.buttonRemoveSelectedFiles.Text = "Remove Ticked";
            this.buttonRemoveSelectedFiles.UseVisualStyleBackColor = true;
            this.buttonRemoveSelectedFiles.Click += new System.EventHandler(this.buttonRemoveSelectedFiles_Click);
            //
            // button3
            //
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button3.Location = new System.Drawing.Point(669, 808);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(80, 26);
            this.button3.TabIndex = 86;
            this.button3.Text = "Clear List";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            //
            // btnToggleEdit
            //
            this.btnToggleEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnToggleEdit.Location = new System.Drawing.Point(757, 808);
            this.btnToggleEdit.Name = "btnToggleEdit";
            this.btnToggleEdit.Size = new System.Drawing.Size(125, 26);
            this.btnToggleEdit.TabIndex = 87;
            this.btnToggleEdit.Text = "Enable Edit Mode";
            this.btnToggleEdit.UseVisualStyleBackColor = true;
            this.btnToggleEdit.Click += new System.EventHandler(this.btnToggleEdit_Click);
            //
            // buttonSaveAdjustments
            //
            this.buttonSaveAdjustments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSaveAdjustments.Location = new System.Drawing.Point(886, 808);
            this.buttonSaveAdjustments.Name = "buttonSaveAdjustments";
            this.buttonSaveAdjustments.Size = new System.Drawing.Size(130, 26);
            this.buttonSaveAdjustments.TabIndex = 88;
            this.buttonSaveAdjustments.Text = "Save Grid Edits";
            this.buttonSaveAdjustments.UseVisualStyleBackColor = true;
            this.buttonSaveAdjustments.Click += new System.EventHandler(this.buttonSaveAdjustments_Click);
            //
            // buttonExpand
            //
            this.buttonExpand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExpand.Location = new System.Drawing.Point(1300, 808);
            this.buttonExpand.Name = "buttonExpand";
            this.buttonExpand.Size = new System.Drawing.Size(80, 26);
            this.buttonExpand.TabIndex = 89;
            this.buttonExpand.Text = "Expand";
            this.buttonExpand.UseVisualStyleBackColor = true;
            this.buttonExpand.Click += new System.EventHandler(this.buttonExpand_Click);
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.audioDeviceToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.aboutToolStripMenuItem1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1384, 24);
            this.menuStrip1.TabIndex = 90;
            this.menuStrip1.Text = "menuStrip1";
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            //
            // exitToolStripMenuItem
            //
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            //
            // viewToolStripMenuItem
            //
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dBLevelsToolStripMenuItem,
            this.dBSpectralToolStripMenuItem,
            this.spectralToolStripMenuItem,
            this.splitWaveSpectralToolStripMenuItem,
            this.spectralDisplaysToolStripMenuItem,
            this.modesToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "&View";
            //
            // dBLevelsToolStripMenuItem
            //
            this.dBLevelsToolStripMenuItem.Checked = true;
            this.dBLevelsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.dBLevelsToolStripMenuItem.Name = "dBLevelsToolStripMenuItem";
            this.dBLevelsToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.dBLevelsToolStripMenuItem.Text = "dB Levels";
            this.dBLevelsToolStripMenuItem.Click += new System.EventHandler(this.dBLevelsToolStripMenuItem_Click);
            //
            // dBSpectralToolStripMenuItem
            //
            this.dBSpectralToolStripMenuItem.Name = "dBSpectralToolStripMenuItem";
            this.dBSpectralToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.dBSpectralToolStripMenuItem.Text = "dB Spectral";
            this.dBSpectralToolStripMenuItem.Click += new System.EventHandler(this.spectraldBLevelsToolStripMenuItem_Click);
            //
            // spectralToolStripMenuItem
            //
            this.spectralToolStripMenuItem.Name = "spectralToolStripMenuItem";
            this.spectralToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.spectralToolStripMenuItem.Text = "Spectral";
            this.spectralToolStripMenuItem.Click += new System.EventHandler(this.spectralToolStripMenuItem_Click);
            //
            // splitWaveSpectralToolStripMenuItem
            //
            this.splitWaveSpectralToolStripMenuItem.Name = "splitWaveSpectralToolStripMenuItem";
            this.splitWaveSpectralToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.splitWaveSpectralToolStripMenuItem.Text = "Split Wave/Spectral";
            this.splitWaveSpectralToolStripMenuItem.Click += new System.EventHandler(this.splitWaveSpectralToolStripMenuItem_Click);
            //
            // spectralDisplaysToolStripMenuItem
            //
            this.spectralDisplaysToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.argoToolStripMenuItem,
            this.bluesToolStripMenuItem,
            this.greyscaleToolStripMenuItem,
            this.greyscaleInvertedToolStripMenuItem,
            this.greensToolStripMenuItem,
            this.infernoToolStripMenuItem,
            this.loporaToolStripMenuItem,
            this.magmaToolStripMenuItem,
            this.plasmaToolStripMenuItem,
            this.turboToolStripMenuItem,
            this.viridisToolStripMenuItem});
            this.spectralDisplaysToolStripMenuItem.Name = "spectralDisplaysToolStripMenuItem";
            this.spectralDisplaysToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.spectralDisplaysToolStripMenuItem.Text = "Spectral Displays";
            //
            // argoToolStripMenuItem
            //
            this.argoToolStripMenuItem.Name = "argoToolStripMenuItem";
            this.argoToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.argoToolStripMenuItem.Text = "Argo";
            this.argoToolStripMenuItem.Click += new System.EventHandler(this.argoToolStripMenuItem_Click);
            //
            // bluesToolStripMenuItem
            //
            this.bluesToolStripMenuItem.Name = "bluesToolStripMenuItem";
            this.bluesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.bluesToolStripMenuItem.Text = "Blues";
            this.bluesToolStripMenuItem.Click += new System.EventHandler(this.bluesToolStripMenuItem_Click);
            //
            // greyscaleToolStripMenuItem
            //
            this.greyscaleToolStripMenuItem.Name = "greyscaleToolStripMenuItem";
            this.greyscaleToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.greyscaleToolStripMenuItem.Text = "Greyscale";
            this.greyscaleToolStripMenuItem.Click += new System.EventHandler(this.greyscaleToolStripMenuItem_Click);
            //
            // greyscaleInvertedToolStripMenuItem
            //
            this.greyscaleInvertedToolStripMenuItem.Name = "greyscaleInvertedToolStripMenuItem";
            this.greyscaleInvertedToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.greyscaleInvertedToolStripMenuItem.Text = "Greyscale Inverted";
            this.greyscaleInvertedToolStripMenuItem.Click += new System.EventHandler(this.greyscaleInvertedToolStripMenuItem_Click);
            //
            // greensToolStripMenuItem
            //
            this.greensToolStripMenuItem.Name = "greensToolStripMenuItem";
            this.greensToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.greensToolStripMenuItem.Text = "Greens";
            this.greensToolStripMenuItem.Click += new System.EventHandler(this.greensToolStripMenuItem_Click);
            //
            // infernoToolStripMenuItem
            //
            this.infernoToolStripMenuItem.Name = "infernoToolStripMenuItem";
            this.infernoToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.infernoToolStripMenuItem.Text = "Inferno";
            this.infernoToolStripMenuItem.Click += new System.EventHandler(this.infernoToolStripMenuItem_Click);
            //
            // loporaToolStripMenuItem
            //
            this.loporaToolStripMenuItem.Name = "loporaToolStripMenuItem";
            this.loporaToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.loporaToolStripMenuItem.Text = "Lopora";
            this.loporaToolStripMenuItem.Click += new System.EventHandler(this.loporaToolStripMenuItem_Click);
            //
            // magmaToolStripMenuItem
            //
            this.magmaToolStripMenuItem.Name = "magmaToolStripMenuItem";
            this.magmaToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.magmaToolStripMenuItem.Text = "Magma";
            this.magmaToolStripMenuItem.Click += new System.EventHandler(this.magmaToolStripMenuItem_Click);
            //
            // plasmaToolStripMenuItem
            //
            this.plasmaToolStripMenuItem.Name = "plasmaToolStripMenuItem";
            this.plasmaToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.plasmaToolStripMenuItem.Text = "Plasma";
            this.plasmaToolStripMenuItem.Click += new System.EventHandler(this.plasmaToolStripMenuItem_Click);
            //
            // turboToolStripMenuItem
            //
            this.turboToolStripMenuItem.Name = "turboToolStripMenuItem";
            this.turboToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.turboToolStripMenuItem.Text = "Turbo";
            this.turboToolStripMenuItem.Click += new System.EventHandler(this.turboToolStripMenuItem_Click);
            //
            // viridisToolStripMenuItem
            //
            this.viridisToolStripMenuItem.Checked = true;
            this.viridisToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.viridisToolStripMenuItem.Name = "viridisToolStripMenuItem";
            this.viridisToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.viridisToolStripMenuItem.Text = "Viridis";
            this.viridisToolStripMenuItem.Click += new System.EventHandler(this.viridisToolStripMenuItem_Click);
            //
            // modesToolStripMenuItem
            //
            this.modesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fullSongToolStripMenuItem,
            this.introModeToolStripMenuItem});
            this.modesToolStripMenuItem.Name = "modesToolStripMenuItem";
            this.modesToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.modesToolStripMenuItem.Text = "Modes";
            //
            // fullSongToolStripMenuItem
            //
            this.fullSongToolStripMenuItem.Checked = true;
            this.fullSongToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fullSongToolStripMenuItem.Name = "fullSongToolStripMenuItem";
            this.fullSongToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.fullSongToolStripMenuItem.Text = "Full Song";
            this.fullSongToolStripMenuItem.Click += new System.EventHandler(this.fullSongToolStripMenuItem_Click);
            //
            // introModeToolStripMenuItem
            //
            this.introModeToolStripMenuItem.Name = "introModeToolStripMenuItem";
            this.introModeToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.introModeToolStripMenuItem.Text = "Intro Mode";
            this.introModeToolStripMenuItem.Click += new System.EventHandler(this.introModeToolStripMenuItem_Click_1);
            //
            // audioDeviceToolStripMenuItem
            //
            this.audioDeviceToolStripMenuItem.Name = "audioDeviceToolStripMenuItem";
            this.audioDeviceToolStripMenuItem.Size = new System.Drawing.Size(88, 20);
            this.audioDeviceToolStripMenuItem.Text = "&Audio Device";
            //
            // toolsToolStripMenuItem
            //
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.metadataExchangeToolStripMenuItem,
            this.settingsToolStripMenuItem1,
            this.dayPartTemplatesToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            this.toolsToolStripMenuItem.Click += new System.EventHandler(this.toolsToolStripMenuItem_Click);
            //
            // metadataExchangeToolStripMenuItem
            //
            this.metadataExchangeToolStripMenuItem.Name = "metadataExchangeToolStripMenuItem";
            this.metadataExchangeToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.metadataExchangeToolStripMenuItem.Text = "Metadata Exchange...";
            this.metadataExchangeToolStripMenuItem.Click += new System.EventHandler(this.metadataExchangeToolStripMenuItem_Click);
            //
            // settingsToolStripMenuItem1
            //
            this.settingsToolStripMenuItem1.Name = "settingsToolStripMenuItem1";
            this.settingsToolStripMenuItem1.Size = new System.Drawing.Size(190, 22);
            this.settingsToolStripMenuItem1.Text = "Settings...";
            this.settingsToolStripMenuItem1.Click += new System.EventHandler(this.settingsToolStripMenuItem1_Click);
            //
            // dayPartTemplatesToolStripMenuItem
            //
            this.dayPartTemplatesToolStripMenuItem.Name = "dayPartTemplatesToolStripMenuItem";
            this.dayPartTemplatesToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.dayPartTemplatesToolStripMenuItem.Text = "DayPart Templates...";
            this.dayPartTemplatesToolStripMenuItem.Click += new System.EventHandler(this.dayPartTemplatesToolStripMenuItem_Click);
            //
            // aboutToolStripMenuItem1
            //
            this.aboutToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.registerToolStripMenuItem,
            this.sendFeedbacnkToolStripMenuItem,
            this.sendBETAFeedbackToolStripMenuItem});
            this.aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
            this.aboutToolStripMenuItem1.Size = new System.Drawing.Size(52, 20);
            this.aboutToolStripMenuItem1.Text = "A&bout";
            //
            // aboutToolStripMenuItem
            //
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            //
            // registerToolStripMenuItem
            //
            this.registerToolStripMenuItem.Name = "registerToolStripMenuItem";
            this.registerToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.registerToolStripMenuItem.Text = "Register...";
            this.registerToolStripMenuItem.Click += new System.EventHandler(this.registerToolStripMenuItem_Click);
            //
            // sendFeedbacnkToolStripMenuItem
            //
            this.sendFeedbacnkToolStripMenuItem.Name = "sendFeedbacnkToolStripMenuItem";
            this.sendFeedbacnkToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.sendFeedbacnkToolStripMenuItem.Text = "Send Feedback...";
            this.sendFeedbacnkToolStripMenuItem.Click += new System.EventHandler(this.sendFeedbacnkToolStripMenuItem_Click);
            //
            // sendBETAFeedbackToolStripMenuItem
            //
            this.sendBETAFeedbackToolStripMenuItem.Name = "sendBETAFeedbackToolStripMenuItem";
            this.sendBETAFeedbackToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.sendBETAFeedbackToolStripMenuItem.Text = "Send BETA Feedback...";
            this.sendBETAFeedbackToolStripMenuItem.Visible = false;
            this.sendBETAFeedbackToolStripMenuItem.Click += new System.EventHandler(this.sendBETAFeedbackToolStripMenuItem_Click);
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel2,
            this.toolStripProgressBar1,
            this.toolStripStatusLabel3,
            this.toolStripProgressBar2,
            this.toolStripStatusLabel4,
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel_Cursor,
            this.toolStripStatusLabel5,
            this.toolStripStatusLabel_Playhead,
            this.toolStripStatusLabelMessage});
            this.statusStrip1.Location = new System.Drawing.Point(0, 839);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1384, 22);
            this.statusStrip1.TabIndex = 91;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.statusStrip1_ItemClicked);
            //
            // toolStripStatusLabel2
            //
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(33, 17);
            this.toolStripStatusLabel2.Text = "Files:";
            //
            // toolStripProgressBar1
            //
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(150, 16);
            //
            // toolStripStatusLabel3
            //
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(59, 17);
            this.toolStripStatusLabel3.Text = "Progress:";
            //
            // toolStripProgressBar2
            //
            this.toolStripProgressBar2.Name = "toolStripProgressBar2";
            this.toolStripProgressBar2.Size = new System.Drawing.Size(150, 16);
            this.toolStripProgressBar2.Click += new System.EventHandler(this.toolStripProgressBar2_Click);
            //
            // toolStripStatusLabel4
            //
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new System.Drawing.Size(50, 17);
            this.toolStripStatusLabel4.Text = "Files: 0/0";
            //
            // toolStripStatusLabel1
            //
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(48, 17);
            this.toolStripStatusLabel1.Text = "Cursor:";
            this.toolStripStatusLabel1.Click += new System.EventHandler(this.toolStripStatusLabel1_Click);
            //
            // toolStripStatusLabel_Cursor
            //
            this.toolStripStatusLabel_Cursor.Name = "toolStripStatusLabel_Cursor";
            this.toolStripStatusLabel_Cursor.Size = new System.Drawing.Size(79, 17);
            this.toolStripStatusLabel_Cursor.Text = "00:00:00.000";
            //
            // toolStripStatusLabel5
            //
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            this.toolStripStatusLabel5.Size = new System.Drawing.Size(59, 17);
            this.toolStripStatusLabel5.Text = "Playhead:";
            //
            // toolStripStatusLabel_Playhead
            //
            this.toolStripStatusLabel_Playhead.Name = "toolStripStatusLabel_Playhead";
            this.toolStripStatusLabel_Playhead.Size = new System.Drawing.Size(79, 17);
            this.toolStripStatusLabel_Playhead.Text = "00:00:00.000";
            //
            // toolStripStatusLabelMessage
            //
            this.toolStripStatusLabelMessage.Name = "toolStripStatusLabelMessage";
            this.toolStripStatusLabelMessage.Size = new System.Drawing.Size(500, 17);
            this.toolStripStatusLabelMessage.Spring = true;
            this.toolStripStatusLabelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // timer1
            //
            this.timer1.Enabled = true;
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            //
            // timer30Seconds
            //
            this.timer30Seconds.Enabled = true;
            this.timer30Seconds.Interval = 30000;
            this.timer30Seconds.Tick += new System.EventHandler(this.timer30Seconds_Tick);
            //
            // imageList1
            //
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.Add("none", CreateStatusImage(System.Drawing.Color.Transparent));
            this.imageList1.Images.Add("read", CreateStatusImage(System.Drawing.Color.Green));
            this.imageList1.Images.Add("error", CreateStatusImage(System.Drawing.Color.Red));
            //
            // imageList2
            //
            this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            //
            // toolTip1
            //
            this.toolTip1.SetToolTip(this.buttonSetCue, "Click, then click the waveform to place the Cue marker");
            this.toolTip1.SetToolTip(this.buttonSetOverlap, "Click, then click the waveform to place the Overlap marker");
            this.toolTip1.SetToolTip(this.buttonSetIntro, "Click, then click the waveform to place the Intro marker");
            this.toolTip1.SetToolTip(this.buttonSetHookStart, "Click, then click the waveform to place the Hook Start marker");
            this.toolTip1.SetToolTip(this.buttonSetHookLen, "Click, then click the waveform to place the Hook End marker");
            this.toolTip1.SetToolTip(this.buttonSetOutro, "Click, then click the waveform to place the Outro marker");
            this.toolTip1.SetToolTip(this.buttonSetSegue, "Click, then click the waveform to place the Segue marker");
            this.toolTip1.SetToolTip(this.pictureBox_CueMarker, "Set the Cue marker at the current play position");
            this.toolTip1.SetToolTip(this.pictureBox_OverlapMarker, "Set the Overlap marker at the current play position");
            this.toolTip1.SetToolTip(this.pictureBox_IntroMarker, "Set the Intro marker at the current play position");
            this.toolTip1.SetToolTip(this.pictureBox_HookMarker, "Set the Hook Start marker at the current play position");
            this.toolTip1.SetToolTip(this.pictureBox_HookLenMarker, "Set the Hook End marker at the current play position");
            this.toolTip1.SetToolTip(this.pictureBox_OutroMarker, "Set the Outro marker at the current play position");
            this.toolTip1.SetToolTip(this.pictureBox_SegueMarker, "Set the Segue marker at the current play position");
            this.toolTip1.SetToolTip(this.pictureBox_CuePlay, "Play from the Cue marker");
            this.toolTip1.SetToolTip(this.pictureBox_OverlapPlay, "Play from the Overlap marker");
            this.toolTip1.SetToolTip(this.pictureBox_IntroPlay, "Play from the Intro marker");
            this.toolTip1.SetToolTip(this.pictureBox_HookPlay, "Play from the Hook Start marker");
            this.toolTip1.SetToolTip(this.pictureBox_HookLenPlay, "Play from the Hook End marker");
            this.toolTip1.SetToolTip(this.pictureBox_OutroPlay, "Play from the Outro marker");
            this.toolTip1.SetToolTip(this.pictureBox_SeguePlay, "Play from the Segue marker");
            this.toolTip1.SetToolTip(this.buttonRemoveTimeCue, "Remove the Cue marker");
            this.toolTip1.SetToolTip(this.buttonRemoveTimeOverLap, "Remove the Overlap marker");
            this.toolTip1.SetToolTip(this.buttonRemoveTimeIntro, "Remove the Intro marker");
            this.toolTip1.SetToolTip(this.buttonRemoveTimeHookStart, "Remove the Hook Start marker");
            this.toolTip1.SetToolTip(this.buttonRemoveTimeHookLen, "Remove the Hook End marker");
            this.toolTip1.SetToolTip(this.buttonRemoveTimeOutro, "Remove the Outro marker");
            this.toolTip1.SetToolTip(this.buttonRemoveTimeSegue, "Remove the Segue marker");
            this.toolTip1.SetToolTip(this.button_APE_SaveData, "Save the cue points and title, artist and album to the file");
            this.toolTip1.SetToolTip(this.btnDirectoryPath, "Browse for a folder");
            this.toolTip1.SetToolTip(this.btnLoadDirectory, "Add the audio files of this folder to the list");
            this.toolTip1.SetToolTip(this.button1, "Open this folder in the file manager");
            this.toolTip1.SetToolTip(this.button2, "Set the crossfade of every ticked file to the Crossfade box");
            this.toolTip1.SetToolTip(this.button3, "Remove every file from the list");
            this.toolTip1.SetToolTip(this.buttonRemoveSelectedFiles, "Remove the ticked files from the list");
            this.toolTip1.SetToolTip(this.buttonScanFiles, "Read the cue values of the files in the list");
            this.toolTip1.SetToolTip(this.buttonSaveAdjustments, "Write the edited (green) grid cells to their files");
            this.toolTip1.SetToolTip(this.buttonExpand, "Enlarge or shrink the file list");
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            //
            // folderBrowserDialog1
            //
            this.folderBrowserDialog1.Description = "Choose the folder that holds the audio files";
            //
            // Form1
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1384, 861);
            this.Controls.Add(this.label_WelcomeText);
            this.Controls.Add(this.formsPlot2);
            this.Controls.Add(this.customWaveViewer1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_SongTitle);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_ArtistName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBox_AlbumName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox_CurrentFile);
            this.Controls.Add(this.playFromStartButton);
            this.Controls.Add(this.playButton);
            this.Controls.Add(this.playButtonFromPlayhead);
            this.Controls.Add(this.pauseButton);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonPlayHook);
            this.Controls.Add(this.buttonPlayHookLoop);
            this.Controls.Add(this.button_APE_SaveData);
            this.Controls.Add(this.buttonPreviousFile);
            this.Controls.Add(this.buttonNextFile);
            this.Controls.Add(this.checkBoxCrossFadeSegueDB);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.label_Name_Cue);
            this.Controls.Add(this.itemText_Cue);
            this.Controls.Add(this.buttonSetCue);
            this.Controls.Add(this.pictureBox_CueMarker);
            this.Controls.Add(this.pictureBox_CuePlay);
            this.Controls.Add(this.buttonRemoveTimeCue);
            this.Controls.Add(this.label_Name_CueOverLap);
            this.Controls.Add(this.itemText_CueOverLap);
            this.Controls.Add(this.buttonSetOverlap);
            this.Controls.Add(this.pictureBox_OverlapMarker);
            this.Controls.Add(this.pictureBox_OverlapPlay);
            this.Controls.Add(this.buttonRemoveTimeOverLap);
            this.Controls.Add(this.label_Name_Intro);
            this.Controls.Add(this.itemText_Intro);
            this.Controls.Add(this.buttonSetIntro);
            this.Controls.Add(this.pictureBox_IntroMarker);
            this.Controls.Add(this.pictureBox_IntroPlay);
            this.Controls.Add(this.buttonRemoveTimeIntro);
            this.Controls.Add(this.label_Name_HookStart);
            this.Controls.Add(this.itemText_HookStart);
            this.Controls.Add(this.buttonSetHookStart);
            this.Controls.Add(this.pictureBox_HookMarker);
            this.Controls.Add(this.pictureBox_HookPlay);
            this.Controls.Add(this.buttonRemoveTimeHookStart);
            this.Controls.Add(this.label_Name_HookLen);
            this.Controls.Add(this.itemText_HookLen);
            this.Controls.Add(this.buttonSetHookLen);
            this.Controls.Add(this.pictureBox_HookLenMarker);
            this.Controls.Add(this.pictureBox_HookLenPlay);
            this.Controls.Add(this.buttonRemoveTimeHookLen);
            this.Controls.Add(this.label_Name_Outro);
            this.Controls.Add(this.itemText_Outro);
            this.Controls.Add(this.buttonSetOutro);
            this.Controls.Add(this.pictureBox_OutroMarker);
            this.Controls.Add(this.pictureBox_OutroPlay);
            this.Controls.Add(this.buttonRemoveTimeOutro);
            this.Controls.Add(this.label_Name_Segue);
            this.Controls.Add(this.itemText_Segue);
            this.Controls.Add(this.buttonSetSegue);
            this.Controls.Add(this.pictureBox_SegueMarker);
            this.Controls.Add(this.pictureBox_SeguePlay);
            this.Controls.Add(this.buttonRemoveTimeSegue);
            this.Controls.Add(this.cmbDirectoryPath);
            this.Controls.Add(this.btnDirectoryPath);
            this.Controls.Add(this.btnLoadDirectory);
            this.Controls.Add(this.checkBox_includeSubFolders);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.buttonLoadList);
            this.Controls.Add(this.buttonSaveList);
            this.Controls.Add(this.buttonExportList);
            this.Controls.Add(this.buttonReloadData);
            this.Controls.Add(this.buttonScanFiles);
            this.Controls.Add(this.buttonMetadata);
            this.Controls.Add(this.buttonAddFromRadioDJ);
            this.Controls.Add(this.buttonTreeViews);
            this.Controls.Add(this.dataGridView_MAIN_Filelist);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBox_Filter);
            this.Controls.Add(this.buttonSelectAll);
            this.Controls.Add(this.buttonSelectNone);
            this.Controls.Add(this.buttonInvertSelection);
            this.Controls.Add(this.buttonRemoveSelectedFiles);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.btnToggleEdit);
            this.Controls.Add(this.buttonSaveAdjustments);
            this.Controls.Add(this.buttonExpand);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(1200, 800);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Visual Segue Editor 2";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.formsPlot2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ScottPlot_Mouse_Cursor)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpectral_Intensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpectralWaveMix)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_MAIN_Filelist)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

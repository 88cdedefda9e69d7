/*
 * Sets up the date-hash SQLite tables and paints the form's background bands. It keeps a
 * most-recent-first list of up to twenty folders in Settings.ini and mirrors it into
 * cmbDirectoryPath. It shows a banner that slides down from above the form. It handles keyboard
 * and mouse input on formsPlot2: Home and Space control playback, Ctrl+click clears the markers
 * near the click, and the wheel moves the play head. The input handlers share Global.stream,
 * output, the vLine_* plottables and slot 0 of the Global.Meta_* arrays, and ignore keys and the
 * wheel while no stream or output exists.
 */
using System;
using System.Numerics;
using Spectrogram;

using ScottPlot.Plottables;
using ScottPlot;
using System.Drawing;

using System.Runtime.CompilerServices;
using ScottPlot.AxisPanels;

using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text;
using FftSharp;
using System.Configuration.Internal;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using NAudio.Wave;
using System.ComponentModel;
using Microsoft.Win32;
using System.Runtime.Versioning;
using System.Data.SQLite;

namespace VisualSegueEditorv2;

public partial class Form1 : Form
{
    /// <summary>
    /// Each CREATE uses IF NOT EXISTS, so calling this on every start keeps existing rows. The
    /// one-part tables declare hash as INTEGER and the two-part tables declare it as TEXT, so the
    /// same value gets a different SQLite type affinity depending on the table it goes into.
    /// </summary>
    private void InitializeDatabase_hashes() 
    {
        using (SQLiteConnection connection = new SQLiteConnection(_connectionString_hashes))
        {
            connection.Open();

            // The six statements are separated by semicolons and sent as one batch, run by the
            // single ExecuteNonQuery below.
            string sql = @"

                CREATE TABLE IF NOT EXISTS date_hashes_day (
                    id INTEGER PRIMARY KEY AUTOINCREMENT,
                    day TEXT,
                hash INTEGER
                );

                CREATE TABLE IF NOT EXISTS date_hashes_month (
                    id INTEGER PRIMARY KEY AUTOINCREMENT,
                    month TEXT,
                    hash INTEGER
                );

                CREATE TABLE IF NOT EXISTS date_hashes_month_day (
                    id INTEGER PRIMARY KEY AUTOINCREMENT,
                    month TEXT,
                    day TEXT,
                    hash TEXT
                );

                CREATE TABLE IF NOT EXISTS date_hashes_year (
                    id INTEGER PRIMARY KEY AUTOINCREMENT,
                    year TEXT,
                    hash INTEGER
                );

                CREATE TABLE IF NOT EXISTS date_hashes_year_day (
                    id INTEGER PRIMARY KEY AUTOINCREMENT,
                    year TEXT,
                    day TEXT,
                    hash TEXT
                );

                CREATE TABLE IF NOT EXISTS date_hashes_year_month (
                    id INTEGER PRIMARY KEY AUTOINCREMENT,
                    year TEXT,
                    month TEXT,
                    hash TEXT
                );";

            using (var command = new SQLiteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Fills four fixed bands at pixel positions. rect2 (y 436–594, left of x 422) meets rect1 at y
    /// 594. rectMiddle and rect1 overlap in y 594–652 with the same colour, so the overlap cannot
    /// be seen. rect3 ends at y 550 and rectMiddle starts at 552, so rows 550–551 right of x 422
    /// keep the form's own colour.
    /// </summary>
    void Form1_Paint(object sender, PaintEventArgs e)
    {
        // Create graphics object
        Graphics g = e.Graphics;

        // Define rectangle (Width of form, height 100, located at y 594)
        int rectWidth = this.ClientSize.Width;
        int rectHeight = 100;  // Custom height
        // Rectangles that start at x 422 but are ClientSize.Width wide run past the right edge;
        // GDI+ clips them to the client area.
        System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle(0, 594, rectWidth, rectHeight);

        // Define rectangle (Width of form, height 100, located at x 422, y 552)
        int rectWidthMiddle = this.ClientSize.Width;
        int rectHeightMiddle = 100;  // Custom height
        System.Drawing.Rectangle rectMiddle = new System.Drawing.Rectangle(422, 552, rectWidthMiddle, rectHeightMiddle);


        // Define rectangle (width 422, height 158, located at y 436)
        System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle(0, 436, 422, 158);

        // Define rectangle (Width of form, height 114, located at x 422, y 436)
        System.Drawing.Rectangle rect3 = new System.Drawing.Rectangle(422, 436, this.ClientSize.Width, 114);

        // The three brushes are disposed when the block ends; backBrush3 fills both rect2 and
        // rect3.
        using (Brush backBrush1 = new SolidBrush(ColorTranslator.FromHtml("#F0FFF0")))
        using (Brush backBrush2 = new SolidBrush(ColorTranslator.FromHtml("#F0FFF0")))
        using (Brush backBrush3 = new SolidBrush(ColorTranslator.FromHtml("#F0F8FF")))
        {
            g.FillRectangle(backBrush1, rect1);
            g.FillRectangle(backBrush2, rectMiddle);
            g.FillRectangle(backBrush3, rect2);
            g.FillRectangle(backBrush3, rect3);
        }
    }
    /// <summary>
    /// Reads keys Recent01 to Recent20 of section Main in order, so the combo box lists folders
    /// most recent first. Empty values are skipped, so cleared slots leave no blank rows. Nothing
    /// here removes duplicates; SaveRecentDirectory does that when it writes.
    /// </summary>
    void LoadRecentDirectories()
    {
        IniFile MyIni = new IniFile("Settings.ini");
        // Clear existing directory combo box
        cmbDirectoryPath.Items.Clear();
     
        // Loop to populate the combo box with the last 20 directories
        for (int i = 1; i <= 20; i++)
        {
            // D2 pads single digits, so i = 1 gives "Recent01" and i = 20 gives "Recent20", the
            // same keys SaveRecentDirectory writes.
            string keyName = $"Recent{i:D2}"; // Ensure two-digit formatting
            string directory = MyIni.Read(keyName, "Main");

            if (!string.IsNullOrEmpty(directory))
            {
                cmbDirectoryPath.Items.Add(directory);
            }
        }

        // Select the first entry if available
        if (cmbDirectoryPath.Items.Count > 0)
        {
            cmbDirectoryPath.SelectedIndex = 0;
            Global.LastFolderLocation = cmbDirectoryPath.Items[0].ToString();
        }
        else
        {
            // Default to C:\ if no directories are found
            string defaultPath = @"C:\";
            // With no items there is nothing to select, so the editable text of the combo box is
            // set instead, and btnLoadDirectory_Click will read that text.
            cmbDirectoryPath.Text = defaultPath;
            Global.LastFolderLocation = defaultPath;
        }
    }
    /// <summary>
    /// Moves newDirectory to the front of the recent list and rewrites all twenty slots. For
    /// example, stored [A, B, C] plus B gives Recent01 = B, Recent02 = A, Recent03 = C, and
    /// Recent04 to Recent20 set to "".
    /// </summary>
    void SaveRecentDirectory(string newDirectory)
    {
        IniFile MyIni = new IniFile("Settings.ini");
        MyIni.Write("LastFolderLocation", newDirectory, "Main");
     
        // Read existing directories
        List<string> directories = new List<string>();
        for (int i = 1; i <= 20; i++)
        {
            string keyName = $"Recent{i:D2}"; // Ensure consistent two-digit ini
            string directory = MyIni.Read(keyName, "Main");

            // Duplicates already in the ini collapse to their first position. List.Contains
            // compares strings exactly, so paths that differ only in letter case count as
            // different folders.
            if (!string.IsNullOrEmpty(directory) && !directories.Contains(directory))
            {
                directories.Add(directory);
            }
        }
     
        // Remove the new directory if it exists (to avoid duplicates)
        if (directories.Contains(newDirectory))
        {
            // The list holds no duplicates by now, so this one Remove takes out the only copy.
            directories.Remove(newDirectory);
        }
     
        // Insert the new directory at the top
        directories.Insert(0, newDirectory);
     
        // Limit the list to 20 entries
        if (directories.Count > 20)
        {
            // At most twenty read entries plus the inserted one reach here, so this trims at most
            // the single oldest entry.
            directories = directories.Take(20).ToList();
        }
     
        // Save back to the ini in order from Recent01 to Recent20
        for (int i = 0; i < directories.Count; i++)
        {
            string keyName = $"Recent{i + 1:D2}"; // Ensure consistent two-digit ini
            MyIni.Write(keyName, directories[i], "Main");
        }

        // Ensure remaining slots are cleared
        for (int i = directories.Count + 1; i <= 20; i++)
        {
            string keyName = $"Recent{i:D2}";
            MyIni.Write(keyName, "", "Main");
        }
     
        // Update combo box
        cmbDirectoryPath.Items.Clear();
        cmbDirectoryPath.Items.AddRange(directories.ToArray());
    }
    /// <summary>
    /// The folder comes from the combo text, so a typed path works as well as a listed one. Only an
    /// existing folder is recorded and loaded. The grid is then made editable again, and the
    /// ColumnSelect column is set writable, even when the folder was missing.
    /// </summary>
    private void btnLoadDirectory_Click(object sender, EventArgs e)
    {
        toolStripProgressBar2.Maximum = 0;
        toolStripProgressBar2.Value = 0;

        IniFile MyIni = new IniFile("Settings.ini");
        Global.TagMethod = MyIni.Read("TagMethod", "Main");
        // ToggleEditGrid runs first, and the grid-level ReadOnly is overridden right after it;
        // columns other than ColumnSelect keep whatever ReadOnly this method leaves on them.
        ToggleEditGrid("read only");
        dataGridView_MAIN_Filelist.ReadOnly = false;
        string selectedFolder = cmbDirectoryPath.Text;
        if (Directory.Exists(selectedFolder))
        {
            Global.LastFolderLocation = selectedFolder;
            SaveRecentDirectory(selectedFolder);
            LoadDirectoryButton();
        }
        else
        {
            MessageBox.Show("Directory does not exist.");
        }
        foreach (DataGridViewColumn col in dataGridView_MAIN_Filelist.Columns)
        {
            if (col.Name == "ColumnSelect"){  col.ReadOnly = false;  }
        }
    }
    /// <summary>
    /// Loads straight away, without the existence check, the recent-list update or the grid setup
    /// of btnLoadDirectory_Click.
    /// </summary>
    private void btnLoadDirectory_Click_1(object sender, EventArgs e)
    {
        LoadDirectoryButton();
    }
    /// <summary>
    /// Stopping the timer makes it a one-shot hide for each ShowNotification call.
    /// </summary>
    private void NotificationTimer_Tick(object sender, EventArgs e)
    {
        notificationLabel.Visible = false;
        notificationTimer.Stop();
    }

    /// <summary>
    /// messagetype 0 is red on white, 1 light yellow and 2 light green; any other value keeps the
    /// previous colours. The label starts fully above the client area and moves down 1 pixel every
    /// 100 ms. A 30-pixel label therefore needs 30 ticks, about 3 seconds, to show in full.
    /// notificationTimer hides it again.
    /// </summary>
    public void ShowNotification(string notificationmessage, int messagetype = 0)
    {
        // Only the vertical part of this position lasts, because Left and Width are reset to span
        // the form further down. Top = -Height puts the label just out of sight.
        notificationLabel.Location = new Point((this.Width - notificationLabel.Width) / 2, -notificationLabel.Height);
        notificationLabel.Visible = true;

        // Set colors based on the messageType
        if (messagetype == 0)
        {
            notificationLabel.BackColor = System.Drawing.Color.Red;
            notificationLabel.ForeColor = System.Drawing.Color.White;
        }
        if (messagetype == 1)
        {
            notificationLabel.BackColor = System.Drawing.Color.LightYellow;
            notificationLabel.ForeColor = System.Drawing.Color.Black;
        }
        if (messagetype == 2)
        {
            notificationLabel.BackColor = System.Drawing.Color.LightGreen;
            notificationLabel.ForeColor = System.Drawing.Color.Black;
        }

        
        notificationLabel.BringToFront();
        notificationLabel.TextAlign = ContentAlignment.MiddleCenter;
        notificationLabel.Left = 0;
        notificationLabel.Width = this.ClientSize.Width;
        notificationLabel.Text = notificationmessage;
        notificationTimer.Start();

        // Simple animation
        var animationTimer = new System.Windows.Forms.Timer { Interval = 100 };
        // The lambda captures animationTimer so it can stop itself once Top reaches 0. Every call
        // creates a new timer for this.
        animationTimer.Tick += (s, e) =>
        {
            if (notificationLabel.Top < 0)
            {
                notificationLabel.Top += 1;
            }
            else
            {
                animationTimer.Stop();
            }
        };
        animationTimer.Start();
    }
    /// <summary>
    /// Hides the banner at once; when notificationTimer later ticks, it hides it again with no
    /// further effect.
    /// </summary>
    private void NotificationLabel_Click(object sender, EventArgs e)
    {
        notificationLabel.Visible = false;
    }
    /// <summary>
    /// Focusing the plot on hover sends later key presses to formsPlot2_KeyUp.
    /// </summary>
    private void formsPlot2_MouseHover(object sender, EventArgs e)
    {
        formsPlot2.Focus();
        Global.ShowDebug("mouse over");
    }
    /// <summary>
    /// Home rewinds only while output is Playing or Paused and customWaveViewer1 exists; a stopped
    /// output is not rewound.
    /// </summary>
    void formsPlot2_KeyUp(object? sender, KeyEventArgs e)
    {
        Global.ShowDebug(e.KeyValue.ToString());
        if (e.KeyValue == (int)Keys.Home & Global.stream != null & output != null)
        {
            if (output.PlaybackState == NAudio.Wave.PlaybackState.Playing && customWaveViewer1 != null)
            {
                Global.stream.SetPosition(0);
            }

            if (output.PlaybackState == NAudio.Wave.PlaybackState.Paused && customWaveViewer1 != null)
            {
                Global.stream.SetPosition(0);
            }
        }
        // Space toggles between Playing and Paused; a stopped output is left alone.
        if (e.KeyValue == (int)Keys.Space & Global.stream != null & output != null)
        {
            if (output.PlaybackState == NAudio.Wave.PlaybackState.Playing)
            {
                if (customWaveViewer1 != null)
                {
                    // Tomato marks the paused state on the button. Resuming restores ButtonFace
                    // and sets ForeColor to an empty Color, which makes the control fall back to
                    // its default text colour.
                    pauseButton.BackColor = System.Drawing.Color.Tomato;
                    output.Pause();
                }
            }
            else if (output.PlaybackState == NAudio.Wave.PlaybackState.Paused)
            {
                if (customWaveViewer1 != null)
                {
                    output.Play();
                    pauseButton.BackColor = SystemColors.ButtonFace;
                    pauseButton.ForeColor = new System.Drawing.Color();
                    pauseButton.UseVisualStyleBackColor = false;
                }
            }
        }
    }
    /// <summary>
    /// Right clicks are ignored entirely. A left click on a marker line starts a drag and turns off
    /// ScottPlot's own mouse interaction, so the plot does not pan during the drag. With Ctrl held,
    /// the same click also clears every marker close to it, so a drag and a clear can start
    /// together.
    /// </summary>
    private void formsPlot2_MouseDown(object s, MouseEventArgs e)
    {
        //return if the user right mouse clicks
        if (e.Button == System.Windows.Forms.MouseButtons.Right)
        {
            return;
        }

        mousestartx = e.X;

        AxisLine? lineUnderMouse = GetLineUnderMouse(e.X, e.Y);
        if (lineUnderMouse is not null)
        {
            Console.WriteLine("Dragging a line 1a");

            PlottableBeingDragged = lineUnderMouse;
            formsPlot2.Interaction.Disable();
        }
        else
        {
            PlottableBeingDragged = null;
        }

        // All Meta arrays are addressed at slot 0, the single item being edited.
        int index = 0;

        if (ModifierKeys.HasFlag(Keys.Control))
        {
            AxisLimits currentAxisLimits = formsPlot2.Plot.Axes.GetLimits();
            double minX;
            double maxX;

            minX = currentAxisLimits.XRange.Min;
            maxX = currentAxisLimits.XRange.Max;
            double range = maxX - minX;
            // Two pixels' worth of axis units either side of the click. A range of 1000 over 500
            // pixels gives a tolerance of 4 units.
            double width = range / formsPlot2.Width * 2;
            Pixel pixel = new Pixel(e.Location.X, e.Location.Y);
            Coordinates pos = formsPlot2.Plot.GetCoordinates(pixel);
            double mouseX = pos.X;
            // Each of the seven markers is tested on its own with an inclusive window, so two
            // markers within the same tolerance are both cleared by one click. An already hidden
            // line keeps its X, and clearing it again changes nothing.
            if (vLine_cue.X <= mouseX + width && vLine_cue.X >= mouseX - width)
            {
                Global.Meta_Cue_ms[index] = 0;
                Global.Meta_Cue_time[index] = "";
                itemText_Cue.Text = ("");
                label_Name_Cue.BackColor = System.Drawing.Color.LightPink;
                vLine_cue.IsVisible = false;
            }
            if (vLine_overlap.X <= mouseX + width && vLine_overlap.X >= mouseX - width)
            {
                Global.Meta_CueOverlap_ms[index] = 0;
                Global.Meta_CueOverlap_time[index] = "";
                itemText_CueOverLap.Text = ("");
                label_Name_CueOverLap.BackColor = System.Drawing.Color.LightPink;
                vLine_overlap.IsVisible = false;
            }
            if (vLine_intro.X <= mouseX + width && vLine_intro.X >= mouseX - width)
            {
                Global.Meta_Intro_ms[index] = 0;
                Global.Meta_Intro_time[index] = "";
                itemText_Intro.Text = ("");
                label_Name_Intro.BackColor = System.Drawing.Color.LightPink;
                vLine_intro.IsVisible = false;
            }
            if (vLine_hook_start.X <= mouseX + width && vLine_hook_start.X >= mouseX - width)
            {
                Global.Meta_HookStart_ms[index] = 0;
                Global.Meta_HookStart_time[index] = "";
                itemText_HookStart.Text = ("");
                label_Name_HookStart.BackColor = System.Drawing.Color.LightPink;
                vLine_hook_start.IsVisible = false;
                // The hook span depends on both hook start and hook length, so clearing either one
                // hides it.
                vLineHookSpan.IsVisible = false;
            }
            if (vLine_hook_len.X <= mouseX + width && vLine_hook_len.X >= mouseX - width)
            {
                Global.Meta_HookLen_ms[index] = 0;
                Global.Meta_HookLen_time[index] = "";
                itemText_HookLen.Text = ("");
                label_Name_HookLen.BackColor = System.Drawing.Color.LightPink;
                vLine_hook_len.IsVisible = false;
                vLineHookSpan.IsVisible = false;
            }
            if (vLine_outro.X <= mouseX + width && vLine_outro.X >= mouseX - width)
            {
                Global.Meta_Outro_ms[index] = 0;
                Global.Meta_Outro_time[index] = "";
                itemText_Outro.Text = ("");
                label_Name_Outro.BackColor = System.Drawing.Color.LightPink;
                vLine_outro.IsVisible = false;
            }
            if (vLine_segue.X <= mouseX + width && vLine_segue.X >= mouseX - width)
            {
                Global.Meta_Segue_ms[index] = 0;
                Global.Meta_Segue_time[index] = "";
                itemText_Segue.Text = ("");
                label_Name_Segue.BackColor = System.Drawing.Color.LightPink;
                vLine_segue.IsVisible = false;
            }
        }       
    }
    /// <summary>
    /// Clears the one marker whose remove button was pressed, the way Ctrl+click on its line does.
    /// Emptying its box marks the save button through the box's TextChanged handler; its label is
    /// marked here, which is what saving reads to remove the item.
    /// </summary>
    private void buttonRemoveTime_Click(object sender, EventArgs e)
    {
        // The tuples hold references to the Global arrays, so writing Ms[0] and Time[0] below
        // changes the shared metadata itself.
        var markers = new Dictionary<object, (int[] Ms, string[] Time, TextBox Box, VerticalLine Line, System.Windows.Forms.Label Name)>
        {
            { buttonRemoveTimeCue, (Global.Meta_Cue_ms, Global.Meta_Cue_time, itemText_Cue, vLine_cue, label_Name_Cue) },
            { buttonRemoveTimeOverLap, (Global.Meta_CueOverlap_ms, Global.Meta_CueOverlap_time, itemText_CueOverLap, vLine_overlap, label_Name_CueOverLap) },
            { buttonRemoveTimeIntro, (Global.Meta_Intro_ms, Global.Meta_Intro_time, itemText_Intro, vLine_intro, label_Name_Intro) },
            { buttonRemoveTimeHookStart, (Global.Meta_HookStart_ms, Global.Meta_HookStart_time, itemText_HookStart, vLine_hook_start, label_Name_HookStart) },
            { buttonRemoveTimeHookLen, (Global.Meta_HookLen_ms, Global.Meta_HookLen_time, itemText_HookLen, vLine_hook_len, label_Name_HookLen) },
            { buttonRemoveTimeOutro, (Global.Meta_Outro_ms, Global.Meta_Outro_time, itemText_Outro, vLine_outro, label_Name_Outro) },
            { buttonRemoveTimeSegue, (Global.Meta_Segue_ms, Global.Meta_Segue_time, itemText_Segue, vLine_segue, label_Name_Segue) }
        };
        // The indexer throws KeyNotFoundException if the sender is not one of the seven remove
        // buttons.
        var marker = markers[sender];
        marker.Ms[0] = 0;
        marker.Time[0] = "";
        marker.Box.Text = "";
        marker.Line.IsVisible = false;
        marker.Name.BackColor = System.Drawing.Color.LightPink;
        if (sender == buttonRemoveTimeHookStart || sender == buttonRemoveTimeHookLen)
            vLineHookSpan.IsVisible = false;
        // Refresh redraws the plot so the hidden lines disappear at once.
        formsPlot2.Refresh();
    }
    /// <summary>
    /// Taking focus on enter lets key presses and wheel events reach the plot without a click
    /// first.
    /// </summary>
    public void formsPlot2_MouseEnter(object? sender, MouseEventArgs e)
    {
        formsPlot2.Focus();
        Global.ShowDebug("test focused");
    }
    public void formsPlot2_MouseWheel(object? sender, MouseEventArgs e)
    {
        if (!formsPlot2.Focused)
        {
            formsPlot2.Focus();
        }

        // getOSInfo gives a dotted version such as "8.1" on some releases and "" off Windows,
        // which counts as no version before 8.
        if (double.TryParse(getOSInfo(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double osVersion) && osVersion < 8)
        {
            Pixel pixel = new Pixel(e.Location.X, e.Location.Y);
            Coordinates pos = formsPlot2.Plot.GetCoordinates(pixel);
        }

        // The play head shows where the stream is now; the wheel does not seek.
        if (Global.stream != null & output != null)
        {
            int bytesPerFrame = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
            long numPixels = Global.stream.Length / bytesPerFrame;

            int currentTimeValue = (int)(Global.stream.CurrentTime.TotalMilliseconds);

            int blockAlign = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;
            // Converts the play time to a sample index; at 44100 Hz, 1500 ms gives sample 66150.
            int currentSample = Convert.ToInt32(((double)Global.stream.WaveFormat.SampleRate * currentTimeValue) / 1000.0);

            AxisLimits currentAxisLimits = formsPlot2.Plot.Axes.GetLimits();
            double minX;
            double maxX;

            minX = currentAxisLimits.XRange.Min;
            maxX = currentAxisLimits.XRange.Max;
            double range = maxX - minX;

            //the width of the cursor based on the time of the songs
            double scalefactor = range / formsPlot2.Width;
            int sampleRate = Global.special_sample_rate[0];
            // The x axis is in days, so dividing the sample index by rate × 86400 gives days.
            // Using special_sample_rate[0] for both rates, 66150 / (44100 × 86400) is about
            // 1.736e-5, which is 1.5 s.
            double sample_rate_per_day = 86400 * (double)sampleRate;

            var myvalue = currentSample / sample_rate_per_day;
            // scalefactor is axis units per pixel. With minX 0, a range of 0.001 over 1000 pixels
            // (1e-6 per pixel), blockAlign 4 and the value above, (1.736e-5 − 2.5e-7) / 1e-6 ≈
            // 17.1, truncated to pixel 17.
            int x = (int)((myvalue - minX - (scalefactor / blockAlign)) / scalefactor);
            Global.ShowDebug(x.ToString());
            // Set the canvas
            pictureBox_ScottPlot_Mouse_Cursor.Left = x;
            pictureBox_ScottPlot_Mouse_Cursor.Refresh();
            // The cursor picture is moved and then hidden; the play head line below is what stays
            // on screen.
            pictureBox_ScottPlot_Mouse_Cursor.Visible = false;

            vLine_PlayHead.IsVisible = true;
            // The line takes the axis coordinate; x above is the cursor picture's pixel column.
            vLine_PlayHead.X = myvalue;
        }
    }
    /// <summary>
    /// Each pass reads a whole buffer but decodes only the sample at its start, the first channel
    /// of the first frame. It returns the largest absolute value out of at most samplesPerPixel
    /// passes, and stops earlier at end of stream. Bit depths other than 16, 24 or 32, and 32-bit
    /// encodings other than PCM or IEEE float, contribute 0. The reader's position moves on by
    /// every byte read.
    /// </summary>
    private float GetMaxVolume(MediaFoundationReader reader, int samplesPerPixel, byte[] buffer)
    {
        float max = 0;
        int bytesRead;
        int count = 0;
        int bufferSize = buffer.Length;

        while (count < samplesPerPixel && (bytesRead = reader.Read(buffer, 0, bufferSize)) > 0)
        {
            // Based on bit depth, interpret the buffer
            float sampleValue = 0.0f;

            if (reader.WaveFormat.BitsPerSample == 16)
            {
                // Dividing by 32768 maps the 16-bit range to −1.0 up to just under 1.0, so bytes
                // 00 80 (−32768) give −1.0.
                sampleValue = BitConverter.ToInt16(buffer, 0) / 32768.0f;
            }
            else if (reader.WaveFormat.BitsPerSample == 24)
            {
                // For 24-bit, we read 3 bytes and shift them properly
                int value = (buffer[0] | (buffer[1] << 8) | (buffer[2] << 16));
                // Sign-extends the 24-bit value to 32 bits: bytes FF FF FF become −1, which gives
                // −1/8388608.
                if ((value & 0x800000) != 0) // Handle negative numbers
                    value |= unchecked((int)(0xFF000000));
                sampleValue = value / 8388608.0f; // 2^23 = 8388608
            }
            else if (reader.WaveFormat.BitsPerSample == 32)
            {
                // Assuming 32-bit int or float
                if (reader.WaveFormat.Encoding == WaveFormatEncoding.Pcm)
                {
                    sampleValue = BitConverter.ToInt32(buffer, 0) / 2147483648.0f; // 2^31 = 2147483648
                }
                else if (reader.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
                {
                    sampleValue = BitConverter.ToSingle(buffer, 0);
                }
            }

            // Find max value
            if (Math.Abs(sampleValue) > max)
            {
                max = Math.Abs(sampleValue);
            }

            count++;
        }

        return max;
    }
    /// <summary>
    /// Same peak search as GetMaxVolume, but the start of every buffer is always read as a 32-bit
    /// IEEE float, whatever the source's format.
    /// </summary>
    private float _GetMaxVolume_CSCORE(CSCore.IWaveSource reader, int samplesPerPixel, byte[] buffer)
    {
        float max = 0;
        int bytesRead;
        int count = 0;
        int bufferSize = buffer.Length;

        while (count < samplesPerPixel && (bytesRead = reader.Read(buffer, 0, bufferSize)) > 0)
        {
            float sampleValue = 0.0f;
            sampleValue = BitConverter.ToSingle(buffer, 0);
            
            // Find max value
            if (Math.Abs(sampleValue) > max)
            {
                max = Math.Abs(sampleValue);
            }

            count++;
        }

        return max;
    }
    /// <summary>
    /// The waveform drawn in lime on black into a new bitmap of the given size, which the caller
    /// owns; null for a size a Bitmap cannot have.
    /// </summary>
    private Bitmap DrawWaveform(float[] waveform, int canvasWidth, int canvasHeight, int penWidth)
    {
        // new Bitmap throws for a zero or negative size, so such sizes return null before
        // construction.
        if (canvasWidth < 1 || canvasHeight < 1)
            return null;

        Bitmap bitmap = new Bitmap(canvasWidth, canvasHeight);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        using (Pen pen = new Pen(System.Drawing.Color.Lime, penWidth))
        {
            // Clear the image

            graphics.Clear(System.Drawing.Color.Black);
            pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;

            // Draws canvasWidth − 1 segments, each joining point x to point x + 1, so waveform
            // needs at least canvasWidth entries. Stopping at canvasWidth − 2 keeps x + 1 inside
            // the array.
            for (int x = 0; x < canvasWidth - 1; x++)
            {
                // A value of 1 maps to the top row and −1 to the bottom. With height 100, a value
                // of 0.5 gives y1 = 25, drawn at row 50 − 25 = 25. Values beyond ±1 fall outside
                // the bitmap and are clipped.
                int y1 = (int)(waveform[x] * canvasHeight / 2);
                int y2 = (int)(waveform[x + 1] * canvasHeight / 2);

                graphics.DrawLine(pen, x, (canvasHeight / 2) - y1, x + 1, (canvasHeight / 2) - y2);
            }
        }
        return bitmap;
    }
}

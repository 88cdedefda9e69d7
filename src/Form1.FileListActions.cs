/*
 * Handles the actions on the main file list (dataGridView_MAIN_Filelist) and analyses audio for
 * cue and segue points. Context-menu and button handlers act on the selected row or on the rows
 * whose ColumnSelect box is checked: they strip metadata, re-read cue points, open the metadata
 * dialog, launch external programs listed in Settings.ini, open folders, add dropped files and
 * export the grid as pipe-delimited text. ScanAndUpdateDataGrid opens each checked file with
 * NAudio and writes the detected cue, overlap and segue values back into the grid, and lower
 * helpers measure amplitude drop, silence and fade-out. These handlers share state through Global
 * flags (ScanningCueFiles, File_1_Loading, ReadingMetadata_NoRefresh, isSaving), the shared
 * Global.stream and the progress counters that drive toolStripProgressBar2. Cancelling a scan
 * depends on order: the Scan button sets ScanningCueFiles to 0 during Application.DoEvents, and
 * the scan loop reads that flag after each file's cue detection.
 */
using System;
using NAudio.Wave;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TagLib;
using File = System.IO.File;
using Tag = TagLib.Tag;
using VisualSegueEditorv2;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Does nothing unless the user confirms with OK. For each checked row that has a path, it
        /// removes the file's tags, blanks the mapped grid cells and advances the progress bar.
        /// Afterwards it clears the cue editor fields and disables saving.
        /// </summary>
        private void menuItemRemoveAPETag_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to REMOVE the SPL metadata from the selected files? There is NO UNDO for this. This may take a while to process.", "Remove Metadata", MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
                // Counts only ColumnSelect cells that are checkbox cells holding a bool true, so a
                // null or non-bool value counts as unchecked.
                int _ItemCount = dataGridView_MAIN_Filelist.Rows.Cast<DataGridViewRow>().Count(row => row.Cells["ColumnSelect"] is DataGridViewCheckBoxCell checkBoxCell &&
                                checkBoxCell.Value is bool && (bool)checkBoxCell.Value);
                // The maximum never drops below 1, so the progress bar never gets a Maximum of 0.
                // For example, 0 checked rows gives 1 and 5 checked rows gives 5.
                Global.wavepeakloadedMax = _ItemCount > 0 ? _ItemCount : 1;
                toolStripProgressBar2.Maximum = Global.wavepeakloadedMax;
                Global.wavepeakloaded = 0;

                foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows) {
                    if (row.Cells["ColumnSelect"] is DataGridViewCheckBoxCell checkBoxCell &&
                        checkBoxCell.Value is bool && (bool)checkBoxCell.Value)
                    {
                        string fileUri = row.Cells["_main_Full_Path"].Value?.ToString() ?? "";

                        if (!string.IsNullOrEmpty(fileUri)) {
                            // The wave viewer and the shared Global.stream are disposed before the
                            // tags are removed from this file, and again for every later file in
                            // the loop.
                            customWaveViewer1?.Dispose();
                            Global.stream?.Dispose();
                            // Safe to process fileUri

                            Dictionary<string, string> _MetaList = new Dictionary<string, string>
                            {
                                { "Title", "_main_Title" },
                                { "Artist", "_main_Artist" },
                                { "Album", "_main_Album" },
                                { "CueDB", null },
                                { "Cue", "_main_Cue" },
                                { "CueOverlap", "_main_Overlap" },
                                { "Intro", "_main_Intro" },
                                { "HookStart", "_main_HookStart" },
                                { "HookLen", "_main_HookLength" },
                                { "Outro", "_main_Outro" },
                                { "Segue", "_main_Segue" },
                                { "XLastPlayed", null },
                                { "Category", null },
                                { "Duration", null},
                                { "Comment", null },
                                { "Composer", null},
                                { "Genre", null},
                                { "Publisher", null },
                                { "Track", null },
                                { "Year", null },
                                { "BPM", null},
                                { "RecordDate", null },
                                { "XLastScheduled", null },
                                { "XRestrictions", null },
                                { "FadeSpeed", null },
                                { "Rating", null },
                                { "Tempo", null },
                                { "Energy", null }
                            };
                            Global.isSaving = true; // Used for messages to prevent run from loops

                            // First, go in and remove the tags from the file.
                            Remove_ALL_TAGs_metadata_file(fileUri);
                            // Now we need to take these values from the file, remove them from the stream. Next time the file is called, it should be blank.


                            foreach (KeyValuePair<string, string> kvp in _MetaList) {
                                // If it's not null the value will be overwritten with "" or "nothing" but will display.  We can't null it out because it's used to know if the collumn is removed or not.
                                if (kvp.Value != null) {
                                   // Only entries that name a grid column are blanked. For
                                   // example, "CueDB" maps to null and changes no cell, while
                                   // "Cue" clears _main_Cue for this file's row.
                                   UpdateARowOnFileList(fileUri, kvp.Value, "");
                                }
                            }

                            // Clear date to prevent confusion.  This kills the date fields which would like to remain the same on these
                            row.Cells["ColumnDayPartImage"].Value = Global.tempColumnDayPartImage;
                            // These cells are written on the row directly instead of through
                            // UpdateARowOnFileList. The day-part image is replaced with
                            // Global.tempColumnDayPartImage.
                            row.Cells["ColumnSPLTagVersion"].Value = "";
                            row.Cells["ColumnDateTo"].Value = "";
                            row.Cells["ColumnDateFrom"].Value = "";


                            ((DataGridViewImageCell)row.Cells["ColumnStatus"]).Value = imageList1.Images[1];
                            // Every stripped row is given imageList1 image 1 and the "healthy"
                            // tooltip, whatever status it had before.
                            row.Cells["ColumnStatus"].ToolTipText = "File is healthy";
                            Global.wavepeakloaded++;

                            // Value is raised only while it is below Maximum. Maximum equals the
                            // checked-row count, and wavepeakloaded rises once per processed row,
                            // so it stays within range.
                            if (toolStripProgressBar2.Value < toolStripProgressBar2.Maximum) {
                                toolStripProgressBar2.Value = Global.wavepeakloaded;
                            }
                            // Lets the progress bar repaint between files. Other queued UI events
                            // also run at this point, in the middle of the loop.
                            Application.DoEvents();
                            Global.isSaving = false;
                        } else {
                            // Log this issue
                            Global.ShowDebug("fileUri is null or empty for row: " + row.Index);
                        }
                    }
                }
                

                // Also update global parameters right now, it doesn't just "read from the datagrid"
                itemText_Cue.Text = "";
                // These editor text boxes hold the current file's cue values apart from the grid,
                // so they are cleared separately from the row cells.
                itemText_CueOverLap.Text = "";
                itemText_Intro.Text = "";
                itemText_HookStart.Text = "";
                itemText_HookLen.Text = "";
                itemText_Outro.Text = "";
                itemText_Segue.Text = "";
                // The bar is forced full at the end, which also covers checked rows that were
                // skipped for an empty path.
                toolStripProgressBar2.Value = toolStripProgressBar2.Maximum;
                reset_SaveButton();
                button_APE_SaveData.Enabled = false;
            }
        }

        /// <summary>
        /// Works on the row of the first selected cell. Both loading flags are held at 1 while the
        /// cue points are read and are reset to 0 afterwards, and nothing happens when no cell is
        /// selected.
        /// </summary>
        private void menuItemRefreshMetadata_Click(object sender, EventArgs e)
        {
            //Check and make sure a row is actually selected... or this will cause problems.
            if (dataGridView_MAIN_Filelist.SelectedCells.Count > 0)
            {
                // If the path cell is empty, fileUri is null and is passed unchanged to
                // readCuePointsOnly_gridcheck.
                string fileUri = dataGridView_MAIN_Filelist.Rows[dataGridView_MAIN_Filelist.SelectedCells[0].RowIndex].Cells["_main_Full_Path"].Value?.ToString();
                Global.ReadingMetadata_NoRefresh = 1;
                Global.File_1_Loading = 1;
                if (readCuePointsOnly_gridcheck(fileUri))
                {
                    // Called with 0 only when readCuePointsOnly_gridcheck returned true for this
                    // path.
                    ReadCuePointsOnly(fileUri, 0);
                }
                Global.ReadingMetadata_NoRefresh = 0;
                Global.File_1_Loading = 0;
                formsPlot2.Refresh();  // Reset the Visuals
            }
        }

        private void menuItemMoreScanCueValues_Click(object sender, EventArgs e)
        {
            // The flag is set to 1 before scanning because the scan loop stops as soon as it reads
            // 0. This menu entry does not change the Scan button's caption.
            Global.ScanningCueFiles = 1; // This is checked live within the scanner.
            ScanAndUpdateDataGrid(dataGridView_MAIN_Filelist, true, -18f);
        }

        private void menuItemOpenInTrackTool_Click(object sender, EventArgs e)
        {
            // Relies on SelectedRows, which the right-click handler fills by selecting the whole
            // row under the cursor.
            if (dataGridView_MAIN_Filelist.SelectedRows.Count > 0)
            {
                string fileUri = dataGridView_MAIN_Filelist.SelectedRows[0].Cells["_main_Full_Path"].Value?.ToString();
                if (!string.IsNullOrEmpty(fileUri))
                {
                    ShowTrackToolSelectionMenu(fileUri);
                }
            }
        }

        private void ShowTrackToolSelectionMenu(string filename)
        {
            IniFile ini = new IniFile("Settings.ini");
            // Each key in the TrackToolVersions section becomes a menu label, and its value is
            // used as the executable path.
            Dictionary<string, string> trackToolVersions = ini.ReadAllKeys("TrackToolVersions");

            if (trackToolVersions.Count == 0)
            {
                MessageBox.Show("No TrackTool versions found in Settings.ini", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ContextMenuStrip contextMenu = new ContextMenuStrip();

            foreach (var kvp in trackToolVersions)
            {
                string versionName = kvp.Key;
                string path = kvp.Value;

                // Entries whose executable does not exist are left out without a message, so the
                // menu can open empty if none of the paths exist.
                if (File.Exists(path))
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(versionName);
                    menuItem.Tag = path; // Store path in Tag
                    // The lambda captures this iteration's path and the filename, so each item
                    // starts its own tool on the same file.
                    menuItem.Click += (s, e) => LaunchTrackTool(path, filename);
                    contextMenu.Items.Add(menuItem);
                }
            }

            // The menu is built anew each time, so it is released once it closes.
            contextMenu.Closed += (s, e) => BeginInvoke(new Action(contextMenu.Dispose));
            // The menu opens at the current mouse position; the Closed handler above disposes it
            // after it closes.
            contextMenu.Show(Cursor.Position);
        }

        /// <summary>
        /// Starts the tool with a /f switch followed by the quoted file path. For example,
        /// C:\music\a.mp3 gives the arguments /f "C:\music\a.mp3".
        /// </summary>
        private void LaunchTrackTool(string toolPath, string filename)
        {
            ProcessStartInfo psi = new ProcessStartInfo
            {
                FileName = toolPath,
                Arguments = "/f \"" + filename + "\"",
            };

            Process.Start(psi);
        }

        /// <summary>
        /// Attampts to open something like an external tool with the selected file.
        /// Reads items from the settings file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemOpenInMisc_Click(object sender, EventArgs e)
        {
            if (dataGridView_MAIN_Filelist.SelectedRows.Count > 0)
            {
                string fileUri = dataGridView_MAIN_Filelist.SelectedRows[0].Cells["_main_Full_Path"].Value?.ToString();
                if (!string.IsNullOrEmpty(fileUri))
                {
                    ShowTrackToolSelectionMenuMisc(fileUri);
                }
            }
        }

        /// <summary>
        /// Builds the same kind of menu as ShowTrackToolSelectionMenu, but from the OpenInMisc
        /// section, and items call LaunchMisc instead.
        /// </summary>
        private void ShowTrackToolSelectionMenuMisc(string filename)
        {
            IniFile ini = new IniFile("Settings.ini");
            Dictionary<string, string> ExtTools = ini.ReadAllKeys("OpenInMisc");

            if (ExtTools.Count == 0)
            {
                MessageBox.Show("No OpenInMisc setting found in Settings.ini", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ContextMenuStrip contextMenu = new ContextMenuStrip();

            foreach (var kvp in ExtTools)
            {
                string versionName = kvp.Key;
                string path = kvp.Value;

                // As with the track tools, missing executables are left off the menu.
                if (File.Exists(path))
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(versionName);
                    menuItem.Tag = path; // Store path in Tag
                    menuItem.Click += (s, e) => LaunchMisc(path, filename);
                    contextMenu.Items.Add(menuItem);
                }
            }

            contextMenu.Show(Cursor.Position);
        }

        /// <summary>
        /// Passes only the quoted file path, preceded by a space. For example, C:\a.wav becomes the
        /// argument string  "C:\a.wav".
        /// </summary>
        private void LaunchMisc(string toolPath, string filename)
        {
            ProcessStartInfo psi = new ProcessStartInfo
            {
                FileName = toolPath,
                Arguments = " \"" + filename + "\"",
            };

            Process.Start(psi);
        }

        /// <summary>
        /// Makes sure at least one row is checked, checking the selected row when none are. It then
        /// opens the All_Metadata dialog for the selected row's file, which it passes in through
        /// Global.fileformetadata.
        /// </summary>
        private void menuItemMoreMetadata_Click(object sender, EventArgs e)
        {
            
            //Check and make sure a row is actually selected... or this will cause problems.
            int tempstate=Global.File_1_Loading; //Might be loading already
            

            if (dataGridView_MAIN_Filelist.SelectedCells.Count > 0) {
                var selectedCell = dataGridView_MAIN_Filelist.SelectedCells[0];
                var row = dataGridView_MAIN_Filelist.Rows[selectedCell.RowIndex];


                // Check if at least one checkbox is checked
                bool isAnyChecked = false;
                foreach (DataGridViewRow rowItem in dataGridView_MAIN_Filelist.Rows) {
                    // Convert.ToBoolean turns a null cell value into false. The loop stops at the
                    // first checked row because only the yes/no answer is needed.
                    if (Convert.ToBoolean(rowItem.Cells["ColumnSelect"].Value)) {
                        isAnyChecked = true;
                        break;
                    }
                }

                // If no checkbox is checked, check the selected item's checkbox
                if (!isAnyChecked) {
                    // Only the selected row's checkbox is set. Rows already checked elsewhere are
                    // left as they are.
                    row.Cells["ColumnSelect"].Value = true;
                }
            }


                //Check and make sure a row is actually selected... or this will cause problems.
                if (dataGridView_MAIN_Filelist.SelectedCells.Count > 0) {
                string fileUri = dataGridView_MAIN_Filelist.Rows[dataGridView_MAIN_Filelist.SelectedCells[0].RowIndex].Cells["_main_Full_Path"].Value?.ToString();
                Global.ReadingMetadata_NoRefresh = 1;
                // The loading flags are set just before the dialog call and reset to 0 after it
                // returns.
                Global.File_1_Loading = 1; // needed to prevert button press issues
                Global.fileformetadata = fileUri;
                new All_Metadata().ShowDialogTracked();
                Global.ReadingMetadata_NoRefresh = 0;
                Global.File_1_Loading = 0; // needed to prevert button press issues
                formsPlot2.Refresh();  // Reset the Visuals
            }

            // Restores the value saved at entry, overriding the 0 written above. This keeps an
            // earlier load's flag intact.
            Global.File_1_Loading=tempstate;
        }

        /// <summary>
        /// Opens Explorer on the folder that contains the selected row's file. It shows an error
        /// when that folder is missing and a warning when the path cell is empty.
        /// </summary>
        private void menuItemExplorePath_Click(object sender, EventArgs e)
        {
            if (dataGridView_MAIN_Filelist.SelectedRows.Count > 0)
            {
                string fileUri = dataGridView_MAIN_Filelist.SelectedRows[0].Cells["_main_Full_Path"].Value?.ToString();

                if (!string.IsNullOrEmpty(fileUri))
                {
                    string folderPath = Path.GetDirectoryName(fileUri);

                    if (!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
                    {
                        Process.Start("explorer.exe", folderPath);
                    }
                    else
                    {
                        MessageBox.Show("The folder path does not exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Invalid path.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// A right-click selects the row under the pointer before the menu opens, so the menu
        /// handlers' SelectedRows and SelectedCells refer to that row. Clicks that hit no row
        /// (RowIndex -1) open no menu.
        /// </summary>
        private void dataGridView_MAIN_Filelist_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var hitTestInfo = dataGridView_MAIN_Filelist.HitTest(e.X, e.Y);
                if (hitTestInfo.RowIndex >= 0)
                {
                    dataGridView_MAIN_Filelist.ClearSelection();
                    dataGridView_MAIN_Filelist.Rows[hitTestInfo.RowIndex].Selected = true;
                    // Making the clicked cell current also gives SelectedCells[0] this row, which
                    // is the row the cue and metadata actions read.
                    dataGridView_MAIN_Filelist.CurrentCell = dataGridView_MAIN_Filelist.Rows[hitTestInfo.RowIndex].Cells[hitTestInfo.ColumnIndex];

                    contextMenu.Show(dataGridView_MAIN_Filelist, new System.Drawing.Point(e.X, e.Y));
                }
            }
        }

        private void txtDirectoryPath_TextChanged_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the folder typed into cmbDirectoryPath through the shell; UseShellExecute is what
        /// lets a directory be passed as the FileName. Shell failures surface as Win32Exception,
        /// and any other failure is reported by the second catch.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (Directory.Exists(cmbDirectoryPath.Text))
            {
                try
                {
                    ProcessStartInfo psi = new ProcessStartInfo
                    {
                        FileName = cmbDirectoryPath.Text,
                        UseShellExecute = true,
                        Verb = "open"
                    };
                    Process.Start(psi);
                }
                catch (Win32Exception ex)
                {
                    MessageBox.Show("Failed to open directory: " + ex.Message, "Error");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An error occurred: " + ex.Message, "Error");
                }
            }
            else
            {
                MessageBox.Show(cmbDirectoryPath.Text + " is not a valid file or directory.", "Error");
            }
        }

        private void label_Name_HookStart_Click(object sender, EventArgs e)
        {

        }

        private void toolsToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void settingsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            new FormSettings().ShowDialogTracked();
        }

        private void metadataExchangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new FormMetadataExchange(this).ShowDialogTracked(); // Pass the main form's instance
        }

        private void dataGridView_MAIN_Filelist_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, and they are shown with the copy cursor; any other
            // data is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Adds a row for each dropped file that has an allowed extension and is not already
        /// listed. Afterwards every dropped path, including the skipped ones, goes to
        /// ReProcessFiles.
        /// </summary>
        private void dataGridView_MAIN_Filelist_DragDrop(object sender, DragEventArgs e)
        {
            string[] droppedPaths = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            if (droppedPaths == null || droppedPaths.Length == 0)
                return;

            foreach (string path in droppedPaths)
            {
                // Skip directories
                if (Directory.Exists(path))
                    continue;

                // Check file extension
                string extension = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
                // allowedExtensions is checked against the extension lowercased and without its
                // dot. For example, "Song.MP3" is checked as "mp3".
                if (!allowedExtensions.Contains(extension))
                    continue;

                // Full list look for dups
                string fullPath = Path.GetFullPath(path).TrimEnd('\\').ToLowerInvariant();
                // Paths are compared as full, lowercased and without a trailing backslash. For
                // example, C:\Music\A.mp3 and c:\music\a.mp3 count as the same file.
                bool alreadyExists = false;

                foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows)
                {
                    if (row.IsNewRow) continue;
                    string existingPath = row.Cells["_main_Full_Path"].Value?.ToString();
                    if (existingPath != null && Path.GetFullPath(existingPath).TrimEnd('\\').ToLowerInvariant() == fullPath)
                    {
                        alreadyExists = true;
                        break;
                    }
                }

                if (!alreadyExists)
                {
                    // Add the row
                    string filename = Path.GetFileName(path);
                    // Rows.Add returns the new row's index, which is used to fetch the row for
                    // filling.
                    int rowIndex = dataGridView_MAIN_Filelist.Rows.Add();
                    DataGridViewRow newRow = dataGridView_MAIN_Filelist.Rows[rowIndex];
                    // Set to 1 for every file that is added; this handler never sets it back.
                    Global.File_1_Loading = 1;

                    // Populate the row
                    newRow.Cells["ColumnFileID"].Value = NextFileId();
                    // The path is stored as dropped, not in its normalised form. Only the
                    // duplicate check uses the normalised form.
                    newRow.Cells["_main_Full_Path"].Value = path;
                    newRow.Cells["_main_Filename"].Value = filename;
                    SetSourceColumn(newRow);

                }
            }

            //Send off to get the data
                ReProcessFiles(droppedPaths);

        }

        /// <summary>
        /// Writes a header line of every column's HeaderText, then one line per data row, all
        /// joined with "|". Null cells become empty strings. Errors from writing are caught and
        /// shown in a message box.
        /// </summary>
        private void buttonExportList_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "CSV Files (*.csv)|*.csv";
                saveFileDialog.Title = "Save as Pipe Delimited CSV";
                saveFileDialog.FileName = "output.csv";

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        using (StreamWriter writer = new StreamWriter(saveFileDialog.FileName))
                        {
                            // Write headers
                            string headers = string.Join("|", dataGridView_MAIN_Filelist.Columns.Cast<DataGridViewColumn>().Select(column => column.HeaderText));
                            writer.WriteLine(headers);

                            // Write rows
                            foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows)
                            {
                                if (!row.IsNewRow)
                                {
                                    // Cells are read in column index order, the same order the
                                    // header used, so each value lines up under its header.
                                    string[] cells = row.Cells.Cast<DataGridViewCell>().Select(cell => cell.Value?.ToString() ?? string.Empty).ToArray();
                                    string line = string.Join("|", cells);
                                    writer.WriteLine(line);
                                }
                            }
                        }

                        MessageBox.Show("Data exported successfully!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("An error occurred while exporting: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void buttonScanFiles_Click(object sender, EventArgs e)
        {
            // The button's caption doubles as its state. While a scan runs, the caption reads
            // "Cancel Scanning", and a click sets the flag that the running scan checks.
            if (buttonScanFiles.Text == "Cancel Scanning")
            {
                Global.ScanningCueFiles = 0; // This is checked live within the scanner.

            }
            else
            {
                Global.ScanningCueFiles = 1; // This is checked live within the scanner.
                buttonScanFiles.Text = "Cancel Scanning";
                // Repaints the new caption before the scan starts. The same pumping inside the
                // scan is what lets a second click on this button be handled.
                Application.DoEvents();
                ScanAndUpdateDataGrid(dataGridView_MAIN_Filelist, true, -18f);
                // Runs once ScanAndUpdateDataGrid returns, whether the scan finished or was
                // cancelled.
                buttonScanFiles.Text = "Scan Cue Values";

            }
        }

        /// <summary>
        /// Rewinds the stream when it can seek, then copies it into a new or truncated file. A
        /// stream that cannot seek is copied from its current position.
        /// </summary>
        private void WriteStreamDataToFile(Stream stream, string outputFilePath)
        {
            // Rewind the stream to the beginning
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            // Write the stream data to the file
            using (FileStream fileStream = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(fileStream);
            }

            Global.ShowDebug($"Stream data written to {outputFilePath}");
        }




        /// <summary>
        /// Scans the audio files listed in a DataGridView to detect fade-in and fade-out points, and updates the DataGridView with the detected cue and segue points.
        /// </summary>
        /// <param name="dataGridView">The DataGridView containing the list of audio files to scan. It must have columns named "ColumnSelect", "_main_Full_Path", "_main_Cue", "_main_Overlap" and "_main_Segue".</param>
        /// <param name="thresholdDb">The threshold in decibels used to detect fade-in and fade-out points. Default is -40 dB.</param>
        public void ScanAndUpdateDataGrid(DataGridView dataGridView, bool updateSegue, float thresholdDb = -40f)
        {
            // When exactly one row had to be checked automatically, this flag produces the "Single
            // file scanned!" message at the end.
            int _FlagItemCount = 0; // Debugging
            int CheckedCounter = 0;

            // The checked-row count is taken only when a cell is selected. Otherwise
            // CheckedCounter stays 0 and the bar starts at Maximum 0, while checked rows are still
            // scanned in the loop.
            if (dataGridView_MAIN_Filelist.SelectedCells.Count > 0)
            {
                var selectedCell = dataGridView_MAIN_Filelist.SelectedCells[0];
                var row = dataGridView_MAIN_Filelist.Rows[selectedCell.RowIndex];


                // Check if at least one checkbox is checked
                bool isAnyChecked = false;
                foreach (DataGridViewRow rowItem in dataGridView_MAIN_Filelist.Rows)
                {
                    // Unlike the metadata handler, this loop does not stop early, so it counts
                    // every checked row.
                    if (Convert.ToBoolean(rowItem.Cells["ColumnSelect"].Value))
                    {
                        isAnyChecked = true;
                        CheckedCounter++;
                    }
                }

                // If no checkbox is checked, check the selected item's checkbox
                if (!isAnyChecked)
                {
                    row.Cells["ColumnSelect"].Value = true;
                    CheckedCounter = 1;
                    _FlagItemCount = 1;// Debugging
                }

                System.Console.WriteLine($"Checked boxes count: {CheckedCounter}");
            }



            // The counters and the bar start from the checked count. For example, 3 checked rows
            // give Maximum 3 and Value 0.
            Global.wavepeakloadedMax = CheckedCounter;
            Global.wavepeakloaded = 0;
            toolStripProgressBar2.Maximum = CheckedCounter;
            toolStripProgressBar2.Value = 0;

            int processedCounter = 0;
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Holds the stream opened for this row, so the catch can dispose it if a later
                // step throws.
                BlockAlignReductionStream? scanStream = null;
                try
                {
                    // Unchecked rows skip all audio work but still reach the progress update
                    // below.
                    if (Convert.ToBoolean(row.Cells["ColumnSelect"].Value))
                    {
                            string fileUri = row.Cells["_main_Full_Path"].Value?.ToString();
                            if (string.IsNullOrEmpty(fileUri) || !File.Exists(fileUri))
                            {
                                //File not found, or something which can still show an error
                                Global.ShowDebug("File not found: " + fileUri);
                                // A missing file skips the rest of the iteration, including the
                                // progress update, so that row is not counted.
                                continue;
                            }

                            // Builds AudioFileReader, then WaveChannel32, then
                            // BlockAlignReductionStream. It is stored in both the local and
                            // Global.stream, which DetectFadeInAndCue reads.
                            Global.stream = scanStream = new BlockAlignReductionStream(new WaveChannel32(new AudioFileReader(fileUri)));    //CSCore was stupid, using NAudio
                        
                            if (updateSegue)
                            {
                                // Create Cue Point
                                var (fadeInAmplitude, cuePoint) = DetectFadeInAndCue(Global.stream, thresholdDb);

                                // Cancellation is checked once per file, right after cue
                                // detection. Breaking out skips this file's grid updates and every
                                // remaining row.
                                if (Global.ScanningCueFiles == 0)
                                {
                                    // Break it all apart, cancel everything.
                                    Global.stream.Dispose();
                                    Global.stream = null;
                                    break;
                                    
                                }

                                if (cuePoint.HasValue)
                                {
                                    // F0 rounds to a whole number; for example, 1234.6 is written
                                    // as "1235". Green marks the cells this scan filled in.
                                    row.Cells["_main_Cue"].Value = cuePoint.Value.ToString("F0");
                                    //Highlight green to confirm it worked and quickly show what works
                                    row.Cells["_main_Cue"].Style.BackColor = Color.LightGreen;
                                }
                                if (fadeInAmplitude.HasValue)
                                {
                                    row.Cells["_main_Overlap"].Value = fadeInAmplitude.Value.ToString("F0");
                                    row.Cells["_main_Overlap"].Style.BackColor = Color.LightGreen;
                                }

                                // Create Segue Point
                                using (var reader = new AudioFileReader(fileUri))
                                {
                                    var segueCue = DetectFadeOutByQuarterSecondDb(reader);
                                    // For example, a segueCue of 215500 gives 215.5, logged as 3
                                    // minutes and 35.50 seconds.
                                    var totalmillisecs = segueCue / 1000.0;
                                    var minutes = Math.Floor(totalmillisecs / 60);
                                    var seconds = totalmillisecs % 60;

                                    Global.ShowDebug($"Fade out detected at {minutes} minutes and {seconds:F2} seconds");
                                    // A result of zero or less leaves the existing Segue cell
                                    // untouched.
                                    if (segueCue > 0)
                                    {
                                        row.Cells["_main_Segue"].Value = segueCue.ToString();
                                        row.Cells["_main_Segue"].Style.BackColor = Color.LightGreen;

                                    }
                            }
                            }
                            // When an exception is thrown after the stream was opened, the catch
                            // below releases it instead.
                            Global.stream.Dispose();
                            Global.stream = null;
                    }
                }
                catch (Exception ex)
                {
                    // scanStream is non-null only after its constructors succeeded, so a failure
                    // while opening the file leaves nothing to dispose here.
                    if (scanStream != null)
                    {
                        scanStream.Dispose();
                        Global.stream = null;
                    }
                    // Display debugging
                    Global.ShowDebug("Error processing file: " + ex.Message);
                }
                // Counts every row reached, checked or not, so with 10 rows and 3 checked it can
                // reach 10. Rows skipped by continue or break are not counted.
                processedCounter++;
                // This part potentially changes dynamically
                Global.wavepeakloaded = processedCounter;

                // Update the progress bar if the maximum is less than the processed counter
                if (toolStripProgressBar2.Maximum <= processedCounter)
                {
                    toolStripProgressBar2.Maximum = processedCounter;
                    Global.wavepeakloadedMax = processedCounter;
                    
                }

                toolStripProgressBar2.Value = processedCounter;
                Application.DoEvents();

            }
            // After a cancelled scan, the shared progress counters are reset to 0.
            if (Global.ScanningCueFiles == 0)
            {
                Global.wavepeakloaded = 0;
                Global.wavepeakloadedMax = 0;
            }

            if (_FlagItemCount == 1) { MessageBox.Show("Single file scanned!"); } //Debugging

            // Forces a full collection after the scan, waiting for pending finalizers before
            // returning.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Compares the loudest frame among the first N frames with the quietest among the last N
        /// frames, where N is samplesToReadAtEnd. If the drop is at least thresholdPercentage, it
        /// returns the drop and the start of the last window in seconds.
        /// </summary>
        private (float? percentage, float? cuePoint) DetectPercentageDecrease(BlockAlignReductionStream stream, float thresholdPercentage, int samplesToReadAtEnd)
        {
            int bitsPerSample = stream.WaveFormat.BitsPerSample;
            int channels = stream.WaveFormat.Channels;
            // A frame holds one sample for every channel. Example: 16 bits stereo is 16 / 8 * 2 = 4 bytes,
            // so a 1,764,000-byte stream holds 441000 frames.
            int bytesPerFrame = bitsPerSample / 8 * channels;
            long totalFrames = stream.Length / bytesPerFrame;

            // Only 16-, 24- and 32-bit data is examined. Any other depth is logged and returns
            // (null, null).
            switch (bitsPerSample)
            {
                case 16:
                case 24:
                case 32:
                    // The buffer holds one frame, so each Read and GetAmplitude call handles
                    // exactly one frame.
                    byte[] buffer = new byte[bytesPerFrame];
                    float? maxAmplitude = null, minAmplitude = null;

                    // Read the first samples to find the maximum amplitude
                    stream.Position = 0;
                    for (int i = 0; i < samplesToReadAtEnd; i++)
                    {
                        stream.Read(buffer, 0, bytesPerFrame);
                        var currentAmplitude = GetAmplitude(buffer, bitsPerSample, channels, stream.WaveFormat.Encoding);
                        if (!maxAmplitude.HasValue || currentAmplitude > maxAmplitude)
                            maxAmplitude = currentAmplitude;
                    }

                    // Read the last samples to find the minimum amplitude
                    stream.Position = totalFrames * bytesPerFrame - samplesToReadAtEnd * bytesPerFrame;
                    // The second window starts N frames before the last whole frame. For example,
                    // 441000 frames with N of 44100 start at frame 396900.
                    for (int i = 0; i < samplesToReadAtEnd; i++)
                    {
                        stream.Read(buffer, 0, bytesPerFrame);
                        var currentAmplitude = GetAmplitude(buffer, bitsPerSample, channels, stream.WaveFormat.Encoding);
                        if (!minAmplitude.HasValue || currentAmplitude < minAmplitude)
                            minAmplitude = currentAmplitude;
                    }

                    // Calculate percentage decrease
                    if (maxAmplitude.HasValue && minAmplitude.HasValue)
                    {
                        // For example, a max of 0.8 and a min of 0.2 give (0.8 − 0.2) / 0.8 × 100
                        // = 75 percent.
                        float percentageDecrease = ((maxAmplitude.Value - minAmplitude.Value) / maxAmplitude.Value) * 100;
                        if (percentageDecrease >= thresholdPercentage)
                        {
                            // For example, (441000 − 44100) frames at 44100 Hz gives a cue point
                            // of 9 seconds.
                            float cuePoint = (float)(totalFrames - samplesToReadAtEnd) / stream.WaveFormat.SampleRate;
                            return (percentageDecrease, cuePoint);
                        }
                    }
                    return (null, null);

                default:
                    Global.ShowDebug("Unsupported bit depth: " + bitsPerSample.ToString());
                    return (null, null);
            }
        }

        // Must use Naudio for this. We're allowing a threshold of -40db to start of SegueEnd
        private bool IsSilence(float amplitude, sbyte threshold)
        {
            // Converts the amplitude to decibels as 20·log10(|a|). For example, 0.01 is exactly
            // -40 dB and is not below -40, while 0.001 (-60 dB) is silence. A zero amplitude gives
            // negative infinity and always counts as silence.
            return 20 * Math.Log10(Math.Abs(amplitude)) < threshold;
        }

        /// <summary>
        /// Segue End
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="silenceThreshold">Default number of db to start checks</param>
        /// <returns></returns>

        private TimeSpan GetSilenceDuration(AudioFileReader reader, SilenceLocation location, sbyte silenceThreshold = -40)
        {
            // Counts silent samples either at the start or at the end, then turns the count into a
            // time. For Start it counts until the first loud sample. For End it reads the whole
            // file and keeps only the final unbroken silent run.
            int silenceSamples = 0;
            bool nonSilentFound = false;
            bool endReached = false;

            long originalPosition = reader.Position;
            // The buffer holds SampleRate × 4 interleaved floats. At 44100 Hz that is 176400
            // floats, which is two seconds of stereo.
            float[] buffer = new float[reader.WaveFormat.SampleRate * 4]; // Read 4 seconds at a time

            if (location == SilenceLocation.Start)
            {
                // Read from start
                while (!nonSilentFound && !endReached)
                {
                    int samplesRead = reader.Read(buffer, 0, buffer.Length);
                    // A read of zero samples ends the outer loop, and the inner loop then has
                    // nothing to do.
                    if (samplesRead == 0)
                    {
                        endReached = true;
                    }

                    for (int i = 0; i < samplesRead; i++)
                    {
                        if (IsSilence(buffer[i], silenceThreshold))
                        {
                            silenceSamples++;
                        }
                        else
                        {
                            nonSilentFound = true;
                            break;
                        }
                    }
                }
            }
            else if (location == SilenceLocation.End)
            {
                // Read through to the end, counting the trailing silence
                while (!endReached)
                {
                    int samplesRead = reader.Read(buffer, 0, buffer.Length);
                    if (samplesRead == 0)
                    {
                        endReached = true;
                    }

                    // Any loud sample resets the count, so what remains after the last read is the
                    // length of the trailing silent run.
                    for (int i = 0; i < samplesRead; i++)
                    {
                        if (IsSilence(buffer[i], silenceThreshold))
                            silenceSamples++;
                        else
                            silenceSamples = 0;
                    }
                }
            }

            // Puts the reader back where the caller left it, so this measurement does not move the
            // caller's read position.
            reader.Position = originalPosition;

            // Samples are interleaved, so the count is divided by the channel count. For example,
            // 88200 silent stereo samples at 44100 Hz give 1000 ms.
            return TimeSpan.FromMilliseconds((double)silenceSamples / reader.WaveFormat.Channels / reader.WaveFormat.SampleRate * 1000);
        }
        //Detect Fade out
        private static bool IsFadeOut(float amplitude, float previousAmplitude, float fadeThreshold)
        {
            // True when the sample drops below fadeThreshold times the previous sample. For
            // example, with 0.9 and a previous value of 0.5, the sample must be under 0.45.
            return amplitude < previousAmplitude * fadeThreshold;
        }

        /// <summary>
        /// Reads from near the end of the file and counts consecutive samples that each fall by the
        /// fade factor. It stops once the run reaches fadeWindowSize and returns the run's length
        /// as a time.
        /// </summary>
        private TimeSpan GetEndFadePoint(AudioFileReader reader, sbyte silenceThreshold = -40, float fadeThreshold = 0.9f, int fadeWindowSize = 1000)
        {
            int endFadePoint = 0;
            bool fadeOutStarted = false;
            bool endReached = false;

            long originalPosition = reader.Position;
            float[] buffer = new float[reader.WaveFormat.SampleRate * 4]; // Read 4 seconds at a time
            // Starting at 0 means the first sample can never count as a fade, because no absolute
            // value is below 0.
            float previousAmplitude = 0.0f;

            // Start near the end
            reader.Position = Math.Max(0, reader.Length - buffer.Length * sizeof(float));

            while (!fadeOutStarted && !endReached)
            {
                int samplesRead = reader.Read(buffer, 0, buffer.Length);
                if (samplesRead == 0)
                {
                    endReached = true;
                }

                for (int i = 0; i < samplesRead; i++)
                {
                    float amplitude = Math.Abs(buffer[i]);
                    if (IsFadeOut(amplitude, previousAmplitude, fadeThreshold))
                    {
                        endFadePoint++;
                    }
                    else
                    {
                        // Any sample that does not drop enough restarts the count, so only an
                        // unbroken falling run can reach the window size.
                        endFadePoint = 0; // Reset counter if sample doesn't qualify as faded out
                    }

                    previousAmplitude = amplitude;

                    // With the default of 1000, the search stops after 1000 consecutive falling
                    // samples.
                    if (endFadePoint >= fadeWindowSize)
                    {
                        fadeOutStarted = true;
                        break;
                    }
                }
            }

            reader.Position = originalPosition;

            // The result is the length of the run, not its position in the file. For example, 1000
            // stereo samples at 44100 Hz give about 11.34 ms. If the window is never reached, it
            // is the last run found before the end.
            return TimeSpan.FromMilliseconds((double)endFadePoint / reader.WaveFormat.Channels / reader.WaveFormat.SampleRate * 1000);
        }

    }
}

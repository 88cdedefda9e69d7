/*
 * Saves the main file grid to a JSON file and loads it back, alongside a few grid and playback
 * button handlers. Saving walks the grid rows and turns each image into PNG base64 text. Images,
 * restriction hex strings and tag-system strings are each pooled into a numbered table, so a row
 * record holds only ids into those tables. Loading reverses this: it clears the grid, looks each
 * id up in its table and adds rows in a fixed column order. The row additions run between
 * Global.File_1_Loading being set to 1 and back to 0, and every loaded row gets a fresh id from
 * NextFileId in place of the saved one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Empties the whole file grid at once, with no confirmation and no regard for the select
        /// checkboxes.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            dataGridView_MAIN_Filelist.Rows.Clear();
        }

        private void playFromStartButton_Click(object sender, EventArgs e)
        {
            // Resets both hook play buttons to their normal colours, so only playFromStartButton
            // shows as active (Tomato) once playback begins.
            Global.Stopped = 1;
            buttonPlayHook.BackColor = SystemColors.ButtonFace;
            buttonPlayHook.ForeColor = default;

            buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
            buttonPlayHookLoop.ForeColor = default;

            buttonStop.Enabled = true;
            pauseButton.Enabled = true;
            vLine_PlayHead.IsVisible = true;

            // The cue position is set to 0 before audioPlay(0) is called, so both calls use the
            // start of the file.
            audioPlayCuePosition(0, playFromStartButton);

            audioPlay(0);

            Global.ShowDebug("Just pushed play from start");
            playFromStartButton.BackColor = System.Drawing.Color.Tomato;
        }


        private void buttonRemoveSelectedFiles_Click(object sender, EventArgs e)
        {
            for (int i = dataGridView_MAIN_Filelist.Rows.Count - 1; i >= 0; i--) // NOTE: Can't directly modify the ROW collection while looping forward through it.
            {
                DataGridViewRow row = dataGridView_MAIN_Filelist.Rows[i];
                // The grid's placeholder row for new entries cannot be removed, and RemoveAt on it
                // would throw, so it is skipped.
                if (row.IsNewRow)
                    continue;
                try
                {
                    // Convert.ToBoolean turns a null cell into false, so unticked rows stay. A
                    // non-boolean value throws here and is swallowed by the catch below.
                    if (Convert.ToBoolean(row.Cells["ColumnSelect"].Value) == true)
                    {
                        dataGridView_MAIN_Filelist.Rows.RemoveAt(i); // Remove the row from the array by index
                    }
                }
                catch
                {
                    // Fails silently - throws errors if you double click on a row with no files/segues in.
                }
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }


        private void buttonSaveList_Click(object sender, EventArgs e)
        {
            FileListJson json = new FileListJson();

            // Keep track of already stored images
            Dictionary<string, int> imageToId = new Dictionary<string, int>();
            Dictionary<string, int> restrictionsHexToId = new Dictionary<string, int>();
            Dictionary<string, int> tagSystemToId = new Dictionary<string, int>();
            // Ids in each table start at 1 and increase in the order values are first met. For
            // example, three rows with the same status icon give one Images entry, id 1, and all
            // three records store ColumnStatusImageID = 1.
            int imageIdCounter = 1;
            int restrictionsIdCounter = 1;
            int tagSystemsIdCounter = 1;


            foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows)
            {
                if (row.IsNewRow) continue;

                // ---------------------------
                // Deal with images:
                // ---------------------------
                int? dayPartImageId = null;
                // A null or non-image cell fails the pattern match, so the id stays null and the
                // record stores no image.
                if (row.Cells["ColumnDayPartImage"].Value is Image dpImg)
                {
                    string base64 = ImageToBase64(dpImg);
                    // Images are matched by their PNG base64 text, so only pictures that encode to
                    // identical bytes share an id.
                    if (!imageToId.TryGetValue(base64, out int id))
                    {
                        id = imageIdCounter++;
                        imageToId[base64] = id;
                        json.Images[id] = base64;
                    }
                    dayPartImageId = id;
                }

                int? statusImageId = null;
                if (row.Cells["ColumnStatus"].Value is Image statusImg)
                {
                    string base64 = ImageToBase64(statusImg);
                    if (!imageToId.TryGetValue(base64, out int id))
                    {
                        id = imageIdCounter++;
                        imageToId[base64] = id;
                        json.Images[id] = base64;
                    }
                    statusImageId = id;
                }

                // ---------------------------
                // Deal with "original restrictions hex":
                // ---------------------------
                int? restrictionsId = null;
                string hexValue = row.Cells["ColumnOriginalxRestrictionsHex"].Value?.ToString();
                // An empty string is treated the same as a missing value: no table entry is made
                // and the id stays null.
                if (!string.IsNullOrEmpty(hexValue))
                {
                    if (!restrictionsHexToId.TryGetValue(hexValue, out int idHex))
                    {
                        idHex = restrictionsIdCounter++;
                        restrictionsHexToId[hexValue] = idHex;
                        json.Restrictions[idHex] = hexValue;
                    }
                    restrictionsId = idHex;
                }

                // ---------------------------
                // Deal with "tag system":
                // ---------------------------
                int? tagSystemId = null;
                string tagSystemValue = row.Cells["ColumnTagSystem"].Value?.ToString();
                if (!string.IsNullOrEmpty(tagSystemValue))
                {
                    if (!tagSystemToId.TryGetValue(tagSystemValue, out int idTS))
                    {
                        idTS = tagSystemsIdCounter++;
                        tagSystemToId[tagSystemValue] = idTS;
                        json.TagSystems[idTS] = tagSystemValue;
                    }
                    tagSystemId = idTS;
                }

                // The as bool? cast gives false for any value that is not a boolean, including
                // null. FileID is written here, but loading replaces it with a new id.
                var rec = new FileListRowRecord
                {
                    ColumnSelect = (row.Cells["ColumnSelect"].Value as bool?) ?? false,
                    ColumnStatusImageID = statusImageId,
                    ColumnSPLTagVersion = row.Cells["ColumnSPLTagVersion"].Value?.ToString(),
                    ColumnDayPartImageID = dayPartImageId,
                    ColumnDateFrom = row.Cells["ColumnDateFrom"].Value?.ToString(),
                    ColumnDateTo = row.Cells["ColumnDateTo"].Value?.ToString(),
                    Filename = row.Cells["_main_Filename"].Value?.ToString(),
                    Title = row.Cells["_main_Title"].Value?.ToString(),
                    Artist = row.Cells["_main_Artist"].Value?.ToString(),
                    Album = row.Cells["_main_Album"].Value?.ToString(),
                    Length = row.Cells["_main_Length"].Value?.ToString(),
                    Cue = row.Cells["_main_Cue"].Value?.ToString(),
                    Overlap = row.Cells["_main_Overlap"].Value?.ToString(),
                    Intro = row.Cells["_main_Intro"].Value?.ToString(),
                    HookStart = row.Cells["_main_HookStart"].Value?.ToString(),
                    HookLength = row.Cells["_main_HookLength"].Value?.ToString(),
                    Outro = row.Cells["_main_Outro"].Value?.ToString(),
                    Segue = row.Cells["_main_Segue"].Value?.ToString(),
                    SegueDB = row.Cells["_main_SegueDB"].Value?.ToString(),
                    FullPath = row.Cells["_main_Full_Path"].Value?.ToString(),
                    ErrorComment = row.Cells["ColumnErrorComment"].Value?.ToString(),
                    FileID = row.Cells["ColumnFileID"].Value?.ToString(),
                    OriginalRestrictionsHexID = restrictionsId,

                    TagSystemID = tagSystemId,
                };

                json.Records.Add(rec);
            }

            // SHOW THE SAVE FILE DIALOG WINDOW, output serialized to file
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "JSON files|*.json";
            // Cancelling the dialog throws away the built object, and nothing is written.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string serializedJson = JsonSerializer.Serialize(json, new JsonSerializerOptions { WriteIndented = true });
                // WriteAllText replaces any existing file at the chosen path.
                File.WriteAllText(dialog.FileName, serializedJson);
            }
        }

        private void buttonLoadList_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "JSON files|*.json";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            string jsonText = File.ReadAllText(dialog.FileName);
            // An empty or malformed file makes Deserialize throw; it is reported and the current
            // list is left as it is. Only a literal "null" document reaches the null check below.
            FileListJson json;
            try
            {
                json = JsonSerializer.Deserialize<FileListJson>(jsonText);
            }
            catch (JsonException ex)
            {
                MessageBox.Show("The file is not a saved file list: " + ex.Message, "Load List", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (json == null)
                return;

            // Convert base64-strings to images:
            var imagesDict = json.Images.ToDictionary(kvp => kvp.Key, kvp => Base64ToImage(kvp.Value));
            // A missing restrictions or tag-system table becomes an empty dictionary, so every
            // lookup on it simply fails and leaves the cell null.
            var restrictionsDict = json.Restrictions?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value) ?? new Dictionary<int, string>();
            var tagSystemsDict = json.TagSystems?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
                                 ?? new Dictionary<int, string>();

            // The grid is cleared only after the file has parsed, so a rejected file leaves the
            // current rows in place.
            dataGridView_MAIN_Filelist.Rows.Clear();
            // Rows filled from the list are loaded values, not edits for Save Grid Edits.
            Global.File_1_Loading = 1;

            foreach (var rec in json.Records)
            {
                Image dpImg = null;
                // A record without an id, or with an id absent from the table, leaves the image
                // cell null.
                if (rec.ColumnDayPartImageID.HasValue &&
                    imagesDict.TryGetValue(rec.ColumnDayPartImageID.Value, out var foundImg))
                {
                    dpImg = foundImg;
                }

                Image statusImg = null;
                if (rec.ColumnStatusImageID.HasValue &&
                    imagesDict.TryGetValue(rec.ColumnStatusImageID.Value, out var foundStatusImg))
                {
                    statusImg = foundStatusImg;
                }

                // restore "original restrictions hex" from dictionary - FOR GRID DISPLAY ONLY
                string hexElement = null;
                if (rec.OriginalRestrictionsHexID.HasValue)
                {
                    if (restrictionsDict.TryGetValue(rec.OriginalRestrictionsHexID.Value, out var foundHex))
                        hexElement = foundHex;
                }

                string tagSystemElement = null;
                if (rec.TagSystemID.HasValue)
                {
                    if (tagSystemsDict.TryGetValue(rec.TagSystemID.Value, out var foundTS))
                        tagSystemElement = foundTS;
                }

                // Rows.Add fills cells by position, so this argument order must match the grid's
                // column order. Adding or moving a column means changing this list, the save
                // record and FileListRowRecord together.
                dataGridView_MAIN_Filelist.Rows.Add(
                    rec.ColumnSelect,
                    statusImg,
                    rec.ColumnSPLTagVersion,
                    dpImg,
                    rec.ColumnDateFrom,
                    rec.ColumnDateTo,
                    rec.Filename,
                    rec.Title,
                    rec.Artist,
                    rec.Album,
                    rec.Length,
                    rec.Cue,
                    rec.Overlap,
                    rec.Intro,
                    rec.HookStart,
                    rec.HookLength,
                    rec.Outro,
                    rec.Segue,
                    rec.SegueDB,
                    rec.FullPath,
                    rec.ErrorComment,
                    rec.FileID,
                    hexElement,
                    tagSystemElement
                );

                DataGridViewRow newRow = dataGridView_MAIN_Filelist.Rows[dataGridView_MAIN_Filelist.Rows.Count - 1];

                // Set this value to the HIDDEN source column - value that's used for checking restrictions, completely separate from display in grid view.
                SetSourceColumn(newRow); // Set hidden column value for original restrictions

                // NOW fix the HIDDEN fileID, that's whats used for multiple-instance playback tracking
                newRow.Cells["ColumnFileID"].Value = NextFileId();

            }
            // Set back to 0 once every record has been added, so later cell changes are no longer
            // treated as loaded values.
            Global.File_1_Loading = 0;
        }

        // Helper-method from Base64 to Image:
        private Image Base64ToImage(string base64)
        {
            // A null or empty string yields no image instead of an error. Text that is not valid
            // base64 makes FromBase64String throw a FormatException.
            if (string.IsNullOrEmpty(base64))
                return null;
            byte[] imageBytes = Convert.FromBase64String(base64);
            using (MemoryStream ms = new MemoryStream(imageBytes))
            {
                using (Image img = Image.FromStream(ms))
                {
                    // Image.FromStream keeps reading from its stream, so copying into a new Bitmap
                    // lets the MemoryStream and the read image be disposed when the blocks end.
                    return new Bitmap(img); // Forces a copy so the image no longer depends on the stream
                }
            }
        }

        // Reverse: Image to Base64
        private string ImageToBase64(Image img)
        {
            // A null image gives null text. The save handler only calls this after a successful
            // Image pattern match, so it never passes null.
            if (img == null)
                return null;
            using (MemoryStream ms = new MemoryStream())
            {
                // Every image is stored as PNG whatever its source format, so loaded images are
                // bitmaps decoded from PNG data.
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] arr = ms.ToArray();
                return Convert.ToBase64String(arr);
            }
        }
    }
}

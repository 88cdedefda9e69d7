/*
 * Re-reads cue-point metadata plus title, artist and album for one audio file and copies any
 * differences into the matching row of the main file grid. It then reports whether anything
 * changed. readCuePointsOnly_gridcheck chooses a metadata reader from the TagMethod setting,
 * parses "key=value" or "key: value" lines into locals, then compares each local with the row
 * whose full-path cell equals the filename. When PrioritiseMP3 is "true", title, artist and album
 * come from the file's TagLib tags instead. CheckVLineVisibility shows or hides the seven cue
 * marker lines on the plot according to their X positions.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ScottPlot;
using ScottPlot.Plottables;
using TagLib;

namespace VisualSegueEditorv2
{


    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns true only when at least one cell of the matched row was rewritten. It returns
        /// false when the reader gives null, when no row matches the filename, or when every value
        /// already agrees.
        /// </summary>
        public bool readCuePointsOnly_gridcheck(string filename)
        {
            // Create a variable to store the key-value pair variable from the cure file
            string Cue = "";
            string CueOverlap = "";
            string Intro = "";
            string HookStart = "";
            string HookLen = "";
            string Outro = "";
            string Segue = "";
            string mtitle = "";
            string martist = "";
            string malbum = "";

            // Read application settings from INI file
            IniFile MyIni = new IniFile("Settings.ini");
            // The settings are compared with the exact lowercase string "true" using
            // case-sensitive ==, so a stored "True" counts as off.
            string prioritiseMP3 = MyIni.Read("PrioritiseMP3", "Main");
            string UseAvailableMetadata = MyIni.Read("UseAvailableMetadata", "Main");
            string currentMetaTag = MyIni.Read("TagMethod", "Main");
            // Opened before parsing so its tags are ready for the PrioritiseMP3 branches below.
            TagLib.File file = TagLib.File.Create(filename);
            
            
            Global.File_1_Loading = 1;
            // Examine files for edit lines
            String metaTag = "";
            // If TagMethod is neither "tag" nor "internal", metaTag stays empty rather than null.
            // Parsing then yields nothing, and every cue cell is compared against an empty string.
            if (currentMetaTag == "tag")
            {
                metaTag = Read_TAG_metadata_from_file(filename.ToString(), "");
            }
            if (currentMetaTag == "internal")
            {
                metaTag = Read_Internal_metadata_from_file(filename.ToString(), "");
            }
            // Only a null result aborts. The grid is left untouched and the call reports no
            // change.
            if (metaTag == null)
            {
                return false;
            }
            
            Global.ShowDebug("Output 2:");

            // Parse the metadata lines and assign the values
            string[] lines = metaTag.Split('\n');

            // Unanchored, so it matches the first word followed by '=' or ':'. For example,
            // "Intro=12.5" gives key "Intro" and value "12.5", and "Title: My Song" gives "Title"
            // and "My Song".
            string pattern = @"(\w+)[=:]\s*(.+)";
            foreach (string metaline in lines)
            {
                Match match = Regex.Match(metaline, pattern);
                if (match.Success)
                {
                    Global.ShowDebug("Captured correctly 2:");
                    string key = match.Groups[1].Value.Trim();
                    // Trim also strips the trailing '\r' left on each line when CRLF text is split
                    // on '\n' alone.
                    string value = match.Groups[2].Value.Trim();
                    // Perform actions based on the captured key and value
                    
                    Global.ShowDebug("key:" + key);
                    Global.ShowDebug("value:" + value);
                    // Unrecognised keys are ignored. If a key repeats, the last occurrence wins.
                    switch (key)
                    {
                        case "Title":
                            mtitle = value;
                            break;
                        case "Artist":
                            martist = value;
                            break;
                        case "Album":
                            malbum = value;
                            break;
                        case "Intro":
                            Intro= value;
                            break;
                        case "Outro":
                            Outro = value;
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
                            CueOverlap = value;
                            break;
                        case "Segue":
                            Segue = value;
                            break;
                    }
                }
            }

            // Update DataGridView row
            bool needsReload = false;
            // Only the first row whose path matches is updated, because the loop breaks after it.
            foreach (DataGridViewRow row in dataGridView_MAIN_Filelist.Rows)
            {
                if (row.Cells["_main_Full_Path"].Value != null && row.Cells["_main_Full_Path"].Value.ToString() == filename)
                {
                    // The parsed title is never null, so a null cell always counts as different
                    // and is rewritten. The comparison is against the parsed title, not the tag.
                    // If the tag title differs from the parsed one, the row is rewritten and
                    // reported as changed on every call.
                    if (row.Cells["_main_Title"].Value?.ToString() != mtitle)
                    {
                        if (prioritiseMP3 == "true")
                        {
                            row.Cells["_main_Title"].Value = file.Tag.Title;
                            // Falls back to the parsed title only when the file has no title tag
                            // and UseAvailableMetadata is "true".
                            if (UseAvailableMetadata == "true" && file.Tag.Title == null && mtitle != null)
                            {
                                row.Cells["_main_Title"].Value = mtitle;
                            }
                            
                        }
                        else
                        {
                            row.Cells["_main_Title"].Value = mtitle;
                        }
                        needsReload = true;
                    }
                    if (row.Cells["_main_Artist"].Value?.ToString() != martist)
                    {
                        
                        if (prioritiseMP3 == "true")
                        {
                            row.Cells["_main_Artist"].Value = file.Tag.FirstArtist;
                            // Same fallback as the title, using the first artist in the tags.
                            if (UseAvailableMetadata == "true" && file.Tag.FirstArtist == null && martist != null)
                            {
                                row.Cells["_main_Artist"].Value = martist;
                            } 
                        }
                        else
                        {
                            row.Cells["_main_Artist"].Value = martist;
                        }
                        needsReload = true;
                    }
                        // Unlike title and artist, a null album cell is skipped entirely. The tag
                        // branch has no fallback to the parsed album.
                        if (row.Cells["_main_Album"].Value != null && row.Cells["_main_Album"].Value.ToString() != malbum)
                        {
                            if (prioritiseMP3 == "true")
                            {
                                row.Cells["_main_Album"].Value = file.Tag.Album;
                               
                            }
                            else
                            {
                                row.Cells["_main_Album"].Value = malbum;
                            }
                            needsReload = true;
                        }
                    // These cue comparisons call ToString on the cell value directly, so each cue
                    // cell must already hold a non-null value. A null value throws here.
                    if (row.Cells["_main_Cue"].Value.ToString() != Cue)
                    {
                        row.Cells["_main_Cue"].Value = Cue;
                        needsReload = true;
                    }
                    if (row.Cells["_main_Overlap"].Value.ToString() != CueOverlap)
                    {
                        row.Cells["_main_Overlap"].Value = CueOverlap;
                        needsReload = true;
                    }
                    if (row.Cells["_main_Intro"].Value.ToString() != Intro)
                    {
                        row.Cells["_main_Intro"].Value = Intro;
                        needsReload = true;
                    }
                    if (row.Cells["_main_HookStart"].Value.ToString() != HookStart)
                    {
                        row.Cells["_main_HookStart"].Value = HookStart;
                        needsReload = true;
                    }
                    if (row.Cells["_main_HookLength"].Value.ToString() != HookLen)
                    {
                        row.Cells["_main_HookLength"].Value = HookLen;
                        needsReload = true;
                    }
                    if (row.Cells["_main_Outro"].Value.ToString() != Outro)
                    {
                        row.Cells["_main_Outro"].Value = Outro;
                        needsReload = true;
                    }
                    if (row.Cells["_main_Segue"].Value.ToString() != Segue)
                    {
                        row.Cells["_main_Segue"].Value = Segue;
                        needsReload = true;
                    }
                    // Clears background colour on the matched row and each of its cells whether or
                    // not any value changed.
                    row.DefaultCellStyle.BackColor = System.Drawing.Color.Empty;
                    // Reset the back color for all cells in the row
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        cell.Style.BackColor = System.Drawing.Color.Empty;
                    }

                    break; // Stop loop once the row is found and updated
                }
            }
            // The flag is only logged here; acting on a required reload is left to the caller
            // through the return value.
            if (needsReload)
            {
                Global.ShowDebug("Full reload required due to changes in the DataGridView row.");


            }
            else
            {
                Global.ShowDebug("No changes detected; no reload required.");
            }

            return needsReload;
        }

        /// <summary>
        /// Each marker is hidden when its X is zero or negative and shown otherwise. For example,
        /// an intro line at X 0 is hidden, and one at 12.5 is shown. Visibility only reflects X
        /// positions as they stand when this runs.
        /// </summary>
        private void CheckVLineVisibility()
        {
            if (vLine_cue.X <= 0)
            {
                vLine_cue.IsVisible = false;
            }
            else
            {
                vLine_cue.IsVisible = true;
            }
            if (vLine_overlap.X <= 0)
            {
                vLine_overlap.IsVisible = false;
            }
            else
            {
                vLine_overlap.IsVisible = true;
            }
            if (vLine_intro.X <= 0)
            {
                vLine_intro.IsVisible = false;
            }
            else
            {
                vLine_intro.IsVisible = true;
            }
            if (vLine_hook_start.X <= 0)
            {
                vLine_hook_start.IsVisible = false;
            }
            else
            {
                vLine_hook_start.IsVisible = true;
            }
            if (vLine_hook_len.X <= 0)
            {
                vLine_hook_len.IsVisible = false;
            }
            else
            {
                vLine_hook_len.IsVisible = true;
            }
            if (vLine_outro.X <= 0)
            {
                vLine_outro.IsVisible = false;
            }
            else
            {
                vLine_outro.IsVisible = true;
            }
            if (vLine_segue.X <= 0)
            {
                vLine_segue.IsVisible = false;
            }
            else
            {
                vLine_segue.IsVisible = true;
            }
        }
    }
}

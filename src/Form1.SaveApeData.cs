/*
 * Saves the edited metadata of the selected audio file, and when saving throws it patches the
 * file's bytes and reloads it. SaveAPE_Data first stops playback and disposes the shared output,
 * pcm and Global.stream objects. It stops there if no file is selected or TrySaveCuesToRadioDj
 * returns true. For files with an allowed extension it walks each field, treating a LightPink back
 * color on a text box or its label as the mark of an unsaved edit. It writes or removes tags
 * through Write_TAG_metadata_to_file, mirrors them with UpdateARowOnFileList and then clears the
 * marks. The static helpers below decode hex patterns and replace matching bytes near the end of a
 * file, scanning backwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NAudio.Wave;
using static VisualSegueEditorv2.Global;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// This method save the APE data
        /// </summary>
        public void SaveAPE_Data()
        {
            // Raised for the whole save and cleared on each return and in the catch block, so
            // Global.isSaving reads false once this method has finished, whichever way it
            // finished.
            Global.isSaving = true;
            string output_String = "";
            try
            {
                // Playback is halted and the NAudio output, the pcm reader and Global.stream are
                // disposed and set to null before any tag is written, so none of these readers
                // still has the selected file open while it is changed.
                audioStop();
                if (output != null)
                {
                    if (output.PlaybackState == PlaybackState.Playing)
                    {
                        output.Stop();
                    }
                    output.Stop();
                    output.Dispose();
                    output = null;
                }
                if (pcm != null)
                {
                    pcm.Dispose();
                    pcm = null;
                }
                if (Global.stream != null)
                {
                    Global.stream.Dispose();
                    Global.stream = null;
                }
                Global.ShowDebug("Disposed #1");
                // The path is captured once so every tag write and list update below targets the
                // same file.
                string fileSelected = global_File_selected;

                // An empty selection ends the save without writing anything; isSaving is cleared
                // here because this return skips the reset at the end.
                if (global_File_selected == "")
                {
                    isSaving = false;
                    return;
                }

                // When TrySaveCuesToRadioDj returns true, all tag writing below is skipped; a
                // false result falls through to writing tags for the selected file.
                if (TrySaveCuesToRadioDj(fileSelected))
                {
                    isSaving = false;
                    return;
                }

                // The extension is compared without its dot and ignoring case, so "track.MP3"
                // gives "MP3", which would match an entry "mp3". A file whose extension is not
                // listed skips every write and goes straight to CheckVLineVisibility.
                FileInfo fileInfo = new FileInfo(fileSelected);
                string readExtensionName = fileInfo.Extension.TrimStart('.');
                if (allowedExtensions.Contains(readExtensionName, StringComparer.OrdinalIgnoreCase))
                {
                    Global.ShowDebug("File extension is allowed.");
                    // The waveform viewer holds its own WaveStream reference, which the cleanup
                    // above does not dispose directly, so it is released here before the tag
                    // writes.
                    if (customWaveViewer1.WaveStream != null)
                    {
                        customWaveViewer1.WaveStream.Dispose();
                    }
                    if (Global.stream != null)
                    {
                        Global.stream.Dispose();
                    }

                    /*TITLE*/
                    if (textBox_SongTitle.Text != "" && textBox_SongTitle.BackColor == Color.LightPink)
                    {
                        // A LightPink box marks an unsaved edit. Non-empty text is written with
                        // "update", an emptied box removes the tag with "remove", and either
                        // branch restores the Window color so the field is not written again on
                        // the next save unless edited. An unmarked box is ignored whatever it
                        // holds.
                        Write_TAG_metadata_to_file("Title", textBox_SongTitle.Text, fileSelected, "update");
                        textBox_SongTitle.BackColor = System.Drawing.SystemColors.Window;
                        UpdateARowOnFileList(fileSelected, "_main_Title", textBox_SongTitle.Text);
                    }
                    else
                    {
                        if (textBox_SongTitle.Text == "" && textBox_SongTitle.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Title", "", fileSelected, "remove");
                            textBox_SongTitle.BackColor = System.Drawing.SystemColors.Window;
                            UpdateARowOnFileList(fileSelected, "_main_Title", "");
                        }
                    }

                    /*Artist Name*/
                    if (textBox_ArtistName.Text != "" && textBox_ArtistName.BackColor == Color.LightPink)
                    {
                        // Same edit-mark rule as the title; the file list row receives the same
                        // text so the row shows the value just written to the tag.
                        Write_TAG_metadata_to_file("Artist", textBox_ArtistName.Text, fileSelected, "update");
                        textBox_ArtistName.BackColor = System.Drawing.SystemColors.Window;
                        UpdateARowOnFileList(fileSelected, "_main_Artist", textBox_ArtistName.Text);
                    }
                    else
                    {
                        if (textBox_ArtistName.Text == "" && textBox_ArtistName.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Artist", "", fileSelected, "remove");
                            textBox_ArtistName.BackColor = System.Drawing.SystemColors.Window;
                            UpdateARowOnFileList(fileSelected, "_main_Artist", "");
                        }
                    }

                    /*Album Name*/
                    if (textBox_AlbumName.Text != "" && textBox_AlbumName.BackColor == Color.LightPink)
                    {
                        // Album follows the title and artist rule. These three text boxes reset
                        // their own color here, while the timing fields below carry their mark on
                        // a label and are reset together at the end.
                        Write_TAG_metadata_to_file("Album", textBox_AlbumName.Text, fileSelected, "update");
                        textBox_AlbumName.BackColor = System.Drawing.SystemColors.Window;
                        UpdateARowOnFileList(fileSelected, "_main_Album", textBox_AlbumName.Text);
                    }
                    else
                    {
                        if (textBox_AlbumName.Text == "" && textBox_AlbumName.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Album", "", fileSelected, "remove");
                            textBox_AlbumName.BackColor = System.Drawing.SystemColors.Window;
                            UpdateARowOnFileList(fileSelected, "_main_Album", "");
                        }
                    }

                    /*Cue*/
                    if (itemText_Cue.Text != "" && label_Name_Cue.BackColor == Color.LightPink)
                    {
                        // For timing fields the mark is on the label, not the text box. Text that
                        // fails IsValidTimeFormat is skipped without any message, and the Cue tag
                        // is left as it was.
                        if (IsValidTimeFormat(itemText_Cue.Text))
                        {
                            // The text is normalised to hh:mm:ss.fff and converted to whole
                            // milliseconds: "0:01:05.25" parses to 1 minute 5.25 seconds, becomes
                            // "00:01:05.250" and is stored as "65250". Only the hour, minute,
                            // second and millisecond parts are copied, so a Days part of the
                            // parsed span is not carried over.
                            TimeSpan ts_cue = TimeSpan.Parse(itemText_Cue.Text.ToString());
                            string hhmmssfff_cue = $"{ts_cue.Hours:D2}:{ts_cue.Minutes:D2}:{ts_cue.Seconds:D2}.{ts_cue.Milliseconds:D3}";
                            Global.ShowDebug("answer:" + hhmmssfff_cue);
                            Global.ShowDebug("answer Milliseconds:" + (TimeSpan.Parse(hhmmssfff_cue).TotalMilliseconds).ToString());
                            Global.ShowDebug("End of test:");
                            // Cue and CueDB receive the same millisecond value, so the two tags
                            // hold equal values after each valid cue edit.
                            Write_TAG_metadata_to_file("Cue", Math.Round(TimeSpan.Parse(hhmmssfff_cue).TotalMilliseconds).ToString(), fileSelected, "update");
                            Write_TAG_metadata_to_file("CueDB", Math.Round(TimeSpan.Parse(hhmmssfff_cue).TotalMilliseconds).ToString(), fileSelected, "update");
                            // The list row is filled from Meta_Cue_ms[0] rather than from the
                            // value just computed, so it shows whatever that array holds at this
                            // moment.
                            UpdateARowOnFileList(fileSelected, "_main_Cue", Meta_Cue_ms[0].ToString());
                        }
                    }
                    else
                    {
                        // An emptied cue box with a marked label removes only the Cue tag; CueDB
                        // is not changed on this path.
                        if (itemText_Cue.Text == "" && label_Name_Cue.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Cue", "", fileSelected, "remove");
                            UpdateARowOnFileList(fileSelected, "_main_Cue", "");
                        }
                        if (itemText_Cue.Text == "0" && label_Name_Cue.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("CueOverlap", "0", fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_Cue", "0");
                        }
                    }

                    /*CueOverlap*/
                    if (itemText_CueOverLap.Text != "" && label_Name_CueOverLap.BackColor == Color.LightPink)
                    {
                        // CueOverlap uses the same parse-and-round path as Cue; its list row is
                        // taken from Meta_CueOverlap_ms[0].
                        if (IsValidTimeFormat(itemText_CueOverLap.Text))
                        {
                            TimeSpan ts_cueoverlap = TimeSpan.Parse(itemText_CueOverLap.Text.ToString());
                            string hhmmssfff_cueoverlap = $"{ts_cueoverlap.Hours:D2}:{ts_cueoverlap.Minutes:D2}:{ts_cueoverlap.Seconds:D2}.{ts_cueoverlap.Milliseconds:D3}";
                            Global.ShowDebug("answer:" + hhmmssfff_cueoverlap);
                            Global.ShowDebug("answer Milliseconds:" + (TimeSpan.Parse(hhmmssfff_cueoverlap).TotalMilliseconds).ToString());
                            Global.ShowDebug("End of test:");
                            Write_TAG_metadata_to_file("CueOverlap", Math.Round(TimeSpan.Parse(hhmmssfff_cueoverlap).TotalMilliseconds).ToString(), fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_Overlap", Meta_CueOverlap_ms[0].ToString());
                        }
                    }
                    else
                    {
                        // An emptied overlap box with a marked label removes the CueOverlap tag
                        // and blanks the list row.
                        if (itemText_CueOverLap.Text == "" && label_Name_CueOverLap.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("CueOverlap", "", fileSelected, "remove");
                            UpdateARowOnFileList(fileSelected, "_main_Overlap", "");
                        }
                        if (itemText_CueOverLap.Text == "0" && label_Name_CueOverLap.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("CueOverlap", "0", fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_Overlap", "0");
                        }
                    }

                    /*Intro*/
                    if (itemText_Intro.Text != "-1" && label_Name_Intro.BackColor == Color.LightPink)
                    {
                        // The outer test excludes "-1". A marked "-1" therefore falls to the outer
                        // else, where it matches neither "" nor "0", so nothing is written for
                        // Intro. Any other marked text comes here: empty text is handled in the
                        // else below, and a valid time is stored as milliseconds.
                        if (itemText_Intro.Text != "")
                        {
                            if (IsValidTimeFormat(itemText_Intro.Text))
                            {
                                TimeSpan ts_intro = TimeSpan.Parse(itemText_Intro.Text.ToString());
                                string hhmmssfff_intro = $"{ts_intro.Hours:D2}:{ts_intro.Minutes:D2}:{ts_intro.Seconds:D2}.{ts_intro.Milliseconds:D3}";
                                Global.ShowDebug("answer:" + hhmmssfff_intro);
                                Global.ShowDebug("answer Milliseconds:" + (TimeSpan.Parse(hhmmssfff_intro).TotalMilliseconds).ToString());
                                Global.ShowDebug("End of test:");
                                // Rounded milliseconds as for Cue, with the row taken from
                                // Meta_Intro_ms[0]; an invalid time leaves the Intro tag
                                // unchanged.
                                Write_TAG_metadata_to_file("Intro", Math.Round(TimeSpan.Parse(hhmmssfff_intro).TotalMilliseconds).ToString(), fileSelected, "update");
                                UpdateARowOnFileList(fileSelected, "_main_Intro", Meta_Intro_ms[0].ToString());
                            }
                        }
                        else
                        {
                            if (itemText_Intro.Text == "" && label_Name_Intro.BackColor == Color.LightPink)
                            {
                                // An emptied intro box with a marked label removes the Intro tag
                                // and blanks its list row.
                                Write_TAG_metadata_to_file("Intro", "", fileSelected, "remove");
                                UpdateARowOnFileList(fileSelected, "_main_Intro", "");
                            }
                            if (itemText_Intro.Text == "0" && label_Name_Intro.BackColor == Color.LightPink)
                            {
                                Write_TAG_metadata_to_file("Intro", "0", fileSelected, "update");
                                UpdateARowOnFileList(fileSelected, "_main_Intro", "0");
                            }
                        }
                    }
                    else
                    {
                        if (itemText_Intro.Text == "" && label_Name_Intro.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Intro", "", fileSelected, "remove");
                            UpdateARowOnFileList(fileSelected, "_main_Intro", "");
                        }
                        if (itemText_Intro.Text == "0" && label_Name_Intro.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Intro", "0", fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_Intro", "0");
                        }
                    }

                    /*HookStart*/
                    if (itemText_HookStart.Text != "-1" && (label_Name_HookStart.BackColor == Color.LightPink || label_Name_HookLen.BackColor == Color.LightPink))
                    {
                        // The hook is processed when either the start label or the length label is
                        // marked, so editing only the length also rewrites HookStart. A "-1" start
                        // matches neither "" nor "0" in the outer else, so HookStart is left
                        // untouched.
                        if (itemText_HookStart.Text != "")
                        {

                            if (itemText_HookStart.Text != "")
                            {
                                if (IsValidTimeFormat(itemText_HookStart.Text))
                                {
                                    TimeSpan ts_hookstart = TimeSpan.Parse(itemText_HookStart.Text.ToString());
                                    string hhmmssfff_hookstart = $"{ts_hookstart.Hours:D2}:{ts_hookstart.Minutes:D2}:{ts_hookstart.Seconds:D2}.{ts_hookstart.Milliseconds:D3}";
                                    Global.ShowDebug("answer:" + ts_hookstart.ToString());
                                    Global.ShowDebug("answer Milliseconds:" + (TimeSpan.Parse(hhmmssfff_hookstart).TotalMilliseconds).ToString());
                                    Global.ShowDebug("End of test:");
                                    Write_TAG_metadata_to_file("HookStart", Math.Round(TimeSpan.Parse(hhmmssfff_hookstart).TotalMilliseconds).ToString(), fileSelected, "update");
                                    UpdateARowOnFileList(fileSelected, "_main_HookStart", Meta_HookStart_ms[0].ToString());

                                    // The length is written only when both the start and the
                                    // length boxes hold valid times. An invalid length leaves
                                    // HookLen unchanged while HookStart is still updated.
                                    if (IsValidTimeFormat(itemText_HookLen.Text))
                                    {
                                        TimeSpan ts_hooklen = TimeSpan.Parse(itemText_HookLen.Text.ToString());
                                        string hhmmssfff_hooklen = $"{ts_hooklen.Hours:D2}:{ts_hooklen.Minutes:D2}:{ts_hooklen.Seconds:D2}.{ts_hooklen.Milliseconds:D3}";
                                        Global.ShowDebug("answer:" + hhmmssfff_hooklen);
                                        Global.ShowDebug("answer Milliseconds:" + (TimeSpan.Parse(hhmmssfff_hooklen).TotalMilliseconds).ToString());
                                        Global.ShowDebug("End of test:");
                                        // The length box holds an end time, and the stored HookLen
                                        // is end minus start in milliseconds: start 00:01:10.500
                                        // (70500) and end 00:01:25.000 (85000) give 14500. An end
                                        // earlier than the start gives a negative number, which is
                                        // written as it is.
                                        int tags_hooklen_2 = Convert.ToInt32(Math.Round(TimeSpan.Parse(hhmmssfff_hooklen).TotalMilliseconds).ToString()) - Convert.ToInt32(Math.Round(TimeSpan.Parse(hhmmssfff_hookstart).TotalMilliseconds).ToString());
                                        Write_TAG_metadata_to_file("HookLen", tags_hooklen_2.ToString(), fileSelected, "update");
                                        UpdateARowOnFileList(fileSelected, "_main_HookLength", tags_hooklen_2.ToString());
                                    }
                                }
                                else
                                {
                                    // An invalid start time writes no time value. The checks here
                                    // only remove or zero HookLen and HookStart when their boxes
                                    // hold "" or "0" and their labels are marked.
                                    if (itemText_HookLen.Text == "" && label_Name_HookLen.BackColor == Color.LightPink)
                                    {
                                        Write_TAG_metadata_to_file("HookLen", "", fileSelected, "remove");
                                        UpdateARowOnFileList(fileSelected, "_main_HookLength", "");
                                    }
                                    if (itemText_HookLen.Text == "0" && label_Name_HookLen.BackColor == Color.LightPink)
                                    {
                                        Write_TAG_metadata_to_file("HookLen", "0", fileSelected, "update");
                                        UpdateARowOnFileList(fileSelected, "_main_HookLength", "0");
                                    }
                                    if (itemText_HookStart.Text == "" && label_Name_HookStart.BackColor == Color.LightPink)
                                    {
                                        Write_TAG_metadata_to_file("HookStart", "", fileSelected, "remove");
                                        UpdateARowOnFileList(fileSelected, "_main_HookStart", "");
                                    }
                                    if (itemText_HookStart.Text == "0" && label_Name_HookStart.BackColor == Color.LightPink)
                                    {
                                        Write_TAG_metadata_to_file("HookStart", "0", fileSelected, "update");
                                        UpdateARowOnFileList(fileSelected, "_main_HookStart", "0");
                                    }
                                }
                            }


                        }
                        else
                        {
                            // Empty start text with a marked start label removes HookStart. An
                            // empty HookLen is dealt with by the separate block further down.
                            if (itemText_HookStart.Text == "" && label_Name_HookStart.BackColor == Color.LightPink)
                            {
                                Write_TAG_metadata_to_file("HookStart", "", fileSelected, "remove");
                                UpdateARowOnFileList(fileSelected, "_main_HookStart", "");
                            }
                            if (itemText_HookStart.Text == "0" && label_Name_HookStart.BackColor == Color.LightPink)
                            {
                                Write_TAG_metadata_to_file("HookStart", "0", fileSelected, "update");
                                UpdateARowOnFileList(fileSelected, "_main_HookStart", "0");
                            }
                        }
                    }
                    else
                    {
                        if (itemText_HookStart.Text == "" && label_Name_HookStart.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("HookStart", "", fileSelected, "remove");
                            UpdateARowOnFileList(fileSelected, "_main_HookStart", "");
                        }
                        if (itemText_HookStart.Text == "0" && label_Name_HookStart.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("HookStart", "0", fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_HookStart", "0");
                        }
                    }

                    /*HookLen*/
                    if (itemText_HookLen.Text == "")
                    {
                        // HookLen is removed whenever its box is empty and its label marked,
                        // whatever the start holds. Non-empty lengths are handled only inside the
                        // HookStart block above.
                        if (itemText_HookLen.Text == "" && label_Name_HookLen.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("HookLen", "", fileSelected, "remove");
                            UpdateARowOnFileList(fileSelected, "_main_HookLength", "");
                        }
                        if (itemText_HookLen.Text == "0" && label_Name_HookLen.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("HookLen", "0", fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_HookLength", "0");
                        }

                    }

                    /*Outro*/
                    if (itemText_Outro.Text != "-1" && label_Name_Outro.BackColor == Color.LightPink)
                    {
                        // Unlike Intro, a marked "-1" here reaches the else branch below and is
                        // stored as the literal "-1". Empty text with a marked label removes the
                        // Outro tag through the inner else.
                        if (itemText_Outro.Text != "")
                        {
                            if (IsValidTimeFormat(itemText_Outro.Text) || itemText_Outro.ToString() == "-1")
                            {
                                // Parsed and rounded as for Cue; the list row takes
                                // Meta_Outro_ms[0].
                                TimeSpan ts_outro = TimeSpan.Parse(itemText_Outro.Text.ToString());
                                string hhmmssfff_outro = $"{ts_outro.Hours:D2}:{ts_outro.Minutes:D2}:{ts_outro.Seconds:D2}.{ts_outro.Milliseconds:D3}";
                                Global.ShowDebug("answer:" + hhmmssfff_outro);
                                Global.ShowDebug("answer Milliseconds:" + (TimeSpan.Parse(hhmmssfff_outro).TotalMilliseconds).ToString());
                                Global.ShowDebug("End of test:");
                                Write_TAG_metadata_to_file("Outro", Math.Round(TimeSpan.Parse(hhmmssfff_outro).TotalMilliseconds).ToString(), fileSelected, "update");
                                UpdateARowOnFileList(fileSelected, "_main_Outro", Meta_Outro_ms[0].ToString());
                            }
                        }
                        else
                        {
                            if (itemText_Outro.Text == "" && label_Name_Outro.BackColor == Color.LightPink)
                            {
                                Write_TAG_metadata_to_file("Outro", "", fileSelected, "remove");
                                UpdateARowOnFileList(fileSelected, "_main_Outro", "");
                            }
                            if (itemText_Outro.Text == "0" && label_Name_Outro.BackColor == Color.LightPink)
                            {
                                Write_TAG_metadata_to_file("Outro", "0", fileSelected, "update");
                                UpdateARowOnFileList(fileSelected, "_main_Outro", "0");
                            }
                        }
                    }
                    else
                    {
                        if (itemText_Outro.Text == "" && label_Name_Outro.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Outro", "", fileSelected, "remove");
                            UpdateARowOnFileList(fileSelected, "_main_Outro", "");
                        }
                        // A marked "-1" is stored as the literal text "-1" in both the tag and the
                        // list row, not parsed as a time.
                        if (itemText_Outro.Text == "-1" && label_Name_Outro.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Outro", "-1", fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_Outro", "-1");
                        }
                    }

                    /*Segue*/
                    if (itemText_Segue.Text != "" && label_Name_Segue.BackColor == Color.LightPink)
                    {
                        // Segue uses the same parse-and-round path, with the list row taken from
                        // Meta_Segue_ms[0]; an invalid time leaves the tag unchanged.
                        if (IsValidTimeFormat(itemText_Segue.Text))
                        {
                            TimeSpan ts_segue = TimeSpan.Parse(itemText_Segue.Text.ToString());
                            string hhmmssfff_segue = $"{ts_segue.Hours:D2}:{ts_segue.Minutes:D2}:{ts_segue.Seconds:D2}.{ts_segue.Milliseconds:D3}";
                            Global.ShowDebug("answer:" + hhmmssfff_segue);
                            Global.ShowDebug("answer Milliseconds:" + (TimeSpan.Parse(hhmmssfff_segue).TotalMilliseconds).ToString());
                            Global.ShowDebug("End of test:");
                            Write_TAG_metadata_to_file("Segue", Math.Round(TimeSpan.Parse(hhmmssfff_segue).TotalMilliseconds).ToString(), fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_Segue", Meta_Segue_ms[0].ToString());
                        }
                    }
                    else
                    {
                        // An emptied segue box with a marked label removes the Segue tag and
                        // blanks its list row.
                        if (itemText_Segue.Text == "" && label_Name_Segue.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Segue", "", fileSelected, "remove");
                            UpdateARowOnFileList(fileSelected, "_main_Segue", "");
                        }
                        if (itemText_Segue.Text == "0" && label_Name_Segue.BackColor == Color.LightPink)
                        {
                            Write_TAG_metadata_to_file("Segue", "0", fileSelected, "update");
                            UpdateARowOnFileList(fileSelected, "_main_Segue", "0");
                        }
                    }

                    // SegueDB is written on every save of an allowed file, whether or not any
                    // field was marked: "1" when the crossfade box is checked, "-1" otherwise.
                    if (checkBoxCrossFadeSegueDB.Checked == true)
                    {
                        Write_TAG_metadata_to_file("SegueDB", "1", fileSelected, "update");
                    }
                    else
                    {
                        Write_TAG_metadata_to_file("SegueDB", "-1", fileSelected, "update");
                    }




                    // All seven timing labels return to the unmarked color after the writes. This
                    // includes any label whose text failed IsValidTimeFormat and was not written,
                    // so such an edit no longer shows as marked after this save.
                    label_Name_Cue.BackColor = ColorTranslator.FromHtml("#F0FFF0");
                    label_Name_CueOverLap.BackColor = ColorTranslator.FromHtml("#F0FFF0");
                    label_Name_Intro.BackColor = ColorTranslator.FromHtml("#F0FFF0");
                    label_Name_HookStart.BackColor = ColorTranslator.FromHtml("#F0FFF0");
                    label_Name_HookLen.BackColor = ColorTranslator.FromHtml("#F0FFF0");
                    label_Name_Outro.BackColor = ColorTranslator.FromHtml("#F0FFF0");
                    label_Name_Segue.BackColor = ColorTranslator.FromHtml("#F0FFF0");

                    // The save button goes back to its default look. new Color() equals
                    // Color.Empty, which lets the button fall back to its default fore color.
                    button_APE_SaveData.BackColor = System.Drawing.SystemColors.ButtonFace;
                    button_APE_SaveData.ForeColor = new Color();

                    // CheckVLineVisibility runs on both normal exits, for listed and for unlisted
                    // extensions alike.
                    CheckVLineVisibility();
                    Global.isSaving = false;
                    return;
                }

                // Reached only for unlisted extensions; no tag is written, and the playback
                // objects disposed at the start stay disposed.
                CheckVLineVisibility();
                Global.isSaving = false;
                return;

            }
            catch (Exception sd)
            {
                // Any exception from the steps above lands here. isSaving is cleared first so it
                // is reset even if the steps below throw.
                Global.isSaving = false;
                MessageBox.Show("Save Failed with the following error 02: " + sd.Message, "error");

                // The plot control is disabled while the file bytes are changed and enabled again
                // before the wave file is reloaded.
                formsPlot2.Enabled = false;
                Global.ShowDebug(output_String);
                // The file is released before the fix rewrites it; the reload below opens it anew.
                Global.stream?.Dispose();
                // The selected file is changed in place by swapping one fixed byte pattern for
                // another in the region scanned back from its end. Both hex strings are 42
                // characters, or 21 bytes, so the file length does not change. Errors inside are
                // only sent to ShowDebug, so the reload below still runs.
                SearchAndReplaceHexValues(global_File_selected, "5100000002000000585265737472696374696F6E73", "4900000002000002585265737472696374696F6E73");
                Global.ShowDebug("Done with the fix");
                formsPlot2.Enabled = true;
                reloadWaveFile();
            }
        }


        /// <summary>
        /// Substitutes one byte pattern for another in a file. Both hex strings are decoded, the
        /// whole file is read into memory, matches are replaced by scanning back from the end with
        /// a 2000-byte window, and the full result is written back over the file. Failures to read,
        /// decode or write are caught and reported only through ShowDebug, so no exception from
        /// these steps reaches the caller.
        /// </summary>
        public static void SearchAndReplaceHexValues(string filePath, string searchHexValue, string replaceHexValue)
        {
            try
            {
                // Convert hex strings to byte arrays
                byte[] searchBytes = StringToByteArray_splfix(searchHexValue);
                byte[] replaceBytes = StringToByteArray_splfix(replaceHexValue);

                // Read file into byte array
                byte[] inputBytes = File.ReadAllBytes(filePath);

                // Replace bytes from the end within the specified search range
                byte[] outputBytes = ReplaceBytesFromEnd(inputBytes, searchBytes, replaceBytes, 2000);

                // Write output file
                File.WriteAllBytes(filePath, outputBytes);
            }
            catch (Exception ex)
            {
                Global.ShowDebug("An error occurred while updating the file: " + ex.Message);
            }
        }

        /// <summary>
        /// Decodes a hex string into bytes two characters at a time, after dropping anything that
        /// is not a hex digit. "A-BC" becomes "ABC", is padded to "0ABC" and gives 0x0A, 0xBC. An
        /// empty input, or one with no hex digits, gives an empty array.
        /// </summary>
        private static byte[] StringToByteArray_splfix(string hexString)
        {
            // Remove non-hex characters
            hexString = Regex.Replace(hexString, "[^0-9a-fA-F]", "");

            // Ensure even length by padding with a leading zero if needed
            if (hexString.Length % 2 != 0)
            {
                // Padding at the front means an odd leading digit becomes the low half of the
                // first byte, and the remaining pairs keep their alignment.
                hexString = "0" + hexString;
            }

            // Convert hex string to byte array
            byte[] byteArray = new byte[hexString.Length / 2];
            for (int i = 0; i < hexString.Length; i += 2)
            {
                // Convert.ToByte with base 16 accepts either letter case, so "ab" and "AB" both
                // give 0xAB.
                byteArray[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            }

            return byteArray;
        }

        /// <summary>
        /// Replaces matches from the end toward the start. Each pass builds an array of inputLength
        /// - searchLength + replaceLength bytes and copies in the prefix before the match, the
        /// replacement, then the tail after it. It then searches again just before the replaced
        /// match. The prefix is copied unchanged, so indexes before the match keep their meaning
        /// even when the two lengths differ.
        /// </summary>
        private static byte[] ReplaceBytesFromEnd(byte[] inputBytes, byte[] searchBytes, byte[] replaceBytes, int searchRange)
        {
            int inputLength = inputBytes.Length;
            int searchLength = searchBytes.Length;
            int replaceLength = replaceBytes.Length;

            // Find the last occurrence of the search pattern within the specified range
            int index = LastIndexOf(inputBytes, searchBytes, inputLength - 1, searchRange);
            // A result of -1 ends the loop. An empty input starts at -1 and finds nothing, and
            // with no match the input array itself is returned.
            while (index != -1)
            {
                // Calculate new array size
                int newSize = inputLength - searchLength + replaceLength;

                // Create new byte array
                byte[] newBytes = new byte[newSize];

                // Copy up to the index of the search pattern
                Buffer.BlockCopy(inputBytes, 0, newBytes, 0, index);

                // Copy replacement bytes
                Buffer.BlockCopy(replaceBytes, 0, newBytes, index, replaceLength);

                // Copy remaining bytes after the search pattern
                Buffer.BlockCopy(inputBytes, index + searchLength, newBytes, index + replaceLength, inputLength - (index + searchLength));

                // Update input bytes and find the next occurrence
                inputBytes = newBytes;
                inputLength = inputBytes.Length;
                // The next search ends at index - 1, the byte before the replaced match, so
                // replaced bytes are not searched again and a match overlapping the old one is not
                // found. Its window is measured from this new start rather than from the file end,
                // so a run of matches can move the scan further back than searchRange bytes.
                index = LastIndexOf(inputBytes, searchBytes, index - 1, searchRange);
            }

            return inputBytes;
        }

        /// <summary>
        /// Searches backwards for searchBytes, treating i as the position of a match's last byte
        /// and comparing toward the front of the pattern. It returns the start index of the first
        /// match found, which is the one ending closest to startIndex.
        /// </summary>
        private static int LastIndexOf(byte[] inputBytes, byte[] searchBytes, int startIndex, int searchRange)
        {
            // Only end positions within searchRange bytes of startIndex are tried: startIndex 9999
            // with range 2000 tests ends 9999 down to 8000, so a match may begin before 8000 as
            // long as it ends inside the window. Math.Max keeps the lowest candidate at 0.
            int minIndex = Math.Max(0, startIndex - searchRange + 1);

            for (int i = startIndex; i >= minIndex; i--)
            {
                bool match = true;

                // Check if the search pattern exists at the current index
                for (int j = 0; j < searchBytes.Length; j++)
                {
                    // Pattern byte searchBytes.Length - 1 - j is compared with inputBytes[i - j],
                    // walking both backwards from their last byte.
                    if (inputBytes[i - j] != searchBytes[searchBytes.Length - 1 - j])
                    {
                        match = false;
                        break;
                    }
                }

                if (match)
                {
                    // Converts the matched end position back to a start: a 21-byte match ending at
                    // 9999 starts at 9979.
                    return i - searchBytes.Length + 1;
                }
            }

            return -1; // Pattern not found
        }

    }


}

/*
 * Edits the daypart restriction templates stored as rows of the SQLite table Templates_61, which
 * are looked up by Id or by TemplateName. Each database helper opens and closes its own connection
 * from _connectionString, so no connection state is shared between calls. Saving reads the form's
 * checkboxes into a map of column name to 0/1 and checks whether the name is already stored. It
 * then updates or inserts through SQL built from that map and rebuilds the dropdown. The new and
 * delete handlers reset the editor fields, and deleting needs a confirmed name first.
 */
using System;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Dynamic;

namespace VisualSegueEditorv2
{
    public partial class daypart_restrictions : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns the first row with this Id as an ExpandoObject with one member per table column,
        /// keyed by column name. For example, the saved name would be read as
        /// record["TemplateName"]. Returns null when no row matches.
        /// </summary>
        public dynamic ReadTemplateById(int id)
        {
            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand("SELECT * FROM Templates_61 WHERE Id = @Id;", conn))
                {
                    cmd.Parameters.AddWithValue("@Id", id);
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            IDictionary<string, object> record = new ExpandoObject();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // GetValue gives DBNull.Value rather than null for SQL NULL
                                // columns, so callers have to test for DBNull.
                                record[reader.GetName(i)] = reader.GetValue(i);
                            }
                            return record;
                        }
                    }
                }
            }
            return null;
        }

        private void button3_Click(object sender, EventArgs e)
        {
        }
        
        private void ButtonSaveTemplate_Click(object sender, EventArgs e)
        {
            // The checkbox states are gathered before the name is checked, but nothing is written
            // unless the name is non-empty.
            var templateData = TemplateData();
            string templateName = textBoxTemplateName6Plus.Text;
            // An empty name returns at once, so nothing is saved and the dropdown is not rebuilt.
            if (string.IsNullOrEmpty(templateName))
            {
                return;
            }

            if (TemplateNameExists(templateName))
            {
                // Yes overwrites every row that has this name. No inserts another row under the
                // same name rather than replacing the old one. Cancel writes nothing.
                var result = MessageBox.Show("A template with the name '" + templateName + "' already exists. Do you want to overwrite it?", "Template Exists", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                {
                    SaveTemplate(templateName, templateData, true);
                }
                else if (result == DialogResult.No)
                {
                    SaveTemplate(templateName, templateData, false);
                }
                // If result is Cancel, do nothing.
            }
            else
            {
                SaveTemplate(templateName, templateData, false);
            }
            // This runs on every path past the empty-name check, including Cancel.
            PopulateTemplateDropdown(1);
        }

        /// <summary>
        /// Builds the column-to-value map that SaveTemplate turns into SQL, so every key must be a
        /// real column of Templates_61. It holds seven weekday flags and TemplateActive, then one
        /// entry for each day-hour checkbox that is found, up to 168 of them.
        /// </summary>
        private Dictionary<string, int> TemplateData()
        {
            var templateData = new Dictionary<string, int>
            {
                { "MonActive", checkBox_Monday_Active.Checked ? 1 : 0},
                { "TueActive", checkBox_Tuesday_Active.Checked ? 1 : 0 },
                { "WedActive", checkBox_Wednesday_Active.Checked ? 1 : 0 },
                { "ThuActive", checkBox_Thursday_Active.Checked ? 1 : 0 },
                { "FriActive", checkBox_Friday_Active.Checked ? 1 : 0 },
                { "SatActive", checkBox_Saturday_Active.Checked ? 1 : 0 },
                { "SunActive", checkBox_Sunday_Active.Checked ? 1 : 0 },
                { "TemplateActive", checkBoxActiveV61Above.Checked ? 1 : 0 }
            };

            // Collect daypart checkboxes data
            for (int day = 0; day <= 6; day++)
            {
                for (int hour = 0; hour < 24; hour++)
                {
                    // For example, day 2 and hour 5 give the column "D2_H05" and the control name
                    // "checkBox_D2_H05".
                    string colName = $"D{day}_H{hour:D2}";
                    string checkBoxName = $"checkBox_{colName}";
                    // Passing true searches nested containers such as tab pages, not just the
                    // form's direct children. If several controls match, the first one is used.
                    var checkBox = this.Controls.Find(checkBoxName, true).FirstOrDefault() as CheckBox;
                    // When a checkbox is missing, its column is left out. An update then keeps the
                    // stored value, and an insert leaves it to the table.
                    if (checkBox != null)
                    {
                        templateData[colName] = checkBox.Checked ? 1 : 0;
                    }
                }
            }

            return templateData;
        }

        

        /// <summary>
        /// Shows a modal name prompt. Setting DialogResult in the OK handler closes the dialog.
        /// Returns the trimmed text, which may be empty, or null if the window is closed any other
        /// way.
        /// </summary>
        private string PromptForTemplateName()
        {
            using (Form prompt = new Form())
            {
                prompt.Width = 300;
                prompt.Height = 150;
                prompt.Text = "Enter Template Name";

                Label textLabel = new Label() { Left = 10, Top = 20, Text = "Template Name:", Width = 120 };
                TextBox textBox = new TextBox() { Left = 140, Top = 15, Width = 120 };
                Button confirmation = new Button() { Text = "OK", Left = 90, Top = 60, Width = 100 };
                confirmation.Click += (sender, e) => { prompt.DialogResult = DialogResult.OK; };

                prompt.Controls.Add(textLabel);
                prompt.Controls.Add(textBox);
                prompt.Controls.Add(confirmation);

                if (prompt.ShowDialog() == DialogResult.OK)
                {
                    return textBox.Text.Trim();
                }
            }
            return null;
        }

        private bool TemplateNameExists(string templateName)
        {
            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand("SELECT COUNT(1) FROM Templates_61 WHERE TemplateName = @TemplateName;", conn))
                {
                    cmd.Parameters.AddWithValue("@TemplateName", templateName);
                    // COUNT(1) is greater than zero when at least one row has the name.
                    return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Builds the SQL text from the dictionary keys, with each key serving as both a column
        /// name and a parameter name. Only the values are sent as parameters.
        /// </summary>
        private void SaveTemplate(string templateName, Dictionary<string, int> templateData, bool overwrite)
        {
            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                if (overwrite)
                {
                    // For example, this gives "UPDATE Templates_61 SET MonActive = @MonActive, …
                    // WHERE TemplateName = @TemplateName;", which changes every row with that
                    // name.
                    string updateCommand = $"UPDATE Templates_61 SET {string.Join(", ", templateData.Keys.Select(key => key + " = @" + key))} WHERE TemplateName = @TemplateName;";
                    using (var cmd = new SQLiteCommand(updateCommand, conn))
                    {
                        foreach (var data in templateData)
                        {
                            cmd.Parameters.AddWithValue($"@{data.Key}", data.Value);
                        }
                        cmd.Parameters.AddWithValue("@TemplateName", templateName);
                        cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    // Both lists enumerate the same Keys in the same order and append TemplateName
                    // last. This keeps each column lined up with its placeholder.
                    string columns = string.Join(", ", templateData.Keys.Append("TemplateName"));
                    string values = string.Join(", ", templateData.Keys.Select(key => "@" + key).Append("@TemplateName"));
                    string insertCommand = $"INSERT INTO Templates_61 ({columns}) VALUES ({values});";
                    using (var cmd = new SQLiteCommand(insertCommand, conn))
                    {
                        foreach (var data in templateData)
                        {
                            cmd.Parameters.AddWithValue($"@{data.Key}", data.Value);
                        }
                        cmd.Parameters.AddWithValue("@TemplateName", templateName);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every row whose TemplateName matches. A name that matches nothing changes no
        /// rows.
        /// </summary>
        private void DeleteTemplate(string templateName)
        {
            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand("DELETE FROM Templates_61 WHERE TemplateName = @TemplateName;", conn))
                {
                    cmd.Parameters.AddWithValue("@TemplateName", templateName);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        

        private void buttonTemplateNew_Click(object sender, EventArgs e)
        {
            ClearAllCheckBoxes();
            ClearAllDaypartCheckBoxes();
            textBoxTemplateName6Plus.Text = string.Empty;
            // Index 1 resets the V6.0 flag and any other index the V6.1 flag. The Load handler
            // removes one page, so once the dialog shows only index 0 remains.
            if (tabControl1.SelectedIndex == 1)
                checkBoxActiveV6Below.Checked = false;
            else
                checkBoxActiveV61Above.Checked = false;
            // The time fields are emptied, and both date pickers are set to today's date with the
            // time part at midnight.
            textBoxTimeFrom.Text = string.Empty;
            textBoxTimeTo.Text = string.Empty;
            textBoxDateRangeFrom.Value = DateTime.Now.Date;
            textBoxDateRangeTo.Value = DateTime.Now.Date;
        }
        /// <summary>
        /// Form.Controls lists only direct children, so checkboxes inside tab pages or other
        /// containers are not reached here. The day-hour boxes are cleared separately.
        /// </summary>
        private void ClearAllCheckBoxes()
        {
            foreach (var control in this.Controls)
            {
                if (control is CheckBox checkBox)
                {
                    checkBox.Checked = false;
                }
            }
        }

        private void ClearAllDaypartCheckBoxes()
        {
            // Looks the page up by its key "tabPage2". Only that page's direct children whose
            // names start with "checkBox_D", meaning the day-hour boxes, are unchecked. The
            // weekday "_Active" boxes do not match this prefix.
            foreach (var control in this.tabControl1.TabPages["tabPage2"].Controls)
            {
                if (control is CheckBox checkBox && checkBox.Name.StartsWith("checkBox_D"))
                {
                    checkBox.Checked = false;
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }
        private void button6_Click(object sender, EventArgs e)
        {
            // Reuses the selection-changed handler so the template currently selected in the
            // dropdown is loaded again.
            comboBoxTemplates_SelectedIndexChanged(sender, e);
        }
        private void buttonTemplateDelete_Click(object sender, EventArgs e)
        {
            string templateName = textBoxTemplateName6Plus.Text;
            // Nothing happens for an empty name or for a name not in the table.
            if (string.IsNullOrEmpty(templateName))
            {
                return;
            }

            if (TemplateNameExists(templateName))
            {
                // Only Yes deletes. No and Cancel both leave the table and the fields unchanged.
                var result = MessageBox.Show("Are you sure you want to delete this template '"+ templateName + "'? There is no undo.", "Delete Template", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                {
                    // Every row with this name is deleted. The fields are then cleared and the
                    // dropdown rebuilt, so the removed template no longer shows in the list or in
                    // the editor.
                    DeleteTemplate(templateName);
                    textBoxTemplateName6Plus.Text = string.Empty;
                    checkBoxActiveV61Above.Checked = false;
                    textBoxTimeFrom.Text = string.Empty;
                    textBoxTimeTo.Text = string.Empty;
                    textBoxDateRangeFrom.Value = DateTime.Now.Date;
                    textBoxDateRangeTo.Value = DateTime.Now.Date;
                    PopulateTemplateDropdown(1);
                }
            }
            
        }

        
        private void button5_Click(object sender, EventArgs e)
        {
        }
        
        private void button7_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose. The base call then
            // releases the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Stores and reads date-ranged checkbox templates in the SQLite table Templates_61, and fills the
 * template drop-down from it. Each query method opens its own connection from _connectionString
 * and closes it before returning. Create and update take a dictionary whose keys become column
 * names and whose values are written as 1 or 0. PopulateTemplateDropdown goes through
 * GetTemplateList and can reselect a template by the name in the name text box.
 */
using static System.Windows.Forms.AxHost;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows.Forms;

using System.Linq;
using Newtonsoft.Json;

namespace VisualSegueEditorv2
{
    public partial class daypart_restrictions : Form
    {
        /// <summary>
        /// Wraps the name in double quotes and doubles any embedded quote so it can stand as an
        /// SQLite column name, e.g. a"b becomes "a""b".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        // Create a new record
        public void CreateTemplate(string templateName, DateTime startDate, DateTime stopDate, Dictionary<string, bool> checkboxValues)
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                // Each checkbox key becomes a quoted column name, and the value list below gets
                // one placeholder per key.
                string columns = string.Join(", ", checkboxValues.Keys.Select(QuoteIdentifier)); // Columns for the checkboxes
                // Placeholders are numbered by position, so three keys give @p0, @p1, @p2.
                string parameters = string.Join(", ", checkboxValues.Keys.Select((k, i) => "@p" + i)); // Parameters for the checkboxes

                string query = $@"
            INSERT INTO Templates_61 (TemplateName, StartDate, StopDate, {columns})
            VALUES (@TemplateName, @StartDate, @StopDate, {parameters});";

                using (var command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@TemplateName", templateName);
                    // Dates are stored as text such as 2024-03-09, which also sorts correctly as a
                    // string.
                    command.Parameters.AddWithValue("@StartDate", startDate.ToString("yyyy-MM-dd"));
                    command.Parameters.AddWithValue("@StopDate", stopDate.ToString("yyyy-MM-dd"));

                    // Add parameters for the checkboxes
                    int index = 0;
                    // The loop walks the same unchanged dictionary as the Select calls above, so
                    // the running index gives each value the placeholder of its own column.
                    foreach (var kvp in checkboxValues)
                    {
                        // Checked is stored as 1 and unchecked as 0.
                        command.Parameters.AddWithValue("@p" + index++, kvp.Value ? 1 : 0);
                    }

                    command.ExecuteNonQuery();
                }
            }
        }

        // Read all records
        public List<Dictionary<string, object>> ReadTemplates()
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();

                string query = "SELECT * FROM Templates_61;";
                using (var command = new SQLiteCommand(query, connection))
                using (var reader = command.ExecuteReader())
                {
                    var records = new List<Dictionary<string, object>>();
                    while (reader.Read())
                    {
                        var record = new Dictionary<string, object>();
                        // Each row becomes a dictionary keyed by column name, so the caller sees
                        // every column the table holds; SQL NULLs arrive as DBNull.Value.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            record[reader.GetName(i)] = reader.GetValue(i);
                        }
                        records.Add(record);
                    }
                    return records;
                }
            }
        }

        // Update a record
        public void UpdateTemplate(int id, Dictionary<string, bool> checkboxValues)
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();
                // Builds "col" = @pN pairs in key order, e.g. "Mon" = @p0, "Tue" = @p1; only these
                // checkbox columns change, and names and dates stay as they are.
                string setClause = string.Join(", ", checkboxValues.Keys.Select((k, i) => $"{QuoteIdentifier(k)} = @p{i}"));


                string query = $@"
        UPDATE Templates_61
        SET " + setClause + @"
        WHERE Id = @Id;";

                using (var command = new SQLiteCommand(query, connection))
                {

                    // The Id limits the update to one row; an Id with no matching row changes
                    // nothing.
                    command.Parameters.AddWithValue("@Id", id);
                    int index = 0;
                    foreach (var kvp in checkboxValues)
                    {
                        command.Parameters.AddWithValue("@p" + index++, kvp.Value ? 1 : 0);
                    }
                    
                    command.ExecuteNonQuery();
                }
            }
        }

        // Delete a record
        public void DeleteTemplate(int id)
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();

                // Removes the row with this Id; no error is raised if it does not exist.
                string query = "DELETE FROM Templates_61 WHERE Id = @Id;";
                using (var command = new SQLiteCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@Id", id);
                    command.ExecuteNonQuery();
                }
            }
        }

        public List<(int Id, string TemplateName, int TemplateActive)> GetTemplateList()
        {
            using (var connection = new SQLiteConnection(_connectionString))
            {
                connection.Open();

                // Ordering by name here sets the order the drop-down shows.
                string query = "SELECT Id, TemplateName, TemplateActive FROM Templates_61 ORDER BY TemplateName ASC;";
                using (var command = new SQLiteCommand(query, connection))
                {
                    // Any exception while running the query or reading rows, such as a NULL in one
                    // of the three columns, yields an empty list; a failure in Open above still
                    // propagates.
                    try
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            var templates = new List<(int Id, string TemplateName, int TemplateActive)>();

                            while (reader.Read())
                            {
                                // Ordinals follow the SELECT list: 0 is Id, 1 is TemplateName, 2
                                // is TemplateActive.
                                templates.Add((reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2)));
                            }
                            return templates;
                        }
                    } catch
                    {
                        return new List<(int Id, string TemplateName, int TemplateActive)>();
                    }
                }
            }
        }

        private void PopulateTemplateDropdown(int from)
        {
            // The typed name is read before the combo box is rebound.
            string temptitle = textBoxTemplateName6Plus.Text;
            var templateItems = GetTemplateList()
                .Select(t => new TemplateItem { Id = t.Id, TemplateName = t.TemplateName, TemplateActive = t.TemplateActive })
                .ToList();

            // Items show their name and yield their Id as the selected value.
            comboBoxTemplates.DisplayMember = "TemplateName";
            comboBoxTemplates.ValueMember = "Id";
            comboBoxTemplates.DataSource = templateItems;

            if (from == 1)
            {
                // With from equal to 1, the first template whose name exactly matches the typed
                // text (case-sensitive) is selected; with no match, the selection stays where
                // binding left it.
                var itemToSelect = templateItems.FirstOrDefault(t => t.TemplateName == temptitle);
                if (itemToSelect != null)
                {
                    comboBoxTemplates.SelectedValue = itemToSelect.Id;
                }
                if (itemToSelect != null)
                {
                    comboBoxTemplates.SelectedValue = itemToSelect.Id;
                }
            }
        }

    }
}

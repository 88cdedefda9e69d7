using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Library-shaped access to the RadioDJ database, deliberately separate from
    /// <see cref="RadioDjCueStore"/> (which only knows songs that were loaded to write to).
    /// This class only reads.
    /// </summary>
    internal sealed class RadioDjLibrary
    {
        private readonly RadioDjSettings _settings;

        public RadioDjLibrary(RadioDjSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>
        /// Searches for songs by artist, title, album or path, ordered by artist and title
        /// and capped at <paramref name="limit"/>. An empty term returns the library
        /// unfiltered; the cap stops a blank search loading all of it.
        /// </summary>
        public List<RadioDjSong> Search(string? search, int limit = 5000)
        {
            var songs = new List<RadioDjSong>();

            // Whitespace-only input counts as no search, and the WHERE clause is left out.
            bool filtered = !string.IsNullOrWhiteSpace(search);

            string sql =
                "SELECT ID, path, artist, title, album, duration, cue_times, date_added " +
                "FROM songs " +
                (filtered
                    ? "WHERE artist LIKE @q ESCAPE '\\\\' " +
                      "   OR title  LIKE @q ESCAPE '\\\\' " +
                      "   OR album  LIKE @q ESCAPE '\\\\' " +
                      "   OR path   LIKE @q ESCAPE '\\\\' "
                    : "") +
                "ORDER BY artist, title " +
                "LIMIT @limit;";

            using (MySqlConnection con = new MySqlConnection(_settings.BuildConnectionString()))
            {
                con.Open();

                using (MySqlCommand cmd = new MySqlCommand(sql, con))
                {
                    if (filtered)
                        cmd.Parameters.AddWithValue("@q", "%" + EscapeLike(search!.Trim()) + "%");

                    // LIMIT is sent as a parameter, so the cap applies to filtered and unfiltered
                    // searches alike.
                    cmd.Parameters.AddWithValue("@limit", limit);

                    using (MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            songs.Add(new RadioDjSong
                            {
                                Id = reader.GetInt32(0),
                                Path = reader.IsDBNull(1) ? "" : reader.GetString(1),
                                Artist = reader.IsDBNull(2) ? "" : reader.GetString(2),
                                Title = reader.IsDBNull(3) ? "" : reader.GetString(3),
                                Album = reader.IsDBNull(4) ? "" : reader.GetString(4),
                                Duration = reader.IsDBNull(5) ? 0m : reader.GetDecimal(5),
                                CueTimes = reader.IsDBNull(6) ? "&" : reader.GetString(6),
                                DateAdded = ReadOptionalDate(reader, 7),
                            });
                        }
                    }
                }
            }

            return songs;
        }

        /// <summary>
        /// Reads <c>cue_times</c> for the given song ids, for when the caller already holds
        /// songs from another source. Ids with no matching row are simply absent from the
        /// result.
        /// </summary>
        public Dictionary<int, string> GetCueTimes(IReadOnlyCollection<int> songIds)
        {
            var result = new Dictionary<int, string>();
            // An empty id list returns before any connection is opened, avoiding an invalid "IN
            // ()".
            if (songIds == null || songIds.Count == 0) return result;

            // Parameterised IN-list, so it stays injection-safe regardless of where the
            // ids come from.
            var placeholders = new List<string>(songIds.Count);
            int p = 0;

            using (MySqlConnection con = new MySqlConnection(_settings.BuildConnectionString()))
            {
                con.Open();

                using (MySqlCommand cmd = new MySqlCommand())
                {
                    cmd.Connection = con;

                    foreach (int id in songIds)
                    {
                        // One named parameter per id: three ids give "IN (@id0,@id1,@id2)".
                        string name = "@id" + (p++);
                        placeholders.Add(name);
                        cmd.Parameters.AddWithValue(name, id);
                    }

                    cmd.CommandText =
                        "SELECT ID, cue_times FROM songs WHERE ID IN (" + string.Join(",", placeholders) + ");";

                    using (MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            result[reader.GetInt32(0)] = reader.IsDBNull(1) ? "&" : reader.GetString(1);
                    }
                }
            }

            return result;
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// <c>date_added</c> may be SQL NULL, and a fixed placeholder date is treated as
        /// unset too, so both read back as "no date" instead of showing a nonsense date in
        /// the picker.
        /// </summary>
        private static DateTime? ReadOptionalDate(MySqlDataReader reader, int ordinal)
        {
            if (reader.IsDBNull(ordinal)) return null;

            DateTime value = reader.GetDateTime(ordinal);
            // The sentinel is compared exactly, down to the second, so nearby dates still show.
            return value == UnsetDateSentinel ? (DateTime?)null : value;
        }

        /// <summary>
        /// Escapes LIKE wildcards so a search for <c>50%</c> matches that, rather than
        /// everything. The match is otherwise unanchored on both sides, because it is a
        /// general "contains" search.
        /// </summary>
        private static string EscapeLike(string value) =>
            value.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");

        private static readonly DateTime UnsetDateSentinel = new DateTime(2002, 1, 1, 0, 0, 1);
    }
}

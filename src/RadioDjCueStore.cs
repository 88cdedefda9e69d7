using MySqlConnector;
using System;
using System.Data.Common;
using System.Globalization;
using System.Text;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// <see cref="ICueStore"/> for cues stored in a RadioDJ library.
    /// These live in the single <c>songs.cue_times</c> column as one delimited string.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <b>Every write here is read-modify-write.</b>
    /// <c>cue_times</c> can carry keys this editor does not know about. <see cref="Save"/>
    /// reads the existing string and changes only the keys this editor owns, so any other
    /// key survives a save.
    /// </para>
    /// <para>
    /// Values are stored as seconds in decimal text and are parsed with
    /// <see cref="RadioDjCueTimes"/>, which also accepts scientific notation.
    /// </para>
    /// </remarks>
    internal sealed class RadioDjCueStore : ICueStore
    {
        private readonly RadioDjSettings _settings;

        /// <summary>
        /// Throws on a null settings object, so every later query can build a connection string
        /// without a check.
        /// </summary>
        public RadioDjCueStore(RadioDjSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public string DisplayName => "RadioDJ database";

        /// <summary>
        /// Reads the points as RadioDJ has them.
        /// </summary>
        /// <remarks>
        /// Nothing is derived here: a point that is not stored stays <c>null</c>.
        /// </remarks>
        public CuePoints Load(CueTarget target)
        {
            // Fails before any query when the target is null or has no RadioDJ song id.
            RequireRadioDj(target);

            // Throws when the row is missing or cue_times is NULL; an empty or malformed string
            // instead yields all-null points.
            RadioDjCueTimes times = RadioDjCueTimes.Parse(ReadCueTimes(target.RadioDjSongId!.Value));
            return ToCuePoints(times);
        }

        public void Save(CueTarget target, CuePoints cues)
        {
            RequireRadioDj(target);
            if (cues == null) throw new ArgumentNullException(nameof(cues));

            int songId = target.RadioDjSongId!.Value;

            // READ-MODIFY-WRITE: cue_times may carry keys this editor does not own.
            RadioDjCueTimes times = RadioDjCueTimes.Parse(ReadCueTimes(songId));

            // Only keys whose millisecond value differs are touched, so a reload of unchanged
            // points leaves the stored text byte-for-byte as it was.
            ApplyTo(cues, times);

            // Nothing differed, so no UPDATE runs and date_modified keeps its old value.
            if (!times.IsDirty)
            {
                Global.ShowDebug($"RadioDJ #{songId}: cues unchanged, skipping UPDATE.");
                return;
            }

            // Only the points VSE owns plus what was already there. date_modified is bumped
            // along with the cues.
            using (MySqlConnection con = new MySqlConnection(_settings.BuildConnectionString()))
            {
                con.Open();
                using (MySqlCommand cmdWrite =
                    new MySqlCommand("UPDATE songs SET cue_times = @cueTimes, date_modified = NOW() WHERE ID = @id;", con))
                {
                    // Serialise keeps the original key order and any unknown keys, so only the
                    // owned values change in the column.
                    cmdWrite.Parameters.AddWithValue("@cueTimes", times.Serialise());
                    cmdWrite.Parameters.AddWithValue("@id", songId);

                    // Zero affected rows means the song was deleted between the read and this
                    // write.
                    if (cmdWrite.ExecuteNonQuery() == 0)
                        throw new InvalidOperationException(
                            $"RadioDJ song #{songId} no longer exists - it may have been removed from the library.");
                }
            }
        }

        /// <summary>The stored points as tag text, read from the database, so they show what is actually stored.</summary>
        public string ReadAsTagText(CueTarget target)
        {
            RequireRadioDj(target);
            // Goes through Load, so the text reflects the database rather than whatever the editor
            // holds in memory.
            return RenderTagText(Load(target));
        }

        /// <summary>
        /// Renders the cue points as <c>key=milliseconds</c> lines. Points that are not set
        /// are left out.
        /// </summary>
        public static string RenderTagText(CuePoints cues)
        {
            if (cues == null) throw new ArgumentNullException(nameof(cues));

            var text = new StringBuilder();
            // Fixed key order, so the same points always render to the same text.
            Append(text, "Cue", cues.Cue);
            Append(text, "Intro", cues.Intro);
            Append(text, "HookStart", cues.HookStart);
            // HookDurationMs is rendered here, while ToCuePoints and ApplyTo map the stored hou
            // key to HookLen.
            Append(text, "HookLen", cues.HookDurationMs);
            Append(text, "Outro", cues.Outro);
            Append(text, "Segue", cues.Segue);
            Append(text, "CueOverlap", cues.CueOverlap);
            return text.ToString();
        }

        private static void Append(StringBuilder text, string key, int? milliseconds)
        {
            // Unset points produce no line at all rather than an empty value.
            if (milliseconds == null) return;

            // Invariant culture keeps digits free of locale group separators.
            text.Append(key).Append('=')
                .Append(milliseconds.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
        }

        /// <summary>Returns the number of songs in the library.</summary>
        public int TestConnection()
        {
            using (MySqlConnection con = new MySqlConnection(_settings.BuildConnectionString()))
            {
                con.Open();
                // Runs a real query so a wrong database or missing songs table fails here, not
                // just a bad login.
                using (MySqlCommand cmd = new MySqlCommand("SELECT COUNT(*) FROM songs;", con))
                    return Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        // ---------------------------------------------------------------------

        private string ReadCueTimes(int songId)
        {
            using (MySqlConnection con = new MySqlConnection(_settings.BuildConnectionString()))
            {
                con.Open();
                using (MySqlCommand cmd = new MySqlCommand("SELECT cue_times FROM songs WHERE ID = @id;", con))
                {
                    cmd.Parameters.AddWithValue("@id", songId);

                    object result = cmd.ExecuteScalar();
                    // A missing row and a NULL cue_times both end up here, so neither is treated
                    // as an empty bag.
                    if (result == null || result == DBNull.Value)
                        throw new InvalidOperationException($"RadioDJ song #{songId} was not found.");

                    return (string)result;
                }
            }
        }

        /// <summary>Projects the six VSE-owned keys out of the bag.</summary>
        /// <remarks>
        /// <c>Overlap</c> and <c>CueOverlap</c> have no stored counterpart, so they stay
        /// <c>null</c>.
        /// </remarks>
        public static CuePoints ToCuePoints(RadioDjCueTimes t) => new CuePoints
        {
            Cue = t.GetMilliseconds(RadioDjCueTimes.KeyStart),
            Intro = t.GetMilliseconds(RadioDjCueTimes.KeyIntro),
            HookStart = t.GetMilliseconds(RadioDjCueTimes.KeyHookIn),
            HookLen = t.GetMilliseconds(RadioDjCueTimes.KeyHookOut),
            Outro = t.GetMilliseconds(RadioDjCueTimes.KeyOutro),
            Segue = t.GetMilliseconds(RadioDjCueTimes.KeyStartNext),
            Overlap = null,
            CueOverlap = null,
        };

        /// <summary>
        /// Writes the six VSE-owned values (<c>sta</c>, <c>int</c>, <c>hin</c>, <c>hou</c>,
        /// <c>out</c>, <c>xta</c>) back into the bag, leaving every other key untouched.
        /// Only values that actually changed are written; a removed point removes its key,
        /// which is what <see cref="RadioDjCueTimes.SetMilliseconds"/>'s null removal does.
        /// </summary>
        private static void ApplyTo(CuePoints cues, RadioDjCueTimes t)
        {
            // Cue, Intro, HookStart, HookLen, Outro and Segue map to sta, int, hin, hou, out and
            // xta; every other key is left as read.
            SetIfChanged(t, RadioDjCueTimes.KeyStart, cues.Cue);
            SetIfChanged(t, RadioDjCueTimes.KeyIntro, cues.Intro);
            SetIfChanged(t, RadioDjCueTimes.KeyHookIn, cues.HookStart);
            SetIfChanged(t, RadioDjCueTimes.KeyHookOut, cues.HookLen);
            SetIfChanged(t, RadioDjCueTimes.KeyOutro, cues.Outro);
            SetIfChanged(t, RadioDjCueTimes.KeyStartNext, cues.Segue);
        }

        private static void SetIfChanged(RadioDjCueTimes t, string key, int? newMs)
        {
            // Compares in rounded milliseconds, so a stored 1.2345 s reads as 1235 ms and is not
            // rewritten when 1235 comes back.
            int? existing = t.GetMilliseconds(key);
            if (existing == newMs) return;

            // A null newMs removes the key; a value adds or replaces it.
            t.SetMilliseconds(key, newMs);
        }

        private static void RequireRadioDj(CueTarget target)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));

            // A target without a RadioDJ origin has no songs.ID to read from or write to.
            if (!target.IsFromRadioDj)
                throw new InvalidOperationException(
                    $"'{target.FilePath}' did not come from RadioDJ, so it has no songs.ID to write back to.");
        }
    }
}

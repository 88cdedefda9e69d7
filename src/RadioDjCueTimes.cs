using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// The moving parts of RadioDJ's <c>songs.cue_times</c> - an ampersand-delimited bag
    /// of <c>key=value</c> pairs.
    ///
    /// Parsing preserves insertion order and unknown keys so that a save does not destroy
    /// anything else stored in the same column.
    /// </summary>
    internal sealed class RadioDjCueTimes
    {
        /// <summary>
        /// Stored key spellings; lookups ignore case, but a key read from the column keeps its
        /// original spelling.
        /// </summary>
        public const string KeyStart = "sta";
        public const string KeyIntro = "int";
        public const string KeyHookIn = "hin";
        public const string KeyHookOut = "hou";
        public const string KeyOutro = "out";
        public const string KeyStartNext = "xta";
        public const string KeyEnd = "end";

        private readonly List<string> _order = new List<string>();
        /// <summary>
        /// Case-insensitive, so "STA" and "sta" count as the same key.
        /// </summary>
        private readonly Dictionary<string, string> _raw = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Keys that have been explicitly set or removed in this session.</summary>
        private readonly HashSet<string> _dirty = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private RadioDjCueTimes() { }

        /// <summary>Parses a raw <c>songs.cue_times</c> value. Never throws on malformed input.</summary>
        public static RadioDjCueTimes Parse(string? cueTimes)
        {
            var result = new RadioDjCueTimes();
            // Null, empty or whitespace-only input gives an empty bag, which serialises to "&".
            if (string.IsNullOrWhiteSpace(cueTimes)) return result;

            // Empty pieces from leading, trailing or doubled ampersands are dropped.
            foreach (string pair in cueTimes.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                // A pair with no '=' or with '=' first has no key and is skipped.
                if (equals <= 0) continue;

                string key = pair.Substring(0, equals).Trim();
                string value = pair.Substring(equals + 1).Trim();
                // The first occurrence of a duplicated key wins; later ones are dropped and are
                // not written back on save.
                if (key.Length == 0 || result._raw.ContainsKey(key)) continue;

                result._order.Add(key);
                result._raw[key] = value;
            }

            return result;
        }

        public bool Has(string key) => _raw.ContainsKey(key);

        /// <summary>
        /// The raw seconds value, or <c>null</c> when absent or not parseable.
        /// Values are stored in fractional seconds.
        /// </summary>
        public double? GetSeconds(string key)
        {
            if (!_raw.TryGetValue(key, out string? raw)) return null;

            // Float style allows a sign, a decimal point and an exponent, so "1.5e2" reads as 150
            // seconds.
            return double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds)
                ? seconds
                : (double?)null;
        }

        public int? GetMilliseconds(string key)
        {
            double? seconds = GetSeconds(key);
            // Rounds to the nearest millisecond: 12.3456 s gives 12346 ms.
            return seconds == null ? (int?)null : (int)Math.Round(seconds.Value * 1000.0);
        }

        /// <summary>
        /// Sets a value, converting from milliseconds. Passing <c>null</c> removes the key.
        /// </summary>
        public void SetMilliseconds(string key, int? milliseconds)
        {
            if (milliseconds == null)
            {
                // Removing a key that is absent does not mark the bag dirty.
                if (_raw.Remove(key))
                {
                    _order.RemoveAll(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase));
                    _dirty.Add(key);
                }

                return;
            }

            double seconds = milliseconds.Value / 1000.0;

            // A new key goes to the end; an existing key keeps its place.
            if (!_raw.ContainsKey(key)) _order.Add(key);
            // Up to 15 decimals and no trailing zeros: 12346 ms is written as "12.346".
            _raw[key] = seconds.ToString("0.###############", CultureInfo.InvariantCulture);
            _dirty.Add(key);
        }

        /// <summary>True if any value has been added, changed or removed in this session.</summary>
        public bool IsDirty => _dirty.Count > 0;

        /// <summary>
        /// Re-serialises the bag, preserving the original key order, the original key
        /// spelling and any unknown keys. Every pair is preceded by an ampersand, and an
        /// empty bag serialises to a lone ampersand.
        /// </summary>
        public string Serialise()
        {
            // An empty bag is written as "&", the same text the library reads for a NULL column.
            if (_order.Count == 0) return "&";

            // Every pair gets a leading '&': {sta=1, out=200} becomes "&sta=1&out=200".
            return "&" + string.Join("&", _order.Select(k => k + "=" + _raw[k]));
        }

        public override string ToString() => Serialise();
    }
}

using System;
using System.Globalization;
using System.IO;

namespace VisualSegueEditorv2
{
    // One row of RadioDJ's songs table reduced to what the search dialog needs.
    // Cue times are parsed on demand, only for the rows actually inspected.
    internal sealed class RadioDjSong
    {
        // The cue markers this app edits, by their RadioDJ names.
        private static readonly string[] EditableMarkerKeys = { RadioDjCueTimes.KeyStart, RadioDjCueTimes.KeyIntro, RadioDjCueTimes.KeyHookIn, RadioDjCueTimes.KeyHookOut, RadioDjCueTimes.KeyOutro, RadioDjCueTimes.KeyStartNext };

        private RadioDjCueTimes? _parsedCues;
        private bool? _hasDetailedCues;
        private bool? _fileExists;

        public int Id { get; set; }
        public string Path { get; set; } = "";
        public string Artist { get; set; } = "";
        public string Title { get; set; } = "";
        public string Album { get; set; } = "";
        public decimal Duration { get; set; }
        public DateTime? DateAdded { get; set; }
        public string CueTimes { get; set; } = "&";

        /// <summary>
        /// Only int, hin or out make a song detailed; sta, hou or xta alone do not. The result is
        /// computed once per instance.
        /// </summary>
        public bool HasDetailedCues
        {
            get
            {
                if (!_hasDetailedCues.HasValue)
                {
                    RadioDjCueTimes cues = ParsedCues;
                    _hasDetailedCues = cues.Has(RadioDjCueTimes.KeyIntro) || cues.Has(RadioDjCueTimes.KeyHookIn) || cues.Has(RadioDjCueTimes.KeyOutro);
                }
                return _hasDetailedCues.Value;
            }
        }

        // How many of this app's supported cue markers a song has.
        public int CueCount
        {
            // Counted fresh on each read, over the cached parse.
            get
            {
                int count = 0;
                foreach (string key in EditableMarkerKeys)
                {
                    if (ParsedCues.Has(key)) count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Parsed once on first use, so setting CueTimes later refreshes neither this nor
        /// HasDetailedCues.
        /// </summary>
        private RadioDjCueTimes ParsedCues => _parsedCues ??= RadioDjCueTimes.Parse(CueTimes);

        private string MarkerTime(string radioDjKey)
        {
            int? ms = ParsedCues.GetMilliseconds(radioDjKey);
            // A marker the song lacks shows as blank.
            if (ms is null) return "";
            TimeSpan t = TimeSpan.FromMilliseconds(ms.Value);
            // Minutes come from TotalMinutes, so they keep counting past an hour: 3725123 ms gives
            // "62:05.123".
            return $"{(int)t.TotalMinutes}:{t.Seconds:D2}.{t.Milliseconds:D3}";
        }

        public string CueDisplay => MarkerTime(RadioDjCueTimes.KeyStart);
        public string IntroDisplay => MarkerTime(RadioDjCueTimes.KeyIntro);
        public string HookStartDisplay => MarkerTime(RadioDjCueTimes.KeyHookIn);
        public string HookEndDisplay => MarkerTime(RadioDjCueTimes.KeyHookOut);
        public string OutroDisplay => MarkerTime(RadioDjCueTimes.KeyOutro);
        public string SegueDisplay => MarkerTime(RadioDjCueTimes.KeyStartNext);

        // Probed from the filesystem at most once per RadioDjSong instance.
        public bool FileExists
        {
            get
            {
                if (!_fileExists.HasValue)
                {
                    // Any exception from the probe is treated as a missing file.
                    try { _fileExists = File.Exists(Path); }
                    catch { _fileExists = false; }
                }
                return _fileExists.Value;
            }
        }

        // Forget the cached value so the next FileExists read re-probes.
        public void InvalidateFileExists() => _fileExists = null;

        /// <summary>
        /// Fractions of a second are dropped, so 214.6 s shows as "3:34". Minutes keep counting
        /// past an hour, as in the marker times: 3900 s shows as "65:00".
        /// </summary>
        public string DurationDisplay => $"{(int)(Duration / 60)}:{(int)(Duration % 60):D2}";
        /// <summary>
        /// Uses an invariant date format; a missing date shows as blank.
        /// </summary>
        public string DateAddedDisplay => DateAdded?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "";
    }
}

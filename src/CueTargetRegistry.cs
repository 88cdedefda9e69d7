using System;
using System.Collections.Generic;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// The one place the editor turns a file path the user actually loaded into a <see cref="CueTarget"/>.
    /// </summary>
    internal sealed class CueTargetRegistry
    {
        /// <summary>
        /// Case-insensitive keys so the same file loaded with different path casing maps to one
        /// target.
        /// </summary>
        private readonly Dictionary<string, CueTarget> _byPath =
            new(StringComparer.OrdinalIgnoreCase);

        public void Register(CueTarget target)
        {
            if (target is null) throw new ArgumentNullException(nameof(target));
            // Re-registering a path replaces the previous target rather than throwing.
            _byPath[target.FilePath] = target;
        }

        public void RegisterRange(IEnumerable<CueTarget> targets)
        {
            if (targets is null) return;
            foreach (CueTarget target in targets) Register(target);
        }

        public void Forget(string? filePath)
        {
            // Leaves any prefetched cue text for this path in place until InvalidateCueTimes.
            if (!string.IsNullOrEmpty(filePath)) _byPath.Remove(filePath);
        }

        public void Clear() => _byPath.Clear();

        /// <summary>
        /// The target for <paramref name="filePath"/> — either whatever was registered for it,
        /// or a target built on the spot via <see cref="CueTarget.ForFile"/>.
        /// </summary>
        public CueTarget Resolve(string filePath)
        {
            // Unregistered paths get a fresh target each call, which is not stored.
            return _byPath.TryGetValue(filePath, out CueTarget? target)
                ? target
                : CueTarget.ForFile(filePath);
        }

        /// <summary>Whether this file was loaded out of a RadioDJ playlist, as opposed to opened directly.</summary>
        public bool IsFromRadioDj(string filePath)
            => _byPath.TryGetValue(filePath, out CueTarget? target) && target.IsFromRadioDj;

        public int Count => _byPath.Count;

        /// <summary>
        /// Every RadioDJ <see cref="CueTarget.RadioDjSongId"/> currently registered — used by
        /// <see cref="PrefetchCueTimes"/> for one batch read instead of one SELECT per track.
        /// </summary>
        public IReadOnlyCollection<int> RadioDjSongIds
        {
            // Builds a new list each call; two paths sharing one song id contribute that id twice.
            get
            {
                var ids = new List<int>();
                foreach (CueTarget target in _byPath.Values)
                    if (target.RadioDjSongId.HasValue) ids.Add(target.RadioDjSongId.Value);
                return ids;
            }
        }

        /// <summary>
        /// RadioDJ's original <c>cue_time</c> text, per file. Read once per save via
        /// <see cref="PrefetchCueTimes"/>.
        /// </summary>
        private readonly Dictionary<string, string?> _cueTimesByPath =
            new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// One batch read across every registered RadioDJ song, storing the result for
        /// each registered file that shares a song id.
        /// </summary>
        public void PrefetchCueTimes(RadioDjSettings settings)
        {
            IReadOnlyCollection<int> ids = RadioDjSongIds;
            // With no RadioDJ tracks registered the library is never opened.
            if (ids.Count == 0) return;

            // Earlier prefetched entries are not cleared here, so ids missing from this result
            // keep their previous text.
            Dictionary<int, string?> byId = new RadioDjLibrary(settings).GetCueTimes(ids);
            foreach (CueTarget target in _byPath.Values)
            {
                if (target.RadioDjSongId is not int songId) continue;
                // Songs without a row get no entry, which TryGetCueTimes reports as false; a row
                // with null text still yields true with null.
                if (byId.TryGetValue(songId, out string? cueTimes))
                    _cueTimesByPath[target.FilePath] = cueTimes;
            }
        }

        /// <summary>Returns false if the prefetch found no row for this file's song_id at all.</summary>
        public bool TryGetCueTimes(string filePath, out string? cueTimes)
            => _cueTimesByPath.TryGetValue(filePath, out cueTimes);

        /// <summary>Discards the prefetched text, which is stale once cues have been written.</summary>
        public void InvalidateCueTimes() => _cueTimesByPath.Clear();
    }
}

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Cue points in milliseconds from the start of a track. Every field is nullable:
    /// a track may legitimately lack any given cue, and a missing cue is left unset
    /// rather than forced to a machine-placed position.
    /// </summary>
    internal sealed class CuePoints
    {
        /// <summary>Legacy single cue point → DI <c>startTime</c>.</summary>
        public int? Cue { get; set; }

        /// <summary>Intro start → DI <c>introIn</c>.</summary>
        public int? Intro { get; set; }

        /// <summary>
        /// Hook start offset from the track start, paired with HookLen as the hook end.
        /// </summary>
        public int? HookStart { get; set; }

        /// <summary>Hook end as RadioDJ stores it: an absolute offset, not a length.</summary>
        public int? HookLen { get; set; }

        /// <summary>Outro out → DI <c>outroOut</c>.</summary>
        public int? Outro { get; set; }

        /// <summary>Segue point → DI <c>secondaryCue</c>.</summary>
        public int? Segue { get; set; }

        /// <summary>
        /// Overlap in milliseconds, separate from the per-track CueOverlap override.
        /// </summary>
        public int? Overlap { get; set; }

        /// <summary>
        /// Per-track override of the Library Settings fade-out overlap — RadioDJ's
        /// <c>saCueOverlap</c>. Nullable because only some songs set one.
        /// </summary>
        public int? CueOverlap { get; set; }

        /// <summary>
        /// RadioDJ stores the hook as a start plus an end offset; this names the end
        /// <c>HookEnd</c>.
        /// </summary>
        public int? HookEnd => HookLen;

        /// <summary>
        /// Hook length. Null unless both hook bounds exist and the end actually sits after
        /// the start — <c>hookLen</c> is nullable and can be zero/backwards on a row nobody
        /// set a hook on, which would otherwise read as a real, zero-or-negative-length hook.
        /// </summary>
        public int? HookDurationMs =>
            (HookStart is int start) && HookLen is int end && end > start ? end - start : (int?)null;
    }
}

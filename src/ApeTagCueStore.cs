using System;
using System.Globalization;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Reads and writes cue / intro / segue marks as APE tags. This store is the shell around the
    /// Form1 APE plumbing - it does not interpret the tags itself, it asks Form1 to write them.
    /// </summary>
    internal sealed class ApeTagCueStore : ICueStore
    {
        private readonly Form1 _form;

        public ApeTagCueStore(Form1 form)
        {
            // A null form fails at construction instead of at the first save.
            _form = form ?? throw new ArgumentNullException(nameof(form));
        }

        public string DisplayName => "APE tag";

        /// <summary>
        /// This store has no read of its own - APE cue loading goes through Form1.ReadCuePointsOnly.
        /// </summary>
        public CuePoints Load(CueTarget target)
        {
            // Calling Load always throws; callers must not treat this store as a general read
            // source.
            throw new NotSupportedException("APE cue loading still goes through Form1.ReadCuePointsOnly.");
        }

        public void Save(CueTarget target, CuePoints cues)
        {
            if (cues == null)
            {
                throw new ArgumentNullException(nameof(cues));
            }

            // All eight fields are written on every save, so a mark cleared in the editor is
            // removed from the file rather than left at its old value.
            Write("Cue", cues.Cue, target.FilePath);
            Write("Intro", cues.Intro, target.FilePath);
            Write("HookStart", cues.HookStart, target.FilePath);
            Write("HookLen", cues.HookLen, target.FilePath);
            Write("Outro", cues.Outro, target.FilePath);
            Write("Segue", cues.Segue, target.FilePath);
            Write("Overlap", cues.Overlap, target.FilePath);
            Write("CueOverlap", cues.CueOverlap, target.FilePath);
        }

        /// <summary>
        /// Values are whole milliseconds; invariant culture keeps 1500 as "1500" with no group
        /// separator on any locale, so the file reads the same on every machine.
        /// </summary>
        private void Write(string field, int? milliseconds, string filePath)
        {
            // Null means the mark is unset; it becomes a "remove" request, so no field is left
            // holding an empty value.
            if (milliseconds == null)
            {
                // No value: drop the field from the file.
                _form.Write_TAG_metadata_to_file(field, "", filePath, "remove");
                return;
            }

            _form.Write_TAG_metadata_to_file(
                field,
                milliseconds.Value.ToString(CultureInfo.InvariantCulture),
                filePath,
                "update");
        }
    }
}

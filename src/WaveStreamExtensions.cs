using NAudio.Wave;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Which end of a track GetSilenceDuration measures.
    /// </summary>
    public enum SilenceLocation
    {
        Start,
        End
    }

    /// <summary>
    /// Seeking helpers for NAudio streams.
    /// </summary>
    public static class WaveStreamExtensions
    {
        /// <summary>
        /// Moves to a byte position, rounded down to a whole block and kept within the stream.
        /// </summary>
        public static void SetPosition(this WaveStream stream, long position)
        {
            int blockAlign = stream.WaveFormat.BlockAlign;
            position -= position % blockAlign;
            stream.Position = Math.Max(0, Math.Min(position, stream.Length - stream.Length % blockAlign));
        }

        /// <summary>
        /// Moves to a time in seconds.
        /// </summary>
        public static void SetPosition(this WaveStream stream, double seconds)
        {
            stream.SetPosition((long)(seconds * stream.WaveFormat.AverageBytesPerSecond));
        }
    }
}

/*
 * Adapts a CSCore FLAC decoder to NAudio's WaveStream, so NAudio code can read a FLAC file as raw
 * sample bytes in a matching wave format. Reads, position reads and seeks all go through one lock,
 * so a seek from one thread cannot interleave with a read on another.
 */
using NAudio.Wave;
using CSCore.Codecs.FLAC;

namespace VisualSegueEditorv2
{
    public class FlacWaveStream : WaveStream
    {
        private readonly FlacFile _flac;
        private readonly WaveFormat _waveFormat;
        private readonly object _lock = new object();

        public FlacWaveStream(string filename)
        {
            _flac = new FlacFile(filename);
            var csFormat = _flac.WaveFormat;

            // Map CSCore format to NAudio, simple mapping:
            if (csFormat.BitsPerSample == 32)
            {
                // 32-bit samples are described to NAudio as IEEE float; any other depth keeps its
                // rate, bit depth and channel count as integer PCM.
                _waveFormat = WaveFormat.CreateIeeeFloatWaveFormat(csFormat.SampleRate, csFormat.Channels);
            }
            else
            {
                _waveFormat = new WaveFormat(csFormat.SampleRate, csFormat.BitsPerSample, csFormat.Channels);
            }
        }

        public override WaveFormat WaveFormat => _waveFormat;

        public override long Length => _flac.Length;

        public override long Position
        {
            get
            {
                lock (_lock) return _flac.Position;
            }
            set
            {
                lock (_lock)
                {
                    long pos = value;
                    // Align to block align and clamp to bounds
                    pos = pos - (pos % _waveFormat.BlockAlign);
                    if (pos < 0) pos = 0;
                    if (pos > _flac.Length) pos = _flac.Length;
                    _flac.Position = pos;
                }
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (_lock)
            {
                return _flac.Read(buffer, offset, count);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    _flac?.Dispose();
                }
                catch { }
            }
            base.Dispose(disposing);
        }
    }
}

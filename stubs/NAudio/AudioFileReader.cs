// Stand-in for NAudio 2.2.1's AudioFileReader (the NAudio meta package / NAudio.dll cannot be
// restored here). Opens a file by name and delivers 32-bit IEEE float samples at the source's
// sample rate and channel count: WAV through NAudio.Core's WaveFileReader, MP3 through the
// Mp3FileReader stand-in, anything else through NAudio.Wasapi's MediaFoundationReader (Windows
// only; it throws elsewhere, and the callers fall back). Length and Position count float bytes.
using System;

namespace NAudio.Wave
{
    public class AudioFileReader : WaveStream, ISampleProvider
    {
        private readonly WaveStream readerStream;
        private readonly ISampleProvider sampleSource;
        private readonly WaveFormat waveFormat;
        private readonly object lockObject = new object();
        private float[] scratch = new float[0];

        public AudioFileReader(string fileName)
        {
            string ext = System.IO.Path.GetExtension(fileName ?? "").ToLowerInvariant();
            if (ext == ".wav")
                readerStream = new WaveFileReader(fileName);
            else if (ext == ".mp3")
                readerStream = new Mp3FileReader(fileName);
            else
                readerStream = new MediaFoundationReader(fileName);

            try
            {
                sampleSource = SampleConversion.ToSamples(readerStream);
            }
            catch
            {
                readerStream.Dispose();
                throw;
            }
            waveFormat = WaveFormat.CreateIeeeFloatWaveFormat(sampleSource.WaveFormat.SampleRate, sampleSource.WaveFormat.Channels);
        }

        public override WaveFormat WaveFormat => waveFormat;

        /// <summary>Gain applied to every sample (1.0 = unchanged).</summary>
        public float Volume { get; set; } = 1.0f;

        public override long Length => readerStream.Length / readerStream.BlockAlign * waveFormat.BlockAlign;

        public override long Position
        {
            get { lock (lockObject) return readerStream.Position / readerStream.BlockAlign * waveFormat.BlockAlign; }
            set { lock (lockObject) readerStream.Position = value / waveFormat.BlockAlign * readerStream.BlockAlign; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int floats = count / 4;
            if (scratch.Length < floats) scratch = new float[floats];
            int read = Read(scratch, 0, floats);
            Buffer.BlockCopy(scratch, 0, buffer, offset, read * 4);
            return read * 4;
        }

        /// <summary>Reads interleaved float samples; returns the number of floats read.</summary>
        public int Read(float[] buffer, int offset, int count)
        {
            lock (lockObject)
            {
                int read = sampleSource.Read(buffer, offset, count);
                float volume = Volume;
                if (volume != 1.0f)
                    for (int i = offset; i < offset + read; i++) buffer[i] *= volume;
                return read;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) readerStream.Dispose();
            base.Dispose(disposing);
        }
    }
}

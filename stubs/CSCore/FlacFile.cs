// Stand-in for CSCore 1.2.1's FlacFile, WaveFormat and IWaveSource (CSCore is not served by the
// registry here, and no FLAC decoder is). FlacFile cannot decode: its constructor throws
// NotSupportedException, which the program catches before falling back to other readers.
using System;

namespace CSCore
{
    public class WaveFormat
    {
        public WaveFormat(int sampleRate, int bits, int channels)
        {
            SampleRate = sampleRate;
            BitsPerSample = bits;
            Channels = channels;
        }

        public int SampleRate { get; }
        public int BitsPerSample { get; }
        public int Channels { get; }
    }

    public interface IWaveSource
    {
        int Read(byte[] buffer, int offset, int count);
    }
}

namespace CSCore.Codecs.FLAC
{
    public class FlacFile : IWaveSource, IDisposable
    {
        public FlacFile(string fileName)
        {
            throw new NotSupportedException("FLAC decoding is not available in this build");
        }

        // Unreachable: no instance can be built.
        public WaveFormat WaveFormat => throw new NotSupportedException();
        public long Length => throw new NotSupportedException();
        public long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        public void Dispose() { }
    }
}

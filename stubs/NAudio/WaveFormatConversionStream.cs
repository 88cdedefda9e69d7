// Stand-in for NAudio 2.2.1's WaveFormatConversionStream (NAudio.dll / NAudio.WinMM cannot be
// restored here; the original converts through the Windows ACM). Only CreatePcmStream is offered:
// a PCM source is returned as is, anything NAudio.Core can read as samples (float, 24/32-bit,
// extensible) is converted to 16-bit PCM at the same sample rate and channel count. Also holds
// SampleConversion, shared with the AudioFileReader stand-in.
using System;

namespace NAudio.Wave
{
    public class WaveFormatConversionStream : WaveStream
    {
        private readonly WaveStream source;
        private readonly ISampleProvider samples;
        private readonly WaveFormat waveFormat;
        private float[] scratch = new float[0];

        private WaveFormatConversionStream(WaveStream source)
        {
            this.source = source;
            samples = SampleConversion.ToSamples(source);
            waveFormat = new WaveFormat(source.WaveFormat.SampleRate, 16, source.WaveFormat.Channels);
        }

        /// <summary>Returns a 16-bit PCM stream of the source (the source itself if already PCM).</summary>
        public static WaveStream CreatePcmStream(WaveStream sourceStream)
        {
            if (sourceStream.WaveFormat.Encoding == WaveFormatEncoding.Pcm)
                return sourceStream;
            return new WaveFormatConversionStream(sourceStream);
        }

        public override WaveFormat WaveFormat => waveFormat;

        public override long Length => source.Length / source.BlockAlign * waveFormat.BlockAlign;

        public override long Position
        {
            get => source.Position / source.BlockAlign * waveFormat.BlockAlign;
            set => source.Position = value / waveFormat.BlockAlign * source.BlockAlign;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int wanted = count / 2;
            if (scratch.Length < wanted) scratch = new float[wanted];
            int read = samples.Read(scratch, 0, wanted);
            return SampleConversion.To16Bit(scratch, read, buffer, offset);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) source.Dispose();
            base.Dispose(disposing);
        }
    }

    internal static class SampleConversion
    {
        /// <summary>
        /// Writes count float samples as clipped little-endian 16-bit PCM at offset; returns the
        /// bytes written.
        /// </summary>
        internal static int To16Bit(float[] samples, int count, byte[] dest, int offset)
        {
            for (int i = 0; i < count; i++)
            {
                float f = samples[i] * 32767f;
                short s = f >= 32767f ? short.MaxValue : f <= -32768f ? short.MinValue : (short)f;
                dest[offset++] = (byte)s;
                dest[offset++] = (byte)(s >> 8);
            }
            return count * 2;
        }

        // NAudio.Core's ToSampleProvider rejects WAVE_FORMAT_EXTENSIBLE (e.g. 24-bit WAVs), so such
        // a source is first presented with its plain PCM / IEEE float equivalent.
        internal static ISampleProvider ToSamples(IWaveProvider source) =>
            (source.WaveFormat.Encoding == WaveFormatEncoding.Extensible ? new StandardFormatView(source) : source).ToSampleProvider();

        private sealed class StandardFormatView : IWaveProvider
        {
            private readonly IWaveProvider source;

            public StandardFormatView(IWaveProvider source)
            {
                this.source = source;
                WaveFormat format = source.WaveFormat;
                // WaveFileReader gives WaveFormatExtraData; the sub-format GUID starts at byte 6
                // of the extra bytes, and its first two bytes are the plain format tag.
                byte[] extra = (format as WaveFormatExtraData)?.ExtraData;
                int tag = extra != null && extra.Length >= 22 ? BitConverter.ToUInt16(extra, 6) : 0;
                if (tag == (int)WaveFormatEncoding.Pcm)
                    format = new WaveFormat(format.SampleRate, format.BitsPerSample, format.Channels);
                else if (tag == (int)WaveFormatEncoding.IeeeFloat)
                    format = WaveFormat.CreateIeeeFloatWaveFormat(format.SampleRate, format.Channels);
                else
                    format = format.AsStandardWaveFormat();
                WaveFormat = format;
            }

            public WaveFormat WaveFormat { get; }

            public int Read(byte[] buffer, int offset, int count) => source.Read(buffer, offset, count);
        }
    }
}

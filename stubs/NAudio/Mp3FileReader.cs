// Stand-in for NAudio 2.2.1's Mp3FileReader (NAudio.dll / NAudio.WinMM cannot be restored here;
// the original decodes through the Windows ACM codec). This one builds on NAudio.Core's
// Mp3FileReaderBase and decodes each frame with NLayer's MpegFrameDecoder into 16-bit PCM.
using System;
using NLayer;

namespace NAudio.Wave
{
    public class Mp3FileReader : Mp3FileReaderBase
    {
        public Mp3FileReader(string mp3FileName)
            : base(mp3FileName, mp3Format => new NLayerFrameDecompressor(mp3Format))
        {
        }
    }

    /// <summary>
    /// Decodes NAudio Mp3Frames to 16-bit PCM with NLayer.
    /// Layer III frames may start their audio data in earlier frames (the "bit reservoir").
    /// NLayer's own reservoir cannot start in the middle of a file: after a seek it returns no
    /// samples, often for the rest of the file. So each Layer III frame is handed to NLayer
    /// self-contained: main_data_begin set to 0 and the bytes it pointed back to (kept here from
    /// the frames read before) put in front of the frame's own data. Right after a seek those
    /// bytes are not known yet; such a frame gives silence of its length, and the next one fades
    /// in (Mp3FileReaderBase decodes three frames before the seek target and throws them away, so
    /// at 128 kbps and above the audio at the target is exact).
    /// </summary>
    internal sealed class NLayerFrameDecompressor : IMp3FrameDecompressor
    {
        private const int NLayerReservoirSize = 8192;
        private MpegFrameDecoder decoder = new MpegFrameDecoder();
        private readonly byte[] history = new byte[2048]; // main data of the preceding frames
        private int historyLength;
        private long bytesGiven; // bytes NLayer has put into its reservoir
        private float[] samples = new float[1152 * 2];
        private bool fadeInNext;

        public NLayerFrameDecompressor(WaveFormat mp3Format)
        {
            OutputFormat = new WaveFormat(mp3Format.SampleRate, 16, mp3Format.Channels);
        }

        public WaveFormat OutputFormat { get; }

        public int DecompressFrame(Mp3Frame frame, byte[] dest, int destOffset)
        {
            var adapter = new FrameAdapter(frame);
            int count = 0;
            bool decodable = adapter.Layer != NLayer.MpegLayer.LayerIII || MakeSelfContained(adapter);
            if (decodable)
            {
                int needed = frame.SampleCount * 2;
                if (samples.Length < needed) samples = new float[needed];
                try
                {
                    count = decoder.DecodeFrame(adapter, samples, 0);
                }
                catch (Exception)
                {
                    count = 0; // a damaged frame becomes silence, as with any decoder
                }
            }
            if (count == 0)
            {
                count = frame.SampleCount * OutputFormat.Channels;
                if (samples.Length < count) samples = new float[count];
                else Array.Clear(samples, 0, count);
                fadeInNext = true;
            }
            else if (fadeInNext)
            {
                // The first frame decoded after silence lacks its overlap with the frame before
                // and could click: fade it in.
                for (int i = 0; i < count; i++) samples[i] *= (float)i / count;
                fadeInNext = false;
            }
            return SampleConversion.To16Bit(samples, count, dest, destOffset);
        }

        /// <summary>Called by Mp3FileReaderBase after a seek: start afresh.</summary>
        public void Reset()
        {
            decoder = new MpegFrameDecoder();
            historyLength = 0;
            bytesGiven = 0;
            fadeInNext = false;
        }

        public void Dispose() { }

        // Rewrites a Layer III frame as described on the class. Returns false when the bytes
        // its audio data starts in are not known (just after a seek).
        private bool MakeSelfContained(FrameAdapter frame)
        {
            byte[] raw = frame.Data;
            bool v1 = frame.Version == NLayer.MpegVersion.Version1;
            bool mono = frame.ChannelMode == MpegChannelMode.Mono;
            int sideStart = frame.HasCrc ? 6 : 4;
            int mainStart = sideStart + (v1 ? (mono ? 17 : 32) : (mono ? 9 : 17));
            int slots = raw.Length - mainStart;
            if (slots < 0) return false;
            int begin = v1 ? (raw[sideStart] << 1) | (raw[sideStart + 1] >> 7) : raw[sideStart];
            bool known = begin <= historyLength;

            if (known)
            {
                // NLayer loses its place when a frame's bytes end exactly at the end of its
                // reservoir's ring buffer; one spare byte at the end avoids that.
                int pad = (bytesGiven + begin + slots) % NLayerReservoirSize == 0 ? 1 : 0;
                var data = new byte[mainStart + begin + slots + pad];
                Buffer.BlockCopy(raw, 0, data, 0, mainStart);
                data[sideStart] = 0;
                if (v1) data[sideStart + 1] &= 0x7F;
                Buffer.BlockCopy(history, historyLength - begin, data, mainStart, begin);
                Buffer.BlockCopy(raw, mainStart, data, mainStart + begin, slots);
                frame.Data = data;
                bytesGiven += begin + slots + pad;
            }
            Remember(raw, mainStart, slots);
            return known;
        }

        private void Remember(byte[] source, int offset, int count)
        {
            if (count >= history.Length)
            {
                Buffer.BlockCopy(source, offset + count - history.Length, history, 0, history.Length);
                historyLength = history.Length;
                return;
            }
            int keep = Math.Min(historyLength, history.Length - count);
            Buffer.BlockCopy(history, historyLength - keep, history, 0, keep);
            Buffer.BlockCopy(source, offset, history, keep, count);
            historyLength = keep + count;
        }

        /// <summary>
        /// Presents an NAudio Mp3Frame as NLayer's IMpegFrame: header fields come from the frame
        /// and its four header bytes; ReadBits reads what follows the header (and CRC), MSB first.
        /// </summary>
        private sealed class FrameAdapter : IMpegFrame
        {
            private readonly Mp3Frame frame;
            private long bitPos;

            public FrameAdapter(Mp3Frame frame)
            {
                this.frame = frame;
                Data = frame.RawData;
                Reset();
            }

            /// <summary>The frame's bytes, header included (replaced by a self-contained copy).</summary>
            public byte[] Data { get; set; }

            private int H(int index) => Data[index];

            public NLayer.MpegVersion Version
            {
                get
                {
                    switch ((H(1) >> 3) & 3)
                    {
                        case 3: return NLayer.MpegVersion.Version1;
                        case 2: return NLayer.MpegVersion.Version2;
                        case 0: return NLayer.MpegVersion.Version25;
                        default: return NLayer.MpegVersion.Unknown;
                    }
                }
            }

            public NLayer.MpegLayer Layer
            {
                get
                {
                    switch ((H(1) >> 1) & 3)
                    {
                        case 3: return NLayer.MpegLayer.LayerI;
                        case 2: return NLayer.MpegLayer.LayerII;
                        case 1: return NLayer.MpegLayer.LayerIII;
                        default: return NLayer.MpegLayer.Unknown;
                    }
                }
            }

            public int SampleRateIndex => (H(2) >> 2) & 3;
            public int SampleRate => frame.SampleRate;
            public int BitRateIndex => H(2) >> 4;
            public int BitRate => frame.BitRate;
            public int FrameLength => Data.Length;
            public int SampleCount => frame.SampleCount;
            public MpegChannelMode ChannelMode => (MpegChannelMode)(H(3) >> 6);
            public int ChannelModeExtension => (H(3) >> 4) & 3;
            public bool HasCrc => (H(1) & 1) == 0;
            public bool IsCopyrighted => (H(3) & 8) != 0;
            public bool IsCorrupted => false;

            public void Reset() => bitPos = (HasCrc ? 6 : 4) * 8L;

            public int ReadBits(int bitCount)
            {
                int value = 0;
                for (int i = 0; i < bitCount; i++)
                {
                    long byteIndex = bitPos >> 3;
                    int bit = byteIndex < Data.Length ? (Data[byteIndex] >> (7 - (int)(bitPos & 7))) & 1 : 0;
                    value = (value << 1) | bit;
                    bitPos++;
                }
                return value;
            }
        }
    }
}

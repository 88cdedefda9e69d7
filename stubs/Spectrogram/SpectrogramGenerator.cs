// Stand-in for SpectrogramGenerator of the Spectrogram library, which is not served by the NuGet
// registry here. It keeps only what src/ calls: the constructor (sampleRate, fftSize, stepSize,
// minFreq, maxFreq, fixedWidth, offsetHz, initialAudioList), Add, SetColormap and GetBitmap.
// Columns are computed with FftSharp (served here): a Hanning-windowed FFT of fftSize samples every
// stepSize samples, keeping the magnitude of the bins between minFreq and maxFreq.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Spectrogram
{
    public class SpectrogramGenerator
    {
        public int SampleRate { get; }
        public int FftSize { get; }
        public int StepSize { get; }
        /// <summary>Frequency added to axis labels only; it does not change the image.</summary>
        public int OffsetHz { get; }
        /// <summary>Number of FFT columns (the bitmap width).</summary>
        public int Width => Math.Max(1, columns.Count);
        /// <summary>Number of frequency bins between minFreq and maxFreq (the bitmap height).</summary>
        public int Height => binMax - binMin;
        public Colormap Colormap { get; private set; } = Colormap.Viridis;

        private readonly int binMin, binMax;     // FFT bin range kept: [binMin, binMax)
        private readonly int? fixedWidth;        // if set, only the newest columns are kept
        private readonly double[] window;
        private readonly List<double> buffer = new List<double>();
        private readonly List<double[]> columns = new List<double[]>();
        private int nextColumnIndex;             // columns ever made; used by roll
        private int pendingSkip;                 // samples still to drop when a step passed the end

        public SpectrogramGenerator(int sampleRate, int fftSize, int stepSize,
            double minFreq = 0, double maxFreq = double.PositiveInfinity,
            int? fixedWidth = null, int offsetHz = 0, List<double> initialAudioList = null)
        {
            if (sampleRate <= 0) throw new ArgumentOutOfRangeException(nameof(sampleRate));
            if (fftSize < 2 || (fftSize & (fftSize - 1)) != 0)
                throw new ArgumentException("fftSize must be a power of 2", nameof(fftSize));

            SampleRate = sampleRate;
            FftSize = fftSize;
            // A step of 0 (very short audio in the callers) would never advance: use 1.
            StepSize = Math.Max(1, stepSize);
            OffsetHz = offsetHz;
            this.fixedWidth = fixedWidth;

            double hzPerBin = (double)sampleRate / fftSize;
            int nyquistBins = fftSize / 2;
            binMin = (int)Math.Max(0, Math.Min(nyquistBins - 1, Math.Floor(minFreq / hzPerBin)));
            binMax = double.IsInfinity(maxFreq) ? nyquistBins
                : (int)Math.Min(nyquistBins, Math.Ceiling(maxFreq / hzPerBin));
            if (binMax <= binMin) binMax = binMin + 1;

            window = new FftSharp.Windows.Hanning().Create(fftSize);
            if (initialAudioList != null)
                buffer.AddRange(initialAudioList);
        }

        public override string ToString() =>
            $"Spectrogram ({Width}, {Height}), {SampleRate} Hz, FFT {FftSize}, step {StepSize}";

        public void SetColormap(Colormap cmap) => Colormap = cmap ?? Colormap.Viridis;

        /// <summary>Appends audio; with process, FFT columns are made for every full window.</summary>
        public void Add(double[] audio, bool process = true)
        {
            if (audio != null)
                buffer.AddRange(audio);
            int skip = Math.Min(pendingSkip, buffer.Count);
            buffer.RemoveRange(0, skip);
            pendingSkip -= skip;
            if (process)
                Process();
        }

        private void Process()
        {
            int start = 0;
            var segment = new double[FftSize];
            while (start + FftSize <= buffer.Count)
            {
                buffer.CopyTo(start, segment, 0, FftSize);
                for (int i = 0; i < FftSize; i++)
                    segment[i] *= window[i];
                var spectrum = FftSharp.FFT.Forward(segment);
                double[] mag = FftSharp.FFT.Magnitude(spectrum);
                var col = new double[binMax - binMin];
                Array.Copy(mag, binMin, col, 0, col.Length);
                columns.Add(col);
                nextColumnIndex++;
                start += StepSize;
            }
            // Drop the consumed samples, keep the rest for the next Add.
            int consumed = Math.Min(start, buffer.Count);
            buffer.RemoveRange(0, consumed);
            pendingSkip = start - consumed;

            if (fixedWidth is int fw && fw > 0 && columns.Count > fw)
                columns.RemoveRange(0, columns.Count - fw);
        }

        /// <summary>
        /// Image of the spectrogram: one column per FFT, low frequencies at the bottom.
        /// Each level is magnitude × intensity; with dB it is 20·log10(magnitude) × dBScale ×
        /// intensity instead. Levels are clipped to 0..255 and coloured by the colormap.
        /// roll: with a fixed width, columns are placed in a ring (newest one overwrites the oldest
        /// place) instead of scrolling. rotate: time runs down and frequency across instead.
        /// </summary>
        public Bitmap GetBitmap(double intensity = 1, bool dB = false, double dBScale = 1,
            bool roll = false, bool rotate = false)
        {
            int nCols = columns.Count;
            int nBins = binMax - binMin;
            int timeLen = Math.Max(1, nCols);   // an empty spectrogram gives one blank column
            int w = rotate ? nBins : timeLen;
            int h = rotate ? timeLen : nBins;
            var pixels = new int[w * h];
            int blank = Colormap.GetInt32(0);
            for (int i = 0; i < pixels.Length; i++) pixels[i] = blank;

            for (int c = 0; c < nCols; c++)
            {
                int t = c;
                if (roll && fixedWidth is int fw && fw > 0 && nCols == fw)
                    t = (nextColumnIndex - nCols + c) % fw;   // ring position of this column
                double[] col = columns[c];
                for (int b = 0; b < nBins; b++)
                {
                    double v = col[b];
                    if (dB)
                        v = v > 0 ? 20 * Math.Log10(v) * dBScale : 0;
                    v *= intensity;
                    byte level = (byte)Math.Max(0, Math.Min(255, v));
                    int x, y;
                    if (rotate) { x = b; y = t; }
                    else { x = t; y = nBins - 1 - b; }
                    pixels[y * w + x] = Colormap.GetInt32(level);
                }
            }

            var bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            var data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, bmp.PixelFormat);
            try
            {
                for (int y = 0; y < h; y++)
                    Marshal.Copy(pixels, y * w, data.Scan0 + y * data.Stride, w);
            }
            finally
            {
                bmp.UnlockBits(data);
            }
            return bmp;
        }
    }
}

using System.Collections.Generic;
using NAudio.Wave;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Draws the peaks of a WaveStream, one column of SamplesPerPixel samples per pixel from the
    /// left edge, with the named marker lines that DrawVerticalLine places.
    /// </summary>
    public class CustomWaveViewer : UserControl
    {
        private static CustomWaveViewer _current;
        private static readonly Dictionary<string, int> _markers = new Dictionary<string, int>();
        private WaveStream _waveStream;

        public CustomWaveViewer()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
            _current = this;
        }

        /// <summary>
        /// The stream drawn. Setting it redraws the control.
        /// </summary>
        public WaveStream WaveStream
        {
            get => _waveStream;
            set
            {
                _waveStream = value;
                Invalidate();
            }
        }

        public int SamplesPerPixel { get; set; } = 128;

        /// <summary>
        /// Places the marker line called name at pixel x of the viewer, replacing its earlier place.
        /// </summary>
        public static void DrawVerticalLine(int x, string name)
        {
            _markers[name] = x;
            _current?.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_waveStream != null)
            {
                int bytesPerSample = _waveStream.WaveFormat.BitsPerSample / 8;
                byte[] buffer = new byte[SamplesPerPixel * _waveStream.WaveFormat.BlockAlign];
                long position = _waveStream.Position;
                _waveStream.Position = 0;
                int middle = Height / 2;
                for (int x = 0; x < Width; x++)
                {
                    int read = _waveStream.Read(buffer, 0, buffer.Length);
                    if (read == 0)
                        break;

                    float peak = 0;
                    for (int i = 0; i + bytesPerSample <= read; i += bytesPerSample)
                    {
                        float sample = bytesPerSample == 4 && _waveStream.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat
                            ? BitConverter.ToSingle(buffer, i)
                            : bytesPerSample == 2 ? BitConverter.ToInt16(buffer, i) / 32768f : 0;
                        peak = Math.Max(peak, Math.Abs(sample));
                    }
                    int half = (int)(peak * middle);
                    e.Graphics.DrawLine(Pens.Lime, x, middle - half, x, middle + half);
                }
                _waveStream.Position = position;
            }

            foreach (var marker in _markers)
            {
                e.Graphics.DrawLine(Pens.Red, marker.Value, 0, marker.Value, Height);
                e.Graphics.DrawString(marker.Key, Font, Brushes.White, marker.Value + 2, 2);
            }
        }
    }
}

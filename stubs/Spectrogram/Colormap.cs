// Stand-in for the Colormap class of the Spectrogram library, which is not served by the NuGet
// registry here. Colours are taken from ScottPlot 5's colormaps (ScottPlot.Colormaps.*), sampled
// into a 256-entry lookup table. Only the static colormaps that src/ selects are provided.
using System;

namespace Spectrogram
{
    public class Colormap
    {
        public string Name { get; }
        private readonly int[] argb = new int[256];

        private Colormap(string name, ScottPlot.IColormap source)
        {
            Name = name;
            for (int i = 0; i < 256; i++)
                argb[i] = ToArgb(source.GetColor(i / 255.0));
        }

        private Colormap(string name, Func<double, (byte r, byte g, byte b)> ramp)
        {
            Name = name;
            for (int i = 0; i < 256; i++)
            {
                var (r, g, b) = ramp(i / 255.0);
                argb[i] = unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b;
            }
        }

        private static int ToArgb(ScottPlot.Color c) =>
            unchecked((int)0xFF000000) | (c.R << 16) | (c.G << 8) | c.B;

        /// <summary>Opaque ARGB colour (as used by System.Drawing) for a level 0..255.</summary>
        public int GetInt32(byte value) => argb[value];

        /// <summary>Red, green and blue for a level 0..255.</summary>
        public (byte r, byte g, byte b) GetRGB(byte value)
        {
            int c = argb[value];
            return ((byte)(c >> 16), (byte)(c >> 8), (byte)c);
        }

        public override string ToString() => Name;

        // ScottPlot has no "Argo" colormap: ScottPlot's Ice (dark navy to pale cyan) is used as the
        // nearest dark-to-light blue ramp.
        public static Colormap Argo { get; } = new Colormap("Argo", new ScottPlot.Colormaps.Ice());
        public static Colormap Blues { get; } = new Colormap("Blues", new ScottPlot.Colormaps.Blues());
        public static Colormap Grayscale { get; } = new Colormap("Grayscale", new ScottPlot.Colormaps.Grayscale());
        public static Colormap GrayscaleReversed { get; } = new Colormap("GrayscaleReversed", new ScottPlot.Colormaps.GrayscaleReversed());
        public static Colormap Greens { get; } = new Colormap("Greens", new ScottPlot.Colormaps.Greens());
        public static Colormap Inferno { get; } = new Colormap("Inferno", new ScottPlot.Colormaps.Inferno());
        // ScottPlot has no "Lopora" colormap: a simple ramp is used instead, black through dark red
        // and orange to pale yellow.
        public static Colormap Lopora { get; } = new Colormap("Lopora", t => (
            (byte)(255 * Math.Min(1, t * 1.6)),
            (byte)(255 * Math.Max(0, Math.Min(1, (t - 0.35) * 1.6))),
            (byte)(255 * Math.Max(0, (t - 0.75) * 3))));
        public static Colormap Magma { get; } = new Colormap("Magma", new ScottPlot.Colormaps.Magma());
        public static Colormap Plasma { get; } = new Colormap("Plasma", new ScottPlot.Colormaps.Plasma());
        public static Colormap Turbo { get; } = new Colormap("Turbo", new ScottPlot.Colormaps.Turbo());
        public static Colormap Viridis { get; } = new Colormap("Viridis", new ScottPlot.Colormaps.Viridis());
    }
}

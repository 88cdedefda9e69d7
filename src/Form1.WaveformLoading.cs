/*
 * Turns an audio file, or the shared Global.stream, into data for the waveform view. ReadMono
 * decodes a file itself into a channel-averaged, decimated sample array and returns it with the
 * matching reduced sample rate. LoadBlank only sizes formsPlot2's time axis from Global.stream.
 * LoadWaveToMemory reads Global.stream into per-16-frame minimum and maximum envelopes scaled to
 * 0..1, drops long trailing silence, and plots both envelopes inside a bounded, vertically locked
 * view. Time on the x axis is counted in days (frames divided by 86400 × sample rate) to suit the
 * date-time tick labels. The read loops run on the UI thread and call Application.DoEvents, and
 * comparing Global.QuitLoadingFile with Global.oldloadcount decides whether a running load stops
 * early.
 */
using System.Text.Json;
using System.Media;
using NAudio;
using NAudio.Wave;
using Spectrogram;
using ScottPlot.WinForms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using System.Drawing.Drawing2D;
using MySqlConnector;
using System.Diagnostics;
using ScottPlot;
using ScottPlot.Plottables;
using TagLib;
using System.Runtime.ExceptionServices;
using ScottPlot.TickGenerators;
using System.Reflection.Metadata;
using Color = ScottPlot.Color;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using System.Text;
using Newtonsoft.Json;
using System.Data.SQLite;
using TagLib.Id3v2;
using System.Diagnostics.Eventing.Reader;
using System.Reflection.PortableExecutable;
using ScottPlot.AxisRules;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        #region Load methods
        /// <summary>
        /// Returns the whole file as one mono series plus the sample rate that series now has. On
        /// any failure the outer catch shows a message box and returns an empty array with rate 0,
        /// so callers can test the rate for zero. Only 16-bit and 32-bit input yields real values;
        /// any other depth adds zeros.
        /// </summary>
        private (double[], int) ReadMono(string filePath, double multiplier = 16_000, int downsamplingFactor = 1)
        {
            try
            {
                WaveStream? waveStream = null;
                // AudioFileReader is tried first, and MediaFoundationReader is tried only if it
                // throws. An exception from the second reader goes to the outer catch.
                try
                {
                    // AudioFileReader presents its output as 32-bit IEEE float, so files opened
                    // here take the ToSingle branch below.
                    waveStream = new AudioFileReader(filePath);
                }
                catch (Exception)
                {
                    try
                    {
                        waveStream = new MediaFoundationReader(filePath); // may work with certain files
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                // The using block disposes the reader even when decoding throws part way through.
                using (waveStream)
                {
                    int sampleRate = waveStream.WaveFormat.SampleRate;
                    // This is the size of one channel's value, not of a whole frame. The frame
                    // size is this times channels, as used for the buffer and for numSamples.
                    int bytesPerSample = waveStream.WaveFormat.BitsPerSample / 8;
                    long totalBytes = waveStream.Length;

                    int channels = waveStream.WaveFormat.Channels;
                    Global.ShowDebug("Original SampleCount: " + totalBytes);
                    long hundredMillionBytes = 100000000;
                    long fiveHundredMillionBytes = 500000000;
                    long oneBillionBytes = 1000000000;
                    long oneAndAHalfBillionBytes = 1500000000;
                    long twoBillionBytes = 2000000000;
                    if (totalBytes > twoBillionBytes)
                    {
                        downsamplingFactor = 16;
                    }
                    if (totalBytes > oneAndAHalfBillionBytes)
                    {
                        downsamplingFactor = 8;
                    }
                    if (totalBytes > oneBillionBytes)
                    {
                        downsamplingFactor = 4;
                    }
                    else if (totalBytes > fiveHundredMillionBytes)
                    {
                        downsamplingFactor = 2;
                    }
                    else if (totalBytes > hundredMillionBytes)
                    {
                        downsamplingFactor = 1;
                    }
                    int TARGET_SAMPLE_COUNT = 5000;
                    // This result is the factor the loop actually uses: total bytes / 5000 / 1000,
                    // in integer steps. For 100,000,000 bytes that is 20,000 / 1000 = 20, so one
                    // frame in 20 is kept. For 4,000,000 bytes the result is 0, which the next
                    // line raises to 1.
                    downsamplingFactor = ((int)((double)totalBytes / TARGET_SAMPLE_COUNT)) / 1000;
                    if (downsamplingFactor < 1) { downsamplingFactor = 1; };
                    Global.ShowDebug(downsamplingFactor.ToString());
                    Global.ShowDebug(totalBytes.ToString());
                    Global.ShowDebug(TARGET_SAMPLE_COUNT.ToString());
                    List<double> samplesMono = new List<double>();
                    // One second of interleaved frames, for example 44100 × 2 × 4 = 352,800 bytes
                    // for stereo float at 44.1 kHz.
                    byte[] buffer = new byte[sampleRate * channels * bytesPerSample]; // read 1 second of audio
                    int bytesRead = 0;

                    int oldvalue = 0;
                    int progressBarValue = 0;

                    int loopcount = 0;
                    // Read returns 0 only at the end of the stream, and that ends the loop. The
                    // last read can be shorter than the buffer, which is why numSamples is worked
                    // out from bytesRead each time.
                    while ((bytesRead = waveStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        loopcount++;
                        // This gives the percent of the stream consumed so far. The bar is touched
                        // only when the whole-number percent changes, which keeps calls to
                        // DoEvents to at most about a hundred.
                        progressBarValue = (int)((100d / totalBytes) * waveStream.Position);
                        if (progressBarValue != oldvalue)
                        {
                            oldvalue = progressBarValue;
                            UpdateProgressBarDirectly(progressBarValue);

                        }
                        // This is the count of whole frames in this read, not the count of
                        // individual channel values.
                        int numSamples = bytesRead / bytesPerSample / channels;
                        if (loopcount == 1)
                        {
                            if (numSamples > 0)
                            {
                               Int16 sample = BitConverter.ToInt16(buffer, 0);
                                if (numSamples > 100)
                                {
                                   sample = BitConverter.ToInt16(buffer, 200); }
                            }
                        }
                        // The step restarts at frame 0 for every one-second buffer. With 44100
                        // frames per buffer and a factor of 20, frames 0, 20, …, 44080 are kept,
                        // which is 2205 per second and matches the rate returned below.
                        for (int i = 0; i < numSamples; i += downsamplingFactor)
                        {
                            float sampleSum = 0;
                            for (int channel = 0; channel < channels; channel++)
                            {
                                // Channel values are interleaved, so value number i × channels +
                                // channel sits at that index times the value size.
                                int sampleIndex = (i * channels + channel);
                                float sample = 0;
                                if (bytesPerSample == 2) // 16-bit audio
                                {
                                    // Dividing by 32768 maps the 16-bit range −32768..32767 onto
                                    // about −1..1.
                                    sample = BitConverter.ToInt16(buffer, sampleIndex * 2) / 32768f;
                                }
                                else if (bytesPerSample == 4) // 32-bit audio
                                {
                                    if (waveStream.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
                                    {
                                        sample = BitConverter.ToSingle(buffer, sampleIndex * 4);
                                    }
                                    else
                                    {
                                        // Integer 32-bit input is divided by Int32.MaxValue to
                                        // bring it to about −1..1.
                                        sample = BitConverter.ToInt32(buffer, sampleIndex * 4) / (float)Int32.MaxValue;
                                    }
                                }
                                sampleSum += sample;
                            }
                            // This averages the channels, so a value present in only one channel
                            // of a stereo frame comes out at half size.
                            double finalsample = sampleSum / channels;
                            // The scale factor is applied after averaging. With the default of
                            // 16,000, a full-scale value of 1.0 is stored as 16,000.
                            samplesMono.Add(finalsample * multiplier);
                        }
                    }
                    waveStream.Dispose();
                    GC.Collect();
                    UpdateProgressBarDirectly(100);
                    // The rate is divided to match the decimation, using integer division. For
                    // example, 44100 / 20 = 2205.
                    return (samplesMono.ToArray(), sampleRate / downsamplingFactor);

                }
            }

            catch (Exception ex)
            {
                Global.ShowDebug(ex.Message);
                // An array-size overflow from the growing list is reported as running out of
                // memory. Every other error shows its raw message.
                MessageBox.Show((ex.Message == "Array dimensions exceeded supported range." ? "You have run out of system memory. This file is probably too large to load." : "Error has occurred: " + ex.Message), "Error");
                return (Array.Empty<double>(), 0);
            }

        }

        /// <summary>
        /// Clamps the value into the bar's Minimum..Maximum range and also stores it in
        /// Global.wavepeakloaded, so other code can read the same progress.
        /// </summary>
        private void UpdateProgressBarDirectly(int value)
        {
            if (value < toolStripProgressBar2.Minimum)
            {
                value = toolStripProgressBar2.Minimum;
            }
            else if (value > toolStripProgressBar2.Maximum)
            {
                value = toolStripProgressBar2.Maximum;
            }
            Global.wavepeakloaded = value;
            toolStripProgressBar2.Value = value;
            // Lets the form repaint and handle queued input while a long synchronous read keeps
            // the UI thread busy.
            Application.DoEvents();
        }

        #endregion
        /// <summary>
        /// Each click opens a new, non-modal settings window, so several can be open at once.
        /// </summary>
        private void settingsToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            FormSettings frmsettings = new FormSettings();
            frmsettings.Show();
        }

        /// <summary>
        /// Returns a new bitmap and leaves the input as it was. A pixel turns fully transparent,
        /// keeping its RGB, only when each of R, G and B is within tolerance of the key colour. For
        /// example, with white and tolerance 10, a pixel of (250, 248, 255) is cleared. A negative
        /// tolerance matches no pixel.
        /// </summary>
        private System.Drawing.Bitmap MakeTransparent(System.Drawing.Bitmap bitmap, System.Drawing.Color color, int tolerance)
        {
            // Create a new bitmap with the same dimensions as the original
            var transparentBitmap = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height);

            // Loop through each pixel
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    // Get the pixel color
                    var pixel = bitmap.GetPixel(x, y);

                    // Check if the pixel color is within the tolerance range of the specified color
                    if (Math.Abs(color.R - pixel.R) <= tolerance &&
                        Math.Abs(color.G - pixel.G) <= tolerance &&
                        Math.Abs(color.B - pixel.B) <= tolerance)
                    {
                        // Set the pixel color to transparent
                        transparentBitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(0, pixel));
                    }
                    else
                    {
                        // Keep the original pixel color
                        transparentBitmap.SetPixel(x, y, pixel);
                    }
                }
            }

            // Return the new transparent bitmap
            return transparentBitmap;
        }
        // Load a blank waveform in ScottPlot
        public void LoadBlank(int filename_value)
        {
            // Sets up an empty plot whose x range covers the stream's length, without reading any
            // audio data. Any exception ends up in the catch below as a notification plus a
            // message box.
            try
            {
                if (Global.stream != null)
                {
                    // Force garbage collection
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    try
                    {
                        // A failed seek is taken as an unusable stream, so the method gives up
                        // before touching the plot.
                        Global.stream.Position = 0;
                    }
                    catch
                    {
                        Console.WriteLine("File won't load #1");
                        ShowNotification("Can't load the file for some reason. #1");
                        return;
                    }

                    // This is the size of one frame (all channels), so dividing Length by it gives
                    // a frame count and not a value count.
                    var bytesPerSample = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;

                    // Set position to 0
                    Global.stream.Position = 0;

                    // Get sample rate
                    Global.special_sample_rate[filename_value] = Global.stream.WaveFormat.SampleRate;

                    // Get amount of samples
                    var totalSamples = (int)(Global.stream.Length / bytesPerSample);

                    // Force garbage collection
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    // Show loading screen
                    Global.wavepeakloaded = 0;
                    Console.WriteLine("Global.QuitLoadingFile" + Global.QuitLoadingFile.ToString());

                    Console.WriteLine("Global.QuitLoadingFile" + Global.QuitLoadingFile.ToString());
                    Global.oldloadcount = Global.QuitLoadingFile;
                    if (Global.QuitLoadingFile > (Global.oldloadcount + 1))
                    {
                        // Debug
                        Console.WriteLine("Aborted file load");

                        // Force garbage collection
                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        // Reset QuitLoadingFile
                        Global.oldloadcount = Global.QuitLoadingFile;

                        return;

                    }

                    // Get sampleRate
                    int sampleRate = Global.special_sample_rate[filename_value];

                    // Convert sample rate per second to sample rate per day
                    double sampleRatePerDay = 86400d * sampleRate;

                    formsPlot2.Plot.Clear();
                    // The x limit is in days. For example, 7,938,000 frames at 44100 Hz gives
                    // 7,938,000 / 3,810,240,000 ≈ 0.00208 days, which is 180 seconds.
                    formsPlot2.Plot.Axes.SetLimits(0, totalSamples / sampleRatePerDay, 0, 1);
                    formsPlot2.Refresh();

                    // The recorded length in milliseconds comes from the stream's reported
                    // TotalTime.
                    Global.streamlength[filename_value] = Global.stream.TotalTime.TotalMilliseconds;
                    // Global.stream still refers to this disposed reader afterwards, so a new
                    // stream must be assigned before the next load.
                    Global.stream.Dispose();

                }
                else
                {
                    // A missing stream is reported to the user only when spectral view is off.
                    if (!(spectralToolStripMenuItem.Checked)) { ShowNotification("Can't load the file for some reason. WaveStream is null #2"); Global.ShowDebug("waveStream is null"); }

                }


            }
            catch (Exception ex)
            {
                ShowNotification("!! Can't load the file for some reason. #3" + ex.Message);
                MessageBox.Show("ERROR: " + ex.Message);
                return;

            }

        }

        /// <summary>
        /// Reads Global.stream to its end, or up to its reported length, into two envelope arrays.
        /// dataX1 holds the minimum and dataX2 the maximum of each group of 16 frames, both on a
        /// 0..1 scale where 0.5 is silence. It then rebuilds formsPlot2 around them.
        /// Global.LoadingWaveform is true while this runs and is set back to false on every exit
        /// path shown.
        /// </summary>
        public void LoadWaveToMemory(int filename_value)
        {
            try
            {
                if (Global.stream != null)
                {
                    // Force garbage collection
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    var bits = Global.stream.WaveFormat.BitsPerSample;
                    var channels = Global.stream.WaveFormat.Channels;
                    var bytesPerSample = Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels;

                    // This switch only logs. The decoding below decides what each bit depth
                    // actually produces.
                    switch (bits)
                    {
                        case 16:
                            // support for 16-bit audio
                            break;
                        case 24:
                            // support for 24-bit audio
                            break;
                        default:
                            // unsupported bit depth
                            Global.ShowDebug($"Unsupported bit depth: {(bits)}");
                            break;
                    }
                    Global.ShowDebug("Bits: " + bits.ToString());
                    Global.ShowDebug("Ecode: " + Global.stream.WaveFormat.Encoding.ToString());
                    // This is the frame size in bytes, for example (24 / 8) × 2 = 6 for 24-bit
                    // stereo.
                    bytesPerSample = (bits / 8) * channels;
                    try
                    {
                        if (Global.stream.Position != 0)
                        {
                            Global.stream.Position = 0;
                        }
                    }
                    catch (Exception e1)
                    {
                        MessageBox.Show("There was a problem with the file." + e1.Message);
                        return;
                    }
                    try
                    {

                        if (Global.stream.Position != 0)
                        {
                            Global.stream.Position = 0;
                        }
                        Global.special_sample_rate[filename_value] = Global.stream.WaveFormat.SampleRate;
                        // Besides the per-file rate, the shared half-rate and bit-depth values are
                        // updated for whichever file was loaded last.
                        Global.special_sample_rate_16_24 = Global.stream.WaveFormat.SampleRate / 2;
                        Global.g_BitsPerSample = bits;


                        int totalSamples = (int)(Global.stream.Length / bytesPerSample);
                        // Some streams report a Length of 0. The arrays are then sized for 600
                        // seconds, and the loop stops at the first empty read.
                        if (totalSamples <= 0)
                        {
                            // The stream reports no length; size the buffers for ~10 minutes.
                            totalSamples = Global.stream.WaveFormat.SampleRate * 600;
                            Global.ShowDebug("Stream reported no length; sizing the waveform for 10 minutes and reading to the end.");
                        }
                        var samplesPerPixel = 16;

                        // This rounds up so a last partial group still gets a slot. For example,
                        // 1,000,001 frames gives (1,000,001 + 15) / 16 = 62,501 points.
                        int arraysize = (totalSamples + samplesPerPixel - 1) / samplesPerPixel;
                        Global.ShowDebug(Global.stream.Length);
                        Global.ShowDebug(bytesPerSample);
                        Global.ShowDebug(totalSamples);
                        double[] dataX1 = new double[arraysize];
                        double[] dataX2 = new double[arraysize];

                        // Force garbage collection
                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        // Show loading screen
                        Global.LoadingWaveform = true;
                        toolStripProgressBar2.Minimum = 0;
                        toolStripProgressBar2.Maximum = 100;
                        toolStripProgressBar2.Value = 0;
                        Global.wavepeakloaded = 0;
                        int lastProgressPercent = 0;
                        Global.ShowDebug("Global.QuitLoadingFile: " + Global.QuitLoadingFile.ToString());

                        // Create a buffer of 65536 samples for our reader
                        byte[] buffer = new byte[bytesPerSample * 65536];
                        // pos counts frames consumed, i counts points written, and count counts
                        // frames in the current 16-frame group.
                        int pos = 0;

                        int i = 0;
                        float minValue = float.MaxValue;
                        float maxValue = float.MinValue;
                        int count = 0;
                        bool loadAborted = false;
                        // The loop stops when the expected frame count is reached, when a read
                        // returns 0 bytes, or when an abort is detected.
                        while (pos < totalSamples)
                        {

                            // The shared stream can be cleared while DoEvents runs inside this
                            // loop. That case leaves quietly with the bar reset.
                            if (Global.stream == null)
                            {
                                Global.LoadingWaveform = false;
                                toolStripProgressBar2.Value = 0;
                                return;
                            }
                            // Each read asks for up to 65,536 frames.
                            var numOfBytesRead = Global.stream.Read(buffer, 0, buffer.Length);
                            if (numOfBytesRead == 0) { break; }
                            var numOfReadSamples = numOfBytesRead / bytesPerSample;

                            for (int r = 0; r < numOfReadSamples; r++)
                            {
                                // This stops the frame loop once the expected frame count is
                                // reached.
                                if (pos >= totalSamples) { break; }
                                // The offset of the current sample we're at.
                                var bufOff = r * bytesPerSample;

                                // Will hold the normalized values of the current sample
                                float sampleMinValue = 0;
                                float sampleMaxValue = 0;

                                // Convert the values, i.e. this supports 16, 24 and 32 bits audio.

                                if (bits == 16)
                                {
                                    // Find the maximum and minimum values of the samples in the chunk.
                                    short minSample = short.MaxValue;
                                    short maxSample = short.MinValue;

                                    // This steps through every channel's 16-bit value in one frame
                                    // and keeps that frame's lowest and highest value.
                                    for (int nLast = bufOff; nLast < bufOff + bytesPerSample; nLast += 2)
                                    {
                                        short sampleValue = BitConverter.ToInt16(buffer, nLast);
                                        if (sampleValue < minSample)
                                        {
                                            minSample = sampleValue;
                                        }
                                        if (sampleValue > maxSample)
                                        {
                                            maxSample = sampleValue;
                                        }
                                    }

                                    // Normalize the sample values to a range of 0 to 1.
                                    sampleMinValue = (float)Math.Round(((minSample - (short.MinValue)) / 65535f), 2);
                                    // Adding 32768 and dividing by 65535 maps −32768 to 0, 0 to
                                    // 0.50 and 32767 to 1, rounded to two decimals.
                                    sampleMaxValue = (float)Math.Round(((maxSample - (short.MinValue)) / 65535f), 2);
                                }
                                else if (bits == 24)
                                {
                                    // Will hold the temporary values
                                    float lowest = float.MaxValue;
                                    float highest = float.MinValue;
                                    // The step is 6 bytes, two 24-bit values per pass. A mono
                                    // frame holds one value, which then stands for both.
                                    for (int nLast = bufOff; nLast < bufOff + bytesPerSample; nLast += 6)
                                    {
                                        if (introModeToolStripMenuItem.Checked != true)
                                        {
                                            // The three bytes are assembled little-endian, lowest
                                            // byte first.
                                            int value1 = buffer[nLast] | (buffer[nLast + 1] << 8) | (buffer[nLast + 2] << 16);
                                            // If the frame has no second 24-bit value, as in mono
                                            // (3-byte frames), the first value is used again.
                                            int value2 = nLast + 3 < bufOff + bytesPerSample ? buffer[nLast + 3] | (buffer[nLast + 4] << 8) | (buffer[nLast + 5] << 16) : value1;
                                            // Bit 23 is the sign, and setting all bits above 23
                                            // extends it. For example, 0xFFFFFF becomes −1 and
                                            // 0x800000 becomes −8,388,608.
                                            if ((value1 & 0x800000) != 0)
                                                value1 |= ~0xFFFFFF;

                                            if ((value2 & 0x800000) != 0)
                                                value2 |= ~0xFFFFFF;
                                            // Dividing by 2^23 gives a value from −1 up to just
                                            // under 1.
                                            float normalizedValue1 = value1 / 8388608.0f;
                                            float normalizedValue2 = value2 / 8388608.0f;
                                            if (normalizedValue1 < lowest)
                                            {
                                                lowest = normalizedValue1;
                                            }
                                            if (normalizedValue1 > highest)
                                            {
                                                highest = normalizedValue1;
                                            }
                                            if (normalizedValue2 < lowest)
                                            {
                                                lowest = normalizedValue2;
                                            }
                                            if (normalizedValue2 > highest)
                                            {
                                                highest = normalizedValue2;
                                            }
                                        }
                                        else
                                        {
                                            // In intro mode the sample bytes are ignored and the
                                            // frame is treated as silent, so after the shift below
                                            // it plots at 0.5.
                                            lowest = 0;
                                            highest = 0;
                                        }
                                    }
                                    // Shifts −1..1 onto 0..1, the same scale the 16-bit branch
                                    // produces.
                                    sampleMinValue = (lowest + 1) / 2f;
                                    sampleMaxValue = (highest + 1) / 2f;

                                }
                                else if (bits == 32)
                                {
                                    float lowest = float.MaxValue;
                                    float highest = float.MinValue;
                                    // The 32-bit branch reads IEEE floats two at a time; a mono
                                    // frame's one value stands for both.
                                    for (int nLast = bufOff; nLast < bufOff + bytesPerSample; nLast += 8)
                                    {
                                        if (introModeToolStripMenuItem.Checked != true)
                                        {
                                            // 32-bit frames are read as IEEE floats only. Integer
                                            // 32-bit data is not handled here.
                                            float normalizedValue1 = BitConverter.ToSingle(buffer, nLast);
                                            float normalizedValue2 = nLast + 4 < bufOff + bytesPerSample ? BitConverter.ToSingle(buffer, nLast + 4) : normalizedValue1;
                                            if (normalizedValue1 < lowest)
                                            {
                                                lowest = normalizedValue1;

                                            }
                                            if (normalizedValue1 > highest)
                                            {
                                                highest = normalizedValue1;
                                            }
                                            if (normalizedValue2 < lowest)
                                            {
                                                lowest = normalizedValue2;
                                            }
                                            if (normalizedValue2 > highest)
                                            {
                                                highest = normalizedValue2;
                                            }
                                        }
                                        else
                                        {
                                            // As in the 24-bit branch, intro mode flattens the
                                            // frame to silence, which becomes 0.5.
                                            lowest = 0;
                                            highest = 0;
                                        }
                                    }
                                    // Any bit depth other than 16, 24 or 32 leaves both values at
                                    // 0 at this point.
                                    sampleMinValue = (lowest + 1f) / 2f;
                                    sampleMaxValue = (highest + 1f) / 2f;
                                }

                                // minValue and maxValue carry the extremes across the frames of
                                // the current group until that group is written out.
                                if (sampleMinValue < minValue)
                                {
                                    minValue = sampleMinValue;
                                }
                                if (sampleMaxValue > maxValue)
                                {
                                    maxValue = sampleMaxValue;
                                }
                                // A point is written when 16 frames have been gathered or when the
                                // last expected frame is reached, so the final point may cover
                                // fewer than 16 frames.
                                count++;
                                pos++;
                                {


                                    // If the amount of reads is equal the amount we require, we add it to our draw array
                                    if (count == samplesPerPixel || pos == totalSamples)
                                    {
                                        // Notify that something is hapopening
                                        int progressPercent = System.Convert.ToInt32((((float)100) / totalSamples) * pos);
                                        // lastProgressPercent rises by only one per written point.
                                        // A jump of several percent is therefore shown over
                                        // several points, at most one DoEvents call each.
                                        if (progressPercent > lastProgressPercent)
                                        {

                                            UpdateProgress2();

                                            lastProgressPercent++;

                                            toolStripProgressBar2.Minimum = 0;
                                            toolStripProgressBar2.Maximum = 100;
                                            if (progressPercent < 0) { progressPercent = 0; }
                                            if (progressPercent > 100) { progressPercent = 100; }
                                            toolStripProgressBar2.Value = progressPercent;
                                            System.Windows.Forms.Application.DoEvents();
                                        }

                                        // Values are stored rounded to two decimals, so
                                        // near-silent groups become exactly 0.50.
                                        dataX2[i] = Math.Round(maxValue, 2);
                                        dataX1[i] = Math.Round(minValue, 2);
                                        i++;
                                        // Reset the variables.
                                        minValue = float.MaxValue;
                                        maxValue = float.MinValue;
                                        count = 0;
                                        // The load is abandoned once Global.QuitLoadingFile has
                                        // moved at least two past the count last saved in
                                        // Global.oldloadcount. The check runs once per written
                                        // point.
                                        if (Global.QuitLoadingFile > (Global.oldloadcount + 1))
                                        {
                                            loadAborted = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // An abort clears the partial arrays, disposes the shared stream,
                            // resynchronizes the counters and returns without changing the plot.
                            if (loadAborted == true)
                            {
                                Array.Clear(dataX1, 0, dataX1.Length);
                                Array.Clear(dataX2, 0, dataX2.Length);
                                Global.ShowDebug("Aborted file load");
                                Global.stream.Dispose();
                                // Force garbage collection
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                                Global.oldloadcount = Global.QuitLoadingFile;
                                Global.LoadingWaveform = false;
                                toolStripProgressBar2.Value = 0;
                                return;
                            }


                        }
                        // Saving the counter here makes it the base for the abort test in the next
                        // load.
                        Global.oldloadcount = Global.QuitLoadingFile;
                        // Get sampleRate
                        int sampleRate = Global.stream.WaveFormat.SampleRate;

                        // Convert sample rate per second to sample rate per day
                        double sampleRatePerDay = 86400d * sampleRate;

                        // Reset discards all earlier plottables, axis rules and styling, so
                        // everything below rebuilds the plot from scratch.
                        formsPlot2.Reset();
                        // This flag is cleared right after Reset and before HookTickRelabel runs
                        // further down. Keep the two in this order.
                        _tickRelabelSubscribed = false;



                        formsPlot2.Plot.Grid.MajorLineColor = ScottPlot.Color.FromHex("#0e3d54");
                        formsPlot2.Plot.FigureBackground.Color = ScottPlot.Color.FromHex("#07263b");
                        formsPlot2.Plot.DataBackground.Color = ScottPlot.Color.FromHex("#0b3049");
                        formsPlot2.Plot.Axes.Color(ScottPlot.Color.FromHex("#a0acb5"));
                        // Date-time ticks read x values as days, which is why every x value here
                        // is divided by 86400 × sample rate.
                        formsPlot2.Plot.Axes.DateTimeTicksBottom();
                        HookTickRelabel();
                        formsPlot2.Plot.Axes.Bottom.TickLabelStyle.ForeColor = ScottPlot.Color.FromHex("#ffffff");
                        formsPlot2.Plot.Axes.Top.IsVisible = false;
                        formsPlot2.Plot.Axes.Left.Min = 0;
                        formsPlot2.Plot.Axes.Left.TickLabelStyle.IsVisible = false;
                        formsPlot2.Plot.Axes.Right.TickLabelStyle.IsVisible = false;
                        formsPlot2.Plot.Axes.Left.MajorTickStyle.Width = 1f;
                        formsPlot2.Plot.Axes.Left.MajorTickStyle.Length = 1;
                        formsPlot2.Plot.Axes.Left.MinorTickStyle.Width = 1;
                        formsPlot2.Plot.Axes.Left.MinorTickStyle.Length = 1;


                        formsPlot2.Plot.Axes.Left.IsVisible = false;
                        formsPlot2.Plot.Axes.Right.IsVisible = false;

                        // Trim trailing silence before plotting. A file can claim a longer duration
                        // than the audio it contains, leaving a long run of digital zero at the end.
                        // Left alone, the viewport stays pinned to the claimed duration and the real
                        // cue points are hard to reach.
                        int realEnd = i - 1;
                        // This walks back from the last written point while both envelopes are
                        // within 0.006 of 0.5. Because of the two-decimal rounding, only points
                        // stored as exactly 0.50 pass. The walk stops at index 0, so at least one
                        // point is always kept.
                        while (realEnd > 0 &&
                               System.Math.Abs(dataX1[realEnd] - 0.5) < 0.006 &&
                               System.Math.Abs(dataX2[realEnd] - 0.5) < 0.006)
                        {
                            realEnd--;
                        }
                        // This is the number of trailing points judged silent. For example, i =
                        // 100 with realEnd = 89 gives 10.
                        int silentPoints = (i - 1) - realEnd;

                        // Each point stands for 16 frames. For example, 100,000 silent points at
                        // 44100 Hz gives 1,600,000 / 44100 ≈ 36.3 seconds.
                        double silenceSeconds = silentPoints * 16.0 / Global.stream.WaveFormat.SampleRate;
                        // Only a silent tail longer than 30 seconds is dropped and reported.
                        // Shorter tails stay in the plot.
                        if (silenceSeconds > 30)
                        {
                            Global.ShowDebug("Dropping " + silenceSeconds.ToString("0") + "s of trailing silence - the file claims more audio than it contains.");
                            double realMinutes = (i - silentPoints) * 16.0 / Global.stream.WaveFormat.SampleRate / 60.0;
                            double claimedMinutes = i * 16.0 / Global.stream.WaveFormat.SampleRate / 60.0;
                            MessageBox.Show(
                                "This file says it is longer than it really is." + System.Environment.NewLine + System.Environment.NewLine +
                                "It claims:      " + FormatMinutes(claimedMinutes) + System.Environment.NewLine +
                                "It actually has: " + FormatMinutes(realMinutes) + " of audio" + System.Environment.NewLine + System.Environment.NewLine +
                                "The last " + FormatMinutes(silenceSeconds / 60.0) + " contains no audio at all. The file is probably damaged, or was not downloaded completely." + System.Environment.NewLine + System.Environment.NewLine +
                                "The waveform shows what is really there, so you can still work on it - but " +
                                "any cue points you set will not line up with what the file claims its length to be.",
                                "File is shorter than it claims",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // From here on i is the number of points kept, so the resize below
                            // cuts off the silent tail.
                            i = realEnd + 1;
                        }

                        // The arrays shrink whenever fewer points were written than were
                        // allocated. That happens after a trim, a short read, or the 600-second
                        // size guess. For example, a 3-minute file at 44100 Hz sized by that guess
                        // gets cut from 1,653,750 slots down to about 496,125.
                        if (i > 0 && i < dataX1.Length)
                        {
                            Array.Resize(ref dataX1, i);
                            Array.Resize(ref dataX2, i);
                            Global.ShowDebug("Waveform trimmed to " + i.ToString() + " points (array held " + arraysize.ToString() + ").");
                        }

                        // The two signals share the same x spacing. Drawn together, they outline
                        // the waveform, with the minimum as the lower edge and the maximum as the
                        // upper edge.
                        dataX1_plot = formsPlot2.Plot.Add.Signal(dataX1, 1);
                        dataX2_plot = formsPlot2.Plot.Add.Signal(dataX2, 1);
                        // Each point spans 16 frames expressed in days. For example, 16 / (86400 ×
                        // 44100) ≈ 4.2e-9 days.
                        dataX1_plot.Data.Period = samplesPerPixel / sampleRatePerDay;
                        dataX2_plot.Data.Period = samplesPerPixel / sampleRatePerDay;
                        formsPlot2.Plot.Axes.AutoScale();
                        formsPlot2.Plot.Axes.RectifyX();
                        Global.ShowDebug(formsPlot2.Plot.Axes.ToString());
                        var limits = formsPlot2.Plot.Axes.GetLimits();
                        // This captures the vertical range chosen by AutoScale, so vertical zoom
                        // and pan stay pinned to it.
                        var LockedVertical = new LockedVertical(formsPlot2.Plot.Axes.Left, limits.Bottom, limits.Top);
                        // Clearing first leaves exactly two rules: this vertical lock and the
                        // boundary added below.
                        formsPlot2.Plot.Axes.Rules.Clear();
                        formsPlot2.Plot.Axes.Rules.Add(LockedVertical);
                        // This is the track's end in days, taken from the length after trimming.
                        // For example, 496,125 × 16 / 3,810,240,000 ≈ 0.00208 days, which is 180
                        // seconds.
                        double xMax = dataX2.Length * samplesPerPixel / sampleRatePerDay;
                        // The spectral images span the same 0..xMax, the track's end.
                        Global.SampleMaxLimit_Calculated = xMax;
                        formsPlot2.Plot.Axes.SetLimits(0, xMax, 0, 1);
                        // Panning and zooming cannot leave the range 0..xMax horizontally or 0..1
                        // vertically.
                        var mb = new ScottPlot.AxisRules.MaximumBoundary(formsPlot2.Plot.Axes.Bottom, formsPlot2.Plot.Axes.Left, new AxisLimits(left: 0, right: xMax, bottom: 0, top: 1));
                        formsPlot2.Plot.Axes.Rules.Add(mb);
                        formsPlot2.Plot.Axes.SetLimits(0, xMax, 0, 1);
                        // In intro mode the plot is set up but not redrawn here.
                        if (introModeToolStripMenuItem.Checked != true)
                        {
                            formsPlot2.Refresh();

                        }
                        // The length stored here is the stream's reported TotalTime. It does not
                        // reflect any silence trimmed above.
                        Global.streamlength[filename_value] = Global.stream.TotalTime.TotalMilliseconds;
                    }
                    catch (Exception ex1)
                    {
                        // Any error while reading or plotting ends the load with the flag and bar
                        // reset, and leaves the stream undisposed.
                        Global.LoadingWaveform = false;
                        toolStripProgressBar2.Value = 0;
                        System.Windows.Forms.MessageBox.Show("There was a problem with the file: " + ex1.Message);
                        return;

                    }


                    // Dispose the wave stream
                    Global.stream.Dispose();
                    // Global.LoadingWaveform is cleared only after the stream is disposed.
                    // Global.stream still refers to that disposed reader, so the next load needs a
                    // new stream.
                    Global.LoadingWaveform = false;

                }
                else
                {
                    // With no shared stream, nothing is read or plotted, and the case is only
                    // logged.
                    Global.ShowDebug("waveStream is null - loadwavetomemory");
                }
            }
            catch (Exception ex)
            {
                // An exception outside the inner try, including one from disposal, only clears the
                // loading flag and logs the message.
                Global.LoadingWaveform = false;

                Global.ShowDebug("Error while disposing waveStream: " + ex.Message);


            }
        }
    }

}

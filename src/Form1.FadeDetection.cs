using System.Diagnostics;
using System.Linq.Expressions;
using System.Text;
using NAudio.Wave;

namespace VisualSegueEditorv2;

public partial class Form1 : Form
{
    private (float? fadeStartMs, float? cueMs) DetectFadeOut(BlockAlignReductionStream stream, float thresholdPercentage = 1.5f, int samplesToCheck = 10000)
    {
        int bitsPerSample = stream.WaveFormat.BitsPerSample;
        int channels = stream.WaveFormat.Channels;
        // This counts bytes per frame, meaning every channel of one sample instant. For example,
        // 24-bit stereo gives 3 * 2 = 6 bytes.
        int bytesPerSample = (bitsPerSample / 8) * channels;
        // This is the number of frames. Integer division drops any trailing bytes that do not fill
        // a whole frame.
        long totalSamples = stream.Length / bytesPerSample;
        int sampleRate = stream.WaveFormat.SampleRate;

        switch (bitsPerSample)
        {
            case 16:
            case 24:
            case 32:
                byte[] buffer = new byte[bytesPerSample];

                // Initial amplitude to track max
                float? maxAmplitude = null;

                // Start at the last sample
                stream.Position = totalSamples * bytesPerSample - bytesPerSample;

                // The loop counts down from the last frame and stops after samplesToCheck
                // iterations.
                for (long i = totalSamples - 1; i >= (totalSamples - samplesToCheck); i--)
                {
                    // Read moves the stream forward, so the position is set before every read.
                    stream.Position = i * bytesPerSample;
                    stream.Read(buffer, 0, bytesPerSample);

                    float? amplitude = GetAmplitude(buffer, bitsPerSample, channels, stream.WaveFormat.Encoding);

                    if (amplitude != null)
                    {
                        if (maxAmplitude == null || amplitude > maxAmplitude)
                            maxAmplitude = amplitude;

                        // The threshold follows the loudest amplitude seen so far. With the
                        // default 1.5 percent and a peak of 0.8, a frame must fall below 0.8 *
                        // 0.985 = 0.788 to count.
                        float thresholdValue = maxAmplitude.Value * (1 - thresholdPercentage / 100);

                        if (amplitude < thresholdValue)
                        {
                            // This converts the frame index to milliseconds. For example, frame
                            // 44100 at 44100 Hz gives 1000.
                            float fadeStartMs = ((float)i / sampleRate) * 1000;

                            // The cue goes where the fade starts, so both slots carry that time.
                            return (fadeStartMs, fadeStartMs); // Return the fade start time and the cue
                        }
                    }
                }
                return (null, null); // Fade start not found
            default:
                Global.ShowDebug($"Unsupported bit depth: {bitsPerSample}");
                return (null, null);
        }
    }

    private (float? fadeStartMs, float? cueMs) DetectFadeInAndCue(BlockAlignReductionStream stream, float thresholdDb = 3.0f)
    {
        int bitsPerSample = stream.WaveFormat.BitsPerSample;
        int channels = stream.WaveFormat.Channels;
        int bytesPerSample = bitsPerSample / 8 * channels;
        long totalSamples = stream.Length / bytesPerSample;

        switch (bitsPerSample)
        {
            case 16:
            case 24:
            case 32:
                // Reset the stream to the beginning
                stream.Position = 0;

                // Buffer to hold the audio sample
                byte[] buffer = new byte[bytesPerSample];

                // Convert threshold in dB to a linear amplitude value
                float thresholdAmplitude = (float)Math.Pow(10, thresholdDb / 20);

                // Fade-in and cue points in milliseconds
                float? cuePoint = null;
                float? fadeInPoint = null;

                for (long i = 0; i < totalSamples; i++)
                {
                    // Read the current sample
                    stream.Read(buffer, 0, bytesPerSample);

                    // Calculate amplitude of the current sample
                    float? amplitude = GetAmplitude(buffer, bitsPerSample, channels, stream.WaveFormat.Encoding);

                    // Detect the fade-in point (when the amplitude first exceeds 0)
                    if (fadeInPoint == null && amplitude > 0)
                    {
                        // This converts a frame index to milliseconds. For example, frame 22050 at
                        // 44100 Hz is 500 ms.
                        fadeInPoint = (float)i / stream.WaveFormat.SampleRate * 1000; // Convert to milliseconds
                    }

                    // Detect the cue point (when the amplitude first reaches the threshold)
                    if (cuePoint == null && amplitude >= thresholdAmplitude)
                    {
                        cuePoint = (float)i / stream.WaveFormat.SampleRate * 1000; // Convert to milliseconds
                    }

                    // Stop if both points are found
                    if ((cuePoint != null && fadeInPoint != null) || Global.ScanningCueFiles == 0)
                    {
                        break;
                    }
                }

                // The cue time is returned first and the fade-in time second. Callers must read
                // the tuple in this order.
                return (cuePoint, fadeInPoint);
            default:
                Global.ShowDebug($"Unsupported bit depth: {bitsPerSample}");
                return (null, null);
        }
    }

    public TimeSpan GetEndFadePointByAveraging(AudioFileReader reader, sbyte silenceThreshold = -40, int factor = 10, float fadeThreshold = 0.9f)
    {
        var originalPosition = reader.Position;
        // Read on AudioFileReader fills floats, so samplesRead below is a count of floats. For
        // stereo, the interleaved buffer holds 2 seconds.
        var buffer = new float[reader.WaveFormat.SampleRate * 4];
        List<float> samples = new();
        bool endOfFileReached = false;

        // Read the entire file and compute averaged values
        while (!endOfFileReached)
        {
            int samplesRead = reader.Read(buffer, 0, buffer.Length);
            if (samplesRead == 0)
            {
                endOfFileReached = true;
            }

            // Each group of factor consecutive floats is averaged into one value, with channels
            // mixed together. The last group of a read may be shorter, and count covers that.
            for (int i = 0; i < samplesRead; i += factor)
            {
                float average = 0;
                int count = 0;
                for (int j = i; j < i + factor && j < samplesRead; j++)
                {
                    average += Math.Abs(buffer[j]);
                    count++;
                }

                if (count > 0)
                {
                    average /= count;
                    samples.Add(average);
                }
            }
        }

        // Reverse the list to start checking from the end
        samples.Reverse();

        // Count consecutive values that stay above the fade threshold of the previous value
        int runLength = 0;
        // The number of groups from the start of the file to the end of the group where the run
        // is completed; it stays 0 when no run is completed.
        int endGroup = 0;
        // This starts at 0, so the first nonzero group always passes.
        float previousValue = 0;
        const int minSilenceCount = 10;
        for (int i = 0; i < samples.Count; i++)
        {
            float currentValue = samples[i];
            // With fadeThreshold 0.9, a group passes when it exceeds 90% of the group before it.
            // For example, after 0.5 it must exceed 0.45.
            if (currentValue > previousValue * fadeThreshold)
            {
                runLength++;
            }
            else
            {
                runLength = 0;
            }

            // The scan stops at the tenth passing group in a row. Any failing group resets the
            // run.
            if (runLength >= minSilenceCount)
            {
                endGroup = samples.Count - i;
                break;
            }
            else
            {
                previousValue = currentValue;
            }
        }

        // Calculate the end fade point in time before resetting the position. Each group holds
        // factor interleaved floats, so it covers factor / channels frames.
        double endFadePointMs = ((double)endGroup * factor / reader.WaveFormat.Channels / reader.WaveFormat.SampleRate * 1000);

        // Reset the position to where it was before the method was called
        reader.Position = originalPosition;

        // Always return a TimeSpan
        return TimeSpan.FromMilliseconds(endFadePointMs);
    }

    public static double DetectFadeOutByQuarterSecondDb(AudioFileReader reader)
    {
        double fadeOutMilliseconds = 0;

        // Store the original position
        var originalPosition = reader.Position;

        // This is a quarter second of interleaved floats. For example, 44100 / 4 * 2 = 22050
        // floats for stereo.
        float[] buffer = new float[reader.WaveFormat.SampleRate / 4 * reader.WaveFormat.Channels]; // one-fourth second buffer
        List<int> intensities = new();
        bool endOfFileReached = false;

        while (!endOfFileReached)
        {
            int samplesRead = reader.Read(buffer, 0, buffer.Length);
            // The final read returns 0, so count stays 0, no entry is added and the loop ends.
            if (samplesRead == 0) endOfFileReached = true;

            double sumDb = 0;
            int count = 0;
            for (int i = 0; i < samplesRead; i += reader.WaveFormat.Channels)
            {
                float firstChannel = buffer[i];
                // Only the first two channels are read. The sum is divided by the full channel
                // count.
                float secondChannel = reader.WaveFormat.Channels > 1 ? buffer[i + 1] : 0.0f;
                float averageSampleValue = (Math.Abs(firstChannel) + Math.Abs(secondChannel)) / Math.Max(1, reader.WaveFormat.Channels);
                // A zero average maps to the -80 dB floor instead of taking Log10(0).
                double dB = averageSampleValue > 0 ? 20 * Math.Log10(averageSampleValue) : -80;

                // Normalize dB to 0-255
                int normalizedDb = (int)Math.Max(0, Math.Min((dB + 80.0) * (255.0 / 80.0), 255));
                sumDb += normalizedDb;
                count++;
            }

            if (count > 0)
            {
                int averageDbNormalized = (int)(sumDb / count);
                intensities.Add(averageDbNormalized);
            }
        }

        for (int i = intensities.Count - 1; i >= 0; i--)
        {
            // 150 on this scale is about -32.9 dB, since -80 + 150 * 80 / 255 = -32.94.
            if (intensities[i] > 150)
            {
                // Each entry stands for 250 ms. For example, entry 480 gives 120000 ms.
                fadeOutMilliseconds = (i * 250);
                Global.ShowDebug($"Fade out detected at {fadeOutMilliseconds} milliseconds");
                break;
            }
        }

        // Reset the position to where it was before the method was called
        reader.Position = originalPosition;

        // The result is 0 both when no block passes and when only block 0 passes.
        return fadeOutMilliseconds;
    }

    public static void PrintAverageDbPerHalfSecond(AudioFileReader reader)
    {
        // Store the original position
        var originalPosition = reader.Position;

        // This is half a second of interleaved floats. For example, 44100 / 2 * 2 = 44100 floats
        // for stereo.
        float[] buffer = new float[reader.WaveFormat.SampleRate / 2 * reader.WaveFormat.Channels]; // half-second buffer
        List<int> intensities = new();
        bool endOfFileReached = false;

        while (!endOfFileReached)
        {
            int samplesRead = reader.Read(buffer, 0, buffer.Length);
            if (samplesRead == 0) endOfFileReached = true;

            double sumDb = 0;
            int count = 0;
            for (int i = 0; i < samplesRead; i += reader.WaveFormat.Channels)
            {
                float firstChannel = buffer[i];
                float secondChannel = reader.WaveFormat.Channels > 1 ? buffer[i + 1] : 0.0f;
                float averageSampleValue = (Math.Abs(firstChannel) + Math.Abs(secondChannel)) / Math.Max(1, reader.WaveFormat.Channels);
                double dB = averageSampleValue > 0 ? 20 * Math.Log10(averageSampleValue) : -80;

                // Normalize dB to 0-255
                int normalizedDb = (int)Math.Max(0, Math.Min((dB + 80.0) * (255.0 / 80.0), 255));
                sumDb += normalizedDb;
                count++;
            }

            if (count > 0)
            {
                int averageDbNormalized = (int)(sumDb / count);
                intensities.Add(averageDbNormalized);
            }
        }

        Global.ShowDebug("Average dB values per half-second (normalized to 0-255):");
        foreach (var intensity in intensities)
        {
            Global.ShowDebug(intensity);
        }

        for (int i = intensities.Count - 1; i >= 0; i--)
        {
            if (intensities[i] > 150)
            {
                // Each entry is half a second. For example, i = 250 gives 125 s, shown as 2
                // minutes and 5.00 seconds.
                double fadeOutSeconds = i * 0.5;
                double minutes = Math.Floor(fadeOutSeconds / 60);
                double seconds = (fadeOutSeconds % 60);
                Global.ShowDebug($"Fade out detected at {minutes} minutes and {seconds:F2} seconds");
                break;
            }
        }

        // Reset the position to where it was before the method was called
        reader.Position = originalPosition;
    }

    /// <summary>
    /// This maps -80..0 dB onto 0..255, clamping values outside that range first.
    /// </summary>
    private static int NormalizeDb(double dB)
    {
        // Clamp dB values to a range for normalization (-80 to 0 dB)
        dB = Math.Max(dB, -80.0);
        dB = Math.Min(dB, 0.0);
        // For example, -30 dB gives 50 * 3.1875 = 159.375, which truncates to 159.
        return (int)((dB + 80.0) * (255.0 / 80.0));
    }

    public static TimeSpan DetectFadeEndTime(List<int> normalizedDbArray, int sampleRate)
    {
        // This equals 159.
        int thresholdDb = NormalizeDb(-30); // Define a threshold in normalized dB
        int endTime = -1; // Default to -1 if no end time is found

        // Start scanning the array from the end to find where the signal drops below a threshold
        for (int i = normalizedDbArray.Count - 1; i >= 0; i--)
        {
            // This finds the last entry in the list that lies below the threshold.
            if (normalizedDbArray[i] < thresholdDb)
            {
                endTime = i; // Record index as time
                break;
            }
        }

        if (endTime != -1)
        {
            // Each index is taken as one second, so entries are expected one per second.
            return TimeSpan.FromSeconds(endTime); // Convert to seconds
        }

        // A match at index 0 also returns Zero, so that result is the same as not found.
        return TimeSpan.Zero; // Return zero duration if no fade end is found
    }

    private float? DetectFadeOutPoint(BlockAlignReductionStream stream, float thresholdDb = -60.0f, float quietDurationSeconds = 1.0f)
    {
        int bitsPerSample = stream.WaveFormat.BitsPerSample;
        int channels = stream.WaveFormat.Channels;
        int bytesPerSample = bitsPerSample / 8 * channels;
        long totalSamples = stream.Length / bytesPerSample;
        switch (bitsPerSample)
        {
            case 16:
            case 24:
            case 32:
                stream.Position = stream.Length;
                byte[] buffer = new byte[bytesPerSample];
                // -60 dB gives 10^(-3) = 0.001.
                float thresholdAmplitude = (float)Math.Pow(10, thresholdDb / 20);
                int sampleRate = stream.WaveFormat.SampleRate;
                // For example, 1.0 s at 44100 Hz requires 44100 quiet frames.
                int quietDurationInSamples = (int)(stream.WaveFormat.SampleRate * quietDurationSeconds);

                float? quietStartMs = null;
                int quietSampleCount = 0;

                for (long i = totalSamples - 1; i >= 0; i--)
                {
                    // The position is set before every read because Read moves the stream forward.
                    stream.Position = i * bytesPerSample;
                    stream.Read(buffer, 0, bytesPerSample);

                    float? amplitude = GetAmplitude(buffer, bitsPerSample, channels, stream.WaveFormat.Encoding);

                    // A null amplitude goes to the else branches, so it ends or resets the quiet
                    // run like a loud frame does.
                    if (amplitude != null && amplitude < thresholdAmplitude)
                    {
                        quietSampleCount++;
                    }
                    else if (quietSampleCount >= quietDurationInSamples)
                    {
                        // The quiet run covers frames i + 1 through i + quietSampleCount. This
                        // takes its start.
                        quietStartMs = ((float)(i + 1) / sampleRate) * 1000;
                        break;
                    }
                    else
                    {
                        // A loud frame after a short quiet run starts the count again.
                        quietSampleCount = 0;
                    }
                }

                // This stays null if the quiet run reaches the start of the file without being
                // followed by a loud frame.
                return quietStartMs;
            default:
                Global.ShowDebug($"Unsupported bit depth: {bitsPerSample}");
                return null;
        }
    }

    private int DetectLoudnessIncrease(byte[] waveData, int bitsPerSample, int channels, WaveFormatEncoding encoding, int samplesPerSegment)
    {
        List<float> amplitudes = new();
        // This is bytes per frame. Segments below are measured in frames.
        int bytesPerSample = bitsPerSample / 8 * channels;
        int bytesPerSegment = samplesPerSegment * bytesPerSample;

        // Break waveData into chunks of samplesPerSegment * bytesPerSample
        int index = 0;
        while (index < waveData.Length)
        {
            // This is the end index of the chunk, clamped to the array. The last chunk may be
            // shorter than a full segment.
            int chunkEnd = Math.Min(index + bytesPerSegment, waveData.Length);
            byte[] chunkData = new byte[chunkEnd - index];
            Array.Copy(waveData, index, chunkData, 0, chunkData.Length);

            // Calculate the average amplitude of this segment
            float avgAmplitude = GetAmplitude(chunkData, bitsPerSample, channels, encoding);
            amplitudes.Add(avgAmplitude);
            index += bytesPerSegment;
        }

        // Analyze the amplitude curve for significant increases in loudness
        for (int i = 1; i < amplitudes.Count; i++)
        {
            // Trigger a CUE point when there's a large sudden increase (threshold can be fine-tuned)
            if (amplitudes[i] > amplitudes[i - 1] * 1.2f) // 20% increase threshold
            {
                // The segment number times its length gives the frame index where that segment
                // starts.
                return i * samplesPerSegment; // Convert to sample index (CUE point)
            }
        }

        // -1 also results when there are fewer than two segments.
        return -1; // No CUE point found
    }

    private float? DetectFadeOut_new(BlockAlignReductionStream stream, float thresholdDb)
    {
        try
        {
            // This is bytes for one channel only. The buffer holds 1024 such samples.
            int bytesPerSample = stream.WaveFormat.BitsPerSample / 8;
            byte[] buffer = new byte[1024 * bytesPerSample];
            float fadeOutPoint = -1;

            // Start reading from the end of the stream
            stream.Position = stream.Length;

            while (stream.Position > 0)
            {
                // This steps back one buffer. Clamping at 0 means the first block may overlap one
                // already read.
                long newPosition = stream.Position - buffer.Length;
                if (newPosition < 0)
                    newPosition = 0;
                stream.Position = newPosition;

                int bytesRead = stream.Read(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                    break;

                float rmsLevel = CalculateRms(buffer, bytesRead, bytesPerSample);
                // Silent blocks are skipped so Log10 never receives 0.
                if (rmsLevel != 0)
                {
                    float db = 20 * (float)Math.Log10(rmsLevel);
                    float currentTimeMs = (float)stream.CurrentTime.TotalMilliseconds;
                    // Only the first qualifying block met from the end is kept, which is the
                    // latest one in the file.
                    if (db < thresholdDb && fadeOutPoint == -1)
                    {
                        fadeOutPoint = currentTimeMs;
                    }
                }

                // Step back so the next read moves further towards the start
                stream.Position = newPosition;
            }

            // A point at exactly 0 ms is treated the same as not found.
            return fadeOutPoint > 0 ? fadeOutPoint : null;
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Error in fade-out detection: " + ex.Message);
            return null;
        }
    }

    private (float? fadeStartMs, float? cueMs) DetectFadeOutAndCue_1(BlockAlignReductionStream stream, float thresholdDb)
    {
        try
        {
            int bytesPerSample = stream.WaveFormat.BitsPerSample / 8;
            byte[] buffer = new byte[1024 * bytesPerSample];
            float fadeOutPoint = -1;
            float cuePoint = -1;

            // Start reading from the beginning of the stream
            stream.Position = 0;

            while (stream.Position < stream.Length)
            {
                int bytesRead = stream.Read(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                    break;

                float rmsLevel = CalculateRms(buffer, bytesRead, bytesPerSample);
                float db = 20 * (float)Math.Log10(rmsLevel);
                // The position is already past the block, so this is the block's end time. For
                // example, 88200 bytes at 176400 bytes per second gives 500 ms.
                float currentTimeMs = stream.Position / (float)stream.WaveFormat.AverageBytesPerSecond * 1000;

                // Detect fade-out point
                if (db < thresholdDb && fadeOutPoint == -1)
                {
                    // This keeps the earliest quiet block in the file.
                    fadeOutPoint = currentTimeMs;
                }

                // Detect cue point
                if (db >= thresholdDb)
                {
                    // This is overwritten on every loud block, so it ends as the latest loud
                    // block.
                    cuePoint = currentTimeMs;
                }
            }

            // 0 and -1 both come back as null.
            return (fadeOutPoint > 0 ? fadeOutPoint : null, cuePoint > 0 ? cuePoint : null);
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Error in fade-out detection: " + ex.Message);
            return (null, null);
        }
    }


    private float CalculateRms(byte[] buffer, int bytesRead, int bytesPerSample)
    {
        float sum = 0;
        // Trailing bytes that do not fill a whole sample are ignored.
        int numSamples = bytesRead / bytesPerSample;

        for (int i = 0; i < numSamples; i++)
        {
            // Assuming 16-bit, 24-bit, or 32-bit PCM data
            if (bytesPerSample == 2)
            {
                short sample = BitConverter.ToInt16(buffer, i * bytesPerSample);
                sum += sample * sample;
            }
            else if (bytesPerSample == 3)
            {
                // 24-bit PCM data
                byte[] temp = new byte[3];
                Array.Copy(buffer, i * bytesPerSample, temp, 0, 3);
                // The three bytes are assembled little-endian, low byte first, before sign
                // extension.
                int sample = temp[2] << 16 | temp[1] << 8 | temp[0];
                if ((sample & 0x800000) != 0) // Check for negative values in 24-bit signed data
                    sample |= unchecked((int)0xFF000000);
                // The cast to float keeps the product from overflowing int. A 24-bit square can
                // reach 2^46.
                sum += (float)sample * sample;
            }
            else if (bytesPerSample == 4)
            {
                // 32-bit integer PCM data
                float sample = BitConverter.ToInt32(buffer, i * bytesPerSample);
                sum += sample * sample;
            }
        }

        // If no whole sample was read, 0 / 0 gives NaN.
        return (float)Math.Sqrt(sum / numSamples);
    }

    public void DetectAudioFadeWithoutAveragingFromEnd(int filename_value)
    {
        try
        {
            if (Global.stream != null)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();

                int bitsPerSample = Global.stream.WaveFormat.BitsPerSample;
                int channels = Global.stream.WaveFormat.Channels;
                int bytesPerSample = (bitsPerSample / 8) * channels;

                switch (bitsPerSample)
                {
                    case 16:
                    case 24:
                    case 32:
                        Global.stream.Position = Global.stream.Length;  // Start at the end of the file

                        // Threshold representing -30 dB (normalized)
                        double silenceThreshold = Math.Pow(10, -30.0 / 20.0);

                        byte[] buffer = new byte[bytesPerSample];

                        // Read backwards from the end of the file
                        while (Global.stream.Position > 0)
                        {
                            long currentPosition = Global.stream.Position;

                            // Move backwards by one sample
                            Global.stream.Position = Math.Max(currentPosition - bytesPerSample, 0);

                            int bytesRead = Global.stream.Read(buffer, 0, bytesPerSample);
                            if (bytesRead == 0)
                                break;
                            // Read moved the position forward again; step back to the frame just read
                            Global.stream.Position -= bytesRead;

                            float? amplitude = GetAmplitude(buffer, bitsPerSample, channels, Global.stream.WaveFormat.Encoding);

                            // Stop at the first audible sample that is below the silence threshold
                            if (amplitude > 0 && amplitude < silenceThreshold)
                            {
                                break;
                            }
                        }

                        // Clean up resources
                        Global.stream.Dispose();
                        break;
                    default:
                        Global.ShowDebug($"Unsupported bit depth: {bitsPerSample}");
                        return;
                }
            }
            else
            {
                Global.ShowDebug("waveStream is null - DetectAudioFadeWithoutAveragingFromEnd");
            }
        }
        catch (Exception ex)
        {
            Global.ShowDebug($"Error while processing waveStream: {ex.Message}");
        }
    }

    public void DetectAudioFadeWithAveragingFromEnd(int filename_value)
    {
        try
        {
            if (Global.stream != null)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();

                int bitsPerSample = Global.stream.WaveFormat.BitsPerSample;
                int channels = Global.stream.WaveFormat.Channels;
                int bytesPerSample = (bitsPerSample / 8) * channels;
                int sampleRate = Global.stream.WaveFormat.SampleRate;

                switch (bitsPerSample)
                {
                    case 16:
                    case 24:
                    case 32:
                        Global.stream.Position = Global.stream.Length;  // Start at the end of the file

                        // Threshold representing -30 dB (normalized)
                        double silenceThreshold = Math.Pow(10, -30.0 / 20.0);

                        // This counts windows in a row whose average is above the threshold.
                        int thresholdCount = 0;
                        int maximumThresholdCount = 10;

                        int averageWindowSizeInSamples = 10;  // Number of samples to average
                        double[] samples = new double[averageWindowSizeInSamples];
                        int sampleIndex = 0;

                        byte[] buffer = new byte[bytesPerSample];

                        while (Global.stream.Position > 0)
                        {
                            long currentPosition = Global.stream.Position;

                            // Move backwards by one sample for the next read
                            Global.stream.Position = Math.Max(currentPosition - bytesPerSample, 0);

                            int bytesRead = Global.stream.Read(buffer, 0, bytesPerSample);
                            if (bytesRead == 0)
                                break;
                            // Read moved the position forward again; step back to the frame just read
                            Global.stream.Position -= bytesRead;

                            double sample = 0;

                            // Convert buffer into sample magnitude manually
                            if (bitsPerSample == 16)
                            {
                                // Only the first channel is decoded, since the offset is 0.
                                sample = BitConverter.ToInt16(buffer, 0) / 32767.0;  // Normalize to -1.0 to 1.0
                            }
                            else if (bitsPerSample == 24)
                            {
                                int pcmValue = (buffer[0] | (buffer[1] << 8) | (buffer[2] << 16));
                                if ((pcmValue & 0x800000) != 0)  // Check for negative values in 24-bit audio
                                    pcmValue |= unchecked((int)0xFF000000);
                                // 8388608 is 2^23, the magnitude of the lowest 24-bit value.
                                sample = pcmValue / 8388608.0;  // Normalize to -1.0 to 1.0
                            }
                            else if (bitsPerSample == 32)
                            {
                                // 32-bit data is read as IEEE float here, not as an integer.
                                sample = BitConverter.ToSingle(buffer, 0) / 1.0;  // Normalized float sample
                            }

                            samples[sampleIndex] = Math.Abs(sample);  // Take absolute value of the sample
                            sampleIndex++;

                            // Process in chunks of averageWindowSizeInSamples
                            if (sampleIndex == averageWindowSizeInSamples)
                            {
                                // The window average is taken only once all ten slots are filled.
                                double averageSample = samples.Average();
                                sampleIndex = 0;  // Reset for next chunk

                                // -30 dB normalized (based on the previously established silence threshold)
                                if (averageSample > silenceThreshold)
                                {
                                    thresholdCount++;
                                }
                                else
                                {
                                    thresholdCount = 0;  // Reset count if the level drops below the threshold
                                }

                                // If the level stays above the threshold for enough chunks, the fade end is found
                                if (thresholdCount >= maximumThresholdCount)
                                {
                                    double fadeEndTimeInSeconds = (Global.stream.Length - currentPosition) / sampleRate;
                                    Global.ShowDebug($"Fade detected at time {fadeEndTimeInSeconds:F2} seconds.");
                                    break;
                                }
                            }
                        }

                        // Close the file stream after processing
                        Global.stream.Dispose();
                        break;
                    default:
                        Global.ShowDebug($"Unsupported bit depth: {bitsPerSample}");
                        return;
                }
            }
            else
            {
                Global.ShowDebug("waveStream is null - DetectAudioFadeWithAveragingFromEnd");
            }
        }
        catch (Exception ex)
        {
            Global.ShowDebug($"Error while processing waveStream: {ex.Message}");
        }
    }

    public void DetectAudioFadeWithAveraging(int filename_value)
    {
        try
        {
            if (Global.stream != null)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                int bitsPerSample = Global.stream.WaveFormat.BitsPerSample;
                int channels = Global.stream.WaveFormat.Channels;
                int bytesPerSample = (bitsPerSample / 8) * channels;
                int sampleRate = Global.stream.WaveFormat.SampleRate;

                switch (bitsPerSample)
                {
                    case 16:
                    case 24:
                    case 32:
                        // The scan runs forward from the first frame.
                        Global.stream.Position = 0;  // Start at the beginning of the file

                        // Threshold representing -30 dB
                        double silenceThreshold = Math.Pow(10, -30.0 / 20.0);

                        int thresholdCount = 0;
                        int maximumThresholdCount = 10;

                        // 1000 frames is about 22.7 ms at 44100 Hz. Ten quiet windows in a row
                        // cover about 227 ms.
                        int averageWindowSizeInSamples = 1000;  // Number of samples to average
                        double[] samples = new double[averageWindowSizeInSamples];
                        int sampleIndex = 0;
                        long fadeEndIndex = 0;

                        byte[] buffer = new byte[bytesPerSample];

                        while (Global.stream.Position < Global.stream.Length)
                        {
                            int bytesRead = Global.stream.Read(buffer, 0, bytesPerSample);
                            if (bytesRead == 0)
                                break;

                            // Convert buffer into sample magnitude manually
                            double sample = 0;

                            if (bitsPerSample == 16)
                            {
                                sample = (double)BitConverter.ToInt16(buffer, 0) / 32767.0;  // Normalize to -1.0 to 1.0
                            }
                            else if (bitsPerSample == 24)
                            {
                                int pcmValue = (buffer[0] | (buffer[1] << 8) | (buffer[2] << 16));
                                if ((pcmValue & 0x800000) != 0)
                                    pcmValue |= unchecked((int)0xFF000000);
                                sample = (double)pcmValue / 8388608.0;  // Normalize to -1.0 to 1.0
                            }
                            else if (bitsPerSample == 32)
                            {
                                sample = BitConverter.ToSingle(buffer, 0) / 1.0;  // Normalized float sample
                            }

                            samples[sampleIndex] = Math.Abs(sample);  // Take absolute value of the sample
                            sampleIndex++;
                            fadeEndIndex++;

                            // Process in chunks of averageWindowSizeInSamples
                            if (sampleIndex == averageWindowSizeInSamples)
                            {
                                double averageSample = samples.Average();
                                sampleIndex = 0;  // Reset for next chunk

                                // -30 dB normalized (based on the previously established silence threshold)
                                if (averageSample < silenceThreshold)
                                {
                                    // A window counts as quiet when its average is below the
                                    // threshold. A loud window resets the run.
                                    thresholdCount++;
                                }
                                else
                                {
                                    thresholdCount = 0;  // Reset count if loud enough
                                }

                                if (thresholdCount >= maximumThresholdCount)
                                {
                                    // Calculate the fadeEnd in time (seconds)
                                    double fadeEndTimeInSeconds = (double)fadeEndIndex / sampleRate;
                                    Global.ShowDebug($"Fade detected at time {fadeEndTimeInSeconds:F2} seconds.");
                                    break;
                                }
                            }
                        }
                        break;
                    default:
                        Global.ShowDebug($"Unsupported bit depth: {bitsPerSample}");
                        return;
                }

                // Disposal is reached only for supported depths, because the default case returns
                // first.
                Global.stream.Dispose();
            }
            else
            {
                Global.ShowDebug("waveStream is null - DetectAudioFadeWithAveraging");
            }
        }
        catch (Exception ex)
        {
            Global.ShowDebug($"Error while processing waveStream: {ex.Message}");
        }
    }

    public void LoadWaveToMemoryAndFindFade(int filename_value)
    {
        if (Global.stream != null)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();

            int bitsPerSample = Global.stream.WaveFormat.BitsPerSample;
            int channels = Global.stream.WaveFormat.Channels;
            int bytesPerSample = (bitsPerSample / 8) * channels;

            switch (bitsPerSample)
            {
                case 16:
                case 24:
                case 32:
                    if (Global.stream.Position != 0)
                    {
                        Global.stream.Position = 0;  // Start at the beginning of the file
                    }

                    int sampleRate = Global.stream.WaveFormat.SampleRate;
                    // There is one entry per frame, with channels folded to mono below.
                    double[] monoData = new double[Global.stream.Length / bytesPerSample];
                    byte[] bufferData = new byte[bytesPerSample];

                    int i = 0;
                    int bytesRead;
                    while ((bytesRead = Global.stream.Read(bufferData, 0, bytesPerSample)) > 0)
                    {
                        if (bytesRead < bytesPerSample)
                        {
                            // A short final frame is zero-padded so the decode reads defined
                            // bytes.
                            Array.Clear(bufferData, bytesRead, bytesPerSample - bytesRead);  // Fill remaining with 0
                        }

                        double sampleValue = 0;

                        if (channels == 1)
                        {
                            // Mono: Single channel
                            sampleValue = ConvertToSample(bufferData, bitsPerSample, 0);
                        }
                        else if (channels == 2)
                        {
                            // Stereo: Combine two channels by averaging
                            double leftChannel = ConvertToSample(bufferData, bitsPerSample, 0);
                            // The right channel starts halfway through the frame. For example,
                            // 16-bit stereo puts it at offset 2.
                            double rightChannel = ConvertToSample(bufferData, bitsPerSample, bytesPerSample / 2);
                            sampleValue = (leftChannel + rightChannel) / 2;
                        }

                        // Files with more than two channels store 0 for every frame.
                        monoData[i++] = sampleValue;
                    }

                    // Detect fade
                    double fadeTime = FindFadePoint(monoData, sampleRate);
                    if (fadeTime != -1)
                    {
                        Global.ShowDebug($"Fade detected at {fadeTime:0.00} seconds.");
                    }
                    else
                    {
                        Global.ShowDebug("No fade point detected.");
                    }

                    // Close the file stream after processing
                    Global.stream.Dispose();
                    break;
                default:
                    Global.ShowDebug($"Unsupported bit depth: {bitsPerSample}");
                    return;
            }
        }
        else
        {
            Global.ShowDebug("waveStream is null - LoadWaveToMemoryAndFindFade");
        }
    }

    // Helper function to convert bytes to float samples based on bit depth
    private double ConvertToSample(byte[] waveData, int bitsPerSample, int offset)
    {
        switch (bitsPerSample)
        {
            case 16:
                // Dividing by 32767 lets -32768 map slightly below -1.
                return BitConverter.ToInt16(waveData, offset) / 32767.0;  // Normalize to [-1, 1]

            case 24:
                // Convert 3-byte sample to a signed integer
                int value = (waveData[offset] | (waveData[offset + 1] << 8) | (waveData[offset + 2] << 16));
                if ((value & 0x800000) != 0) // Extend sign for negative 24-bit values
                    value |= unchecked((int)0xFF000000);
                return value / 8388608.0; // Normalize to [-1, 1]

            case 32:
                // Convert 32-bit integer sample
                return BitConverter.ToInt32(waveData, offset) / 2147483647.0;

            default:
                throw new NotSupportedException($"Unsupported bit depth: {bitsPerSample}");
        }
    }

    // Function to find the fade point by analyzing amplitude
    public double FindFadePoint(double[] monoData, int sampleRate)
    {
        // This gives 100 ms windows. For example, 44100 / 10 = 4410 frames.
        int windowSize = sampleRate / 10; // Analyze in 100ms windows

        // Find the maximum absolute amplitude in the entire mono signal
        double maxAmplitude = monoData.Max(Math.Abs);
        if (maxAmplitude == 0)
        {
            Global.ShowDebug("Audio is silent.");
            return -1;
        }

        // Loop through and find where the amplitude falls below the threshold and stays there
        for (int i = (monoData.Length - windowSize); i >= 0; i -= windowSize)
        {
            // Calculate RMS of the window
            double rms = 0;
            for (int j = 0; j < windowSize && (i + j) < monoData.Length; j++)
            {
                rms += Math.Pow(monoData[i + j], 2);
            }
            // This always divides by the full window size.
            rms = Math.Sqrt(rms / windowSize);

            // Check if RMS is below 25% of the loudest amplitude
            if (rms / maxAmplitude <= 0.25)
            {
                // This returns the end of the window. For example, i = 44100 with 4410-frame
                // windows at 44100 Hz gives 1.10 s.
                double fadeTime = (double)(i + windowSize) / sampleRate;
                Global.ShowDebug($"Fade point found at {fadeTime:0.00} seconds.");
                return fadeTime;
            }
        }

        Global.ShowDebug("Fade point not found.");
        return -1; // Indicate fade not found
    }

    private (float? fadeStartMs, float? cueMs) DetectFadeOutAndCue_older_not_working(BlockAlignReductionStream stream, float thresholdDb)
    {
        int bitsPerSample = stream.WaveFormat.BitsPerSample;
        int channels = stream.WaveFormat.Channels;
        int bytesPerSample = (bitsPerSample / 8) * channels;
        long totalSamples = stream.Length / bytesPerSample;

        switch (bitsPerSample)
        {
            case 16:
            case 24:
            case 32:
                // Start reading from the end of the stream
                stream.Position = stream.Length;
                byte[] buffer = new byte[bytesPerSample];
                float thresholdAmplitude = (float)Math.Pow(10, thresholdDb / 20);
                float? fadeOutPoint = null;
                float? cuePoint = null;

                for (long i = totalSamples - 1; i >= 0; i--)
                {
                    if (stream.Position <= 0)
                        break;

                    stream.Position = Math.Max(0, stream.Position - bytesPerSample);
                    int bytesRead = stream.Read(buffer, 0, bytesPerSample);
                    if (bytesRead != bytesPerSample)
                    {
                        Global.ShowDebug($"Unexpected bytes read: {bytesRead}");
                    }
                    else if (buffer[0] != 0)
                    {
                        Global.ShowDebug("yes");
                        break;
                    }
                }

                // The second pass starts again from the end of the stream.
                stream.Position = stream.Length;

                // Scan again from the end and check for fade-out
                for (long i = totalSamples - 1; i >= 0; i--)
                {
                    stream.Position = Math.Max(0, stream.Position - bytesPerSample);
                    stream.Read(buffer, 0, bytesPerSample);

                    float? amplitude = GetAmplitude(buffer, bitsPerSample, channels, stream.WaveFormat.Encoding);

                    if (amplitude != null)
                    {
                        if (amplitude > thresholdAmplitude)
                        {
                            // A loud frame sets the cue point and clears any quiet point found so
                            // far.
                            cuePoint = ((float)i / stream.WaveFormat.SampleRate) * 1000;
                            fadeOutPoint = null;
                        }
                        else if (fadeOutPoint == null)
                        {
                            // This keeps the first quiet frame found since the last loud one.
                            fadeOutPoint = ((float)i / stream.WaveFormat.SampleRate) * 1000;
                        }
                    }
                }

                return (fadeOutPoint, cuePoint);
            default:
                Global.ShowDebug($"Unsupported bit depth: {bitsPerSample}");
                return (null, null);
        }
    }
}

// Stand-in for NAudio 2.2.1's WaveOutEvent / WaveOut / WaveOutCapabilities (NAudio.WinMM cannot be
// restored here, and winmm.dll does not exist off Windows). WaveOutEvent is a NULL output device:
// Play pulls the provider on a background thread at real-time pace (AverageBytesPerSecond of its
// WaveFormat) and discards the audio; at the end of the stream or on Stop it raises PlaybackStopped
// through the SynchronizationContext captured at construction, like NAudio does. WaveOut offers
// only the static device queries the program calls; it reports this one null device.
using System;
using System.Diagnostics;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveOutEvent : IWavePlayer
    {
        private readonly SynchronizationContext syncContext = SynchronizationContext.Current;
        private readonly object sync = new object();
        private IWaveProvider provider;
        private Thread thread;
        private volatile PlaybackState state = PlaybackState.Stopped;

        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        /// <summary>Device index; -1 (the default) and 0 both mean the null device.</summary>
        public int DeviceNumber { get; set; } = -1;

        public float Volume { get; set; } = 1.0f;

        public PlaybackState PlaybackState => state;

        public WaveFormat OutputWaveFormat => provider?.WaveFormat;

        public void Init(IWaveProvider waveProvider)
        {
            if (state != PlaybackState.Stopped)
                throw new InvalidOperationException("Can't re-initialize during playback");
            provider = waveProvider ?? throw new ArgumentNullException(nameof(waveProvider));
        }

        public void Play()
        {
            if (provider == null) throw new InvalidOperationException("Must call Init first");
            Thread previous = null;
            lock (sync)
            {
                if (state == PlaybackState.Playing) return;
                if (state == PlaybackState.Paused)
                {
                    state = PlaybackState.Playing;
                    Monitor.PulseAll(sync);
                    return;
                }
                previous = thread;
            }
            // A stopped thread still winding down is waited for, so two never pull the provider.
            if (previous != null && previous != Thread.CurrentThread) previous.Join();
            lock (sync)
            {
                state = PlaybackState.Playing;
                thread = new Thread(PlaybackThread) { IsBackground = true, Name = "Null WaveOut" };
                thread.Start();
            }
        }

        public void Pause()
        {
            lock (sync)
            {
                if (state == PlaybackState.Playing) state = PlaybackState.Paused;
                Monitor.PulseAll(sync);
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                state = PlaybackState.Stopped;
                Monitor.PulseAll(sync);
            }
        }

        private void PlaybackThread()
        {
            Exception error = null;
            IWaveProvider source = provider;
            try
            {
                WaveFormat format = source.WaveFormat;
                int bytesPerSecond = Math.Max(1, format.AverageBytesPerSecond);
                int blockAlign = Math.Max(1, format.BlockAlign);
                int chunk = Math.Max(blockAlign, bytesPerSecond / 10 / blockAlign * blockAlign);
                var buffer = new byte[chunk];
                var clock = new Stopwatch();
                long bytesPlayed = 0;
                while (true)
                {
                    lock (sync)
                    {
                        while (state == PlaybackState.Paused) { clock.Stop(); Monitor.Wait(sync); }
                        if (state == PlaybackState.Stopped) break;
                        clock.Start();
                    }
                    int read = source.Read(buffer, 0, buffer.Length);
                    if (read <= 0) break;
                    bytesPlayed += read;
                    long dueMs = bytesPlayed * 1000 / bytesPerSecond;
                    lock (sync)
                    {
                        long left;
                        while (state == PlaybackState.Playing && (left = dueMs - clock.ElapsedMilliseconds) > 0)
                            Monitor.Wait(sync, (int)Math.Min(left, int.MaxValue));
                    }
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            lock (sync) state = PlaybackState.Stopped;
            RaisePlaybackStopped(error);
        }

        private void RaisePlaybackStopped(Exception e)
        {
            var handler = PlaybackStopped;
            if (handler == null) return;
            var args = new StoppedEventArgs(e);
            if (syncContext == null) handler(this, args);
            else syncContext.Post(_ => handler(this, args), null);
        }

        public void Dispose()
        {
            Stop();
            Thread t = thread;
            if (t != null && t != Thread.CurrentThread) t.Join(1000);
        }
    }

    public class WaveOut
    {
        private WaveOut() { }

        /// <summary>Number of output devices: only the null device.</summary>
        public static int DeviceCount => 1;

        public static WaveOutCapabilities GetCapabilities(int devNumber)
        {
            if (devNumber != 0 && devNumber != -1)
                throw new ArgumentOutOfRangeException(nameof(devNumber), "No such output device");
            return new WaveOutCapabilities("Null output device");
        }
    }

    public struct WaveOutCapabilities
    {
        internal WaveOutCapabilities(string productName) { ProductName = productName; }

        public string ProductName { get; }
    }
}

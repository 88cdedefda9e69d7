/*
 * Shared application state and helpers for a multi-file waveform and cue editor. The editor keeps
 * one set of public static fields that every part of the program reads and writes. Form-showing
 * extensions add beta workflow tracking before a window opens, but only when beta mode is on.
 * ShowDebug sends messages to the console and an optional log file. ShutDownAppForTelemetryAsync
 * saves the tracked workflow and logs shutdown in a fixed order.
 */
using NAudio.Wave;
using Newtonsoft.Json.Linq;
using ScottPlot;
using ScottPlot.Rendering;
using Spectrogram;
using System.IO;
using VisualSegueEditorv2;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Each overload does the same thing. It hooks the form into BetaWorkflowTracker only when
    /// BetaManager.IsBetaMode is true, then calls the matching Show or ShowDialog, so callers can
    /// use these in place of the plain WinForms calls.
    /// </summary>
    public static class FormExtensions
    {
        public static DialogResult ShowDialogTracked(this System.Windows.Forms.Form form)
        {
            // The hook must come before ShowDialog, because ShowDialog blocks until the form
            // closes; hooking afterwards would attach only to a closed form.
            if (BetaManager.IsBetaMode)
                BetaWorkflowTracker.HookIntoForm(form);
            return form.ShowDialog();
        }

        public static DialogResult ShowDialogTracked(this System.Windows.Forms.Form form, IWin32Window owner)
        {
            if (BetaManager.IsBetaMode)
                BetaWorkflowTracker.HookIntoForm(form);
            return form.ShowDialog(owner);
        }

        public static void ShowTracked(this System.Windows.Forms.Form form)
        {
            if (BetaManager.IsBetaMode)
                BetaWorkflowTracker.HookIntoForm(form);
            form.Show();
        }

        public static void ShowTracked(this System.Windows.Forms.Form form, IWin32Window owner)
        {
            if (BetaManager.IsBetaMode)
                BetaWorkflowTracker.HookIntoForm(form);
            form.Show(owner);
        }
    }

/// <summary>
/// Every member is static and public, with no locking, so any form or background task that touches
/// a field sees and changes the same single value.
/// </summary>
internal class Global

{
    public static int g_BitsPerSample;

    public static string BetaTesting = "false";
    public static string SendTelemetry = "";

    public static int ShowDebugMessages = 0;
    public static bool WriteDebugLog = false;
    /// <summary>
    /// The path is resolved once, when the class is first used, through AppPaths.LogFile.
    /// </summary>
    private static readonly string logFilePath = AppPaths.LogFile("debug.log");
    /// <summary>
    /// ShowDebugMessages is overwritten on every call from WriteDebugLog: true gives 2 (console
    /// plus file) and false gives 0 (nothing), so whatever value was stored before the switch is
    /// discarded.
    /// </summary>
    public static void ShowDebug(object message)
    {
        // A null message becomes an empty string, so in file mode it still writes a timestamped
        // line with no text.
        string messageStr = message?.ToString() ?? string.Empty;
        ShowDebugMessages = WriteDebugLog ? 2 : 0;

        switch (ShowDebugMessages)
        {
            case 0:
                break;
            case 1:
                Console.WriteLine(messageStr);
                break;
            case 2:
                // The empty catch also covers the console write, so an unwritable or locked log
                // file never raises an exception in the caller.
                try
                {
                    Console.WriteLine(messageStr);
                    // Each entry is a bracketed local timestamp in 24-hour year-month-day
                    // hour:minute:second form, then a space, the message and a newline. The file
                    // is appended to, never truncated.
                    File.AppendAllText(logFilePath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {messageStr}{Environment.NewLine}");
                }
                catch (Exception)
                {
                }
              
                break;
        }
    }

    //SeguePlugin Version
    public static List<List<float>> int_filenamewavedataLevels = new List<List<float>>();
    public static List<List<float>> int_filenamewavedataRight = new List<List<float>>();
    public static List<List<float>> int_filenamewavedataLeft = new List<List<float>>();

    public static int startPosition = 0;

    /// <summary>
    /// Every array in these groups has four entries, indexed 0 to 3, matching the four
    /// File_n_Loading flags below.
    /// </summary>
    public static decimal[] plot_Meta_Cue_sample_timeplot = new decimal[4];
    public static decimal[] plot_Meta_CueOverlap_sample_timeplot = new decimal[4];
    public static decimal[] plot_Meta_Intro_sample_timeplot = new decimal[4];
    public static decimal[] plot_Meta_HookStart_sample_timeplot = new decimal[4];
    public static decimal[] plot_Meta_HookLen_sample_timeplot = new decimal[4];
    public static decimal[] plot_Meta_Outro_sample_timeplot = new decimal[4];
    public static decimal[] plot_Meta_Segue_sample_timeplot = new decimal[4];

    public static double[] plot_Meta_Cue_sample = new double[4];
    public static double[] plot_Meta_CueOverlap_sample = new double[4];
    public static double[] plot_Meta_Intro_sample = new double[4];
    public static double[] plot_Meta_HookStart_sample = new double[4];
    public static double[] plot_Meta_HookLen_sample = new double[4];
    public static double[] plot_Meta_Outro_sample = new double[4];
    public static double[] plot_Meta_Segue_sample = new double[4];

    /// <summary>
    /// The millisecond values here and the string forms in the next group are separate arrays.
    /// Nothing in this class updates one when the other changes.
    /// </summary>
    public static int[] Meta_Intro_ms = new int[4];
    public static int[] Meta_CueDB_ms = new int[4];
    public static int[] Meta_Cue_ms = new int[4];
    public static int[] Meta_CueOverlap_ms = new int[4];
    public static int[] Meta_Segue_ms = new int[4];
    public static int[] Meta_Outro_ms = new int[4];
    public static int[] Meta_HookStart_ms = new int[4];
    public static int[] Meta_HookLen_ms = new int[4];

    public static string[] Meta_Intro_time = new string[4];
    public static string[] Meta_CueDB_time = new string[4];
    public static string[] Meta_Cue_time = new string[4];
    public static string[] Meta_CueOverlap_time = new string[4];
    public static string[] Meta_Segue_time = new string[4];
    public static string[] Meta_Outro_time = new string[4];
    public static string[] Meta_HookStart_time = new string[4];
    public static string[] Meta_HookLen_time = new string[4];

    public static int[] special_sample_rate = new int[4];
    public static int special_sample_rate_16_24 = 0;
    public static int[] bytesPerSample1 = new int[4];

    public static long[] samples = new long[4];
    public static long[] SamplesPerPixel1 = new long[4];
    public static double[] streamsamplelength = new double[4];
    public static double[] streamlength = new double[4];

    public static int File_1_Loading = 0;
    public static int File_2_Loading = 0;
    public static int File_3_Loading = 0;
    public static int File_4_Loading = 0;

    public static int HorizontalResizeBorderThicknessOffset = 0;

    public static int customWaveViewer1_width = 0;
    public static int customWaveViewer1_samplesperpixel = 0;

    public static int wavepeakloaded = 0;
    public static int wavepeakloadedMax = 100;

    public static int toolStripProgressBar3Value = 0;
    public static int toolStripProgressBar3Maximum = 100;

    public static double strangeWavePercentCorrection = 100.0;

    public static int AbortDrawing = 0;
    public static int CurrentlyDrawing = 0;

    public static string textBoxtrackBarZoomMax = "";
    public static string textBoxtrackBarZoomValue = "";
    public static string textBoxNavScrollBarMax = "";
    public static string textBoxNavScrollBarValue = "";

    public static string CurrentlyLoadFile = "";

    public static int trackBarGraphicsQuality = 5;
    public static int Stopped = 0;

    public static int registered = 0;
    public static string registeredName = "";

    public static int numberofsaves = 0;
    public static int selectedListItemIndex = 0;
    public static int mousemovingplots = 0;
    public static int QuitLoadingFile = 0;
    public static int StopLoadingFile = 0;

    public static bool LoadingWaveform;

    public static int oldloadcount = 0;

    public static double limitsXMax = 0;

    public static string executablePath = "";
    public static string LastFolderLocation = "";
    public static string LastFolderLocationTreeView = "";
    public static string TagLocation = "";
    public static string DisplayModeDefault = "";
    public static string SpectralDisplayThemeDefault = "";
    public static string OutputDevice = "";
    public static string AutoPopulateFileList = "";
    public static string AutoPopulateFileListSubFolders = "";
    public static string MetadataVersion = "";
    public static string fileformetadata = "";

    public static int ReadingMetadata_NoRefresh = 0;

    public static string startdate = "";
    public static string enddate = "";
    public static string startdateYYYY = "";
    public static string startdateMMM = "";
    public static string startdateDD = "";
    public static string enddateYYYY = "";
    public static string enddateMMM = "";
    public static string enddateDD = "";
    /// <summary>
    /// The defaults span a whole day, from midnight to the last second before the next midnight.
    /// </summary>
    public static string starttime = "00:00:00";
    public static string endtime = "23:59:59";
    public static string SPLVersionActive = "";
    public static string SPLVersionActive_temp = "";

    public static MemoryStream ms;
    public static Bitmap tempColumnDayPartImage;
    public static Bitmap tempColumnDayPartImage_last;
    public static Bitmap tempColumnDayPartImage_norestrictions;
    public static string tempColumnDayPartImage_norestrictions_made = "";
    public static ScottPlot.Image tempbmp;

    /// <summary>
    /// The list starts with two field names but is public and mutable, so other code can add to it
    /// or remove from it at run time.
    /// </summary>
    public static List<string> IgnoreSanitizedFields = new List<string>() { "XRestrictions", "XScheduled" };

    // Preview plot limits
    public static double SampleMaxLimit_Calculated = 0;

    public static string badtag = "";
    public static string FileError = "";
    public static string restrictionsHEX = "";
    public static byte[] restrictionsBytes;

    public static string TagMethod = "";

    public static string DoNotCountExtra = "0";
    public static string isimageinfile = "0";

    public static int ScanningCueFiles = 0;

    public static bool isSaving = false;

    public static int FieldFlag = 0;

    public static string OriginalSPLVersionOnWindowLoad = "";

    /// <summary>
    /// The NAudio playback objects are nullable and shared. Code must check them for null before
    /// use, because nothing here creates them.
    /// </summary>
    public static IWavePlayer? output;
    public static WaveStream? pcm;
    public static BlockAlignReductionStream? stream;
    public static SpectrogramGenerator? sg;
    public static CancellationTokenSource? _DrawingCanceller;




    /// <summary>
    /// The steps run in order: save the workflow, check for cancellation, log the shutdown, then
    /// wait 500 ms. ConfigureAwait(false) lets each continuation run without returning to the
    /// caller's synchronization context.
    /// </summary>
    public static async Task ShutDownAppForTelemetryAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            await BetaWorkflowTracker.SaveWorkflowAsync().ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            await BetaTelemetry.LogAppShutdownAsync(true).ConfigureAwait(false);
            // A cancellation during this delay throws OperationCanceledException, which leaves the
            // method through the first catch.
            await Task.Delay(500, cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // This rethrow must stay ahead of the general catch. OperationCanceledException
            // derives from Exception, so the catch-all below would otherwise swallow cancellation,
            // while every other failure in these steps is silently ignored.
            throw;
        }
        catch (Exception)
        {
        }
    }
}
}

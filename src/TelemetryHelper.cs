/*
 * Shows the context message as debug output. When either flag equals exactly "true", it also
 * starts BetaTelemetry.LogErrorAsync without awaiting it. Exceptions thrown before that call
 * returns are swallowed.
 */
using System;
using VisualSegueEditorv2;

public static class TelemetryHelper
{
    public static void LogException(string contextMessage, Exception ex)
    {
        try
        {
            Global.ShowDebug(contextMessage);

            if (Global.BetaTesting == "true" || Global.SendTelemetry == "true")
            {
                BetaTelemetry.LogErrorAsync(contextMessage, ex);
            }
        }
        catch
        {
            // Swallow telemetry errors to never crash the app
        }
    }
}

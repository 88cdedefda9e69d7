/*
 * Decides whether an email and version pair may run by asking a remote endpoint first, and falls
 * back to a single-entry JSON file on disk only when that request throws. CheckVerificationAsync
 * calls CheckWithServer. A positive answer is written through SaveVerificationCache, which sets an
 * expiry 24 hours after the save, while a negative answer is returned without touching the file.
 * Any exception on the server path, such as a timeout, a non-success status or a malformed body,
 * sends control to CheckCache. CheckCache accepts the file only if the email, version and verified
 * flag match and the expiry has not passed, and ClearCache deletes the file so later offline
 * checks fail.
 */
using NAudio.Dsp;
using NAudio.Wave;
using Microsoft.Win32;
using System.Text;
using System.Text.Json;
using Spectrogram;
using System.Data.SQLite;
using MySqlConnector;

namespace VisualSegueEditorv2
{
    public static class BetaVerification
    {
        /// <summary>
        /// This is a relative path, so the file is read and written in the process's current
        /// working directory. It holds one record, and each save overwrites whatever user or
        /// version was there before.
        /// </summary>
        private const string VerificationCacheFile = "beta_verification_cache.json";
        /// <summary>
        /// Counted from the moment of the last successful server check, not from verified_at.
        /// </summary>
        private const int CacheValidHours = 24; // Verification valid for 24 hours
        
        /// <summary>
        /// Shared result shape for the server, cache and public paths. UsedCache and CachedUntil
        /// are set only when the answer came from the file.
        /// </summary>
        public class VerificationResult
        {
            public bool IsVerified { get; set; }
            public bool UsedCache { get; set; }
            public DateTime? VerifiedAt { get; set; }
            public DateTime? CachedUntil { get; set; }
            public string? Message { get; set; }
        }
        
        /// <summary>
        /// Check if email+version is verified via server API
        /// Returns cached result if recent, otherwise checks server and updates cache
        /// </summary>
        public static async Task<VerificationResult> CheckVerificationAsync(string email, string version, string serverBaseUrl, string? applicationId = null)
        {
            // The catch below covers every failure inside CheckWithServer, including timeouts and
            // JSON parse errors, so those fall through to the cache instead of reaching the
            // caller.
            try
            {
                // Try to check server first
                var serverResult = await CheckWithServer(email, version, serverBaseUrl, applicationId);
                
                // A false flag from a reachable server denies access even if a fresh positive
                // cache exists. The file is left in place but is only read when the server path
                // throws.
                if (serverResult.IsVerified)
                {
                    // Server says verified - update cache and return
                    SaveVerificationCache(email, version, true, serverResult.VerifiedAt);
                    return new VerificationResult
                    {
                        IsVerified = true,
                        UsedCache = false,
                        VerifiedAt = serverResult.VerifiedAt,
                        Message = "Email verified"
                    };
                }
                else
                {
                    // Server says not verified or check failed - don't cache negative results
                    return new VerificationResult
                    {
                        IsVerified = false,
                        UsedCache = false,
                        Message = "Email not verified. Please check your email and click the verification link."
                    };
                }
            }
            catch (Exception)
            {
                // Server unreachable - check cache
                var cacheResult = CheckCache(email, version);
                
                // CheckCache never throws. A missing, mismatched, expired or unreadable entry
                // comes back as not verified.
                if (cacheResult.IsVerified)
                {
                    // Have valid cached verification - allow offline use
                    return new VerificationResult
                    {
                        IsVerified = true,
                        UsedCache = true,
                        VerifiedAt = cacheResult.VerifiedAt,
                        CachedUntil = cacheResult.CachedUntil,
                        Message = $"Using cached verification (server unavailable). Cache expires: {cacheResult.CachedUntil:MMM dd, HH:mm}"
                    };
                }
                else
                {
                    // No valid cache - deny
                    return new VerificationResult
                    {
                        IsVerified = false,
                        UsedCache = false,
                        Message = "Cannot verify: server unreachable and no valid cache. Please connect to the internet."
                    };
                }
            }
        }
        
        /// <summary>
        /// Check verification with server (requires internet)
        /// </summary>
        private static async Task<VerificationResult> CheckWithServer(string email, string version, string serverBaseUrl, string? applicationId = null)
        {
            // A new client is created for each call. Its Timeout makes a hung request throw after
            // 10 seconds, which the caller treats as the server being unreachable.
            using var client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(10);
            client.DefaultRequestHeaders.Add("User-Agent", $"BetaTester/{version}");
            
            // Both values are escaped so characters such as + or @ in an email survive intact in
            // the query string.
            var checkUrl = $"{serverBaseUrl}/check_verification.php?email={Uri.EscapeDataString(email)}&version={Uri.EscapeDataString(version)}";
            if (!string.IsNullOrEmpty(applicationId))
            {
                checkUrl += $"&application_id={Uri.EscapeDataString(applicationId)}";
            }
            var response = await client.GetAsync(checkUrl);
            var responseContent = await response.Content.ReadAsStringAsync();
            
            // Only a success status whose body has an email_verified property produces a result.
            // Any other status or body shape falls through to the throw at the end.
            if (response.IsSuccessStatusCode)
            {
                var result = JsonSerializer.Deserialize<JsonElement>(responseContent);
                
                if (result.TryGetProperty("email_verified", out var verified))
                {
                    // GetBoolean throws if the property is not a JSON boolean, and that likewise
                    // sends the caller to the cache.
                    var isVerified = verified.GetBoolean();
                    DateTime? verifiedAt = null;
                    
                    // verified_at is optional and may be JSON null, so it is parsed only when
                    // present.
                    if (result.TryGetProperty("verified_at", out var verifiedAtProp) && verifiedAtProp.ValueKind != JsonValueKind.Null)
                    {
                        verifiedAt = DateTime.Parse(verifiedAtProp.GetString()!);
                    }
                    
                    return new VerificationResult
                    {
                        IsVerified = isVerified,
                        VerifiedAt = verifiedAt,
                        UsedCache = false
                    };
                }
            }
            
            // Throwing here instead of returning false lets the caller tell a broken response
            // apart from a real not-verified answer, and only the broken case consults the cache.
            throw new Exception($"Server returned unexpected response: {response.StatusCode}");
        }
        
        /// <summary>
        /// Check cached verification
        /// </summary>
        private static VerificationResult CheckCache(string email, string version)
        {
            try
            {
                // Each check below returns not verified on the first mismatch, so a cache written
                // for a different email or version never grants access.
                if (!File.Exists(VerificationCacheFile))
                {
                    return new VerificationResult { IsVerified = false };
                }
                
                var json = File.ReadAllText(VerificationCacheFile);
                var cache = JsonSerializer.Deserialize<JsonElement>(json);
                
                // Check if this is for the current user
                if (!cache.TryGetProperty("email", out var cachedEmail) || 
                    cachedEmail.GetString() != email)
                {
                    return new VerificationResult { IsVerified = false };
                }
                
                // Check if this is for the current version
                if (!cache.TryGetProperty("version", out var cachedVersion) || 
                    cachedVersion.GetString() != version)
                {
                    return new VerificationResult { IsVerified = false };
                }
                
                // Check if verified
                if (!cache.TryGetProperty("verified", out var verified) || 
                    !verified.GetBoolean())
                {
                    return new VerificationResult { IsVerified = false };
                }
                
                // Check cache expiry
                if (!cache.TryGetProperty("cached_until", out var cachedUntilProp))
                {
                    return new VerificationResult { IsVerified = false };
                }
                
                // The saved value is a round-trip UTC string. Parse yields that instant in local
                // time, and ToUniversalTime converts it back for the comparison. For example, an
                // entry saved at 10:00 UTC stays valid until 10:00 UTC the next day.
                var cachedUntil = DateTime.Parse(cachedUntilProp.GetString()!);
                if (DateTime.UtcNow > cachedUntil.ToUniversalTime())
                {
                    // Cache expired
                    return new VerificationResult { IsVerified = false };
                }
                
                // Valid cache
                DateTime? verifiedAt = null;
                if (cache.TryGetProperty("verified_at", out var verifiedAtProp) && 
                    verifiedAtProp.ValueKind != JsonValueKind.Null)
                {
                    verifiedAt = DateTime.Parse(verifiedAtProp.GetString()!);
                }
                
                return new VerificationResult
                {
                    IsVerified = true,
                    UsedCache = true,
                    VerifiedAt = verifiedAt,
                    CachedUntil = cachedUntil
                };
            }
            catch (Exception)
            {
                // Cache corrupted or unreadable
                return new VerificationResult { IsVerified = false };
            }
        }
        
        /// <summary>
        /// Save verification result to cache
        /// </summary>
        private static void SaveVerificationCache(string email, string version, bool verified, DateTime? verifiedAt)
        {
            try
            {
                // Timestamps use the round-trip "o" format so CheckCache can parse them back with
                // their UTC offset intact. checked_at is written but never read in this class.
                var cacheData = new
                {
                    email = email,
                    version = version,
                    verified = verified,
                    verified_at = verifiedAt?.ToString("o"),
                    checked_at = DateTime.UtcNow.ToString("o"),
                    cached_until = DateTime.UtcNow.AddHours(CacheValidHours).ToString("o")
                };
                
                var json = JsonSerializer.Serialize(cacheData, new JsonSerializerOptions { WriteIndented = true });
                // WriteAllText replaces the whole file, so only the latest positive result is
                // kept.
                File.WriteAllText(VerificationCacheFile, json);
            }
            catch (Exception)
            {
                // Failed to save cache - not critical, continue anyway
            }
        }
        
        /// <summary>
        /// Clear verification cache (for testing or when user changes)
        /// </summary>
        public static void ClearCache()
        {
            try
            {
                // Once the file is gone, CheckCache returns not verified until the server confirms
                // again and a new entry is saved.
                if (File.Exists(VerificationCacheFile))
                {
                    File.Delete(VerificationCacheFile);
                }
            }
            catch (Exception)
            {
                // Ignore errors
            }
        }
    }
}

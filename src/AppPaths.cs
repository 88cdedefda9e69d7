using System;
using System.Collections.Generic;
using System.IO;

namespace VisualSegueEditorv2
{
    // Where VSE2 keeps its working data.
    //
    // AppContext.BaseDirectory is fixed when the process starts and does not depend on the
    // working directory, so it is used for files shipped next to the executable.
    //
    //   * Settings.ini and the track databases (dptemplate.db, hashes.db) live in the roaming
    //     per-user folder under %APPDATA%.
    //   * licence.lic prefers the all-users folder under %PROGRAMDATA% and falls back to the
    //     roaming per-user folder when the all-users folder cannot be written.
    //   * Logs live in the local per-user folder under %LOCALAPPDATA%.
    //   * Portable mode keeps everything beside the executable.

    /// <summary>
    /// Per-machine, per-user and per-application data paths, with portable mode.
    /// </summary>
    internal static class AppPaths
    {
        private const string Vendor = "DravoVex";
        private const string App = "VSE2";

        private static bool? _isPortable;

        /// <summary>
        /// True when -portable, --portable, /portable is on the command line or portable.txt is
        /// beside the executable. Detected once and cached.
        /// </summary>
        public static bool IsPortable
        {
            get
            {
                if (_isPortable.HasValue)
                {
                    return _isPortable.Value;
                }

                // Cached after the first read, so dropping portable.txt beside the executable or
                // changing arguments later has no effect until restart; every path below depends
                // on this single answer.
                _isPortable = DetectPortable();
                return _isPortable.Value;
            }
        }

        /// <summary>
        /// Checks for portable.txt beside the executable, then for a portable switch on the
        /// command line.
        /// </summary>
        private static bool DetectPortable()
        {
            if (File.Exists(Path.Combine(AppContext.BaseDirectory, "portable.txt")))
            {
                return true;
            }

            foreach (string arg in Environment.GetCommandLineArgs())
            {
                // Any of the three spellings, in any letter case, turns portable mode on; the
                // executable path itself is also in this list but cannot match.
                if (string.Equals(arg, "-portable", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(arg, "--portable", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(arg, "/portable", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// All-users location for machine-wide data (licence.lic).
        /// </summary>
        public static string MachineDataDir =>
            IsPortable
                ? AppDir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Vendor, App);

        /// <summary>
        /// Roaming per-user location for settings, databases and the fallback licence.
        /// </summary>
        public static string UserDataDir =>
            IsPortable
                ? AppDir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Vendor, App);

        /// <summary>
        /// Local per-user location for logs.
        /// </summary>
        public static string LocalDataDir =>
            IsPortable
                ? AppDir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Vendor, App);

        public static string SettingsFile => Path.Combine(UserDataDir, "Settings.ini");

        public static string DatabaseFile(string name)
        {
            // Make sure the folder exists before the database is opened.
            try
            {
                Directory.CreateDirectory(UserDataDir);
            }
            catch
            {
            }

            return Path.Combine(UserDataDir, name);
        }

        public static string LicenceFile => Path.Combine(MachineDataDir, "licence.lic");

        /// <summary>
        /// Per-user licence copy, used when MachineDataDir is not writable.
        /// </summary>
        public static string UserLicenceFile => Path.Combine(UserDataDir, "licence.lic");

        /// <summary>
        /// Creates the log folder if needed and returns the path of the named log file in it.
        /// </summary>
        public static string LogFile(string name)
        {
            try
            {
                Directory.CreateDirectory(LocalDataDir);
            }
            catch
            {
            }

            return Path.Combine(LocalDataDir, name);
        }

        /// <summary>
        /// Where the running copy of VSE2 lives.
        /// </summary>
        public static string AppDir => AppContext.BaseDirectory;

        /// <summary>
        /// A file next to the executable.
        /// </summary>
        public static string AppFile(string name) => Path.Combine(AppDir, name);

        /// <summary>
        /// Which licence file to read. Prefers the all-users file; falls back to the roaming
        /// per-user file; when neither exists, returns the all-users path.
        /// </summary>
        public static string ResolveLicenceFile()
        {
            // Read order matches write order: all-users first, then per-user. A missing licence
            // still yields the all-users path, so callers must check existence themselves.
            if (File.Exists(LicenceFile))
            {
                return LicenceFile;
            }

            if (File.Exists(UserLicenceFile))
            {
                return UserLicenceFile;
            }

            return LicenceFile;
        }

        /// <summary>
        /// Where a new licence should be written: the all-users folder when it can be written,
        /// otherwise the roaming per-user home.
        /// </summary>
        public static string LicenceWritePath()
        {
            try
            {
                Directory.CreateDirectory(MachineDataDir);

                // The folder can exist yet refuse writes for a standard user, so a real write is
                // the only reliable test; the probe is deleted again at once.
                string probe = Path.Combine(MachineDataDir, ".writetest");
                File.WriteAllText(probe, "");
                File.Delete(probe);
                return LicenceFile;
            }
            catch
            {
                // Not wrapped in a try, unlike the other folder creation here, so a failure to
                // create the per-user folder reaches the caller.
                Directory.CreateDirectory(UserDataDir);
                return UserLicenceFile;
            }
        }

        public static void EnsureDirectories()
        {
            // Failures are swallowed per folder so one unwritable location does not stop the
            // others; the all-users folder is tried last because it is the most likely to be
            // refused.
            foreach (string dir in new[] { UserDataDir, LocalDataDir })
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch
                {
                }
            }

            try
            {
                Directory.CreateDirectory(MachineDataDir);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies data from anywhere VSE2 used to leave it - beside the executable, in the
        /// caller's working directory, or under VirtualStore - up into the user directories.
        /// Existing files are never overwritten.
        /// </summary>
        /// <remarks>
        /// Skipped in portable mode: legacy paths beside the exe are intentionally the same folder.
        /// </remarks>
        public static void MigrateLegacyFiles()
        {
            // In portable mode every data folder is the executable folder, so each copy would have
            // the same source and target.
            if (IsPortable)
            {
                return;
            }

            EnsureDirectories();

            foreach (string legacyDir in LegacySearchDirs())
            {
                // Legacy folders are visited in order and TryCopy never overwrites, so the first
                // folder holding a file wins; a copy beside the executable takes priority over the
                // working directory and VirtualStore.
                TryCopy(Path.Combine(legacyDir, "Settings.ini"), SettingsFile);
                TryCopy(Path.Combine(legacyDir, "licence.lic"), LicenceWritePath());

                TryCopy(Path.Combine(legacyDir, "dptemplate.db"), DatabaseFile("dptemplate.db"));
                TryCopy(Path.Combine(legacyDir, "hashes.db"), DatabaseFile("hashes.db"));
            }

            // Databases shipped next to the executable.
            TryCopy(AppFile("dptemplate.db"), DatabaseFile("dptemplate.db"));
            TryCopy(AppFile("hashes.db"), DatabaseFile("hashes.db"));
        }

        private static IEnumerable<string> LegacySearchDirs()
        {
            // The trailing separator is trimmed so the comparison with the working directory
            // matches and so the root-relative part below has no trailing separator.
            string exeDir = AppDir.TrimEnd(Path.DirectorySeparatorChar);
            yield return exeDir;

            string workDir = Environment.CurrentDirectory;
            if (!string.Equals(workDir, exeDir, StringComparison.OrdinalIgnoreCase))
            {
                yield return workDir;
            }

            // VirtualStore - where writes end up when the program files directory is read-only.
            string root = Path.GetPathRoot(exeDir);
            // An executable sitting directly in a drive root has nothing to append under
            // VirtualStore, so that candidate is skipped.
            if (!string.IsNullOrEmpty(root) && exeDir.Length > root.Length)
            {
                // For C:\Program Files\X the result is %LOCALAPPDATA%\VirtualStore\Program
                // Files\X.
                yield return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VirtualStore", exeDir.Substring(root.Length));
            }
        }

        private static void TryCopy(string source, string target)
        {
            try
            {
                // An existing target is left untouched, so repeated runs are harmless and user
                // changes survive.
                if (!File.Exists(source) || File.Exists(target))
                {
                    return;
                }

                // Creating the target folder here covers targets whose folder EnsureDirectories
                // could not create earlier.
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(source, target);
            }
            catch (Exception)
            {
            }
        }
    }
}

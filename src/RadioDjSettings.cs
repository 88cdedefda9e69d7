/*
 * Loads and saves the host, port, database, user, password and connect timeout used to reach
 * RadioDJ's MySQL database, all in the [RadioDJ] section of Settings.ini, and turns them into a
 * connection string. Load starts from the property defaults and replaces each one only when the
 * stored value is usable, so a missing or blank key keeps its default. The password goes through
 * RadioDjSecret.Unprotect on load and RadioDjSecret.Protect on save, so the two calls must stay
 * paired. BuildConnectionString and DescribeTarget read the current properties, so they reflect
 * any edits made after loading.
 */
using System;
using System.Globalization;
using MySqlConnector;

namespace VisualSegueEditorv2
{
    // RadioDJ database connection settings. Stored in Settings.ini as a [RadioDJ]
    // section.
    internal sealed class RadioDjSettings
    {
        private const string Section = "RadioDJ";

        public string Host { get; set; } = "localhost";
        public int Port { get; set; } = 3306;
        // No default, so RadioDJ counts as not configured until a database name is saved.
        public string Database { get; set; } = "";
        public string User { get; set; } = "root";
        public string Password { get; set; } = "";
        public int ConnectTimeoutSeconds { get; set; } = 5;

        /// <summary>
        /// Port and password are not checked here, so an empty password still counts as configured.
        /// </summary>
        public bool IsConfigured =>
            !string.IsNullOrWhiteSpace(Host) &&
            !string.IsNullOrWhiteSpace(Database) &&
            !string.IsNullOrWhiteSpace(User);

        public static RadioDjSettings Load()
        {
            IniFile ini = new("Settings.ini");
            RadioDjSettings s = new();

            string host = ini.Read(nameof(Host), Section);
            if (!string.IsNullOrWhiteSpace(host)) s.Host = host;

            // Text such as "abc", "0" or "-1" fails the parse or the positive check and leaves
            // Port at 3306. Invariant culture keeps the parse the same on every locale.
            if (int.TryParse(ini.Read(nameof(Port), Section),
                    NumberStyles.Integer, CultureInfo.InvariantCulture, out int port) && port > 0)
            {
                s.Port = port;
            }

            string db = ini.Read(nameof(Database), Section);
            if (!string.IsNullOrWhiteSpace(db)) s.Database = db;

            string user = ini.Read(nameof(User), Section);
            if (!string.IsNullOrWhiteSpace(user)) s.User = user;

            // Unlike the other keys, whatever Unprotect returns replaces the default, even an
            // empty string.
            s.Password = RadioDjSecret.Unprotect(ini.Read(nameof(Password), Section));

            if (int.TryParse(ini.Read(nameof(ConnectTimeoutSeconds), Section),
                    NumberStyles.Integer, CultureInfo.InvariantCulture, out int timeout) && timeout > 0)
            {
                s.ConnectTimeoutSeconds = timeout;
            }

            return s;
        }

        public void Save()
        {
            IniFile ini = new("Settings.ini");
            ini.Write(nameof(Host), Host, Section);
            // Written with invariant culture so that Load's invariant parse reads it back
            // unchanged.
            ini.Write(nameof(Port), Port.ToString(CultureInfo.InvariantCulture), Section);
            ini.Write(nameof(Database), Database, Section);
            ini.Write(nameof(User), User, Section);
            ini.Write(nameof(Password), RadioDjSecret.Protect(Password), Section);
            ini.Write(nameof(ConnectTimeoutSeconds), ConnectTimeoutSeconds.ToString(CultureInfo.InvariantCulture), Section);
        }

        public string BuildConnectionString()
        {
            MySqlConnectionStringBuilder builder = new()
            {
                Server = Host,
                Port = (uint)Math.Max(0, Port),
                Database = Database,
                UserID = User,
                Password = Password,
                ConnectionTimeout = (uint)Math.Max(0, ConnectTimeoutSeconds)
            };
            return builder.ConnectionString;
        }

        /// <summary>
        /// The password is left out. With the defaults this gives "root@localhost:3306/".
        /// </summary>
        public string DescribeTarget() => $"{User}@{Host}:{Port}/{Database}";
    }
}

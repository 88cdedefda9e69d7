/*
 * Runs the RadioDJ import, picker, cue store and settings form against a live MariaDB server. Each
 * database test first calls NewLibrary, which creates a database of its own, loads the songs table
 * from the stub script and sets _settings. Insert and Execute then open a short-lived connection
 * through those settings for each call. Private fields and handlers of the forms are reached by
 * reflection through Get and Invoke, and message boxes are closed through TestSupport. Dispose
 * puts back XDG_CONFIG_HOME, drops the database only when NewLibrary ran, and deletes the
 * temporary folder.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using MySqlConnector;

namespace VisualSegueEditorv2.Tests;

/// <summary>
/// The RadioDJ jobs against a private MariaDB (VSE_TEST_MARIADB). Each database test makes its own
/// database from stubs/radiodj/songs.sql.
/// </summary>
public sealed class RadioDjTests : IDisposable
{
    /// <summary>
    /// The connection string names no database. It is used for CREATE and DROP DATABASE, and
    /// Settings takes the host, port, user and password from it.
    /// </summary>
    private static readonly string Server = Environment.GetEnvironmentVariable("VSE_TEST_MARIADB")
        ?? "Server=127.0.0.1;Port=3319;User ID=vse;Password=vse";
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens. xUnit builds a new class instance for
    /// each test, so each test gets a differently named database.
    /// </summary>
    private readonly string _db = "rdj_" + Guid.NewGuid().ToString("N");
    private readonly string _dir = TestSupport.NewFolder();
    /// <summary>
    /// Captured before any test changes it, so that Dispose can restore it after the settings test
    /// points it at the temporary folder.
    /// </summary>
    private readonly string _config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    /// <summary>
    /// Stays null until NewLibrary runs. Dispose only drops a database when it is set, so the tests
    /// that never create one drop nothing.
    /// </summary>
    private RadioDjSettings _settings;

    // ---------------------------------------------------------------- database jobs

    [Fact]
    public void TestConnection_ReportsSongCount()
    {
        NewLibrary();
        Insert("a.wav", "A", "One", "&");
        Insert("b.wav", "B", "Two", "&");
        var form = SettingsForm(_settings);

        // The name ends in "_Click", so Invoke passes (null, EventArgs.Empty) as sender and
        // arguments.
        Invoke(form, "btnTest_Click");

        // The expected count of 2 matches the two inserts above.
        Assert.Equal($"Connected to {_settings.DescribeTarget()}: 2 songs.", Get<Label>(form, "lblResult").Text);
    }

    [Fact]
    public void Library_SearchesByArtist()
    {
        NewLibrary();
        Insert("q.wav", "Queen", "Bohemian Rhapsody", "&");
        Insert("w.wav", "ABBA", "Waterloo", "&sta=1");
        Insert("d.wav", "ABBA", "Dancing Queen", "&");

        List<RadioDjSong> found = new RadioDjLibrary(_settings).Search("abba");

        // The match ignores case, because "abba" finds "ABBA". The Queen row is left out. The
        // result comes back ordered by title: "Dancing Queen" was inserted after "Waterloo" but
        // comes first.
        Assert.Equal(new[] { "Dancing Queen", "Waterloo" }, found.Select(s => s.Title));
    }

    [Fact]
    public void Picker_FiltersAndAddsTickedSongs()
    {
        NewLibrary();
        // Each file is only written so that it exists on disk, which is what the "only existing"
        // filter checks.
        string withCues = ExistingFile("cues.wav"), noCues = ExistingFile("plain.wav");
        int id = Insert(withCues, "A", "Cued", "&int=5");
        Insert(noCues, "A", "Plain", "&sta=1");
        Insert(Path.Combine(_dir, "gone.wav"), "A", "Gone", "&out=9");
        // The duration is in seconds: 3900 / 60 = 65 minutes, which the grid shows as "65:00".
        Execute($"UPDATE songs SET duration = 3900 WHERE ID = {id}");
        using var picker = new RadioDjPicker(_settings);
        Invoke(picker, "RunSearch");
        var grid = Get<DataGridView>(picker, "grid");
        // Before any filter is ticked, all three rows appear, including the one whose file is
        // missing.
        Assert.Equal(3, grid.Rows.Count);

        Get<CheckBox>(picker, "chkOnlyWithCues").Checked = true;
        Get<CheckBox>(picker, "chkOnlyExisting").Checked = true;
        // Only the "Cued" row passes both filters. "Plain" has only an sta key and fails the cue
        // filter, and "Gone" has no file on disk.
        DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single();
        Assert.Equal("65:00", row.Cells["rdjDuration"].Value);
        row.Cells["rdjSelect"].Value = true;
        // Any message box the add shows is answered with OK.
        TestSupport.AnswerMessageBoxes(() => Invoke(picker, "btnAdd_Click"));

        CueTarget target = Assert.Single(picker.SelectedTargets);
        // The target carries both the file path and the row ID returned by Insert.
        Assert.Equal((withCues, id), (target.FilePath, target.RadioDjSongId));
    }

    [Fact]
    public void AddedSongs_GetGridCueColumnsFromCueTimes()
    {
        NewLibrary();
        string path = Path.Combine(_dir, "x.wav");
        // Cue times are in seconds. sta=1.5 gives Cue=1500, hin=60 gives HookStart=60000, and
        // hou=68 gives HookLen=(68-60)*1000=8000. The unknown zzz key does not appear in the
        // rendered text.
        int id = Insert(path, "A", "T", "&sta=1.5&hin=60&hou=68&zzz=1");
        var registry = new CueTargetRegistry();
        registry.RegisterRange(new[] { CueTarget.ForRadioDj(path, id) });

        // Fetches the raw cue_times text for the registered targets, which TryGetCueTimes then
        // returns by path.
        registry.PrefetchCueTimes(_settings);

        Assert.True(registry.TryGetCueTimes(path, out string raw));
        Assert.Equal("Cue=1500\nHookStart=60000\nHookLen=8000\n",
            RadioDjCueStore.RenderTagText(RadioDjCueStore.ToCuePoints(RadioDjCueTimes.Parse(raw))));
    }

    [Fact]
    public void OpeningTrack_ReadsMarkersFromCueTimes()
    {
        NewLibrary();
        // int=12 becomes Intro=12000, out=200.25 becomes Outro=200250 and xta=205 becomes
        // Segue=205000. foo has no marker and is dropped from the tag text.
        int id = Insert("x.wav", "A", "T", "&int=12&out=200.25&xta=205&foo=bar");

        string text = new RadioDjCueStore(_settings).ReadAsTagText(CueTarget.ForRadioDj("x.wav", id));

        Assert.Equal("Intro=12000\nOutro=200250\nSegue=205000\n", text);
    }

    [Fact]
    public void Save_ChangesOnlyTheChangedKey_KeepsUnknownKeys_SetsDateModified()
    {
        NewLibrary();
        int id = Insert("x.wav", "A", "T", "&foo=bar&sta=1.5&int=12&zzz=9");
        var store = new RadioDjCueStore(_settings);
        var target = CueTarget.ForRadioDj("x.wav", id);
        CuePoints cues = store.Load(target);
        // 13250 ms is written back as int=13.25, in the place int already held, with foo, sta and
        // zzz left as they were.
        cues.Intro = 13250;

        store.Save(target, cues);

        Assert.Equal("&foo=bar&sta=1.5&int=13.25&zzz=9", Execute($"SELECT cue_times FROM songs WHERE ID={id}"));
        // Insert never sets date_modified, so a non-null value here can only come from Save.
        Assert.NotEqual(DBNull.Value, Execute($"SELECT date_modified FROM songs WHERE ID={id}"));
    }

    [Fact]
    public void Save_WithNothingChanged_RunsNoUpdate()
    {
        NewLibrary();
        // 1.2345 s is not a whole number of milliseconds and 2e2 is exponent notation, so any
        // rewrite of the string would change this text.
        int id = Insert("x.wav", "A", "T", "&sta=1.2345&out=2e2&foo=bar");
        var store = new RadioDjCueStore(_settings);
        var target = CueTarget.ForRadioDj("x.wav", id);

        store.Save(target, store.Load(target));

        Assert.Equal("&sta=1.2345&out=2e2&foo=bar", Execute($"SELECT cue_times FROM songs WHERE ID={id}"));
        Assert.Equal(DBNull.Value, Execute($"SELECT date_modified FROM songs WHERE ID={id}"));
    }

    // ---------------------------------------------------------------- failures

    [Fact]
    public void WrongPassword_TestConnectionShowsItsOwnMessage()
    {
        NewLibrary();
        // These are fresh settings, so the wrong password does not reach _settings, which Insert
        // and Execute still use.
        var s = Settings(_db);
        s.Password = "wrong";
        var form = SettingsForm(s);

        string box = Assert.Single(TestSupport.AnswerMessageBoxes(() => Invoke(form, "btnTest_Click")));

        // The message box starts with its own wording, while the label below gets a shorter text.
        Assert.StartsWith($"Could not connect to {s.DescribeTarget()}.", box);
        Assert.Equal("Could not connect.", Get<Label>(form, "lblResult").Text);
    }

    [Fact]
    public void StoppedServer_PickerShowsItsOwnMessage()
    {
        // No NewLibrary here, so _settings stays null and Dispose drops nothing.
        var s = Settings("none");
        // The port comes from FreePort, where nothing listens, so the connection fails.
        s.Port = TestSupport.FreePort();
        using var picker = new RadioDjPicker(s);

        string box = Assert.Single(TestSupport.AnswerMessageBoxes(() => Invoke(picker, "RunSearch")));

        Assert.StartsWith($"Could not read the RadioDJ library at {s.DescribeTarget()}.", box);
        Assert.Equal("Could not reach RadioDJ.", Get<Label>(picker, "lblStatus").Text);
    }

    // ---------------------------------------------------------------- settings and rules

    [Fact]
    public void Settings_SaveWritesRadioDjSection_AndConfiguresTheImport()
    {
        // This points the config location at the empty temporary folder. The first assertion
        // relies on it to find no RadioDJ settings.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _dir);
        Assert.False(RadioDjSettings.Load().IsConfigured);
        var form = SettingsForm(new RadioDjSettings { Host = "dbhost", Port = 3307, Database = "radio", User = "dj", Password = "p w" });

        Invoke(form, "btnSave_Click");

        string ini = File.ReadAllText(AppPaths.SettingsFile);
        Assert.Contains("[RadioDJ]", ini);
        // A password containing a space is stored verbatim and loads back the same.
        Assert.Contains("Password=p w", ini);
        RadioDjSettings loaded = RadioDjSettings.Load();
        Assert.True(loaded.IsConfigured);
        Assert.Equal(("dbhost", 3307, "radio", "dj", "p w"), (loaded.Host, loaded.Port, loaded.Database, loaded.User, loaded.Password));
    }

    [Fact]
    public void CueTimes_ParseAndRender_KeepUnknownKeysAndOrder()
    {
        // STA and sta are the same key, and the first one (1.5) is the value read. The empty
        // segment, the segment with an empty key and the segment without "=" are dropped.
        RadioDjCueTimes t = RadioDjCueTimes.Parse("&STA=1.5&&foo=x&=bad&noequals&int=2&sta=9");
        Assert.Equal(1500, t.GetMilliseconds("sta"));
        // Parsing alone leaves the times unchanged.
        Assert.False(t.IsDirty);

        t.SetMilliseconds("sta", null);
        t.SetMilliseconds("int", 2500);
        t.SetMilliseconds("out", 200125);

        // Setting sta to null removes both of its entries. int is changed in place, the new out is
        // appended, and foo keeps its position.
        Assert.Equal("&foo=x&int=2.5&out=200.125", t.Serialise());
        // A null input serialises to a lone "&".
        Assert.Equal("&", RadioDjCueTimes.Parse(null).Serialise());
    }

    // ---------------------------------------------------------------- helpers

    private void NewLibrary()
    {
        // This walks up from the folder of the test assembly until one of the parent folders holds
        // stubs/radiodj.
        string repo = Path.GetDirectoryName(typeof(RadioDjTests).Assembly.Location);
        while (!Directory.Exists(Path.Combine(repo, "stubs", "radiodj"))) repo = Path.GetDirectoryName(repo);
        using (var con = new MySqlConnection(Server))
        {
            con.Open();
            // The database is created over the server connection, because it does not exist yet.
            new MySqlCommand($"CREATE DATABASE `{_db}`", con).ExecuteNonQuery();
        }
        // Must be set before the next line, since Execute connects through _settings to the new
        // database.
        _settings = Settings(_db);
        // The whole stub script is sent as a single command.
        Execute(File.ReadAllText(Path.Combine(repo, "stubs", "radiodj", "songs.sql")));
    }

    private static RadioDjSettings Settings(string database)
    {
        var b = new MySqlConnectionStringBuilder(Server);
        // The builder's Port is an unsigned value, hence the cast to int.
        return new RadioDjSettings { Host = b.Server, Port = (int)b.Port, Database = database, User = b.UserID, Password = b.Password };
    }

    private int Insert(string path, string artist, string title, string cueTimes)
    {
        using var con = new MySqlConnection(_settings.BuildConnectionString());
        con.Open();
        // Album is empty and duration fixed at 180 for every row. date_modified is left to the
        // table default, which the Save tests expect to be NULL.
        var cmd = new MySqlCommand("INSERT INTO songs (path, artist, title, album, duration, cue_times, date_added) " +
                                   "VALUES (@p, @a, @t, '', 180, @c, NOW())", con);
        cmd.Parameters.AddWithValue("@p", path);
        cmd.Parameters.AddWithValue("@a", artist);
        cmd.Parameters.AddWithValue("@t", title);
        cmd.Parameters.AddWithValue("@c", cueTimes);
        cmd.ExecuteNonQuery();
        // LastInsertedId is a long; the ID is narrowed to the int used elsewhere as the song ID.
        return (int)cmd.LastInsertedId;
    }

    private object Execute(string sql)
    {
        using var con = new MySqlConnection(_settings.BuildConnectionString());
        con.Open();
        return new MySqlCommand(sql, con).ExecuteScalar();
    }

    private string ExistingFile(string name)
    {
        string path = Path.Combine(_dir, name);
        File.WriteAllBytes(path, new byte[44]);
        return path;
    }


    /// <summary>
    /// Fills the form's text boxes as a user would, since the click handlers read the values from
    /// them.
    /// </summary>
    private static RadioDjSettingsForm SettingsForm(RadioDjSettings s)
    {
        var form = new RadioDjSettingsForm();
        Get<TextBox>(form, "txtHost").Text = s.Host;
        Get<TextBox>(form, "txtPort").Text = s.Port.ToString();
        Get<TextBox>(form, "txtDatabase").Text = s.Database;
        Get<TextBox>(form, "txtUser").Text = s.User;
        Get<TextBox>(form, "txtPassword").Text = s.Password;
        return form;
    }

    /// <summary>
    /// A field name that does not exist makes GetField return null, so GetValue throws a
    /// NullReferenceException.
    /// </summary>
    private static T Get<T>(object owner, string field) =>
        (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(owner);

    /// <summary>Calls a private method; a click handler gets (null, EventArgs.Empty).</summary>
    private static void Invoke(object owner, string method) =>
        owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(owner, method.EndsWith("_Click") ? new object[] { null, EventArgs.Empty } : null);

    /// <summary>
    /// The environment variable is restored first, so it still happens when the database drop
    /// throws.
    /// </summary>
    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
        if (_settings != null)
        {
            using var con = new MySqlConnection(Server);
            con.Open();
            new MySqlCommand($"DROP DATABASE IF EXISTS `{_db}`", con).ExecuteNonQuery();
        }
        // The deletion is recursive, so the files that ExistingFile and the settings save wrote go
        // with the folder.
        Directory.Delete(_dir, true);
    }
}

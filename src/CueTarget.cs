using System;

namespace VisualSegueEditorv2;

/// <summary>
/// The file being cued plus the row it came from, so a save can be routed
/// back to the right place. The song ID travels with the file because
/// matching by path alone would let an edit queue find a different row
/// that references the same file.
/// </summary>
internal sealed class CueTarget
{
    public string FilePath { get; }

    /// <summary>Null for files that do not come from RadioDJ.</summary>
    public int? RadioDjSongId { get; }

    /// <summary>True only when this target was read from RadioDJ's database.</summary>
    public bool IsFromRadioDj => RadioDjSongId.HasValue;

    /// <summary>
    /// The source depends only on whether a song ID is present, so ForRadioDj is the only way to
    /// get a RadioDj target.
    /// </summary>
    public CueSource Source => IsFromRadioDj
        ? CueSource.RadioDj
        : CueSource.FileSystem;

    public string SourceName => DescribeSource(Source);

    public static string DescribeSource(CueSource source)
    {
        // Enum values not listed here fall back to their member name instead of throwing.
        return source switch
        {
            CueSource.FileSystem => "File",
            CueSource.RadioDj => "RadioDJ",
            _ => source.ToString()
        };
    }

    /// <summary>
    /// Private, so instances come only from the two factories. A null, empty or whitespace path
    /// throws, but the song ID is not range-checked, so 0 or negative IDs are accepted.
    /// </summary>
    private CueTarget(string filePath, int? radioDjSongId)
    {
        if (string.IsNullOrWhiteSpace(filePath))
            throw new ArgumentException("A cue target needs a file path.", nameof(filePath));

        FilePath = filePath;
        RadioDjSongId = radioDjSongId;
    }

    /// <summary>A file on disk that did not come from RadioDJ.</summary>
    public static CueTarget ForFile(string filePath) => new CueTarget(filePath, null);

    /// <summary>A file that came from a RadioDJ row; keeps that row reachable.</summary>
    public static CueTarget ForRadioDj(string filePath, int songId) => new CueTarget(filePath, songId);

    /// <summary>
    /// For example, "D:\a.mp3 (RadioDJ #42)" for song ID 42, or just "D:\a.mp3" for a plain file.
    /// </summary>
    public override string ToString() => IsFromRadioDj
        ? $"{FilePath} (RadioDJ #{RadioDjSongId})"
        : FilePath;
}

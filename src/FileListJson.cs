/*
 * Defines plain data shapes for a file list, with no logic beyond settable properties. FileListRow
 * carries every column as display text. FileListJson bundles FileListRowRecord entries with three
 * int-to-string dictionaries. The record type repeats the row's columns but stores the status
 * image, day-part image, restrictions and tag system as nullable ints, the same type as the
 * dictionaries' keys.
 */
using System.Collections.Generic;

/// <summary>
/// Every column here is a string, including timing fields such as Length and Cue, so no number
/// format is checked.
/// </summary>
public class FileListRow
{
    public bool ColumnSelect { get; set; }
    public string ColumnStatus { get; set; }
    public string ColumnSPLTagVersion { get; set; }
    public string ColumnDayPartImage { get; set; }
    public string ColumnDateFrom { get; set; }
    public string ColumnDateTo { get; set; }

    public string Filename { get; set; }
    public string Title { get; set; }
    public string Artist { get; set; }
    public string Album { get; set; }

    public string Length { get; set; }
    public string Cue { get; set; }
    public string Overlap { get; set; }
    public string Intro { get; set; }
    public string HookStart { get; set; }
    public string HookLength { get; set; }
    public string Outro { get; set; }
    public string Segue { get; set; }

    public string SegueDB { get; set; }
    public string FullPath { get; set; }
    public string ErrorComment { get; set; }
    public string FileID { get; set; }

    public string OriginalRestrictionsHex { get; set; }
    public string TagSystem { get; set; }
}

public class FileListJson
{
    /// <summary>
    /// Each collection starts empty, so a newly built instance can be filled without null checks.
    /// </summary>
    public Dictionary<int, string> Images { get; set; } = new Dictionary<int, string>();
    public Dictionary<int, string> Restrictions { get; set; } = new Dictionary<int, string>();
    public Dictionary<int, string> TagSystems { get; set; } = new Dictionary<int, string>();

    public List<FileListRowRecord> Records { get; set; } = new List<FileListRowRecord>();
}

/// <summary>
/// Same columns as FileListRow, except that four string columns become nullable int IDs.
/// </summary>
public class FileListRowRecord
{
    public bool ColumnSelect { get; set; }
    /// <summary>
    /// Null means no ID is set; the other nullable ID properties below work the same way.
    /// </summary>
    public int? ColumnStatusImageID { get; set; }
    public string ColumnSPLTagVersion { get; set; }
    public int? ColumnDayPartImageID { get; set; }
    public string ColumnDateFrom { get; set; }
    public string ColumnDateTo { get; set; }

    public string Filename { get; set; }
    public string Title { get; set; }
    public string Artist { get; set; }
    public string Album { get; set; }

    public string Length { get; set; }
    public string Cue { get; set; }
    public string Overlap { get; set; }
    public string Intro { get; set; }
    public string HookStart { get; set; }
    public string HookLength { get; set; }
    public string Outro { get; set; }
    public string Segue { get; set; }

    public string SegueDB { get; set; }
    public string FullPath { get; set; }
    public string ErrorComment { get; set; }
    public string FileID { get; set; }

    public int? OriginalRestrictionsHexID { get; set; }
    public int? TagSystemID { get; set; }
}

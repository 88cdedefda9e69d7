namespace VisualSegueEditorv2;

/// <summary>Where a cue target's marks are kept.</summary>
internal enum CueSource
{
    FileSystem,
    RadioDj
}

/// <summary>
/// A place that cue points are loaded from and saved to: the file's APE tag or a RadioDJ library.
/// </summary>
internal interface ICueStore
{
    string DisplayName { get; }

    CuePoints Load(CueTarget target);

    void Save(CueTarget target, CuePoints cues);
}

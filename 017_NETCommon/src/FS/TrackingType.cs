namespace NETCommon.FS
{
    /// <summary>
    /// How FSFolder finds new files: from file system events, or by rescanning the folder.
    /// </summary>
    public enum TrackingType
    {
        FolderEvents,
        TimerBased
    }
}

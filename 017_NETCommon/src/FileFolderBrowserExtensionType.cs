namespace NETCommon
{
    /// <summary>
    /// Which dialog FileFolderBrowserExtension opens. OpenFolder is another name for BrowseFolder.
    /// </summary>
    public enum FileFolderBrowserExtensionType
    {
        OpenFile,
        SaveFile,
        BrowseFolder,
        OpenFolder = BrowseFolder
    }
}

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Kinds of change of an <see cref="ImageCollection"/>.
    /// </summary>
    public enum ImageCollectionChangeAction
    {
        AddImages,
        RemoveImages,
        Clear,
        Reorder,
        SwapImages
    }
}

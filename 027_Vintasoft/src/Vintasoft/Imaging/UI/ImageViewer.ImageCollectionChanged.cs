namespace Vintasoft.Imaging.UI
{
    partial class ImageViewer
    {
        /// <summary>
        /// Focuses the first added image when no image is focused, as the thumbnail viewer does.
        /// </summary>
        protected override void OnImageCollectionChanged(object sender, ImageCollectionChangeEventArgs e)
        {
            base.OnImageCollectionChanged(sender, e);
            if (e.Action == ImageCollectionChangeAction.AddImages && MasterViewer == null && FocusedIndex == -1 && Images.Count > 0)
                FocusedIndex = 0;
        }
    }
}

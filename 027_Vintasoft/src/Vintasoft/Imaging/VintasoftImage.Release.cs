namespace Vintasoft.Imaging
{
    public partial class VintasoftImage
    {
        /// <summary>
        /// Releases the image once it is no longer in a collection: its bitmap and its source reference.
        /// </summary>
        public void Release()
        {
            Dispose();
        }
    }
}

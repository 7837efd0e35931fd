namespace Vintasoft.Imaging
{
    public abstract partial class DrawingSurface
    {
        /// <summary>
        /// Gets the image shown on the surface, or null.
        /// </summary>
        public VintasoftImage Image
        {
            get { return image; }
        }
    }
}

/*
 * Caches decoded images under string keys and charges each one its raw pixel byte count.
 */
namespace App.Text
{
    internal class ImageCache : CacheBase<string, Vintasoft.Imaging.VintasoftImage>
    {
        #region Constructor

        internal ImageCache(long cleanInterval, long itemLifetime)
            : base(cleanInterval, itemLifetime)
        {
        }

        #endregion

        #region Methods

        #region Protected

        protected override long GetObjectSize(Vintasoft.Imaging.VintasoftImage value)
        {
            // Width times height times bits per pixel over eight; for example, 100 by 50 at 24
            // bits gives 15000. The long cast comes first so that the product of large sizes does
            // not overflow int.
            return (long)value.Width * value.Height * value.BitsPerPixel / 8;
        }

        #endregion

        #endregion
    }
}

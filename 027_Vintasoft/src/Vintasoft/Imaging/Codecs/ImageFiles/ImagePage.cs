/*
 * Abstract base for one page of an image file, itself a file block. Subclasses supply the size,
 * bit depth, resolution, palette and the full GetImage. The shorter GetImage overloads pass null
 * for the decoding settings, and the shortest also passes null for the progress handler. The page
 * index is stored here but assigned from outside through SetPageIndex.
 */
namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    using System;
    using Vintasoft.Imaging.Codecs.Decoders;

    public abstract class ImagePage : ImageFileBlock
    {
        private int pageIndex;

        protected ImagePage(ImageFileSource source, long offset) : base(source, offset)
        {
        }

        public abstract VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate);
        public VintasoftImage GetImage()
        {
            // Resolves to the progress-handler overload, the only one taking a single argument, so
            // both the settings and the handler end up null.
            return this.GetImage(null);
        }

        public VintasoftImage GetImage(EventHandler<ProgressEventArgs> progressDelegate)
        {
            return this.GetImage(null, progressDelegate);
        }

        internal int GetPageIndex()
        {
            return this.pageIndex;
        }

        internal void SetPageIndex(int index)
        {
            this.pageIndex = index;
        }

        public abstract int Width { get; }

        public abstract int Height { get; }

        public abstract int BitsPerPixel { get; }

        /// <summary>
        /// Virtual so a subclass can report a source depth different from BitsPerPixel; by default
        /// the two are equal.
        /// </summary>
        public virtual int SourceBitsPerPixel
        {
            get
            {
                return this.BitsPerPixel;
            }
        }

        public abstract Resolution Resolution { get; set; }

        public abstract bool HasResolution { get; }

        public abstract Palette Palette { get; }
    }
}

/*
 * Arguments for the Changed and Saved events of ImageFileBlock. They carry a new source and
 * offset, or a virtual flag, or nothing. OnSaved rebinds the block only when Source is non-null,
 * and OnChanged reads only IsVirtual. The constructor chosen therefore decides which of these
 * effects an event has.
 */
namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    using System;

    public sealed class ImageFileBlockSourceInfoChangedEventArgs : EventArgs
    {
        private ImageFileSource source;
        private long offset;
        private bool isVirtual;

        public ImageFileBlockSourceInfoChangedEventArgs()
        {
            this.source = null;
            this.offset = 0L;
            this.isVirtual = false;
        }

        public ImageFileBlockSourceInfoChangedEventArgs(bool isVirtual)
        {
            this.source = null;
            this.offset = 0L;
            this.isVirtual = isVirtual;
        }

        /// <summary>
        /// The only constructor that sets a source. isVirtual stays false, so OnSaved can bind the
        /// block to this source.
        /// </summary>
        public ImageFileBlockSourceInfoChangedEventArgs(ImageFileSource source, long offset)
        {
            this.source = source;
            this.offset = offset;
            this.isVirtual = false;
        }

        public ImageFileSource Source
        {
            get
            {
                return this.source;
            }
        }

        public long Offset
        {
            get
            {
                return this.offset;
            }
        }

        public bool IsVirtual
        {
            get
            {
                return this.isVirtual;
            }
        }
    }
}

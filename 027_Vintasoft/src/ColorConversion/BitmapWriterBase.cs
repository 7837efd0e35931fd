namespace ColorConversion
{
    /// <summary>
    /// Provides the base functionality for bitmap writer classes.
    /// </summary>
    internal abstract class BitmapWriterBase : System.IDisposable
    {
        #region Fields

        /// <summary>
        /// Created and locked for writing in the constructor; after Detach it belongs to the
        /// caller, and after Dispose without Detach it is null.
        /// </summary>
        internal Vintasoft.Imaging.VintasoftBitmap targetBitmap;

        internal readonly int width;
        internal readonly int height;

        internal BitmapLockData lockData;
        /// <summary>
        /// Scan0 of the lock stored as a number, so subclasses can compute row and tile addresses
        /// with plain arithmetic.
        /// </summary>
        internal long dataAddress;

        private bool _finished;
        private bool _disposed;

        #endregion

        #region Abstract methods

        abstract internal void WritePixels(Vintasoft.Imaging.VintasoftBitmap data);

        #endregion



        #region Constructors

        internal BitmapWriterBase(int imageWidth, int imageHeight, float horizontalResoultion, float verticalResolution,
            Vintasoft.Imaging.PixelFormat pixelFormat)
        {
            this.width = imageWidth;
            this.height = imageHeight;

            targetBitmap = Vintasoft.Imaging.VintasoftBitmap.Create(this.width, this.height, new Vintasoft.Imaging.Resolution(horizontalResoultion, verticalResolution), pixelFormat, null);

            // The whole bitmap stays locked for writing from construction until Dispose or Detach.
            this.lockData = this.targetBitmap.LockBits(0, 0, this.width, this.height, Vintasoft.Imaging.BitmapLockMode.Write, this.targetBitmap.PixelFormat);
            this.dataAddress = this.lockData.Scan0.ToInt64();
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the 
        /// <see cref="BitmapWriterBase"/> is reclaimed by garbage collection.
        /// </summary>
        ~BitmapWriterBase()
        {
            Dispose(false);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Frees resources, associated with this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Frees resources, associated with this object, and returns the resulting bitmap.
        /// </summary>
        internal Vintasoft.Imaging.VintasoftBitmap Detach()
        {
            // Detach works only once; any later call throws.
            if(this._disposed)
                throw new System.ObjectDisposedException("88e9ee9296d59754c9a856aa8e2eed8d");

            // Setting _finished before disposing keeps the bitmap alive, so Dispose only unlocks
            // it before it is returned.
            this._finished = true;
            Dispose();

            return this.targetBitmap;
        }

        /// <summary>
        /// Disposes object resources.
        /// </summary>
        /// <param name="disposing">If <b>true</b> then object resources
        /// must be disposed.</param>
        private void Dispose(bool disposing)
        {
            if (this._disposed)
                return;

            // On the finalizer path the bitmap is neither unlocked nor disposed.
            if (disposing)
            {
                // if locked bitmap data is exist
                if (this.lockData != null)
                {
                    // unlock locked bitmap data
                    this.targetBitmap.UnlockBits(this.lockData);
                    this.lockData = null;
                }

                // if result bitmap is not taken
                if (!this._finished)
                {
                    // if object is not destoyed
                    if (this.targetBitmap != null)
                    {
                        this.targetBitmap.Dispose();
                        this.targetBitmap = null;
                    }
                }
            }

            this._disposed = true;
        }

        #endregion

    }
}

/*
 * Wraps a System.Drawing image as a VintasoftBitmap, or creates a blank GDI+ bitmap on demand for
 * the size-based constructor. LockPixels locks the whole GDI+ bitmap once under a monitor and
 * keeps it locked, because ReleasePixels does nothing. On the first lock of a wrapped image,
 * Gray16, Bgr48 and Bgra64 samples are rescaled in place out of GDI+ form. Dispose and
 * DetachBitmap rescale them back whenever the bitmap outlives the adapter. Metafiles are first
 * drawn into a raster bitmap. Static helpers split multi-frame images into adapters and copy any
 * VintasoftBitmap into a new GDI+ bitmap, rescaling 16-bit samples on the way.
 */
namespace ColorConversion
{
    /// <summary>
    /// Represents a bitmap.
    /// </summary>
    internal class GdiBitmapAdapter : Vintasoft.Imaging.VintasoftBitmap
    {
        #region Fields

        /// <summary>
        /// The wrapped GDI+ bitmap. It is null until LockPixels or DetachBitmap creates it for the
        /// size-based constructor, and null again after Dispose; HasPixelData reports exactly this.
        /// </summary>
        System.Drawing.Bitmap _imageData;
        /// <summary>
        /// The GDI+ lock over the whole bitmap. LockPixels takes it once and it is held until
        /// UnlockBitmap; while it is non-null, LockPixels returns its Scan0 without locking again.
        /// </summary>
        System.Drawing.Imaging.BitmapData _lockedData;

        /// <summary>
        /// When true, Dispose disposes _imageData. When false, the bitmap belongs to someone else,
        /// so Dispose rescales its 16-bit samples back to GDI+ form and leaves it alive;
        /// DetachBitmap clears this flag before handing the bitmap out.
        /// </summary>
        bool _disposeData;
        /// <summary>
        /// False while a wrapped image still holds samples in GDI+ form. The first LockPixels
        /// converts them and sets it to true, so the forward conversion runs at most once per
        /// adapter.
        /// </summary>
        bool _canCalcPixels;

		/// <summary>
		/// Serialises LockPixels so that concurrent callers cannot create or lock the GDI+ bitmap
		/// twice.
		/// </summary>
		object _lockImageDataObject = new object();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GdiBitmapAdapter"/> class.
        /// </summary>
        /// <param name="width">The width of a bitmap.</param>
        /// <param name="height">The height of a bitmap.</param>
        /// <param name="stride">The stride of a bitmap.</param>
        /// <param name="resolution">The resolution of a bitmap.</param>
        /// <param name="pixelFormat">The pixel format of a bitmap.</param>
        /// <param name="palette">The palette of a bitmap.</param>
        /// <exception cref="T:System.ArgumentException">
        /// The pixel format is undefined.
        /// </exception>
        internal GdiBitmapAdapter(int width, int height, int stride, Vintasoft.Imaging.Resolution resolution, Vintasoft.Imaging.PixelFormat pixelFormat, Vintasoft.Imaging.Palette palette)
            : base(width, height, stride, resolution, pixelFormat, palette, true)
        {
            // The format check runs only after the base constructor has run; Undefined throws
            // ArgumentException with a message taken from StringTable.
            if (pixelFormat == Vintasoft.Imaging.PixelFormat.Undefined)
                throw new System.ArgumentException(StringTable.mnl());

            // No GDI+ bitmap exists yet; LockPixels creates one that this adapter owns. It starts
            // blank with nothing to convert, so _canCalcPixels is already true.
            _disposeData = true;
            _canCalcPixels = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdiBitmapAdapter"/> class.
        /// </summary>
        /// <param name="image">The <see cref="T:System.Drawing.Image">System.Drawing.Image</see> instance.</param>
        /// <param name="disposeImage"><b>True</b> if <paramref name="image"/> should be disposed with this object; otherwise, <b>false</b>.</param>
        internal GdiBitmapAdapter(System.Drawing.Image image, bool disposeImage)
            : base(Helpers.EnsureNotNull(image, StringTable.kvf()).Width, image.Height, 0, GetResolution(image), Vintasoft.Imaging.VintasoftImage.ConvertPixelFormat(image.PixelFormat), new Vintasoft.Imaging.Palette(image.Palette), false)
        {
            // Pixels of a wrapped image stay in GDI+ sample form until the first LockPixels
            // converts them.
            _canCalcPixels = false;

            // A metafile has no pixel grid, so it is drawn into a new Bitmap. That raster copy is
            // owned here whatever disposeImage says, while ConvertMetafile disposes the metafile
            // itself only when disposeImage is true.
            if (image is System.Drawing.Imaging.Metafile)
            {
                // convert metafile to bitmap
                _imageData = ConvertMetafile((System.Drawing.Imaging.Metafile)image, disposeImage);
                _disposeData = true;
            }
            else
            {
                // The caller's bitmap is shared, not copied, and is disposed with this adapter
                // only when disposeImage is true.
                _imageData = (System.Drawing.Bitmap)image;
                _disposeData = disposeImage;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdiBitmapAdapter"/> class.
        /// </summary>
        /// <param name="image">The <see cref="T:System.Drawing.Image">System.Drawing.Image</see> instance.</param>
        internal GdiBitmapAdapter(System.Drawing.Image image)
            : base(Helpers.EnsureNotNull(image, StringTable.kvf()).Width, image.Height, 0, GetResolution(image), Vintasoft.Imaging.VintasoftImage.ConvertPixelFormat(image.PixelFormat), new Vintasoft.Imaging.Palette(image.Palette), false)
        {
            // Behaves like the two-argument constructor with disposeImage set to true: whichever
            // bitmap ends up in _imageData is owned and later disposed by this adapter.
            _canCalcPixels = false;

            if (image is System.Drawing.Imaging.Metafile)
            {
                // convert metafile to bitmap
                _imageData = ConvertMetafile((System.Drawing.Imaging.Metafile)image, true);
            }
            else
            {
                _imageData = (System.Drawing.Bitmap)image;
            }

            _disposeData = true;
        }

        /// <summary>
        /// Returns the resolution of a GDI+ image; one that reports none (a bitmap made in memory
        /// under Mono has 0 dpi) gets the screen resolution.
        /// </summary>
        static Vintasoft.Imaging.Resolution GetResolution(System.Drawing.Image image)
        {
            Vintasoft.Imaging.Resolution resolution = new Vintasoft.Imaging.Resolution(image.HorizontalResolution, image.VerticalResolution);
            return resolution.IsEmpty() ? Vintasoft.Imaging.Resolution.ScreenResolution : resolution;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether this <see cref="GdiBitmapAdapter"/> has pixel data.
        /// </summary>
        public override bool HasPixelData
        {
            get
            {
                // For the size-based constructor this stays false until the first LockPixels
                // allocates the bitmap, and it becomes false again after Dispose.
                return _imageData != null;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Locks the pixels that are contained in the image. The method returns pointer to locked pixels.
        /// </summary>
        /// <returns>Pointer to locked pixels.</returns>
        internal override System.IntPtr LockPixels()
        {
            // start operation of locking of pixels
            bool __lockTaken = false;
            System.IntPtr result;

            try
            {
                // The ref overload sets __lockTaken only when the monitor is actually acquired, so
                // the finally block exits only a monitor that was entered.
                System.Threading.Monitor.Enter(_lockImageDataObject, ref __lockTaken);

                // Lazily allocates the bitmap for the size-based constructor, using the GDI+
                // equivalent of PixelFormat.
                if (_imageData == null)
                {
                    try
                    {
                        // create new bitmap
                        _imageData = new System.Drawing.Bitmap(Width, Height, Vintasoft.Imaging.VintasoftImage.ConvertPixelFormat(PixelFormat));
                    }
                    catch (System.ArgumentException)
                    {
                        // If the Bitmap constructor throws ArgumentException, a full garbage
                        // collection is forced and creation is tried once more. A second failure
                        // becomes an ArgumentException whose message is formatted from Width,
                        // Height and PixelFormat.
                        System.GC.Collect();
                        try
                        {
                            // create new bitmap
                            _imageData = new System.Drawing.Bitmap(Width, Height, Vintasoft.Imaging.VintasoftImage.ConvertPixelFormat(PixelFormat));
                        }
                        catch (System.ArgumentException)
                        {
                            throw new System.ArgumentException(System.String.Format(StringTable.lij(), Width, Height, PixelFormat));
                        }
                    }
                }

                // The whole bitmap is locked ReadWrite once and stays locked. Every later call
                // returns the same Scan0 until UnlockBitmap runs in DetachBitmap or Dispose.
                if (_lockedData == null)
                {
                    _lockedData = _imageData.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, _imageData.PixelFormat);
                    // The image-based constructors pass stride 0 to the base, so the real stride
                    // becomes known only here, from the GDI+ lock.
                    Stride = _lockedData.Stride;

                    // On the first lock of a wrapped image, 16-bit samples are converted in place,
                    // since src and dst are the same pointer. Formats other than Gray16, Bgr48 and
                    // Bgra64 pass through unchanged.
                    if (!_canCalcPixels)
                    {
                        // calculated pixels
                        CalcPixels(PixelFormat, Width, Height, Stride, _lockedData.Scan0, _lockedData.Scan0);
                        _canCalcPixels = true;
                    }
                }

                // The pointer stays usable after the monitor is released because the GDI+ lock is
                // still held.
                result = _lockedData.Scan0;
            }
            finally
            {
                // if operation of locking of pixels is begun
                if (__lockTaken)
                {
                    // end operation of locking of pixels
                    System.Threading.Monitor.Exit(_lockImageDataObject);
                }
            }

            return result;
        }

        /// <summary>
        /// Unlocks the pixels that are contained in the image.
        /// </summary>
        internal override void ReleasePixels()
        {
        }

        /// <summary>
        /// Disposes object resources.
        /// </summary>
        /// <param name="disposing"><b>True</b> if managed resources should be disposed; otherwise, <b>false</b>.</param>
        protected override void Dispose(bool disposing)
        {
            // All work runs only while IsDisposed is false. On the finalizer path only
            // base.Dispose runs and the reference is cleared.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // A bitmap not owned here had its samples rescaled on first lock, so they are
                    // rescaled back to GDI+ form before its owner keeps it. If it was never
                    // locked, LockPixels first does the forward conversion and this step undoes
                    // it. DetachBitmap also arrives here, so a detached bitmap is handed over in
                    // GDI+ form.
                    if (!_disposeData)
                    {
                        System.IntPtr pixels = LockPixels();
                        CalcPixelsForWriting(PixelFormat, Width, Height, Stride, pixels, pixels);
                        ReleasePixels();
                    }
                }

                // The base class is disposed before the GDI+ bitmap is unlocked or released.
                base.Dispose(disposing);
                // On the finalizer path the GDI+ bitmap may already be finalized, and libgdiplus
                // throws for it, so it is touched only when disposing.
                if (disposing && _imageData != null)
                {
                    // If the GDI+ bitmap reports an Undefined pixel format, both references are
                    // dropped without calling UnlockBits or Dispose on it.
                    if (_imageData.PixelFormat == System.Drawing.Imaging.PixelFormat.Undefined)
                    {
                        _lockedData = null;
                        _imageData = null;
                    }
                    else
                    {
                        if (disposing)
                            UnlockBitmap();
                    }
                }
                // The bitmap is disposed only when owned; a detached or caller-owned bitmap was
                // only unlocked above and stays alive.
                if (disposing && _imageData != null)
                {
                    if (_disposeData)
                        _imageData.Dispose();
                }
                // Cleared on every path, so HasPixelData reports false afterwards.
                _imageData = null;
            }
        }

        /// <summary>
        /// Unlocks the bitmap.
        /// </summary>
        void UnlockBitmap()
        {
            // Does nothing when no lock is held, which lets both DetachBitmap and Dispose call it
            // in sequence.
            if (_lockedData != null)
            {
                _imageData.UnlockBits(_lockedData);
                _lockedData = null;
            }
        }

        /// <summary>
        /// Calculates the pixels.
        /// </summary>
        /// <param name="pixelFormat">The pixel format of a bitmap.</param>
        /// <param name="width">The width of a bitmap.</param>
        /// <param name="height">The height of a bitmap.</param>
        /// <param name="stride">The stride of a bitmap.</param>
        /// <param name="src">The source bitmap.</param>
        /// <param name="dst">The destination bitmap.</param>
        static void CalcPixels(Vintasoft.Imaging.PixelFormat pixelFormat, int width, int height, int stride, System.IntPtr src, System.IntPtr dst)
        {
            // Walks height rows. Each row's pixel bytes (width times bytes per pixel, without
            // stride padding) are copied into a managed buffer. Every 16-bit sample is rebuilt
            // from its two bytes, converted, written back low byte first, and the row is copied to
            // dst. Both addresses then advance by stride. Any other pixel format matches no case
            // and is left untouched.
            long __s = src.ToInt64();
            long __d = dst.ToInt64();
            switch (pixelFormat)
            {
                case Vintasoft.Imaging.PixelFormat.Gray16:
                    {
                        int __b, __i;
                        // Gray16 has 2 bytes per pixel, so a 5-pixel row converts 10 bytes and
                        // leaves any padding after them alone.
                        int __wi = width * 2;
                        byte[] __ra = new byte[__wi];

                        for (int k = 0; k < height; k++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)__s, __ra, 0, __ra.Length);
                            for (__i = 0; __i < __wi; __i += 2)
                            {
                                // Low byte first: bytes 0x34, 0x12 give 0x1234, and the two casts
                                // below split the converted value back the same way.
                                __b = __ra[__i] | __ra[__i + 1] << 8;
                                __b = Vintasoft.Imaging.ImageColors.ColorBase.ConvertGdiPlusSampleTo16Bit(__b);
                                __ra[__i] = (byte)__b;
                                __ra[__i + 1] = (byte)(__b >> 8);
                            }
                            System.Runtime.InteropServices.Marshal.Copy(__ra, 0, (System.IntPtr)__d, __ra.Length);

                            __s += stride;
                            __d += stride;
                        }
                    }
                    break;

                case Vintasoft.Imaging.PixelFormat.Bgr48:
                    {
                        int __p, __r, __g;
                        // Six bytes per pixel hold three 16-bit samples at offsets 0, 2 and 4. For
                        // example, width 3 gives an 18-byte buffer with pixels starting at 0, 6
                        // and 12.
                        int __wi = width * 6;
                        byte[] __ra = new byte[__wi];

                        for (int k = 0; k < height; k++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)__s, __ra, 0, __ra.Length);
                            for (int x = 0; x < __wi; x += 6)
                            {
                                __p = __ra[x] | __ra[x + 1] << 8;
                                __r = __ra[x + 2] | __ra[x + 3] << 8;
                                __g = __ra[x + 4] | __ra[x + 5] << 8;
                                // Each colour sample is converted on its own through
                                // ColorScaling.FromGdiPlusSample.
                                __p = ColorScaling.FromGdiPlusSample(__p);
                                __r = ColorScaling.FromGdiPlusSample(__r);
                                __g = ColorScaling.FromGdiPlusSample(__g);
                                __ra[x + 0] = (byte)__p;
                                __ra[x + 1] = (byte)(__p >> 8);
                                __ra[x + 2] = (byte)__r;
                                __ra[x + 3] = (byte)(__r >> 8);
                                __ra[x + 4] = (byte)__g;
                                __ra[x + 5] = (byte)(__g >> 8);
                            }
                            System.Runtime.InteropServices.Marshal.Copy(__ra, 0, (System.IntPtr)__d, __ra.Length);

                            __s += stride;
                            __d += stride;
                        }
                    }
                    break;

                case Vintasoft.Imaging.PixelFormat.Bgra64:
                    {
                        int __p, __r, __g, __a;
                        // Eight bytes per pixel hold the three colour samples plus an alpha sample
                        // at offset 6.
                        int __wi = width * 8;
                        byte[] __ra = new byte[__wi];

                        for (int k = 0; k < height; k++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)__s, __ra, 0, __ra.Length);
                            for (int x = 0; x < __wi; x += 8)
                            {
                                __p = __ra[x] | __ra[x + 1] << 8;
                                __r = __ra[x + 2] | __ra[x + 3] << 8;
                                __g = __ra[x + 4] | __ra[x + 5] << 8;
                                __a = __ra[x + 6] | __ra[x + 7] << 8;
                                __p = ColorScaling.FromGdiPlusSample(__p);
                                __r = ColorScaling.FromGdiPlusSample(__r);
                                __g = ColorScaling.FromGdiPlusSample(__g);
                                // Alpha goes through ColorBase rather than ColorScaling, so it is
                                // rescaled by a different function than the colour samples.
                                __a = Vintasoft.Imaging.ImageColors.ColorBase.ConvertGdiPlusSampleTo16Bit(__a);
                                __ra[x + 0] = (byte)__p;
                                __ra[x + 1] = (byte)(__p >> 8);
                                __ra[x + 2] = (byte)__r;
                                __ra[x + 3] = (byte)(__r >> 8);
                                __ra[x + 4] = (byte)__g;
                                __ra[x + 5] = (byte)(__g >> 8);
                                __ra[x + 6] = (byte)__a;
                                __ra[x + 7] = (byte)(__a >> 8);
                            }
                            System.Runtime.InteropServices.Marshal.Copy(__ra, 0, (System.IntPtr)__d, __ra.Length);

                            __s += stride;
                            __d += stride;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Calculates the pixels for writing.
        /// </summary>
        /// <param name="pixelFormat">The pixel format of a bitmap.</param>
        /// <param name="width">The width of a bitmap.</param>
        /// <param name="height">The height of a bitmap.</param>
        /// <param name="stride">The stride of a bitmap.</param>
        /// <param name="src">The source bitmap.</param>
        /// <param name="dst">The destination bitmap.</param>
        static void CalcPixelsForWriting(Vintasoft.Imaging.PixelFormat pixelFormat, int width, int height, int stride, System.IntPtr src, System.IntPtr dst)
        {
            // Mirrors CalcPixels with the same row walk and byte layout, but converts each sample
            // in the opposite direction, into GDI+ form. Dispose uses it to return a non-owned
            // bitmap's samples to that form.
            long __s = src.ToInt64();
            long __d = dst.ToInt64();
            switch (pixelFormat)
            {
                case Vintasoft.Imaging.PixelFormat.Gray16:
                    {
                        int __b, __i;
                        int __wi = width * 2;
                        byte[] __ra = new byte[__wi];

                        for (int k = 0; k < height; k++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)__s, __ra, 0, __ra.Length);
                            for (__i = 0; __i < __wi; __i += 2)
                            {
                                __b = __ra[__i] | __ra[__i + 1] << 8;
                                // Counterpart of ConvertGdiPlusSampleTo16Bit in CalcPixels.
                                __b = Vintasoft.Imaging.ImageColors.ColorBase.Convert16BitToGdiPlusSample(__b);
                                __ra[__i] = (byte)__b;
                                __ra[__i + 1] = (byte)(__b >> 8);
                            }
                            System.Runtime.InteropServices.Marshal.Copy(__ra, 0, (System.IntPtr)__d, __ra.Length);

                            __s += stride;
                            __d += stride;
                        }
                    }
                    break;

                case Vintasoft.Imaging.PixelFormat.Bgr48:
                    {
                        int __p, __r, __g;
                        int __wi = width * 6;
                        byte[] __ra = new byte[__wi];

                        for (int k = 0; k < height; k++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)__s, __ra, 0, __ra.Length);
                            for (int x = 0; x < __wi; x += 6)
                            {
                                __p = __ra[x] | __ra[x + 1] << 8;
                                __r = __ra[x + 2] | __ra[x + 3] << 8;
                                __g = __ra[x + 4] | __ra[x + 5] << 8;
                                // Counterpart of ColorScaling.FromGdiPlusSample in CalcPixels,
                                // applied to each colour sample.
                                __p = ColorScaling.ToGdiPlusSample(__p);
                                __r = ColorScaling.ToGdiPlusSample(__r);
                                __g = ColorScaling.ToGdiPlusSample(__g);
                                __ra[x + 0] = (byte)__p;
                                __ra[x + 1] = (byte)(__p >> 8);
                                __ra[x + 2] = (byte)__r;
                                __ra[x + 3] = (byte)(__r >> 8);
                                __ra[x + 4] = (byte)__g;
                                __ra[x + 5] = (byte)(__g >> 8);
                            }
                            System.Runtime.InteropServices.Marshal.Copy(__ra, 0, (System.IntPtr)__d, __ra.Length);

                            __s += stride;
                            __d += stride;
                        }
                    }
                    break;

                case Vintasoft.Imaging.PixelFormat.Bgra64:
                    {
                        int __p, __r, __g, __a;
                        int __wi = width * 8;
                        byte[] __ra = new byte[__wi];

                        for (int k = 0; k < height; k++)
                        {
                            System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)__s, __ra, 0, __ra.Length);
                            for (int x = 0; x < __wi; x += 8)
                            {
                                __p = __ra[x] | __ra[x + 1] << 8;
                                __r = __ra[x + 2] | __ra[x + 3] << 8;
                                __g = __ra[x + 4] | __ra[x + 5] << 8;
                                __a = __ra[x + 6] | __ra[x + 7] << 8;
                                __p = ColorScaling.ToGdiPlusSample(__p);
                                __r = ColorScaling.ToGdiPlusSample(__r);
                                __g = ColorScaling.ToGdiPlusSample(__g);
                                // Alpha again uses the ColorBase conversion, matching the alpha
                                // step in CalcPixels.
                                __a = Vintasoft.Imaging.ImageColors.ColorBase.Convert16BitToGdiPlusSample(__a);
                                __ra[x + 0] = (byte)__p;
                                __ra[x + 1] = (byte)(__p >> 8);
                                __ra[x + 2] = (byte)__r;
                                __ra[x + 3] = (byte)(__r >> 8);
                                __ra[x + 4] = (byte)__g;
                                __ra[x + 5] = (byte)(__g >> 8);
                                __ra[x + 6] = (byte)__a;
                                __ra[x + 7] = (byte)(__a >> 8);
                            }
                            System.Runtime.InteropServices.Marshal.Copy(__ra, 0, (System.IntPtr)__d, __ra.Length);

                            __s += stride;
                            __d += stride;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Converts the metafile.
        /// </summary>
        /// <param name="image">The Metafile.</param>
        /// <param name="disposeImage">If <b>true</b> then <paramref name="image"/> object will be disposed after conversion.</param>
        /// <returns>The <see cref="T:System.Drawing.Bitmap">System.Drawing.Bitmap</see>.</returns>
        static System.Drawing.Bitmap ConvertMetafile(System.Drawing.Imaging.Metafile image, bool disposeImage)
        {
            System.Drawing.Bitmap imageBitmap = null;

            // Locking on the metafile object makes concurrent conversions of the same metafile
            // draw one at a time.
            lock (image)
            {
                // The raster takes the metafile's Width, Height and PixelFormat, and the metafile
                // is drawn at the origin without scaling.
                imageBitmap = new System.Drawing.Bitmap(image.Width, image.Height, image.PixelFormat);
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(imageBitmap))
                {
                    graphics.DrawImageUnscaled(image, 0, 0);
                }
            }
            // The source is disposed only after drawing has finished and the lock has been
            // released.
            if (disposeImage)
                image.Dispose();

            return imageBitmap;
        }

        /// <summary>
        /// Converts the multiframe image.
        /// </summary>
        /// <param name="image">The multiframe image.</param>
        /// <param name="disposeImage"><b>True</b> if <paramref name="image"/> should be disposed; otherwise, <b>false</b>.</param>
        /// <returns>The <see cref="GdiBitmapAdapter"/> collection.</returns>
        internal static GdiBitmapAdapter[] FromImageFrames(System.Drawing.Image image, bool disposeImage)
        {
            // get first frame dimension
            System.Guid firstFrameDimension = image.FrameDimensionsList[0];
            // Frames are counted and selected along the first frame dimension the image lists.
            System.Drawing.Imaging.FrameDimension dimension = new System.Drawing.Imaging.FrameDimension(firstFrameDimension);

            // if image contains one frame
            int totalFrames = image.GetFrameCount(dimension);
            // A single-frame image is wrapped directly, with disposeImage passed on, so no clone
            // is made.
            if (totalFrames == 1)
            {
                GdiBitmapAdapter[] convertedBitmap = new GdiBitmapAdapter[1] { new GdiBitmapAdapter(image, disposeImage) };
                return convertedBitmap;
            }

            GdiBitmapAdapter[] bitmaps = new GdiBitmapAdapter[totalFrames];
            // if image contains more then one frame
            for (int i = 0; i < totalFrames; i++)
            {
                // SelectActiveFrame changes which frame the image exposes, so each frame is cloned
                // right after selection. Each clone is wrapped with the one-argument constructor
                // and is owned by its adapter.
                image.SelectActiveFrame(dimension, i);
                bitmaps[i] = new GdiBitmapAdapter((System.Drawing.Bitmap)image.Clone());
            }

            // The source is disposed only after every frame has been cloned.
            if (disposeImage)
                image.Dispose();

            return bitmaps;
        }

        /// <summary>
        /// Converts the bitmap to <see cref="T:System.Drawing.Bitmap">System.Drawing.Bitmap</see>.
        /// </summary>
        /// <param name="imageBitmap">The <see cref="VintasoftBitmap"/>.</param>
        /// <param name="disposeImage"><b>True</b> if <paramref name="imageBitmap"/> should be disposed; otherwise, <b>false</b>.</param>
        /// <returns>The <see cref="T:System.Drawing.Bitmap">System.Drawing.Bitmap</see>.</returns>
        internal static System.Drawing.Bitmap CopyToBitmap(Vintasoft.Imaging.VintasoftBitmap imageBitmap, bool disposeImage)
        {
            // Fast path: an adapter that owns its bitmap and would be disposed anyway hands over
            // its GDI+ bitmap through DetachBitmap instead of copying pixels.
            if (disposeImage && imageBitmap is GdiBitmapAdapter)
            {
                GdiBitmapAdapter bitmap = (GdiBitmapAdapter)imageBitmap;
                if (bitmap._disposeData)
                    return bitmap.DetachBitmap();
            }
			  
            // create new image
            int width = imageBitmap.Width;
            int height = imageBitmap.Height;
            // The copy gets the GDI+ equivalent of the source pixel format and the source
            // resolution.
            System.Drawing.Bitmap newImg = new System.Drawing.Bitmap(width, height, Vintasoft.Imaging.VintasoftImage.ConvertPixelFormat(imageBitmap.PixelFormat));
            newImg.SetResolution(imageBitmap.Resolution.Horizontal, imageBitmap.Resolution.Vertical);

            // The palette is copied only when the new GDI+ bitmap has palette entries.
            if (newImg.Palette.Entries.Length > 0)
                imageBitmap.Palette.UpdateBitmapPalette(newImg);
            
            // Locked WriteOnly because this bitmap is only filled; the source is read through a
            // pixel manipulator opened below.
            System.Drawing.Imaging.BitmapData bitmapData = newImg.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, newImg.PixelFormat);
            long lockedBits = bitmapData.Scan0.ToInt64();

            using (Vintasoft.Imaging.VintasoftImage image = new Vintasoft.Imaging.VintasoftImage(imageBitmap, false))
            {
                Vintasoft.Imaging.PixelManipulator pixelManipulator = image.OpenPixelManipulator();
                pixelManipulator.LockPixels(new System.Drawing.Rectangle(0, 0, imageBitmap.Width, imageBitmap.Height), Vintasoft.Imaging.BitmapLockMode.Read);

                switch (imageBitmap.PixelFormat)
                {
                    case Vintasoft.Imaging.PixelFormat.Gray16:
                        {
                            // Each buffer holds RowWidthInBytes, the pixel bytes without padding,
                            // and is written at lockedBits + y * Stride. For example, with Stride
                            // 20 row 2 starts 40 bytes in, and the padding bytes are never
                            // written.
                            byte[] array = new byte[pixelManipulator.RowWidthInBytes];
                            for (int y = 0; y < height; y++)
                            {
                                pixelManipulator.ReadRowDataUnsafe(y, array, 0, array.Length);

                                // recalculate colors
                                for (int x = 0; x < array.Length; x += 2)
                                {
                                    int val = array[x] | array[x + 1] << 8;
                                    // Gray16 samples are converted into GDI+ form, the same step
                                    // CalcPixelsForWriting performs.
                                    val = Vintasoft.Imaging.ImageColors.ColorBase.Convert16BitToGdiPlusSample(val);
                                    array[x] = (byte)val;
                                    array[x + 1] = (byte)(val >> 8);
                                }

                                // save modified colors
                                System.Runtime.InteropServices.Marshal.Copy(array, 0, new System.IntPtr(lockedBits + y * bitmapData.Stride), array.Length);
                            }
                        }
                        break;

                    case Vintasoft.Imaging.PixelFormat.Bgr48:
                        {
                            byte[] array = new byte[pixelManipulator.RowWidthInBytes];
                            for (int y = 0; y < height; y++)
                            {
                                pixelManipulator.ReadRowDataUnsafe(y, array, 0, array.Length);
                                // recalculate colors
                                for (int x = 0; x < array.Length; x += 6)
                                {
                                    // The samples at offsets 0, 2 and 4 are read low byte first
                                    // and converted with ColorScaling.ToGdiPlusSample.
                                    int blue = array[x + 0] | array[x + 1] << 8;
                                    int red = array[x + 2] | array[x + 3] << 8;
                                    int green = array[x + 4] | array[x + 5] << 8;

                                    blue = ColorScaling.ToGdiPlusSample(blue);
                                    red = ColorScaling.ToGdiPlusSample(red);
                                    green = ColorScaling.ToGdiPlusSample(green);
                                    array[x + 0] = (byte)blue;
                                    array[x + 1] = (byte)(blue >> 8);
                                    array[x + 2] = (byte)red;
                                    array[x + 3] = (byte)(red >> 8);
                                    array[x + 4] = (byte)green;
                                    array[x + 5] = (byte)(green >> 8);
                                }
                                // save modified colors
                                System.Runtime.InteropServices.Marshal.Copy(array, 0, new System.IntPtr(lockedBits + y * bitmapData.Stride), array.Length);
                            }
                        }
                        break;

                    case Vintasoft.Imaging.PixelFormat.Bgra64:
                        {
                            byte[] array = new byte[pixelManipulator.RowWidthInBytes];
                            for (int y = 0; y < height; y++)
                            {
                                pixelManipulator.ReadRowDataUnsafe(y, array, 0, array.Length);
                                // recalculate colors
                                for (int x = 0; x < array.Length; x += 8)
                                {
                                    int blue = array[x + 0] | array[x + 1] << 8;
                                    int red = array[x + 2] | array[x + 3] << 8;
                                    int green = array[x + 4] | array[x + 5] << 8;
                                    int alpha = array[x + 6] | array[x + 7] << 8;

                                    blue = ColorScaling.ToGdiPlusSample(blue);
                                    red = ColorScaling.ToGdiPlusSample(red);
                                    green = ColorScaling.ToGdiPlusSample(green);
                                    // Alpha uses the ColorBase conversion, as in
                                    // CalcPixelsForWriting.
                                    alpha = Vintasoft.Imaging.ImageColors.ColorBase.Convert16BitToGdiPlusSample(alpha);
                                    array[x + 0] = (byte)blue;
                                    array[x + 1] = (byte)(blue >> 8);
                                    array[x + 2] = (byte)red;
                                    array[x + 3] = (byte)(red >> 8);
                                    array[x + 4] = (byte)green;
                                    array[x + 5] = (byte)(green >> 8);
                                    array[x + 6] = (byte)alpha;
                                    array[x + 7] = (byte)(alpha >> 8);
                                }
                                // save modified colors
                                System.Runtime.InteropServices.Marshal.Copy(array, 0, new System.IntPtr(lockedBits + y * bitmapData.Stride), array.Length);
                            }
                        }
                        break;

                    // Any other format is copied row by row without changing a byte.
                    default:
                        {
                            byte[] array = new byte[pixelManipulator.RowWidthInBytes];
                            for (int y = 0; y < height; y++)
                            {
                                pixelManipulator.ReadRowDataUnsafe(y, array, 0, array.Length);
                                System.Runtime.InteropServices.Marshal.Copy(array, 0, new System.IntPtr(lockedBits + y * bitmapData.Stride), array.Length);
                            }
                        }
                        break;
                }
                // The manipulator is unlocked and closed before the using block disposes the
                // wrapper image; the GDI+ lock is released after that.
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
            newImg.UnlockBits(bitmapData);

            // The source is disposed only after all rows have been copied.
            if (disposeImage)
                imageBitmap.Dispose();

            return newImg;
        }

        /// <summary>
        /// Returns <see cref="T:System.Drawing.Bitmap"> object</see> that represents <see cref="VintasoftBitmap"/> object.
        /// </summary>
        /// <returns><see cref="T:System.Drawing.Bitmap"> object</see> that represents <see cref="VintasoftBitmap"/> object.</returns>
        internal System.Drawing.Bitmap DetachBitmap()
        {
            // For a size-based adapter that was never locked, a blank bitmap in the matching GDI+
            // format is created so there is always a bitmap to return.
            if (_imageData == null)
                _imageData = new System.Drawing.Bitmap(Width, Height, Vintasoft.Imaging.VintasoftImage.ConvertPixelFormat(PixelFormat));

            System.Drawing.Bitmap res = _imageData;
            // The bitmap is unlocked before its palette and resolution are set.
            UnlockBitmap();

            // if image has palette, create palette
            if (Palette.ColorCount > 0)
                Palette.UpdateBitmapPalette(res);

            res.SetResolution(Resolution.Horizontal, Resolution.Vertical);

            // Cleared so that Dispose leaves the returned bitmap alive. Dispose then re-locks it,
            // converts 16-bit samples to GDI+ form with CalcPixelsForWriting, and unlocks it, so
            // the caller receives GDI+-scaled data.
            _disposeData = false;

            // After this the adapter's _imageData is null and the returned bitmap belongs to the
            // caller.
            Dispose();

            return res;
        }

        #endregion

    }
}

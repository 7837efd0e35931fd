/*
 * Runs as a progressive task that turns one page region of an image into packed pixel bytes and
 * passes them, with the output sink, to the region's ox method. When the bitmap has data, the
 * image is used as is if it already has the target size. Otherwise the region rectangle is cut
 * out, through the renderer when one is given or else through a crop command run under the shared
 * lock object. The rows are read into one byte array, and any intermediate image is disposed
 * before the hand-off.
 */
using System;
using System.Drawing;
using System.Threading;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageRendering;

namespace App
{
    class PageCropTask : ProgressiveTask
    {
        internal PageCropTask(object sender, EventHandler<ProgressEventArgs> progressHandler, TaskContext context, PageRegion region, VintasoftImage image, ImageRenderer renderer, OutputSink output, object syncRoot)
            : base(sender, progressHandler, context)
        {
            _region = region;
            _image = image;
            _renderer = renderer;
            _output = output;
            _syncRoot = syncRoot;
        }

        internal override void Execute()
        {
            if (ex().en())
            {
                return;
            }
            int newWidth = _region.pc();
            int newHeight = _region.pd();
            byte[] imageData;
            if (_image.IsBitmapDataEmpty)
            {
                // With no bitmap data there is nothing to read, so null is passed on to ox.
                imageData = null;
            }
            else
            {
                VintasoftImage image;
                if (_image.Width == newWidth && _image.Height == newHeight)
                {
                    // Matching size means no crop is needed, so the constructor's image is read
                    // directly.
                    image = _image;
                }
                else
                {
                    Rectangle region = new Rectangle(_region.oy(), _region.oz(), newWidth, newHeight);
                    if (_renderer != null)
                    {
                        // create a rendering task
                        ImageRenderingTask task = ImageRenderingTask.CreateImageRegion(region);
                        task.ConvertDestImageToSourceFormat = true;
                        // execute the task
                        image = _renderer.ExecuteRendering(task);
                    }
                    else
                    {
                        bool lockTaken = false;
                        try
                        {
                            // The crop runs while holding _syncRoot, so it never overlaps with
                            // other code that locks the same object.
                            Monitor.Enter(this._syncRoot, ref lockTaken);
                            // create a command that crops image
                            CropCommand task = new CropCommand(region);
                            // execute the task
                            image = task.Execute(_image);
                        }
                        finally
                        {
                            if (lockTaken)
                                Monitor.Exit(this._syncRoot);
                        }
                    }
                }

                // Rows are packed with no padding: a newWidth of 100 with pe() returning 3 gives
                // 300-byte rows, and 50 rows give a 15,000-byte array.
                int lineSize = newWidth * _region.pe();
                imageData = new byte[lineSize * newHeight];
                PixelManipulator pixelManipulator = image.OpenPixelManipulator();
                pixelManipulator.LockPixels(new Rectangle(0, 0, newWidth, newHeight), BitmapLockMode.Read);
                for (int i = 0, offset = 0; i < newHeight; ++i)
                {
                    pixelManipulator.ReadRowDataUnsafe(i, imageData, offset, lineSize);
                    offset += lineSize;
                }
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);

                // Only an image created by rendering or cropping is disposed, while _image from
                // the constructor is left open.
                if (image != _image)
                    image.Dispose();
            }

            try
            {
                // A user cancellation raised during ox is caught here, so the task ends without
                // rethrowing it.
                _region.ox(this, imageData, _output);
            }
            catch (ImagePageEncodingCanceledByUserException)
            {
                // encoding was canceled
            }
        }

        private PageRegion _region;
        private VintasoftImage _image;
        private ImageRenderer _renderer;
        private OutputSink _output;
        private object _syncRoot;
    }
}

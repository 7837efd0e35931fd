using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Collections.ObjectModel;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace App
{
    /// <summary>
    /// Processing command, which support autoregion definition.
    /// </summary>    
    public class ImageSegmentationCommand : ProcessingCommandBase
    {
        #region Static fields

        /// <summary>
        /// Shared by all instances and built once in the static constructor; only 24-bit RGB input
        /// is accepted, because the Sobel pass reads three bytes per pixel.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;
        #endregion



        #region Fields

        /// <summary>
        /// The window size.
        /// </summary>
        private int _windowSize = 7;

        /// <summary>
        /// The color low threshold.
        /// </summary>
        private int _colorLowThreshold = 3;

        /// <summary>
        /// The color hi threshold.
        /// </summary>
        private int _colorHiThreshold = 120;

        /// <summary>
        /// The sensitivity.
        /// </summary>
        private int _sensitivity = 15;

        /// <summary>
        /// The smoothing window size.
        /// </summary>
        private int _smoothingWindowSize = 11;   
     
        /// <summary>
        /// The stored value.
        /// </summary>
        int jpegQuality;     
        #endregion



        #region Constructor

        static ImageSegmentationCommand()
        {
            // Rgb24 is the only entry, so IsPixelFormatSupported rejects every other input format.
            List<PixelFormat> supportedPixelFormats = new List<PixelFormat>();
            supportedPixelFormats.Add(PixelFormat.Bgr24);
            _supportedPixelFormats = supportedPixelFormats.AsReadOnly();     
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSegmentationCommand"/> class.
        /// </summary>
        public ImageSegmentationCommand()
            : this(7, 3, 120, 15, 11)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSegmentationCommand"/> class.
        /// </summary>        
        public ImageSegmentationCommand(int windowSize, int colorLowThreshold, int colorHiThreshold, int sensitivity, int smoothingWindowSize)
        {
            // Assigning through the properties, not the fields, makes the range checks run for
            // constructor arguments too.
            this.WindowSize = windowSize;
            this.ColorLowThreshold = colorLowThreshold;
            this.ColorHiThreshold = colorHiThreshold;
            this.Sensitivity = sensitivity;
            this.SmoothingWindowSize = smoothingWindowSize;
        }

        #endregion



        #region Properties



        /// <summary>
        /// Gets the name of this command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ReadText1912Len64();
            }
        }

        /// <summary>
        /// Gets a collection that contains the pixel formats supported by this command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets the window size in pixels, applied when analyzing document image.
        /// </summary>
        /// <value>The window size. The default value is 7.</value>
        /// <exception cref="ArgumentException">The value is less then 1.</exception>
        /// <remarks>
        /// Decrease the value of this property to increase the detail of analysis. 
        /// But this decrease performance and how for some images (especially for images with small texts).
        /// </remarks>
        public int WindowSize
        {
            get
            {
                return _windowSize;
            }
            set
            {
                // Zero or negative sizes are rejected; an even size is accepted, and then (size -
                // 1) / 2 rounds down, giving a reach of 3 for both 7 and 8.
                if (value < 1)
                    throw new ArgumentException(StringTable.ReadText0Len62());

                _windowSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the color low threshold.
        /// </summary>
        /// <value>The color low threshold. The default value is 3.</value>
        /// <remarks>
        /// Decrease the value of this property to increase the detail of analysis.
        /// But this decrease performance and how for some images (especially for images with small texts).
        /// </remarks>
        public int ColorLowThreshold
        {
            get
            {
                return _colorLowThreshold;
            }
            set
            {
                _colorLowThreshold = value;
            }
        }


        /// <summary>
        /// Gets or sets the color hi threshold.
        /// </summary>
        /// <value>The color hi threshold. The default value is 120.</value>
        /// <remarks>
        /// Decrease the value of this property to increase the detail of analysis.
        /// But this decrease performance and how for some images (especially for images with small texts).
        /// </remarks>
        public int ColorHiThreshold
        {
            get
            {
                return _colorHiThreshold;
            }
            set
            {
                _colorHiThreshold = value;
            }
        }        
        /// <summary>
        /// Gets or sets the sensitivity.
        /// </summary>
        /// <value>The sensitivity. The default value is 15.</value>
        /// <exception cref="ArgumentException">The value is less then 0.</exception>
        /// <remarks>
        /// Change the value of this property, if the analysis result is inaccurate.
        /// </remarks>
        public int Sensitivity
        {
            get
            {
                return _sensitivity;
            }
            set
            {
                // Zero is allowed and is passed unchanged to the black-and-white conversion.
                if (value < 0)
                    throw new ArgumentException(StringTable.ReadText494Len62());

                _sensitivity = value;
            }
        }

        /// <summary>
        /// Gets or sets the smoothing window size, that is an odd number of pixels.
        /// </summary>
        /// <value>The smoothing window size. The default value is 11.</value>
        /// <remarks>
        /// The analysis filters the noises before perform its job by smoothing the image.
        /// The larger number of adjacent pixels are included in the smoothing, the image will become blurred,
        /// but smaller noises and artifacts will be removed.
        /// </remarks>
        /// <exception cref="ArgumentException">The value is less then 1.</exception>
        /// <exception cref="ArgumentException">The value is even.</exception>
        public int SmoothingWindowSize
        {
            get
            {
                return _smoothingWindowSize;
            }
            set
            {
                if (value < 1)
                    throw new ArgumentException(StringTable.ReadText1400Len82());
                // The same value is the dilate and erode size, so it must be odd to give the
                // window a centre pixel.
                if (value % 2 == 0)
                    throw new ArgumentException(StringTable.ReadText1584Len86());

                _smoothingWindowSize = value;
            }
        }
        #endregion

        
        
        #region Methods

        /// <summary>
        /// Gets the stored value.
        /// </summary>        
        internal int GetCurrentMask()
        {
            // This value is only stored and returned here; processing never reads it.
            return jpegQuality;
        }

        /// <summary>
        /// Sets the stored value.
        /// </summary>
        /// <param name="quality">The value.</param>
        internal void SetCurrentMask(int quality)
        {
            jpegQuality = quality;
        }

        #endregion



        #region ProcessingCommandBase methods

        /// <summary>
        /// Returns the pixel format of output image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of the input image, which is processed by this processing command.</param>
        /// <returns>Pixel format of the output image, which is processed by this processing command.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Any format other than Rgb24 yields Undefined, which marks the input as not
            // processable.
            if (IsPixelFormatSupported(inputPixelFormat))
                return PixelFormat.BlackWhite;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of this command and returns the result.
        /// </summary>
        /// <returns>The copy of this object.</returns>
        public override object Clone()
        {
            ImageSegmentationCommand result = new ImageSegmentationCommand(this.WindowSize,
                this.ColorLowThreshold, this.ColorHiThreshold, this.Sensitivity, this.SmoothingWindowSize);

            result.IsNested = this.IsNested;
            // The clone shares the same Results object rather than a copy of it.
            result.Results = this.Results;

            return result;
        }

        /// <summary>
        /// Processes the image [in place].
        /// </summary>
        /// <param name="image">The image.</param>               
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // The parameters are copied into locals once, so one run uses a single consistent set
            // of values.
            int windowSize = _windowSize;
            int colorLowThreshold = _colorLowThreshold;
            int colorHiThreshold = _colorHiThreshold;

            PixelManipulator initialImagePixelManipulator = image.OpenPixelManipulator();
            Rectangle imageRectangle = new Rectangle(0, 0, image.Width, image.Height);
            // The source stays locked for reading until the finally block, which must run even
            // when a progress callback cancels.
            initialImagePixelManipulator.LockPixels(imageRectangle, BitmapLockMode.Read);
            VintasoftImage sobelImage = null;

            try
            {
                // convert image to array which contains non-zero values only, where image has non-zero value
                sobelImage = CalculateSobelTransformAndBinarize(initialImagePixelManipulator, image.Width, image.Height, windowSize, colorLowThreshold, colorHiThreshold);                

                // Returning false when RaiseProgress reports cancellation leaves the input image
                // unchanged, because SetImage is never reached.
                if (!RaiseProgress(25, true))
                    return false;



                Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBlackWhiteCommand changePixelFormatToBlackWhiteCommand =
                    new ChangePixelFormatToBlackWhiteCommand(_sensitivity);
                changePixelFormatToBlackWhiteCommand.IsNested = true;
                Vintasoft.Imaging.ImageProcessing.Filters.DilateCommand dilateCommand =
                    new Vintasoft.Imaging.ImageProcessing.Filters.DilateCommand(_smoothingWindowSize);
                dilateCommand.IsNested = true;
                Vintasoft.Imaging.ImageProcessing.Filters.ErodeCommand erodeCommand =
                    new Vintasoft.Imaging.ImageProcessing.Filters.ErodeCommand(_smoothingWindowSize);
                erodeCommand.IsNested = true;

                // Order matters: threshold the run-length map first, then dilate and erode with
                // the same window. This closing fills gaps between nearby content without growing
                // the regions overall.
                changePixelFormatToBlackWhiteCommand.ExecuteInPlace(sobelImage);
                if (!RaiseProgress(50, true))
                    return false;
                dilateCommand.ExecuteInPlace(sobelImage);
                if (!RaiseProgress(75, true))
                    return false;
                erodeCommand.ExecuteInPlace(sobelImage);                
                if (!RaiseProgress(99, true))
                    return false;
            }
            finally
            {
                // Closed with false because the source pixels were only read.
                initialImagePixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }

            // SetImage is given the mask and the local copy is then disposed, so sobelImage must
            // not be used after this point.
            image.SetImage(sobelImage);
            sobelImage.Dispose();

            return true;
        }               

        #endregion

        
        
        #region Private methods

        /// <summary>
        /// Applies Sobel transform to document and segment it.
        /// </summary>
        /// <returns>Segmented document, where zero pixels indicate that there is no content in this pixel.</returns>
        private VintasoftImage CalculateSobelTransformAndBinarize(PixelManipulator initialImage, int sourceImageWidth, int sourceImageHeight, int windowSize, int colorLowThreshold, int colorHiThreshold)
        {
            // Each Grayscale8 pixel holds the length, capped at 255, of the longest horizontal or
            // vertical run of mid-strength colour change through it; zero means no content.
            VintasoftImage resultImage = new VintasoftImage(sourceImageWidth, sourceImageHeight, PixelFormat.Gray8);
            Rectangle resultImageRectangle = new Rectangle(0, 0, sourceImageWidth, sourceImageHeight);

            PixelManipulator resultImagePixelManipulator = resultImage.OpenPixelManipulator();
            resultImagePixelManipulator.LockPixels(resultImageRectangle, BitmapLockMode.Write);
            int resultImageStride = resultImagePixelManipulator.Stride;

            try
            {
                int resultImageIndex = 0;
                // The whole result is built in memory and written once at the end, so rows must be
                // addressed with the result stride, not the width.
                byte[] resultImageData = new byte[resultImageStride * sourceImageHeight];

                int sourceImageStride = initialImage.Stride;
                byte[] initialBytes = new byte[sourceImageStride];


                // The reach on each side of the pixel; for the default window of 7 it is 3 pixels,
                // or 9 bytes.
                int aroundWindowSize = (windowSize - 1) / 2;
                int aroundWindowColorLength = aroundWindowSize * 3;
                int sourceImageColorLength = sourceImageWidth * 3;

                int diffG = 0;
                int diffB = 0;
                int diffR = 0;
                int diff = 0;
                int nonZeroPixelStart = -1;
                for (int y = 0; y < sourceImageHeight; y++)
                {
                    initialImage.ReadRowDataUnsafe(y, initialBytes, 0, sourceImageStride);

                    resultImageIndex = 0;
                    // x steps through bytes, three per pixel, in B, G, R order.
                    for (int x = 0; x < sourceImageColorLength; x += 3)
                    {
                        // calculate difference for left-right pixels: blue, green, red
                        int x1 = Math.Max(0, x - aroundWindowColorLength);
                        // The comparison pair is clamped to the row ends, so edge pixels compare
                        // against a shorter span rather than reading outside the row.
                        int x2 = Math.Min(sourceImageColorLength - 3, x + aroundWindowColorLength);
                        diffB = Math.Abs(initialBytes[x2] - initialBytes[x1]);
                        diffG = Math.Abs(initialBytes[x2 + 1] - initialBytes[x1 + 1]);
                        diffR = Math.Abs(initialBytes[x2 + 2] - initialBytes[x1 + 2]);

                        diff = Math.Max(diffB, Math.Max(diffG, diffR));

                        // Only changes strictly between the two thresholds count. Flat areas (3 or
                        // less) and hard edges (120 or more) both end a run.
                        if (colorLowThreshold < diff && diff < colorHiThreshold)
                        {
                            if (nonZeroPixelStart == -1)
                                nonZeroPixelStart = x;
                        }
                        else
                        {
                            if (nonZeroPixelStart != -1)
                            {
                                // A run of 12 pixels (36 bytes) gives value 12 for each of its
                                // pixels; runs longer than 255 are capped at 255.
                                byte resultPixelValue = (byte)Math.Min(255, (x - nonZeroPixelStart) / 3);
                                resultImageIndex = y * resultImageStride + nonZeroPixelStart / 3;

                                for (int i = nonZeroPixelStart; i < x; i += 3)
                                {
                                    resultImageData[resultImageIndex] = resultPixelValue;
                                    resultImageIndex++;
                                }
                            }
                            nonZeroPixelStart = -1;
                        }

                        resultImageIndex++;
                    }
                    // A run still open at the row end is closed here, so content touching the
                    // right edge is not lost. The start is reset so it does not carry into the
                    // next row.
                    if (nonZeroPixelStart != -1)
                    {
                        byte resultPixelValue = (byte)Math.Min(255, (sourceImageColorLength - nonZeroPixelStart) / 3);
                        resultImageIndex = y * resultImageStride + nonZeroPixelStart / 3;

                        for (int i = nonZeroPixelStart; i < sourceImageColorLength; i += 3)
                        {
                            resultImageData[resultImageIndex] = resultPixelValue;
                            resultImageIndex++;
                        }
                        nonZeroPixelStart = -1;
                    }
                }




                // A ring buffer holding at most windowSize rows. It is filled with the first rows,
                // and later rows overwrite the oldest slot.
                int initialStartBuffer = sourceImageStride * Math.Min(windowSize, sourceImageHeight);
                initialBytes = new byte[initialStartBuffer];



                initialImage.ReadRowDataUnsafe(0, initialBytes, 0, initialStartBuffer);
                int initialStartIndex = 0;
                
                int initialImageStride = sourceImageStride;
                int[] startLineOfNonZeroPixel = new int[sourceImageWidth];
                for (int column = 0; column < sourceImageWidth; column++)
                {
                    startLineOfNonZeroPixel[column] = -1;
                }
                int[] verticalDifference = new int[sourceImageWidth * 3];

                int aroundLineIndex = 0;
                int aroundIndex = 0;
                // Before the loop starts, the bottom pointer sits one slot before the first row it
                // should use, because it is advanced at the top of each iteration.
                int bottomLineIndex = Math.Min(aroundWindowSize, sourceImageHeight) - 1;
                int bottomIndex = bottomLineIndex * initialImageStride;
                for (int y = 0; y < sourceImageHeight; y++)
                {
                    if (y > aroundWindowSize)
                    {
                        aroundLineIndex++;
                        // The ring slot indexes wrap at windowSize, matching the buffer's row
                        // count.
                        if (aroundLineIndex >= windowSize)
                            aroundLineIndex = 0;

                        aroundIndex = aroundLineIndex * initialImageStride;
                    }

                    if (y + aroundWindowSize < sourceImageHeight)
                    {
                        bottomLineIndex++;
                        if (bottomLineIndex >= windowSize)
                            bottomLineIndex = 0;

                        bottomIndex = bottomLineIndex * initialImageStride;
                    }

                    if (y > aroundWindowSize && y + aroundWindowSize < sourceImageHeight)
                    {
                        // A new row is read only while both the top and the bottom of the window
                        // lie inside the image. Near the edges the window stops sliding and reuses
                        // rows it already holds.
                        initialImage.ReadRowDataUnsafe(y + aroundWindowSize, initialBytes, initialImageStride * initialStartIndex, initialImageStride);
                        initialStartIndex++;
                        if (initialStartIndex >= windowSize)
                            initialStartIndex = 0;
                    }

                    for (int x = 0; x < sourceImageColorLength; x++)
                    {
                        // calculate difference for top-bottom pixels: blue, green, red
                        verticalDifference[x] = Math.Abs(initialBytes[aroundIndex + x] - initialBytes[bottomIndex + x]);
                    }

                    resultImageIndex = 0;
                    for (int x = 0; x < sourceImageColorLength; x += 3)
                    {
                        diff = Math.Max(verticalDifference[x], Math.Max(verticalDifference[x + 1], verticalDifference[x + 2]));

                        if (colorLowThreshold < diff && diff < colorHiThreshold)
                        {
                            if (startLineOfNonZeroPixel[resultImageIndex] == -1)
                                startLineOfNonZeroPixel[resultImageIndex] = y;
                        }
                        else
                        {
                            if (startLineOfNonZeroPixel[resultImageIndex] != -1)
                            {
                                // A vertical run does not overwrite a pixel: only a longer run
                                // raises its value, so each pixel keeps the larger of its
                                // horizontal and vertical run lengths.
                                byte difference = (byte)Math.Min(255, y - startLineOfNonZeroPixel[resultImageIndex]);

                                int zeroIndex = startLineOfNonZeroPixel[resultImageIndex] * resultImageStride + resultImageIndex;
                                int maxIndex = y * resultImageStride + resultImageIndex;

                                for (int r = zeroIndex; r < maxIndex; r += resultImageStride)
                                {
                                    if (resultImageData[r] < difference)
                                    {
                                        resultImageData[r] = difference;
                                    }
                                }
                            }
                            startLineOfNonZeroPixel[resultImageIndex] = -1;
                        }

                        resultImageIndex++;
                    }
                }

                resultImageIndex = 0;
                // Vertical runs still open at the bottom row are closed here, using the image
                // height as the end row.
                for (int x = 0; x < sourceImageColorLength; x += 3)
                {
                    if (startLineOfNonZeroPixel[resultImageIndex] != -1)
                    {
                        byte difference = (byte)Math.Min(255, sourceImageHeight - startLineOfNonZeroPixel[resultImageIndex]);

                        int zeroIndex = startLineOfNonZeroPixel[resultImageIndex] * resultImageStride + resultImageIndex;
                        int maxIndex = sourceImageHeight * resultImageStride + resultImageIndex;

                        for (int r = zeroIndex; r < maxIndex; r += resultImageStride)
                        {
                            if (resultImageData[r] < difference)
                            {
                                resultImageData[r] = difference;
                            }
                        }
                    }

                    resultImageIndex++;
                }

                resultImagePixelManipulator.WriteRowDataUnsafe(0, resultImageData, 0, resultImageData.Length);
            }
            finally
            {
                resultImagePixelManipulator.UnlockPixels();
                // Closed with true so the pixels written above are kept in the result image.
                resultImage.ClosePixelManipulator(true);
            }
            return resultImage;
        }
        #endregion
    }
}

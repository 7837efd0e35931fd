using System;
using System.Drawing;
using System.Text;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Abstract base class for image processing commands.
    /// </summary>
    /// <example>
    /// <code source="..\..\..\Examples\DemosCS_v7.0\Codecs\WorkWithRasterImage\SavingRasterImageOptions.cs" region="ConvertToGrayscale" lang="cs" title="Converting RGB image to grayscale image (Expert work with processing commands mode)." />
    /// </example>
    public abstract class ProcessingCommandBase : ICloneable
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingCommandBase"/> class.
        /// </summary>
        protected ProcessingCommandBase()
        {
        }

        /// <summary>
        /// Nested commands run on an image that an outer command already marked as processing. They
        /// skip the IsProcessing check and never call BeginProcessing or EndProcessing.
        /// </summary>
        internal ProcessingCommandBase(bool isNested)
        {
            this.isNested = isNested;
        }

        #endregion



        #region Fields

        /// <summary>
        /// Current source image.
        /// </summary>
        VintasoftImage sourceImage;

        /// <summary>
        /// Specifies that process is aborted.
        /// </summary>
        bool isCanceled;

        /// <summary>
        /// Previous progress value.
        /// </summary>
        int prevProgressValue = -1;

        /// <summary>
        /// Ordinal of the processing command.
        /// </summary>
        int ordinal;

        /// <summary>
        /// Specifies that process is nested.
        /// </summary>
        bool isNested;

        /// <summary>
        /// Results of the processing command.
        /// </summary>
        ProcessingCommandResults results;

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the processing command.
        /// </summary>
        [Browsable(false)]
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Specifies that processing command can modify an image.
        /// </summary>
        [Browsable(false)]
        public virtual bool CanModifyImage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Specifies that processing command is nested, 
        /// therefore it can operate with the processed image directly
        /// (if the processing command can modify image).
        /// </summary>
        [Browsable(false)]
        public bool IsNested
        {
            get
            {
                return isNested;
            }
            set
            {
                isNested = value;
            }
        }

        /// <summary>
        /// Each list is filled once by the static constructor and wrapped with AsReadOnly. All
        /// commands share the same instances.
        /// </summary>
        private static ReadOnlyCollection<PixelFormat> SupportedAnyPixelFormats;

        private static ReadOnlyCollection<PixelFormat> supportedAnyPixelFormatsWithoutBgr555_Bgr565;

        private static ReadOnlyCollection<PixelFormat> supportedNotIndexedPixelFormats;

        private static ReadOnlyCollection<PixelFormat> supportedIndexedPixelFormats2Alpha;

        private static ReadOnlyCollection<PixelFormat> supportedIndexedPixelFormats;

        private static ReadOnlyCollection<PixelFormat> supportedNotIndexedPixelFormats2Alpha;

        private static ReadOnlyCollection<PixelFormat> supportedBinaryPixelFormats;

        /// <summary>
        /// Gets the read-only list of supported pixel formats for this processing command.
        /// </summary>
        /// <value>
        /// The read-only list of supported pixel formats for this processing command.
        /// </value>
        [Description("Read-only list of supported pixel formats for this processing command.")]
        public virtual ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                // By default every format in the shared list is accepted. An override may narrow
                // it. An override returning null or an empty list makes IsPixelFormatSupported
                // accept any format.
                return GetAllFormats();
            }
        }

        /// <summary>
        /// Gets or sets the results of the processing command.
        /// </summary>
        [Browsable(false)]
        public ProcessingCommandResults Results
        {
            get
            {
                return results;
            }
            // Shared by reference. CopyTo and the conversion commands hand the same object to
            // other commands rather than a copy.
            set
            {
                results = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the processing is canceled.
        /// </summary>
        [Browsable(false)]
        public bool IsCanceled
        {
            get
            {
                return isCanceled;
            }
        }



        /// <summary>
        /// Runs once, before the type is first used. The order within each list is the order shown
        /// in the unsupported-format error message.
        /// </summary>
        static ProcessingCommandBase()
        {
            List<PixelFormat> listOfAnyPixelFormats = new List<PixelFormat>();
            listOfAnyPixelFormats.Add(PixelFormat.BlackWhite);
            listOfAnyPixelFormats.Add(PixelFormat.Indexed1);
            listOfAnyPixelFormats.Add(PixelFormat.Indexed4);
            listOfAnyPixelFormats.Add(PixelFormat.Indexed8);
            listOfAnyPixelFormats.Add(PixelFormat.Gray8);
            listOfAnyPixelFormats.Add(PixelFormat.Gray16);
            listOfAnyPixelFormats.Add(PixelFormat.Bgr555);
            listOfAnyPixelFormats.Add(PixelFormat.Bgr565);
            listOfAnyPixelFormats.Add(PixelFormat.Bgr24);
            listOfAnyPixelFormats.Add(PixelFormat.Bgr48);
            listOfAnyPixelFormats.Add(PixelFormat.Bgr32);
            listOfAnyPixelFormats.Add(PixelFormat.Bgra32);
            listOfAnyPixelFormats.Add(PixelFormat.Bgra64);
            // All thirteen formats, including the 16-bit Bgr555 and Bgr565.
            SupportedAnyPixelFormats = listOfAnyPixelFormats.AsReadOnly();

            List<PixelFormat> listOfAnyPixelFormatsWithoutBgr555_Bgr565 = new List<PixelFormat>();
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.BlackWhite);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Indexed1);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Indexed4);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Indexed8);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Gray8);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Gray16);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Bgr24);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Bgr32);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Bgr48);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Bgra32);
            listOfAnyPixelFormatsWithoutBgr555_Bgr565.Add(PixelFormat.Bgra64);
            // Same as the full list minus Bgr555 and Bgr565. Returned by GetFormatsWithoutBgr16.
            supportedAnyPixelFormatsWithoutBgr555_Bgr565 = listOfAnyPixelFormatsWithoutBgr555_Bgr565.AsReadOnly();

            List<PixelFormat> listOfNotIndexedPixelFormats = new List<PixelFormat>();
            listOfNotIndexedPixelFormats.Add(PixelFormat.Gray8);
            listOfNotIndexedPixelFormats.Add(PixelFormat.Gray16);
            listOfNotIndexedPixelFormats.Add(PixelFormat.Bgr24);
            listOfNotIndexedPixelFormats.Add(PixelFormat.Bgr48);
            listOfNotIndexedPixelFormats.Add(PixelFormat.Bgr32);
            listOfNotIndexedPixelFormats.Add(PixelFormat.Bgra32);
            listOfNotIndexedPixelFormats.Add(PixelFormat.Bgra64);
            supportedNotIndexedPixelFormats = listOfNotIndexedPixelFormats.AsReadOnly();

            // Holds the indexed formats plus Gray8 and the 24/32/48/64-bit Bgr formats. It omits
            // Gray16, Bgr555 and Bgr565 and is returned by GetNoGray16Formats.
            List<PixelFormat> listOfIndexedPixelFormats = new List<PixelFormat>();
            listOfIndexedPixelFormats.Add(PixelFormat.BlackWhite);
            listOfIndexedPixelFormats.Add(PixelFormat.Indexed1);
            listOfIndexedPixelFormats.Add(PixelFormat.Indexed4);
            listOfIndexedPixelFormats.Add(PixelFormat.Indexed8);
            listOfIndexedPixelFormats.Add(PixelFormat.Gray8);
            listOfIndexedPixelFormats.Add(PixelFormat.Bgr24);
            listOfIndexedPixelFormats.Add(PixelFormat.Bgr48);
            listOfIndexedPixelFormats.Add(PixelFormat.Bgr32);
            listOfIndexedPixelFormats.Add(PixelFormat.Bgra32);
            listOfIndexedPixelFormats.Add(PixelFormat.Bgra64);
            supportedIndexedPixelFormats = listOfIndexedPixelFormats.AsReadOnly();

            // Indexed formats and Gray8 plus the two alpha formats. Returned by GetIndexedAlphaFormats.
            List<PixelFormat> listOfIndexedPixelFormats2 = new List<PixelFormat>();
            listOfIndexedPixelFormats2.Add(PixelFormat.Indexed1);
            listOfIndexedPixelFormats2.Add(PixelFormat.BlackWhite);
            listOfIndexedPixelFormats2.Add(PixelFormat.Indexed4);
            listOfIndexedPixelFormats2.Add(PixelFormat.Indexed8);
            listOfIndexedPixelFormats2.Add(PixelFormat.Gray8);
            listOfIndexedPixelFormats2.Add(PixelFormat.Bgra32);
            listOfIndexedPixelFormats2.Add(PixelFormat.Bgra64);
            supportedIndexedPixelFormats2Alpha = listOfIndexedPixelFormats2.AsReadOnly();

            // The Bgr and Bgra formats of 24 bits and more. Returned by GetBgrFormats.
            List<PixelFormat> listOfNotIndexedPixelFormats2 = new List<PixelFormat>();
            listOfNotIndexedPixelFormats2.Add(PixelFormat.Bgr24);
            listOfNotIndexedPixelFormats2.Add(PixelFormat.Bgr48);
            listOfNotIndexedPixelFormats2.Add(PixelFormat.Bgr32);
            listOfNotIndexedPixelFormats2.Add(PixelFormat.Bgra32);
            listOfNotIndexedPixelFormats2.Add(PixelFormat.Bgra64);
            supportedNotIndexedPixelFormats2Alpha = listOfNotIndexedPixelFormats2.AsReadOnly();

            // BlackWhite and Indexed1 only. Returned by GetMonochromeFormats.
            List<PixelFormat> listOfBinaryPixelFormats = new List<PixelFormat>();
            listOfBinaryPixelFormats.Add(PixelFormat.BlackWhite);
            listOfBinaryPixelFormats.Add(PixelFormat.Indexed1);
            supportedBinaryPixelFormats = listOfBinaryPixelFormats.AsReadOnly();
        }

        #endregion



        #region Methods

        #region PROTECTED

        /// <summary>
        /// Processes a specified image on the current thread.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="processedImage">The result of the a specified image processing.</param>
        /// <returns>
        /// <b>true</b> - if command is finished successfully; <b>false</b> - if command is aborted.
        /// </returns>
        protected virtual bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            // if processing command can modify image
            if (CanModifyImage)
            {
                // clone the source image
                processedImage = (VintasoftImage)sourceImage.Clone();
                // process the cloned image
                return ProcessImageInPlace(processedImage);
            }

            // if processing command can not modify image then
            // change source image directly
            processedImage = null;
            // Reached only when CanModifyImage is false. processedImage stays null and the source
            // image itself is handed to ProcessImageInPlace.
            return ProcessImageInPlace(sourceImage);
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Returns the ordinal of the processing command.
        /// </summary>
        internal int GetOrdinal()
        {
            return ordinal;
        }

        /// <summary>
        /// Sets the ordinal of the processing command.
        /// </summary>
        /// <param name="value">The ordinal.</param>
        internal void SetOrdinal(int value)
        {
            ordinal = value;
        }

        /// <summary>
        /// Returns the list of all pixel formats.
        /// </summary>
        internal static ReadOnlyCollection<PixelFormat> GetAllFormats()
        {
            return SupportedAnyPixelFormats;
        }

        /// <summary>
        /// Returns the list of all pixel formats except Bgr555 and Bgr565.
        /// </summary>
        internal static ReadOnlyCollection<PixelFormat> GetFormatsWithoutBgr16()
        {
            return supportedAnyPixelFormatsWithoutBgr555_Bgr565;
        }

        /// <summary>
        /// Returns the list of not indexed pixel formats.
        /// </summary>
        internal static ReadOnlyCollection<PixelFormat> GetNonIndexedFormats()
        {
            return supportedNotIndexedPixelFormats;
        }

        /// <summary>
        /// Returns the list of indexed pixel formats, Gray8 and pixel formats with alpha channel.
        /// </summary>
        internal static ReadOnlyCollection<PixelFormat> GetIndexedAlphaFormats()
        {
            return supportedIndexedPixelFormats2Alpha;
        }

        /// <summary>
        /// Returns the list of pixel formats without Gray16, Bgr555 and Bgr565.
        /// </summary>
        internal static ReadOnlyCollection<PixelFormat> GetNoGray16Formats()
        {
            return supportedIndexedPixelFormats;
        }

        /// <summary>
        /// Returns the list of Bgr pixel formats.
        /// </summary>
        internal static ReadOnlyCollection<PixelFormat> GetBgrFormats()
        {
            return supportedNotIndexedPixelFormats2Alpha;
        }

        /// <summary>
        /// Returns the list of monochrome pixel formats.
        /// </summary>
        internal static ReadOnlyCollection<PixelFormat> GetMonochromeFormats()
        {
            return supportedBinaryPixelFormats;
        }

        /// <summary>
        /// Determines whether the progress event is handled.
        /// </summary>
        internal bool IsProgressChangedHandled()
        {
            // Lets a wrapping command subscribe to a nested command's progress only when something
            // listens here.
            return Progress != null;
        }

        #region Methods

        /// <summary>
        /// Applies the processing command to an image without changing the image.
        /// </summary>
        /// <param name="image">The image to be processed.</param>
        /// <returns>A processed image.</returns>
        public VintasoftImage Execute(VintasoftImage image)
        {
            // prepare to process image
            PrepareImageProcessing(image);
            // Stays null if the run is canceled before ProcessImage or if ProcessImage throws.
            // FinishImageProcessing and the caller then receive null.
            VintasoftImage processedImage = null;
            // Only a changed image clears Results, and a CompositeCommand never clears them here.
            bool isImageChanged = false;
            // Once PrepareImageProcessing has returned, the finally block always runs
            // FinishImageProcessing, even on an exception. So Finished is raised and EndProcessing
            // follows BeginProcessing for non-nested commands.
            try
            {
                // if processing is not aborted
                if (!isCanceled)
                {
                    // process image
                    isImageChanged = ProcessImage(image, out processedImage);

                    // if commad is not a composite commad
                    if (!(this is CompositeCommand))
                    {
                        // clear the results
                        if (isImageChanged && results != null)
                            results.Clear();
                    }
                }
            }
            finally
            {
                // finish to process image
                FinishImageProcessing(image, isImageChanged, processedImage);
                // Drops the reference so the command does not keep the image alive after the run.
                this.sourceImage = null;
            }
            // Null when canceled before processing. With the base ProcessImage it is also null
            // when CanModifyImage is false.
            return processedImage;
        }

        /// <summary>
        /// Applies the processing command to an image and changes the image.
        /// </summary>
        /// <param name="image">The image to be processed.</param>
        /// <returns><b>true</b> - if the image is changed; <b>false</b> - if the image is not changed.</returns>
        public bool ExecuteInPlace(VintasoftImage image)
        {
            // prepare to process image
            PrepareImageProcessing(image);
            // False also when the run is canceled before ProcessImageInPlace is reached.
            bool imageChanged = false;
            // The finally passes the image itself as processedImage, so FinishImageProcessing
            // reports the change to EndProcessing. In Execute the change lands on a clone instead.
            try
            {
                // if image processing is not aborted
                if (!isCanceled)
                {
                    // Works on the caller's image directly, with no clone, whatever CanModifyImage
                    // says.
                    imageChanged = ProcessImageInPlace(image);

                    // if commad is not a composite commad
                    if (!(this is CompositeCommand))
                    {
                        // clear the results
                        if (imageChanged && results != null)
                            results.Clear();
                    }
                }
            }
            finally
            {
                // finish to process image
                FinishImageProcessing(image, imageChanged, image);
                this.sourceImage = null;
            }
            return imageChanged;
        }

        /// <summary>
        /// Determines whether the pixel format <paramref name="format"/> is supported by 
        /// this image processing command.
        /// </summary>
        /// <param name="format">The pixel format to test.</param>
        /// <returns>
        /// <b>true</b> if the pixel format <paramref name="format"/> is supported by 
        /// this image processing command; otherwise, <b>false</b>.
        /// </returns>
        public bool IsPixelFormatSupported(PixelFormat format)
        {
            // Read once, so a computed override is evaluated only once per call.
            ReadOnlyCollection<PixelFormat> supportedPixelFormats = SupportedPixelFormats;
            // No list or an empty list means no restriction: every format passes.
            if (supportedPixelFormats == null ||
                supportedPixelFormats.Count == 0)
                return true;
            
            return supportedPixelFormats.Contains(format);
        }

        /// <summary>
        /// Gets the pixel format of image at processing.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of destination image.</param>
        /// <returns>The pixel format of image at processing.</returns>
        public abstract PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat);

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Bounds the number of pieces into which an image of specified rectangle
        /// can be divided.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="rect">The rectangle of image.</param>
        /// <param name="regionCount">The preferred number of regions for decomposition.</param>
        /// <param name="requiredMargin">The required region margin.</param>
        /// <returns>Bounded number of pieces into which an image of specified rectangle can be divided.</returns>
        /// <remarks>
        /// Returned value can be of one of the following:<br />
        /// 1) no more than regionCount - if processing command can work in parallel mode<br />
        /// 2) equals 1 - if processing command can not work in parallel mode
        /// </remarks>
        [Browsable(false)]
        public virtual Rectangle[] GetRegionOptimalDecomposition(VintasoftImage image, Rectangle rect, int regionCount, out int requiredMargin)
        {
            // The base never splits: one region covering the whole rect, no margin. Overrides may
            // return up to regionCount regions.
            requiredMargin = 0;
            return new Rectangle[] { rect };
        }

        #endregion

        #endregion

        #region PRIVATE

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>    
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Raises the progress event.
        /// </summary>
        /// <param name="progress">Progress (percent).</param>
        /// <param name="canCancel">Indicates that task can be canceled.</param>
        /// <returns>
        /// <b>true</b> if progress is continued; <b>false</b> if progress is canceled.
        /// </returns>
        protected bool RaiseProgress(float progress, bool canCancel)
        {
            // With no handler nothing is tracked and the call always returns true. So cancelling
            // through progress needs a subscriber.
            if (Progress == null)
                return true;
            // Progress is truncated to a whole percent and raised only when that integer changes.
            // For example, 12.3 and then 12.9 both give 12, so the second call raises nothing. The
            // field starts at -1 and is not reset between runs. Each run still raises 0 and 100
            // because they differ from the previous run's last value.
            int newProgressValue = (int)progress;
            if (newProgressValue != prevProgressValue)
            {
                prevProgressValue = newProgressValue;
                ImageProcessingProgressEventArgs e = new ImageProcessingProgressEventArgs(sourceImage, newProgressValue, canCancel);
                OnProgress(e);
                // Cancel counts only when the caller allowed it and a handler asked for it.
                // isCanceled then stays set until the next PrepareImageProcessing.
                if (e.CanCancel && e.Cancel)
                {
                    isCanceled = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies settings of this command to specified command of the same type.
        /// </summary>
        /// <param name="command">The specified command.</param>
        public virtual void CopyTo(ProcessingCommandBase command)
        {
            // Results are shared by reference, not copied. Event subscriptions are not copied.
            command.IsNested = IsNested;
            command.Results = Results;
        }

        #region Methods

        /// <summary>
        /// Prepare to process the image.
        /// </summary>
        /// <param name="image">An image to prepare.</param>
        private void PrepareImageProcessing(VintasoftImage image)
        {
            // set canceled flag to false
            isCanceled = false;

            #region Check the incoming parameter

            // if image is null
            if (image == null)
                throw new ArgumentNullException();

            // if image is disposed
            if (image.IsDisposed)
                throw new System.ObjectDisposedException(StringTable.GetImageIsDisposed());

            #endregion

            #region Check if pixelFormat is supported by this processing command

            // if pixel format of the image is not supported by this processing command
            if (!IsPixelFormatSupported(image.PixelFormat))
            {
                // Reached only with a non-empty list, since null or empty returns true above. The
                // loop therefore cannot hit a null list.
                StringBuilder pixelFormatsStr = new StringBuilder();

                // get supported pixel formats
                ReadOnlyCollection<PixelFormat> pixelFormats = SupportedPixelFormats;

                // for each supported pixel format
                for (int i = 0; i < pixelFormats.Count; i++)
                {
                    // add pixel format to string builder
                    pixelFormatsStr.Append(StringTable.GetPixelFormatListItemPrefix());
                    pixelFormatsStr.Append(pixelFormats[i].ToString());
                    pixelFormatsStr.AppendLine(StringTable.GetPixelFormatListItemSuffix());
                }
                string supportedPixelFormatsList = pixelFormatsStr.ToString();
                // Formatted with the invariant culture. The placeholders are the command name, the
                // image's format and the list of supported formats.
                throw new ImageProcessingException(string.Format(CultureInfo.InvariantCulture,
                    StringTable.GetCommandNotSupportPixelFormat(),
                    // name of processing command
                    Name,
                    // pixel format of processed image
                    image.PixelFormat,
                    // list of supported pixel formats
                    supportedPixelFormatsList));
            }

            #endregion

            #region Check if image resolution is larger than zero

            // A zero or negative size fails before the image is marked as processing, so the image
            // is left unmarked.
            if (image.Width <= 0 || image.Height <= 0)
            {
                throw new ImageProcessingException(string.Format(CultureInfo.InvariantCulture,
                    StringTable.GetCommandBadImageResolution(),
                    // name of processing command
                    Name,
                    // image width
                    image.Width,
                    // image height
                    image.Height));
            }

            #endregion

            // A nested command runs on an image its outer command has already marked. Without this
            // skip, every nested run would fail on IsProcessing.
            if (!isNested)
            {
                // image can not be processed concurrently
                if (image.IsProcessing)
                    throw new ImageProcessingException(StringTable.GetImageIsAlreadyProcessing());
            }

            // Must be set before RaiseProgress, which reads this field to build its event args.
            sourceImage = image;

            // if processing command is not nested
            if (!isNested)
            {
                // mark the image as being processed
                image.BeginProcessing();
            }

            // raise the Started event
            ImageProcessingEventArgs eventArgs = new ImageProcessingEventArgs(image, true);
            // A Started handler can cancel. The 0% progress is still raised, Execute then skips
            // processing, and the finally still runs FinishImageProcessing.
            OnStarted(eventArgs);

            // update the progress
            RaiseProgress(0.0f, true);
        }

        /// <summary>
        /// Finish to process the image.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <param name="isImageChanged">If <b>true</b> then image was changed by processing;
        /// otherwise, <b>false</b>.</param>
        /// <param name="processedImage">Processed image.</param>
        private void FinishImageProcessing(VintasoftImage image, bool isImageChanged, VintasoftImage processedImage)
        {
            // update the progress
            RaiseProgress(100.0f, false);

            // The 100% progress above uses canCancel false, so a handler cannot cancel at the end.
            // A command that cannot modify the image never reports a change. EndProcessing below
            // gets true only when processing was in place; after Execute the change is on a clone,
            // so the source is reported unchanged.
            bool isChanged = CanModifyImage ? isImageChanged : false;

            // if processing command is not nested
            if (!isNested)
            {
                // finish processing of the image, the source image is changed only if it was processed in place
                image.EndProcessing(processedImage == image ? isChanged : false);
            }

            // raise the Canceled event if processing is canceled
            if (isCanceled)
            {
                // Canceled comes before Finished. Finished is raised for canceled runs too,
                // possibly with a null processedImage.
                OnCanceled(new ImageProcessingCanceledEventArgs(image));
            }

            // raise the Finished event
            OnFinished(new ImageProcessedEventArgs(processedImage, isChanged));

            // allow to dispose the image
            sourceImage = null;
        }

        #endregion


        #region Event raises

        /// <summary>
        /// Raises the <see cref="Started"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains 
        /// the event data.</param>
        private void OnStarted(ImageProcessingEventArgs e)
        {
            if (Started != null)
            {
                Started(this, e);
                // As with progress, Cancel is honoured only when CanCancel is also set.
                if (e.Cancel && e.CanCancel)
                    isCanceled = true;
            }
        }

        /// <summary>
        /// Raises the <see cref="Progress"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains 
        /// the event data.</param>
        private void OnProgress(ImageProcessingProgressEventArgs e)
        {
            if (Progress != null)
                Progress(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Finished"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains 
        /// the event data.</param>
        private void OnFinished(ImageProcessedEventArgs e)
        {
            if (Finished != null)
                Finished(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Canceled"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="T:Vintasoft.Imaging.ImageProcessing.ImageProcessingCanceledEventArgs"/> that contains 
        /// the event data.
        /// </param>
        private void OnCanceled(ImageProcessingCanceledEventArgs e)
        {
            if (Canceled != null)
                Canceled(this, e);
        }

        #endregion

        /// <summary>
        /// Processes the specified image to another image in place.
        /// </summary>
        /// <param name="image">Image to process.</param>
        /// <returns><b>true</b> if image is changed; otherwise, <b>false</b>.</returns>
        protected abstract bool ProcessImageInPlace(VintasoftImage image);

        #endregion

        #endregion



        #region Events

        /// <summary>
        /// Occurs when image processing is started.
        /// </summary>
        public event EventHandler<ImageProcessingEventArgs> Started;

        /// <summary>
        /// Occurs when image processing is progressed.
        /// </summary>
        public event EventHandler<ImageProcessingProgressEventArgs> Progress;

        /// <summary>
        /// Occurs when image processing is canceled.
        /// </summary>
        public event EventHandler<ImageProcessingCanceledEventArgs> Canceled;

        /// <summary>
        /// Occurs when image processing is finished.
        /// </summary>
        public event EventHandler<ImageProcessedEventArgs> Finished;

        #endregion

    }
}

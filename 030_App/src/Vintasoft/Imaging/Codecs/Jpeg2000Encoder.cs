using System;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Jpeg2000;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// Encodes an image to JPEG 2000 format.
    /// </summary>
    public sealed class Jpeg2000Encoder : EncoderBase, IJpeg2000Encoder
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000Encoder"/> class.
        /// </summary>
        public Jpeg2000Encoder()
        {
            _encoderSettings = new Jpeg2000EncoderSettings();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000Encoder"/> class.
        /// </summary>
        /// <param name="encoderSettings">Encoder settings.</param>
        public Jpeg2000Encoder(Jpeg2000EncoderSettings encoderSettings)
        {
            _encoderSettings = encoderSettings;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the encoder.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Jpeg2000Encoder";
            }
        }

        /// <summary>
        /// Gets or sets encoder settings.
        /// </summary>
        public Jpeg2000EncoderSettings Settings
        {
            get
            {
                return _encoderSettings;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                _encoderSettings = value;
            }
        }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        int PageNumber
        {
            get
            {
                return _pageNumber;
            }
            set
            {
                _pageNumber = value;
            }
        }

        #endregion



        #region Fields

        /// <summary>
        /// The progress that is corridponded to the loading of the file.
        /// </summary>
        const double LOADING_PART = 0.9;

        /// <summary>
        /// Progress value.
        /// </summary>
        int _progress;

        /// <summary>
        /// Encoder settings.
        /// </summary>
        Jpeg2000EncoderSettings _encoderSettings;

        /// <summary>
        /// Page number.
        /// </summary>
        int _pageNumber;

        /// <summary>
        /// Image saving progress handler.
        /// </summary>
        EventHandler<ProgressEventArgs> _savingProgress;

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Encodes an image to JPEG 2000 file stream.
        /// </summary>
        /// <param name="image">Image to encode.</param>
        /// <param name="stream">JPEG 2000 file stream.</param>
        /// <param name="imageSavingProgress">The image saving progress handler.</param>
        public override void SaveImage(VintasoftImage image, Stream stream,
            EventHandler<ProgressEventArgs> imageSavingProgress)
        {
            // if image is null
            if (image == null)
                throw new ArgumentNullException("image");
            if (stream == null)
                throw new ArgumentNullException("stream");

            // Stored so the private progress handlers can forward to the caller's handler.
            _savingProgress = imageSavingProgress;

            // if JPEG 2000 file stream is the source stream of the image
            bool isSource = image.SourceInfo.Stream == stream;
            // if image is not changed and source is same
            if (image.IsChanged == false && isSource)
                return;

            // The stream is truncated only after the unchanged-source check. An image that is
            // skipped therefore leaves its own source stream intact.
            stream.SetLength(0);


            if (!LockImageBeforeSaving(image))
                throw new Jpeg2000EncoderException(ExceptionMessages.CannotLockImage);
            bool b;
            bool b2;
            RaiseImageSavingEvent(image, out b, out b2);
            // If either flag from the saving event is set, nothing is written. Saving-finished is
            // still raised.
            if (b || b2)
            {
                image.RaiseSavingFinished(EventArgs.Empty);
                UnlockImageAfterSaving(image);
                image.ClearCache();
                return;
            }

            // This stays false when Jpeg2000StreamException is thrown below. In that case the
            // source is not switched, the finally block runs and the saved event is not raised.
            bool bFileSaved = false;
            try
            {
                // set the progress to zero
                _progress = 0;
                // if save progress handler is defined
                if (imageSavingProgress != null)
                {
                    // create the event data
                    ProgressEventArgs e = new ProgressEventArgs(0, true);
                    // raise the image saving progress event
                    imageSavingProgress(this, e);
                }
                try
                {
                    
                    // Both progress handlers call _savingProgress without a null check, so they
                    // are attached only when the caller supplied a handler.
                    EventHandler<ProgressEventArgs> jpeg2000FileSavingProgress = null;
                    if (imageSavingProgress != null)
                        jpeg2000FileSavingProgress = new EventHandler<ProgressEventArgs>(jpeg2000FileSavingProgress_OnSavingProgress);

                    // create an JPEG 2000 file
                    using (Jpeg2000File jpeg2000File = new Jpeg2000File(image, _encoderSettings, jpeg2000FileSavingProgress))
                    {
                        // if image saving progress handler is defined
                        if (imageSavingProgress != null)
                            // add the event handler of the file saving event
                            jpeg2000File.SavingProgress += _OnSavingProgress;

                        // save the JPEG 2000 file to the stream
                        jpeg2000File.Save(stream);

                        // if image saving progress handler is defined
                        if (imageSavingProgress != null)
                            // raise the image saving progress
                            imageSavingProgress(this, new ProgressEventArgs(100, false));

                        bFileSaved = true;
                    }
                }
                catch (Jpeg2000StreamException)
                {
                    throw;
                }
            }
            finally
            {
                // Saving-finished is raised before the image is unlocked and its cache cleared.
                image.RaiseSavingFinished(EventArgs.Empty);

                // Switches the image to the new stream only after a complete save. This is skipped
                // when the stream is already the image's source.
                if (bFileSaved && this.SaveAndSwitchSource && !isSource)
                    EncoderBase.UpdateSource(image, stream);

                UnlockImageAfterSaving(image);
                image.ClearCache();
            }

            // raise the image saved event
            RaiseImageSavedEvent(image);
        }

        #endregion



        #region PRIVATE

        /// <summary>
        /// Jpeg2000File is saving progress.
        /// </summary>
        void jpeg2000FileSavingProgress_OnSavingProgress(object sender, ProgressEventArgs e)
        {
            // Maps the file's 0..100 progress into the first 90% of the overall range. For
            // example, 50 becomes floor(0.9 * 50) = 45. Only values above the last reported one
            // are raised, so the caller sees progress that never goes backwards.
            int progress = (int)Math.Floor(LOADING_PART * e.Progress);
            if (progress > _progress)
            {
                _progress = progress;
                var args = new ProgressEventArgs(progress, e.CanCancel);
                // raise an event to indicate the progress
                _savingProgress(this, args);
                // The caller's cancel request is passed back to the file only when the source
                // event allows cancelling.
                if (e.CanCancel)
                    e.Cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Page saving progress.
        /// </summary>
        void _OnSavingProgress(object sender, ProgressEventArgs e)
        {
            // Maps the second phase's 0..100 progress into the remaining 90..100 range. For
            // example, 50 becomes floor(90 + 0.5 * 50) = 95.
            int progress = (int)Math.Floor(LOADING_PART * 100 +
                e.Progress * (1 - LOADING_PART));
            // Values of 100 or more are held back here because 100 is reported once, after Save
            // returns.
            if (progress > _progress && progress < 100)
            {
                _progress = progress;
                var args = new ProgressEventArgs(progress, e.CanCancel);
                // raise an event to indicate the progress
                _savingProgress(this, args);
                if (e.CanCancel)
                    e.Cancel = args.Cancel;
            }
        }

        #endregion

        #endregion

    }
}

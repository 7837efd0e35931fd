using Vintasoft.Twain;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Ocr.Results;
using Vintasoft.Imaging.VintasoftResources;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Vintasoft.Imaging.Ocr
{
    /// <summary>
    /// Performs optical character recognition.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public abstract class OcrEngine
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrEngine"/> class.
        /// </summary>
        protected OcrEngine()
        {
            // Runs the license check when any derived engine is constructed; the result is not
            // used here.
            LicenseManager.IsValid(GetType());
        }

        #endregion



        #region Fields

        /// <summary>
        /// Stored only; nothing shown reads it.
        /// </summary>
        int _recognitionStage;

        /// <summary>
        /// Never null: a null assignment is replaced by a new default region.
        /// </summary>
        RegionOfInterest _recognitionRegion = new RegionOfInterest();
        /// <summary>
        /// Region of image for recognition.
        /// </summary>
        [Browsable(false)]
        public RegionOfInterest RecognitionRegion
        {
            get
            {
                return _recognitionRegion;
            }
            set
            {
                // Negative coordinates or sizes are rejected; zero width or height is allowed.
                if (value != null)
                {
                    if (value.X < 0 || value.Y < 0 || value.Width < 0 || value.Height < 0)
                        throw new OcrException(String.Format(CultureInfo.InvariantCulture, OcrResources.RecognitionRegionCoordinatesAreIncorrect));

                    // The instance is stored, not copied, so later changes by the caller reach the
                    // engine.
                    _recognitionRegion = value;
                }
                else
                    _recognitionRegion = new RegionOfInterest();
            }
        }

        /// <summary>
        /// Null means only 1-bit, non-inverted black-white images can be recognized through
        /// OcrEngineManager.
        /// </summary>
        ChangePixelFormatToBlackWhiteCommand binarization;
        /// <summary>
        /// Gets or sets a binarization command.
        /// </summary>
        [Browsable(false)]
        public virtual ChangePixelFormatToBlackWhiteCommand Binarization
        {
            get
            {
                return binarization;
            }
            set
            {
                binarization = value;
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets languages, managed by Ocr toolkit.
        /// </summary>
        /// <value>
        /// The supported languages.
        /// </value>
        [Browsable(false)]
        public abstract OcrLanguage[] SupportedLanguages { get; }

        /// <summary>
        /// Gets the recognize time.
        /// </summary>
        /// <value>
        /// The recognize time.
        /// </value>
        [Browsable(false)]
        public abstract TimeSpan RecognizeTime { get; }

        internal int RecognitionStage
        {
            get { return _recognitionStage; }
            set { _recognitionStage = value; }
        }

        #endregion

        #region Methods

        #region PUBLIC

        /// <summary>
        /// Performs OCR on the specified image.
        /// </summary>
        /// <param name="image">The image for OCR.</param>
        /// <returns>
        /// The OCR results.
        /// </returns>
        public virtual Vintasoft.Imaging.Ocr.Results.OcrPage Recognize(VintasoftImage image)
        {
            // SetImage is called outside the try, so ClearImage runs only once the image was set.
            SetImage(image);
            try
            {
                return Recognize();
            }
            finally
            {
                // Cleared even if recognition throws; Shutdown is not called here.
                ClearImage();
            }
        }

        /// <summary>
        /// Performs OCR on the specified images.
        /// </summary>
        /// <param name="images">The images for OCR.</param>
        /// <returns>
        /// The OCR results.
        /// </returns>
        public virtual OcrDocument Recognize(ImageCollection images)
        {
            // Each image is recognized in index order, so a page's index matches its image's
            // index; a null page result is added as well.
            OcrDocument document = new OcrDocument();
            for(int i = 0; i < images.Count; i++)
            {
                document.Pages.Add(Recognize(images[i]));
            }
            return document;
        }

        /// <summary>
        /// Initializes the ocr engine with specified settings.
        /// </summary>
        /// <param name="settings">The settings of OCR engine.</param>
        /// <returns><b>true</b> if ocr engine initialized; otherwise, <b>false</b>.</returns>
        public abstract bool Init(OcrEngineSettings settings);

        /// <summary>
        /// Sets the image for recognition.
        /// </summary>
        /// <param name="image">The image for ocr.</param>
        public abstract void SetImage(VintasoftImage image);

        /// <summary>
        /// Clears the image for recognition.
        /// </summary>
        public abstract void ClearImage();

        /// <summary>
        /// Performs OCR.
        /// </summary>
        /// <returns>
        /// The recognition results.
        /// </returns>
        public abstract OcrPage Recognize();

        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        public abstract void Shutdown();
        
        #endregion

        #region PROTECTED

        /// <summary>
        /// Raises the <see cref="Progress"/> event.
        /// </summary>
        /// <param name="args"><see cref="ProgressEventArgs"/> object that contains state info for this event.</param>
        protected void OnProgress(ProgressEventArgs args)
        {
            // Raises the event on the calling thread; the manager relies on this to compute
            // progress from its fields.
            if (Progress != null)
                Progress(this, args);
        }
        #endregion

        #endregion



        #region Events

        /// <summary>
        /// Occurs when state of OCR was changed.
        /// </summary>
        public event System.EventHandler<ProgressEventArgs> Progress;

        #endregion

    }
}

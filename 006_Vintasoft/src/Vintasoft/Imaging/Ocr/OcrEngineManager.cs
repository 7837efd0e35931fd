using Vintasoft.Twain;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.Ocr.Results;
using Vintasoft.Imaging.VintasoftResources;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Vintasoft.Imaging.Ocr
{
    /// <summary>
    /// The OCR engine manager.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class OcrEngineManager
    {
        #region Fields

        /// <summary>
        /// Engine that does the recognition; the manager subscribes to its Progress event only for
        /// the span of one Recognize call.
        /// </summary>
        OcrEngine _ocrEngine;
        OcrEngineSettings _ocrEngineSettings;
        /// <summary>
        /// Language the engine was last initialized with; OcrLanguage.None means the engine has not
        /// been initialized in this run.
        /// </summary>
        OcrLanguage _currentLanguage;

        /// <summary>
        /// Number of slices the 0..100 progress range is split into, one per recognition region.
        /// </summary>
        int _progressRegionCount = 0;
        /// <summary>
        /// One-based index of the region being recognized; the progress handler uses it to offset
        /// the engine's per-region percent.
        /// </summary>
        int _currentProgressRegion = 0;
        /// <summary>
        /// Last percent reported, so repeats are dropped and the final 100 is raised only if it was
        /// not reached.
        /// </summary>
        int _maxProgress = 0;
        /// <summary>
        /// Set by the progress handler when a listener cancels; checked after each region, so the
        /// current region always finishes first.
        /// </summary>
        bool _cancel = false;

        /// <summary>
        /// Image handed to the engine by SetRecognitionRegion; it may be the binarized copy and is
        /// cleared in the finally block.
        /// </summary>
        VintasoftImage _image;

        int _recognitionStage;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrEngineManager"/> class.
        /// </summary>
        /// <param name="engine">The OCR engine.</param>
        /// <param name="settings">The settings of OCR engine.</param>
        public OcrEngineManager(OcrEngine engine, OcrEngineSettings settings)
        {

            _ocrEngine = engine;
            _ocrEngineSettings = settings;
        }

        #endregion



        #region Properties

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
        /// <param name="imageRegions">Collection of image regions for recognition.</param>
        /// <returns>
        /// The recognition results.
        /// </returns>
        public OcrPage Recognize(VintasoftImage image, IEnumerable<ImageRegion> imageRegions)
        {

            List<RecognitionRegion> regionsForRecognition = new List<RecognitionRegion>();
            foreach (ImageRegion imageRegion in imageRegions)
            {
                if (imageRegion.Type == ImageRegionType.Include)
                {
                    // Only Include regions are kept, and each takes the settings language, so
                    // every region here shares one language and the engine is initialized once.
                    regionsForRecognition.Add(new RecognitionRegion(new RegionOfInterest(imageRegion.GetBoundingBox()), _ocrEngineSettings.Language));
                }
            }

            // An empty result list here returns an empty page without initializing the engine.
            return Recognize(image, regionsForRecognition);
        }

        /// <summary>
        /// Performs OCR on the specified image.
        /// </summary>
        /// <param name="image">The image for OCR.</param>
        /// <param name="regions">Collection of image regions for recognition.</param>
        /// <returns>
        /// The recognition results.
        /// </returns>
        public OcrPage Recognize(VintasoftImage image, IEnumerable<RecognitionRegion> regions)
        {
            // Stored before binarization so SetRecognitionRegion sees an image even when no
            // conversion is needed; replaced below if it is converted.
            _image = image;

            bool createdBinaryImage = false;
            bool engineInitialized = false;
            _cancel = false;
            _maxProgress = 0;

            ICollection<RecognitionRegion> recognitionRegions = null;
            if (regions != null)
            {
                // A caller's collection is used as is; other enumerables are copied so they are
                // enumerated only once and Count is available.
                recognitionRegions = regions as ICollection<RecognitionRegion>;
                if (recognitionRegions == null)
                {
                    recognitionRegions = new List<RecognitionRegion>();
                    foreach (RecognitionRegion region in regions)
                    {
                        recognitionRegions.Add(region);
                    }
                }
            }

            // An empty region list yields an empty page, while a null list means the whole image
            // is recognized.
            if (recognitionRegions != null && recognitionRegions.Count == 0)
                return new OcrPage(new List<OcrRegion>());

            // initial progress
            ProgressEventArgs progressEventArgs = new ProgressEventArgs(0, true);
            // Cancelling this first event returns null before any engine work or event
            // subscription.
            OnProgress(progressEventArgs);
            // if recognition was ccanceled
            if (progressEventArgs.Cancel)
                return null;

            // The finally block below unsubscribes, disposes the converted image and raises the
            // closing 100 percent event even on exceptions.
            try
            {
                // if image is not black-white
                if (image.BitsPerPixel != 1 || !image.Palette.IsBlackWhite || image.Palette.IsBlackWhiteInverted)
                {
                    // if binarization is not specified
                    if (_ocrEngine.Binarization == null)
                        throw new System.ArgumentException(OcrResources.BinaryImageIsRequired);

                    // transform image to black/white
                    image = _ocrEngine.Binarization.Execute(image);
                    // Marks the image as owned by this method so only the converted copy is
                    // disposed, never the caller's image.
                    createdBinaryImage = true;
                    _image = image;
                }


                // subscribe to progress event
                _ocrEngine.Progress += _ocrEngine_Progress;

                // create parent OCR object
                OcrPage recognitionResults = new OcrPage(new List<OcrRegion>());

                // check the license
                License license = null;
                // The license object returned here is only disposed; the result of the check is
                // not used.
                LicenseManager.IsValid(GetType(), this, out license);
                if (license != null)
                    license.Dispose();

                // create the object for editing the results of recognition
                OcrResultsEditor resultsEditor = new OcrResultsEditor(recognitionResults);
                engineInitialized = true;


                // With no regions the whole image is one progress slice and the engine is always
                // initialized with the settings as they are.
                if (recognitionRegions == null)
                {
                    // progress regions counter
                    _progressRegionCount = 1;
                    // current progress region 
                    _currentProgressRegion = 1;

                    // init OCR engine with default recognition region
                    SetRecognitionRegion(null);

                    // recognize
                    OcrPage recognitionResultsReg = _ocrEngine.Recognize();
                    if (recognitionResultsReg != null)
                        resultsEditor.AddRegions(recognitionResultsReg);
                }
                else
                {
                    // progress regions counter
                    _progressRegionCount = recognitionRegions.Count;
                    // current progress region 
                    int progressRegion = 1;

                    // for each recognition region
                    foreach (RecognitionRegion region in recognitionRegions)
                    {
                        // Set before recognition so progress events raised inside the engine map
                        // into this region's slice.
                        _currentProgressRegion = progressRegion++;
                        // init ocr engine and set region for recognition
                        SetRecognitionRegion(region);

                        // recognize text
                        OcrPage recognitionResReg = _ocrEngine.Recognize();
                        // A cancelled region may still return partial results, which are kept
                        // before the loop stops.
                        if (recognitionResReg != null)
                            resultsEditor.AddRegions(recognitionResReg);

                        // if recognitions is aborted 
                        if (_cancel)
                            break;
                    }
                }

                // Shuts the engine down and resets the current language so the next call
                // initializes it again; on an exception the finally block does this instead.
                ClearFields();
                engineInitialized = false;

                // validate results
                resultsEditor.ValidateResults();
                // The editor has no edited objects at this point, so validation changes nothing
                // unless edits were added.
                return recognitionResults;
            }
            finally
            {
                // Dropped so the manager does not hold the image after the call.
                _image = null;
                // unsubscribe from progress event
                _ocrEngine.Progress -= _ocrEngine_Progress ;
                // A failure here (e.g. no image was set) must not hide the exception in flight.
                if (engineInitialized)
                {
                    try
                    {
                        ClearFields();
                    }
                    catch
                    {
                        _currentLanguage = OcrLanguage.None;
                    }
                }
                // Disposed only after the engine was cleared and shut down.
                if (createdBinaryImage)
                    image.Dispose();

                // if it is last progress
                if (_maxProgress != 100)
                    OnProgress(new ProgressEventArgs(100));
            }
        }
        #endregion

        #region PROTECTED

        /// <summary>
        /// Raises the <see cref="Progress"/> event.
        /// </summary>
        /// <param name="args"><see cref="ProgressEventArgs"/> object that contains state info for this event.</param>
        protected void OnProgress(ProgressEventArgs args)
        {
            // Handlers are raised synchronously on the recognizing thread.
            if (Progress != null)
                Progress(this, args);
        }
        #endregion

        #region PRIVATE
        /// <summary>
        /// Resets _currentLanguage to None so the next SetRecognitionRegion initializes the engine
        /// again.
        /// </summary>
        private void ClearFields()
        {
            _ocrEngine.ClearImage();
            _ocrEngine.Shutdown();
            _currentLanguage = OcrLanguage.None;
        }
        /// <summary>
        /// Maps the engine's 0..100 per-region progress into the region's share of the total.
        /// Example: 4 regions, region 2 at 50 percent gives 25 * 1 + 0.5 * 25 = 37.5, rounded to
        /// 38.
        /// </summary>
        private void _ocrEngine_Progress(object sender, ProgressEventArgs e)
        {
            // current progress step value
            double progressStep = 100.0 / _progressRegionCount;
            // progress value
            int progress = (int)System.Math.Round(((progressStep * (_currentProgressRegion - 1)) + (e.Progress / 100.0 * progressStep)));

            // Equal values after rounding are not raised again, which also limits how often
            // cancellation is checked.
            if (_maxProgress == progress)
                return;
            else
                _maxProgress = progress;

            // invoke the ocrEngineManager progress changing
            ProgressEventArgs progressEventArgs = new ProgressEventArgs(progress, true);
            OnProgress(progressEventArgs);
            // if cancel is specified
            if (progressEventArgs.Cancel)
                _cancel = true;
        }
        /// <summary>
        /// Sets the region for recognition and initializes the OCR engine
        /// if language of region is not equal to the current language.
        /// </summary>
        /// <param name="region">A recognition region.</param>
        private void SetRecognitionRegion(RecognitionRegion region)
        {
            // if region for recognition is not specified
            if (region == null)
            {
                // set default region properties
                _ocrEngine.RecognitionRegion = new RegionOfInterest();
                // The whole-image path initializes every time without comparing languages.
                _ocrEngine.Init(_ocrEngineSettings);
                // The image is set after Init, and again after every re-initialization.
                _ocrEngine.SetImage(_image);
            }
            else
            {
                // set region for recognition
                _ocrEngine.RecognitionRegion = region.Region;
                // if language of region is equal to the current language, recognize in specified region
                if (_currentLanguage == region.Language)
                    return;

                // if current language is specified, shutdown ocr engine
                if (_currentLanguage != OcrLanguage.None)
                    ClearFields();

                // change current language
                _currentLanguage = region.Language;
                // set settings language
                _ocrEngineSettings.Language = _currentLanguage;
                // init ocr engine
                _ocrEngine.Init(_ocrEngineSettings);
                // After a shutdown for a language change the image has to be given to the engine
                // again.
                _ocrEngine.SetImage(_image);
            }
        }
        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Occurs when state of OCR has been changed.
        /// </summary>
        public event System.EventHandler<ProgressEventArgs> Progress;

        #endregion

    }
}

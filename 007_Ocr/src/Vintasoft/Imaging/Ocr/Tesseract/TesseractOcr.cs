using Vintasoft.Twain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Ocr.Interop;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Color;
using Vintasoft.Imaging.Ocr.Results;

namespace Vintasoft.Imaging.Ocr.Tesseract
{
    // 012 declares a global namespace EncodedStrings, which would hide the table of Ocr.Interop.
    using EncodedStrings = global::Ocr.Interop.EncodedStrings;

    /// <summary>
    /// Provides an interface for recognition of OCR documents with TesseractOcr engine.
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class TesseractOcr : OcrEngine, IDisposable
    {

        #region Fields

        /// <summary>
        /// This value is passed as the engine mode to every native Init.
        /// </summary>
        const int DefaultOcrEngineMode = 3;

        TesseractEngine _handle = null;

        bool _isBaseInitialized = false;
        bool _isDisposed = false;

        int _oldProgress = 0;
        VintasoftImage _image;

        private IntPtr _tempMemory = IntPtr.Zero;
        private int _tempMemorySize;
        private int _tempMemoryResolution;
        string _dllFilename;
        string _dataPath;
        OcrLanguage[] _supportedLanguages;
        OcrLanguage _language = OcrLanguage.English;

        /// <summary>
        /// This is MinValue until a recognition completes.
        /// </summary>
        TimeSpan _recognizeTime = TimeSpan.MinValue;
        int _horizontalScaleFactor = 0;

        static readonly OcrLanguage[] _tesseractLanguages = new OcrLanguage[] {
            OcrLanguage.Abkhazian, OcrLanguage.Afar, OcrLanguage.Afrikaans, OcrLanguage.Albanian,
            OcrLanguage.Amharic, OcrLanguage.Arabic, OcrLanguage.Armenian, OcrLanguage.Assamese,
            OcrLanguage.Aymara, OcrLanguage.English, OcrLanguage.Azerbaijani, OcrLanguage.Bashkir,
            OcrLanguage.Basque, OcrLanguage.Belarusian, OcrLanguage.Bengali, OcrLanguage.Bhutani,
            OcrLanguage.Bihari, OcrLanguage.Bislama, OcrLanguage.Breton, OcrLanguage.Bulgarian,
            OcrLanguage.Burmese, OcrLanguage.Byelorussian, OcrLanguage.Cambodian, OcrLanguage.Catalan,
            OcrLanguage.Chinese, OcrLanguage.Corsican, OcrLanguage.Croatian, OcrLanguage.Czech,
            OcrLanguage.Danish, OcrLanguage.Dutch, OcrLanguage.Estonian, OcrLanguage.Ethiopic,
            OcrLanguage.Faeroese, OcrLanguage.Farsi, OcrLanguage.Fiji, OcrLanguage.Finnish,
            OcrLanguage.French, OcrLanguage.Frisian, OcrLanguage.Gaelic, OcrLanguage.Galician,
            OcrLanguage.Georgian, OcrLanguage.German, OcrLanguage.GermanNewSpelling, OcrLanguage.Greek,
            OcrLanguage.Greenlandic, OcrLanguage.Guarani, OcrLanguage.Gujarati, OcrLanguage.Hausa,
            OcrLanguage.Hebrew, OcrLanguage.Hindi, OcrLanguage.Hungarian, OcrLanguage.Icelandic,
            OcrLanguage.Indonesian, OcrLanguage.Interlingua, OcrLanguage.Inuktitut, OcrLanguage.Inupiak
        };

        static Dictionary<string, OcrLanguage> _nativeLanguages;
        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TesseractOcr"/> class.
        /// </summary>
        public TesseractOcr()
            : this(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TesseractOcr"/> class.
        /// </summary>
        /// <param name="dllDirectory">The directory that contains Tesseract library.</param>
        /// <exception cref="OcrException">Tesseract library is not found or cannot be loaded.</exception>
        public TesseractOcr(string dllDirectory)
        {
            // Fixed-threshold binarization is the default for non-bilevel images. Callers may
            // replace it before SetImage.
            Binarization = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Threshold);
            LoadNativeApi(dllDirectory);
        }

        #endregion



        #region Destructors

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="TesseractOcr"/> is reclaimed by garbage collection.
        /// </summary>
        ~TesseractOcr()
        {
            Dispose(false);
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the full path to TesseractOcr library file.
        /// </summary>
        public string DllFilename
        {
            get
            {
                return _dllFilename;
            }
        }

        /// <summary>
        /// Gets or sets the location of language files for TesseractOcr.
        /// </summary>
        /// <value>The path to the tessdata folder.</value>
        public string DataPath
        {
            get
            {
                return _dataPath;
            }
            set
            {
                _dataPath = value;
            }
        }

        /// <summary>
        /// Gets supported languages for TesseractOcr.
        /// </summary>
        /// <returns>Array of <see cref="OcrLanguage"/>.</returns>
        [System.ComponentModel.Browsable(false)]
        public override OcrLanguage[] SupportedLanguages
        {
            get
            {
                // The list is built lazily from trained-data files in DataPath. It stays cached
                // until Init or LoadNativeApi resets it.
                if (_supportedLanguages == null)
                {
                    List<OcrLanguage> languages = new List<OcrLanguage>();
                    string[] trainedDataFiles = Directory.GetFiles(_dataPath, EncodedStrings.DecodeTrainedDataMask());

                    foreach (string trainedDataFileName in trainedDataFiles)
                    {
                        string languageCode = Path.GetFileNameWithoutExtension(trainedDataFileName);
                        OcrLanguage language = GetOcrLanguage(languageCode);
                        // Files whose name is not a known language code are skipped.
                        if (language != OcrLanguage.None)
                            languages.Add(language);
                    }

                    _supportedLanguages = languages.ToArray();
                }
                // A copy is returned so callers cannot change the cached array.
                return (OcrLanguage[])_supportedLanguages.Clone();
            }
        }

        /// <summary>
        /// Gets the language that is used for OCR recognition.
        /// </summary>
        /// <returns>Language that is used for OCR recognition.</returns>
        public OcrLanguage Language
        {
            get
            {
                return _language;
            }
        }

        /// <summary>
        /// Gets the custom dictinary filename.
        /// </summary>
        public string CustomDictinaryFilename
        {
            get
            {
                // Before the native library is loaded there is no suffix to build a filename from.
                if (_handle == null)
                    return string.Empty;

                // The filename combines the current language code and the engine's dictionary
                // suffix. Empty is returned when no such file exists.
                string fileName = Path.Combine(DataPath, string.Format(EncodedStrings.DecodeCustomDictionaryFilenameTemplate(),
                    GetNativeLanguageStr(_language), _handle.GetCustomDictinarySuffix()));

                if (File.Exists(fileName))
                    return fileName;

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the recognizing time of an OCR document.
        /// </summary>
        /// <value>The recognizing time.</value>
        public override TimeSpan RecognizeTime
        {
            get
            {
                return _recognizeTime;
            }
        }

        /// <summary>
        /// This returns a stored field value that recognition never changes.
        /// </summary>
        internal int GetProgressValue()
        {
            return _horizontalScaleFactor;
        }

        internal void SetProgressValue(int value)
        {
            _horizontalScaleFactor = value;
        }
        #endregion



        #region OcrEngine members

        /// <summary>
        /// Initializes the OCR engine.
        /// </summary>
        /// <param name="settings">The OCR engine settings.</param>
        /// <returns><b>True</b> if OCR engine is initialized; otherwise <b>false</b>.</returns>
        public override bool Init(OcrEngineSettings settings)
        {
            // The cached language list is reset because Init may run after DataPath has changed.
            _supportedLanguages = null;
            // The default data folder is rebuilt only if DataPath was set to null. If that folder
            // is missing, Init returns false instead of throwing.
            if (_dataPath == null)
            {
                _dataPath = Path.Combine(Path.GetDirectoryName(_dllFilename), ResourceStrings.DEFAULT_DATAPATH_TO_TRAINEDDATA);
                if (!Directory.Exists(_dataPath))
                    return false;
            }

            string nativeLanguage = GetNativeLanguageStr(settings.Language);
            string trainedDataFilename = nativeLanguage + ResourceStrings.TRAINED_DATA_EXTENSION;
            trainedDataFilename = Path.Combine(_dataPath, trainedDataFilename);
            // A missing trained-data file for the requested language throws, unlike the other
            // failures here, which return false.
            if (!File.Exists(trainedDataFilename))
                throw new OcrException(string.Format(ResourceStrings.ERROR_UNABLE_TO_LOAD_TESSERACT_TRAINEDDATAFILE_TEMPLATE, trainedDataFilename));

            // Cleared before native Init so a failed Init leaves the engine marked uninitialized.
            // Shutdown then skips DeInit.
            _isBaseInitialized = false;

            TesseractOcrSettings tesseractSettings = settings as TesseractOcrSettings;
            if (tesseractSettings != null)
            {
                // Custom dictionary options apply only when TesseractOcrSettings are passed. Plain
                // settings leave the previous values in place.
                _handle.UseCustomDictionaries(tesseractSettings.UseCustomDictionaries);
                _handle.SetCustomDictinarySuffix(tesseractSettings.CustomDictionarySuffix);
            }

            // enable OCR engine
            #region License check
            System.ComponentModel.License lic = null;
            // The license obtained here is disposed at once. Only the check itself is needed.
            System.ComponentModel.LicenseManager.IsValid(GetType(), this, out lic);
            if (lic != null)
            {
                lic.Dispose();
                lic = null;
            }
            #endregion
            int result = _handle.Init(_dataPath, GetNativeLanguageStr(settings.Language),
                DefaultOcrEngineMode, false);
            if (result != 0)
                return false;
            _isBaseInitialized = true;

            // Language is updated only after a successful Init. It therefore always names the
            // language the engine was started with.
            _language = settings.Language;

            return true;
        }

        /// <summary>
        /// Sets the image that is recognized by OCR engine.
        /// </summary>
        /// <param name="image">An image.</param>
        public override void SetImage(VintasoftImage image)
        {
            // Only one image can be set at a time. ClearImage must be called before another
            // SetImage. _image is assigned before conversion, so it stays set even if a later step
            // throws.
            if (_image != null)
                throw new OcrException(EncodedStrings.DecodeImageAlreadyInitializedMessage());
            else
                _image = image;
            

            // The engine receives 1-bit black-and-white pixels. This may return the caller's own
            // image or a new converted image, which is disposed below.
            VintasoftImage tesseractImage = GetTesseractImage(image);
            
            // The lock keeps other code that locks on this image out while its pixels are read.
            lock (tesseractImage)
            {
                PixelManipulator pm = tesseractImage.OpenPixelManipulator();

                int imageWidth = tesseractImage.Width;
                int imageHeight = tesseractImage.Height;

                // Only the vertical resolution is passed to the engine. The horizontal resolution
                // is not used.
                int imageDpi = (int)tesseractImage.Resolution.Vertical;

                pm.LockPixels(new System.Drawing.Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.Read);
                
                int stride = pm.Stride;

                // The buffer is stride times height bytes. For example, a stride of 256 and 3300
                // rows gives 844800 bytes, including any row padding.
                byte[] imageData = new byte[stride * imageHeight];

                pm.ReadRowDataUnsafe(0, imageData, 0, imageData.Length);
                // init image in unmanaged memory
                _tempMemory = Marshal.AllocHGlobal(imageData.Length);
                if (_tempMemory == IntPtr.Zero)
                    throw new OcrException(EncodedStrings.DecodeMemoryAllocationFailedMessage());
                Marshal.Copy(imageData, 0, _tempMemory, imageData.Length);
                imageData = null;
                
                pm.UnlockPixels();

                tesseractImage.ClosePixelManipulator(false);

                // This field holds the row stride in bytes, not the buffer size. It is passed to
                // the engine as the bytes per line.
                _tempMemorySize = stride;
                _tempMemoryResolution = imageDpi;
            }
            
            // Only a converted copy is disposed. The caller's image stays owned by the caller.
            if (image != tesseractImage)
            {
                tesseractImage.Dispose();
                tesseractImage = null;
            }
        }

        /// <summary>
        /// Clears initialized image.
        /// </summary>
        public override void ClearImage()
        {
            if (_image == null)
                throw new OcrException(EncodedStrings.DecodeNoImageToClearMessage());

            if (_tempMemory != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_tempMemory);
                // _image is reset even when no unmanaged buffer was allocated. Both must be cleared
                // before a new SetImage is allowed.
                _tempMemory = IntPtr.Zero;
            }
            _image = null;
        }

        /// <summary>
        /// Performs recognition of an OCR document.
        /// </summary>
        /// <returns>Result of OCR recognition or <b>null</b> if recognition is failed.</returns>
        public override OcrPage Recognize()
        {
            VintasoftImage image = _image;
            if (image == null)
                throw new OcrException(EncodedStrings.DecodeNoImageToRecognizeMessage());

            // MinValue marks "no completed recognition". It stays set if Recognize returns null.
            _recognizeTime = TimeSpan.MinValue;

            DateTime startTime = DateTime.Now;

            int x = RecognitionRegion.X;
            int y = RecognitionRegion.Y;
            int width = RecognitionRegion.Width;
            int heigth = RecognitionRegion.Height;

            // The region is clamped to the image. For example, on a 1000-pixel-wide image, X=900
            // with Width=300 gives Width=100. A negative or too-large X becomes 0. A zero or
            // negative size means the whole width or height.
            if (x < 0 || x >= image.Width)
                x = 0;
            if (y < 0 || y >= image.Height)
                y = 0;
            if (x + width > image.Width)
                width = image.Width - x;
            if (y + heigth > image.Height)
                heigth = image.Height - y;
            if (width <= 0)
                width = image.Width;
            if (heigth <= 0)
                heigth = image.Height;
            
            // The image buffer is handed to the engine before the region is set. The region is
            // expressed in pixels of that buffer.
            SetRecognizedRegionAndMemory();

            _handle.SetRecognizedRegion(x, y, width, heigth);
           

            // This is set to -1, not 0, so the next OnRecognizeProgress(0) is not dropped as a
            // repeat. Subscribers always receive a starting 0.
            _oldProgress = -1;
            OnRecognizeProgress(0);
            
            // perform recognition
            ProgressCallback progressHandler = new ProgressCallback(OnRecognizeProgress);
            // The native call holds only this raw function pointer, not the delegate. The
            // GC.KeepAlive below keeps the delegate reachable until the call has returned.
            IntPtr cancelRecognizeCallback = Marshal.GetFunctionPointerForDelegate(progressHandler);
            int ocrResult = _handle.Recognize(cancelRecognizeCallback);
            if (ocrResult != 0)
                return null;

            // This keeps progressHandler reachable up to this point. Without it the delegate could
            // be collected while native code still calls through the pointer.
            GC.KeepAlive(progressHandler);

            // send a message to progress callback function that all work is done
            if (_oldProgress != 100)
                OnRecognizeProgress(100);

            

            // get result of recognition
            RawOcrResult[] api_results = _handle.GetRecognitionResults();

            List<OcrRegion> ocrRegions = new List<OcrRegion>();

            if (api_results != null)
            {
                OcrRegion ocrRegion = null;
                OcrTextRegion ocrTextRegion = null;
                OcrParagraph ocrPragraph = null;
                OcrTextLine ocrTextLine = null;
                OcrWord ocrWord = null;
                OcrSymbol ocrChar = null;

                for (int i = 0; i < api_results.Length; i++)
                {
                    RawOcrResult apiResult = api_results[i];
                    // Every '~' in recognized text is turned into a space before results are
                    // built.
                    if (apiResult.Text != null)
                        apiResult.Text = apiResult.Text.Replace('~', ' ');
                    // Results arrive as a flat list in parent-before-child order. Each level
                    // attaches to the most recent object of the level above and throws if there is
                    // none.
                    switch (apiResult.ApiLevel)
                    {
                        case PageIteratorLevel.RIL_BLOCK:
                            {
                                // GetOcrRegionType currently maps every block to Text, so each
                                // block creates a new text region.
                                if (GetOcrRegionType(apiResult.RegionType) == OcrRegionType.Text)
                                {
                                    OcrObjectLocation location = new OcrObjectLocation(apiResult.BaseLine_X1, apiResult.BaseLine_Y1, apiResult.BaseLine_X2, apiResult.BaseLine_Y2,
                                        apiResult.Left, apiResult.Top, apiResult.Right - apiResult.Left, apiResult.Bottom - apiResult.Top);

                                    ocrRegion = new OcrTextRegion(location,
                                        apiResult.ClassifierStepsCount, apiResult.ClassifierTimeCount,
                                        apiResult.Confidence, apiResult.Text);
                                }

                                ocrTextRegion = ocrRegion as OcrTextRegion;
                                ocrRegions.Add(ocrRegion);
                            }
                            break;

                        case PageIteratorLevel.RIL_PARA:
                            {
                                if (ocrTextRegion == null)
                                    throw new OcrException(ResourceStrings.ERROR_PARAGRAPH_WITHOUT_TEXT_REGION);

                                OcrObjectLocation location = new OcrObjectLocation(apiResult.BaseLine_X1, apiResult.BaseLine_Y1, apiResult.BaseLine_X2, apiResult.BaseLine_Y2,
                                        apiResult.Left, apiResult.Top, apiResult.Right - apiResult.Left, apiResult.Bottom - apiResult.Top);

                                ocrPragraph = new OcrParagraph(location, apiResult.ClassifierStepsCount,
                                    apiResult.ClassifierTimeCount, apiResult.Confidence, apiResult.Text);

                                ocrTextRegion.Paragraphs.Add(ocrPragraph);
                            }
                            break;

                        case PageIteratorLevel.RIL_TEXTLINE:
                            {
                                if (ocrPragraph == null)
                                    throw new OcrException(ResourceStrings.ERROR_OBJECT_WITHOUT_PARENT);

                                OcrObjectLocation location = new OcrObjectLocation(apiResult.BaseLine_X1, apiResult.BaseLine_Y1, apiResult.BaseLine_X2, apiResult.BaseLine_Y2,
                                        apiResult.Left, apiResult.Top, apiResult.Right - apiResult.Left, apiResult.Bottom - apiResult.Top);

                                ocrTextLine = new OcrTextLine(location,
                                        apiResult.ClassifierStepsCount, apiResult.ClassifierTimeCount,
                                        apiResult.Confidence, apiResult.Text);

                                ocrPragraph.TextLines.Add(ocrTextLine);
                            }
                            break;

                        case PageIteratorLevel.RIL_WORD:
                            {
                                if (ocrTextLine == null)
                                    throw new OcrException(ResourceStrings.ERROR_OBJECT_WITHOUT_PARENT);

                                float confidence = apiResult.Confidence;

                                // A word with no text has its confidence capped at 50. For
                                // example, a reported 87 becomes 50, while 30 stays 30.
                                if (apiResult.Text == null && confidence > 50f)
                                    confidence = 50f;

                                OcrObjectLocation location = new OcrObjectLocation(apiResult.BaseLine_X1, apiResult.BaseLine_Y1, apiResult.BaseLine_X2, apiResult.BaseLine_Y2,
                                        apiResult.Left, apiResult.Top, apiResult.Right - apiResult.Left, apiResult.Bottom - apiResult.Top);

                                OcrTextFont font = new OcrTextFont(apiResult.FontName, apiResult.FontBold,
                                    apiResult.FontItalic, apiResult.FontAntialisization, apiResult.FontFixedPitch,
                                    apiResult.FontSerif, apiResult.FontSize);

                                ocrWord = new OcrWord(location, apiResult.ClassifierStepsCount,
                                    apiResult.ClassifierTimeCount, confidence, apiResult.Text,
                                    font, apiResult.WordDictionaryPermutation, apiResult.IsWordFromDictionary);

                                ocrTextLine.Words.Add(ocrWord);
                            }
                            break;

                        case PageIteratorLevel.RIL_SYMBOL:
                            {
                                if (ocrWord == null)
                                    throw new OcrException(ResourceStrings.ERROR_SYMBOL_WITHOUT_WORD);

                                OcrObjectLocation location = new OcrObjectLocation(apiResult.BaseLine_X1, apiResult.BaseLine_Y1, apiResult.BaseLine_X2, apiResult.BaseLine_Y2,
                                 apiResult.Left, apiResult.Top, apiResult.Right - apiResult.Left, apiResult.Bottom - apiResult.Top);

                                ocrChar = new OcrSymbol(location, apiResult.ClassifierStepsCount,
                                    apiResult.ClassifierTimeCount, apiResult.Confidence, apiResult.Text,
                                        apiResult.IsLigature, apiResult.ConfidenceNext, apiResult.ChoicesCount);

                                ocrWord.Symbols.Add(ocrChar);
                            }
                            break;
                    }
                }
            }
            // remove information about the OCR document from memory
            _handle.FreeRecognitionResults();

            // The measured time covers region setup, recognition and result conversion. It does
            // not include the English symbol fix-up below.
            _recognizeTime = DateTime.Now.Subtract(startTime);
            

            OcrPage ocrDocument = new OcrPage(ocrRegions);

            FixOcrPageResult(ocrDocument);

            return ocrDocument;
        }

        /// <summary>
        /// Performs shutdown operations of the OCR engine. This function is called once per instance.
        /// </summary>
        public override void Shutdown()
        {
            // DeInit runs only after a successful Init. Repeated calls and calls after a failed
            // Init do nothing.
            if (_isBaseInitialized)
            {
                _handle.DeInit();
                _isBaseInitialized = false;
            }
        }

        #endregion


        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion



        #region Text variables

        /// <summary>
        /// Gets the value of a specified Boolean variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">When this method returns, contains the value of a variable.</param>
        /// <returns>
        /// <b>true</b> if variable exists; <b>false</b> if variable does not exist.
        /// </returns>
        public bool GetVariable(string name, out bool value)
        {
            return _handle.GetVariable(name, out value);
        }

        /// <summary>
        /// Gets the value of a specified integer variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">When this method returns, contains the value of a variable.</param>
        /// <returns>
        /// <b>true</b> if variable exists; <b>false</b> if variable does not exist.
        /// </returns>
        public bool GetVariable(string name, out int value)
        {
            return _handle.GetVariable(name, out value);
        }

        /// <summary>
        /// Gets the value of a specified double variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">When this method returns, contains the value of a variable.</param>
        /// <returns>
        /// <b>true</b> if variable exists; <b>false</b> if variable does not exist.
        /// </returns>
        public bool GetVariable(string name, out double value)
        {
            return _handle.GetVariable(name, out value);
        }

        /// <summary>
        /// Gets the value of a specified string variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">When this method returns, contains the value of a variable.</param>
        /// <returns>
        /// <b>true</b> if variable exists; <b>false</b> if variable does not exist.
        /// </returns>
        public bool GetVariable(string name, out string value)
        {
            return _handle.GetVariable(name, out value);
        }

        /// <summary>
        /// Sets the value of a specified Boolean variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">The variable value.</param>
        /// <returns>
        /// <b>true</b> if variable is changed; <b>false</b> if variable is not changed.
        /// </returns>
        public bool SetVariable(string name, bool value)
        {
            // Boolean values are sent to the engine as text, like every other variable type.
            string variableValue = value ? EncodedStrings.DecodeTrueValue() : EncodedStrings.DecodeFalseValue();
            return _handle.SetVariable(name, variableValue);
        }

        /// <summary>
        /// Sets the value of a specified integer variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">The variable value.</param>
        /// <returns>
        /// <b>true</b> if variable is changed; <b>false</b> if variable is not changed.
        /// </returns>
        public bool SetVariable(string name, int value)
        {
            return _handle.SetVariable(name, value.ToString());
        }

        /// <summary>
        /// Sets the value of a specified double variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">The variable value.</param>
        /// <returns>
        /// <b>true</b> if variable is changed; <b>false</b> if variable is not changed.
        /// </returns>
        public bool SetVariable(string name, double value)
        {
            // The double is formatted with the invariant culture before being sent as text.
            return _handle.SetVariable(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets the value of a specified string variable.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">The variable value.</param>
        /// <returns>
        /// <b>true</b> if variable is changed; <b>false</b> if variable is not changed.
        /// </returns>
        public bool SetVariable(string name, string value)
        {
            return _handle.SetVariable(name, value);
        }

        #endregion


        /// <summary>
        /// Symbol replacement and validation run only for English. Other languages return unchanged
        /// results.
        /// </summary>
        void FixOcrPageResult(OcrPage ocrDocument)
        {
            // if recognition language is English
            if (Language == OcrLanguage.English)
            {
                // create dictionary for symbol replacements
                Dictionary<char, string> replaceDictionary = new Dictionary<char, string>();
                replaceDictionary.Add('—', EncodedStrings.DecodeLongDash());
                replaceDictionary.Add('‘', EncodedStrings.DecodeSingleQuotationMark());
                replaceDictionary.Add('’', EncodedStrings.DecodeSingleQuotationMark());
                replaceDictionary.Add('“', EncodedStrings.DecodeDoubleQuotationMark());
                replaceDictionary.Add('ﬁ', EncodedStrings.DecodeFiLigature());
                replaceDictionary.Add('ﬂ', EncodedStrings.DecodeFlLigature());

                OcrResultsEditor ocrDocumentEditor = new OcrResultsEditor(ocrDocument);
                // replace inaccurately recognized symbols
                ocrDocumentEditor.ReplaceSymbols(replaceDictionary);
                // validate results
                ocrDocumentEditor.ValidateResults();
            }
        }


        #region Private methods

        void SetRecognizedRegionAndMemory()
        {
            // Width and height come from the image set by SetImage, while stride and resolution
            // come from the converted copy.
            _handle.SetRecognizedRegionAndMemory(_tempMemory, _image.Width, _image.Height, 0, _tempMemorySize, _tempMemoryResolution);
        }

        void LoadNativeApi(string dllDirectory)
        {
            string filename;
            // An 8-byte IntPtr means a 64-bit process, which needs the 64-bit native library.
            // Loading the wrong bitness fails.
            if (IntPtr.Size == 8)
            {
                filename = EncodedStrings.DecodeLibrary64BitFilename();
            }
            else
            {
                filename = EncodedStrings.DecodeLibrary32BitFilename();
            }

            string fullPathToLibrary = Path.GetFullPath(Path.Combine(dllDirectory, filename));
            // Linux: the engine is the system's Tesseract library, loaded by its name.
            // load tesseract.dll and get handle
            IntPtr dll = NativeMethods.LoadLibrary(TesseractEngine.LibraryName);
            if (dll == IntPtr.Zero)
                throw new OcrException(ResourceStrings.ERROR_FAILED_GET_HANDLE_FOR_TESSERACT_LIBRARY);

            _handle = new TesseractEngine(dll);

            // the full path to library
            _dllFilename = Path.GetFullPath(fullPathToLibrary);
            // the directory that contains "trained data"
            _dataPath = Path.Combine(Path.GetDirectoryName(_dllFilename), ResourceStrings.DEFAULT_DATAPATH_TO_TRAINEDDATA);
            _supportedLanguages = null;
        }

        VintasoftImage GetTesseractImage( VintasoftImage image )
        {
            // A 1-bit image whose palette is inverted gets both its pixels and its palette
            // inverted. It looks the same, but its bit values now follow the normal black/white
            // meaning.
            if (image.PixelFormat == PixelFormat.Indexed1 && image.Palette.IsBlackWhiteInverted)
            {
                InvertCommand invertCommand = new InvertCommand();
                image = invertCommand.Execute(image);
                image.Palette.Invert();
                return image;
            }
            else
            {
                // Images that are already 1-bit with a black-and-white palette pass through
                // unchanged. Anything else needs Binarization, and setting it to null makes such
                // images fail.
                if (image.BitsPerPixel != 1 || !image.Palette.IsBlackWhite)
                {
                    if (Binarization == null)
                        throw new ArgumentException(EncodedStrings.DecodeBinarizationNotSetMessage());
                    return Binarization.Execute(image);
                }
                else
                    return image;
            }
        }

        
        #region Dispose methods

        /// <summary>
        /// The finalizer also reaches this method, so unmanaged memory and the native engine are
        /// released even without Dispose. Repeat calls do nothing.
        /// </summary>
        void Dispose(bool isManualDisposing)
        {
            if (!_isDisposed)
            {
                if (_image != null)
                    ClearImage();

                Shutdown();
                if (_handle != null)
                    _handle.Dispose();

                _isDisposed = true;

                // this method is called manually
                if (isManualDisposing)
                {
                    // The finalizer is suppressed only after manual disposal, when everything is
                    // already released.
                    GC.SuppressFinalize(this);
                }
            }
        }

        #endregion


        #region Other private methods

        #region Convert to/from native methods

        /// <summary>
        /// Get string representation of OcrLanguage value.
        /// </summary>
        static string GetNativeLanguageStr(OcrLanguage language)
        {
            switch (language)
            {
                case OcrLanguage.Abkhazian:
                    return EncodedStrings.DecodeString1384x6();
                case OcrLanguage.Afar:
                    return EncodedStrings.DecodeString1310x6();
                case OcrLanguage.Afrikaans:
                    return EncodedStrings.DecodeString1278x6();
                case OcrLanguage.Albanian:
                    return EncodedStrings.DecodeString1224x6();
                case OcrLanguage.Amharic:
                    return EncodedStrings.DecodeString1078x6();
                case OcrLanguage.Arabic:
                    return EncodedStrings.DecodeString1010x14();
                case OcrLanguage.Armenian:
                    return EncodedStrings.DecodeString846x14();
                case OcrLanguage.Assamese:
                    return EncodedStrings.DecodeString624x6();
                case OcrLanguage.Aymara:
                    return EncodedStrings.DecodeString522x6();
                case OcrLanguage.English:
                    return EncodedStrings.DecodeString460x6();
                case OcrLanguage.Azerbaijani:
                    return EncodedStrings.DecodeString370x6();
                case OcrLanguage.Bashkir:
                    return EncodedStrings.DecodeString240x6();
                case OcrLanguage.Basque:
                    return EncodedStrings.DecodeString228x6();
                case OcrLanguage.Belarusian:
                    return EncodedStrings.DecodeString74x6();
                case OcrLanguage.Bengali:
                    return EncodedStrings.DecodeString62x6();
                case OcrLanguage.Bhutani:
                    return EncodedStrings.DecodeString0x6();
                case OcrLanguage.Bihari:
                    return EncodedStrings.DecodeString1824x6();
                case OcrLanguage.Bislama:
                    return EncodedStrings.DecodeString1688x6();
                case OcrLanguage.Breton:
                    return EncodedStrings.DecodeString1584x6();
                case OcrLanguage.Bulgarian:
                    return EncodedStrings.DecodeString1572x6();
                case OcrLanguage.Burmese:
                    return EncodedStrings.DecodeString1538x6();
                case OcrLanguage.Byelorussian:
                    return EncodedStrings.DecodeString1486x6();
                case OcrLanguage.Cambodian:
                    return EncodedStrings.DecodeString1422x6();
                case OcrLanguage.Catalan:
                    return EncodedStrings.DecodeString1322x6();
                case OcrLanguage.Chinese:
                    return EncodedStrings.DecodeString1304x6();
                case OcrLanguage.Corsican:
                    return EncodedStrings.DecodeString1272x6();
                case OcrLanguage.Croatian:
                    return EncodedStrings.DecodeString1200x6();
                case OcrLanguage.Czech:
                    return EncodedStrings.DecodeString1056x6();
                case OcrLanguage.Danish:
                    return EncodedStrings.DecodeLanguageCode29();
                case OcrLanguage.Dutch:
                    return EncodedStrings.DecodeLanguageCode30();
                case OcrLanguage.Estonian:
                    return EncodedStrings.DecodeLanguageCode31();
                case OcrLanguage.Ethiopic:
                    return EncodedStrings.DecodeLanguageCode32();
                case OcrLanguage.Faeroese:
                    return EncodedStrings.DecodeLanguageCode33();
                case OcrLanguage.Farsi:
                    return EncodedStrings.DecodeLanguageCode34();
                case OcrLanguage.Fiji:
                    return EncodedStrings.DecodeLanguageCode35();
                case OcrLanguage.Finnish:
                    return EncodedStrings.DecodeLanguageCode36();
                case OcrLanguage.French:
                    return EncodedStrings.DecodeLanguageCode37();
                case OcrLanguage.Frisian:
                    return EncodedStrings.DecodeLanguageCode38();
                case OcrLanguage.Gaelic:
                    return EncodedStrings.DecodeLanguageCode39();
                case OcrLanguage.Galician:
                    return EncodedStrings.DecodeLanguageCode40();
                case OcrLanguage.Georgian:
                    return EncodedStrings.DecodeLanguageCode41();
                case OcrLanguage.German:
                    return EncodedStrings.DecodeLanguageCode42();
                case OcrLanguage.GermanNewSpelling:
                    return EncodedStrings.DecodeLanguageCode43();
                case OcrLanguage.Greek:
                    return EncodedStrings.DecodeLanguageCode44();
                case OcrLanguage.Greenlandic:
                    return EncodedStrings.DecodeLanguageCode45();
                case OcrLanguage.Guarani:
                    return EncodedStrings.DecodeLanguageCode46();
                case OcrLanguage.Gujarati:
                    return EncodedStrings.DecodeLanguageCode47();
                case OcrLanguage.Hausa:
                    return EncodedStrings.DecodeLanguageCode48();
                case OcrLanguage.Hebrew:
                    return EncodedStrings.DecodeLanguageCode49();
                case OcrLanguage.Hindi:
                    return EncodedStrings.DecodeLanguageCode50();
                case OcrLanguage.Hungarian:
                    return EncodedStrings.DecodeLanguageCode51();
                case OcrLanguage.Icelandic:
                    return EncodedStrings.DecodeLanguageCode52();
                case OcrLanguage.Indonesian:
                    return EncodedStrings.DecodeLanguageCode53();
                case OcrLanguage.Interlingua:
                    return EncodedStrings.DecodeLanguageCode54();
                case OcrLanguage.Inuktitut:
                    return EncodedStrings.DecodeLanguageCode55();
                case OcrLanguage.Inupiak:
                    return EncodedStrings.DecodeLanguageCode56();
            }

            // Languages without a case above throw, even if an OcrLanguage value exists for them.
            throw new OcrException(ResourceStrings.ERROR_LANGUAGE_NOT_SUPPORTED);
        }

        static OcrLanguage GetOcrLanguage(string nativeLanguage)
        {
            // A null code maps to NotSet rather than throwing.
            if (nativeLanguage == null)
                return OcrLanguage.None;

            if (_nativeLanguages == null)
            {
                // The reverse map is built once from _tesseractLanguages. Two languages mapping to
                // the same code would make Add throw.
                Dictionary<string, OcrLanguage> nativeLanguages = new Dictionary<string, OcrLanguage>(_tesseractLanguages.Length);
                foreach (OcrLanguage language in _tesseractLanguages)
                    nativeLanguages.Add(GetNativeLanguageStr(language), language);
                _nativeLanguages = nativeLanguages;
            }

            OcrLanguage result;
            if (_nativeLanguages.TryGetValue(nativeLanguage, out result))
                return result;

            return OcrLanguage.None;
        }

        /// <summary>
        /// Returns the OCR region type of a recognized block.
        /// </summary>
        /// <param name="regionType">Region type in native format.</param>
        OcrRegionType GetOcrRegionType(PolyBlockType regionType)
        {
            return OcrRegionType.Text;
        }
        #endregion

        #region Delegate

        private byte OnRecognizeProgress( int progress )
        {
            // Repeated values from the native side are ignored and report "do not cancel".
            // Progress events then fire only when the value changes.
            if (progress == _oldProgress)
                    return 0;

            _oldProgress = progress;
            
            // send event about the recognition progress
            ProgressEventArgs e = new ProgressEventArgs(progress, true);
            OnProgress(e);

            // return value is the request for cancel recognition.
            return (e.Cancel ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// The delegate for recognition progress.
        /// </summary>
        /// <param name="progress">A message from TesseractOcr library about recognition progress.</param>
        /// <returns>Request for "cancel" recognition.</returns>
        private delegate byte ProgressCallback( int progress );
        #endregion

        #endregion

        #endregion

        #endregion

    }
}

/*
 * Measures the print quality of one reflectance profile of a linear barcode, given as samples on a
 * 0 to 100 scale, with 101 marking points outside the image. The main constructor runs nine steps
 * in a fixed order, because each step reads fields set by the earlier ones. The range gives the
 * threshold, and thresholding yields light/dark flags, run widths and the decode result. The
 * per-element extremes from the edge-contrast step feed non-uniformity, and symbol contrast
 * divides both modulation and defects. CalculateGrades then turns each metric into a grade and
 * keeps the lowest as the scan grade. A second constructor averages the raw metrics of several
 * profiles and grades those means.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode.QualityTests
{
    /// <summary>
    /// Scan - a single sequence of positions and directions across the symbol.
    /// </summary>
    public class ISO15416ScanReflectanceProfile
    {

        #region Fields

        /// <summary>
        /// Stays Unavailable only until CalculateGrades runs, which both non-private constructors
        /// call.
        /// </summary>
        ISO15416QualityGrade _scanGrade = ISO15416QualityGrade.Unavailable;
        double[] _reflectanceData;
        double _globalThreshold;
        string _decodeValue;
        bool _decode;
        ISO15416QualityGrade _decodeGrade = ISO15416QualityGrade.Unavailable;
        double _maxReflectance;
        double _minReflectance;
        ISO15416QualityGrade _minReflectanceGrade;
        double _symbolContrast = double.MinValue;
        ISO15416QualityGrade _symbolContrastGrade = ISO15416QualityGrade.Unavailable;
        double _minEdgeContrast;
        ISO15416QualityGrade _minEdgeContrastGrade;
        double _modulation;
        ISO15416QualityGrade _modulationGrade = ISO15416QualityGrade.Unavailable;
        double _maxElementReflectanceNonUniformity;
        double _defects;
        ISO15416QualityGrade _defectsGrade;
        double _decodability;
        ISO15416QualityGrade _decodabilityGrade;

        BarcodeDecoder _barcodeDecoder;
        Region _barRegion;
        /// <summary>
        /// _thresholdedData has one flag per sample, true when lighter than the global threshold.
        /// _runLengthData holds run widths that start and end with a dark run.
        /// _runLengthDataIndexes holds one class value per run, written by FillBinValues.
        /// </summary>
        bool[] _thresholdedData;
        int[] _runLengthData;
        int[] _runLengthDataIndexes;
        /// <summary>
        /// Holds one extreme per run of _thresholdedData, including any leading and trailing light
        /// runs: the highest sample of a light run and the lowest of a dark one.
        /// </summary>
        List<double> _elementReflectances;

        #endregion



        #region Constructors

        private ISO15416ScanReflectanceProfile()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ISO15416ScanReflectanceProfile"/> class.
        /// </summary>
        internal ISO15416ScanReflectanceProfile(ISO15416ScanReflectanceProfile[] scanReflectanceProfiles)
        {
            // The averaged profile has no samples or bar region of its own, so ReflectanceData
            // returns null for it.
            _reflectanceData = null;
            // The decoder is taken from the first profile, so the array must not be empty.
            _barcodeDecoder = scanReflectanceProfiles[0]._barcodeDecoder;
            _barRegion = null;

            _decode = true;
            // Starts from the first profile's value, and any profile with a different value sets
            // it to null; _decode stays true only when every profile decoded.
            _decodeValue = scanReflectanceProfiles[0].DecodeValue;

            _minReflectance = 0;
            _maxReflectance = 0;
            _globalThreshold = 0;
            _symbolContrast = 0;
            _minEdgeContrast = 0;
            _modulation = 0;
            _maxElementReflectanceNonUniformity = 0;
            _defects = 0;
            _decodability = 0;
            foreach (ISO15416ScanReflectanceProfile scanReflectanceProfile in scanReflectanceProfiles)
            {
                _minReflectance += scanReflectanceProfile._minReflectance;
                _maxReflectance += scanReflectanceProfile._maxReflectance;
                _globalThreshold += scanReflectanceProfile._globalThreshold;
                if (!scanReflectanceProfile._decode)
                    _decode = false;
                if (_decodeValue != scanReflectanceProfile._decodeValue)
                    _decodeValue = null;
                _symbolContrast += scanReflectanceProfile._symbolContrast;
                _minEdgeContrast += scanReflectanceProfile._minEdgeContrast;
                _modulation += scanReflectanceProfile._modulation;
                _maxElementReflectanceNonUniformity += scanReflectanceProfile._maxElementReflectanceNonUniformity;
                _defects += scanReflectanceProfile._defects;
                _decodability += scanReflectanceProfile._decodability;
            }
            // Metrics are plain arithmetic means, and grades are derived from the means rather
            // than averaged. Symbol contrasts of 72 and 66 average 69, which grades B, although 72
            // alone would grade A.
            _minReflectance /= scanReflectanceProfiles.Length;
            _maxReflectance /= scanReflectanceProfiles.Length;
            _globalThreshold /= scanReflectanceProfiles.Length;
            _symbolContrast /= scanReflectanceProfiles.Length;
            _minEdgeContrast /= scanReflectanceProfiles.Length;
            _modulation /= scanReflectanceProfiles.Length;
            _maxElementReflectanceNonUniformity /= scanReflectanceProfiles.Length;
            _defects /= scanReflectanceProfiles.Length;
            _decodability /= scanReflectanceProfiles.Length;

            CalculateGrades();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ISO15416ScanReflectanceProfile"/> class.
        /// </summary>
        internal ISO15416ScanReflectanceProfile(BarcodeDecoder barcodeDecoder, Region barRegion, DecoderContext decoderContext, double[] reflectanceData)
        {
            // CalculateReflectanceRange needs at least one sample that is not 101 in this array.
            _reflectanceData = reflectanceData;
            _barcodeDecoder = barcodeDecoder;
            _barRegion = barRegion;

            // Step 1 - Find minimum and maximum reflectance.
            CalculateReflectanceRange();

            // Step 2 - Calculate global threshold.
            CalculateGlobalThreshold();

            // Step 3 - Calculate element widths and decode the scan.
            ThresholdingMethod();

            // Step 4 - Calculate symbol contrast.
            CalculateSymbolContrast();

            // Step 5 - Calculate minimum edge contrast.
            CalculateMinimumEdgeContrast();

            // Step 6 - Calculate modulation.
            CalculateModulationGrade();

            // Step 7 - Calculate maximum element reflectance non uniformity.
            CalculateMaxElementReflectanceNonUniformity();

            // Step 8 - Calculate defects.
            CalculateDefects();

            // Step 9 - Calculate decodability.
            CalculateDecodability();

            // Runs after all nine steps, because every grade reads their results.
            CalculateGrades();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the reflectance data.
        /// </summary>
        public double[] ReflectanceData
        {
            get
            {
                return _reflectanceData;
            }
        }

        /// <summary>
        /// Gets the scan grade.
        /// </summary>
        public ISO15416QualityGrade ScanGrade
        {
            get
            {
                return _scanGrade;
            }
        }

        /// <summary>
        /// Gets the global thershold.
        /// </summary>
        public double GlobalThreshold
        {
            get
            {
                return _globalThreshold;
            }
        }

        /// <summary>
        /// Gets the decode value.
        /// </summary>
        public string DecodeValue
        {
            get
            {
                return _decodeValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether scan reflectance data decoded or not.
        /// </summary>
        public bool Decode
        {
            get
            {
                return _decode;
            }
        }

        /// <summary>
        /// Gets the decode grade.
        /// </summary>
        public ISO15416QualityGrade DecodeGrade
        {
            get
            {
                return _decodeGrade;
            }
        }

        /// <summary>
        /// Gets the maximum reflectance value.
        /// </summary>
        public double MaxReflectance
        {
            get
            {
                return _maxReflectance;
            }
        }

        /// <summary>
        /// Gets the minimum reflectance value.
        /// </summary>
        public double MinReflectance
        {
            get
            {
                return _minReflectance;
            }
        }

        /// <summary>
        /// Gets the minimum reflectance grade.
        /// </summary>
        public ISO15416QualityGrade MinReflectanceGrade
        {
            get
            {
                return _minReflectanceGrade;
            }
        }

        /// <summary>
        /// Gets the symbol contrast.
        /// </summary>
        public double SymbolContrast
        {
            get
            {
                return _symbolContrast;
            }
        }

        /// <summary>
        /// Gets the symbol contrast grade.
        /// </summary>
        public ISO15416QualityGrade SymbolContrastGrade
        {
            get
            {
                return _symbolContrastGrade;
            }
        }

        /// <summary>
        /// Gets the minimum edge contrast.
        /// </summary>
        public double MinEdgeContrast
        {
            get
            {
                return _minEdgeContrast;
            }
        }

        /// <summary>
        /// Gets the minimum edge contrast grade.
        /// </summary>
        public ISO15416QualityGrade MinEdgeContrastGrade
        {
            get
            {
                return _minEdgeContrastGrade;
            }
        }

        /// <summary>
        /// Gets the modulation value.
        /// </summary>
        public double Modulation
        {
            get
            {
                return _modulation;
            }
        }

        /// <summary>
        /// Gets the modulation grade.
        /// </summary>
        public ISO15416QualityGrade ModulationGrade
        {
            get
            {
                return _modulationGrade;
            }
        }

        /// <summary>
        /// Gets the maximum element reflectance non uniformity value.
        /// </summary>
        public double MaxElementReflectanceNonUniformity
        {
            get
            {
                return _maxElementReflectanceNonUniformity;
            }
        }

        /// <summary>
        /// Gets the defects value.
        /// </summary>
        public double Defects
        {
            get
            {
                return _defects;
            }
        }

        /// <summary>
        /// Gets the defects grade.
        /// </summary>
        public ISO15416QualityGrade DefectsGrade
        {
            get
            {
                return _defectsGrade;
            }
        }

        /// <summary>
        /// Gets the decodability value.
        /// </summary>
        public double Decodability
        {
            get
            {
                return _decodability;
            }
        }

        /// <summary>
        /// Gets the decodability grade.
        /// </summary>
        public ISO15416QualityGrade DecodabilityGrade
        {
            get
            {
                return _decodabilityGrade;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Grades each metric against fixed cut-offs, then sets the scan grade. The cut-offs are in
        /// reflectance points or are ratios. Decode, minimum reflectance and minimum edge contrast
        /// only pass (A) or fail (F); the other four metrics have five bands.
        /// </summary>
        private void CalculateGrades()
        {
            if (_decode)
                _decodeGrade = ISO15416QualityGrade.A;
            else
                _decodeGrade = ISO15416QualityGrade.F;

            // Rmin must be at most half of Rmax: Rmin 10 with Rmax 85 passes, while Rmin 45 with
            // Rmax 85 fails.
            if (_minReflectance <= 0.5 * _maxReflectance)
                _minReflectanceGrade = ISO15416QualityGrade.A;
            else
                _minReflectanceGrade = ISO15416QualityGrade.F;

            // Symbol contrast is in reflectance points: 75 grades A, 50 grades C and 19 grades F.
            if (_symbolContrast >= 70)
                _symbolContrastGrade = ISO15416QualityGrade.A;
            else if (_symbolContrast >= 55)
                _symbolContrastGrade = ISO15416QualityGrade.B;
            else if (_symbolContrast >= 40)
                _symbolContrastGrade = ISO15416QualityGrade.C;
            else if (_symbolContrast >= 20)
                _symbolContrastGrade = ISO15416QualityGrade.D;
            else
                _symbolContrastGrade = ISO15416QualityGrade.F;

            // A neighbouring pair of elements must differ by at least 15 reflectance points for an
            // A.
            if (_minEdgeContrast >= 15)
                _minEdgeContrastGrade = ISO15416QualityGrade.A;
            else
                _minEdgeContrastGrade = ISO15416QualityGrade.F;

            if (_modulation >= 0.7)
                _modulationGrade = ISO15416QualityGrade.A;
            else if (_modulation >= 0.6)
                _modulationGrade = ISO15416QualityGrade.B;
            else if (_modulation >= 0.5)
                _modulationGrade = ISO15416QualityGrade.C;
            else if (_modulation >= 0.4)
                _modulationGrade = ISO15416QualityGrade.D;
            else
                _modulationGrade = ISO15416QualityGrade.F;

            // Defects use upper bounds, so a lower value is better, and a value exactly on a bound
            // keeps the better grade: 0.15 is A and 0.151 is B.
            if (_defects > 0.30)
                _defectsGrade = ISO15416QualityGrade.F;
            else if (_defects > 0.25)
                _defectsGrade = ISO15416QualityGrade.D;
            else if (_defects > 0.20)
                _defectsGrade = ISO15416QualityGrade.C;
            else if (_defects > 0.15)
                _defectsGrade = ISO15416QualityGrade.B;
            else
                _defectsGrade = ISO15416QualityGrade.A;

            if (_decodability >= 0.62)
                _decodabilityGrade = ISO15416QualityGrade.A;
            else if (_decodability >= 0.50)
                _decodabilityGrade = ISO15416QualityGrade.B;
            else if (_decodability >= 0.37)
                _decodabilityGrade = ISO15416QualityGrade.C;
            else if (_decodability >= 0.25)
                _decodabilityGrade = ISO15416QualityGrade.D;
            else
                _decodabilityGrade = ISO15416QualityGrade.F;

            int[] grades = new int[]
                            {
                                (int)DecodeGrade,
                                (int)MinReflectanceGrade,
                                (int)SymbolContrastGrade,
                                (int)MinEdgeContrastGrade,
                                (int)ModulationGrade,
                                (int)DefectsGrade,
                                (int)DecodabilityGrade
                            };

            // Holds the smallest grade value so far, not an index, so the lowest of the seven
            // grade values becomes the scan grade.
            int minIndex = grades[0];
            for (int i = 1; i < grades.Length; i++)
            {
                if (minIndex > grades[i])
                    minIndex = grades[i];
            }

            _scanGrade = (ISO15416QualityGrade)minIndex;
        }

        #region Step 1: Find minimum and maximum reflectance

        /// <summary>
        /// Finds the darkest and lightest real samples, skipping 101, which the symbol test writes
        /// for points outside the image. The first non-101 sample seeds both extremes.
        /// </summary>
        private void CalculateReflectanceRange()
        {
            int i = 0;
            while (_reflectanceData[i] == 101)
                i++;

            _maxReflectance = _reflectanceData[i];
            _minReflectance = _reflectanceData[i];
            for (int j = i + 1; j < _reflectanceData.Length; j++)
            {
                if (_reflectanceData[j] == 101)
                    continue;
                // One value cannot both exceed the maximum and fall below the minimum, so the
                // else-if misses no update.
                if (_reflectanceData[j] > _maxReflectance)
                    _maxReflectance = _reflectanceData[j];
                else if (_reflectanceData[j] < _minReflectance)
                    _minReflectance = _reflectanceData[j];
            }
        }

        #endregion


        #region Step 2: Calculate global threshold

        private void CalculateGlobalThreshold()
        {
            // Midpoint of the range: Rmin 10 and Rmax 85 give 47.5. Real samples are at most 100,
            // so the threshold never exceeds 100, and every 101 marker is classed as light.
            _globalThreshold = (_minReflectance + _maxReflectance) / 2;
        }

        #endregion


        #region Step 3: Calculate element widths and decode the scan

        /// <summary>
        /// Splits the profile into light and dark runs, estimates the average module width X,
        /// classes every run by width and decodes the row. It sets _decode and _decodeValue only on
        /// success, and otherwise leaves _decode false.
        /// </summary>
        private void ThresholdingMethod()
        {
            // Edge detection
            _thresholdedData = new bool[_reflectanceData.Length];
            List<int> elements = new List<int>();
            int count = 0;
            // Starting as light makes any leading light samples one run that is then discarded; a
            // dark first sample simply opens the first run.
            bool last = true;
            for (int i = 0; i < _reflectanceData.Length; i++)
            {
                bool thresholded = _reflectanceData[i] > _globalThreshold;
                _thresholdedData[i] = thresholded;

                if (thresholded != last)
                {
                    // The first run is stored only if it is dark, and the check after the loop
                    // drops a trailing light run, so the runs alternate bar, space, bar and start
                    // and end with a bar. For example, light, light, dark, dark, dark, light,
                    // dark, light, light gives [3, 1, 1].
                    if (!last || elements.Count > 0)
                        elements.Add(count);

                    count = 1;
                    last = thresholded;
                }
                else
                {
                    count++;
                }
            }
            if (count > 0 && !last)
                elements.Add(count);

            _runLengthData = elements.ToArray();

            // Symbol resolution = average element width (X) using X as defined in ISO/IEC 16388.
            int numElements = _barcodeDecoder.ModulesCount();
            int startIndex = _barcodeDecoder.LeftQuietZoneModulesCount();
            int moduleWidth = _barcodeDecoder.ModuleWidths();
            // Sums up to ModulesCount() run widths, starting at the run index
            // LeftQuietZoneModulesCount() returns and stopping at the array end, then divides by
            // ModuleWidths(). Runs summing to 190 with ModuleWidths() 95 give X = 2.0, and the
            // rounded 2 goes to both trackers.
            double X = 0;
            for (int i = startIndex; i < numElements + startIndex && i < _runLengthData.Length; i++)
                X += _runLengthData[i];
            X = X / moduleWidth;

            // decode symbol.
            Histogram bsData1, bsData2;
            // Each tracker is built from one of the two histograms that Histogram.Split makes from
            // the run widths, using ElementWidthCount() and the rounded X.
            Histogram.Split(_runLengthData, out bsData1, out bsData2, 255);
            SegmentTracker barElement1D = new SegmentTracker(bsData1, _barcodeDecoder.ElementWidthCount(), (int)Math.Round(X), false);
            SegmentTracker spaceElement1D = new SegmentTracker(bsData2, _barcodeDecoder.ElementWidthCount(), (int)Math.Round(X), false);
            TrackerPair bar1DData = new TrackerPair(barElement1D, spaceElement1D);

            // FillBinValues writes one class value per run, which CalculateDecodability reads as a
            // 1-based class. This happens before any early return below, so the array always
            // exists for later steps.
            _runLengthDataIndexes = new int[_runLengthData.Length];
            bar1DData.FillBinValues(_runLengthData, _runLengthDataIndexes);

            List<PatternRow> merges = new List<PatternRow>();
            merges.Add(new PatternRow(_runLengthData, _runLengthDataIndexes, 1));
            ScanContext info = new ScanContext(merges, bar1DData.Even(), bar1DData.Odd(), ScanDirection.LeftToRight);
            info.isFinished = true;

            // The search starts from the full run range and may narrow it through the ref
            // arguments.
            int firstModuleIndex = 0;
            int lastModuleIndex = _runLengthData.Length - 1;

            bool tryFindModules = true;
            // Pharmacode skips the search and goes straight to decoding the whole row.
            if (_barcodeDecoder.GetBarcodeType() == BarcodeType.Pharmacode)
                tryFindModules = false;

            // If the part is not found and the symbology uses a checksum, the row is reversed in
            // place and searched again from the full range. If that also fails, the method returns
            // with _decode false and _decodeValue null.
            if (tryFindModules && _barcodeDecoder.TryGetBarcodeInfoPart(merges[0], ref firstModuleIndex, ref lastModuleIndex) != ScanLineKind.Line)
            {
                bool lineFound = false;
                if (_barcodeDecoder.UseChecksum())
                {
                    merges[0].ReverseInPlace();
                    firstModuleIndex = 0;
                    lastModuleIndex = _runLengthData.Length - 1;
                    lineFound = _barcodeDecoder.TryGetBarcodeInfoPart(merges[0], ref firstModuleIndex, ref lastModuleIndex) == ScanLineKind.Line;
                }
                if (!lineFound)
                    return;
            }

            Region roiRegion = new Region(_barRegion);
            IBarcodeInfo barcodeInfo = _barcodeDecoder.DecodeBarcodeInfo(info, roiRegion);
            
            // A decode counts only at confidence 99 or higher, or 90 for the two stacked RSS
            // types; a null result or lower confidence stores no value.
            int minConfidence = 99;
            if (_barcodeDecoder.GetBarcodeType() == BarcodeType.RSS14Stacked || _barcodeDecoder.GetBarcodeType() == BarcodeType.RSSExpandedStacked)
                minConfidence = 90;
                
            _decode = (barcodeInfo != null && barcodeInfo.Confidence >= minConfidence);
            if (_decode)
                _decodeValue = barcodeInfo.Value;
        }
        #endregion


        #region Step 4: Calculate symbol contrast

        private void CalculateSymbolContrast()
        {
            // The range of real samples in reflectance points: 85 - 10 = 75, which grades A.
            _symbolContrast = _maxReflectance - _minReflectance;
        }

        #endregion


        #region Step 5: Calculate minimum edge contrast

        /// <summary>
        /// Walks the light/dark flags run by run and records each run's extreme reflectance, then
        /// takes the smallest absolute step between neighbouring extremes. Unlike _runLengthData,
        /// this list keeps leading and trailing light runs.
        /// </summary>
        private void CalculateMinimumEdgeContrast()
        {
            bool thresholded = _thresholdedData[0];
            int position = 1;
            int lastPosition = 0;

            _elementReflectances = new List<double>();

            while (position < _thresholdedData.Length)
            {
                // Stops at the first sample of the next run, or at the last sample; that stopping
                // sample becomes lastPosition and opens the next run.
                while (_thresholdedData[position] == thresholded && position + 1 < _thresholdedData.Length)
                    position++;

                // The extreme covers samples from lastPosition up to, but not including, position.
                double value = _reflectanceData[lastPosition];
                if (thresholded) // Maximum reflectance
                {
                    for (int i = lastPosition + 1; i < position; i++)
                    {
                        if (value < _reflectanceData[i])
                            value = _reflectanceData[i];
                    }
                }
                else // Minimum reflectance
                {
                    for (int i = lastPosition + 1; i < position; i++)
                    {
                        if (value > _reflectanceData[i])
                            value = _reflectanceData[i];
                    }
                }
                _elementReflectances.Add(value);

                thresholded = _thresholdedData[position];
                lastPosition = position;
                position++;
            }
            // Extremes 85, 10, 80, 12 give steps of 75, 70 and 68, so the minimum edge contrast is
            // 68. With fewer than two elements it keeps its default of 0 and grades F.
            if (_elementReflectances.Count > 1)
            {
                _minEdgeContrast = Math.Abs(_elementReflectances[0] - _elementReflectances[1]);
                for (int i = 1; i < _elementReflectances.Count - 1; i++)
                {
                    double a = Math.Abs(_elementReflectances[i] - _elementReflectances[i + 1]);
                    if (a < _minEdgeContrast)
                        _minEdgeContrast = a;
                }
            }
        }

        #endregion


        #region Step 6: Calculate modulation

        private void CalculateModulationGrade()
        {
            // Minimum edge contrast over symbol contrast: 68 / 75 is about 0.91, which grades A.
            // Uniform samples make both values 0 and the result NaN, which fails every comparison
            // in CalculateGrades and grades F.
            _modulation = _minEdgeContrast / _symbolContrast;
        }

        #endregion


        #region Step 7: Calculate maximum element reflectance non uniformity

        /// <summary>
        /// Starts at the first dark sample and, for each element, trims the steadily changing
        /// samples at both ends. It then looks inside what is left for a dip (in a space) or a
        /// spike (in a bar). The largest gap between such a value and the element's extreme in
        /// _elementReflectances becomes the maximum non-uniformity.
        /// </summary>
        private void CalculateMaxElementReflectanceNonUniformity()
        {
            _maxElementReflectanceNonUniformity = 0;

            int i = 0;
            while (i < _thresholdedData.Length && _thresholdedData[i] == true)
            {
                i++;
            }

            int firstBarIndex = i;
            bool isSpace = false;

            // Keeps the element count aligned with _elementReflectances, whose first entry is the
            // leading light run when the profile starts light.
            int currentElement = firstBarIndex > 0 ? 1 : 0;

            while (i < _thresholdedData.Length)
            {
                // Afterwards i is the first sample of the next element, or the last sample.
                while (_thresholdedData[i] == isSpace && i + 1 < _thresholdedData.Length)
                    i++;

                double minmaxDeviation = -1;
                if (isSpace) // Element is a space: find the lowest reflectance between its edges.
                {
                    // From the left, j2 passes samples that keep rising and stops at the first
                    // drop; from the right, j3 passes samples not below their right neighbour. For
                    // space samples 55, 70, 85, 60, 62, 84, 50 followed by a dark sample, j2 stops
                    // at 60 and j3 at 62. The dip is 60, which is 25 below the element maximum of
                    // 85.
                    int j2 = firstBarIndex + 1;
                    int j3 = i - 1;

                    for (; j2 < j3; j2++)
                    {
                        if (_reflectanceData[j2] < _reflectanceData[j2 - 1])
                            break;
                    }
                    for (; j2 < j3; j3--)
                    {
                        if (_reflectanceData[j3] < _reflectanceData[j3 + 1])
                            break;
                    }

                    if (j2 < j3)
                    {
                        minmaxDeviation = _reflectanceData[j2];
                        for (int j = j2 + 1; j <= j3; j++)
                        {
                            if (_reflectanceData[j] < minmaxDeviation)
                                minmaxDeviation = _reflectanceData[j];
                        }
                    }
                }
                else // Element is a bar: find the highest reflectance between its edges.
                {
                    // Mirror image for bars: the trims stop at the first rise from each end, and
                    // the highest remaining sample is compared with the bar's lowest reflectance.
                    int j2 = firstBarIndex + 1;
                    int j3 = i - 1;

                    for (; j2 < j3; j2++)
                    {
                        if (_reflectanceData[j2] > _reflectanceData[j2 - 1])
                            break;
                    }
                    for (; j2 < j3; j3--)
                    {
                        if (_reflectanceData[j3] > _reflectanceData[j3 + 1])
                            break;
                    }

                    if (j2 < j3)
                    {
                        minmaxDeviation = _reflectanceData[j2];
                        for (int j = j2 + 1; j <= j3; j++)
                        {
                            if (_reflectanceData[j] > minmaxDeviation)
                                minmaxDeviation = _reflectanceData[j];
                        }
                    }
                }

                // -1 marks an element with nothing left after trimming, including one where j2
                // meets j3 on a single sample.
                if (minmaxDeviation >= 0)
                {
                    minmaxDeviation = Math.Abs(_elementReflectances[currentElement] - minmaxDeviation);
                    if (minmaxDeviation >= _maxElementReflectanceNonUniformity)
                        _maxElementReflectanceNonUniformity = minmaxDeviation;
                }

                // The sample at i becomes the first sample of the next element and sets whether
                // that element is a space.
                currentElement++;
                isSpace = _thresholdedData[i];
                firstBarIndex = i;
                i++;
            }
        }
        #endregion


        #region Step 8: Calculate defects

        private void CalculateDefects()
        {
            // Non-uniformity over symbol contrast: 25 / 75 is about 0.33, which is above 0.30, so
            // defects grade F.
            _defects = _maxElementReflectanceNonUniformity / _symbolContrast;
        }

        #endregion


        #region Step 9: Calculate decodability

        /// <summary>
        /// Groups runs by their class value and compares neighbouring classes, using each class's
        /// average, widest and narrowest widths for bars and spaces separately. The result is the
        /// smallest positive margin between any two neighbouring classes. An undecoded scan scores
        /// 0.
        /// </summary>
        private void CalculateDecodability()
        {
            if (!_decode)
            {
                _decodability = 0;
                return;
            }
            
            int templateElementCount = _barcodeDecoder.ElementWidthCount();
            int[] barCounts = new int[templateElementCount];
            double[] barWidthSums = new double[templateElementCount];
            int[] spaceCounts = new int[templateElementCount];
            double[] spaceWidthSums = new double[templateElementCount];
            double[] minWidthMaxs = new double[templateElementCount];
            double[] minWidthMins = new double[templateElementCount];
            double[] minWidthMaxSpaces = new double[templateElementCount];
            double[] minWidthMinSpaces = new double[templateElementCount];

            for (int i = 0; i < _runLengthDataIndexes.Length; i++)
            {
                // Class values are 1-based, and any value past the last class is counted in the
                // last class.
                int index = (_runLengthDataIndexes[i]-1);
                if (index >= templateElementCount)
                    index = templateElementCount - 1;
                
                // Even run indices are bars and odd ones are spaces, because _runLengthData always
                // starts with a dark run.
                if (i % 2 == 0)
                {
                    barCounts[index]++;
                    barWidthSums[index] += _runLengthData[i];
                    
                    // For bars, minWidthMaxs keeps the widest width and minWidthMaxSpaces keeps
                    // the narrowest, with 0 meaning not yet set.
                    if (minWidthMaxs[index] < _runLengthData[i])
                        minWidthMaxs[index] = _runLengthData[i];
                    
                    if (minWidthMaxSpaces[index] == 0 || minWidthMaxSpaces[index] > _runLengthData[i])
                        minWidthMaxSpaces[index] = _runLengthData[i];
                }
                else
                {
                    spaceCounts[index]++;
                    spaceWidthSums[index] += _runLengthData[i];
                    // For spaces, minWidthMins keeps the widest width and minWidthMinSpaces keeps
                    // the narrowest.
                    if (minWidthMins[index] < _runLengthData[i])
                        minWidthMins[index] = _runLengthData[i];
                    
                    if (minWidthMinSpaces[index] == 0 || minWidthMinSpaces[index] > _runLengthData[i])
                        minWidthMinSpaces[index] = _runLengthData[i];
                }
            }

            bool inQuietZone = false;
            if (_barcodeDecoder.GetBarcodeType() == BarcodeType.Pharmacode || _barcodeDecoder.GetBarcodeType() == BarcodeType.Standard2of5)
                inQuietZone = true;

            // For Pharmacode and Standard2of5, the spaces of class index 1 are merged into class
            // index 0. Counts and sums are added, and when both classes have spaces the widest is
            // the larger and the narrowest the smaller. Class index 1 is then left with no spaces.
            if (inQuietZone)
            {
                if (spaceCounts[0] == 0)
                {
                    minWidthMins[0] = minWidthMins[1];
                }
                else if (spaceCounts[0] != 0 && spaceCounts[1] != 0)
                {
                    minWidthMins[0] = Math.Max(minWidthMins[1], minWidthMins[0]);
                    minWidthMinSpaces[0] = Math.Min(minWidthMinSpaces[1], minWidthMinSpaces[0]);
                }

                spaceWidthSums[0] += spaceWidthSums[1];
                spaceCounts[0] += spaceCounts[1];

                spaceWidthSums[1] = 0;
                spaceCounts[1] = 0;
            }

            for (int i = 0; i < templateElementCount; i++)
            {
                // Sums become averages, and a class without bars or spaces gets NaN from 0 / 0;
                // the count checks below keep those NaN values from being read.
                barWidthSums[i] /= barCounts[i];
                spaceWidthSums[i] /= spaceCounts[i];
            }

            if (_barcodeDecoder.GetBarcodeType() == BarcodeType.Pharmacode)
            {
                // For Pharmacode, the merged class-0 space average and its widest and narrowest
                // widths are halved.
                spaceWidthSums[0] /= 2;
                minWidthMins[0] /= 2;
                minWidthMinSpaces[0] /= 2;
            }

            double[] decodeabilityValues = new double[templateElementCount - 1];
            for (int i = 0; i < templateElementCount - 1; i++)
            {
                // A pair is scored only when both classes have runs; otherwise it gets -1, which
                // the final minimum ignores.
                if (barCounts[i] == 0 && spaceCounts[i] == 0)
                {
                    decodeabilityValues[i] = -1;
                    continue;
                }

                double c1X, c2;
                // c1X is the average width of class i, over bars and spaces together when both
                // exist. c2 comes from the class's widest widths, and is halved when only one kind
                // is present.
                if (barCounts[i] == 0)
                {
                    c1X = spaceWidthSums[i];
                    c2 = minWidthMins[i] / 2;
                }
                else if (spaceCounts[i] == 0)
                {
                    c1X = barWidthSums[i];
                    c2 = minWidthMaxs[i] / 2;
                }
                else
                {
                    c1X = (spaceWidthSums[i] + barWidthSums[i]) / 2;
                    c2 = (minWidthMaxs[i] + minWidthMins[i]) / 2;
                }
                

                if (barCounts[i + 1] == 0 && spaceCounts[i + 1] == 0)
                {
                    decodeabilityValues[i] = -1;
                    continue;
                }

                double c2X, c3, c3X;
                // For class i + 1, c3 is its average width, c3X its narrowest width, and c2X the
                // midpoint between the two class averages.
                if (barCounts[i + 1] == 0)
                {
                    c3X = minWidthMinSpaces[i + 1];
                    c3 = spaceWidthSums[i + 1];
                    c2X = (c1X + c3) / 2;
                }
                else if (spaceCounts[i + 1] == 0)
                {
                    c3X = minWidthMaxSpaces[i + 1];
                    c3 = barWidthSums[i + 1];
                    c2X = (c1X + c3) / 2;
                }
                else
                {
                    c3X = Math.Min(minWidthMaxSpaces[i + 1], minWidthMinSpaces[i + 1]);
                    c3 = (spaceWidthSums[i + 1] + barWidthSums[i + 1]) / 2;
                    c2X = (c1X + c3) / 2;
                }

                // Both margins are measured in units of the gap from class i's average to the
                // midpoint. For example, class i averages 2 with widest bar 2 and widest space 3,
                // so c2 = 2.5. Class i + 1 averages 4 with narrowest widths 4, so c3X = 4 and c2X
                // = 3. Then C1 = 0.5 / 1 and C2 = 1 / 1, giving 0.5, which grades B.
                double C1 = Math.Abs((c2X - c2) / (c2X - c1X));
                double C2 = Math.Abs((c3X - c2X) / (c2X - c1X));
                decodeabilityValues[i] = Math.Min(C1, C2);
            }

            // Starts at 2, so a pair scoring above 2 never lowers it. Only values above 0 count,
            // so skipped pairs and exact zeros are ignored, and if nothing qualifies the result
            // becomes 0.
            _decodability = 2;
            for (int i = 0; i < templateElementCount - 1; i++)
            {
                if (decodeabilityValues[i] > 0 && _decodability > decodeabilityValues[i])
                    _decodability = decodeabilityValues[i];
            }
            if (_decodability == 2)
                _decodability = 0;
        }

        #endregion

        #endregion

    }
}

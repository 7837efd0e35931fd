/*
 * Grades a linear barcode by sampling several parallel scan lines across it and building one
 * reflectance profile per line. The constructor pushes the decoded region outward at both ends of
 * its 0-3 and 1-2 edges, clips that area to the image and reads its RGB rows, inverted for
 * light-on-dark symbols. It then walks from the start side to the end side, turning each visited
 * pixel into a 0 to 100 reflectance, or 101 outside the image. The overall grade is the mean scan
 * grade mapped to a letter, or F when decoded scans disagree. The averaged profile is built on
 * first request and cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using App.Strings;
using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode.QualityTests
{
    /// <summary>
    /// Implements the quality test of the symbol component of the barcode by ISO 15416 (used for linear barcodes).
    /// </summary>
    public class ISO15416SymbolComponentQualityTest
    {

        #region Fields

        double _overallSymbolGradeValue;
        ISO15416QualityGrade _overallSymbolGrade = ISO15416QualityGrade.Unavailable;
        ISO15416ScanReflectanceProfile[] _scanReflectanceProfiles;
        ISO15416ScanReflectanceProfile _averageScanReflectanceProfile;

        bool _differentDecodedValues;

        #endregion



        #region Constructors

        internal ISO15416SymbolComponentQualityTest(ImageSource image, bool whiteModulesOnBlackBar, BarcodeDecoder barcodeDecoder, BarcodeInfo1D barcodeInfo, int scanCount)
        {
            _overallSymbolGrade = ISO15416QualityGrade.Unavailable;

            // The decoder state supplies the widths used below, so a result without a decoder
            // context is rejected with an ArgumentException.
            if (barcodeInfo.GetDecoderContext() == null)
                throw new ArgumentException(BlobTextReader.ReadText227());

            #region Scan reflectance profile

            #region Scan barcode and create a scan reflectance profile for each scan

            List<ISO15416ScanReflectanceProfile> srps = new List<ISO15416ScanReflectanceProfile>();
            // Scans are spread over the middle 80 percent of the start and end sides, or 60
            // percent for a HighDensityScanContext decoder.
            double relativeZoneSizeInScan = 0.8;
            if (barcodeDecoder is HighDensityScanContext)
                relativeZoneSizeInScan = 0.6;
            // The larger of the first element width and the mean width, times the padding capped
            // at 5, plus one. A width of 3 with padding 10 gives 3 × 6 = 18, and each end is then
            // pushed out by 1.1 × 18 = 19.8.
            double leftRightExtend = Math.Max((double)barcodeInfo.GetDecoderContext().GetDecoderState().Even().GetElementWidths()[0], barcodeInfo.GetDecoderContext().GetDecoderState().Even().GetMeanWidth());
            double scanLength = leftRightExtend * (Math.Min(barcodeDecoder.SymbolPadding(), 5) + 1);

            Region region = new Region(barcodeInfo.Region);
            double nx, ny;
            GeometryHelper.DirectionVector(region.GetCorner0(), region.GetCorner3(), out nx, out ny);
            region.SetCorner0(GeometryHelper.OffsetPoint(region.GetCorner0(), nx, ny, -scanLength * 1.1));
            region.SetCorner3(GeometryHelper.OffsetPoint(region.GetCorner3(), nx, ny, scanLength * 1.1));

            GeometryHelper.DirectionVector(region.GetCorner1(), region.GetCorner2(), out nx, out ny);
            region.SetCorner1(GeometryHelper.OffsetPoint(region.GetCorner1(), nx, ny, -scanLength * 1.1));
            region.SetCorner2(GeometryHelper.OffsetPoint(region.GetCorner2(), nx, ny, scanLength * 1.1));

            // The widened region's bounding rectangle is clipped to the image. An empty width or
            // height is grown by one pixel on each side and clipped again before the RGB rows are
            // read.
            Rectangle rectangle = GeometryHelper.RectangleIntersection(region.Rectangle, new Rectangle(0, 0, image.Width(), image.Height()));
            if (rectangle.Width == 0)
                rectangle = new Rectangle(rectangle.X - 1, rectangle.Y, rectangle.Width + 2, rectangle.Height);
            if (rectangle.Height == 0)
                rectangle = new Rectangle(rectangle.X, rectangle.Y - 1, rectangle.Width, rectangle.Height + 2);

            rectangle = GeometryHelper.RectangleIntersection(rectangle, new Rectangle(0, 0, image.Width(), image.Height()));
            byte[][] colorImage = image.GetRgbRows(rectangle);

            // If symbol contains white bars with black modules then.
            if (whiteModulesOnBlackBar)
            {
                // Invert the image.
                for (int y = 0; y < colorImage.Length; y++)
                {
                    // Inverting every byte makes light modules on a dark background read like dark
                    // bars on a light one.
                    byte[] lineBytes = colorImage[y];
                    for (int i = 0; i < lineBytes.Length; i++)
                        lineBytes[i] = (byte)(0xff - lineBytes[i]);
                }
            }

            // Consider no of scans, scanCount.
            int ns = Math.Max(1, Math.Min(scanCount, (int)(region.GetStartSideLength() * relativeZoneSizeInScan)));

            // ns is scanCount clamped between 1 and the usable start-side length. scanCount 10
            // with a start side of 40 and 0.8 gives min(10, 32) = 10 scans, while a start side of
            // 5 gives 4.
            double signX, signY;
            GeometryHelper.DirectionVector(region.GetCorner0(), region.GetCorner1(), out signX, out signY);
            double endSignX, endSignY;
            GeometryHelper.DirectionVector(region.GetCorner3(), region.GetCorner2(), out endSignX, out endSignY);
            double x1, y1, x2, y2;
            // The first scan is inset by half the unused fraction: with 0.8, that is 10 percent of
            // the start side from corner 0 and 10 percent of the end side from corner 3.
            PointF scanStartPoint_LeftC_P1 = GeometryHelper.OffsetToPointF(region.GetCorner0(), signX, signY, region.GetStartSideLength() * (1 - relativeZoneSizeInScan) / 2f);
            PointF scanStartPoint_RightC_P1 = GeometryHelper.OffsetToPointF(region.GetCorner3(), endSignX, endSignY, region.GetEndSideLength() * (1 - relativeZoneSizeInScan) / 2f);
            x1 = scanStartPoint_LeftC_P1.X;
            y1 = scanStartPoint_LeftC_P1.Y;
            x2 = scanStartPoint_RightC_P1.X;
            y2 = scanStartPoint_RightC_P1.Y;

            // The usable part of each side is split into ns equal steps, separately for the start
            // and end sides, so both ends advance evenly even when the sides differ in length.
            signX *= region.GetStartSideLength() * relativeZoneSizeInScan / ns;
            signY *= region.GetStartSideLength() * relativeZoneSizeInScan / ns;
            endSignX *= region.GetEndSideLength() * relativeZoneSizeInScan / ns;
            endSignY *= region.GetEndSideLength() * relativeZoneSizeInScan / ns;

            // Image coordinates become offsets into the clipped rectangle that colorImage covers.
            x1 -= rectangle.X;
            y1 -= rectangle.Y;
            x2 -= rectangle.X;
            y2 -= rectangle.Y;

            List<double> reflectanceData = new List<double>();
            // For every required scan.
            for (int i = 0; i < ns; i++)
            {
                // Each scan walks in unit steps from its start toward its end and stops once it is
                // within 1.0 of the end.
                GeometryHelper.UnitDirection(x1, y1, x2, y2, out nx, out ny);
                double currentX = x1;
                double currentY = y1;

                // The list is reused across scans, and ToArray gives each profile its own array.
                reflectanceData.Clear();
                // Scan per unit distance until end of scan reached.
                while (GeometryHelper.Distance(currentX, currentY, x2, y2) > 1.0)
                {
                    int xi = (int)Math.Round(currentX);
                    int yi = (int)Math.Round(currentY);
                    // Rows hold three bytes per pixel, so the valid x range is Length / 3.
                    if (xi >= 0 && yi >= 0 && (yi < colorImage.Length) && (xi < colorImage[yi].Length / 3))
                    {
                        byte[] line = colorImage[yi];
                        // The mean of the three channels scaled to percent: bytes 200, 210, 220
                        // give 210 / 255 × 100, about 82.4.
                        reflectanceData.Add((line[3 * xi] + line[3 * xi + 1] + line[3 * xi + 2]) / 3.0 / 0xff * 100);
                    }
                    else
                    {
                        // 101 lies above the 0 to 100 range, so points outside the clipped image
                        // stay distinguishable, and CalculateReflectanceRange skips them.
                        reflectanceData.Add(101);
                    }
                    
                    currentX += nx;
                    currentY += ny;
                }

                // Each profile gets the original barcode region, not the widened one.
                srps.Add(new ISO15416ScanReflectanceProfile(barcodeDecoder, barcodeInfo.Region, barcodeInfo.GetDecoderContext(), reflectanceData.ToArray()));

                x1 += signX;
                y1 += signY;
                x2 += endSignX;
                y2 += endSignY;
            }
            _scanReflectanceProfiles = srps.ToArray();

            // Check if scan reflectance profiles contains different decoded value.
            string decodeValue = null;
            _differentDecodedValues = false;
            // Only decoded profiles are compared: the first decoded value is the reference, and
            // the first mismatch stops the loop.
            for (int i = 0; i < _scanReflectanceProfiles.Length; i++)
            {
                if (_scanReflectanceProfiles[i].Decode)
                {
                    if (decodeValue == null)
                        decodeValue = _scanReflectanceProfiles[i].DecodeValue;
                    else if (decodeValue != _scanReflectanceProfiles[i].DecodeValue)
                    {
                        _differentDecodedValues = true;
                        break;
                    }
                }
            }
            #endregion
            #endregion

            #region Overall symbol grade

            if (_differentDecodedValues)
            {
                // Conflicting values force 0, which the mapping below turns into F again.
                _overallSymbolGradeValue = 0;
                _overallSymbolGrade = ISO15416QualityGrade.F;
            }
            else
            {
                _overallSymbolGradeValue = 0;
                // Averages the numeric grade values; scan grades 4, 4 and 3 average 3.67, which
                // maps to A below.
                for (int i = 0; i < _scanReflectanceProfiles.Length; i++)
                    _overallSymbolGradeValue += (int)_scanReflectanceProfiles[i].ScanGrade;
                _overallSymbolGradeValue = _overallSymbolGradeValue / _scanReflectanceProfiles.Length;
            }

            // Convert overall symbol grade value to overall symbol grade.
            if (_overallSymbolGradeValue >= 3.5)
                _overallSymbolGrade = ISO15416QualityGrade.A;
            else if (_overallSymbolGradeValue >= 2.5)
                _overallSymbolGrade = ISO15416QualityGrade.B;
            else if (_overallSymbolGradeValue >= 1.5)
                _overallSymbolGrade = ISO15416QualityGrade.C;
            else if (_overallSymbolGradeValue >= 0.5)
                _overallSymbolGrade = ISO15416QualityGrade.D;
            else
                _overallSymbolGrade = ISO15416QualityGrade.F;

            #endregion
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the overall symbol grade value.
        /// </summary>
        public double OverallSymbolGradeValue
        {
            get
            {
                return _overallSymbolGradeValue;
            }
        }

        /// <summary>
        /// Gets the overall symbol grade.
        /// </summary>
        public ISO15416QualityGrade OverallSymbolGrade
        {
            get
            {
                return _overallSymbolGrade;
            }
        }

        /// <summary>
        /// Gets the scan reflectance profiles.
        /// </summary>
        public ISO15416ScanReflectanceProfile[] ScanReflectanceProfiles
        {
            get
            {
                return _scanReflectanceProfiles;
            }
        }

        /// <summary>
        /// Gets the average scan reflectance profile values.
        /// </summary>
        public ISO15416ScanReflectanceProfile AverageScanReflectanceProfileValues
        {
            get
            {
                // Built on first access from all scan profiles and cached; at least one scan
                // always runs, so the array is never empty.
                if (_averageScanReflectanceProfile == null)
                    _averageScanReflectanceProfile = new ISO15416ScanReflectanceProfile(ScanReflectanceProfiles);
                return _averageScanReflectanceProfile;
            }
        }

        /// <summary>
        /// Gets a value indicating whether scan reflectance profiles contains different decoded value or not.
        /// </summary>
        public bool DifferentDecodedValues
        {
            get
            {
                return _differentDecodedValues;
            }
        }
        #endregion

    }
}

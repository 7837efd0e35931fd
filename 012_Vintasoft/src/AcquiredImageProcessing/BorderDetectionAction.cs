/*
 * Crops a uniform border away from acquired image data. Process first gets the border color once
 * per instance, either from TryConvertPixelsAlt or from the flags, pattern and value given to the
 * constructor, and then picks a scanner by bit count. Each scanner walks the rows top-down to
 * shrink the leftmost non-border column, grow the rightmost one and note the first non-border row,
 * then walks bottom-up to find the last non-border row. GetCropRectangle widens that box by the
 * margin, and a temporary CropProcessor cuts it out. Progress runs 0–5 before scanning, 5–40
 * top-down, 40–70 bottom-up and 70–100 for the crop.
 */
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;
using System;
using System.Drawing;

namespace AcquiredImageProcessing {
	// Auto-detects the width of the borders in an image and removes the areas with those borders.
	internal class BorderDetectionAction : AcquiredImageProcessorBase {
		/// <summary>
		/// Extra pixels kept around the detected content on each side; the constructor clamps it to
		/// 0–100.
		/// </summary>
		private int margin;
		/// <summary>
		/// patternChecked keeps detection from running again; borderFound, borderPattern and
		/// borderValue hold its result, which the scanners compare pixels against.
		/// </summary>
		private bool patternChecked;
		private bool borderFound;
		private ulong borderPattern;
		private byte borderValue;

		internal BorderDetectionAction(int margin, bool patternChecked, bool borderFound, ulong borderPattern, byte borderValue) : base() {
			// Out-of-range margins are clamped rather than rejected: -3 becomes 0 and 250 becomes
			// 100.
			if (margin < 0) {
				margin = 0;
			} else {
				if (margin > 100) {
					margin = 100;
				}
			}
			this.margin = margin;
			this.patternChecked = patternChecked;
			this.borderFound = borderFound;
			this.borderPattern = borderPattern;
			this.borderValue = borderValue;
		}

		internal override AcquiredImageProcessingAction GetAction() {
			return AcquiredImageProcessingAction.BorderDetection;
		}

		internal bool IsPatternChecked() {
			return patternChecked;
		}

		internal bool IsBorderFound() {
			return borderFound;
		}

		internal ulong GetBorderPattern() {
			return borderPattern;
		}

		internal byte GetBorderValue() {
			return borderValue;
		}

		internal override bool Process(ImageInfo imageInfo, byte[] palette, ref byte[] imageData) {
			// If the first progress report returns false, processing stops before any detection,
			// and OnProcessed is still called.
			if (!ReportProgress(0, true)) {
				OnProcessed();
				return false;
			}
			// Detection runs on the first call only; when the constructor was given patternChecked
			// true, it is skipped and the given pattern and value are used as they are.
			if (!patternChecked) {
				patternChecked = true;
				borderFound = TryConvertPixelsAlt(imageInfo, palette, imageData, out borderPattern, out borderValue);
			}
			// Without a border color there is nothing to compare against, so the data is left
			// untouched and false is returned after reporting 100.
			if (!borderFound) {
				ReportProgress(100, false);
				return false;
			}
			Rectangle rectangle = default;
			bool cropped = false;
			// Bit counts outside these cases leave cropped false, so the image comes back
			// unchanged.
			switch (imageInfo.BitCount) {
				case 1:
					cropped = ScanOneBit(imageInfo, palette, ref imageData, out rectangle);
					break;
				case 4:
					cropped = ScanFourBit(imageInfo, palette, ref imageData, out rectangle);
					break;
				case 8:
					cropped = ScanEightBit(imageInfo, palette, ref imageData, out rectangle);
					break;
				case 16:
					cropped = ScanSixteenBit(imageInfo, ref imageData, out rectangle);
					break;
				case 24:
				case 32:
					cropped = ScanRgb24(imageInfo, ref imageData, out rectangle);
					break;
				case 48:
					cropped = ScanRgb48(imageInfo, ref imageData, out rectangle);
					break;
			}
			// OnProcessed is called here only when no crop rectangle was produced; otherwise the
			// crop path below runs instead.
			if (!cropped && borderFound) {
				OnProcessed();
			}
			if (cropped) {
				// The handler is attached only for the crop, so that the crop's 0–100 progress
				// maps into this action's 70–100 range, and it is detached afterwards. The crop
				// processor's result becomes the return value.
				CropProcessor cropImageAcquiredProcessor = new CropProcessor(rectangle);
				cropImageAcquiredProcessor.AddProgressChangedHandler(CropProcessor_ProgressChanged);
				cropped = cropImageAcquiredProcessor.Process(imageInfo, palette, ref imageData);
				cropImageAcquiredProcessor.RemoveProgressChangedHandler(CropProcessor_ProgressChanged);
			}
			ReportProgress(100, false);
			return cropped;
		}

		internal bool ScanOneBit(ImageInfo imageInfo, byte[] palette, ref byte[] imageData, out Rectangle rect) {
			rect = default(Rectangle);
			// 1-bit rows are tested from the most significant bit, so the border value is moved to
			// bit 7 to compare with bits & 128: a value of 1 gives 128 and 0 gives 0.
			int borderBit = borderValue << 7;
			if (!ReportProgress(5, true)) {
				return false;
			}
			SetSourceInfo(imageInfo);
			byte[] data = imageData;
			// left starts at the width and right at 0 so that any non-border pixel narrows left or
			// widens right. Each later row is searched only up to the current left or right,
			// because pixels beyond them cannot change the result.
			int left = SourceWidth;
			int top = SourceHeight;
			int right = 0;
			int bottom = 0;
			float progressStep = 35f / SourceHeight;
			float progress = 5f;
			bool topFound = false;
			int rowOffset = 0;
			int position;
			// The first row where the left search finds a non-border pixel becomes top; on that
			// row the limit is still the full width, so a pixel in any column counts.
			for (int i = 0; i < SourceHeight; i++, rowOffset += SourceStride) {
				position = FindLeftBorderOneBit(SourceStride, data, rowOffset, borderBit, left);
				if (position != -1) {
					left = position;
					if (!topFound) {
						top = i;
						topFound = true;
					}
				}
				// byteCount covers the pixel width, and lastByteBitCount is how many bits of the
				// last byte are pixels: a width of 20 gives 3 bytes and 20 - 16 = 4 bits.
				int byteCount = AcquiredImageProcessorBase.GetByteWidth(SourceWidth, 1);
				int lastByteBitCount = SourceWidth - (byteCount - 1 << 3);
				// The right search compares bit 0 after right shifts, so it takes borderValue
				// unshifted rather than borderBit.
				position = FindRightBorderOneBit(SourceWidth, byteCount, SourceStride, data, rowOffset, borderValue, lastByteBitCount, right);
				if (position != -1) {
					right = position;
				}
				if (left == 0 && top == 0 && right == SourceWidth && bottom == SourceHeight) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
			}
			progressStep = 30f / SourceWidth;
			progress = 40f;
			rowOffset = SourceStride * (SourceHeight - 1);
			// Bottom-up, the first row holding any non-border pixel becomes bottom; the left
			// search is reused with the full width as its limit so that the whole row is checked.
			for (int j = SourceHeight - 1; j >= 0; j--) {
				position = FindLeftBorderOneBit(SourceStride, data, rowOffset, borderBit, SourceWidth);
				if (position != -1) {
					bottom = j;
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset -= SourceStride;
			}
			if (!ReportProgress(70f, true)) {
				return false;
			}
			return GetCropRectangle(left, top, right, bottom, out rect);
		}

		/// <summary>
		/// Returns the zero-based column of the first bit that differs from borderBit, or -1 if
		/// none does before limit. The column limit ends the scan before any bit at or past it is
		/// read, so padding bits beyond the limit are never tested.
		/// </summary>
		private static int FindLeftBorderOneBit(int byteCount, byte[] data, int rowOffset, int borderBit, int limit) {
			int byteIndex = 0;
			int column = 0;
			while (byteIndex < byteCount) {
				int bits = data[rowOffset + byteIndex];
				for (int i = 0; i < 8; i++) {
					if ((bits & 128) != borderBit) {
						return column;
					}
					bits <<= 1;
					column++;
					if (column >= limit) {
						return -1;
					}
				}
				byteIndex++;
			}
			return -1;
		}

		/// <summary>
		/// Scans from right to left and returns the rightmost column whose bit differs from
		/// borderBit, or -1 once the column reaches limit, so only columns greater than limit can
		/// be returned.
		/// </summary>
		private static int FindRightBorderOneBit(int width, int byteCount, int stride, byte[] data, int rowOffset, int borderBit, int lastByteBitCount, int limit) {
			int bits = data[rowOffset + byteCount - 1];
			// Dropping the unused low bits of the last byte leaves the last pixel in bit 0: with 4
			// used bits, a shift of 4 puts column width - 1 at bit 0.
			bits >>= 8 - lastByteBitCount;
			for (int i = 0; i < lastByteBitCount; i++) {
				if (width - i - 1 <= limit) {
					return -1;
				}
				if ((bits & 1) != borderBit) {
					return width - i - 1;
				}
				bits >>= 1;
			}
			// The whole bytes before the last one are then read from the end, with bit 0 as each
			// byte's rightmost column.
			int byteIndex = byteCount - 2;
			int column = width - lastByteBitCount - 1;
			while (byteIndex >= 0) {
				bits = data[rowOffset + byteIndex];
				for (int j = 0; j < 8; j++) {
					if ((bits & 1) != borderBit) {
						return column;
					}
					bits >>= 1;
					column--;
					if (column <= limit) {
						return -1;
					}
				}
				byteIndex--;
			}
			return -1;
		}

		/// <summary>
		/// Uses the same top-down and bottom-up scheme as ScanOneBit; each 4-bit value is read
		/// through LineReader and compared directly with borderValue as a palette index.
		/// </summary>
		private bool ScanFourBit(ImageInfo imageInfo, byte[] palette, ref byte[] imageData, out Rectangle rect) {
			rect = default(Rectangle);
			if (!ReportProgress(5, true)) {
				return false;
			}
			SetSourceInfo(imageInfo);
			byte[] data = imageData;
			int left = SourceWidth;
			int top = SourceHeight;
			int right = 0;
			int bottom = 0;
			float progressStep = 35f / SourceHeight;
			float progress = 5f;
			bool topFound = false;
			int rowOffset = 0;
			for (int i = 0; i < SourceHeight; i++) {
				// LineReader is created per row; ReadNext steps forward from the row start and ReadPrevious
				// steps backward when built with the last argument true.
				LineReader lineReader = new LineReader(SourceWidth, data, rowOffset, false);
				int j;
				// The first row with any non-border pixel sets top; later hits only move left
				// further.
				for (j = 0; j < left; j++) {
					if (lineReader.ReadNext() != borderValue) {
						left = j;
						if (topFound) {
							break;
						}
						top = i;
						topFound = true;
						break;
					}
				}
				lineReader = new LineReader(SourceWidth, data, rowOffset, true);
				// Reading backward from the last column stops at the current right, so right can
				// only grow.
				for (j = SourceWidth - 1; j >= right; j--) {
					if (lineReader.ReadPrevious() != borderValue) {
						right = j;
						break;
					}
				}
				if (left == 0 && top == 0 && right == SourceWidth && bottom == SourceHeight) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset += SourceStride;
			}
			progressStep = 30f / SourceWidth;
			progress = 40f;
			bool bottomFound = false;
			rowOffset = SourceStride * (SourceHeight - 1);
			// Bottom-up, the first row with any value other than borderValue sets bottom, and
			// every column of that row is checked.
			for (int i = SourceHeight - 1; i >= 0; i--) {
				LineReader lineReader = new LineReader(SourceWidth, data, rowOffset, false);
				for (int j = 0; j < SourceWidth; j++) {
					if (lineReader.ReadNext() != borderValue) {
						bottom = i;
						bottomFound = true;
						break;
					}
				}
				if (bottomFound) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset -= SourceStride;
			}
			if (!ReportProgress(70f, true)) {
				return false;
			}
			return GetCropRectangle(left, top, right, bottom, out rect);
		}

		/// <summary>
		/// Each byte is a palette index and is compared directly with borderValue; the loops follow
		/// the same pattern as ScanFourBit.
		/// </summary>
		private bool ScanEightBit(ImageInfo imageInfo, byte[] palette, ref byte[] imageData, out Rectangle rect) {
			rect = default(Rectangle);
			if (!ReportProgress(5, true)) {
				return false;
			}
			SetSourceInfo(imageInfo);
			byte[] data = imageData;
			int left = SourceWidth;
			int top = SourceHeight;
			int right = 0;
			int bottom = 0;
			float progressStep = 35f / SourceHeight;
			float progress = 5f;
			bool topFound = false;
			int rowOffset = 0;
			for (int i = 0; i < SourceHeight; i++) {
				int position;
				int column;
				for (column = 0, position = rowOffset; column < left; column++, position++) {
					if (data[position] != borderValue) {
						left = column;
						if (topFound) {
							break;
						}
						top = i;
						topFound = true;
						break;
					}
				}
				int rightColumn = SourceWidth - 1;
				int rightPosition = rowOffset + rightColumn;
				while (rightColumn >= right) {
					if (data[rightPosition] != borderValue) {
						right = rightColumn;
						break;
					}
					rightColumn--;
					rightPosition--;
				}
				if (left == 0 && top == 0 && right == SourceWidth && bottom == SourceHeight) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset += SourceStride;
			}
			progressStep = 30f / SourceWidth;
			progress = 40f;
			bool bottomFound = false;
			rowOffset = SourceStride * (SourceHeight - 1);
			for (int i = SourceHeight - 1; i >= 0; i--) {
				for (int column = 0, position = rowOffset; column < SourceWidth; column++, position++) {
					if (data[position] != borderValue) {
						bottom = i;
						bottomFound = true;
						break;
					}
				}
				if (bottomFound) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset -= SourceStride;
			}
			if (!ReportProgress(70f, true)) {
				return false;
			}
			return GetCropRectangle(left, top, right, bottom, out rect);
		}

		internal bool ScanSixteenBit(ImageInfo imageInfo, ref byte[] imageData, out Rectangle rect) {
			rect = default(Rectangle);
			// The gray reference is the low 16 bits of the pattern, scaled to 0–255 and cut to 32
			// levels by >> 3. Every sample is reduced the same way, so values within one level
			// count as border: a reference of 65535 gives level 31, while a sample of 60000 gives
			// 233 >> 3 = 29 and is a non-border pixel.
			int grayPattern = (int)(borderPattern & 65535uL);
			int grayByte = (int)(255f * grayPattern / 65535f);
			byte referenceLevel = (byte)(grayByte >> 3);
			if (!ReportProgress(5, true)) {
				return false;
			}
			SetSourceInfo(imageInfo);
			int pixelSize = 2;
			int left = SourceWidth;
			int top = SourceHeight;
			int right = 0;
			int bottom = 0;
			float progressStep = 35f / SourceHeight;
			float progress = 5f;
			bool topFound = false;
			int rowOffset = 0;
			for (int i = 0; i < SourceHeight; i++) {
				int column = 0;
				int position = rowOffset;
				while (column < left) {
					// Samples are 16-bit little-endian, with the low byte first.
					int sample = imageData[position] | imageData[position + 1] << 8;
					byte level;
					level = (byte)(255f * sample / 65535f);
					if (referenceLevel != (level >> 3)) {
						left = column;
						if (topFound) {
							break;
						}
						top = i;
						topFound = true;
						break;
					}
					column++;
					position += pixelSize;
				}
				int rightColumn = SourceWidth - 1;
				int rightPosition = rowOffset + rightColumn * pixelSize;
				while (rightColumn >= right) {
					int sample = imageData[rightPosition] | imageData[rightPosition + 1] << 8;
					byte level;
					level = (byte)(255f * sample / 65535f);
					if (referenceLevel != (level >> 3)) {
						right = rightColumn;
						break;
					}
					rightColumn--;
					rightPosition -= pixelSize;
				}
				if (left == 0 && top == 0 && right == SourceWidth && bottom == SourceHeight) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset += SourceStride;
			}
			progressStep = 30f / SourceWidth;
			progress = 40f;
			bool bottomFound = false;
			rowOffset = SourceStride * (SourceHeight - 1);
			for (int i = SourceHeight - 1; i >= 0; i--) {
				int column = 0;
				int position = rowOffset;
				while (column < SourceWidth) {
					int sample = imageData[position] | imageData[position + 1] << 8;
					byte level;
					level = (byte)(255f * sample / 65535f);
					if (referenceLevel != (level >> 3)) {
						bottom = i;
						bottomFound = true;
						break;
					}
					column++;
					position += pixelSize;
				}
				if (bottomFound) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset -= SourceStride;
			}
			if (!ReportProgress(70f, true)) {
				return false;
			}
			return GetCropRectangle(left, top, right, bottom, out rect);
		}

		internal bool ScanRgb24(ImageInfo imageInfo, ref byte[] imageData, out Rectangle rect) {
			rect = default(Rectangle);
			// The reference color is the low byte of each 16-bit field of the pattern. Only the
			// first three bytes of each pixel are compared, so for 32-bit images the fourth byte
			// is ignored.
			ColorMatcher colorMatcher = new ColorMatcher((byte)(borderPattern >> 32 & 255uL), (byte)(borderPattern >> 16 & 255uL), (byte)(borderPattern & 255uL));
			int pixelSize = 3;
			if (imageInfo.BitCount == 32) {
				pixelSize = 4;
			}
			if (!ReportProgress(5, true)) {
				return false;
			}
			SetSourceInfo(imageInfo);
			byte[] data = imageData;
			int left = SourceWidth;
			int top = SourceHeight;
			int right = 0;
			int bottom = 0;
			float progressStep = 35f / SourceHeight;
			float progress = 5f;
			bool topFound = false;
			int rowOffset = 0;
			for (int i = 0; i < SourceHeight; i++) {
				int column = 0;
				int position = rowOffset;
				while (column < left) {
					if (!colorMatcher.MatchesReference(data[position], data[position + 1], data[position + 2])) {
						left = column;
						if (topFound) {
							break;
						}
						top = i;
						topFound = true;
						break;
					}
					column++;
					position += pixelSize;
				}
				int rightColumn = SourceWidth - 1;
				int rightPosition = rowOffset + rightColumn * pixelSize;
				while (rightColumn >= right) {
					if (!colorMatcher.MatchesReference(data[rightPosition], data[rightPosition + 1], data[rightPosition + 2])) {
						right = rightColumn;
						break;
					}
					rightColumn--;
					rightPosition -= pixelSize;
				}
				if (left == 0 && top == 0 && right == SourceWidth && bottom == SourceHeight) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset += SourceStride;
			}
			progressStep = 30f / SourceWidth;
			progress = 40f;
			bool bottomFound = false;
			rowOffset = SourceStride * (SourceHeight - 1);
			for (int i = SourceHeight - 1; i >= 0; i--) {
				int column = 0;
				int position = rowOffset;
				while (column < SourceWidth) {
					if (!colorMatcher.MatchesReference(data[position], data[position + 1], data[position + 2])) {
						bottom = i;
						bottomFound = true;
						break;
					}
					column++;
					position += pixelSize;
				}
				if (bottomFound) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset -= SourceStride;
			}
			if (!ReportProgress(70f, true)) {
				return false;
			}
			return GetCropRectangle(left, top, right, bottom, out rect);
		}

		internal bool ScanRgb48(ImageInfo imageInfo, ref byte[] imageData, out Rectangle rect) {
			rect = default(Rectangle);
			// Each 16-bit component of the pattern is scaled to 0–255 and reduced to 32 levels,
			// and each pixel's three little-endian 16-bit components get the same treatment; a
			// single component in a different level ends the border.
			int redPattern = (int)(borderPattern >> 32 & 65535uL);
			int greenPattern = (int)(borderPattern >> 16 & 65535uL);
			int bluePattern = (int)(borderPattern & 65535uL);
			int redByte = (int)(255f * redPattern / 65535f);
			int greenByte = (int)(255f * greenPattern / 65535f);
			int blueByte = (int)(255f * bluePattern / 65535f);
			byte referenceRed = (byte)(redByte >> 3);
			byte referenceGreen = (byte)(greenByte >> 3);
			byte referenceBlue = (byte)(blueByte >> 3);
			if (!ReportProgress(5, true)) {
				return false;
			}
			SetSourceInfo(imageInfo);
			int pixelSize = 6;
			int left = SourceWidth;
			int top = SourceHeight;
			int right = 0;
			int bottom = 0;
			float progressStep = 35f / SourceHeight;
			float progress = 5f;
			bool topFound = false;
			int rowOffset = 0;
			for (int i = 0; i < SourceHeight; i++) {
				int column = 0;
				int position = rowOffset;
				while (column < left) {
					int red = imageData[position] | imageData[position + 1] << 8;
					int green = imageData[position + 2] | imageData[position + 3] << 8;
					int blue = imageData[position + 4] | imageData[position + 5] << 8;
					byte redLevel;
					redLevel = (byte)(255f * red / 65535f);
					byte greenLevel;
					greenLevel = (byte)(255f * green / 65535f);
					byte blueLevel;
					blueLevel = (byte)(255f * blue / 65535f);
					if (referenceRed != (redLevel >> 3) || referenceGreen != (greenLevel >> 3) || referenceBlue != (blueLevel >> 3)) {
						left = column;
						if (topFound) {
							break;
						}
						top = i;
						topFound = true;
						break;
					}
					column++;
					position += pixelSize;
				}
				int rightColumn = SourceWidth - 1;
				int rightPosition = rowOffset + rightColumn * pixelSize;
				while (rightColumn >= right) {
					int red = imageData[rightPosition] | imageData[rightPosition + 1] << 8;
					int green = imageData[rightPosition + 2] | imageData[rightPosition + 3] << 8;
					int blue = imageData[rightPosition + 4] | imageData[rightPosition + 5] << 8;
					byte redLevel;
					redLevel = (byte)(255f * red / 65535f);
					byte greenLevel;
					greenLevel = (byte)(255f * green / 65535f);
					byte blueLevel;
					blueLevel = (byte)(255f * blue / 65535f);
					if (referenceRed != (redLevel >> 3) || referenceGreen != (greenLevel >> 3) || referenceBlue != (blueLevel >> 3)) {
						right = rightColumn;
						break;
					}
					rightColumn--;
					rightPosition -= pixelSize;
				}
				if (left == 0 && top == 0 && right == SourceWidth && bottom == SourceHeight) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset += SourceStride;
			}
			progressStep = 30f / SourceWidth;
			progress = 40f;
			bool bottomFound = false;
			rowOffset = SourceStride * (SourceHeight - 1);
			for (int i = SourceHeight - 1; i >= 0; i--) {
				int column = 0;
				int position = rowOffset;
				while (column < SourceWidth) {
					int red = imageData[position] | imageData[position + 1] << 8;
					int green = imageData[position + 2] | imageData[position + 3] << 8;
					int blue = imageData[position + 4] | imageData[position + 5] << 8;
					byte redLevel;
					redLevel = (byte)(255f * red / 65535f);
					byte greenLevel;
					greenLevel = (byte)(255f * green / 65535f);
					byte blueLevel;
					blueLevel = (byte)(255f * blue / 65535f);
					if (referenceRed != (redLevel >> 3) || referenceGreen != (greenLevel >> 3) || referenceBlue != (blueLevel >> 3)) {
						bottom = i;
						bottomFound = true;
						break;
					}
					column++;
					position += pixelSize;
				}
				if (bottomFound) {
					break;
				}
				progress += progressStep;
				if (!ReportProgress(progress, true)) {
					return false;
				}
				rowOffset -= SourceStride;
			}
			if (!ReportProgress(70f, true)) {
				return false;
			}
			return GetCropRectangle(left, top, right, bottom, out rect);
		}

		/// <summary>
		/// Widens the inclusive box by the margin, clamps it to the image, and rejects it when
		/// empty or when it already spans the whole image. Example: width 1000, height 800, box
		/// 120,60 to 880,740 and margin 10 give 110,50 to 890,750, so the rectangle is at 110,50
		/// with size 781 by 701.
		/// </summary>
		private bool GetCropRectangle(int left, int top, int right, int bottom, out Rectangle rect) {
			rect = default(Rectangle);
			left -= margin;
			if (left < 0) {
				left = 0;
			}
			top -= margin;
			if (top < 0) {
				top = 0;
			}
			right += margin;
			if (right >= SourceWidth - 1) {
				right = SourceWidth - 1;
			}
			bottom += margin;
			if (bottom >= SourceHeight - 1) {
				bottom = SourceHeight - 1;
			}
			// A box that is inverted, or only one pixel wide or tall, is rejected.
			if (left >= right || top >= bottom) {
				return false;
			}
			// A box covering the whole image would crop nothing, so no rectangle is returned.
			if (left == 0 && right == SourceWidth - 1 && top == 0 && bottom == SourceHeight - 1) {
				return false;
			}
			// right and bottom are inclusive, hence the + 1 in width and height.
			rect = new Rectangle(left, top, right - left + 1, bottom - top + 1);
			return true;
		}

		/// <summary>
		/// Maps the crop's progress of 0–100 onto 70–100: 50 percent becomes 85.
		/// </summary>
		private void CropProcessor_ProgressChanged(object sender, AcquiredImageProcessingProgressEventArgs e) {
			ReportProgress(70f + e.Progress / 100f * 30f, false);
		}
	}
}

/*
 * Replaces the default key using the 36-wide quantizer; for 255 the key is still 0.
 */
namespace AcquiredImageProcessing {
	internal partial class WhiteBorderDetector : BorderColorDetector {
		internal WhiteBorderDetector() : base() {
			defaultColor = ColorHelper.QuantizeComponentAlt(255) << 16 | ColorHelper.QuantizeComponentAlt(255) << 8 | ColorHelper.QuantizeComponentAlt(255);
		}
	}
}

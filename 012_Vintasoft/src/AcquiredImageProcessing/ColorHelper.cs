/*
 * Maps 0–255 components to eight inverted buckets: 255 gives 0, and 0 gives 7.
 */
namespace AcquiredImageProcessing {
	internal partial class ColorHelper {
		internal static int QuantizeComponent(int value) {
			return 7 - value / 32;
		}

		internal static int QuantizeComponentAlt(int value) {
			return 7 - value / 36;
		}
	}
}

/*
 * Holds per-component decoding state for a scan: the component count, an interleaved flag, the
 * decoder array it was given, and four arrays that each have one slot per component.
 */
namespace ColorConversion
{
    using System.Runtime.CompilerServices;

    internal class CoefficientStore
    {
        private int componentCount;
        private int[] componentValues;
        private int[][] componentBuffers;
        private int[] componentOffsets;
        private int[] componentPositions;
        private ScanDecoder[] decoders;
        private bool interleaved;

        /// <summary>
        /// Only the outer componentBuffers array is created here, so each per-component inner
        /// buffer stays null until something assigns it.
        /// </summary>
        internal CoefficientStore(int componentCount, bool interleaved, ScanDecoder[] decoders)
        {
            this.componentCount = componentCount;
            this.interleaved = interleaved;
            this.decoders = decoders;
            this.componentValues = new int[componentCount];
            this.componentBuffers = new int[componentCount][];
            this.componentOffsets = new int[componentCount];
            this.componentPositions = new int[componentCount];
        }

        [SpecialName]
        internal bool IsInterleaved() => 
            this.interleaved;
    }
}

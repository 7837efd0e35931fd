namespace ColorConversion
{
    /// <summary>
    /// What a frame component is built from: its identifier and sampling factors (frame header,
    /// ITU-T T.81 B.2.2), the frame size, its quantization table and the Huffman tables its scan
    /// selects (B.2.3); in an interleaved MCU the component has H x V blocks (A.2.3).
    /// </summary>
    internal class ComponentSpec
    {
        private byte componentId;
        private byte horizontalSampling;
        private byte verticalSampling;
        private ushort width;
        private ushort height;
        private byte quantTableId;
        private byte dcTableId;
        private byte acTableId;

        internal ComponentSpec(byte componentId, byte horizontalSampling, byte verticalSampling, ushort width, ushort height,
            byte quantTableId, byte dcTableId, byte acTableId)
        {
            this.componentId = componentId;
            this.horizontalSampling = horizontalSampling;
            this.verticalSampling = verticalSampling;
            this.width = width;
            this.height = height;
            this.quantTableId = quantTableId;
            this.dcTableId = dcTableId;
            this.acTableId = acTableId;
        }

        internal byte GetComponentId() => componentId;

        internal byte GetHorizontalSampling() => horizontalSampling;

        internal byte GetVerticalSampling() => verticalSampling;

        internal ushort GetWidth() => width;

        internal ushort GetHeight() => height;

        internal byte GetQuantTableId() => quantTableId;

        internal byte GetDcTableId() => dcTableId;

        internal byte GetAcTableId() => acTableId;

        internal byte GetMcuBlocksWide() => horizontalSampling;

        internal byte GetMcuBlocksHigh() => verticalSampling;
    }
}

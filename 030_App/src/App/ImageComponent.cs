namespace App
{
    using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;

    /// <summary>
    /// The components of a codestream.
    /// </summary>
    internal class ComponentData
    {
        internal ImageComponent[] Components;
    }

    /// <summary>
    /// A component as the image and tile size segment describes it.
    /// </summary>
    internal class SizeComponent
    {
        internal int Precision;
        internal int XSubsample;
        internal int YSubsample;
    }

    /// <summary>
    /// A component of the image: its bounds on the reference grid, its coding style, and the
    /// samples to encode.
    /// </summary>
    internal class ImageComponent : SizeComponent
    {
        int _left;
        int _top;
        int _right;
        int _bottom;
        int _index;

        internal ImageComponent(int top, int left, int bottom, int right, byte precision, byte xStep, byte yStep,
            SizeSegment size, ComponentData data, int index)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
            Precision = precision;
            XSubsample = xStep;
            YSubsample = yStep;
            _index = index;
        }

        internal int XStep
        {
            get { return XSubsample; }
        }

        internal int YStep
        {
            get { return YSubsample; }
        }

        internal int Width
        {
            get { return _right - _left; }
        }

        internal int Height
        {
            get { return _bottom - _top; }
        }

        /// <summary>
        /// The samples to encode, [row, column].
        /// </summary>
        internal byte[,] UncompressedData;

        internal int DecompositionLevelCount;

        internal ProgressionOrder ProgressionOrder;

        internal int LayerCount;

        internal void AllocateMemory()
        {
            UncompressedData = new byte[Height, Width];
        }
    }
}

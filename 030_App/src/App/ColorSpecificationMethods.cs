namespace App
{
    /// <summary>
    /// A method of a colour specification box ('colr') of a JP2 header.
    /// </summary>
    internal interface IColorSpecificationMethod
    {
        int Method { get; }
        int Approximation { get; }
    }

    /// <summary>
    /// The enumerated colour space method (METH 1).
    /// </summary>
    internal class EnumeratedColorSpaceMethod : IColorSpecificationMethod
    {
        int _approximation;
        int _colorSpace;

        internal EnumeratedColorSpaceMethod(int approximation, int colorSpace)
        {
            _approximation = approximation;
            _colorSpace = colorSpace;
        }

        public int Method
        {
            get { return 1; }
        }

        public int Approximation
        {
            get { return _approximation; }
        }

        internal int ColorSpace
        {
            get { return _colorSpace; }
        }
    }

    /// <summary>
    /// A restricted or any ICC profile method (METH 2 or 3).
    /// </summary>
    internal class IccProfileMethod : IColorSpecificationMethod
    {
        int _method;
        int _approximation;

        internal IccProfileMethod(int method, int approximation, byte[] profile)
        {
            _method = method;
            _approximation = approximation;
            Profile = profile;
        }

        internal byte[] Profile;

        public int Method
        {
            get { return _method; }
        }

        public int Approximation
        {
            get { return _approximation; }
        }
    }
}

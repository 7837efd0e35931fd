using App;
using Vintasoft.Imaging.Codecs.Jpeg2000;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// An enumerated colour space specification of a JPEG 2000 page.
    /// </summary>
    internal class Jpeg2000EnumeratedColorSpaceSpecification : IJpeg2000ColorSpaceSpecification
    {
        EnumeratedColorSpaceMethod _method;

        internal Jpeg2000EnumeratedColorSpaceSpecification(EnumeratedColorSpaceMethod method)
        {
            _method = method;
        }

        public int SpecificationMethod
        {
            get { return _method.Method; }
        }

        public int ColorSpaceApproximation
        {
            get { return _method.Approximation; }
        }

        public int ColorSpaceType
        {
            get { return _method.ColorSpace; }
        }

        public bool IsProfileDefined
        {
            get { return false; }
        }

        public byte[] GetProfileData()
        {
            return null;
        }
    }

    /// <summary>
    /// The metadata node of an ICC profile of a JPEG 2000 page.
    /// </summary>
    internal class Jpeg2000IccProfileMetadata : MetadataNode
    {
        byte[] _profile;

        internal Jpeg2000IccProfileMetadata(string name, Jpeg2000Page page, int index)
            : base(name, true)
        {
            _profile = page.GetIccProfile(index);
        }

        /// <summary>
        /// Gets the bytes of the profile.
        /// </summary>
        public byte[] ProfileData
        {
            get { return _profile; }
        }
    }
}

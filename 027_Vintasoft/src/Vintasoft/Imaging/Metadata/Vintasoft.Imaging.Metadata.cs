/*
 * Declares read-only views of JPEG 2000 metadata: a brand, source bits per channel and color space
 * specifications. Each specification has plain integer fields, an IsProfileDefined flag and
 * profile bytes fetched through GetProfileData. Three further interfaces let metadata offer
 * Vintasoft binary, Vintasoft XMP or Wang annotations, each with a method to create them.
 */
namespace Vintasoft.Imaging.Metadata
{
    public interface IJpeg2000ColorSpaceSpecification
    {
        int SpecificationMethod { get; }
        int ColorSpaceApproximation { get; }
        int ColorSpaceType { get; }
        bool IsProfileDefined { get; }
        byte[] GetProfileData();
    }
    
    public interface IJpeg2000Metadata
    {
        string Brand { get; }
        IJpeg2000ColorSpaceSpecification[] ColorSpaceSpecifications { get; }
        int[] SourceBitsPerChannels { get; }
    }

    public interface ISupportsVintasoftBinaryAnnotationsMetadata
    {
        VintasoftBinaryAnnotationsMetadata VintasoftBinaryAnnotations { get; }
        void CreateVintasoftBinaryAnnotations();
    }

    public interface ISupportsVintasoftXmpAnnotationsMetadata
    {
        VintasoftXmpAnnotationsMetadata VintasoftXmpAnnotations { get; }
        void CreateVintasoftXmpAnnotations();
    }

    public interface ISupportsWangAnnotationsMetadata
    {
        WangAnnotationsMetadata WangAnnotations { get; }
        void CreateWangAnnotations();
    }
}

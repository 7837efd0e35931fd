/*
 * Contract for types that expose a settable byte-array of annotation data.
 */
namespace App.Resources
{
    interface IAnnotated
    {
        byte[] AnnotationData { get; set; }
    }
}

using System;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// The exception thrown when the encoding of a page is canceled through its progress
    /// controller.
    /// </summary>
    internal class ImagePageEncodingCanceledByUserException : OperationCanceledException
    {
    }
}

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Specifies the error of an image processing command.
    /// </summary>
    internal enum RestartState
    {
        /// <summary>A parameter is null.</summary>
        ParameterIsNull,
        /// <summary>A parameter must be greater than zero.</summary>
        ParameterShouldBeGreaterThanZero,
        /// <summary>A parameter must be an even number.</summary>
        ParameterShouldBeEvenNumber,
        /// <summary>The pixel format is not supported.</summary>
        UnsupportedPixelFormat,
        /// <summary>The indexed pixel format is not supported.</summary>
        UnsupportedIndexedPixelFormat,
        /// <summary>The pixel format of the input image is not supported.</summary>
        InputImageUnsupportedPixelFormat,
        /// <summary>The pixel formats of the input images differ.</summary>
        InputImagePixelFormatMismatch,
        /// <summary>The region of interest lies outside the image.</summary>
        RegionOfInterestOutsideImage,
        /// <summary>The image is not supported.</summary>
        ImageIsNotSupported,
        /// <summary>The output image cannot be created.</summary>
        CanNotCreateOutputImage
    }
}

using System;
using System.IO;
using System.Reflection;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
    /// <summary>
    /// Converts annotations of images to PDF annotations through the annotation converter
    /// (AnnotationConverter of the assembly Vintasoft.Imaging.Annotation.Pdf), which refers to
    /// this assembly and is therefore found at run time.
    /// </summary>
    internal static class AnnotationAppearanceHelper
    {

        #region Fields

        const string ConverterAssemblyName = "Vintasoft.Imaging.Annotation.Pdf";
        const string ConverterTypeName = "Vintasoft.Imaging.Annotation.Pdf.AnnotationConverter";

        static bool _isConverterSearched;
        static MethodInfo _convertMethod;

        #endregion



        #region Methods

        /// <summary>
        /// Returns true if the annotation converter is available.
        /// </summary>
        internal static bool IsSupported()
        {
            return GetConvertMethod() != null;
        }

        /// <summary>
        /// Creates PDF annotations of a page from annotation data of an image.
        /// </summary>
        /// <param name="stream">The annotation data.</param>
        /// <param name="imageResolution">The resolution of the image.</param>
        /// <param name="page">The page.</param>
        /// <returns>The annotations, or null if the converter is not available.</returns>
        internal static PdfAnnotation[] LoadVintasoftAnnotations(Stream stream, Resolution imageResolution, PdfPage page)
        {
            MethodInfo convertMethod = GetConvertMethod();
            if (convertMethod == null)
                return null;
            try
            {
                PdfAnnotation[] annotations = (PdfAnnotation[])convertMethod.Invoke(null, new object[] { stream, imageResolution, page });
                if (annotations != null)
                {
                    foreach (PdfAnnotation annotation in annotations)
                        annotation.IsIxbevelSoftAnnotationAppearance = true;
                }
                return annotations;
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
        }

        static MethodInfo GetConvertMethod()
        {
            lock (typeof(AnnotationAppearanceHelper))
            {
                if (!_isConverterSearched)
                {
                    _isConverterSearched = true;
                    Assembly assembly = AssemblyLoader.LoadAssembly(ConverterAssemblyName);
                    Type converterType = assembly == null ? null : assembly.GetType(ConverterTypeName);
                    if (converterType != null)
                        _convertMethod = converterType.GetMethod("ConvertToPdfAnnotations",
                            new Type[] { typeof(Stream), typeof(Resolution), typeof(PdfPage) });
                }
                return _convertMethod;
            }
        }

        #endregion

    }
}

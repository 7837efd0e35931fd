namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// The table of the annotation library's own texts (messages); the texts are not in the first
    /// commit, so every entry is an empty string.
    /// </summary>
    internal static class AnnotationResources
    {

        internal static string CtorWithoutParams
        {
            get { return string.Empty; }
        }

        internal static string AnnotationDataController_IndexIsInvalid
        {
            get { return string.Empty; }
        }

        internal static string AnnotatedImagePrintDocument_AnnotationDataControllerIsNull
        {
            get { return string.Empty; }
        }

    }
}

namespace App.Fonts
{
    /// <summary>
    /// Contains the texts of the figure view classes. The texts are not part of the sources: each
    /// member returns an empty string.
    /// </summary>
    internal static class PdfStringResources
    {
        internal static string CannotCreateViewExceptionMessageFormat() => string.Empty;
        internal static string ClassCannotBeAbstract() => string.Empty;
        internal static string ConstructorIsNotDefinedFormat() => string.Empty;
        internal static string FigureMustHaveConstructorCodeString() => string.Empty;
        internal static string FigureTypeMustBeChildOfClass() => string.Empty;
        internal static string FigureTypeMustBeDefined() => string.Empty;
        internal static string FigureViewMustBeDefined() => string.Empty;
        internal static string TypeMustBeChildOfClass() => string.Empty;
    }
}

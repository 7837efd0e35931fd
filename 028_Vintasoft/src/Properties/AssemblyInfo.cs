using System.Runtime.CompilerServices;

// Tools (internal) is used by the annotated PDF printing of Vintasoft.Imaging.Annotation.Pdf (023).
[assembly: InternalsVisibleTo("Vintasoft.Imaging.Annotation.Pdf")]

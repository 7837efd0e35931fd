namespace Vintasoft.Imaging
{
    /// <summary>
    /// The table of the texts of the exceptions of the library. The texts are hidden; these
    /// members carry none (they return an empty string).
    /// </summary>
    internal static partial class ExceptionMessages
    {

        internal static string MetadataNodeIsReadonly
        {
            get { return string.Empty; }
        }

    }
}

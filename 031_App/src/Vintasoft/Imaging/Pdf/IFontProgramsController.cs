using System.IO;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Defines methods that must be implemented in the class that provides
    /// font programs.
    /// </summary>
    public interface IFontProgramsController
    {
        /// <summary>
        /// Obtains the stream that contains TrueType font program.
        /// </summary>
        /// <param name="fontName">Name of the font.</param>
        /// <returns>The stream that contains TrueType font program.</returns>
        Stream GetTrueTypeFontProgram(string fontName);

        /// <summary>
        /// Obtains the stream that contains CIDFontType0 font program.
        /// </summary>
        /// <param name="fontName">Name of the font.</param>
        /// <returns>The stream that contains CIDFontType0 font program.</returns>
        Stream GetCIDFontProgram(string fontName);
    }
}

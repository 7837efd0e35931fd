using App.Text;
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.Fonts
{
    /// <summary>
    /// Performs a conversion of TrueType font program to Compact Font Format (CFF) font program.
    /// </summary>
    public class TrueTypeToCffFontProgramConverter : ProcessingCommand<PdfFontProcessingParams>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TrueTypeToCffFontProgramConverter"/> class.
        /// </summary>
        public TrueTypeToCffFontProgramConverter()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Defaults to true, so outlines are scaled unless this is turned off before Execute.
        /// </summary>
        bool scaleCharOutlineToDefaultCoordinateSpace = true;
        /// <summary>
        /// Gets or sets a value indicating whether outline of each character
        /// in the new font program should be scaled to default coordinate space of PDF document.
        /// </summary>
        /// <value>
        /// <b>True</b> - character outline should be scaled to default coordinate space of PDF document;<br />
        /// <b>False</b> - character outline should not be scaled to default coordinate space of PDF document.
        /// </value>
        public bool ScaleCharOutlineToDefaultCoordinateSpace
        {
            get
            {
                return scaleCharOutlineToDefaultCoordinateSpace;
            }
            set
            {
                scaleCharOutlineToDefaultCoordinateSpace = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether command can
        /// be executed concurrently from multiple threads.
        /// </summary>
        /// <value>
        /// <b>True</b> - command can be executed concurrently from multiple threads;<br />
        /// <b>False</b> - command cannot be executed concurrently from multiple threads.
        /// </value>
        public override bool IsMultithreadingSupported
        {
            get
            {
                // The command reports itself as safe for concurrent execution. The scaling flag is
                // its only state.
                return true;
            }
        }

        /// <summary>
        /// Gets the command name.
        /// </summary>
        /// <value>The command name.</value>
        public override string Name
        {
            get
            {
                return StringTable.GetEncodedText116();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether this command can process <see cref="PdfFontProcessingParams"/> instance.
        /// </summary>
        /// <param name="target">A target.</param>
        /// <returns>
        /// <b>True</b> - command can be applied to <see cref="PdfFontProcessingParams"/> instance;<br />
        /// <b>False</b> - command cannot be applied to <see cref="PdfFontProcessingParams"/> instance.
        /// </returns>
        public override bool CanApplyTo(PdfFontProcessingParams target)
        {
            PdfFont info = target.Font;
            SimpleFont trueTypeFont = info as SimpleFont;
            // Only simple fonts whose detected program kind is TrueType qualify. FontProgramType
            // is set as a side effect of font program extraction.
            if (trueTypeFont != null && trueTypeFont.FontProgramType == FontFlagKind.TrueType)
            {
                // For fonts that are not fully defined, outside Symbol and ZapfDingbats, and with
                // a supported encoding, the program is inspected and composite programs are
                // rejected. Every other TrueType simple font is accepted without extraction.
                if (!info.IsFullyDefined &&
                    info.StandardFontType != PdfStandardFontType.Symbol &&
                    info.StandardFontType != PdfStandardFontType.ZapfDingbats &&
                    (info.Encoding != null) &&
                    info.Encoding.IsTrueTypeFontEncodingSupported())
                {
                    // get font program
                    FontProgramBase fontProgram = FontProgramLoader.ExtractFontProgram(info);

                    // These casts assume extraction returned a FontDescriptor. A null or different
                    // result makes the next line throw, rather than returning false.
                    FontDescriptor trueTypeFontProgram = fontProgram as FontDescriptor;
                    FontProgramDescriptor programDescriptor = trueTypeFontProgram.GetFontProgram().ProgramDescriptor;

                    if (programDescriptor.IsComposite())
                    {
                        // if font program is composite
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes the command on the passed target object.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="processingState">The processing state object that is associated with <see cref="ProcessingResult"/>.</param>
        /// <returns>The result of command processing.</returns>
        public override ProcessingResult Execute(PdfFontProcessingParams target, ProcessingState processingState)
        {
            try
            {
                PdfDocument document = target.Font.Document;
                // The conversion replaces the font program in the document. The flag decides
                // whether outlines are rescaled to the default PDF coordinate space.
                document.FontManager.ConvertTrueTypeFontProgramToCffFontProgram(
                    target.Font, scaleCharOutlineToDefaultCoordinateSpace);

                // Fonts are reloaded so that the target reflects the converted program before the
                // result is returned.
                target.ReloadFonts();
                return new ProcessingTargetChangedResult(this, target);
            }
            catch (Exception ex)
            {
                // Any failure becomes an error result instead of propagating, so batch processing
                // can continue with other fonts.
                return new ProcessingErrorResult(this, target, ex);
            }
        }

        #endregion
    }
}

/*
 * Fills in missing gray or CMYK default color spaces in a content stream's resources with
 * ICC-based color spaces. It finds the catalog's default color space entry for the configured
 * color type and reads the color space from that entry's ICC header; this choice decides which
 * resource slots are checked. A slot needs fixing when it is unset or names no ICC profile. The
 * warning analyzer fills the gray slot and the default analyzer fills the CMYK slot. Each Execute
 * call makes at most one replacement and returns a ProcessingTargetChangedResult; if nothing
 * changes it returns null.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;
// using Vintasoft.Imaging.Pdf.Tree.Shadings; (no type of this build stands in this namespace)
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Processing;

namespace App.Text
{
    /// <summary>
    /// Default color spaces of content stream's resources do not reference a color profile. The fix-up can change the default color spaces of the resources.
    /// </summary>
    internal class PdfColorSpaceFixupCommand
        : ProcessingCommand<PdfContentStreamProcessingParams>
    {
        #region Fields

        /// <summary>
        /// Passed to the catalog lookup of the default color space entry, and formatted into the
        /// command name.
        /// </summary>
        string colorTypeString;
        /// <summary>
        /// Its result fills the CMYK slot in both the DeviceCmyk and DeviceRgb branches.
        /// </summary>
        Analyzer<PdfDocument, PdfIccBasedColorSpace> defaultIccBasedColorSpaceAnalyzer;
        /// <summary>
        /// Its result fills the gray slot in both the DeviceGray and DeviceRgb branches.
        /// </summary>
        Analyzer<PdfDocument, PdfIccBasedColorSpace> warningIccBasedColorSpaceAnalyzer;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfColorSpaceFixupCommand"/> class.
        /// </summary>
        /// <param name="colorTypeString">A color type.</param>
        /// <param name="defaultIccBasedColorSpaceAnalyzer">Analyzer that return the default ICC-based color profile.</param>
        /// <param name="warningIccBasedColorSpaceAnalyzer">Analyzer that return the warning ICC-based color profile.</param>
        internal PdfColorSpaceFixupCommand
        (string colorTypeString,
         Analyzer<PdfDocument, PdfIccBasedColorSpace> defaultIccBasedColorSpaceAnalyzer,
         Analyzer<PdfDocument, PdfIccBasedColorSpace> warningIccBasedColorSpaceAnalyzer)
        {
            this.colorTypeString = colorTypeString;
            this.defaultIccBasedColorSpaceAnalyzer = defaultIccBasedColorSpaceAnalyzer;
            this.warningIccBasedColorSpaceAnalyzer = warningIccBasedColorSpaceAnalyzer;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                // The display name depends on colorTypeString, so each color type gets its own
                // command name.
                return string.Format(StringTable.DecodeText3253(),
                    colorTypeString);
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Executes the command for the specified content stream.
        /// </summary>
        /// <param name="target">The target content stream.</param>
        /// <param name="processingState">Processing state.</param>
        /// <returns>
        /// The processing result.
        /// </returns>
        public override ProcessingResult Execute(PdfContentStreamProcessingParams target,
            ProcessingState processingState)
        {
            // Without a resources dictionary there is no slot to set, so null is returned to
            // report no change.
            PdfResources resources = target.TreeNode.GetResources();
            if (resources == null)
                return null;

            PdfDocument document = target.TreeNode.Document;
            // A missing entry or a missing ICC header gives no color space to branch on, and null
            // is returned.
            PdfResourceEntry colorSpaceEntry = PdfResourceLookup.GetDefaultColorSpaceEntry(document.Catalog, colorTypeString);
            if (colorSpaceEntry == null)
                return null;
            if (colorSpaceEntry.IccHeader == null)
                return null;

            // The branch follows the ICC header's color space, not what the resources already
            // hold. For example, a DeviceCmyk header checks only the CMYK slot, even when the gray
            // slot is empty.
            PdfColorSpace colorSpace = PdfColorSpace.GetColorSpace(colorSpaceEntry.IccHeader.ColorSpace);
            if (colorSpace == PdfColorSpace.DeviceGray)
            {
                // A slot that is set but names no ICC profile is treated the same as an empty slot
                // and gets replaced.
                if (resources.GrayColorSpace == null || PdfColorSpace.GetReferencedIccProfile(resources.GrayColorSpace) == null)
                {
                    AnalyzerResult<PdfIccBasedColorSpace> newColorSpace = (AnalyzerResult<PdfIccBasedColorSpace>)warningIccBasedColorSpaceAnalyzer.Execute(document, processingState);
                    // A null analyzer result leaves the slot unchanged, and control falls through
                    // to the final return null.
                    if (newColorSpace != null)
                    {
                        resources.SetGrayColorSpace(newColorSpace.Value);
                        return new ProcessingTargetChangedResult(this, target);
                    }
                }
            }
            else if (colorSpace == PdfColorSpace.DeviceCmyk)
            {
                if (resources.CmykColorSpace == null || PdfColorSpace.GetReferencedIccProfile(resources.CmykColorSpace) == null)
                {
                    AnalyzerResult<PdfIccBasedColorSpace> newColorSpace = (AnalyzerResult<PdfIccBasedColorSpace>)defaultIccBasedColorSpaceAnalyzer.Execute(document, processingState);
                    if (newColorSpace != null)
                    {
                        resources.SetCmykColorSpace(newColorSpace.Value);
                        return new ProcessingTargetChangedResult(this, target);
                    }
                }
            }
            else if (colorSpace == PdfColorSpace.DeviceRgb)
            {
                // The gray slot is checked first. If it is replaced, the method returns before
                // reaching the CMYK check, so the CMYK slot is handled on a later call. It is
                // handled in the same call only when gray needed no change or its analyzer gave
                // nothing.
                if (resources.GrayColorSpace == null || PdfColorSpace.GetReferencedIccProfile(resources.GrayColorSpace) == null)
                {
                    AnalyzerResult<PdfIccBasedColorSpace> newColorSpace = (AnalyzerResult<PdfIccBasedColorSpace>)warningIccBasedColorSpaceAnalyzer.Execute(document, processingState);
                    if (newColorSpace != null)
                    {
                        resources.SetGrayColorSpace(newColorSpace.Value);
                        return new ProcessingTargetChangedResult(this, target);
                    }
                }

                // This check runs only when the gray step above made no change.
                if (resources.CmykColorSpace == null || PdfColorSpace.GetReferencedIccProfile(resources.CmykColorSpace) == null)
                {
                    AnalyzerResult<PdfIccBasedColorSpace> newColorSpace = (AnalyzerResult<PdfIccBasedColorSpace>)defaultIccBasedColorSpaceAnalyzer.Execute(document, processingState);
                    if (newColorSpace != null)
                    {
                        resources.SetCmykColorSpace(newColorSpace.Value);
                        return new ProcessingTargetChangedResult(this, target);
                    }
                }
            }
            // Reached when no slot needed fixing, the analyzer gave no replacement, or the
            // header's color space is not gray, CMYK or RGB.
            return null;
        }


        #endregion
    }
}

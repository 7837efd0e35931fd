using System.Reflection;

using App.Text;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
// using Vintasoft.Imaging.Pdf.Tree.Actions; (no type of this build stands in this namespace)
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
// using Vintasoft.Imaging.Pdf.Tree.ExtendedGraphicsStates; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.FilterData; (no type of this build stands in this namespace)
using Vintasoft.Imaging.Pdf.Tree.Fonts;
// using Vintasoft.Imaging.Pdf.Tree.Fonts.CMap; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Fonts.Cff; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Fonts.Encodings; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Fonts.TrueType; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.FormFields; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.FunctionBasedShadings; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Halftones; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.GraphicsObjects; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Interactive; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.References; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Shadings; (no type of this build stands in this namespace)
using Vintasoft.Imaging.Processing;
// using Vintasoft.Imaging.Pdf.Tree.FunctionBasedShadings.Functions; (no type of this build stands in this namespace)

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Removes unused named resources in PDF document pages.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfDocumentRemoveUnusedNamedResourcesCommand : PdfDocumentConverter
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentRemoveUnusedNamedResourcesCommand"/> class.
        /// </summary>
        public PdfDocumentRemoveUnusedNamedResourcesCommand()
            : base(StringTable.DecodeText3293(), new IProcessingCommand<PdfDocument>[] {
                new PdfDocumentProcessingTree(StringTable.DecodeText3303(),
                new IProcessingCommandInfo[] {
                    new PdfPageRemoveUnusedNamedResourcesCommand(),
                    new PdfFormXObjectRemoveUnusedResourcesCommand()
                })}) { }

        #endregion

    }
}

using System.Reflection;

using App.Text;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Actions;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Pdf.Tree.ExtendedGraphicsStates;
using Vintasoft.Imaging.Pdf.Tree.FilterData;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Tree.Fonts.CMap;
using Vintasoft.Imaging.Pdf.Tree.Fonts.Cff;
using Vintasoft.Imaging.Pdf.Tree.Fonts.Encodings;
using Vintasoft.Imaging.Pdf.Tree.Fonts.TrueType;
using Vintasoft.Imaging.Pdf.Tree.FormFields;
using Vintasoft.Imaging.Pdf.Tree.FunctionBasedShadings;
using Vintasoft.Imaging.Pdf.Tree.Halftones;
using Vintasoft.Imaging.Pdf.Tree.GraphicsObjects;
using Vintasoft.Imaging.Pdf.Tree.Interactive;
using Vintasoft.Imaging.Pdf.Tree.References;
using Vintasoft.Imaging.Pdf.Tree.Shadings;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf.Tree.FunctionBasedShadings.Functions;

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

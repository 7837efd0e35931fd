using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Processing.Analyzers;

using App.Text;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Tree of processing commands that is used for processing of <see cref="PdfDocument"/>.
    /// </summary>
    public class PdfDocumentProcessingTree : ProcessingCommandTree<PdfDocument>
    {

        #region Fields

        /// <summary>
        /// Progress steps weight.
        /// </summary>
        float[] progressStepsWeight;

        /// <summary>
        /// A content stream tree with no commands of its own, kept only as a helper. Support checks
        /// that fall through here are delegated to it, and content stream commands are built by it.
        /// </summary>
        PdfContentStreamProcessingTree pdfContentStreamProcessingTree =
            new PdfContentStreamProcessingTree(null, new IProcessingCommandInfo[0]);

        /// <summary>
        /// Becomes true after the first tree build and is never reset in the code shown, so
        /// progressStepsWeight is written only once per instance.
        /// </summary>
        bool progressStepsWeigthIsInitialized = false;

        /// <summary>
        /// The value is stored here only and is not read anywhere else in this file.
        /// </summary>
        int nestingLevel;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentProcessingTree"/> class.
        /// </summary>
        /// <param name="name">Name of processing.</param>
        /// <param name="processingCommands">The parameters of processing.</param>
        public PdfDocumentProcessingTree(string name, params IProcessingCommandInfo[] processingCommands)
            : base(name, processingCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentProcessingTree"/> class.
        /// </summary>
        /// <param name="name">Name of processing.</param>
        /// <param name="processingCommands">The parameters of processing.</param>
        public PdfDocumentProcessingTree(string name, IEnumerable<IProcessingCommandInfo> processingCommands)
            : base(name, processingCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentProcessingTree"/> class.
        /// </summary>
        /// <param name="processingCommands">The parameters of processing.</param>
        public PdfDocumentProcessingTree(params IProcessingCommandInfo[] processingCommands)
            : this(StringTable.DecodeText3303(), processingCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentProcessingTree"/> class.
        /// </summary>
        /// <param name="processingCommands">The parameters of processing.</param>
        public PdfDocumentProcessingTree(IEnumerable<IProcessingCommandInfo> processingCommands)
            : this(StringTable.DecodeText3303(), processingCommands)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the nesting level.
        /// </summary>
        internal int NestingLevel
        {
            get
            {
                return nestingLevel;
            }
            set
            {
                nestingLevel = value;
            }
        }

        #endregion



        #region Methods

        #region CreateProcessingTree

        /// <summary>
        /// Builds processing tree that is used for processing of <see cref="PdfDocument"/>.
        /// </summary>
        /// <param name="processingCommands">Processing params.</param>
        /// <returns>List of root processing commands.</returns>
        public override List<IProcessingCommand<PdfDocument>> BuildProcessingTree(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            // The root list also sets progressStepsWeight the first time it is built.
            return GetPdfDocumentProcessingCommands(processingCommands);
        }

        /// <summary>
        /// Returns a value indicating whether this instance supports the specified processing command.
        /// </summary>
        /// <param name="processingCommand">Processing command info.</param>
        /// <returns>
        /// <b>true</b> if this instance supports the specified processing command; otherwise, <b>false</b>.
        /// </returns>
        public override bool GetIsProcessingCommandSupported(IProcessingCommandInfo processingCommand)
        {
            // if processing command is supported by parent instance
            if (base.GetIsProcessingCommandSupported(processingCommand))
                return true;

            // Each check below must mirror a GetCommands call in the builder methods. If a target
            // type is accepted here but never collected, the command is reported as supported yet
            // does nothing.
            if (processingCommand is IProcessingCommand<PdfDocumentCatalog>)
                return true;

            if (processingCommand is IProcessingCommand<PdfOptionalContentProperties>)
                return true;

            if (processingCommand is IProcessingCommand<PdfIndirectObject>)
                return true;
            if (processingCommand is IProcessingCommand<PdfStream>)
                return true;
            if (processingCommand is IProcessingCommand<PdfString>)
                return true;
            if (processingCommand is IProcessingCommand<PdfIntegerNumber>)
                return true;

            if (processingCommand is IProcessingCommand<PdfRealNumber>)
                return true;
            if (processingCommand is IProcessingCommand<PdfDictionary>)
                return true;
            if (processingCommand is IProcessingCommand<PdfArray>)
                return true;
            if (processingCommand is IProcessingCommand<PdfName>)
                return true;
            if (processingCommand is IProcessingCommand<PdfBoolean>)
                return true;
            if (processingCommand is IProcessingCommand<PdfBasicObject>)
                return true;

            if (processingCommand is IProcessingCommand<PdfXmpMetadata>)
                return true;
            if (processingCommand is IProcessingCommand<PdfTreeNodeBase>)
                return true;
            if (processingCommand is IProcessingCommand<PdfTransparencyGroupAttributes>)
                return true;
            if (processingCommand is IProcessingCommand<PdfImageResource>)
                return true;
            if (processingCommand is IProcessingCommand<PdfMetadataResource>)
                return true;
            if (processingCommand is IProcessingCommand<PdfFormXObjectResource>)
                return true;
            if (processingCommand is IProcessingCommand<PdfEmbeddedFile>)
                return true;
            if (processingCommand is IProcessingCommand<PdfGraphicsStateParameters>)
                return true;
            if (processingCommand is IProcessingCommand<PdfAction>)
                return true;
            if (processingCommand is IProcessingCommand<PdfNamedAction>)
                return true;
            if (processingCommand is IProcessingCommand<PdfPage>)
                return true;
            if (processingCommand is IProcessingCommand<PdfAnnotation>)
                return true;
            if (processingCommand is IProcessingCommand<PdfWidgetAnnotation>)
                return true;

            if (processingCommand is IProcessingCommand<PdfFontProcessingParams>)
                return true;
            if (processingCommand is IProcessingCommand<PdfFont>)
                return true;
            if (processingCommand is IProcessingCommand<PdfColorSpace>)
                return true;
            if (processingCommand is IProcessingCommand<PdfDeviceNColorSpace>)
                return true;
            if (processingCommand is IProcessingCommand<PdfDocumentInteractiveForm>)
                return true;
            if (processingCommand is IProcessingCommand<PdfInteractiveFormField>)
                return true;
            if (processingCommand is IProcessingCommand<PdfInteractiveFormSignatureField>)
                return true;
            if (processingCommand is IProcessingCommand<PdfContentStreamProcessingParams>)
                return true;

            if (processingCommand is IProcessingCommand<PdfContentStreamResourcesProcessingParams>)
                return true;
            if (processingCommand is IProcessingCommand<PdfEmbeddedFileSpecification>)
                return true;
            if (processingCommand is IProcessingCommand<PdfSignatureInformation>)
                return true;
            if (processingCommand is IProcessingCommand<PdfOptionalContentConfiguration>)
                return true;
            if (processingCommand is IProcessingCommand<PdfImageResourceAsImageDecoderProcessingParams>)
                return true;

            // Anything not matched above is considered supported only if the content stream tree
            // accepts it. This lets commands aimed at content stream internals reach the content
            // stream stage.
            return pdfContentStreamProcessingTree.GetIsProcessingCommandSupported(processingCommand);
        }

        /// <summary>
        /// Returns weights of progress steps.
        /// </summary>
        /// <returns>
        /// Weights of progress steps.
        /// </returns>
        protected override float[] GetProgressStepsWeight()
        {
            // This is null when the first build added no stage.
            return progressStepsWeight;
        }

        /// <summary>
        /// Returns processing commands for processing of specified <see cref="PdfDocument"/> subobjects.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The commands for processing of <see cref="PdfDocument"/> subobjects.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfDocument>> GetPdfDocumentProcessingCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfDocument>> result = new List<IProcessingCommand<PdfDocument>>();

            // conversion of PDF document
            List<IProcessingCommand<PdfDocument>> pdfDocumentCommands = GetCommands<PdfDocument>(processingCommands);
            // One weight is added for each command appended to result, in the same order.
            // GetProgressStepsWeight relies on the two lists matching index by index, so any new
            // stage must add its command and its weight together.
            List<int> progressBarSteps = new List<int>();
            if (pdfDocumentCommands.Count > 0)
            {
                // Commands that target the whole document are grouped into one composite step with
                // weight 2.
                result.Add(ProcessingHelper.CreateCompositeProcessing(StringTable.DecodeText1694(), pdfDocumentCommands.ToArray()));
                progressBarSteps.Add(2);
            }

            // analysis of objects that are contained in PDF document
            List<IProcessingCommand<PdfObjectTarget>> pdfObjectTargetCommands = GetPdfObjectTargetProcessingCommands(processingCommands);
            if (pdfObjectTargetCommands.Count > 0)
            {
                // The analyzer converts the document into PdfObjectTarget, so these commands
                // receive the objects found in the document rather than the document itself.
                result.Add(CompositeProcessingCommand<PdfDocument>.ConvertTarget(
                    StringTable.DecodeText1704(), new PdfObjectTargetAnalyzer(), pdfObjectTargetCommands.ToArray()));
                progressBarSteps.Add(2);
            }

            // processing of PDF document catalog
            List<IProcessingCommand<PdfDocumentCatalog>> pdfDocumentCatalogCommands = GetPdfDocumentCatalogProcessingCommands(processingCommands);
            if (pdfDocumentCatalogCommands.Count > 0)
            {
                // The catalog analyzer supplies the catalog as the target. Its stage is weighted
                // 5.
                result.Add(CompositeProcessingCommand<PdfDocument>.ConvertTarget(
                    StringTable.DecodeText1714(), new PdfDocumentCatalogAnalyzer(), pdfDocumentCatalogCommands.ToArray()));
                progressBarSteps.Add(5);
            }

            // processing of PDF indirect objects
            List<IProcessingCommand<PdfIndirectObject>> pdfIndirectObjectCommands = GetPdfIndirectObjectProcessingCommands(processingCommands);
            if (pdfIndirectObjectCommands.Count > 0)
            {
                result.Add(new PdfIndirectObjectCommand(StringTable.DecodeText1724(), pdfIndirectObjectCommands));
                // Indirect-object processing visits every object in the document, so it gets the
                // heaviest weight together with the font and content stream stages.
                progressBarSteps.Add(30);
            }

            // processing of all tree node types
            List<IProcessingCommand<PdfTreeNodeBase>> pdfTreeNodeBaseCommands = GetPdfTreeNodeBaseProcessingCommands(processingCommands);
            if (pdfTreeNodeBaseCommands.Count > 0)
            {
                result.Add(new PdfTreeNodeCommand(StringTable.DecodeText1734(), pdfTreeNodeBaseCommands));
                progressBarSteps.Add(5);
            }

            // processing of PDF pages
            List<IProcessingCommand<PdfPage>> pdfPageCommands = GetPdfPageProcessingCommands(processingCommands);
            if (pdfPageCommands.Count > 0)
            {
                result.Add(new PdfPageProcessingCommandExecutor(StringTable.DecodeText1744(), pdfPageCommands));
                progressBarSteps.Add(3);
            }

            // processing of PDF fonts
            List<IProcessingCommand<PdfFontProcessingParams>> pdfFontProcessingParamsCommands = GetPdfFontProcessingParamsProcessingCommands(processingCommands);
            if (pdfFontProcessingParamsCommands.Count > 0)
            {
                // This uses the same name string as the PdfFont step inside
                // GetPdfFontProcessingParamsProcessingCommands.
                result.Add(new PdfFontProcessingCommandExecutor(StringTable.DecodeText1514(), pdfFontProcessingParamsCommands));
                // Font processing is weighted 25, the same as content streams, to reflect its
                // relative cost in the progress bar.
                progressBarSteps.Add(25);
            }

            // processing of PDF interactive forms
            List<IProcessingCommand<PdfDocumentInteractiveForm>> pdfDocumentInteractiveFormCommands = GetPdfDocumentInteractiveFormProcessingCommands(processingCommands);
            if (pdfDocumentInteractiveFormCommands.Count > 0)
            {
                // The interactive form analyzer supplies the form as the target, and its
                // field-level commands are nested inside it.
                result.Add(CompositeProcessingCommand<PdfDocument>.ConvertTarget(
                    StringTable.DecodeText1754(), new PdfDocumentInteractiveFormAnalyzer(),
                    pdfDocumentInteractiveFormCommands.ToArray()));
                progressBarSteps.Add(3);
            }
            
            // processing of PDF content streams (pages, appearance streams)
            List<IProcessingCommand<PdfContentStreamProcessingParams>> pdfContentStreamProcessingParamsCommands = GetPdfContentStreamProcessingParamsCommands(processingCommands);
            if (pdfContentStreamProcessingParamsCommands.Count > 0)
            {
                // Commands for content streams come from pdfContentStreamProcessingTree, so its
                // own support rules decide what appears here.
                result.Add(new PdfContentStreamCommand(StringTable.DecodeText1764(), pdfContentStreamProcessingParamsCommands));
                progressBarSteps.Add(25);
            }
            
            // if progress steps weigth is NOT initialized
            if (!progressStepsWeigthIsInitialized)
            {
                // If no stage was added, the weights stay null and the result list is empty.
                if (progressBarSteps.Count == 0)
                {
                    progressStepsWeight = null;
                }
                else
                {
                    // calculate the optimized progress steps weigth
                    progressStepsWeight = CalculateProgressStepsWeight(progressBarSteps);
                }

                // Set on both branches, so a first build with no commands also fixes the weights
                // at null for this instance.
                progressStepsWeigthIsInitialized = true;
            }

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="Vintasoft.Imaging.Pdf.Tree.PdfContentStreamXObject"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfContentStreamProcessingParams>> GetPdfContentStreamProcessingParamsCommands(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            // The delegated tree decides which content stream commands are produced.
            return pdfContentStreamProcessingTree.BuildProcessingTree(processingCommands);
        }

        /// <summary>
        /// Returns processing commands for processing of objects that are contained in PDF document.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        List<IProcessingCommand<PdfObjectTarget>> GetPdfObjectTargetProcessingCommands(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfObjectTarget>> result = new List<IProcessingCommand<PdfObjectTarget>>();
            // Commands aimed directly at PdfObjectTarget run before the basic-object command that
            // is appended after them.
            result.AddRange(GetCommands<PdfObjectTarget>(processingCommands));

            // add processing command for processing of basic objects
            List<IProcessingCommand<PdfBasicObject>> pdfBasicObjectCommands = GetPdfBasicObjectProcessingCommands(processingCommands);
            // Basic-object commands are built here and again in
            // GetPdfIndirectObjectProcessingCommands. If both stages are present, the same
            // basic-object commands run once in each stage.
            if (pdfBasicObjectCommands.Count > 0)
                result.Add(new PdfBasicObjectCommand(StringTable.DecodeText1674(), pdfBasicObjectCommands));

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfDocumentCatalog"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfDocumentCatalog>> GetPdfDocumentCatalogProcessingCommands(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            // The list returned by GetCommands is extended in place with the optional content
            // step.
            List<IProcessingCommand<PdfDocumentCatalog>> result = GetCommands<PdfDocumentCatalog>(processingCommands);

            // Optional content properties are reached through the catalog.
            // PdfOptionalContentAnalyzer extracts them as a value and then runs the grouped
            // commands on that value.
            List<IProcessingCommand<PdfOptionalContentProperties>> ocPropertiesCommands = GetCommands<PdfOptionalContentProperties>(processingCommands);
            // Added only when at least one command exists, so an empty composite never becomes a
            // step.
            if (ocPropertiesCommands.Count > 0)
                result.Add(ProcessingHelper.CreateValueProcessing(
                    StringTable.DecodeText1684(),
                    new PdfOptionalContentAnalyzer(),
                    ProcessingHelper.CreateCompositeProcessing(
                    ocPropertiesCommands.ToArray())));

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfIndirectObject"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfIndirectObject>> GetPdfIndirectObjectProcessingCommands(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfIndirectObject>> result = new List<IProcessingCommand<PdfIndirectObject>>();
            // add processing command for processing of PDF indirect objects
            result.AddRange(GetCommands<PdfIndirectObject>(processingCommands));

            // add processing command for processing of basic objects
            List<IProcessingCommand<PdfBasicObject>> pdfBasicObjectCommands = GetPdfBasicObjectProcessingCommands(processingCommands);
            // Basic objects are wrapped so that they run for the values held by indirect objects,
            // and they come after the direct indirect-object commands.
            if (pdfBasicObjectCommands.Count > 0)
                result.Add(new PdfBasicObjectCommand(StringTable.DecodeText1674(), pdfBasicObjectCommands));

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfBasicObject"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfBasicObject>> GetPdfBasicObjectProcessingCommands(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            // Generic PdfBasicObject commands come first. Each typed command below is wrapped with
            // a cast, so it only sees objects of its own type.
            List<IProcessingCommand<PdfBasicObject>> result = new List<IProcessingCommand<PdfBasicObject>>();
            // add processing command for processing of all objects that are contained in PDF document
            result.AddRange(GetCommands<PdfBasicObject>(processingCommands));
            
            // add processing command for PDF streams
            AddCommandWithTypeCast<PdfStream, PdfBasicObject>(
                StringTable.DecodeText1553(), processingCommands, result);
            
            // add processing command for PDF strings
            AddCommandWithTypeCast<PdfString, PdfBasicObject>(
                StringTable.DecodeText1563(), processingCommands, result);
            
            // add processing command for PDF names
            AddCommandWithTypeCast<PdfName, PdfBasicObject>(
                StringTable.DecodeText1573(), processingCommands, result);
            
            // add processing command for PDF integer numbers
            AddCommandWithTypeCast<PdfIntegerNumber, PdfBasicObject>(
                StringTable.DecodeText1583(), processingCommands, result);
            
            // add processing command for PDF real numbers
            AddCommandWithTypeCast<PdfRealNumber, PdfBasicObject>(
                StringTable.DecodeText1593(), processingCommands, result);

            // add processing command for PDF dictionaries
            AddCommandWithTypeCast<PdfDictionary, PdfBasicObject>(
                StringTable.DecodeText1603(), processingCommands, result);
            
            // add processing command for PDF arrays
            AddCommandWithTypeCast<PdfArray, PdfBasicObject>(
                StringTable.DecodeText1613(), processingCommands, result);
            
            // add processing command for PDF boolean values
            AddCommandWithTypeCast<PdfBoolean, PdfBasicObject>(
                StringTable.DecodeText1623(), processingCommands, result);

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="Vintasoft.Imaging.Pdf.Tree.PdfTreeNodeBase"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfTreeNodeBase>> GetPdfTreeNodeBaseProcessingCommands(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            // Generic tree node commands come first. Typed commands follow and apply only to nodes
            // of the matching type.
            List<IProcessingCommand<PdfTreeNodeBase>> result = new List<IProcessingCommand<PdfTreeNodeBase>>();
            // add processing command for processing of all objects that are contained in PDF document
            result.AddRange(GetCommands<PdfTreeNodeBase>(processingCommands));
            
            // add processing command for processing of actions connected with PDF document
            AddCommandWithTypeCast<PdfAction, PdfTreeNodeBase>(
                StringTable.DecodeText1554(), processingCommands, result);
            
            // add processing command for processing of named actions connected with PDF document
            AddCommandWithTypeCast<PdfNamedAction, PdfTreeNodeBase>(
                StringTable.DecodeText1564(), processingCommands, result);

            // add processing command for processing of images connected with PDF document
            List<IProcessingCommand<PdfImageResource>> imageResourceCommands = GetPdfImageResourceProcessingCommands(processingCommands);
            // Image commands include the decoder-based commands built in
            // GetPdfImageResourceProcessingCommands. They are converted to the node target as one
            // composite.
            if (imageResourceCommands.Count > 0)
                result.Add(CompositeProcessingCommand<PdfTreeNodeBase>.ConvertTarget(
                    StringTable.DecodeText1574(), imageResourceCommands.ToArray()));

            // add processing command for processing of form XObjects
            AddCommandWithTypeCast<PdfFormXObjectResource, PdfTreeNodeBase>(
                StringTable.DecodeText1584(), processingCommands, result);

            // add processing command for processing of graphics state parameters connected with PDF document
            AddCommandWithTypeCast<PdfGraphicsStateParameters, PdfTreeNodeBase>(
                StringTable.DecodeText1594(), processingCommands, result);

            // add processing command for processing of color spaces connected with PDF document
            AddCommandWithTypeCast<PdfColorSpace, PdfTreeNodeBase>(
                StringTable.DecodeText1604(), processingCommands, result);

            // add processing command for processing of DeviceN color space connected with PDF document
            AddCommandWithTypeCast<PdfDeviceNColorSpace, PdfTreeNodeBase>(
                StringTable.DecodeText1614(), processingCommands, result);

            // add processing command for processing of embedded file specifications connected with PDF document
            AddCommandWithTypeCast<PdfEmbeddedFileSpecification, PdfTreeNodeBase>(
                StringTable.DecodeText1624(), processingCommands, result);

            // add processing command for processing of embedded file connected with PDF document
            AddCommandWithTypeCast<PdfEmbeddedFile, PdfTreeNodeBase>(
                StringTable.DecodeText1634(), processingCommands, result);

            // add processing command for processing of ocg connected with PDF document
            AddCommandWithTypeCast<PdfOptionalContentConfiguration, PdfTreeNodeBase>(
                StringTable.DecodeText1644(), processingCommands, result);

            // add processing command for processing of TransparencyGroupAttributes connected with PDF document
            AddCommandWithTypeCast<PdfTransparencyGroupAttributes, PdfTreeNodeBase>(
                StringTable.DecodeText1654(), processingCommands, result);

            // add processing command for processing of metadata resources connected with PDF document
            List<IProcessingCommand<PdfMetadataResource>> metadataResourceCommands = GetPdfMetadataResourceProcessingCommands(processingCommands);
            // Metadata commands are wrapped into one composite only when at least one exists, so
            // an empty group never becomes a step.
            if (metadataResourceCommands.Count > 0)
                result.Add(CompositeProcessingCommand<PdfTreeNodeBase>.ConvertTarget(
                    StringTable.DecodeText1664(), metadataResourceCommands.ToArray()));

            return result;
        }
        #endregion

        #region GetProcessingCommands

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfMetadataResource"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfMetadataResource>> GetPdfMetadataResourceProcessingCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            return GetCommands<PdfMetadataResource>(processingCommands);
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfImageResource"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfImageResource>> GetPdfImageResourceProcessingCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfImageResource>> result = new List<IProcessingCommand<PdfImageResource>>();

            // add processing commands for processing of PDF image resources
            result.AddRange(GetCommands<PdfImageResource>(processingCommands));

            // Commands for images seen as decoder parameters are wrapped in
            // PdfImageDecoderCommand, which supplies that parameter type from each image resource.
            List<IProcessingCommand<PdfImageResourceAsImageDecoderProcessingParams>> imageResourceAsImageDecoderCommands =
                GetCommands<PdfImageResourceAsImageDecoderProcessingParams>(processingCommands);
            if (imageResourceAsImageDecoderCommands.Count > 0)
            {
                result.Add(new PdfImageDecoderCommand(
                    StringTable.DecodeText1544(), imageResourceAsImageDecoderCommands));
            }

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="Vintasoft.Imaging.Pdf.Tree.PdfPage"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfPage>> GetPdfPageProcessingCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfPage>> result = new List<IProcessingCommand<PdfPage>>();

            // add processing commands for processing of PDF pages
            result.AddRange(GetCommands<PdfPage>(processingCommands));

            // add processing commands for processing of PDF annotations
            List<IProcessingCommand<PdfAnnotation>> annotationCommands = GetPdfAnnotationProcessingCommands(processingCommands);
            // Annotation commands are nested under pages, so they run per page through the
            // annotation executor.
            if (annotationCommands.Count > 0)
                result.Add(new PdfAnnotationProcessingCommandExecutor(StringTable.DecodeText1534(), annotationCommands));

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="Vintasoft.Imaging.Pdf.Tree.Annotations.PdfAnnotation"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfAnnotation>> GetPdfAnnotationProcessingCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfAnnotation>> result = new List<IProcessingCommand<PdfAnnotation>>();
            
            // add processing commands for processing of PDF annotations
            result.AddRange(GetCommands<PdfAnnotation>(processingCommands));

            // add processing commands for processing of PDF widget annotations
            AddCommandWithTypeCast<PdfWidgetAnnotation, PdfAnnotation>(
                StringTable.DecodeText1524(), processingCommands, result);
            
            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfFontProcessingParams"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfFontProcessingParams>> GetPdfFontProcessingParamsProcessingCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfFontProcessingParams>> result = new List<IProcessingCommand<PdfFontProcessingParams>>();

            // add processing command for processing of PDF fonts
            result.AddRange(GetCommands<PdfFontProcessingParams>(processingCommands));

            // Commands that need a PdfFont are wrapped with PdfFontAnalyzer, which produces the
            // font from the font processing parameters.
            List<IProcessingCommand<PdfFont>> pdfFontCommands = GetCommands<PdfFont>(processingCommands);
            if (pdfFontCommands.Count > 0)
                result.Add(CompositeProcessingCommand<PdfFontProcessingParams>.ConvertTarget(
                    StringTable.DecodeText1514(), new PdfFontAnalyzer(), pdfFontCommands.ToArray()));

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfDocumentInteractiveForm"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfDocumentInteractiveForm>> GetPdfDocumentInteractiveFormProcessingCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfDocumentInteractiveForm>> result = new List<IProcessingCommand<PdfDocumentInteractiveForm>>();

            // add processing command for processing of PDF interactive forms
            result.AddRange(GetCommands<PdfDocumentInteractiveForm>(processingCommands));

            // add processing command for processing of PDF interactive form fields
            List<IProcessingCommand<PdfInteractiveFormField>> pdfInteractiveFormFieldCommands = GetPdfInteractiveFormFieldProcessingCommands(processingCommands);
            // Field commands run through PdfInteractiveFormCommand, which hands each form field to
            // them.
            if (pdfInteractiveFormFieldCommands.Count > 0)
                result.Add(new PdfInteractiveFormCommand(StringTable.DecodeText1504(),
                    pdfInteractiveFormFieldCommands));

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfInteractiveFormField"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfInteractiveFormField>> GetPdfInteractiveFormFieldProcessingCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            // The list returned by GetCommands is extended in place with the signature field step.
            List<IProcessingCommand<PdfInteractiveFormField>> result = GetCommands<PdfInteractiveFormField>(processingCommands);

            // add processing command for processing of PDF interactive form signature fields
            List<IProcessingCommand<PdfInteractiveFormSignatureField>> pdfInteractiveFormSignatureFieldCommands
                = GetPdfInteractiveFormSignatureFieldCommands(processingCommands);
            // Signature field commands are converted from the general field target, so they apply
            // only to fields of the signature type.
            if (pdfInteractiveFormSignatureFieldCommands.Count > 0)
                result.Add(CompositeProcessingCommand<PdfInteractiveFormField>.ConvertTarget(
                    StringTable.DecodeText1494(), pdfInteractiveFormSignatureFieldCommands.ToArray()));

            return result;
        }

        /// <summary>
        /// Returns processing commands for processing of <see cref="PdfInteractiveFormSignatureField"/>.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        /// <returns>
        /// The processing commands.
        /// </returns>
        protected virtual List<IProcessingCommand<PdfInteractiveFormSignatureField>> GetPdfInteractiveFormSignatureFieldCommands(
            IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            // The list returned by GetCommands is extended in place with the signature information
            // step.
            List<IProcessingCommand<PdfInteractiveFormSignatureField>> result = GetCommands<PdfInteractiveFormSignatureField>(processingCommands);

            List<IProcessingCommand<PdfSignatureInformation>> pdfSignatureInformationCommands = GetCommands<PdfSignatureInformation>(processingCommands);
            // Signature information is obtained from each signature field by PdfSignatureAnalyzer,
            // and the collected commands then run on that value as one composite.
            if (pdfSignatureInformationCommands.Count > 0)
                result.Add(ProcessingHelper.CreateValueProcessing(
                    StringTable.DecodeText1484(), new PdfSignatureAnalyzer(),
                    new CompositeProcessingCommand<PdfSignatureInformation>(pdfSignatureInformationCommands)));

            return result;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Calculates an array of normalized processing steps.
        /// </summary>
        /// <param name="steps">Some list with integers.</param>
        /// <returns>array of normalized processing steps.</returns>
        private static float[] CalculateProgressStepsWeight(List<int> steps)
        {
            // Turns the relative weights of the added stages into per-stage weights whose total
            // equals the number of stages. Each entry is scaled by count / sum. Example: steps {2,
            // 5, 25} give sum 32 and factor 3 / 32 = 0.09375, so the weights are 0.1875, 0.46875
            // and 2.34375, which add up to 3. The relative proportions stay the same: the font
            // stage still weighs 12.5 times the document stage.
            int numOfSteps = steps.Count;
            // The sum is never zero here, because the caller only passes a non-empty list and
            // every weight it adds is positive, so the division below has a non-zero divisor.
            int sum = 0;

            // calculate the sum of all integers
            for (int i = 0; i < numOfSteps; i++)
                sum += steps[i];

            // normalization coefficient
            float normalizerK = (float)numOfSteps / sum;

            // calculate an array of normalized processing steps
            float[] normalizedProcessingSteps = new float[numOfSteps];
            // Entry i must stay aligned with stage i of the built command list, so the input order
            // is kept unchanged.
            for (int i = 0; i < numOfSteps; i++)
                normalizedProcessingSteps[i] = steps[i] * normalizerK;

            return normalizedProcessingSteps;
        }

        #endregion

        #endregion
    }
}

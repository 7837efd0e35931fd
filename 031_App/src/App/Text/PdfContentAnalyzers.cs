using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    // Analyzers of content streams, resources, colour spaces and images
    // (ISO 19005-1 clauses 6.2, 6.4; ISO 19005-2 clauses 6.2.4 - 6.2.10).

    // ---------------- content stream commands ----------------

    internal class OperatorNameGetter : PdfGetter<PdfContentStreamCommandProcessingParams, string>
    {
        /// <summary>
        /// False when the command has no operator name.
        /// </summary>
        public override bool TryGetPropertyValue(PdfContentStreamCommandProcessingParams target, out string value) { value = target.OperatorName; return value != null; }
    }

    internal class OperandCountGetter : PdfGetter<PdfContentStreamCommandProcessingParams, int>
    {
        public override bool TryGetPropertyValue(PdfContentStreamCommandProcessingParams target, out int value) { value = target.Operands == null ? 0 : target.Operands.Length; return true; }
    }

    internal class OperandGetter : PdfGetter<PdfContentStreamCommandProcessingParams, PdfBasicObject>
    {
        int index;
        internal OperandGetter(int index) { this.index = index; }
        public override bool TryGetPropertyValue(PdfContentStreamCommandProcessingParams target, out PdfBasicObject value)
        {
            // An index past the end of the operands gives null and false rather than an exception.
            value = target.Operands != null && index < target.Operands.Length ? target.Operands[index] : null;
            return value != null;
        }
    }

    /// <summary>The command uses an operator with operands of a wrong count (a malformed command).</summary>
    internal class OperatorSyntaxAnalyzer : PdfPredicate<PdfContentStreamCommandProcessingParams>
    {
        /// <summary>
        /// Only a missing or empty operator name is reported; the operand count is not checked
        /// here.
        /// </summary>
        protected override bool Analyze(PdfContentStreamCommandProcessingParams target) { return string.IsNullOrEmpty(target.OperatorName); }
    }

    /// <summary>The "gs" command selects a graphics state with a transfer function (ISO 19005-1, 6.2.8).</summary>
    internal class ContentStreamCommandAnalyzer : PdfPredicate<PdfContentStreamCommandProcessingParams>
    {
        protected override bool Analyze(PdfContentStreamCommandProcessingParams target)
        {
            PdfDictionary state = PdfAnalyzers.GetNamedResource(target, "gs", "ExtGState");
            // Any TR entry is reported. TR2 is reported only when it is not the name Default.
            return state != null && (state.ContainsKey("TR") || (state.ContainsKey("TR2") && state.GetName("TR2") != "Default"));
        }
    }

    /// <summary>The nesting level of the content that holds the command: 1 for a page, 2 for a form or appearance it uses.</summary>
    internal class CommandDepthGetter : PdfGetter<PdfContentStreamCommandProcessingParams, int>
    {
        /// <summary>
        /// Any node other than a page counts as level 2, so deeper nesting of forms is not told
        /// apart.
        /// </summary>
        public override bool TryGetPropertyValue(PdfContentStreamCommandProcessingParams target, out int value) { value = target.ContentStreamParams.TreeNode is PdfPage ? 1 : 2; return true; }
    }

    /// <summary>A named resource the command uses is missing from the resources (ISO 19005-2, 6.2.2).</summary>
    internal class CommandOperandAnalyzer : PdfPredicate<PdfContentStreamCommandProcessingParams>
    {
        /// <summary>
        /// operators and categories are parallel arrays: the index of the operator selects the
        /// resource category, so both must keep the same order and length.
        /// </summary>
        static readonly string[] operators = { "Do", "gs", "cs", "CS", "sh", "Tf" };
        static readonly string[] categories = { "XObject", "ExtGState", "ColorSpace", "ColorSpace", "Shading", "Font" };
        protected override bool Analyze(PdfContentStreamCommandProcessingParams target)
        {
            int index = Array.IndexOf(operators, target.OperatorName);
            if (index < 0)
                return false;
            PdfName name = target.Operands != null && target.Operands.Length > 0 ? target.Operands[0] as PdfName : null;
            // Indexes 2 and 3 are cs and CS. A device colour space name needs no ColorSpace
            // resource, so it is not reported. An operand that is not a name is not reported
            // either.
            if (name == null || (index >= 2 && index <= 3 && PdfAnalyzers.IsDeviceColorSpace(name.Value)))
                return false;
            return PdfAnalyzers.GetResource(target.ContentStreamParams, categories[index], name.Value) == null;
        }
    }

    /// <summary>A device colour command has another number of operands than its colour space has components (g 1, rg 3, k 4).</summary>
    internal class CommandColorAnalyzer : PdfPredicate<PdfContentStreamCommandProcessingParams>
    {
        protected override bool Analyze(PdfContentStreamCommandProcessingParams target)
        {
            int count = target.Operands == null ? 0 : target.Operands.Length;
            switch (target.OperatorName)
            {
                // Other operators, including sc and scn whose operand count depends on the current
                // colour space, are never reported.
                case "g": case "G": return count != 1;
                case "rg": case "RG": return count != 3;
                case "k": case "K": return count != 4;
                default: return false;
            }
        }
    }

    /// <summary>The command paints in a device colour space (g, G, rg, RG, k, K, or cs/CS with a device name).</summary>
    internal class DeviceColorCommandAnalyzer : PdfPredicate<PdfContentStreamCommandProcessingParams>
    {
        protected override bool Analyze(PdfContentStreamCommandProcessingParams target) { return PdfAnalyzers.GetCommandColorFamily(target) != null; }
    }

    /// <summary>The command paints in the specified device colour space family.</summary>
    internal class ColorSpaceFamilyAnalyzer : PdfPredicate<PdfContentStreamCommandProcessingParams>
    {
        PdfColorSpaceFamily family;
        internal ColorSpaceFamilyAnalyzer(PdfColorSpaceFamily family) { this.family = family; }
        protected override bool Analyze(PdfContentStreamCommandProcessingParams target)
        {
            PdfColorSpaceFamily? used = PdfAnalyzers.GetCommandColorFamily(target);
            // A null family means the command does not paint in a device colour space.
            return used.HasValue && used.Value == family;
        }
    }

    internal class ContentStreamBufferGetter : PdfGetter<PdfContentStreamProcessingParams, ContentStreamBuffer>
    {
        /// <summary>
        /// Code page 28591 (ISO-8859-1) maps each byte to the character of the same value, so
        /// binary bytes in the content survive the conversion to a string.
        /// </summary>
        public override bool TryGetPropertyValue(PdfContentStreamProcessingParams target, out ContentStreamBuffer value) { value = target.ContentData == null ? null : ContentStreamParser.Parse(System.Text.Encoding.GetEncoding(28591).GetString(target.ContentData), target.Resources); return value != null; }
    }

    /// <summary>The deepest nesting of q/Q pairs of the content.</summary>
    internal class GraphicsStateNestingGetter : PdfGetter<ContentStreamBuffer, int>
    {
        /// <summary>
        /// The deepest q nesting reached. A Q at depth 0 is ignored, so an extra Q cannot make the
        /// depth negative. For "q q Q q Q Q" the value is 2.
        /// </summary>
        public override bool TryGetPropertyValue(ContentStreamBuffer target, out int value) { value = 0;
            int depth = 0;
            foreach (ContentElement element in target.GetElements())
            {
                if (element.GetName() == "q")
                    value = System.Math.Max(value, ++depth);
                else if (element.GetName() == "Q" && depth > 0)
                    depth--;
            }
            return true; }
    }

    // ---------------- resources ----------------

    internal class ContentStreamResourceGetter : PdfGetter<PdfContentStreamResourcesProcessingParams, PdfTreeNodeBase>
    {
        public override bool TryGetPropertyValue(PdfContentStreamResourcesProcessingParams target, out PdfTreeNodeBase value) { value = target.Resource; return value != null; }
    }

    /// <summary>True when the resource is found in the resources of the content that uses it (ISO 19005-2, 6.2.2).</summary>
    internal class ContentStreamResourceAnalyzer : PdfPredicate<PdfContentStreamResourcesProcessingParams>
    {
        protected override bool Analyze(PdfContentStreamResourcesProcessingParams target)
        {
            // A resource without a name has nothing to look up, so it counts as found.
            return target.ResourceName == null || PdfAnalyzers.GetResource(target.ContentStreamParams, target.ResourceCategory, target.ResourceName) != null;
        }
    }

    internal class IccBasedColorSpaceGetter : PdfGetter<PdfContentStreamResourcesProcessingParams, PdfIccBasedColorSpace>
    {
        public override bool TryGetPropertyValue(PdfContentStreamResourcesProcessingParams target, out PdfIccBasedColorSpace value) { value = target.Resource as PdfIccBasedColorSpace; return value != null; }
    }

    internal class IccProfileResourceGetter : PdfGetter<PdfIccBasedColorSpace, PdfIccProfileResource>
    {
        public override bool TryGetPropertyValue(PdfIccBasedColorSpace target, out PdfIccProfileResource value) { value = target.IccProfile; return value != null; }
    }

    internal class ColorSpaceComponentCountGetter<T> : PdfGetter<T, int> where T : PdfColorSpace
    {
        /// <summary>
        /// A colour space that reports zero components gives false.
        /// </summary>
        public override bool TryGetPropertyValue(T target, out int value) { value = target.ComponentCount; return value > 0; }
    }

    /// <summary>A DeviceN colour space names a colorant that its Colorants dictionary does not define (ISO 19005-2, 6.2.4.4).</summary>
    internal class DeviceNColorSpaceAnalyzer : PdfPredicate<PdfDeviceNColorSpace>
    {
        protected override bool Analyze(PdfDeviceNColorSpace target)
        {
            PdfDictionary colorants = target.GetColorants();
            foreach (string name in target.GetColorantNames())
                if (name != "None" && name != "Cyan" && name != "Magenta" && name != "Yellow" && name != "Black" && (colorants == null || !colorants.ContainsKey(name)))
                    return true;
            return false;
        }
    }

    /// <summary>The document uses both DeviceRGB and DeviceCMYK, which no single output intent covers (ISO 19005-2, 6.2.4.3).</summary>
    internal class ColorSpaceCollectionAnalyzer : PdfPredicate<IEnumerable<PdfColorSpace>>
    {
        protected override bool Analyze(IEnumerable<PdfColorSpace> target)
        {
            bool rgb = false, cmyk = false;
            foreach (PdfColorSpace colorSpace in target)
            {
                // Compares with the device colour space objects that GetDeviceRgb and
                // GetDeviceCmyk return.
                rgb |= colorSpace == PdfColorSpace.GetDeviceRgb();
                cmyk |= colorSpace == PdfColorSpace.GetDeviceCmyk();
            }
            // Only a document that uses both spaces is reported; either one alone is not.
            return rgb && cmyk;
        }
    }

    internal class TransparencyGroupGetter : PdfGetter<PdfTreeNodeBase, PdfTransparencyGroupAttributes>
    {
        public override bool TryGetPropertyValue(PdfTreeNodeBase target, out PdfTransparencyGroupAttributes value)
        {
            PdfDictionary group = PdfAnalyzers.GetEntry(target, "Group") as PdfDictionary;
            // Built only when the resolved Group dictionary has S equal to Transparency. The
            // attributes are made from the raw Group entry as stored in the node's dictionary.
            value = group != null && group.GetName("S") == "Transparency" ? new PdfTransparencyGroupAttributes(target.Document, target.GetDictionary().Get("Group")) : null;
            return value != null;
        }
    }

    /// <summary>The transparency group has no CS entry, so its blending space comes from the PDF/A output intent.</summary>
    internal class TransparencyGroupColorSpaceAnalyzer : PredicateAnalyzer<PdfTransparencyGroupAttributes>
    {
        internal TransparencyGroupColorSpaceAnalyzer(string name) : base(name) { }
        /// <summary>
        /// True when the group has no CS entry.
        /// </summary>
        protected override bool Analyze(PdfTransparencyGroupAttributes target) { return !target.GetDictionary().ContainsKey("CS"); }
    }

    // ---------------- images ----------------

    /// <summary>The image is an inline image (BI ... ID ... EI).</summary>
    internal class ImageResourceAnalyzer : PdfPredicate<PdfImageResource>
    {
        /// <summary>
        /// An image without an indirect reference lives in the content stream itself, which is how
        /// an inline image is told apart.
        /// </summary>
        protected override bool Analyze(PdfImageResource target) { return target.IndirectReference == null; }
    }

    internal class ImageResourceGetter : PdfGetter<PdfImageResourceAsImageDecoderProcessingParams, PdfImageResource>
    {
        public override bool TryGetPropertyValue(PdfImageResourceAsImageDecoderProcessingParams target, out PdfImageResource value) { value = target.ImageResource; return value != null; }
    }

    internal class ImageColorSpaceGetter : PdfGetter<PdfImageResource, PdfColorSpace>
    {
        public override bool TryGetPropertyValue(PdfImageResource target, out PdfColorSpace value) { value = PdfColorSpace.Create(target.Document, target.GetDictionary().Get("ColorSpace")); return value != null; }
    }

    /// <summary>Returns a decoder of the JPEG 2000 data of the image.</summary>
    internal class DecoderBaseGetter : PdfGetter<PdfImageResourceAsImageDecoderProcessingParams, DecoderBase>
    {
        public override bool TryGetPropertyValue(PdfImageResourceAsImageDecoderProcessingParams target, out DecoderBase value) { value = target.Decoder; return value != null; }
    }

    internal class PageMetadataGetter : PdfGetter<DecoderBase, PageMetadata>
    {
        int pageIndex;
        internal PageMetadataGetter(int pageIndex) { this.pageIndex = pageIndex; }
        public override bool TryGetPropertyValue(DecoderBase target, out PageMetadata value) { value = target.GetPageMetadata(pageIndex); return value != null; }
    }

    /// <summary>The brand of the JPEG 2000 file.</summary>
    internal class PageMetadataStringGetter : PdfGetter<PageMetadata, string>
    {
        /// <summary>
        /// Metadata that is not JPEG 2000 gives a null brand and false.
        /// </summary>
        public override bool TryGetPropertyValue(PageMetadata target, out string value) { IJpeg2000Metadata metadata = target as IJpeg2000Metadata; value = metadata == null ? null : metadata.Brand; return value != null; }
    }

    internal class ImageWidthGetter : PdfGetter<PageMetadata, int>
    {
        /// <summary>
        /// Always true, even when the width is 0.
        /// </summary>
        public override bool TryGetPropertyValue(PageMetadata target, out int value) { value = target.ImageWidth; return true; }
    }

    internal class ImageHeightGetter : PdfGetter<PageMetadata, int>
    {
        /// <summary>
        /// Always true, even when the height is 0.
        /// </summary>
        public override bool TryGetPropertyValue(PageMetadata target, out int value) { value = target.ImageHeight; return true; }
    }

    internal class ComponentCountGetter : PdfGetter<PageMetadata, int>
    {
        public override bool TryGetPropertyValue(PageMetadata target, out int value)
        {
            IJpeg2000Metadata metadata = target as IJpeg2000Metadata;
            // The number of components is the number of entries in SourceBitsPerChannels; 0 when
            // there are none, and the getter then returns false.
            value = metadata == null || metadata.SourceBitsPerChannels == null ? 0 : metadata.SourceBitsPerChannels.Length;
            return value > 0;
        }
    }

    internal class BitDepthGetter : PdfGetter<PageMetadata, int>
    {
        /// <summary>
        /// The largest bit depth of all components, for example 16 for depths 8, 8 and 16.
        /// </summary>
        public override bool TryGetPropertyValue(PageMetadata target, out int value) { IJpeg2000Metadata metadata = target as IJpeg2000Metadata;
            value = 0;
            if (metadata != null && metadata.SourceBitsPerChannels != null)
                foreach (int bits in metadata.SourceBitsPerChannels)
                    value = Math.Max(value, bits);
            // True for JPEG 2000 metadata even when it has no bit depths, in which case the value
            // is 0.
            return metadata != null; }
    }

    /// <summary>True when at most one colour specification has the approximation value 1 (ISO 19005-2, 6.2.8.3).</summary>
    internal class PageMetadataAnalyzer : PdfPredicate<PageMetadata>
    {
        protected override bool Analyze(PageMetadata target)
        {
            IJpeg2000Metadata metadata = target as IJpeg2000Metadata;
            int count = 0;
            if (metadata != null && metadata.ColorSpaceSpecifications != null)
                foreach (IJpeg2000ColorSpaceSpecification specification in metadata.ColorSpaceSpecifications)
                    if (specification.ColorSpaceApproximation == 1)
                        count++;
            // Metadata with no specification of approximation 1, or with no specifications at all,
            // also passes.
            return count <= 1;
        }
    }

    /// <summary>True when all components have the same bit depth (ISO 19005-2, 6.2.8.3).</summary>
    internal class BitDepthConsistencyAnalyzer : PdfPredicate<PageMetadata>
    {
        protected override bool Analyze(PageMetadata target)
        {
            IJpeg2000Metadata metadata = target as IJpeg2000Metadata;
            // Metadata that is not JPEG 2000, or that has no bit depths, passes. An empty array
            // passes as well, since there is nothing to compare.
            if (metadata == null || metadata.SourceBitsPerChannels == null)
                return true;
            foreach (int bits in metadata.SourceBitsPerChannels)
                if (bits != metadata.SourceBitsPerChannels[0])
                    return false;
            return true;
        }
    }

    internal class Jpeg2000ColorSpaceGetter : PdfGetter<PageMetadata, IJpeg2000ColorSpaceSpecification>
    {
        public override bool TryGetPropertyValue(PageMetadata target, out IJpeg2000ColorSpaceSpecification value)
        {
            IJpeg2000Metadata metadata = target as IJpeg2000Metadata;
            value = null;
            if (metadata != null && metadata.ColorSpaceSpecifications != null)
                foreach (IJpeg2000ColorSpaceSpecification specification in metadata.ColorSpaceSpecifications)
                    if (value == null || specification.ColorSpaceApproximation == 1)
                        value = specification;
            return value != null;
        }
    }

    internal class Jpeg2000ColorSpaceTypeGetter : PdfGetter<IJpeg2000ColorSpaceSpecification, int>
    {
        public override bool TryGetPropertyValue(IJpeg2000ColorSpaceSpecification target, out int value) { value = target.SpecificationMethod; return true; }
    }

    internal class Jpeg2000IccProfileGetter : PdfGetter<IJpeg2000ColorSpaceSpecification, IccProfileProcessingParams>
    {
        public override bool TryGetPropertyValue(IJpeg2000ColorSpaceSpecification target, out IccProfileProcessingParams value)
        {
            // Null, and so false, when the specification defines no ICC profile.
            value = target.IsProfileDefined ? new IccProfileProcessingParams(target.GetProfileData()) : null;
            return value != null;
        }
    }

    // ---------------- ICC profiles ----------------

    /// <summary>The output intent profile is newer than PDF 1.4 allows (ICC version above 2.x).</summary>
    internal class IccProfileAnalyzer : PdfPredicate<IccProfileProcessingParams>
    {
        /// <summary>
        /// Any major version above 2 is reported, for example a version 4 profile.
        /// </summary>
        protected override bool Analyze(IccProfileProcessingParams target) { return target.MajorVersion > 2; }
    }
}

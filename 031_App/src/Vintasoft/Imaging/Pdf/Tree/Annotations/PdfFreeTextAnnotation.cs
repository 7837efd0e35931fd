/*
 * Exposes a free text annotation's dictionary entries as typed properties: border effect, text
 * justification, callout line, line ending, text padding, rich text and the default appearance
 * string. Font, font size and text color are not stored on their own. Each getter parses the
 * default appearance through the document's AnnotationAppearanceBuilder. Each setter reads all
 * three, replaces one, and writes a new string built by the same builder. Rich text is held either
 * as a string entry or as a stream, and the stream's resource is cached in a field under SyncRoot.
 * When a default appearance string is present, appearance graphics come from the builder instead
 * of the base annotation.
 */
using System.ComponentModel;
using System;
using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using App.Text;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// An annotation that displays text directly on the page.
    /// </summary>
    public class PdfFreeTextAnnotation : PdfMarkupAnnotation
    {

        #region Fields

        /// <summary>
        /// Cached resource for rich text stored as a stream. GetAppearanceResource fills it on
        /// demand; SetRichTextValue and SetAppearanceResource clear or replace it.
        /// </summary>
        private PdfResource appearanceResource;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFreeTextAnnotation" /> class.
        /// </summary>
        /// <param name="page">An annotation page.</param>
        public PdfFreeTextAnnotation(PdfPage page)
            : this(page, StringTable.ReadSegment_13782_16())
        {
            // Only this public constructor sets an open-arrow line ending; the internal
            // constructors leave the entry unset.
            LineEndingStyle = PdfAnnotationLineEndingStyle.OpenArrow;
        }

        /// <summary>
        /// Wraps an object already read from a document; CreateTreeNode uses it.
        /// </summary>
        internal PdfFreeTextAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        internal PdfFreeTextAnnotation(PdfPage page, string subtype) : base(page, subtype)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the border effect.
        /// </summary>
        [Browsable(false)]
        public PdfAnnotationBorderEffect BorderEffectProperties
        {
            get
            {
                return GetBorderEffect();
            }
            set
            {
                this.SetBorderEffect(value);
            }
        }

        /// <summary>
        /// Gets or sets the border effect type.
        /// </summary>
        [Description("The border effect.")]
        [Category("Appearance")]
        [DefaultValue(PdfAnnotationBorderEffectType.Solid)]
        public PdfAnnotationBorderEffectType BorderEffect
        {
            get
            {
                // With no border effect object the effect reads as solid, which matches the
                // DefaultValue attribute.
                if (BorderEffectProperties == null)
                {
                    return PdfAnnotationBorderEffectType.Solid;
                }
                return BorderEffectProperties.Effect;
            }
            set
            {
                // Assigning the current value does nothing, so assigning solid when no border
                // effect exists creates no border effect object.
                if (BorderEffect != value)
                {
                    // Creating the border effect object and writing it happen under one lock, so
                    // two setters cannot each create one.
                    lock (SyncRoot)
                    {
                        if (BorderEffectProperties == null)
                        {
                            BorderEffectProperties = new PdfAnnotationBorderEffect(Document);
                        }
                        BorderEffectProperties.Effect = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the intensity of the border effect.
        /// </summary>
        [Description("The border effect intensity (0 to 2).")]
        [Category("Appearance")]
        [DefaultValue(0)]
        public float BorderEffectIntensity
        {
            get
            {
                if (BorderEffectProperties == null)
                {
                    return 0;
                }
                return BorderEffectProperties.Intensity;
            }
            set
            {
                // Same pattern as BorderEffect: assigning 0 when no effect object exists creates
                // nothing.
                if (BorderEffectIntensity != value)
                {
                    lock (SyncRoot)
                    {
                        if (BorderEffectProperties == null)
                        {
                            BorderEffectProperties = new PdfAnnotationBorderEffect(Document);
                        }
                        BorderEffectProperties.Intensity = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the text quadding (justification).
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(TextQuaddingType.LeftJustified)]
        [Description("Form of quadding (justification) to be used in displaying the text of the annotation.")]
        public TextQuaddingType TextQuadding
        {
            get
            {
                // An absent entry means left-justified; a stored integer is cast straight to the
                // enum.
                if (GetDictionary().ContainsKey(StringTable.е()))
                {
                    return (TextQuaddingType)GetDictionary().GetInt(StringTable.е());
                }
                return TextQuaddingType.LeftJustified;
            }
            set
            {
                // Default removes the entry, which then reads back as LeftJustified.
                if (value == TextQuaddingType.Default)
                {
                    GetDictionary().Remove(StringTable.е());
                }
                else
                {
                    GetDictionary().SetInteger(StringTable.е(), (int)value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        [Description("Color of the text.")]
        [Category("Appearance")]
        public Color TextColor
        {
            get
            {
                PdfFont pdfFont;
                Color result;
                float fontSize;
                // Returns Color.Empty when there is no default appearance string or it cannot be
                // parsed.
                GetTextDefaultAppearance(out pdfFont, out fontSize, out result);
                return result;
            }
            set
            {
                PdfFont pdfFont;
                Color color;
                float fontSize;
                // Read-modify-write: the font and size are kept and the whole string is rebuilt.
                // If no font can be read, BuildDefaultAppearance returns null and the entry is
                // removed.
                GetTextDefaultAppearance(out pdfFont, out fontSize, out color);
                color = value;
                SetTextDefaultAppearance(pdfFont, fontSize, color);
            }
        }

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        [Description("Font size.")]
        [Category("Appearance")]
        public float FontSize
        {
            get
            {
                PdfFont pdfFont;
                Color color;
                float result;
                // A zero, automatic size comes back as the size measured for Contents when
                // Contents is non-empty; otherwise the stored size is returned.
                GetTextDefaultAppearance(out pdfFont, out result, out color);
                return result;
            }
            set
            {
                PdfFont pdfFont;
                Color color;
                float fontSize;
                GetTextDefaultAppearance(out pdfFont, out fontSize, out color);
                fontSize = value;
                // A nonzero value is written explicitly into the rebuilt string, so automatic
                // sizing is no longer in effect.
                SetTextDefaultAppearance(pdfFont, fontSize, color);
            }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        [Description("Text font.")]
        [Category("Appearance")]
        public PdfFont Font
        {
            get
            {
                PdfFont result;
                Color color;
                float fontSize;
                GetTextDefaultAppearance(out result, out fontSize, out color);
                return result;
            }
            set
            {
                PdfFont pdfFont;
                Color color;
                float fontSize;
                GetTextDefaultAppearance(out pdfFont, out fontSize, out color);
                // BuildDefaultAppearance copies a font from another document into this one.
                // Assigning null removes the whole string, so size and color are lost as well.
                pdfFont = value;
                SetTextDefaultAppearance(pdfFont, fontSize, color);
            }
        }

        /// <summary>
        /// Gets or sets the tree point specifying a callout line
        /// attached to the free text annotation.
        /// </summary>
        [Description("Array of tree point specifying a callout line attached to the free text annotation.")]
        [Category("Appearance")]
        public PointF[] CalloutLinePoints
        {
            get
            {
                // Returns null when no callout line is stored.
                if (GetDictionary().ContainsKey(StringTable.ReadSegment_14966_4()))
                {
                    return (((PdfArray)GetDictionary().Get(StringTable.ReadSegment_14966_4()))).GetPoints();
                }
                return null;
            }
            set
            {
                // Clearing the points also clears Intent. Setting them writes a fixed Intent name
                // alongside the array.
                if (value == null)
                {
                    GetDictionary()[StringTable.ReadSegment_14966_4()] = null;
                    Intent = null;
                }
                else
                {
                    // Exactly three points are required: a 2-point array throws
                    // ArgumentOutOfRangeException before anything is written.
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException(StringTable.ReadSegment_14886_64());
                    }
                    GetDictionary()[StringTable.ReadSegment_14966_4()] = PdfArray.Create(value);
                    Intent = StringTable.ReadSegment_13782_30();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line ending style.
        /// </summary>
        [Category("Appearance")]
        [Description("Line ending style.")]
        [DefaultValue(PdfAnnotationLineEndingStyle.None)]
        public PdfAnnotationLineEndingStyle LineEndingStyle
        {
            get
            {
                // The stored name is mapped to the enum; an absent entry reads as None.
                if (GetDictionary().ContainsKey(StringTable.ReadSegment_43710_4()))
                {
                    return App.Text.DestinationTypeNames.ParseLineEndingStyle(GetDictionary().GetName(StringTable.ReadSegment_43710_4()));
                }
                return PdfAnnotationLineEndingStyle.None;
            }
            set
            {
                // None removes the entry instead of writing a name.
                if (value == PdfAnnotationLineEndingStyle.None)
                {
                    GetDictionary()[StringTable.ReadSegment_43710_4()] = null;
                }
                else
                {
                    GetDictionary().SetName(StringTable.ReadSegment_43710_4(), App.Text.DestinationTypeNames.GetLineEndingName(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the padding of inner rectangle is where the annotation's
        /// text should be displayed.
        /// </summary>
        [Description("The padding of inner rectangle is where the annotation's text should be displayed.")]
        [Category("Appearance")]
        public PaddingF TextPadding
        {
            get
            {
                // Stored as an array and converted to padding; an absent entry reads as
                // PaddingF.Empty.
                if (GetDictionary().ContainsKey(App.Text.PdfNameConstants.CachedPdfString225))
                {
                    return App.Text.ColorConverter.ToPadding(GetDictionary().GetArray(App.Text.PdfNameConstants.CachedPdfString225));
                }
                return PaddingF.Empty;
            }
            set
            {
                // Always writes the entry, even for empty padding.
                GetDictionary()[App.Text.PdfNameConstants.CachedPdfString225] = App.Text.ColorConverter.ToRectangleDifferences(value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// A string entry is returned directly. A stream entry is read through the cached resource,
        /// and its bytes are decoded as PDF text. Anything else gives null.
        /// </summary>
        internal string GetRichTextValue()
        {
            if (GetDictionary().Get(StringTable.ReadSegment_3588_4()) is PdfString)
            {
                return GetDictionary().GetString(StringTable.ReadSegment_3588_4());
            }
            PdfResource resource = GetAppearanceResource();
            if (resource == null)
            {
                return null;
            }
            return new PdfString(resource.GetBytes()).ValueAsTextString;
        }

        /// <summary>
        /// Null removes the entry and drops the cache. If a stream resource exists, its bytes are
        /// replaced and it stays a stream; otherwise the value is stored as a plain string entry.
        /// </summary>
        internal void SetRichTextValue(string value)
        {
            if (value == null)
            {
                GetDictionary()[StringTable.ReadSegment_3588_4()] = null;
                appearanceResource = null;
                return;
            }
            if (GetAppearanceResource() != null)
            {
                GetAppearanceResource().SetBytes(new PdfString(value).ValueAsBytes);
            }
            else
            {
                GetDictionary()[StringTable.ReadSegment_3588_4()] = new PdfString(value);
            }
        }

        /// <summary>
        /// Double-checked lookup: the test runs once without the lock and again under SyncRoot, so
        /// callers that reach the lock together create the resource once.
        /// </summary>
        internal PdfResource GetAppearanceResource()
        {
            if (appearanceResource == null && GetDictionary().Get(StringTable.ReadSegment_3588_4()) is PdfStream)
            {
                lock (SyncRoot)
                {
                    if (appearanceResource == null && GetDictionary().Get(StringTable.ReadSegment_3588_4()) is PdfStream)
                    {
                        appearanceResource = App.Text.PdfResourceFactory.GetResource(Document, (PdfIndirectReference)GetDictionary()[StringTable.ReadSegment_135072_4()]);
                    }
                }
            }
            return appearanceResource;
        }

        /// <summary>
        /// The cache and the dictionary entry are updated together under SyncRoot.
        /// </summary>
        internal void SetAppearanceResource(PdfResource resource)
        {
            lock (SyncRoot)
            {
                appearanceResource = resource;
                SetPropertyValue(StringTable.ReadSegment_3588_4(), resource);
            }
        }

        internal string GetDefaultFontName()
        {
            return GetDictionary().GetString(StringTable.ReadSegment_932_4());
        }

        internal void SetDefaultFontName(string value)
        {
            GetDictionary().SetString(StringTable.ReadSegment_932_4(), value);
        }

        /// <summary>
        /// Returns the default appearance content string that the Font, FontSize and TextColor
        /// properties parse, or null when the entry is absent.
        /// </summary>
        internal string GetAppearanceStreamName()
        {
            if (GetDictionary().ContainsKey(StringTable.ReadSegment_2754_4()))
            {
                return GetDictionary().GetString(StringTable.ReadSegment_2754_4());
            }
            return null;
        }

        internal void SetAppearanceStreamName(string value)
        {
            if (value == null)
            {
                GetDictionary()[StringTable.ReadSegment_2754_4()] = null;
            }
            else
            {
                GetDictionary().SetString(StringTable.ReadSegment_2754_4(), value);
            }
        }

        /// <summary>
        /// Creates the graphics figure for PdfAnnotation.
        /// </summary>
        /// <returns>
        /// New instance of graphics figure for PdfAnnotation.
        /// </returns>
        public override PdfAnnotationGraphicsFigure CreateGraphicsFigure()
        {
            return new PdfFreeTextAnnotationGraphicsFigure(this);
        }

        /// <summary>
        /// Creates a PDF graphics for drawing in annotation appearance.
        /// </summary>
        /// <param name="appearanceStateType">Type of annotation appearance state.</param>
        /// <param name="appearanceStateName">Name of annotation appearance state.</param>
        /// <returns>
        /// PDF graphics for drawing in annotation appearance.
        /// </returns>
        public override PdfGraphics CreateAppearanceGraphics(PdfAnnotationAppearanceStateType appearanceStateType, string appearanceStateName)
        {
            // Without a default appearance string the base annotation supplies the graphics. With
            // one, the builder clears the state's content and opens a variable-text marked-content
            // section.
            if (string.IsNullOrEmpty(GetAppearanceStreamName()))
            {
                return base.CreateAppearanceGraphics(appearanceStateType, appearanceStateName);
            }
            return Document.GetAppearanceBuilder().GetAppearanceGraphics(this, appearanceStateType, appearanceStateName, true);
        }

        /// <summary>
        /// Sets text appearance.
        /// </summary>
        /// <param name="font">Text font.</param>
        /// <param name="fontSize">Text size.</param>
        /// <param name="textColor">Text color.</param>
        public void SetTextDefaultAppearance(PdfFont font, float fontSize, Color textColor)
        {
            // For a null font the builder returns null, which removes the entry.
            SetAppearanceStreamName(Document.GetAppearanceBuilder().BuildDefaultAppearance(font, fontSize, textColor));
        }

        /// <summary>
        /// Gets the text appearance of annotation.
        /// </summary>
        /// <param name="font">Text font.</param>
        /// <param name="fontSize">Text size.</param>
        /// <param name="textColor">Text color.</param>
        public void GetTextDefaultAppearance(out PdfFont font, out float fontSize, out Color textColor)
        {
            bool autoFontSize;
            GetTextDefaultAppearance(out font, out fontSize, out autoFontSize, out textColor);
        }

        /// <summary>
        /// Gets the text appearance of annotation.
        /// </summary>
        /// <param name="font">Annotation font.</param>
        /// <param name="fontSize">Font size.</param>
        /// <param name="autoFontSize">Value indicates whether annotation has a auto font size.</param>
        /// <param name="textColor">Text color.</param>
        public void GetTextDefaultAppearance(out PdfFont font, out float fontSize, out bool autoFontSize, out Color textColor)
        {
            // Contents is the text used to measure an automatic size. No fallback font name is
            // passed, so fonts not found in the document stay unresolved.
            Document.GetAppearanceBuilder().MeasureTextFont(this, GetAppearanceStreamName(), null, Contents, out font, out fontSize, out autoFontSize, out textColor);
        }

        /// <summary>
        /// Creates default appearance generator for PdfAnnotation.
        /// </summary>
        /// <returns>
        /// Default appearance generator for PdfAnnotation.
        /// </returns>
        protected override PdfAnnotationAppearanceGenerator CreateDefaultAppearanceGenerator()
        {
            return new PdfFreeTextAnnotationAppearanceGenerator();
        }

        /// <summary>
        /// Always top-aligned, with horizontal flags taken from TextQuadding. Centered sets both
        /// Left and Right, and any other quadding value leaves only Top.
        /// </summary>
        internal PdfContentAlignment GetContentAlignment()
        {
            PdfContentAlignment pdfContentAlignment = PdfContentAlignment.Top;
            if (TextQuadding == TextQuaddingType.LeftJustified)
            {
                pdfContentAlignment |= PdfContentAlignment.Left;
            }
            if (TextQuadding == TextQuaddingType.Centered)
            {
                pdfContentAlignment |= (PdfContentAlignment.Left | PdfContentAlignment.Right);
            }
            if (TextQuadding == TextQuaddingType.RightJustified)
            {
                pdfContentAlignment |= PdfContentAlignment.Right;
            }
            return pdfContentAlignment;
        }

        /// <summary>
        /// Factory hook used when reading: wraps an existing object in this type.
        /// </summary>
        internal override PdfTreeNodeBase CreateTreeNode(PdfDocument document, PdfBasicObject basicObject)
        {
            return new PdfFreeTextAnnotation(document, basicObject);
        }

        #endregion

    }
}

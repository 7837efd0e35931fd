using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A text box with a leader line that points at a place on the image.
    /// </summary>
    [Serializable]
    public class FreeTextAnnotationData : CompositeAnnotationData
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationData"/> class.
        /// </summary>
        public FreeTextAnnotationData()
            : base(new LeaderLineAnnotationData(), new TextAnnotationData())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationData"/> class from serialized data.
        /// </summary>
        public FreeTextAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>Gets the leader line.</summary>
        public LeaderLineAnnotationData LeaderData
        {
            get { return (LeaderLineAnnotationData)Items[0]; }
        }

        /// <summary>Gets the text box.</summary>
        public TextAnnotationData TextData
        {
            get { return (TextAnnotationData)Items[1]; }
        }

        /// <summary>Gets or sets a value indicating whether the text box is symmetrical.</summary>
        public bool Symmetry
        {
            get { return TextData.Symmetry; }
            set { TextData.Symmetry = value; }
        }

        /// <summary>Gets or sets the shadow brush of the text box.</summary>
        public AnnotationBrushBase ShadowBrush
        {
            get { return TextData.ShadowBrush; }
            set { TextData.ShadowBrush = value; }
        }

        /// <summary>Gets or sets the shadow offset of the text box.</summary>
        public PointF ShadowOffset
        {
            get { return TextData.ShadowOffset; }
            set { TextData.ShadowOffset = value; }
        }

        /// <summary>Gets or sets the text.</summary>
        public string Text
        {
            get { return TextData.Text; }
            set { TextData.Text = value; }
        }

        /// <summary>Gets or sets the font of the text.</summary>
        public AnnotationFont Font
        {
            get { return TextData.Font; }
            set { TextData.Font = value; }
        }

        /// <summary>Gets or sets the brush of the text.</summary>
        public AnnotationBrushBase FontBrush
        {
            get { return TextData.FontBrush; }
            set { TextData.FontBrush = value; }
        }

        /// <summary>Gets or sets a value indicating whether the text is cut out of the fill.</summary>
        public bool FontTransparent
        {
            get { return TextData.FontTransparent; }
            set { TextData.FontTransparent = value; }
        }

        /// <summary>Gets or sets the padding of the text.</summary>
        public PaddingF TextPadding
        {
            get { return TextData.TextPadding; }
            set { TextData.TextPadding = value; }
        }

        /// <summary>Gets or sets the alignment of the text.</summary>
        public ContentAlignment TextAlign
        {
            get { return TextData.TextAlign; }
            set { TextData.TextAlign = value; }
        }

        /// <summary>Gets or sets the pen of the leader line.</summary>
        public AnnotationPen LeaderOutline
        {
            get { return LeaderData.Outline; }
            set { LeaderData.Outline = value; }
        }

        /// <summary>Gets the points of the leader line.</summary>
        public AnnotationPointCollection LeaderPoints
        {
            get { return LeaderData.Points; }
        }

        /// <summary>Gets or sets a value indicating whether the leader line is interpolated.</summary>
        public bool UseLeaderInterpolation
        {
            get { return LeaderData.UseInterpolation; }
            set { LeaderData.UseInterpolation = value; }
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            FreeTextAnnotationData annotation = new FreeTextAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

    }
}

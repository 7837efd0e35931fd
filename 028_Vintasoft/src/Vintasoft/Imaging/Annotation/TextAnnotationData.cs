using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A text in a rectangle.
    /// </summary>
    [Serializable]
    public class TextAnnotationData : RectangleAnnotationData
    {

        string _text = string.Empty;
        AnnotationFont _font = new AnnotationFont(FontFamily.GenericSansSerif.Name, 12f);
        AnnotationBrushBase _fontBrush = new AnnotationSolidBrush(Color.Black);
        bool _fontTransparent;
        PaddingF _textPadding;
        ContentAlignment _textAlign = ContentAlignment.TopLeft;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextAnnotationData"/> class.
        /// </summary>
        public TextAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextAnnotationData"/> class from serialized data.
        /// </summary>
        public TextAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _text = info.GetString("Text");
            _font = (AnnotationFont)info.GetValue("Font", typeof(AnnotationFont));
            _fontBrush = (AnnotationBrushBase)info.GetValue("FontBrush", typeof(AnnotationBrushBase));
            _fontTransparent = info.GetBoolean("FontTransparent");
            _textPadding = (PaddingF)info.GetValue("TextPadding", typeof(PaddingF));
            _textAlign = (ContentAlignment)info.GetValue("TextAlign", typeof(ContentAlignment));
        }

        /// <summary>Gets or sets the text.</summary>
        public string Text
        {
            get { return _text; }
            set { SetValue("Text", ref _text, value); }
        }

        /// <summary>Gets or sets the font of the text.</summary>
        public AnnotationFont Font
        {
            get { return _font; }
            set { SetValue("Font", ref _font, value); }
        }

        /// <summary>Gets or sets the brush of the text; null means no text is drawn.</summary>
        public AnnotationBrushBase FontBrush
        {
            get { return _fontBrush; }
            set { SetValue("FontBrush", ref _fontBrush, value); }
        }

        /// <summary>Gets or sets a value indicating whether the text is cut out of the fill.</summary>
        public bool FontTransparent
        {
            get { return _fontTransparent; }
            set { SetValue("FontTransparent", ref _fontTransparent, value); }
        }

        /// <summary>Gets or sets the padding between the rectangle and the text.</summary>
        public PaddingF TextPadding
        {
            get { return _textPadding; }
            set { SetValue("TextPadding", ref _textPadding, value); }
        }

        /// <summary>Gets or sets the alignment of the text.</summary>
        public ContentAlignment TextAlign
        {
            get { return _textAlign; }
            set { SetValue("TextAlign", ref _textAlign, value); }
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            TextAnnotationData annotation = new TextAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            TextAnnotationData annotation = (TextAnnotationData)target;
            base.CopyTo(annotation);
            annotation.Text = Text;
            annotation.Font = Font == null ? null : (AnnotationFont)Font.Clone();
            annotation.FontBrush = FontBrush == null ? null : (AnnotationBrushBase)FontBrush.Clone();
            annotation.FontTransparent = FontTransparent;
            annotation.TextPadding = TextPadding;
            annotation.TextAlign = TextAlign;
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Text", _text);
            info.AddValue("Font", _font);
            info.AddValue("FontBrush", _fontBrush);
            info.AddValue("FontTransparent", _fontTransparent);
            info.AddValue("TextPadding", _textPadding);
            info.AddValue("TextAlign", _textAlign);
        }

    }
}

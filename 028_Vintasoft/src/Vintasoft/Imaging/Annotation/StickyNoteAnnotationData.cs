using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A sticky note: a text shown expanded, or collapsed to a small text or image.
    /// </summary>
    [Serializable]
    public class StickyNoteAnnotationData : CompositeAnnotationData
    {

        StickyNoteAnnotationCollapsedType _collapsedType;

        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteAnnotationData"/> class.
        /// </summary>
        public StickyNoteAnnotationData()
            : base(new TextAnnotationData(), new TextAnnotationData(), new EmbeddedImageAnnotationData())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteAnnotationData"/> class from serialized data.
        /// </summary>
        public StickyNoteAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _collapsedType = (StickyNoteAnnotationCollapsedType)info.GetValue("CollapsedType", typeof(StickyNoteAnnotationCollapsedType));
        }

        /// <summary>Gets the text shown when the note is expanded.</summary>
        public TextAnnotationData ExpandedTextData
        {
            get { return (TextAnnotationData)Items[0]; }
        }

        /// <summary>Gets the text shown when the note is collapsed to a text.</summary>
        public TextAnnotationData CollapsedTextData
        {
            get { return (TextAnnotationData)Items[1]; }
        }

        /// <summary>Gets the image shown when the note is collapsed to an image.</summary>
        public EmbeddedImageAnnotationData CollapsedImageData
        {
            get { return (EmbeddedImageAnnotationData)Items[2]; }
        }

        /// <summary>Gets or sets what the note shows when it is collapsed.</summary>
        public StickyNoteAnnotationCollapsedType CollapsedType
        {
            get { return _collapsedType; }
            set { SetValue("CollapsedType", ref _collapsedType, value); }
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            StickyNoteAnnotationData annotation = new StickyNoteAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            base.CopyTo(target);
            ((StickyNoteAnnotationData)target).CollapsedType = CollapsedType;
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("CollapsedType", _collapsedType);
        }

    }
}

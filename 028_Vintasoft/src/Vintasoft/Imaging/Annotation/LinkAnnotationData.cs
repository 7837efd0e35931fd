using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A hyperlink: a text in a rectangle that leads to an address.
    /// </summary>
    [Serializable]
    public class LinkAnnotationData : RectangleAnnotationData
    {

        string _text = string.Empty;
        string _hyperLink = string.Empty;
        LinkAppearance _linkAppearance = new LinkAppearance();
        LinkAppearance _hoveredLinkAppearance = DefaultAnnotationAppearance.LinkHoveredAppearance;
        LinkAppearance _clickedLinkAppearance = DefaultAnnotationAppearance.LinkClickedAppearance;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkAnnotationData"/> class.
        /// </summary>
        public LinkAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkAnnotationData"/> class from serialized data.
        /// </summary>
        public LinkAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _text = info.GetString("Text");
            _hyperLink = info.GetString("HyperLink");
            _linkAppearance = (LinkAppearance)info.GetValue("LinkAppearance", typeof(LinkAppearance));
            _hoveredLinkAppearance = (LinkAppearance)info.GetValue("HoveredLinkAppearance", typeof(LinkAppearance));
            _clickedLinkAppearance = (LinkAppearance)info.GetValue("ClickedLinkAppearance", typeof(LinkAppearance));
        }

        /// <summary>Gets or sets the text.</summary>
        public string Text
        {
            get { return _text; }
            set { SetValue("Text", ref _text, value); }
        }

        /// <summary>Gets or sets the address of the link.</summary>
        public string HyperLink
        {
            get { return _hyperLink; }
            set { SetValue("HyperLink", ref _hyperLink, value); }
        }

        /// <summary>Gets or sets the appearance of the link in the normal state.</summary>
        public LinkAppearance LinkAppearance
        {
            get { return _linkAppearance; }
            set { SetValue("LinkAppearance", ref _linkAppearance, value); }
        }

        /// <summary>Gets or sets the appearance of the hovered link.</summary>
        public LinkAppearance HoveredLinkAppearance
        {
            get { return _hoveredLinkAppearance; }
            set { SetValue("HoveredLinkAppearance", ref _hoveredLinkAppearance, value); }
        }

        /// <summary>Gets or sets the appearance of the clicked link.</summary>
        public LinkAppearance ClickedLinkAppearance
        {
            get { return _clickedLinkAppearance; }
            set { SetValue("ClickedLinkAppearance", ref _clickedLinkAppearance, value); }
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            LinkAnnotationData annotation = new LinkAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            LinkAnnotationData annotation = (LinkAnnotationData)target;
            base.CopyTo(annotation);
            annotation.Text = Text;
            annotation.HyperLink = HyperLink;
            annotation.LinkAppearance = (LinkAppearance)LinkAppearance.Clone();
            annotation.HoveredLinkAppearance = (LinkAppearance)HoveredLinkAppearance.Clone();
            annotation.ClickedLinkAppearance = (LinkAppearance)ClickedLinkAppearance.Clone();
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Text", _text);
            info.AddValue("HyperLink", _hyperLink);
            info.AddValue("LinkAppearance", _linkAppearance);
            info.AddValue("HoveredLinkAppearance", _hoveredLinkAppearance);
            info.AddValue("ClickedLinkAppearance", _clickedLinkAppearance);
        }

    }
}

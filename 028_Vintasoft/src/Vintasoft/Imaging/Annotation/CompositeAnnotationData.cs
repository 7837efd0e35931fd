using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// An annotation made of other annotations; moving it moves its parts, and a change of a part
    /// is reported as a change of the composite.
    /// </summary>
    [Serializable]
    public abstract class CompositeAnnotationData : AnnotationData, IDeserializationCallback
    {

        AnnotationData[] _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeAnnotationData"/> class.
        /// </summary>
        protected CompositeAnnotationData(params AnnotationData[] items)
            : base()
        {
            SetItems(items);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeAnnotationData"/> class from serialized data.
        /// </summary>
        protected CompositeAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // the parts are complete only when the whole graph is read: see OnDeserialization
            _items = (AnnotationData[])info.GetValue("Items", typeof(AnnotationData[]));
        }

        /// <summary>Gets the parts of the annotation.</summary>
        public ReadOnlyCollection<AnnotationData> Items
        {
            get { return Array.AsReadOnly(_items); }
        }

        /// <summary>
        /// Gets or sets the centre of the parts' bounding box; setting it moves every part.
        /// </summary>
        public override PointF Location
        {
            get
            {
                RectangleF box = GetPartsBoundingBox();
                return new PointF(box.X + box.Width / 2, box.Y + box.Height / 2);
            }
            set
            {
                PointF location = Location;
                float dx = value.X - location.X;
                float dy = value.Y - location.Y;
                if (dx == 0 && dy == 0)
                    return;
                foreach (AnnotationData item in _items)
                    item.Location = new PointF(item.Location.X + dx, item.Location.Y + dy);
            }
        }

        /// <summary>
        /// Gets or sets the size of the parts' bounding box; setting it scales every part about
        /// the centre of the box (parts of an empty box take the size as it is).
        /// </summary>
        public override SizeF Size
        {
            get { return GetPartsBoundingBox().Size; }
            set
            {
                RectangleF box = GetPartsBoundingBox();
                if (box.Size == value)
                    return;
                if (box.Width == 0 || box.Height == 0)
                {
                    // nothing to scale (a new annotation): the parts take the size
                    foreach (AnnotationData item in _items)
                        item.Size = value;
                    return;
                }
                float scaleX = value.Width / box.Width;
                float scaleY = value.Height / box.Height;
                PointF center = new PointF(box.X + box.Width / 2, box.Y + box.Height / 2);
                foreach (AnnotationData item in _items)
                {
                    RectangleF itemBox = item.GetBoundingBox();
                    PointF itemCenter = new PointF(itemBox.X + itemBox.Width / 2, itemBox.Y + itemBox.Height / 2);
                    item.Size = new SizeF(item.Size.Width * scaleX, item.Size.Height * scaleY);
                    item.Location = new PointF(
                        item.Location.X + (center.X + (itemCenter.X - center.X) * scaleX - itemCenter.X),
                        item.Location.Y + (center.Y + (itemCenter.Y - center.Y) * scaleY - itemCenter.Y));
                }
            }
        }

        /// <summary>
        /// Returns the union of the bounding boxes of the parts.
        /// </summary>
        public override RectangleF GetBoundingBox(PointF location, SizeF size, float rotation)
        {
            return GetPartsBoundingBox();
        }

        RectangleF GetPartsBoundingBox()
        {
            RectangleF result = RectangleF.Empty;
            for (int i = 0; i < _items.Length; i++)
            {
                RectangleF box = _items[i].GetBoundingBox();
                result = i == 0 ? box : RectangleF.Union(result, box);
            }
            return result;
        }

        /// <summary>
        /// Copies the state of this annotation (and of its parts) to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            CompositeAnnotationData annotation = (CompositeAnnotationData)target;
            base.CopyTo(annotation);
            for (int i = 0; i < _items.Length && i < annotation._items.Length; i++)
                _items[i].CopyTo(annotation._items[i]);
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Items", _items);
        }

        /// <summary>
        /// Releases the parts.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (AnnotationData item in _items)
                    item.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Follows the changes of the parts once the deserialized graph is complete.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            SetItems(_items);
        }

        void SetItems(AnnotationData[] items)
        {
            _items = items;
            foreach (AnnotationData item in _items)
                item.PropertyChanged += Item_PropertyChanged;
        }

        void Item_PropertyChanged(object sender, ObjectPropertyChangedEventArgs e)
        {
            OnPropertyChanged(e);
        }

    }
}

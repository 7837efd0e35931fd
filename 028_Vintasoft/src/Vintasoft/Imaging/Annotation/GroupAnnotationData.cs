using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A named group (layer) of annotations.
    /// </summary>
    [Serializable]
    public class GroupAnnotationData : AnnotationData, IDeserializationCallback
    {

        AnnotationDataCollection _items = new AnnotationDataCollection();
        [NonSerialized]
        AnnotationData[] _deserializedItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAnnotationData"/> class.
        /// </summary>
        public GroupAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAnnotationData"/> class from serialized data.
        /// </summary>
        public GroupAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // the items are complete only when the whole graph is read: see OnDeserialization
            _deserializedItems = (AnnotationData[])info.GetValue("Items", typeof(AnnotationData[]));
        }

        /// <summary>
        /// Fills the group once the deserialized graph is complete.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_deserializedItems != null)
                _items.AddRange(_deserializedItems);
            _deserializedItems = null;
        }

        /// <summary>Gets the annotations of the group.</summary>
        public AnnotationDataCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Returns the union of the bounding boxes of the items.
        /// </summary>
        public override RectangleF GetBoundingBox(PointF location, SizeF size, float rotation)
        {
            RectangleF result = RectangleF.Empty;
            for (int i = 0; i < _items.Count; i++)
            {
                RectangleF box = _items[i].GetBoundingBox();
                result = i == 0 ? box : RectangleF.Union(result, box);
            }
            return result;
        }

        /// <summary>
        /// Creates a copy of the group (with copies of the items).
        /// </summary>
        public override object Clone()
        {
            GroupAnnotationData annotation = new GroupAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            GroupAnnotationData annotation = (GroupAnnotationData)target;
            base.CopyTo(annotation);
            annotation._items.Clear();
            annotation._items.AddRange(((AnnotationDataCollection)_items.Clone()).ToArray());
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Items", _items.ToArray());
        }

        /// <summary>
        /// Releases the items.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _items.ClearAndDisposeItems();
            base.Dispose(disposing);
        }

    }
}

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A leader line: a polyline whose ends may be joined to other annotations.
    /// </summary>
    [Serializable]
    public class LeaderLineAnnotationData : LinesAnnotationData
    {

        AnnotationData _startAnnotationData;
        AnnotationData _endAnnotationData;

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderLineAnnotationData"/> class.
        /// </summary>
        public LeaderLineAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderLineAnnotationData"/> class from serialized data.
        /// </summary>
        public LeaderLineAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _startAnnotationData = (AnnotationData)info.GetValue("StartAnnotationData", typeof(AnnotationData));
            _endAnnotationData = (AnnotationData)info.GetValue("EndAnnotationData", typeof(AnnotationData));
        }

        /// <summary>
        /// Gets or sets the annotation at the start of the line.
        /// </summary>
        public AnnotationData StartAnnotationData
        {
            get { return _startAnnotationData; }
            set { SetValue("StartAnnotationData", ref _startAnnotationData, value); }
        }

        /// <summary>
        /// Gets or sets the annotation at the end of the line.
        /// </summary>
        public AnnotationData EndAnnotationData
        {
            get { return _endAnnotationData; }
            set { SetValue("EndAnnotationData", ref _endAnnotationData, value); }
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            LeaderLineAnnotationData annotation = new LeaderLineAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            LeaderLineAnnotationData annotation = (LeaderLineAnnotationData)target;
            base.CopyTo(annotation);
            annotation.StartAnnotationData = StartAnnotationData == null ? null : (AnnotationData)StartAnnotationData.Clone();
            annotation.EndAnnotationData = EndAnnotationData == null ? null : (AnnotationData)EndAnnotationData.Clone();
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("StartAnnotationData", _startAnnotationData);
            info.AddValue("EndAnnotationData", _endAnnotationData);
        }

    }
}

using System;
using System.Collections.Generic;
using System.Drawing;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A list of the points of an annotation; reports each change through <see cref="Changed"/>.
    /// </summary>
    [Serializable]
    public class AnnotationPointCollection : List<PointF>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationPointCollection"/> class.
        /// </summary>
        public AnnotationPointCollection()
        {
        }

        /// <summary>
        /// Occurs when the points were changed through <see cref="AddRange"/>, <see cref="ClearAndAddRange"/>
        /// or <see cref="Clear"/> of this collection.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;

        /// <summary>Gets or sets the point at <paramref name="index"/>.</summary>
        public new PointF this[int index]
        {
            get { return base[index]; }
            set
            {
                base[index] = value;
                OnChanged();
            }
        }

        /// <summary>Adds points.</summary>
        public new void AddRange(IEnumerable<PointF> points)
        {
            base.AddRange(points);
            OnChanged();
        }

        /// <summary>Removes all points.</summary>
        public new void Clear()
        {
            base.Clear();
            OnChanged();
        }


        /// <summary>Replaces all points.</summary>
        public void ClearAndAddRange(IEnumerable<PointF> points)
        {
            base.Clear();
            base.AddRange(points);
            OnChanged();
        }

        void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

    }
}

using System;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Base class of the brushes that fill annotations.
    /// </summary>
    [Serializable]
    public abstract class AnnotationBrushBase : ICloneable, IDisposable
    {

        AnnotationBrushType _type;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationBrushBase"/> class.
        /// </summary>
        protected AnnotationBrushBase(AnnotationBrushType type)
        {
            _type = type;
        }

        /// <summary>Gets the brush type.</summary>
        public AnnotationBrushType Type
        {
            get { return _type; }
        }

        /// <summary>Creates a copy of the brush.</summary>
        public abstract object Clone();

        /// <summary>Releases the resources of the brush.</summary>
        public virtual void Dispose()
        {
        }

    }
}

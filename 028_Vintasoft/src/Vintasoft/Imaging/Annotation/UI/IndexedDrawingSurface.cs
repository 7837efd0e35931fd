using System.Drawing;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// A drawing surface that shows what another surface shows and knows the annotation collection and the index of
    /// the annotation that is drawn on it.
    /// </summary>
    internal class IndexedDrawingSurface : DrawingSurface
    {

        #region Fields

        AnnotationViewCollection _collection;

        int _index;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedDrawingSurface"/> class.
        /// </summary>
        /// <param name="drawingSurface">The surface whose image, transform and visible part this surface has.</param>
        /// <param name="collection">The collection of the annotations drawn on the surface.</param>
        internal IndexedDrawingSurface(DrawingSurface drawingSurface, AnnotationViewCollection collection)
            : base(drawingSurface.Image, drawingSurface.Transform, drawingSurface.GetVisibleRect())
        {
            _collection = collection;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Sets the index, in the collection, of the annotation drawn on the surface.
        /// </summary>
        internal void SetIndex(int index)
        {
            _index = index;
        }

        #endregion

    }
}

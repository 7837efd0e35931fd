using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The base of the interaction controllers of point-based annotations: gives the annotation as an
    /// <see cref="IPointBasedAnnotation"/> and its points, as stored and as seen on the image.
    /// </summary>
    public abstract class PointBasedAnnotationInteractionControllerBase : PointBasedObjectInteractionControllerBase
    {

        #region Fields

        IPointBasedAnnotation _interactiveObject;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PointBasedAnnotationInteractionControllerBase"/> class.
        /// </summary>
        /// <param name="interactiveObject">The annotation the controller changes.</param>
        protected PointBasedAnnotationInteractionControllerBase(IPointBasedAnnotation interactiveObject)
            : base(interactiveObject)
        {
            _interactiveObject = interactiveObject;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the annotation the controller changes.
        /// </summary>
        protected new IPointBasedAnnotation InteractiveObject
        {
            get { return _interactiveObject; }
        }

        /// <summary>
        /// Gets or sets the rotation angle of the annotation.
        /// </summary>
        protected float RotationAngle
        {
            get { return _interactiveObject.RotationAngle; }
            set { _interactiveObject.RotationAngle = value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a copy of the points of the annotation, as the annotation stores them.
        /// </summary>
        protected PointF[] GetObjectPoints()
        {
            return GetTransformationPoints();
        }

        /// <summary>
        /// Returns the points of the annotation as they are seen on the image (moved and turned with the annotation).
        /// </summary>
        protected PointF[] GetObjectPointsInVisualSpace()
        {
            PointF[] points = GetObjectPoints();
            AnnotationView view = _interactiveObject as AnnotationView;
            if (view != null && points.Length > 0)
            {
                using (Matrix transform = view.GetTransformFromContentToImageSpace())
                    transform.TransformPoints(points);
            }
            return points;
        }

        /// <summary>
        /// Returns the point, in image space, the stored points of the annotation are relative to.
        /// </summary>
        protected PointF GetLocation()
        {
            AnnotationView view = _interactiveObject as AnnotationView;
            if (view != null)
                return view.Data.GetLocationWithoutRotation();
            return _interactiveObject.Location;
        }

        /// <summary>
        /// Sets a point of the annotation.
        /// </summary>
        protected void SetObjectPoint(int index, PointF point)
        {
            _interactiveObject.SetPoint(index, point);
        }

        #endregion

    }
}

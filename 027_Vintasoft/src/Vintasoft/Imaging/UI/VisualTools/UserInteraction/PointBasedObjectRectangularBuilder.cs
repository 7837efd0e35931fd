using System.Drawing;

using ColorConversion;

using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Helps user to build the point-based interactive object by mouse drag (the obtained object has rectangular shape).
    /// </summary>
    public class PointBasedObjectRectangularBuilder : PointBasedObjectInteractionControllerBase
    {
        #region Fields

        private PointF[] _points;
        private RectangleF _initRect;
        private ImageBoundsArea _area = new ImageBoundsArea(InteractionAreaType.Movable);

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PointBasedObjectRectangularBuilder"/> class.
        /// </summary>
        /// <param name="interactiveObject">The point-based interactive object.</param>
        public PointBasedObjectRectangularBuilder(IPointBasedInteractiveObject interactiveObject)
            : base(interactiveObject)
        {
            this.InteractionAreaList.Add(_area);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Performs the interaction (modifies the obtained object).
        /// </summary>
        /// <param name="args">A <see cref="InteractionEventArgs"/> that contains the event data.</param>
        protected override void PerformInteraction(InteractionEventArgs args)
        {
            PointF end = args.Location;

            if (args.Action == InteractionAreaAction.Begin)
            {
                // On Begin, the current points are moved so that point 0 lands at the mouse
                // location, and they are shrunk to at most about one unit per axis so the drag
                // sets the final size.
                _points = GetTransformationPoints();

                if (_points.Length > 0)
                {
                    _initRect = GeometryHelper.GetBoundingRect(_points);

                    double scaleX = 1;
                    double scaleY = 1;
                    // A side of one unit or less keeps scale 1. A side of 50 gets scale 0.02, so
                    // the side becomes 1 unit.
                    if (_initRect.Width > 1)
                        scaleX = 1 / _initRect.Width;
                    if (_initRect.Height > 1)
                        scaleY = 1 / _initRect.Height;

                    var matrix = new AffineMatrix();
                    matrix.TranslatePrepend(-_points[0].X, -_points[0].Y);
                    matrix.Scale(scaleX, scaleY);
                    matrix.Translate(args.Location.X, args.Location.Y);

                    PointFAffineTransform.TransformPoints(matrix, _points);
                    // The box is measured again after scaling; the Move branch scales relative to
                    // this rectangle.
                    _initRect = GeometryHelper.GetBoundingRect(_points);

                    SetTransformationPoints(_points);
                }
            }
            else if (args.Action == InteractionAreaAction.Move)
            {
                PointF start = args.StartLocation;
                end = args.Location;
                // The drag offset is measured from the start location, not from the previous
                // event, so each Move recomputes the shape from the saved points instead of adding
                // to the last result.
                double dx = end.X - start.X;
                double dy = end.Y - start.Y;

                // The points saved at Begin are copied, so they stay unchanged for later Move
                // events.
                PointF[] points = new PointF[_points.Length];
                _points.CopyTo(points, 0);

                var matrix = new AffineMatrix();
                matrix.TranslatePrepend(-_initRect.X, -_initRect.Y);
                // The box's top-left corner stays fixed. With a width of 1 and a drag of dx = 40,
                // the scale is 41, so the width grows to 41. Dragging left or up past the corner
                // gives a negative scale and mirrors the shape. A width or height of zero leaves
                // that axis unscaled.
                double scaleX = _initRect.Width != 0 ? 1 + dx / _initRect.Width : 1;
                double scaleY = _initRect.Height != 0 ? 1 + dy / _initRect.Height : 1;
                matrix.Scale(scaleX, scaleY);
                matrix.Translate(_initRect.X, _initRect.Y);
                PointFAffineTransform.TransformPoints(matrix, points);
                
                SetTransformationPoints(points);
            }
        }

        /// <summary>
        /// Resets this controller to default state.
        /// </summary>
        public override void Reset()
        {
            _points = null;
            _initRect = RectangleF.Empty;
        }

        #endregion

    }
}

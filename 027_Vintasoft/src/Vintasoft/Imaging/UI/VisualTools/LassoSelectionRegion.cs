namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// Represents a lasso selection region.
    /// </summary>
    public class LassoSelectionRegion : PolygonalSelectionRegion
    {

        #region Fields

        private readonly float _minSpace = 1.0f;

        #endregion

        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LassoSelectionRegion"/> class.
        /// </summary>
        public LassoSelectionRegion()
            : base()
        {
            // The freehand builder also needs at least three points. Its last argument is the
            // _minSpace spacing of 1.0.
            base.BuildingInteractionController = new UserInteraction.PointBasedObjectFreehandBuilder(this, 3, _minSpace);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates an instance of the selection region class.
        /// </summary>
        /// <returns>
        /// An instance of the selection region class.
        /// </returns>
        public override SelectionRegionBase CreateInstance()
        {
            return new LassoSelectionRegion();
        }
        #endregion

    }
}

using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;

using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.TypeConverters;

using Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Represents the leader line that is used in annotations, like <see cref="FreeTextAnnotationView"/>.
    /// </summary>
    public class LeaderLineAnnotationView : LinesAnnotationView
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderLineAnnotationView"/> class.
        /// </summary>
        /// <param name="annotationData">Leader line data.</param>
        public LeaderLineAnnotationView(LeaderLineAnnotationData annotationData)
            : base(annotationData)
        {
            // This replaces the transformer set up by the base class with a point-based one, so
            // the leader is edited point by point.
            Transformer = new PointBasedAnnotationPointTransformer(this);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the start annotation data.
        /// </summary>
        /// <value>
        /// The annotation data of annotation, that started this annotation.
        /// </value>
        public AnnotationData StartAnnotationData
        {
            get
            {
                return data.StartAnnotationData;
            }
            set
            {
                data.StartAnnotationData = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether annotation is ready to use in the interaction mode.
        /// </summary>
        /// <value>
        /// <b>True</b> if annotation is ready to use in the interaction mode; otherwise, <b>false</b>.
        /// </value>
        public override bool IsReadyForDrawing
        {
            get
            {
                // One content-space point is enough here, while the base class needs more than
                // one. A leader can therefore be shown as soon as its first point is placed.
                PointF[] linePoints = this.data.GetLinePointsInContentSpace();
                return linePoints.Length > 0;
            }
        }

        /// <summary>
        /// Gets or sets the end annotation data.
        /// </summary>
        /// <value>
        /// The annotation data of annotation, that ended this annotation.
        /// </value>
        public AnnotationData EndAnnotationData
        {
            get
            {
                return data.EndAnnotationData;
            }
            set
            {
                data.EndAnnotationData = value;
            }
        }

        /// <summary>
        /// Gets the annotation data.
        /// </summary>
        private new LeaderLineAnnotationData data
        {
            get
            {
                return (LeaderLineAnnotationData)Data;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// Clone of this instance.
        /// </returns>
        public override object Clone()
        {
            // Unlike LinesAnnotationView.Clone, this does not copy GripMode, so the clone keeps
            // its default grip mode.
            return new LeaderLineAnnotationView((LeaderLineAnnotationData)Data.Clone());
        }

        #endregion

    }
}

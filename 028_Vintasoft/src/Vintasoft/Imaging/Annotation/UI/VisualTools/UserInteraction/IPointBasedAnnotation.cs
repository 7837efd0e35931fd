using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using VintasoftAnnotation = Vintasoft.Imaging.Annotation;

namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Specifies that interactive object can be a point-based annotation.
    /// </summary>
    public interface IPointBasedAnnotation : IPointBasedInteractiveObject
    {
        /// <summary>
        /// Gets or sets the location of annotation, in document coordinates.
        /// </summary>
        new PointF Location
        {
            // Declared with new, so this hides any Location inherited from the base interface;
            // callers typed as the base interface still reach the base member.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the size of the annotation, in document coordinates.
        /// </summary>
        new SizeF Size
        {
            // Also declared with new; an implementer must supply this Size and any hidden base
            // Size, explicitly if the types differ.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the angle of rotation, in document coordinates.
        /// </summary>
        /// <value>
        /// Value indicates the clockwise angle at which to rotate the annotation.
        /// </value>
        float RotationAngle
        {
            // Positive values rotate clockwise.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is mirrored horizontally.
        /// </summary>
        bool HorizontalMirrored
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is mirrored vertically.
        /// </summary>
        bool VerticalMirrored
        {
            get;
            set;
        }
    }
}

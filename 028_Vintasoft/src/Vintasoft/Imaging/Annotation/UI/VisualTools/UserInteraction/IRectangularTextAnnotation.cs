using Vintasoft.Imaging;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using VintasoftAnnotation = Vintasoft.Imaging.Annotation;

namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
	/// <summary>
	/// Specifies that properties of text are visible and rectangular.
	/// </summary>
	public interface IRectangularTextAnnotation : IRectangularInteractiveObject, ITextInteractiveObject
	{
        /// <summary>
        /// Gets or sets text of annotation.
        /// </summary>
        new string Text
        {
            // Declared with new, so it hides Text from the base interfaces; an implementation must
            // provide it, explicitly if types differ.
            get;
            set;
        }
	}
}

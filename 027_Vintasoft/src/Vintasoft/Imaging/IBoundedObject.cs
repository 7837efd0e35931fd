using System.Drawing;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// An object that has a bounding box.
    /// </summary>
    public interface IBoundedObject
    {
        /// <summary>
        /// Returns the bounding box of the object.
        /// </summary>
        Rectangle GetBoundingBox();
    }
}

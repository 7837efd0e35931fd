using System;

namespace Vintasoft.Imaging.Pdf.UI
{
    /// <summary>
    /// Specifies the redactable content type.
    /// </summary>
    [Flags]
    public enum RedactionMarkType
    {
        /// <summary>
        /// Removes the raster graphics (stencils and images) from the marked redact area.
        /// </summary>
        RemoveRasterGraphics = 0x1,
        /// <summary>
        /// Removes the vector graphics from the marked redact area.
        /// </summary>
        RemoveVectorGraphics = 0x02,
        /// <summary>
        /// Removes the text (clipping is applied) from the marked redact area.
        /// </summary>
        RemoveText = 0x4,
        /// <summary>
        /// Removes the annotations from the marked redact area.
        /// </summary>
        /// <remarks>
        /// Annotation is removed if marked area rectangle intersects with annotation rectangle.
        /// </remarks>
        RemoveAnnotations = 0x8,
        /// <summary>
        /// Removes the raster and vector graphics, text and annotations from the marked redact area.
        /// </summary>
        RemoveAll = RemoveRasterGraphics | RemoveVectorGraphics | RemoveText | RemoveAnnotations
    }
}

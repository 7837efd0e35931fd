using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging
{
    public partial class VintasoftImage
    {

        /// <summary>
        /// Prepares the image for rendering with specified rendering settings; the rendering
        /// settings of this model need no preparation beyond the image resolution.
        /// </summary>
        internal void SetRenderingSettingsForRendering(RenderingSettings renderingSettings)
        {
            PrepareRenderingSettings(renderingSettings);
        }

        /// <summary>
        /// Ends the rendering started by <see cref="SetRenderingSettingsForRendering"/>; nothing is held for it.
        /// </summary>
        internal void ResetRenderingSettingsForRendering(RenderingSettings renderingSettings)
        {
        }

        /// <summary>
        /// Returns a copy of the bitmap of the image rendered with specified rendering settings, which the caller owns.
        /// </summary>
        internal VintasoftBitmap GetImage(RenderingSettings renderingSettings)
        {
            return GetVintasoftBitmap(null, renderingSettings, DecodingSettings);
        }

    }
}

namespace ColorConversion {
    using System.Windows.Forms;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs.Decoders;

    /// \if russian
    /// Задание на перерисовку изображения.
    /// \endif
    /// <summary>
    /// The image drawing task.
    /// </summary>
    internal class ImageRenderJob : ViewerJob {

        /// \if russian
        /// Изображение, которое должно быть отображено.
        /// \endif
        /// <summary>
        /// The Vintasoft image that should be displayed.
        /// </summary>
        VintasoftImage image;

        /// \if russian
        /// Параметры рендеринга изображения.
        /// \endif
        /// <summary>
        /// The image rendering settings.
        /// </summary>
        RenderingSettings renderingSettings;

        /// <summary>
        /// Creates a job that draws the given image with the given rendering settings. Neither
        /// argument is checked for null here; both are stored exactly as passed.
        /// </summary>
        internal ImageRenderJob(VintasoftImage image, RenderingSettings renderingSettings) {
            this.image = image;
            this.renderingSettings = renderingSettings;
        }
    }
}

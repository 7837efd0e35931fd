using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Annotation.UI;
using Vintasoft.Imaging.Pdf.Print;
using System.ComponentModel.Design;

namespace Vintasoft.Imaging.Annotation.Pdf.Print
{
    /// <summary>
    /// Printing document, which supports PDF annotation printing.
    /// </summary>
    public class AnnotatedPdfPrintDocument : PdfPrintDocument
    {

        #region Fields

        /// <summary>
        /// Created in OnBeginPrint and disposed in OnEndPrint, so it is only valid during a print
        /// job.
        /// </summary>
        AnnotationViewController _annotationViewController;
        AnnotationDataController _annotationDataController;

        /// <summary>
        /// Annotations are printed by default, matching the DefaultValue attribute.
        /// </summary>
        bool _printAnnotations = true;
        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotatedPdfPrintDocument"/> class.
        /// </summary>
        public AnnotatedPdfPrintDocument()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotatedPdfPrintDocument"/> class.
        /// </summary>
        /// <param name="annotationDataController">The annotation data controller.</param>
        /// <exception cref="ArgumentNullException"><i>annotationDataController</i> is null.</exception>
        public AnnotatedPdfPrintDocument(AnnotationDataController annotationDataController)
        {
            if (annotationDataController == null)
                throw new ArgumentNullException();

            _annotationDataController = annotationDataController;
        }

        #endregion



        #region Propeties

        /// <summary>
        /// Gets or sets a value indicating whether the images should be printed with annotations.
        /// </summary>
        [Description("Indicates whether the images should be printed with annotations.")]
        [DefaultValue(true)]
        public bool PrintAnnotations
        {
            get
            {
                return _printAnnotations;
            }
            set
            {
                _printAnnotations = value;
            }
        }

        /// <summary>
        /// Gets or sets the annotation data controller.
        /// </summary>
        [Browsable(false)]
        public AnnotationDataController AnnotationDataController
        {
            get
            {
                return _annotationDataController;
            }
            set
            {
                // Null can be set here; the check happens only when printing begins.
                _annotationDataController = value;
            }
        }

        #endregion



        #region Methods

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            AnnotationDataController annotationDataController = _annotationDataController;
            // The check runs before the base start-of-print logic, so no print job begins without
            // a controller.
            if (annotationDataController == null)
                throw new NullReferenceException();

            base.OnBeginPrint(e);

            // A new view controller is built for each print job from the data controller in use at
            // that moment.
            _annotationViewController = new AnnotationViewController(annotationDataController);
        }

        protected override void DrawImage(VintasoftImage image, Graphics graphics, RectangleF sourceRect, RectangleF destRect, float printerResolutionX, float printerResolutionY)
        {
            base.DrawImage(image, graphics, sourceRect, destRect, printerResolutionX, printerResolutionY);

            // if annotations should be printed
            if (_printAnnotations)
            {
                // get annotations
                AnnotationViewCollection annotations = _annotationViewController.GetAnnotationsView(image);
                // if annotation exists
                if (annotations.Count > 0)
                {
                    // The caller's clip is saved so it can be restored after annotation drawing is
                    // limited to the page area.
                    Region clipRegion = graphics.Clip;
                    graphics.SetClip(destRect);

                    // get image fragment rectangle
                    RectangleF imageFragmentRect = AnnotationSupport.GeometryUtils.ConvertImageRectangle(sourceRect, image.Resolution);

                    // The source rectangle is converted to DIPs using the image resolution, so
                    // annotations line up with the printed page fragment.
                    annotations.Draw(graphics, new ImageTileDrawingSurface(image, imageFragmentRect, destRect));
                    graphics.Flush();
                    // Replace restores the saved clip exactly rather than combining it with
                    // destRect.
                    graphics.SetClip(clipRegion, CombineMode.Replace);
                }
            }
        }

        protected override void OnEndPrint(PrintEventArgs e)
        {
            // The base end-of-print logic runs before the controller is disposed.
            base.OnEndPrint(e);

            // if user does not use annotations we need to force dispose all created controllers
            if (_annotationViewController != null)
            {
                _annotationViewController.Dispose();
                // The field is cleared so a later job creates a new controller.
                _annotationViewController = null;
            }
        }

        /// <summary>
        /// Converts a rectangle measured in pixels to device-independent pixels.
        /// </summary>
        /// <param name="rect">The rectangle in pixels.</param>
        /// <param name="resolution">The image resolution.</param>
        /// <returns>The rectangle in device-independent pixels.</returns>
        private static RectangleF ConvertPixelsToDips(RectangleF rect, Resolution resolution)
        {
            // Each axis uses its own resolution, so images with different horizontal and vertical
            // DPI stay aligned.
            return new RectangleF(
                Tools.ConvertPixelsToDips(rect.X, resolution.Horizontal),
                Tools.ConvertPixelsToDips(rect.Y, resolution.Vertical),
                Tools.ConvertPixelsToDips(rect.Width, resolution.Horizontal),
                Tools.ConvertPixelsToDips(rect.Height, resolution.Vertical));
        }

        #endregion

    }
}

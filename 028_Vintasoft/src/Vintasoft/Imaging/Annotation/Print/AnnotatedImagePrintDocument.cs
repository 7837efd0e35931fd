using System;
using System.Drawing;
using System.Drawing.Printing;

using AnnotationSupport;
using Vintasoft.Imaging.Print;
using Vintasoft.Imaging.Annotation.UI;

namespace Vintasoft.Imaging.Annotation.Print
{
    /// <summary>
    /// Represents the document for printing of annotated images.
    /// </summary>
    public class AnnotatedImagePrintDocument : ImagePrintDocument
    {

        #region Fields

        AnnotationViewController _annotationViewController;

        AnnotationDataController _annotationDataController;

        bool _printAnnotations = true;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotatedImagePrintDocument"/> class.
        /// </summary>
        public AnnotatedImagePrintDocument()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotatedImagePrintDocument"/> class.
        /// </summary>
        /// <param name="annotationDataController">Manages the annotations.</param>
        public AnnotatedImagePrintDocument(AnnotationDataController annotationDataController)
        {
            if (annotationDataController == null)
                throw new ArgumentNullException("annotationDataController");
            _annotationDataController = annotationDataController;
        }

        #endregion

        

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the images should be printed with annotations.
        /// </summary>
        /// 
        /// <returns>
        /// true, if images should be printed with annotations; otherwise, false.
        /// </returns>
        /// 
        /// <remarks>
        /// <para>
        /// Default value is true - images are printed with annotations.
        /// </para>
        /// </remarks>
        [System.ComponentModel.Description("Indicates whether the images should be printed with annotations.")]
        [System.ComponentModel.DefaultValue(true)]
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
        /// Gets or sets an object that manages the annotations.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Annotation data controller stores/provides annotations that should be printed.
        /// </para>
        /// <para>
        /// Printing throws an exception when it begins,
        /// if <see cref="AnnotatedImagePrintDocument.AnnotationDataController"/> is not set.
        /// </para>
        /// </remarks>
        [System.ComponentModel.Browsable(false)]
        public AnnotationDataController AnnotationDataController
        {
            get
            {
                return _annotationDataController;
            }
            set
            {
                _annotationDataController = value;
            }
        }

        #endregion



        #region Methods

        #region PROTECTED

        /// <summary>
        /// Handles the <see cref="E:System.Drawing.Printing.PrintDocument.BeginPrint" /> event. It is called after the 
        /// <b>Print</b> method is called and before the first page of the document prints.
        /// </summary>
        /// <param name="e">A PrintEventArgs that contains the event data.</param>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            // The field is copied to a local first so the null check and the use see the same
            // value even if the property changes in between.
            AnnotationDataController annotationDataController = _annotationDataController;
            if (annotationDataController == null)
                throw new NullReferenceException(AnnotationResources.AnnotatedImagePrintDocument_AnnotationDataControllerIsNull);

            base.OnBeginPrint(e);
            // A new view controller is created for each print job and disposed of in OnEndPrint,
            // so views don't carry over between jobs.
            _annotationViewController = new AnnotationViewController(annotationDataController);
        }

        /// <summary>
        /// Draws the image to graphics.
        /// </summary>
        /// <param name="image">Image for drawing.</param>
        /// <param name="graphics">Graphics surface on which image will be drawn.</param>
        /// <param name="sourceRect">Image resolution rectangle.</param>
        /// <param name="destRect">Graphics resolution rectangle.</param>
        /// <param name="printerResolutionX">
        /// The physical resolution, in dots per inch, of the printer associated with the <see cref="M:PrintPageEventArgs.Graphics" />.
        /// </param>
        /// <param name="printerResolutionY">
        /// The physical resolution, in dots per inch, of the printer associated with the <see cref="M:PrintPageEventArgs.Graphics" />.
        /// </param>
        protected override void DrawImage(VintasoftImage image, Graphics graphics, RectangleF sourceRect, RectangleF destRect, float printerResolutionX, float printerResolutionY)
        {
            base.DrawImage(image, graphics, sourceRect, destRect, printerResolutionX, printerResolutionY);
            if (_printAnnotations)
            {
                // This relies on OnBeginPrint having run; otherwise _annotationViewController is
                // null.
                AnnotationViewCollection annotationViewCollection = _annotationViewController.GetAnnotationsView(image);
                if (annotationViewCollection.Count > 0)
                {
                    // Clipping to the destination rectangle keeps annotations from drawing outside
                    // the printed image area. The previous clip is restored afterwards for the
                    // rest of the page.
                    Region oldClip = graphics.Clip;
                    graphics.SetClip(destRect);
                    // Converts the source rectangle into the image-space bounds that the drawing
                    // surface maps onto destRect.
                    RectangleF imageBounds = GeometryUtils.ConvertImageRectangle(sourceRect, image.Resolution);
                    annotationViewCollection.Draw(graphics, new ImageTileDrawingSurface(image, imageBounds, destRect));
                    graphics.Flush();
                    graphics.SetClip(oldClip, System.Drawing.Drawing2D.CombineMode.Replace);
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="E:System.Drawing.Printing.PrintDocument.EndPrint" /> event. It is called after all pages of the 
        /// entire document have been printed.
        /// </summary>
        /// <param name="e">A PrintEventArgs that contains the event data.</param>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            // Disposing the controller also disposes the view collections it cached during
            // printing.
            base.OnEndPrint(e);
            if (_annotationViewController != null)
            {
                _annotationViewController.Dispose();
                _annotationViewController = null;
            }
        }

        #endregion

        #endregion

    }
}

using System;
using System.Drawing;
using System.Text;

using Vintasoft.Imaging.ImageProcessing.Transforms;
using Vintasoft.Imaging.Annotation.Formatters;

using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Controller that stores the annotations for each image in the <see cref="VintasoftImage"/> collection.
    /// </summary>
    public sealed class AnnotationDataController : AnnotationDataControllerBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDataController"/> class.
        /// </summary>
        /// <param name="images">The image collection.</param>
        public AnnotationDataController(ImageCollection images)
            : base(images)
        {
        }

        #endregion



        #region Methods

        #region PUBLIC

        #region RotateImageWithAnnotations

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>image</b> not in <see cref="AnnotationDataControllerBase.Images"/> collection.</exception>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public void RotateImageWithAnnotations(VintasoftImage image, float angle)
        {
            // IndexOf returns -1 for an image not in the collection, so the index overload's range
            // check throws ArgumentOutOfRangeException instead of rotating some other image.
            this.RotateImageWithAnnotations(Images.IndexOf(image), angle);
        }

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <param name="borderColorType">Determines the border color type.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>image</b> not in <see cref="AnnotationDataControllerBase.Images"/> collection.</exception>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public void RotateImageWithAnnotations(VintasoftImage image, float angle, ImageProcessing.BorderColorType borderColorType)
        {
            // An image missing from the collection gives index -1, which the index overload
            // rejects with ArgumentOutOfRangeException.
            this.RotateImageWithAnnotations(Images.IndexOf(image), angle, borderColorType);
        }

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <param name="borderColor">The border color.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>image</b> not in <see cref="AnnotationDataControllerBase.Images"/> collection.</exception>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public void RotateImageWithAnnotations(VintasoftImage image, float angle, Color borderColor)
        {
            // An image missing from the collection gives index -1, which the index overload
            // rejects with ArgumentOutOfRangeException.
            this.RotateImageWithAnnotations(Images.IndexOf(image), angle, borderColor);
        }

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="index">The index of image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>index</b> is out of range.</exception>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public void RotateImageWithAnnotations(int index, float angle) // angle in degree
        {
            // Checked here so that a bad index fails before GetAnnotations or the image indexer is
            // reached, with the localized message.
            if (index < 0 || index >= Images.Count)
                throw new ArgumentOutOfRangeException(Tools.GetString("Ex_IndexOutOfRange"));

            // The static overload uses a black border, the default of the other two index
            // overloads.
            RotateImageWithAnnotations(
                Images[index],
                GetAnnotations(index),
                angle);
        }

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="index">The index of image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <param name="borderColorType">Determines the border color type.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>index</b> is out of range.</exception>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public void RotateImageWithAnnotations(int index, float angle, ImageProcessing.BorderColorType borderColorType) // angle in degree
        {
            // Checked here so that a bad index fails before GetAnnotations or the image indexer is
            // reached.
            if (index < 0 || index >= Images.Count)
                throw new ArgumentOutOfRangeException(Tools.GetString("Ex_IndexOutOfRange"));

            // The annotations are the controller's own collection for this image, so the rotation
            // changes them in place.
            RotateImageWithAnnotations(
                Images[index],
                GetAnnotations(index),
                angle,
                borderColorType);
        }

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="index">The index of image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <param name="borderColor">The border color.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>index</b> is out of range.</exception>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public void RotateImageWithAnnotations(int index, float angle, Color borderColor) // angle in degree
        {
            // Checked here so that a bad index fails before GetAnnotations or the image indexer is
            // reached.
            if (index < 0 || index >= Images.Count)
                throw new ArgumentOutOfRangeException(Tools.GetString("Ex_IndexOutOfRange"));

            // The annotations are the controller's own collection for this image, so the rotation
            // changes them in place.
            RotateImageWithAnnotations(
                Images[index],
                GetAnnotations(index),
                angle,
                borderColor);
        }

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="annotations">The annotations of the image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public static void RotateImageWithAnnotations(VintasoftImage image, AnnotationDataCollection annotations, float angle) // angle in degree
        {
            // Black is the border color used when the caller gives none.
            RotateImageWithAnnotations(image, annotations, angle, ImageProcessing.BorderColorType.Black);
        }

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="annotations">The annotations of the image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <param name="borderColorType">Determines the border color type.</param>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public static void RotateImageWithAnnotations(VintasoftImage image, AnnotationDataCollection annotations, float angle, ImageProcessing.BorderColorType borderColorType) // angle in degree
        {
            // source width
            int oldImageWidth = image.Width;
            // source height
            int oldImageHeight = image.Height;

            // create rotate image command
            RotateCommand command = new RotateCommand(angle, borderColorType);
            // execute command
            command.ExecuteInPlace(image);

            // apply rotation transformation to annotations
            ApplyRotationTransformationToAnnotations(image, oldImageWidth, oldImageHeight, annotations, angle);
        }

        /// <summary>
        /// Rotates the image and annotations that are stored in the controller.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="annotations">The annotations of the image.</param>
        /// <param name="angle">The rotation angle in degrees.</param>
        /// <param name="borderColor">The border color.</param>
        /// <remarks>
        /// Rotation angle, where positive values specify clockwise rotation, and negative values specify counterclockwise rotation.
        /// </remarks>
        public static void RotateImageWithAnnotations(VintasoftImage image, AnnotationDataCollection annotations, float angle, Color borderColor) // angle in degree
        {
            // source width
            int oldImageWidth = image.Width;
            // source height
            int oldImageHeight = image.Height;

            // create rotate image command
            RotateCommand command = new RotateCommand(angle, borderColor);
            // execute command
            command.ExecuteInPlace(image);

            // apply rotation transformation to annotations
            ApplyRotationTransformationToAnnotations(image, oldImageWidth, oldImageHeight, annotations, angle);
        }

        #endregion

        #endregion


        #region PROTECTED

        /// <summary>
        /// Loads annotations from the specified image and stores them in the annotation collection.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="annotations">The target anoontation collection.</param>
        protected override void LoadAnnotations(VintasoftImage image, AnnotationDataCollection annotations)
        {
            // A new persistence object is made for each load, so the handler added below is
            // attached only for this one load.
            AnnotationPersistence annotationTransformer = new AnnotationPersistence();
            // Forwards formatter deserialization errors to the controller's event, so a caller can
            // see annotations that failed to load.
            annotationTransformer.AddDeserializationExceptionHandler(new EventHandler<AnnotationDataDeserializationExceptionEventArgs>(OnAnnotationDataDeserializationExceptionHandler));
            // LoadFromImage clears the collection first, so annotations already stored for this
            // image are replaced, not merged.
            annotationTransformer.LoadFromImage(annotations, image);
        }

        /// <summary>
        /// Subscribes to the image events.
        /// </summary>
        /// <param name="image">The image which events should be subscribed.</param>
        protected override void SubscribeToImageEvents(VintasoftImage image)
        {
            // Annotations are written only when the image metadata is saved; without this
            // subscription, edited annotations would not reach the saved file.
            image.Metadata.Saving += new EventHandler<VintasoftImageMetadataSavingEventArgs>(OnPropertiesMetadataSaving);
        }

        /// <summary>
        /// Unsubscribes from the image events.
        /// </summary>
        /// <param name="image">The image which events should be unsubscribed.</param>
        protected override void UnsubscribeFromImageEvents(VintasoftImage image)
        {
            // A new delegate over the same instance method compares equal, so -= removes the
            // handler added in SubscribeToImageEvents.
            image.Metadata.Saving -= new EventHandler<VintasoftImageMetadataSavingEventArgs>(OnPropertiesMetadataSaving);
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Handles the event <see cref="AnnotationDataDeserializationException"/>.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void OnAnnotationDataDeserializationExceptionHandler(object sender, AnnotationDataDeserializationExceptionEventArgs e)
        {
            // Raises the controller's event with the same arguments the formatter produced.
            OnAnnotationDataDeserializationException(e);
        }

        /// <summary>
        /// Applies the rotation transformation to annotations.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="oldImageWidth">The old width of the image.</param>
        /// <param name="oldImageHeight">The old height of the image.</param>
        /// <param name="annotations">The annotations.</param>
        /// <param name="angle">The rotation angle.</param>
        private static void ApplyRotationTransformationToAnnotations(VintasoftImage image,
            int oldImageWidth, int oldImageHeight,
            AnnotationDataCollection annotations, float angle)
        {
            // new width
            int newImageWidth = image.Width;
            // new height
            int newImageHeight = image.Height;

            // source image resolution
            float horRes = 96 / image.Resolution.Horizontal;
            // The 96 / resolution factors convert pixels to annotation units. Example: at 192 dpi
            // a 200 px image is 100 units wide, so its center is at 100.
            float verRes = 96 / image.Resolution.Vertical;
            // source image offset
            PointF srcOffset = new PointF(
                horRes * (newImageWidth - oldImageWidth) / 2,
                verRes * (newImageHeight - oldImageHeight) / 2);

            // rotate annotations
            ApplyRotationTransformationToAnnotations(annotations, angle,
                srcOffset,
                new PointF( // center of image
                horRes * oldImageWidth / 2,
                verRes * oldImageHeight / 2));
        }

        /// <summary>
        /// Applies the rotation transformation to annotations.
        /// </summary>
        /// <param name="annotations">The annotations.</param>
        /// <param name="angle">The rotation angle.</param>
        /// <param name="srcOffset">
        /// The offset of the source point of image.
        /// </param>
        /// <param name="centerOfRotation">
        /// The center of rotation.
        /// </param>
        private static void ApplyRotationTransformationToAnnotations(AnnotationDataCollection annotations,
            float angle, PointF srcOffset, PointF centerOfRotation)
        {
            // With no annotations there is nothing to move, and the GDI+ matrix is not created.
            int annotationCount = annotations.Count;
            if (annotationCount == 0)
                return;

            // create matrix for rotation
            using (System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix())
            {
                // Translate is applied before RotateAt here, so in GDI+'s prepend order the point
                // is rotated about the old center first, then shifted by half the size change. For
                // a 90° turn of 200x100 px at 96 dpi, the offset is (-50, 50).
                mtx.Translate(srcOffset.X, srcOffset.Y);
                // Positive angles turn clockwise here because GDI+ y grows downward, the same
                // sense as the image rotation.
                mtx.RotateAt(angle, centerOfRotation);

                // All locations are put into one array so a single TransformPoints call moves
                // every annotation.
                PointF[] pointArray = new PointF[annotationCount];
                for (int i = 0; i < annotationCount; i++)
                    pointArray[i] = annotations[i].Location;

                // Only the locations are moved; the annotation sizes stay as they are and only
                // Rotation changes below.
                mtx.TransformPoints(pointArray);

                // Indexes in pointArray match indexes in the collection, because the collection is
                // not changed between the two loops.
                for (int i = 0; i < annotationCount; i++)
                {
                    // The rotation grows without wrapping, so 270 + 180 gives 450.
                    annotations[i].Rotation += angle;
                    annotations[i].Location = pointArray[i];
                }
            }
        }

        /// <summary>
        /// Handles the Saving event of the Metadata object of image
        /// to save the annotations to the image metadata.
        /// </summary>
        private void OnPropertiesMetadataSaving(object sender, VintasoftImageMetadataSavingEventArgs e)
        {
            // The source metadata's image is used to find the annotations, because the destination
            // metadata is a separate node tree being written.
            VintasoftImageMetadata sourceMetadata = e.SourceImageMetadata;
            VintasoftImage sourceImage = sourceMetadata.Image;
            AnnotationPersistence annotationTransformer = new AnnotationPersistence();
            // Only the annotation nodes already present in the destination are updated; no node is
            // added for a format the file does not hold.
            annotationTransformer.SaveToMetadata(GetAnnotations(sourceImage), sourceImage, e.DestinationMetadata);
        }
        #endregion

        #endregion
    }
}

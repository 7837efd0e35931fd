using System;
using System.Collections.Generic;
using System.Drawing;
using Vintasoft.Imaging.VintasoftResources;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The object that stores information about some recognized object in OCR page.
    /// </summary>
    public abstract class OcrObject : IBoundedObject
    {

        #region Constructors

        /// <summary>
        /// Internal, so the hierarchy can only be extended inside this assembly.
        /// </summary>
        internal OcrObject(
            OcrObjectType type,
            OcrObjectLocation location,
            OcrObjectOrientation orientation,
            OcrObjectWritingDirection writingDirection,
            float confidence)
        {
            this.type = type;
            // Location is a mutable shared object; refreshing can change its box after
            // construction.
            this.location = location;
            this.orientation = orientation;
            this.writingDirection = writingDirection;
            // Confidence is never recomputed, even after text edits.
            this.confidence = confidence;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Object kind, used by filters and ToString.
        /// </summary>
        OcrObjectType type;
        /// <summary>
        /// Gets the type of OCR object.
        /// </summary>
        /// <value>
        /// The type of OCR object.
        /// </value>
        public OcrObjectType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Mutable location whose box may be recomputed on refresh.
        /// </summary>
        OcrObjectLocation location;
        /// <summary>
        /// Gets the location of OCR object.
        /// </summary>
        /// <value>
        /// The location of OCR object.
        /// </value>
        public OcrObjectLocation Location
        {
            get { return location; }
        }

        /// <summary>
        /// Orientation, as given.
        /// </summary>
        OcrObjectOrientation orientation;
        /// <summary>
        /// Gets the object orientation.
        /// </summary>
        /// <value>
        /// The orientation.
        /// </value>
        public OcrObjectOrientation Orientation
        {
            get { return orientation; }
        }

        /// <summary>
        /// Writing direction, as given.
        /// </summary>
        OcrObjectWritingDirection writingDirection;
        /// <summary>
        /// Gets the object writing direction.
        /// </summary>
        /// <value>
        /// The writing direction.
        /// </value>
        public OcrObjectWritingDirection WritingDirection
        {
            get { return writingDirection; }
        }

        /// <summary>
        /// Read-only, set once at construction.
        /// </summary>
        float confidence;
        /// <summary>
        /// Gets the confidence level of region.
        /// </summary>
        /// <value>
        /// The confidence.
        /// </value>
        public float Confidence
        {
            get { return confidence; }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the bounding box of object.
        /// </summary>
        /// <returns>
        /// Bounding box of object.
        /// </returns>
        public Rectangle GetBoundingBox()
        {
            // Returns a new rectangle each call; changing it does not affect the object.
            return new Rectangle(Location.BoundingBoxX, Location.BoundingBoxY, Location.BoundingBoxWidth, Location.BoundingBoxHeight);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Only the type name; OcrTextObject returns its text instead.
            return this.Type.ToString();
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Reloads location of the OCR object.
        /// </summary>
        internal virtual void ReloadLocation()
        {
        }
        /// <summary>
        /// Finishes the object once its children are filled in.
        /// </summary>
        internal virtual void FinalizeObject()
        {
        }
        /// <summary>
        /// Reloads bounding box, according with bounding boxes of specified OCR objects.
        /// </summary>
        /// <typeparam name="T">Type of OCR object.</typeparam>
        /// <param name="objects">The OCR objects.</param>
        internal void UnionBoundingBox<T>(IList<T> objects) where T : OcrObject
        {
            // An empty list leaves the current box unchanged.
            if (objects.Count > 0)
            {
                // get location of first object
                OcrObjectLocation location = objects[0].Location;

                // variables for store coordinates and size of bounding box
                int boundingBoxX = location.BoundingBoxX;
                // Starts from the first object and grows over the rest.
                int boundingBoxY = location.BoundingBoxY;
                // Right and bottom edges are used so the union is a min/max; example: boxes
                // (10,5,20,10) and (25,0,10,30) give (10,0,25,30).
                int boundingBoxRight = boundingBoxX + location.BoundingBoxWidth;
                int boundingBoxBottom = boundingBoxY + location.BoundingBoxHeight;

                // for each next object
                for (int i = 1; i < objects.Count; i++)
                {
                    // get location of object
                    location = objects[i].Location;

                    // get coordinates and size of bounding box
                    int objectBoundingBoxX = location.BoundingBoxX;
                    // Object top edge.
                    int objectBoundingBoxY = location.BoundingBoxY;
                    // Object right edge.
                    int objectBoundingBoxRight = objectBoundingBoxX + location.BoundingBoxWidth;
                    // Object bottom edge.
                    int objectBoundingBoxBottom = objectBoundingBoxY + location.BoundingBoxHeight;

                    // if left coordinate of object bounding box is less then left coordinate of paragraph bounding box
                    if (objectBoundingBoxX < boundingBoxX)
                        boundingBoxX = objectBoundingBoxX;

                    // if top coordinate of object bounding box is less then top coordinate of paragraph bounding box
                    if (objectBoundingBoxY < boundingBoxY)
                        boundingBoxY = objectBoundingBoxY;

                    // if right coordinate of object bounding box is greater then right coordinate of paragraph bounding box
                    if (objectBoundingBoxRight > boundingBoxRight)
                        boundingBoxRight = objectBoundingBoxRight;

                    // if bottom coordinate of object bounding box is greater then bottom coordinate of paragraph bounding box
                    if (objectBoundingBoxBottom > boundingBoxBottom)
                        boundingBoxBottom = objectBoundingBoxBottom;
                }

                // set bounding box
                this.Location.SetBoundingBox(boundingBoxX, boundingBoxY, boundingBoxRight - boundingBoxX, boundingBoxBottom - boundingBoxY);
            }
        }


        #endregion

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Permissions;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation
{
    #region RectangleAnnotationData

    /// <summary>
    /// Represents an annotation, which have forms of simple geometrical shape.
    /// </summary>
    [Serializable]
    public class RectangleAnnotationData : AnnotationData
    {
        #region Fields

        /// <summary>
        /// Symmetry reports false whenever the annotation is not resizeable, whatever this field
        /// holds.
        /// </summary>
        bool _symmetry;

        /// <summary>
        /// Null means no shadow brush.
        /// </summary>
        AnnotationBrushBase _shadowBrush = null;

        /// <summary>
        /// The default constructor sets (10, 10); the value read from serialized data is used only
        /// for options 70 or more.
        /// </summary>
        PointF _shadowOffset;

        #endregion



        #region Constructors

        #region Public

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleAnnotationData"/> class.
        /// </summary>
        public RectangleAnnotationData()
            : base()
        {
            // set style
            FillBrush = new AnnotationSolidBrush(Color.White);
            // The base constructor runs first, so these style values replace whatever the base
            // set.
            Border = true;
            // The default shadow offset is 10 units on each axis.
            _shadowOffset = new PointF(10, 10);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleAnnotationData"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> object containing the information required to serialize the <see cref="RectangleAnnotationData"/> object.</param>
        /// <param name="context">The <see cref="StreamingContext"/> structure containing the source and destination of the serialized stream associated with the <see cref="RectangleAnnotationData"/> object.</param>
        /// <exception cref="ArgumentNullException">The <b>info</b> parameter is a <b>null</b> reference (Nothing in Visual Basic).</exception>
        public RectangleAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Checked only after the base constructor has already read from info.
            if (info == null)
                throw new ArgumentNullException(Tools.GetString("Ex_ArgunemtIsNull"));

            // The options come from the streaming context when it carries an int; otherwise they
            // default to 70, the newest layout.
            int serializationOptions = 70;
            // Any non-int context, including null, keeps the default of 70.
            if (context.Context is int)
                serializationOptions = (int)context.Context;

            // Data with no Symmetry entry throws SerializationException, which is read as false.
            try
            {
                // Goes through the property, so Symmetry stays false when the annotation is not
                // resizeable, and setting true may make the size square.
                Symmetry = (bool)info.GetValue("Symmetry", typeof(bool));
            }
            catch (SerializationException)
            {
                // Treated as not symmetrical when the entry is missing.
                Symmetry = false;
            }

            // Options of 70 or more read a shadow brush and offset; these entries must exist,
            // because a missing entry throws here.
            if (serializationOptions >= 70)
            {
                // Goes through the setter, so PropertyChanging handlers run during
                // deserialization.
                ShadowBrush = (AnnotationBrushBase)info.GetValue(
                    "ShadowBrush",
                    typeof(AnnotationBrushBase));

                // Data with no ShadowOffset entry throws here and aborts deserialization.
                ShadowOffset = (PointF)info.GetValue(
                    "ShadowOffset",
                    typeof(PointF));
            }
            else if (this is EllipseAnnotationData)
            { 
                // Ignore Brush
            }
            else
            {
                // An older layout stores a GDI+ Brush, and one still older a Color; the Color
                // entry is tried when Brush is missing.
                try
                {
                    // The GDI+ brush is disposed after conversion, so the annotation brush must
                    // not refer to it afterwards.
                    using (Brush brush = (Brush)info.GetValue(
                                    "Brush",
                                    typeof(Brush)))
                        FillBrush = brush == null ? null : ObjectConverter.CreateAnnotationBrush(brush);
                }
                catch (SerializationException)
                {
                    // If the Color entry is also missing, this throws out of the constructor.
                    Color brush = (Color)info.GetValue(
                        "Color",
                        typeof(Color));
                    // Color data becomes a solid fill brush.
                    FillBrush = new AnnotationSolidBrush(brush);
                }
            }
        }

        #endregion

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is symmetrical.
        /// </summary>
        /// <value>
        /// <b>True</b> if the annotation is symmetrical; otherwise, <b>false</b>.
        /// </value>
        [Description("Indicates whether the annotation is symmetrical.")]
        [DefaultValue(false)]
        public virtual bool Symmetry
        {
            // Reports false while the annotation is not resizeable, so callers never see symmetry
            // on a fixed-size annotation.
            get
            {
                // The Resizeable flag overrides the stored field.
                if (!this.CanResize)
                    return false;
                // Used by the Size setter to decide whether to make the size square.
                return _symmetry;
            }
            // Setting has no effect at all, and raises no event, on a non-resizeable annotation.
            set
            {
                // The set is ignored silently rather than throwing.
                if (!this.CanResize)
                    return;

                // Compares with the property, not the field, so the not-resizeable rule applies
                // here too.
                if (this.Symmetry != value)
                {
                    // Handlers may veto the change or replace the new value.
                    ObjectPropertyChangingEventArgs args = new ObjectPropertyChangingEventArgs("Symmetry", this.Symmetry, value);
                    // A false result from the changing handlers vetoes the change, and no Changed
                    // event is raised.
                    if (this.OnPropertyChanging(args))
                    {
                        // The new value is taken from args, so a handler can change what is
                        // stored.
                        this._symmetry = (bool)args.NewValue;
                        // The field is set before Size is assigned below, so the Size setter sees
                        // Symmetry as true.
                        if (this._symmetry)
                        {
                            // Both sides are set to the larger side, and the Size setter then
                            // keeps that square. Example: 40x10 becomes 40x40.
                            if (this.Size.Width != this.Size.Height)
                            {
                                // The larger side is used so the annotation does not shrink.
                                float max = Math.Max(this.Size.Width, this.Size.Height);
                                // This raises the size's own change events before this property's
                                // Changed event.
                                this.Size = new SizeF(max, max);
                            }
                        }

                        // Raised only after the size has been made square.
                        OnPropertyChanged(args.ToChangedEventArgs());
                    }
                }
            }
        }




        /// <summary>
        /// Gets or sets the size of this <see cref="RectangleAnnotationData"/>.
        /// </summary>
        /// <value>The size of this <see cref="RectangleAnnotationData"/>.</value>
        public override SizeF Size
        {
            // Returns the size stored in the base class without change.
            get
            {
                // Nothing is adjusted on read.
                return base.Size;
            }
            // Negative sides are made positive and a symmetric size is made square, so the stored
            // size is never negative.
            set
            {
                // A negative width becomes its absolute value. Example: -30 becomes 30.
                if (value.Width < 0)
                    value.Width = -value.Width;

                // A negative height becomes its absolute value.
                if (value.Height < 0)
                    value.Height = -value.Height;

                // Unlike the Symmetry setter, which uses the larger side, a symmetric resize uses
                // the smaller side. Example: 40x10 becomes 10x10.
                if (Symmetry)
                {
                    // The smaller side is taken after the signs are fixed above.
                    float min = Math.Min(value.Width, value.Height);
                    // A new SizeF with equal sides makes the size square.
                    value = new SizeF(min, min);
                }

                // The base setter does the actual storing and change notification.
                base.Size = value;
            }
        }
        



        /// <summary>
        /// Gets or sets shadow brush of annotation.
        /// </summary>
        /// <value>The shadow brush of annotation.</value>
        [Description("Shadow brush of annotation.")]
        public AnnotationBrushBase ShadowBrush
        {
            // Returns the stored brush, which may be null.
            get
            {
                // The brush instance is returned, not a copy.
                return _shadowBrush;
            }
            // Equality is by reference, so assigning an equal but separate brush still raises the
            // events.
            set
            {
                // No event is raised when the same brush instance is assigned again.
                if (_shadowBrush != value)
                {
                    // Handlers may veto the change or replace the brush.
                    ObjectPropertyChangingEventArgs args = new ObjectPropertyChangingEventArgs("ShadowBrush", _shadowBrush, value);
                    // A vetoed change leaves the old brush in place.
                    if (this.OnPropertyChanging(args))
                    {
                        // The value from args is stored, so a handler's replacement is used.
                        _shadowBrush = ((AnnotationBrushBase)args.NewValue);
                        // Changed is raised only after the new brush is stored.
                        OnPropertyChanged(args.ToChangedEventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets shadow offset of annotation.
        /// </summary>
        /// <value>The shadow offset of annotation.</value>
        [TypeConverter(typeof(Vintasoft.Imaging.TypeConverters.PointFConverter))]
        [Description("Shadow offset of annotation.")]
        public PointF ShadowOffset
        {
            // Returns the stored offset.
            get
            {
                // PointF is a struct, so the caller gets a copy.
                return _shadowOffset;
            }
            // PointF compares by value, so assigning the same coordinates raises no event.
            set
            {
                // No event is raised for an unchanged offset.
                if (_shadowOffset != value)
                {
                    // Handlers may veto the change or replace the offset.
                    ObjectPropertyChangingEventArgs args = new ObjectPropertyChangingEventArgs("ShadowOffset", _shadowOffset, value);
                    // A vetoed change leaves the old offset in place.
                    if (this.OnPropertyChanging(args))
                    {
                        // The value from args is stored, so a handler's replacement is used.
                        _shadowOffset = ((PointF)args.NewValue);
                        // Changed is raised only after the new offset is stored.
                        OnPropertyChanged(args.ToChangedEventArgs());
                    }
                }
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the bounding box of annotation with the specified location, size and rotation angle.
        /// </summary>
        /// <param name="location">The location of the center of the annotation.</param>
        /// <param name="size">The size of the annotation.</param>
        /// <param name="rotation">The angle of the annotation.</param>
        /// <returns>
        /// The bounding box of annotation.
        /// </returns>
        public override RectangleF GetBoundingBox(
            PointF location,
            SizeF size,
            float rotation)
        {
            // The location is taken as the center, so the box extends half the size on each side.
            float width = size.Width;
            // Negative sizes are not corrected here, only in the Size setter.
            float height = size.Height;

            // get bounds
            RectangleF regionBounds = new RectangleF(
                                location.X - width / 2,
                                location.Y - height / 2,
                                width,
                                height);

            // With no rotation the box is the rectangle itself; corners are rotated only for a
            // non-zero angle.
            if (rotation == 0)
                return regionBounds;

            // get rectangle points
            PointF[] pt = GeometryUtils.GetRotatedCornersAround(regionBounds, rotation, location);

            // The box holds all four rotated corners. Example: a 10x10 square at 45° gives a box
            // about 14.14 wide.
            return GeometryUtils.GetBoundingRectangle(pt);
        }

        #endregion


        #region ISerializable Members

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        /// <exception cref="ArgumentNullException">The <b>info</b> is <b>NULL</b> (<b>Nothing</b> in Visual Basic).</exception>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Checked only before base.GetObjectData; the base method gets a non-null info.
            if (info == null)
                throw new ArgumentNullException(Tools.GetString("Ex_ArgunemtIsNull"));

            // Base data is written first, in the same order the deserializing constructor reads
            // it.
            base.GetObjectData(info, context);

            // The options default to 70 when the context holds no int, matching the deserializing
            // constructor.
            int serializationOptions = 70;
            // Any non-int context keeps the default.
            if (context.Context is int)
                serializationOptions = (int)context.Context;

            // Writes the property, so a non-resizeable annotation always stores false.
            info.AddValue("Symmetry", this.Symmetry);

            // The entries written must match what the constructor reads for the same options, or
            // deserialization throws.
            if (serializationOptions >= 70)
            {
                // A null shadow brush is written as null.
                info.AddValue("ShadowBrush", this.ShadowBrush);
                // The offset is written as a PointF.
                info.AddValue("ShadowOffset", this.ShadowOffset);
            }
            else if (this is EllipseAnnotationData) 
            {
                // ignore
            }
            else
            {
                // For options below 70, the fill is written as a GDI+ brush; a missing fill as null.
                info.AddValue("Brush", FillBrush == null ? null : ObjectConverter.CreateDrawingBrush(FillBrush));
            }
        }

        #endregion



        #region ICloneable Members

        /// <overloads>
        /// Creates a new object that is a copy of the annotation.
        /// </overloads>
        /// <summary>
        /// Creates a new object that is a copy of the current annotation.
        /// </summary>
        /// <returns>A new object that is a copy of this annotation.</returns>
        public override object Clone()
        {
            // The default constructor sets styles that CopyTo then overwrites.
            RectangleAnnotationData annotation = new RectangleAnnotationData();
            // Copying is done through CopyTo so that subclasses copy their own fields.
            CopyTo(annotation);
            // The copy is returned as object, as ICloneable requires.
            return annotation;
        }

        #endregion



        #region AnnotationData Members

        /// <summary>
        /// Copies the contents of the current annotation to a target annotation.
        /// </summary>
        /// <param name="target">An annotation that receives the contents of the current annotation.</param>
        /// <exception cref="ArgumentNullException"><b>target</b> is <b>null</b>.</exception>
        public override void CopyTo(AnnotationData target)
        {
            // A target that is not a RectangleAnnotationData throws InvalidCastException. A null
            // target is passed on to base.CopyTo unchanged.
            RectangleAnnotationData annotation = (RectangleAnnotationData)target;
            // The base part, including Size, is copied before Symmetry, so setting Symmetry
            // afterwards may make the copied size square.
            base.CopyTo(annotation);
            // When the target is not resizeable, its Symmetry setter ignores this value.
            annotation.Symmetry = this.Symmetry;
            // The brush is cloned, so the copy and the source do not share a brush instance.
            annotation.ShadowBrush = this.ShadowBrush == null ? null :
                               (AnnotationBrushBase)this.ShadowBrush.Clone();
            // PointF is a value type, so the offset is copied.
            annotation.ShadowOffset = this.ShadowOffset;
        }

        #endregion

        #endregion
    }

    #endregion
}

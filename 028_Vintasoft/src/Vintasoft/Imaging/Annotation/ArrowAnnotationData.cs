using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Represents the data of arrow annotation.
    /// </summary>
    [Serializable]
    public class ArrowAnnotationData : RectangleAnnotationData
    {
        #region Fields

        /// <summary>
        /// The defaults must match the DefaultValue attributes on the properties, or designers will
        /// show changed values as defaults and persist them.
        /// </summary>
        private float _arrowCapAngle = 90;
        private float _arrowLineWidth = 0.40f;
        private bool _bothCaps = false;

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrowAnnotationData"/> class.
        /// </summary>
        public ArrowAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrowAnnotationData"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public ArrowAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The properties are set instead of the fields, so the range checks and change events
            // run while deserializing. An out-of-range stored value throws here.
            this.ArrowCapAngle = (float)info.GetValue(StringTable.ReadStringAt7404Len26(), typeof(float));
            this.ArrowLineWidth = (float)info.GetValue(StringTable.ReadStringAt6888Len28(), typeof(float));
            this.BothCaps = (bool)info.GetValue(StringTable.ReadStringAt6508Len16(), typeof(bool));
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the angle, in degrees, of the cap of annotation.
        /// </summary>
        /// <value>Possible values from 0 to 180.</value>
        [DefaultValue(90f)]
        [Description("The angle, in degrees, of the cap of annotation.\r\nPossible values from 0 to 180.")]
        public float ArrowCapAngle
        {
            get
            {
                return _arrowCapAngle;
            }
            set
            {
                // The range check runs before the change event, so handlers only ever see valid
                // proposed values.
                if (value < 0 || value > 180)
                    throw new ArgumentOutOfRangeException(StringTable.ReadStringAt11458Len10());

                if (this.ArrowCapAngle != value)
                {
                    ObjectPropertyChangingEventArgs e = new ObjectPropertyChangingEventArgs(StringTable.ReadStringAt7404Len26(), this.ArrowCapAngle, value);
                    // Handlers may cancel the change or replace the new value, which is why the
                    // stored value comes from e.NewValue rather than value. A replacement value is
                    // not range-checked again.
                    if (OnPropertyChanging(e))
                    {
                        _arrowCapAngle = (float)e.NewValue;
                        OnPropertyChanged(e.ToChangedEventArgs());
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the width of arrow's line, expressed as a fraction of the height of the annotation.
        /// </summary>
        /// <value>Possible values from 0 to 1.</value>
        [DefaultValue(0.4f)]
        [Description("The width of arrow's line, expressed as a fraction of the height of the annotation.\r\nPossible values from 0 to 1.")]
        public float ArrowLineWidth
        {
            get { return _arrowLineWidth; }
            set
            {
                // The value is a fraction of the annotation height, so 1 makes the shaft as thick
                // as the whole arrow.
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(StringTable.ReadStringAt11458Len10());

                if (this.ArrowLineWidth != value)
                {
                    ObjectPropertyChangingEventArgs e = new ObjectPropertyChangingEventArgs(StringTable.ReadStringAt6888Len28(), this.ArrowLineWidth, value);
                    if (OnPropertyChanging(e))
                    {
                        _arrowLineWidth = (float)e.NewValue;
                        OnPropertyChanged(e.ToChangedEventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether both caps of the arrow are displayed.
        /// </summary>
        [DefaultValue(false)]
        [Description("Indicates whether both caps of the arrow are displayed.")]
        public bool BothCaps
        {
            get
            {
                return _bothCaps;
            }
            set
            {
                if (this.BothCaps != value)
                {
                    ObjectPropertyChangingEventArgs e = new ObjectPropertyChangingEventArgs(StringTable.ReadStringAt6508Len16(), this.BothCaps, value);
                    if (OnPropertyChanging(e))
                    {
                        _bothCaps = (bool)e.NewValue;
                        OnPropertyChanged(e.ToChangedEventArgs());
                    }
                }
            }
        }

        #endregion


        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the arrow points in content space.
        /// </summary>
        /// <returns>The arrow points in content space.</returns>
        public PointF[] GetArrowPointsInContentSpace()
        {
            SizeF size = this.Size;
            float width = size.Width;
            float height = size.Height;
            // Points are relative to the annotation center, with x running from -width/2 to
            // width/2. The tip sits at (width/2, 0), and x is where the cap meets the shaft.
            float lineWidth = height * this.ArrowLineWidth;
            float capLength = this.GetCapLength();
            float x = width / 2 - capLength;

            PointF[] points;
            if (this.BothCaps)
            {
                // With two caps, the shape is drawn as a single closed outline of 10 points,
                // mirrored about the center, with the second tip at (-width/2, 0).
                points = new PointF[] {
                    new PointF(width / 2, 0),
                    new PointF(x, height / 2),
                    new PointF(x, lineWidth / 2),

                    new PointF(-x, lineWidth / 2),
                    new PointF(-x, height / 2),
                    new PointF(-width / 2,0),

                    new PointF(-x, -height / 2),
                    new PointF(-x, -lineWidth / 2),
                    new PointF(x, -lineWidth / 2),
                    new PointF(x, -height / 2) };
            }
            else
            {
                points = new PointF[] {
                    new PointF(width / 2, 0),
                    new PointF(x, height / 2),
                    new PointF(x, lineWidth / 2),

                    new PointF(-width / 2, lineWidth / 2),
                    new PointF(-width / 2, -lineWidth / 2),

                    new PointF(x, -lineWidth / 2),
                    new PointF(x, -height / 2)
                };
            }
            return points;
        }

        /// <summary>
        /// Gets the arrow points in image space.
        /// </summary>
        /// <returns>The arrow points in image space.</returns>
        public PointF[] GetArrowPointsInImageSpace()
        {
            PointF[] points = this.GetArrowPointsInContentSpace();
            // The points are rotated about the center before being moved to the location, since
            // rotating after the translation would swing them around the wrong origin.
            GeometryUtils.RotatePoints(points, this.GetCenterRelativeToLocation(), this.Rotation);
            GeometryUtils.TranslatePointsBy(points, this.GetLocationWithoutRotation());
            return points;
        }

        /// <summary>
        /// Gets the cap length.
        /// </summary>
        /// <returns>The cap length.</returns>
        public float GetCapLength()
        {
            float capLength;
            SizeF size = this.Size;
            float capAngle = this.ArrowCapAngle;
            // The angle extremes are handled separately because tan(0) is zero and would cause a
            // division by zero, while 180 gives a flat cap of length 0.
            if (capAngle == 0)
            {
                capLength = size.Width;
            }
            else if (capAngle == 180)
            {
                capLength = 0;
            }
            else
            {
                // The cap is a triangle with half-height h/2 and half-angle a/2, so its length is
                // (h/2)/tan(a/2). For example, h=40 and a=90 give 20. The length is capped at the
                // width so the cap cannot run past the tail.
                capLength = size.Height / 2 / (float)Math.Tan((double)GeometryUtils.DegreesToRadians(capAngle / 2));
                if (capLength > size.Width)
                    capLength = size.Width;
            }
            // With two caps, each cap gets at most half the width so the two caps do not overlap.
            if (this.BothCaps && capLength > size.Width / 2)
                capLength = size.Width / 2;
            return capLength;
        }

        /// <summary>
        /// Creates a copy of the arrow annotation data.
        /// </summary>
        /// <returns>Copy of the arrow annotation data.</returns>
        public override object Clone()
        {
            // The copy is made by CopyTo, so subclasses must override both methods or a clone will
            // come back as this base type.
            ArrowAnnotationData data = new ArrowAnnotationData();
            this.CopyTo(data);
            return data;
        }

        /// <summary>
        /// Copies the state of current arrow annotation data to specified annotation data.
        /// </summary>
        /// <param name="target">The target annotation data.</param>
        public override void CopyTo(AnnotationData target)
        {
            // The target must be an ArrowAnnotationData, or this cast throws.
            ArrowAnnotationData targetSettings = (ArrowAnnotationData)target;
            base.CopyTo(targetSettings);
            // Setting the properties on the target raises change events there and lets its
            // handlers cancel or replace the values.
            targetSettings.ArrowCapAngle = this.ArrowCapAngle;
            targetSettings.ArrowLineWidth = this.ArrowLineWidth;
            targetSettings.BothCaps = this.BothCaps;
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Returns the serialization data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // These keys must match the ones read in the deserializing constructor.
            info.AddValue(StringTable.ReadStringAt7404Len26(), this.ArrowCapAngle);
            info.AddValue(StringTable.ReadStringAt6888Len28(), this.ArrowLineWidth);
            info.AddValue(StringTable.ReadStringAt6508Len16(), this.BothCaps);
        }

        #endregion

        #endregion

    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Base class of the annotation data: position, size, rotation, mirroring, outline, fill and
    /// descriptive properties, with change notification and serialization.
    /// </summary>
    [Serializable]
    public abstract class AnnotationData : ISerializable, ICloneable, IDisposable
    {

        #region Fields

        PointF _location;
        SizeF _size;
        float _rotation;
        bool _horizontalMirrored;
        bool _verticalMirrored;
        bool _canMove = true;
        bool _canResize = true;
        bool _canRotate = true;
        bool _canMirror = true;
        bool _border = true;
        AnnotationPen _outline;
        AnnotationBrushBase _fillBrush;
        bool _isVisible = true;
        string _name = string.Empty;
        string _toolTip = string.Empty;
        string _createdBy = string.Empty;
        string _modifiedBy = string.Empty;
        DateTime _creationTime;
        DateTime _modifiedTime;
        BlendingMode _blendingMode = BlendingMode.Normal;
        bool _isInitializing;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationData"/> class.
        /// </summary>
        protected AnnotationData()
        {
            _outline = new AnnotationPen(Color.Black, 1);
            _creationTime = DateTime.Now;
            _modifiedTime = _creationTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationData"/> class from serialized data.
        /// </summary>
        protected AnnotationData(SerializationInfo info, StreamingContext context)
            : this()
        {
            _isInitializing = true;
            try
            {
                _location = (PointF)info.GetValue("Location", typeof(PointF));
                _size = (SizeF)info.GetValue("Size", typeof(SizeF));
                _rotation = info.GetSingle("Rotation");
                _horizontalMirrored = info.GetBoolean("HorizontalMirrored");
                _verticalMirrored = info.GetBoolean("VerticalMirrored");
                _canMove = info.GetBoolean("CanMove");
                _canResize = info.GetBoolean("CanResize");
                _canRotate = info.GetBoolean("CanRotate");
                _canMirror = info.GetBoolean("CanMirror");
                _border = info.GetBoolean("Border");
                _outline = (AnnotationPen)info.GetValue("Outline", typeof(AnnotationPen));
                _fillBrush = (AnnotationBrushBase)info.GetValue("FillBrush", typeof(AnnotationBrushBase));
                _isVisible = info.GetBoolean("IsVisible");
                _name = info.GetString("Name");
                _toolTip = info.GetString("ToolTip");
                _createdBy = info.GetString("CreatedBy");
                _modifiedBy = info.GetString("ModifiedBy");
                _creationTime = info.GetDateTime("CreationTime");
                _modifiedTime = info.GetDateTime("ModifiedTime");
                _blendingMode = (BlendingMode)info.GetValue("BlendingMode", typeof(BlendingMode));
            }
            finally
            {
                _isInitializing = false;
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the location (center) of the annotation, in device-independent pixels.
        /// </summary>
        public virtual PointF Location
        {
            get { return _location; }
            set { SetValue("Location", ref _location, value); }
        }

        /// <summary>
        /// Gets or sets the size of the annotation, in device-independent pixels.
        /// </summary>
        public virtual SizeF Size
        {
            get { return _size; }
            set { SetValue("Size", ref _size, value); }
        }

        /// <summary>
        /// Gets or sets the rotation angle of the annotation, in degrees.
        /// </summary>
        public virtual float Rotation
        {
            get { return _rotation; }
            set { SetValue("Rotation", ref _rotation, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is mirrored horizontally.
        /// </summary>
        public virtual bool HorizontalMirrored
        {
            get { return _horizontalMirrored; }
            set { SetValue("HorizontalMirrored", ref _horizontalMirrored, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is mirrored vertically.
        /// </summary>
        public virtual bool VerticalMirrored
        {
            get { return _verticalMirrored; }
            set { SetValue("VerticalMirrored", ref _verticalMirrored, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation can be moved.
        /// </summary>
        public bool CanMove
        {
            get { return _canMove; }
            set { SetValue("CanMove", ref _canMove, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation can be resized.
        /// </summary>
        public bool CanResize
        {
            get { return _canResize; }
            set { SetValue("CanResize", ref _canResize, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation can be rotated.
        /// </summary>
        public bool CanRotate
        {
            get { return _canRotate; }
            set { SetValue("CanRotate", ref _canRotate, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation can be mirrored.
        /// </summary>
        public bool CanMirror
        {
            get { return _canMirror; }
            set { SetValue("CanMirror", ref _canMirror, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation border (outline) is drawn.
        /// </summary>
        public virtual bool Border
        {
            get { return _border; }
            set { SetValue("Border", ref _border, value); }
        }

        /// <summary>
        /// Gets or sets the pen of the annotation outline.
        /// </summary>
        public virtual AnnotationPen Outline
        {
            get { return _outline; }
            set { SetValue("Outline", ref _outline, value); }
        }

        /// <summary>
        /// Gets or sets the brush that fills the annotation; null means no fill.
        /// </summary>
        public virtual AnnotationBrushBase FillBrush
        {
            get { return _fillBrush; }
            set { SetValue("FillBrush", ref _fillBrush, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetValue("IsVisible", ref _isVisible, value); }
        }

        /// <summary>
        /// Gets or sets the annotation name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetValue("Name", ref _name, value); }
        }

        /// <summary>
        /// Gets or sets the annotation tool tip.
        /// </summary>
        public string ToolTip
        {
            get { return _toolTip; }
            set { SetValue("ToolTip", ref _toolTip, value); }
        }

        /// <summary>
        /// Gets or sets the name of the annotation author.
        /// </summary>
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetValue("CreatedBy", ref _createdBy, value); }
        }

        /// <summary>
        /// Gets or sets the name of the last person who changed the annotation.
        /// </summary>
        public string ModifiedBy
        {
            get { return _modifiedBy; }
            set { SetValue("ModifiedBy", ref _modifiedBy, value); }
        }

        /// <summary>
        /// Gets or sets the creation time of the annotation.
        /// </summary>
        public DateTime CreationTime
        {
            get { return _creationTime; }
            set { SetValue("CreationTime", ref _creationTime, value); }
        }

        /// <summary>
        /// Gets or sets the time of the last change of the annotation.
        /// </summary>
        public DateTime ModifiedTime
        {
            get { return _modifiedTime; }
            set { SetValue("ModifiedTime", ref _modifiedTime, value); }
        }

        /// <summary>
        /// Gets or sets how the annotation is blended with the image.
        /// </summary>
        public BlendingMode BlendingMode
        {
            get { return _blendingMode; }
            set { SetValue("BlendingMode", ref _blendingMode, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the annotation is being initialized (deserialized).
        /// </summary>
        [Browsable(false)]
        public bool IsInitializing
        {
            get { return _isInitializing; }
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when a property is about to change; a handler may cancel or replace the value.
        /// </summary>
        public event EventHandler<ObjectPropertyChangingEventArgs> PropertyChanging;

        /// <summary>
        /// Occurs when a property has changed.
        /// </summary>
        public event EventHandler<ObjectPropertyChangedEventArgs> PropertyChanged;

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns the bounding box of the annotation.
        /// </summary>
        public RectangleF GetBoundingBox()
        {
            return GetBoundingBox(Location, Size, Rotation);
        }

        /// <summary>
        /// Returns the bounding box of an annotation with the given center, size and rotation.
        /// </summary>
        public virtual RectangleF GetBoundingBox(PointF location, SizeF size, float rotation)
        {
            RectangleF rect = new RectangleF(location.X - size.Width / 2, location.Y - size.Height / 2, size.Width, size.Height);
            if (rotation == 0)
                return rect;
            PointF[] points = new PointF[] {
                new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
                new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };
            using (Matrix m = new Matrix())
            {
                m.RotateAt(rotation, location);
                m.TransformPoints(points);
            }
            float minX = points[0].X, minY = points[0].Y, maxX = minX, maxY = minY;
            for (int i = 1; i < points.Length; i++)
            {
                minX = Math.Min(minX, points[i].X);
                minY = Math.Min(minY, points[i].Y);
                maxX = Math.Max(maxX, points[i].X);
                maxY = Math.Max(maxY, points[i].Y);
            }
            return RectangleF.FromLTRB(minX, minY, maxX, maxY);
        }

        /// <summary>
        /// Returns the centre of rotation relative to the content origin; for annotations whose
        /// content is centred on <see cref="Location"/> this is (0, 0).
        /// </summary>
        public virtual PointF GetCenterRelativeToLocation()
        {
            return PointF.Empty;
        }

        /// <summary>
        /// Returns the point the content (rotated about <see cref="GetCenterRelativeToLocation"/>)
        /// is moved to.
        /// </summary>
        public virtual PointF GetLocationWithoutRotation()
        {
            return Location;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public virtual void CopyTo(AnnotationData target)
        {
            target.Location = Location;
            target.Size = Size;
            target.Rotation = Rotation;
            target.HorizontalMirrored = HorizontalMirrored;
            target.VerticalMirrored = VerticalMirrored;
            target.CanMove = CanMove;
            target.CanResize = CanResize;
            target.CanRotate = CanRotate;
            target.CanMirror = CanMirror;
            target.Border = Border;
            target.Outline = Outline == null ? null : (AnnotationPen)Outline.Clone();
            target.FillBrush = FillBrush == null ? null : (AnnotationBrushBase)FillBrush.Clone();
            target.IsVisible = IsVisible;
            target.Name = Name;
            target.ToolTip = ToolTip;
            target.CreatedBy = CreatedBy;
            target.ModifiedBy = ModifiedBy;
            target.CreationTime = CreationTime;
            target.ModifiedTime = ModifiedTime;
            target.BlendingMode = BlendingMode;
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Location", _location);
            info.AddValue("Size", _size);
            info.AddValue("Rotation", _rotation);
            info.AddValue("HorizontalMirrored", _horizontalMirrored);
            info.AddValue("VerticalMirrored", _verticalMirrored);
            info.AddValue("CanMove", _canMove);
            info.AddValue("CanResize", _canResize);
            info.AddValue("CanRotate", _canRotate);
            info.AddValue("CanMirror", _canMirror);
            info.AddValue("Border", _border);
            info.AddValue("Outline", _outline);
            info.AddValue("FillBrush", _fillBrush);
            info.AddValue("IsVisible", _isVisible);
            info.AddValue("Name", _name);
            info.AddValue("ToolTip", _toolTip);
            info.AddValue("CreatedBy", _createdBy);
            info.AddValue("ModifiedBy", _modifiedBy);
            info.AddValue("CreationTime", _creationTime);
            info.AddValue("ModifiedTime", _modifiedTime);
            info.AddValue("BlendingMode", _blendingMode);
        }

        /// <summary>
        /// Releases the resources of the annotation (its brushes).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion


        #region PROTECTED

        /// <summary>
        /// Releases the resources of the annotation.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_fillBrush != null)
                    _fillBrush.Dispose();
                if (_outline != null && _outline.Brush != null)
                    _outline.Brush.Dispose();
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanging"/> event.
        /// </summary>
        /// <returns><b>true</b> if the change may go on; <b>false</b> if a handler cancelled it.</returns>
        protected virtual bool OnPropertyChanging(ObjectPropertyChangingEventArgs e)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, e);
            return !e.Cancel;
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        protected virtual void OnPropertyChanged(ObjectPropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// Sets a property field through the changing/changed events.
        /// </summary>
        protected void SetValue<T>(string propertyName, ref T field, T value)
        {
            if (Equals(field, value))
                return;
            ObjectPropertyChangingEventArgs args = new ObjectPropertyChangingEventArgs(propertyName, field, value);
            if (OnPropertyChanging(args))
            {
                field = (T)args.NewValue;
                OnPropertyChanged(args.ToChangedEventArgs());
            }
        }

        #endregion

        #endregion

    }
}

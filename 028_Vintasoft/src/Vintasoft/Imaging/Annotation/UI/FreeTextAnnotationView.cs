using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;


using System.ComponentModel;

using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.ImageProcessing;

using Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Represent the annotation that allows to draw text with additional leading line.
    /// </summary>
    public class FreeTextAnnotationView : CompositeAnnotationView
    {

        #region Fields

        /// <summary>
        /// The leader line annotation.
        /// </summary>
        private LeaderLineAnnotationView _leader;

        /// <summary>
        /// The pure text annotation.
        /// </summary>
        private TextAnnotationView _text;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationView"/> class.
        /// </summary>
        /// <param name="data">Annotation data.</param>
        public FreeTextAnnotationView(FreeTextAnnotationData data)
            : this(data, new LeaderLineAnnotationView(data.LeaderData), new TextAnnotationView(data.TextData))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationView"/> class.
        /// </summary>
        /// <param name="data">Annotation data.</param>
        /// <param name="leader">Leader annotation.</param>
        /// <param name="text">Text annotation.</param>
        private FreeTextAnnotationView(CompositeAnnotationData data, LeaderLineAnnotationView leader, TextAnnotationView text)
            : this(data, new List<AnnotationView> { leader, text })
        {
            // The leader and text views are created by the public constructor from the data's
            // LeaderData and TextData. This constructor only keeps references to them and wires
            // them up.
            _leader = leader;
            _leader.GripMode = GripMode.Points;

            // The leader's own controller is a point transformer, so dragging inside the composite
            // moves single leader points and not the whole line.
            _leader.PointTransformer = new PointBasedAnnotationPointTransformer(_leader);
            _leader.InteractionController = _leader.PointTransformer;

            _text = text;
            // The text uses its own transformer, so the text box can be edited and resized
            // separately from the leader.
            _text.InteractionController = _text.Transformer;

            // A new free-text annotation is built by placing leader points, using the leader view
            // with a point count of 2.
            Builder = new LeaderLineAnnotationBuilder(_leader, 2);

            // create an object for transformation of free text annotation
            RectangularObjectTransformer rectTransformer = new RectangularObjectTransformer(this);
            // The move area covers the whole composite bounding box and shows the size-all cursor,
            // so dragging the box moves the text and the leader together.
            rectTransformer.MoveArea = new InteractiveObjectBoundingBoxArea(StringTable.ReadStringAt1664Len8(), this, InteractionAreaType.MoveArea,  System.Windows.Forms.Cursors.SizeAll);
            rectTransformer.BoundingBoxArea.IsVisible = true;
            foreach (var resizePoint in rectTransformer.ResizePoints)
                resizePoint.FillColor = Color.FromArgb(92, 0, 255, 255);

            // The text controller comes first, then the leader, then the box transformer. The
            // order may decide which controller gets an interaction where their areas overlap.
            this.Transformer = new CompositeInteractionController<FreeTextAnnotationView>(this,
                _text.InteractionController, _leader.InteractionController, rectTransformer);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationView"/> class.
        /// </summary>
        /// <param name="data">Annotation data.</param>
        /// <param name="annotations">Collection of annotation views.</param>
        private FreeTextAnnotationView(CompositeAnnotationData data, List<AnnotationView> annotations)
            : base(data, annotations.AsReadOnly())
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is symmetrical.
        /// </summary>
        /// <value>
        /// <b>true</b> the annotation is symmetrical;
        /// otherwise, <b>false</b>.
        /// </value>
        [DefaultValue(false)]
        [Description("Indicates whether the annotation is symmetrical.")]
        public virtual bool Symmetry
        {
            get
            {
                return data.Symmetry;
            }
            set
            {
                data.Symmetry = value;
            }
        }

        /// <summary>
        /// Gets or sets a brush of shadow.
        /// </summary>
        /// <value>A brush of shadow.</value>
        [Description("Shadow brush of annotation.")]
        public AnnotationBrushBase ShadowBrush
        {
            get
            {
                return data.ShadowBrush;
            }
            set
            {
                data.ShadowBrush = value;
            }
        }

        /// <summary>
        /// Gets or sets a shadow offset. This property defines the distance of shadow relative to the annotation.
        /// </summary>
        [Description("Shadow offset of annotation.")]
        [TypeConverter(typeof(PointFConverter))]
        public PointF ShadowOffset
        {
            get
            {
                return data.ShadowOffset;
            }
            set
            {
                data.ShadowOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// Text of the annotation.
        /// </value>
        [Description("Text of annotation.")]
        public string Text
        {
            get
            {
                return data.Text;
            }
            set
            {
                data.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets a font of the text.
        /// </summary>
        /// <value>
        /// Font of the text.
        /// </value>
        [Description("Text font of the annotation.")]
        public AnnotationFont Font
        {
            get
            {
                return data.Font;
            }
            set
            {
                data.Font = value;
            }
        }

        /// <summary>
        /// Gets or sets the brush of the text.
        /// </summary>
        /// <value>
        /// Brush of the text.
        /// </value>
        [Description("Font brush of the annotation.")]
        public AnnotationBrushBase FontBrush
        {
            get
            {
                return data.FontBrush;
            }
            set
            {
                data.FontBrush = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation's font is transparent.
        /// </summary>
        [Description("Indicates whether the annotation's font is transparent.")]
        public bool FontTransparent
        {
            get
            {
                return data.FontTransparent;
            }
            set
            {
                data.FontTransparent = value;
            }
        }

        /// <summary>
        /// Gets or sets the padding.
        /// </summary>
        /// <value>
        /// The this padding.
        /// </value>
        [Description("Text padding within the annotation.")]
        public PaddingF TextPadding
        {
            get
            {
                return data.TextPadding;
            }
            set
            {
                data.TextPadding = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the text align.
        /// </summary>
        /// <value>
        /// Alignment value that indicates the alignment of text in the annotation.
        /// </value>
        [Localizable(true)]
        [Description("Alignment of text in the annotation.")]
        public ContentAlignment TextAlign
        {
            get
            {
                return data.TextAlign;
            }
            set
            {
                data.TextAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the leader's outline.
        /// </summary>
        /// <value>
        /// Outline of the leader.
        /// </value>
        [Description("Style of the leader's outline.")]
        public AnnotationPen LeaderOutline
        {
            get
            {
                return data.LeaderOutline;
            }
            set
            {
                data.LeaderOutline = value;
            }
        }

        /// <summary>
        /// Gets the line points of leader.
        /// </summary>
        [Description("Point collection of leader line of the annotation.")]
        public AnnotationPointCollection LeaderPoints
        {
            get
            {
                return data.LeaderPoints;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the leader line of annotation must be drawn with interpolation.
        /// </summary>
        /// <value>
        /// <b>true</b> the leader line of annotation must be drawn with interpolation;
        /// otherwise, <b>false</b>.
        /// </value>
        [Description("Indicates whether the leader line of annotation must be drawn with interpolation.")]
        [DefaultValue(false)]
        public bool UseLeaderInterpolation
        {
            get
            {
                return data.UseLeaderInterpolation;
            }
            set
            {
                data.UseLeaderInterpolation = value;
            }
        }

        /// <summary>
        /// Gets a transformer of text annotation.
        /// </summary>
        public RectangularTextAnnotationTransformer TextTransformer
        {
            get
            {
                // This returns the text view's transformer, so settings made here affect the child
                // text view directly.
                return _text.TextTransformer;
            }
        }

        /// <summary>
        /// Gets the annotation data.
        /// </summary>
        private FreeTextAnnotationData data
        {
            get
            {
                return (FreeTextAnnotationData)Data;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// Clone of this instance.
        /// </returns>
        public override object Clone()
        {
            // The clone is built from cloned data, so the new leader and text views are created
            // from that data and share nothing with this view.
            return new FreeTextAnnotationView((FreeTextAnnotationData)Data.Clone());
        }

        #endregion

    }
}

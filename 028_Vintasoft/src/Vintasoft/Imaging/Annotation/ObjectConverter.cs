using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Converts data structures of annotations to
    /// data structures of <i>System.Drawing</i> class library.
    /// </summary>
    public class ObjectConverter
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectConverter"/> class.
        /// </summary>
        private ObjectConverter()
        {
        }

        #endregion


        #region Methods

        #region Brush

        /// <summary>
        /// Creates an instance of brush used for drawing annotations from an instance of <see cref="Brush"/> class.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <returns>Instance of brush used for drawing annotations.</returns>
        public static AnnotationBrushBase CreateAnnotationBrush(Brush brush)
        {
            // Brush kinds are tested one by one and the first match wins; any other brush kind,
            // including a path gradient, reaches the throw at the end.
            if (brush is SolidBrush)
            {
                SolidBrush b = (SolidBrush)brush;
                return new AnnotationSolidBrush(b.Color);
            }

            if (brush is HatchBrush)
            {
                HatchBrush b = (HatchBrush)brush;
                // A hatch brush is stored as a solid brush in its foreground color, so the hatch
                // pattern and the background color are lost and do not come back when converting
                // in the other direction.
                return new AnnotationSolidBrush(b.ForegroundColor);
            }

            if (brush is TextureBrush)
            {
                TextureBrush b = (TextureBrush)brush;
                // The texture brush's image and wrap mode are carried over, but its transform is
                // not read here.
                return new AnnotationImageBrush(new VintasoftImage(b.Image, true), b.WrapMode);
            }

            if (brush is LinearGradientBrush)
            {
                LinearGradientBrush b = (LinearGradientBrush)brush;
                // Only the first two linear colors and the rectangle are read, and the mode is
                // always Horizontal, so the angle of a vertical or diagonal source gradient is not
                // kept.
                AnnotationLinearGradientBrush gradientBrush = new AnnotationLinearGradientBrush(b.Rectangle, b.LinearColors[0], b.LinearColors[1], LinearGradientMode.Horizontal);
                gradientBrush.Blend = b.Blend;
                gradientBrush.GammaCorrection = b.GammaCorrection;
                // Reading InterpolationColors from a GDI+ gradient that has a blend and no preset
                // colors can throw, so the order of the Blend and InterpolationColors reads
                // matters for such brushes.
                try
                {
                    gradientBrush.InterpolationColors = b.InterpolationColors;
                }
                catch (ArgumentException)
                {
                    // The brush has no preset colors, so InterpolationColors is left unset.
                }
                gradientBrush.WrapMode = b.WrapMode;
                return gradientBrush;
            }

            // Reached only when the brush is null or of a kind not tested above.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates an instance of <see cref="Brush"/> class from an instance of brush used for drawing annotations.
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <returns>Instance of <see cref="Brush"/> class.</returns>
        public static Brush CreateDrawingBrush(AnnotationBrushBase brush)
        {
            // The cast in each case relies on Type matching the brush's runtime class; a mismatch
            // throws InvalidCastException.
            switch (brush.Type)
            {
                case AnnotationBrushType.SolidBrush:
                    AnnotationSolidBrush solidBrush = (AnnotationSolidBrush)brush;
                    return new SolidBrush(solidBrush.Color);
                case AnnotationBrushType.ImageBrush:
                    AnnotationImageBrush imageBrush = (AnnotationImageBrush)brush;
                    // An image brush without an image gives no drawing brush; CreateDrawingPen
                    // treats null as "use the pen color".
                    if (imageBrush.Image == null)
                        return null;

                    TextureBrush b = new TextureBrush(imageBrush.Image.GetAsBitmap(), imageBrush.WrapMode);
                    b.Transform = imageBrush.Transform;
                    return b;
                case AnnotationBrushType.LinearGradientBrush:
                    AnnotationLinearGradientBrush gradientBrush = (AnnotationLinearGradientBrush)brush;
                    Color[] colors = gradientBrush.LinearColors;
                    // LinearColors must hold at least two entries, or indexing throws.
                    LinearGradientBrush drawingGradientBrush = new LinearGradientBrush(
                        gradientBrush.Rectangle,
                        colors[0],
                        colors[1],
                        gradientBrush.LinearGradientMode);
                    // Blend and InterpolationColors are assigned only when present, because
                    // assigning null to these GDI+ properties throws.
                    if (gradientBrush.Blend != null)
                        drawingGradientBrush.Blend = gradientBrush.Blend;
                    drawingGradientBrush.GammaCorrection = gradientBrush.GammaCorrection;
                    drawingGradientBrush.Transform = gradientBrush.Transform;
                    WrapMode wrapMode = gradientBrush.WrapMode;
                    // GDI+ rejects WrapMode.Clamp on a linear gradient brush with an exception, so
                    // Clamp is drawn as Tile.
                    if (wrapMode == WrapMode.Clamp)
                        wrapMode = WrapMode.Tile;
                    drawingGradientBrush.WrapMode = wrapMode;
                    // InterpolationColors is set after Blend; when both are present, the preset
                    // colors replace the blend.
                    if (gradientBrush.InterpolationColors != null)
                        drawingGradientBrush.InterpolationColors = gradientBrush.InterpolationColors;
                    return drawingGradientBrush;
                default:
                    throw new NotImplementedException();
            }
        }

        #endregion

        #region Font

        /// <summary>
        /// Creates an instance of <see cref="AnnotationFont"/> class from an instance of <see cref="Font"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns>Instance of <see cref="AnnotationFont"/> class.</returns>
        public static AnnotationFont CreateAnnotationFont(Font font)
        {
            // Uses the horizontal screen resolution, which matters only for fonts measured in
            // pixels.
            return CreateAnnotationFont(font, ImagingEnvironment.ScreenDpiX);
        }

        /// <summary>
        /// Creates an instance of <see cref="AnnotationFont"/> class from an instance of <see cref="Font"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="resolution">The resolution.</param>
        /// <returns>Instance of <see cref="AnnotationFont"/> class.</returns>
        public static AnnotationFont CreateAnnotationFont(Font font, float resolution)
        {
            AnnotationFontUnit unit;
            float size;
            // Pixel is the only GDI+ unit with no direct annotation counterpart
            // (ToAnnotationFontUnit throws for it), so pixel sizes are turned into world units at
            // the given resolution. For example, 16 px at 96 dpi gives 12 when a DIP is 1/72 inch.
            if (font.Unit == GraphicsUnit.Pixel)
            {
                unit = AnnotationFontUnit.World;
                size = Tools.ConvertPixelsToDips(font.Size, resolution);
            }
            else
            {
                unit = ToAnnotationFontUnit(font.Unit);
                size = font.Size;
            }

            return new AnnotationFont(
                font.Name,
                size,
                font.Bold,
                font.Italic,
                font.Strikeout,
                font.Underline,
                unit,
                font.GdiCharSet);
        }

        /// <summary>
        /// Creates an instance of <see cref="Font"/> class from an instance of <see cref="AnnotationFont"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns>Instance of <see cref="Font"/> class.</returns>
        public static Font CreateDrawingFont(AnnotationFont font)
        {
            // The cast to byte keeps the low 8 bits of CharSet, which is the width GDI+ expects
            // for a charset.
            return new Font(
                font.FamilyName,
                font.Size,
                CreateDrawingFontStyle(font),
                ToGradphicsUnit(font.Unit),
                font.CharSet);
        }

        /// <summary>
        /// Creates an instance of <see cref="FontStyle"/> class from an instance of <see cref="AnnotationFont"/> class.
        /// </summary>
        /// <param name="annotationFont">Instance of <see cref="AnnotationFont"/> class.</param>
        /// <returns>Instance of <see cref="FontStyle"/> class.</returns>
        public static FontStyle CreateDrawingFontStyle(AnnotationFont annotationFont)
        {
            FontStyle fontStyle = FontStyle.Regular;

            if (annotationFont.Bold)
                fontStyle |= FontStyle.Bold;
            if (annotationFont.Italic)
                fontStyle |= FontStyle.Italic;
            if (annotationFont.Strikeout)
                fontStyle |= FontStyle.Strikeout;
            if (annotationFont.Underline)
                fontStyle |= FontStyle.Underline;

            return fontStyle;
        }

        /// <summary>
        /// Creates an instance of <see cref="FontFamily"/> class from an instance of <see cref="AnnotationFont"/> class.
        /// </summary>
        /// <param name="annotationFont">Instance of <see cref="AnnotationFont"/> class.</param>
        /// <returns>Instance of <see cref="FontFamily"/> class.</returns>
        public static FontFamily CreateDrawingFontFamily(AnnotationFont annotationFont)
        {
            FontFamily fontFamily = null;
            try
            {
                // The FontFamily constructor throws when the family is not installed. The fallback
                // creates a Font, which GDI+ maps to a substitute family; the family is read
                // before the font is disposed.
                fontFamily = new FontFamily(annotationFont.FamilyName);
            }
            catch
            {
                using (Font font = new Font(annotationFont.FamilyName, 12))
                    fontFamily = font.FontFamily;
            }
            return fontFamily;
        }

        #endregion

        #region Pen

        /// <summary>
        /// Creates an instance of <see cref="Pen"/> class from an instance of <see cref="AnnotationPen"/> class.
        /// </summary>
        /// <param name="pen">Instance of <see cref="AnnotationPen"/> class.</param>
        /// <returns>Instance of <see cref="Pen"/> class.</returns>
        public static Pen CreateDrawingPen(AnnotationPen pen)
        {
            Pen generatedPen;
            Brush brush;
            // A brush that converts to null, or no brush at all, falls back to a solid pen in
            // pen.Color.
            if (pen.Brush != null)
            {
                brush = CreateDrawingBrush(pen.Brush);
                if (brush == null)
                    generatedPen = new Pen(pen.Color, pen.Width);
                else
                    generatedPen = new Pen(brush, pen.Width);
            }
            else
            {
                generatedPen = new Pen(pen.Color, pen.Width);
            }

            generatedPen.Alignment = ToNativePenAlignment(pen.Alignment);
            generatedPen.DashCap = ToNativeDashCap(pen.DashCap);
            generatedPen.DashOffset = pen.DashOffset;

            // A null or empty dash pattern means a solid line. A non-empty pattern switches the
            // style to Custom before the pattern is set.
            if (pen.DashPattern == null || pen.DashPattern.Length == 0)
            {
                generatedPen.DashStyle = DashStyle.Solid;
            }
            else
            {
                generatedPen.DashStyle = DashStyle.Custom;
                generatedPen.DashPattern = pen.DashPattern;
            }

            generatedPen.LineJoin = ToNativeLineJoin(pen.LineJoin);
            generatedPen.MiterLimit = pen.MiterLimit;

            // Cap sizes are divided by the pen width because GDI+ scales custom caps by the pen
            // width. A null cap means the line ends without an anchor.
            CustomLineCap startLineCap = CreateCustomLineCap(pen.StartCap, pen.Width);
            if (startLineCap == null)
                generatedPen.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
            else
            {
                generatedPen.StartCap = System.Drawing.Drawing2D.LineCap.Custom;
                generatedPen.CustomStartCap = startLineCap;
            }

            CustomLineCap endLineCap = CreateCustomLineCap(pen.EndCap, pen.Width);
            if (endLineCap == null)
                generatedPen.EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
            else
            {
                generatedPen.EndCap = System.Drawing.Drawing2D.LineCap.Custom;
                generatedPen.CustomEndCap = endLineCap;
            }

            return generatedPen;
        }

        /// <summary>
        /// Creates an instance of <see cref="CustomLineCap"/> class according to specified parameters.
        /// </summary>
        /// <param name="lineCap">The line cap.</param>
        /// <param name="penWidth">Width of pen.</param>
        /// <returns>Instance of <see cref="CustomLineCap"/> class.</returns>
        public static CustomLineCap CreateCustomLineCap(LineCap lineCap, float penWidth)
        {
            // A pen width of 0 makes these divisions give infinity or NaN instead of throwing.
            return LineCapFactory.CreateLineCap(lineCap.Style, lineCap.Size.Width / penWidth, lineCap.Size.Height / penWidth);
        }

        #endregion

        #region Cursor

        /// <summary>
        /// Converts annotation cursor to cursor from <i>System.Windows.Forms</i> library.
        /// </summary>
        /// <param name="cursor">Annotation cursor.</param>
        /// <returns>Cursor from <i>System.Windows.Forms</i> library.</returns>
        internal static Cursor GetCursor(OptionKind cursor)
        {
            // Any kind not listed falls back to the arrow cursor.
            switch (cursor)
            {
                case OptionKind.AppStarting:
                    return Cursors.AppStarting;

                case OptionKind.Arrow:
                    return Cursors.Arrow;

                case OptionKind.Cross:
                    return Cursors.Cross;

                case OptionKind.Default:
                    return Cursors.Default;

                case OptionKind.Hand:
                    return Cursors.Hand;

                case OptionKind.Help:
                    return Cursors.Help;

                case OptionKind.HSplit:
                    return Cursors.HSplit;

                case OptionKind.IBeam:
                    return Cursors.IBeam;

                case OptionKind.No:
                    return Cursors.No;

                case OptionKind.NoMove2D:
                    return Cursors.NoMove2D;

                case OptionKind.NoMoveHoriz:
                    return Cursors.NoMoveHoriz;

                case OptionKind.NoMoveVert:
                    return Cursors.NoMoveVert;

                case OptionKind.PanEast:
                    return Cursors.PanEast;

                case OptionKind.PanNE:
                    return Cursors.PanNE;

                case OptionKind.PanNorth:
                    return Cursors.PanNorth;

                case OptionKind.PanNW:
                    return Cursors.PanNW;

                case OptionKind.PanSE:
                    return Cursors.PanSE;

                case OptionKind.PanSouth:
                    return Cursors.PanSouth;

                case OptionKind.PanSW:
                    return Cursors.PanSW;

                case OptionKind.PanWest:
                    return Cursors.PanWest;

                case OptionKind.SizeAll:
                    return Cursors.SizeAll;

                case OptionKind.SizeNESW:
                    return Cursors.SizeNESW;

                case OptionKind.SizeNS:
                    return Cursors.SizeNS;

                case OptionKind.SizeNWSE:
                    return Cursors.SizeNWSE;

                case OptionKind.SizeWE:
                    return Cursors.SizeWE;

                case OptionKind.UpArrow:
                    return Cursors.UpArrow;

                case OptionKind.VSplit:
                    return Cursors.VSplit;

                case OptionKind.WaitCursor:
                    return Cursors.WaitCursor;

                default:
                    return Cursors.Arrow;
            }
        }

        /// <summary>
        /// Converts <i>System.Windows.Forms</i> cursor to annotation cursor.
        /// </summary>
        /// <param name="cursor">Cursor from <i>System.Windows.Forms</i> library.</param>
        /// <param name="annotationCursor">Annotation cursor.</param>
        /// <returns>true if cursor is converted; false, otherwise.</returns>
        internal static bool TryGetCursorType(Cursor cursor, out OptionKind annotationCursor)
        {
            // This compares references, so it matches only the shared Cursors instances; a cursor
            // loaded some other way is not recognised, even if it looks the same.
            if (cursor == Cursors.AppStarting)
                annotationCursor = OptionKind.AppStarting;
            else if (cursor == Cursors.Arrow)
                annotationCursor = OptionKind.Arrow;
            else if (cursor == Cursors.Cross)
                annotationCursor = OptionKind.Cross;
            else if (cursor == Cursors.Default)
                annotationCursor = OptionKind.Default;
            else if (cursor == Cursors.Hand)
                annotationCursor = OptionKind.Hand;
            else if (cursor == Cursors.Help)
                annotationCursor = OptionKind.Help;
            else if (cursor == Cursors.HSplit)
                annotationCursor = OptionKind.HSplit;
            else if (cursor == Cursors.IBeam)
                annotationCursor = OptionKind.IBeam;
            else if (cursor == Cursors.No)
                annotationCursor = OptionKind.No;
            else if (cursor == Cursors.NoMove2D)
                annotationCursor = OptionKind.NoMove2D;
            else if (cursor == Cursors.NoMoveHoriz)
                annotationCursor = OptionKind.NoMoveHoriz;
            else if (cursor == Cursors.NoMoveVert)
                annotationCursor = OptionKind.NoMoveVert;
            else if (cursor == Cursors.PanEast)
                annotationCursor = OptionKind.PanEast;
            else if (cursor == Cursors.PanNE)
                annotationCursor = OptionKind.PanNE;
            else if (cursor == Cursors.PanNorth)
                annotationCursor = OptionKind.PanNorth;
            else if (cursor == Cursors.PanNW)
                annotationCursor = OptionKind.PanNW;
            else if (cursor == Cursors.PanSE)
                annotationCursor = OptionKind.PanSE;
            else if (cursor == Cursors.PanSouth)
                annotationCursor = OptionKind.PanSouth;
            else if (cursor == Cursors.PanSW)
                annotationCursor = OptionKind.PanSW;
            else if (cursor == Cursors.PanWest)
                annotationCursor = OptionKind.PanWest;
            else if (cursor == Cursors.SizeAll)
                annotationCursor = OptionKind.SizeAll;
            else if (cursor == Cursors.SizeNESW)
                annotationCursor = OptionKind.SizeNESW;
            else if (cursor == Cursors.SizeNS)
                annotationCursor = OptionKind.SizeNS;
            else if (cursor == Cursors.SizeNWSE)
                annotationCursor = OptionKind.SizeNWSE;
            else if (cursor == Cursors.SizeWE)
                annotationCursor = OptionKind.SizeWE;
            else if (cursor == Cursors.UpArrow)
                annotationCursor = OptionKind.UpArrow;
            else if (cursor == Cursors.VSplit)
                annotationCursor = OptionKind.VSplit;
            else if (cursor == Cursors.WaitCursor)
                annotationCursor = OptionKind.WaitCursor;
            else
            {
                // On failure the out value is still set to Default, as the out parameter requires.
                annotationCursor = OptionKind.Default;
                return false;
            }
            return true;
        }

        #endregion


        /// <summary>
        /// Converts <see cref="GraphicsUnit"/> value to <see cref="AnnotationFontUnit"/> value.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>The <see cref="AnnotationFontUnit"/> value.</returns>
        private static AnnotationFontUnit ToAnnotationFontUnit(GraphicsUnit unit)
        {
            // Pixel has no annotation unit. Other units are cast by number, which assumes both
            // enums use the same values.
            if (unit == GraphicsUnit.Pixel)
                throw new NotImplementedException();

            // The byte cast assumes every GraphicsUnit value fits in a byte.
            return (AnnotationFontUnit)((byte)unit);
        }

        /// <summary>
        /// Converts the <see cref="AnnotationFontUnit"/> value to <see cref="GraphicsUnit"/> value.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>The <see cref="GraphicsUnit"/> value.</returns>
        private static GraphicsUnit ToGradphicsUnit(AnnotationFontUnit unit)
        {
            return (GraphicsUnit)unit;
        }

        /// <summary>
        /// Converts the <see cref="DashStyle"/> value to <see cref="AnnotationPenDashStyle"/> value.
        /// </summary>
        /// <param name="dashStyle">The dash style.</param>
        /// <returns>An instance of <see cref="AnnotationPenDashStyle"/>.</returns>
        private static AnnotationPenDashStyle ToAnnotationPenDashStyle(DashStyle dashStyle)
        {
            return (AnnotationPenDashStyle)dashStyle;
        }

        /// <summary>
        /// Converts the <see cref="AnnotationPenDashStyle"/> value to <see cref="DashStyle"/> value.
        /// </summary>
        /// <param name="dashStyle">The dash style.</param>
        /// <returns>An instance of <see cref="DashStyle"/>.</returns>
        private static DashStyle ToNativeDashStyle(AnnotationPenDashStyle dashStyle)
        {
            return (DashStyle)dashStyle;
        }

        /// <summary>
        /// Converts the <see cref="AnnotationPenLineJoin"/> value to <see cref="LineJoin"/> value.
        /// </summary>
        /// <param name="lineJoin">The line join.</param>
        /// <returns>An instance of <see cref="LineJoin"/>.</returns>
        private static LineJoin ToNativeLineJoin(AnnotationPenLineJoin lineJoin)
        {
            // Miter is mapped to MiterClipped so that a join beyond the miter limit is clipped
            // instead of beveled. All other joins are cast by number.
            if (lineJoin == AnnotationPenLineJoin.Miter)
                return LineJoin.MiterClipped;
            else
                return (LineJoin)lineJoin;
        }

        /// <summary>
        /// Converts the <see cref="AnnotationPenAlignment"/> value to <see cref="PenAlignment"/> value.
        /// </summary>
        /// <param name="penAlignment">The pen alignment.</param>
        /// <returns>An instance of <see cref="PenAlignment"/>.</returns>
        private static PenAlignment ToNativePenAlignment(AnnotationPenAlignment penAlignment)
        {
            return (PenAlignment)penAlignment;
        }

        /// <summary>
        /// Converts the <see cref="AnnotationPenDashCap"/> value to <see cref="DashCap"/> value.
        /// </summary>
        /// <param name="dashCap">The dash cap.</param>
        /// <returns>An instance of <see cref="DashCap"/>.</returns>
        private static DashCap ToNativeDashCap(AnnotationPenDashCap dashCap)
        {
            return (DashCap)dashCap;
        }

        #endregion

    }
}

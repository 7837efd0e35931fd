using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Text;

using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Color;

namespace Vintasoft.Imaging.Annotation
{
	/// <summary>
	/// Contains tools used in annotations.
	/// </summary>
    internal partial class Tools
    {
        #region Methods

        #region INTERNAL

        /// <summary>
        /// Sets a pattern of dashes and spaces for the specified Pen,
        /// lets you specify the starting point in the dash pattern, uses scaling for antialiased graphics.
        /// </summary>
        /// <param name="graphics">
        /// The Graphics instance which uses specified pen.
        /// </param>
        /// <param name="pen">
        /// A Pen instance.
        /// </param>
        /// <param name="dashPattern">
        /// An array of floating-point numbers that specify the length of alternating 
        /// dashes and spaces. 
        /// </param>
        /// <param name="dashOffset">
        /// A number that specifies the distance into the dash pattern to start the dash.
        /// </param>
        internal static void SetDashPattern(Graphics graphics, Pen pen, float[] dashPattern, float dashOffset)
        {
            // if dash pattern is empty
            if (dashPattern == null || dashPattern.Length == 0)
                // set solid pen
                pen.DashStyle = DashStyle.Solid;
            else
            {
                // Only antialiased modes rescale the pattern; other smoothing modes use it as
                // given.
                if (graphics.SmoothingMode == SmoothingMode.AntiAlias ||
                    graphics.SmoothingMode == SmoothingMode.HighQuality)
                {
                    // if pen width is less than one pixel
                    float penWidth = pen.Width;
                    // Elements[0] and Elements[3] are the diagonal of the world transform, so they
                    // hold the X and Y scale only while no rotation or skew is applied.
                    float[] elements = graphics.Transform.Elements;
                    float xScale = Math.Abs(elements[0]);
                    float yScale = Math.Abs(elements[3]);
                    // A pen thinner than one device pixel in either direction triggers the
                    // rescale.
                    if ((penWidth * xScale) < 1 || (penWidth * yScale) < 1)
                    {
                        // resize the dash pattern
                        float[] newDashPattern = new float[dashPattern.Length];
                        // The average of both axis scales times the pen width. Example: width 0.5
                        // with scales 1 and 1 gives 0.5, so a pattern {4, 2} becomes {2, 1}.
                        float scale = (penWidth * (xScale + yScale)) / 2;
                        for (int i = 0; i < dashPattern.Length; i++)
                        {
                            newDashPattern[i] = dashPattern[i] * scale;
                        }
                        dashPattern = newDashPattern;
                    }
                }

                // Custom style is required for DashPattern and DashOffset to take effect.
                pen.DashStyle = DashStyle.Custom;
                pen.DashOffset = dashOffset;
                pen.DashPattern = dashPattern;
            }
        }

        /// <summary>
        /// Reads data from a stream until the end is reached. 
        /// The data is returned as a byte array. 
        /// An IOException is thrown if any of the underlying IO calls fail.
        /// </summary>
        /// <param name="stream">The stream to read data from.</param>
        internal static byte[] ReadStreamToEnd(Stream stream)
        {
            // The caller's position is saved so the stream is left where it was found.
            long pos = stream.Position;
            stream.Position = 0;
            // The buffer covers the whole stream from position 0, so the stream must be seekable
            // and report a Length.
            byte[] bytes = new byte[stream.Length];

            // A single Read call is made and its return value is not checked.
            stream.Read(bytes, 0, bytes.Length);
            stream.Position = pos;

            return bytes;
        }

        /// <summary>
        /// Returns clone of a specified font with a new size.
        /// </summary>
        /// <param name="font">
        /// A font to copy.
        /// </param>
        /// <param name="newSize">
        /// New font size.
        /// </param>
        /// <returns>
        /// Clone of the specified font with a new size.
        /// </returns>
        internal static AnnotationFont CloneFont(AnnotationFont font, float newSize)
        {
            // Every style flag, the unit and the character set are carried over; only the size
            // changes.
            return new AnnotationFont(
                    font.FamilyName,
                    newSize,
                    font.Bold,
                    font.Italic,
                    font.Strikeout,
                    font.Underline,
                    font.Unit,
                    font.CharSet);
        }

        /// <summary>
        /// Returns clone of a specified font with a new size and a new unit.
        /// </summary>
        /// <param name="font">
        /// A font to copy.
        /// </param>
        /// <param name="newSize">
        /// New font size.
        /// </param>
        /// <param name="newUnit">
        /// New font unit measure.
        /// </param>
        /// <returns>
        /// Clone of the specified font with a new size and a new unit.
        /// </returns>
        internal static AnnotationFont CloneFont(AnnotationFont font, float newSize, AnnotationFontUnit newUnit)
        {
            // Only size and unit change, and the size is not converted, so the caller must pass a
            // size already expressed in the new unit.
            return new AnnotationFont(
                    font.FamilyName,
                    newSize,
                    font.Bold,
                    font.Italic,
                    font.Strikeout,
                    font.Underline,
                    newUnit,
                    font.CharSet);
        }

        /// <summary>
        /// Returns device-independent font size for specified font size and font unit.
        /// </summary>
        /// <param name="fontSize">
        /// The size of the font.
        /// </param>
        /// <param name="unit">
        /// The unit of the font size.
        /// </param>
        /// <returns>
        /// Device-independent font size for specified font size and font unit.
        /// </returns>
        internal static float GetDeviceIndependentFontSize(float fontSize, AnnotationFontUnit unit)
        {
            // Every unit is converted to a 96 DPI base. Example: 12 points gives 12 * 96 / 72 =
            // 16.
            switch (unit)
            {
                case AnnotationFontUnit.Display:
                    // Display units follow the current screen DPI, so the result depends on the
                    // machine.
                    return fontSize * 96 / ImagingEnvironment.ScreenDpiX;

                case AnnotationFontUnit.Document:
                    // Document units are fixed at 300 per inch. Example: 300 gives 96.
                    return fontSize * 96 / 300F;

                case AnnotationFontUnit.Inch:
                    return fontSize * 96;

                case AnnotationFontUnit.Millimeter:
                    return fontSize * 96 / 25.4F;

                case AnnotationFontUnit.Point:
                    return fontSize * 96 / 72F;

                // World and Pixel are both treated as being in the 96 DPI base already and are
                // returned unchanged.
                case AnnotationFontUnit.World:
                    return fontSize;

                default:
                    // Any unit not listed here is rejected rather than passed through.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Converts a specified value that measured
        /// in device-independent pixels to pixels.
        /// </summary>
        /// <param name="value">
        /// Value that measured in device-independent pixels to convert.
        /// </param>
        /// <param name="resolution">
        /// The resolution of device-dependent drawing surface in DPI.
        /// </param>
        /// <returns>
        /// The specified value in pixels.
        /// </returns>
        internal static float ConvertDipsToPixels(float value, float resolution)
        {
            // Example: 96 DIPs at 300 DPI gives 300 pixels. A resolution of zero yields 0.
            return value * (resolution / 96F);
        }

        /// <summary>
        /// Converts a specified value that measured
        /// in pixels to device-independent pixels.
        /// </summary>
        /// <param name="value">
        /// Value that measured in pixels to convert.
        /// </param>
        /// <param name="resolution">
        /// The resolution of device-dependent drawing surface in DPI.
        /// </param>
        /// <returns>
        /// The specified value in device-independent pixels.
        /// </returns>
        internal static float ConvertPixelsToDips(float value, float resolution)
        {
            // Example: 300 pixels at 300 DPI gives 96 DIPs. A resolution of zero yields infinity
            // or NaN.
            return value * (96F / resolution);
        }

        /// <summary>
        /// Adds specified points into GraphicsPath object
        /// using interpolation or using lines.
        /// </summary>
        /// <param name="path">
        /// Path for adding.
        /// </param>
        /// <param name="points">
        /// Array of points.
        /// </param>
        /// <param name="closed">
        /// A value indicating whether the path
        /// is closed or isn't closed.
        /// </param>
        internal static void AddInterpolatedLines(GraphicsPath path,
            PointF[] points, bool closed)
        {
            // remove duplicated points
            List<PointF> points2 = new List<PointF>();
            // The array must hold at least one point; an empty array throws here.
            points2.Add(points[0]);
            // Only consecutive duplicates are dropped; a point repeated later in the sequence is
            // kept.
            for (int i = 1; i < points.Length; i++)
            {
                // if current point and previous point is not equal
                if (points[i] != points[i - 1])
                {
                    // add current point
                    points2.Add(points[i]);
                }
            }
            points = points2.ToArray();

            // Two points or fewer are joined by straight lines, since no curve is built from them.
            if (points.Length > 2)
            {
                if (closed)
                    path.AddClosedCurve(points);
                else
                    path.AddCurve(points);
            }
            else
            {
                // A single remaining point is passed on its own to AddLines.
                path.AddLines(points);
            }
        }

        /// <summary>
        /// Converts an array of <see cref="PointF"/> object
        /// to an array of <see cref="Point"/> object.
        /// </summary>
        /// <param name="points">
        /// An array of <see cref="PointF"/> object.
        /// </param>
        /// <returns>
        /// An array of <see cref="Point"/> object.
        /// </returns>
        internal static Point[] GetRoundPoints(PointF[] points)
        {
            Point[] point2 = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
                point2[i] = Point.Round(points[i]);
            return point2;
        }

        /// <summary>
        /// Checks that a specified type has parameterless constructor.
        /// </summary>
        /// <param name="objType">
        /// Type to check.
        /// </param>
        internal static void CheckCtorWithoutParams(Type objType)
        {
            // Type.EmptyTypes matches only a public parameterless constructor.
            if (objType.GetConstructor(Type.EmptyTypes) == null)
                throw new ArgumentException(string.Format(AnnotationResources.CtorWithoutParams, objType.Name));
        }

        /// <summary>
        /// Draws the specified string at the specified location with the specified
        /// <see cref="Brush"/> object and <see cref="AnnotationFont"/> object.
        /// </summary>
        /// <param name="g">
        /// The <see cref="Graphics"/> object.
        /// </param>
        /// <param name="s">
        /// The text to draw.
        /// </param>
        /// <param name="font">
        /// The <see cref="AnnotationFont"/> object to draw string.
        /// </param>
        /// <param name="brush">
        /// The <see cref="Brush"/> object to draw string.
        /// </param>
        /// <param name="layoutRectangle">
        /// The drawing box.
        /// </param>
        /// <param name="format">
        /// The <see cref="StringFormat"/> object.
        /// </param>
        /// <param name="useGraphicsPath">
        /// A value indicating whether specified string should be drawn
        /// using graphics paths.
        /// </param>
        internal static void DrawString(Graphics g, string s, AnnotationFont font,
            Brush brush, RectangleF layoutRectangle, StringFormat format, bool useGraphicsPath)
        {
            try
            {
                // The System.Drawing font is created for each call and disposed afterwards.
                using (Font localFont = ObjectConverter.CreateDrawingFont(font))
                {
                    if (useGraphicsPath)
                    {
                        using (var graphicsPath = new GraphicsPath())
                        {
                            // Winding fill keeps overlapping glyph contours filled instead of
                            // leaving holes.
                            graphicsPath.FillMode = FillMode.Winding;
                            // The cast passes the style flags as the int that AddString expects.
                            // The size is taken in the font's own units.
                            graphicsPath.AddString(s, localFont.FontFamily, (int)localFont.Style, localFont.Size,
                                layoutRectangle, format);
                            g.FillPath(brush, graphicsPath);
                        }
                    }
                    else
                        g.DrawString(s, localFont, brush, layoutRectangle, format);
                }
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                // wrong characters for current code page of font
                // do nothing
            }
        }

        /// <summary>
        /// Filters text before it is converted into a collection of bytes.
        /// </summary>
        /// <param name="text">The text to be filtered.</param>
        /// <returns>
        /// Text with deleted "space" symbols from the start and end of the each line.
        /// </returns>
        internal static string GetFilteredText(string text)
        {
            // Only the space character is trimmed; tabs and '\r' are kept, so "\r\n" lines keep
            // their '\r'.
            char[] trimSymbols = { ' ' };
            string[] strings = text.Split('\n');

            // count of lines.
            int length = strings.Length;
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < length; i++)        // delete symbols.
            {
                string tempString = strings[i].Trim(trimSymbols);

                result.Append(tempString);

                // No separator is added after the last line, so the number of lines is unchanged.
                if (i < length - 1)
                    result.Append('\n');
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns max distance for outline of annotation.
        /// </summary>
        /// <param name="outline">A outline of annotation.</param>
        /// <returns>Max distance for outline of annotation.</returns>
        internal static float GetMaxDeltaForOutline(AnnotationPen outline)
        {
            // The result is the widest cap size plus half the pen width, plus the miter allowance
            // when miter joins are used.
            float maxDelta = 0;

            // if start cap is defined
            if (outline.StartCap.Style != LineCapStyles.None)
            {
                maxDelta = Math.Max(maxDelta,
                    Math.Max(outline.StartCap.Size.Width, outline.StartCap.Size.Height));
            }

            // if end cap is defined
            if (outline.EndCap.Style != LineCapStyles.None)
            {
                maxDelta = Math.Max(maxDelta,
                    Math.Max(outline.EndCap.Size.Width, outline.EndCap.Size.Height));
            }

            // if miter should be used for line join of adjacent lines
            if (outline.LineJoin == AnnotationPenLineJoin.Miter)
                maxDelta += outline.MiterLimit * outline.Width / 2;

            // Half the width is always added because a stroke extends that far on each side of the
            // path.
            maxDelta += outline.Width / 2;

            return maxDelta;
        }

        /// <summary>
        /// Fills and strokes specified graphics path using specified brush, pen and blending mode.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="drawingSurface">The drawing surface.</param>
        /// <param name="path">The graphics path that should be filled and stroked.</param>
        /// <param name="pathTransform">A transformation matrix that should be applied to path before filling and stroking.</param>
        /// <param name="blendingMode">The blending mode that should be used for filling and stroking.</param>
        /// <param name="fillBrush">A brush to be used for filling, or <b>null</b> if graphics path should not be filled.</param>
        /// <param name="strokePen">A pen to be used for stroking, or <b>null</b> if graphics path should not be stroked.</param>
        /// <param name="drawingBox">A drawing box in the coordinates of graphics.</param>
        /// <param name="canFillWholeDrawingBox">A value indicating whether the whole drawing box can be filled or filled region is limited by specified path and path transformation.</param>
        internal static void FillAndStrokePathWithBlending(
            Graphics g, DrawingSurface drawingSurface, GraphicsPath path,
            Matrix pathTransform, Vintasoft.Imaging.ImageProcessing.BlendingMode blendingMode,
            AnnotationSolidBrush fillBrush, AnnotationPen strokePen,
            RectangleF drawingBox, bool canFillWholeDrawingBox)
        {
            // BlendingMode.None is rejected; this method is only for blended drawing.
            if (blendingMode == Vintasoft.Imaging.ImageProcessing.BlendingMode.None)
                throw new ArgumentException();
            if (fillBrush == null && strokePen == null)
                throw new ArgumentException();

            // An empty or inverted drawing box does nothing.
            if (drawingBox.Width > 0 && drawingBox.Height > 0)
            {
                // The width and height are truncated to whole pixels, so a fractional edge is
                // dropped from the buffer.
                using (VintasoftImage dirtyImage = new VintasoftImage((int)drawingBox.Width, (int)drawingBox.Height, Vintasoft.Imaging.PixelFormat.Rgb24bpp))
                {
                    RectangleF sourceRect = new RectangleF(0, 0, drawingBox.Width, drawingBox.Height);

                    // The current surface content under the box is copied in first so that
                    // blending has a background to mix with.
                    Graphics dirtyGraphics = dirtyImage.OpenGraphics();
                    try
                    {
                        drawingSurface.Draw(dirtyGraphics, drawingBox, sourceRect);
                    }
                    finally
                    {
                        // The graphics must be closed before the image is processed by the blend
                        // commands.
                        dirtyImage.CloseGraphics(true);
                    }

                    // if fill brush defined
                    if (fillBrush != null)
                    {
                        ColorBlendCommand fillColorBlender = new ColorBlendCommand(blendingMode, fillBrush.Color);
                        // When the whole box may be filled, the entire buffer is blended without
                        // clipping to the path.
                        if (canFillWholeDrawingBox)
                            fillColorBlender.ExecuteInPlace(dirtyImage);
                        else
                        {
                            BlendPathOnImage(fillColorBlender, path, dirtyImage, pathTransform);
                        }
                    }

                    // if outline is defined
                    if (strokePen != null)
                    {
                        using (Pen drawingStrokePen = ObjectConverter.CreateDrawingPen(strokePen))
                        {
                            // A clone is widened so the caller's path stays unchanged.
                            using (GraphicsPath outlinePath = (GraphicsPath)path.Clone())
                            {
                                outlinePath.Widen(drawingStrokePen);

                                // The outline is blended after the fill, so where they overlap it
                                // is applied on top of the filled area.
                                ColorBlendCommand colorBlender = new ColorBlendCommand(blendingMode, strokePen.Color);
                                BlendPathOnImage(colorBlender, outlinePath, dirtyImage, pathTransform);
                            }
                        }
                    }

                    // draw VintasoftImage with annotation on Graphics
                    dirtyImage.Draw(g, drawingBox, sourceRect);
                }
            }
        }

        /// <summary>
        /// Blends specified graphics path on specified image using specified colorblender and transformation.
        /// </summary>
        /// <param name="colorBlender">A color blend command to be used for blending.</param>
        /// <param name="path">A graphics path to be blended.</param>
        /// <param name="image">An image where specified graphics path should be blended.</param>
        /// <param name="pathTransform">A transformation applied to specified graphics path before blending.</param>
        private static void BlendPathOnImage(ColorBlendCommand colorBlender, GraphicsPath path, VintasoftImage image, Matrix pathTransform)
        {
            ProcessPathCommand command = new ProcessPathCommand(colorBlender, path);
            command.PathTransform = pathTransform;
            command.ExecuteInPlace(image);
        }
        #endregion

        #endregion

    }
}

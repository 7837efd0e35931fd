using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    /// <summary>
    /// Tiling patterns (PDF 32000-1, 8.7.3): the pattern cell is drawn once into a bitmap at the
    /// device resolution and repeated over the filled path.
    /// </summary>
    internal sealed partial class ContentRenderer
    {
        #region Constants

        /// <summary>The largest side, in pixels, of the bitmap of one pattern cell.</summary>
        const int MaxTileSize = 4096;

        #endregion


        #region Methods

        void FillWithTilingPattern(PdfStream pattern, GraphicsPath path)
        {
            PdfArray bboxArray = pattern.GetArray("BBox");
            // The steps are taken as sizes, so a negative step tiles like a positive one. A zero
            // step, or a missing or short BBox, draws nothing.
            float xStep = Math.Abs(pattern.GetFloat("XStep", 0));
            float yStep = Math.Abs(pattern.GetFloat("YStep", 0));
            if (bboxArray == null || bboxArray.Count < 4 || xStep == 0 || yStep == 0)
                return;
            RectangleF bbox = bboxArray.ToRectangle();
            float[] m = GetFloats(pattern, "Matrix", null);
            using (Matrix patternToDevice = m != null && m.Length >= 6 ? new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]) : new Matrix())
            {
                // pattern space is the default space of the page
                patternToDevice.Multiply(_device, MatrixOrder.Append);
                PointF[] steps = new PointF[] { new PointF(0, 0), new PointF(xStep, 0), new PointF(0, yStep) };
                patternToDevice.TransformPoints(steps);
                // The tile side is the device length of one step, rounded up. For example, XStep
                // 10 under a scale of 2 gives 20 pixels. Rotation is not baked into the tile; the
                // brush transform puts it back.
                int tileWidth = (int)Math.Ceiling(Distance(steps[0], steps[1]));
                int tileHeight = (int)Math.Ceiling(Distance(steps[0], steps[2]));
                // Tiles larger than MaxTileSize on a side, or smaller than one pixel, are skipped.
                if (tileWidth < 1 || tileHeight < 1 || tileWidth > MaxTileSize || tileHeight > MaxTileSize)
                    return;
                // kx is tile pixels per pattern unit and is a little above the true scale after
                // rounding. For example, step 10 at scale 1.23 gives 13 pixels and kx 1.3.
                float kx = tileWidth / xStep, ky = tileHeight / yStep;

                using (Bitmap tile = new Bitmap(tileWidth, tileHeight, PixelFormat.Format32bppArgb))
                {
                    using (Graphics tileGraphics = Graphics.FromImage(tile))
                    using (Matrix cellToTile = new Matrix(kx, 0, 0, ky, -bbox.X * kx, -bbox.Y * ky))
                    {
                        // The tile is cleared to transparent so that areas the cell leaves
                        // unpainted show what lies beneath.
                        tileGraphics.Clear(Color.Transparent);
                        tileGraphics.SmoothingMode = _graphics.SmoothingMode;
                        using (GraphicsPath clip = new GraphicsPath())
                        {
                            clip.AddRectangle(bbox);
                            // The clip is set under cellToTile so that the BBox lands in tile
                            // pixels. The transform is reset afterwards because the cell renderer
                            // sets its own transform on each paint.
                            tileGraphics.Transform = cellToTile;
                            tileGraphics.SetClip(clip);
                            tileGraphics.ResetTransform();
                        }
                        // The cell gets a renderer of its own, with a fresh state and stack, whose
                        // device matrix is cellToTile. The cell content therefore starts at the
                        // identity in pattern space.
                        ContentRenderer cell = new ContentRenderer(tileGraphics, cellToTile);
                        cell.Document = _document;
                        cell.InterpolationMode = _interpolationMode;
                        if (pattern.GetInt("PaintType") == 2 && _state.FillColor.HasValue)
                        {
                            // an uncoloured pattern is painted with the current colour
                            cell.State.FillColor = _state.FillColor;
                            // The stroke colour is set from the fill colour as well, so strokes
                            // inside the cell use the current colour too.
                            cell.State.StrokeColor = _state.FillColor;
                        }
                        cell.Execute(pattern.GetDecodedData(), pattern.GetDictionary("Resources") ?? _resources);
                    }

                    // tile pixels -> pattern space -> device
                    using (Matrix tileToDevice = new Matrix(1 / kx, 0, 0, 1 / ky, bbox.X, bbox.Y))
                    using (GraphicsPath devicePath = (GraphicsPath)path.Clone())
                    using (TextureBrush brush = new TextureBrush(tile, WrapMode.Tile))
                    {
                        tileToDevice.Multiply(patternToDevice, MatrixOrder.Append);
                        brush.Transform = tileToDevice;
                        using (Matrix userToDevice = _state.Ctm.Clone())
                        {
                            userToDevice.Multiply(_device, MatrixOrder.Append);
                            // The path is taken to device space because the graphics transform is
                            // reset for the fill, which leaves only the brush transform to place
                            // the tiles.
                            devicePath.Transform(userToDevice);
                        }
                        Matrix transform = _graphics.Transform;
                        _graphics.ResetTransform();
                        _graphics.FillPath(brush, devicePath);
                        _graphics.Transform = transform;
                        // Graphics.Transform returns a copy, so disposing it after the reset
                        // leaves the graphics untouched.
                        transform.Dispose();
                    }
                }
            }
        }

        #endregion
    }
}

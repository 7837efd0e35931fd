/*
 * Decides whether a page image holds any sizable dark mark. HasLargeComponent binarizes the
 * Vintasoft image in place and round-trips it through an in-memory PNG into a GDI+ bitmap.
 * DrawBits then copies that bitmap into an 8-bit grayscale bitmap whose palette maps each index to
 * its own gray level. HasBlob counts black pixels inside a MARGIN-wide border and stops early when
 * they are too sparse. Otherwise it flood-fills 8-connected black regions until one meets the
 * area, width or height threshold.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.ImageProcessing;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace BarcodeOCR.Core.Recognition
{
    public static class PdfBlankDetector
    {
        /// <summary>
        /// Pixels this close to any edge are never used as fill seeds and are not counted in the
        /// density test, though a fill started inside can spread into them.
        /// </summary>
        private const int MARGIN = 20;
        /// <summary>
        /// Density test in per mille: the interior black count times 1000, divided by the interior
        /// area, must reach BLOB_INVERT_MIN. Example: a 1000x1000 interior needs at least 1000
        /// black pixels, because 999 gives 0 by integer division and the page reports no component.
        /// </summary>
        private const int BLOB_INVERT_PCT = 1000;
        private const int BLOB_INVERT_MIN = 1;
        /// <summary>
        /// A radius of 1 visits the eight surrounding pixels, so pixels touching only diagonally
        /// still join one component.
        /// </summary>
        private const int FLOW_RADIUS = 1;

        /// <summary>
        /// Binariza la página y busca un componente conectado oscuro (fuera del
        /// margen) cuya área o cuyo ancho/alto alcance el mínimo indicado.
        /// Devuelve true si existe tal componente.
        /// </summary>
        public static bool HasLargeComponent(VintasoftImage vimg, int minArea = 1500, int minW = 24, int minH = 24)
        {
            // Changes the caller's image: after this call vimg stays black-and-white.
            new ChangePixelFormatToBlackWhiteCommand { BinarizationMode = BinarizationMode.Global }.ExecuteInPlace(vimg);
            using (var ms = new MemoryStream())
            {
                var encoder = new PngEncoder();
                vimg.Save(ms, encoder);
                // Rewound so Bitmap decodes from the first byte. A GDI+ bitmap built from a stream
                // needs that stream for its whole lifetime, and the nesting keeps ms open until
                // scratch is disposed.
                ms.Position = 0;
                using (var scratch = new Bitmap(ms))
                using (var gray = new Bitmap(scratch.Width, scratch.Height, PixelFormat.Format8bppIndexed))
                {
                    // Bitmap.Palette returns a copy, so the entries are set on that copy and
                    // assigned back. Index i then shows gray level i, and each stored byte equals
                    // its luminance.
                    var pal = gray.Palette;
                    for (int i = 0; i < 256; i++)
                        pal.Entries[i] = Color.FromArgb(i, i, i);
                    gray.Palette = pal;
                    DrawBits(scratch, gray);           // blanco/negro → 255/0
                    return HasBlob(gray, minArea, minW, minH); // barrido de componentes conectados
                }
            }
        }

        private static void DrawBits(System.Drawing.Bitmap src, System.Drawing.Bitmap dst)
        {
            int w = src.Width, h = src.Height;
            var srcData = src.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var dstData = dst.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            try
            {
                for (int y = 0; y < h; y++)
                {
                    unsafe
                    {
                        byte* sp = (byte*)srcData.Scan0 + y * srcData.Stride;
                        // Rows are reached through the stride, which can exceed the width because
                        // of row padding.
                        byte* dp = (byte*)dstData.Scan0 + y * dstData.Stride;
                        for (int x = 0; x < w; x++)
                        {
                            // The +500 makes the division round. White gives (255000+500)/1000 =
                            // 255 and black gives 500/1000 = 0, so binarized input yields only 0
                            // or 255.
                            byte b = sp[0], g = sp[1], r = sp[2];            // BGRA
                            // luminancia (ITU-R BT.601)
                            dp[x] = (byte)((r * 299 + g * 587 + b * 114 + 500) / 1000);
                            sp += 4;
                        }
                    }
                }
            }
            finally
            {
                // Both locks are released even if the copy loop throws.
                src.UnlockBits(srcData);
                dst.UnlockBits(dstData);
            }
        }

        private static bool HasBlob(System.Drawing.Bitmap bin, int minArea, int minW, int minH)
        {
            System.Drawing.Imaging.BitmapData data = null;
            try
            {
                data = bin.LockBits(new System.Drawing.Rectangle(0, 0, bin.Width, bin.Height),
                                     ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                unsafe
                {
                    int stride = data.Stride, w = bin.Width, h = bin.Height;
                    byte* p = (byte*)data.Scan0;
                    // visited is indexed y*w+x, while pixels are read at y*stride+x. Each pixel is
                    // marked before it is pushed, so it enters the stack at most once and w*h
                    // slots cannot overflow.
                    var visited = new bool[w * h];
                    var stackX = new int[w * h];
                    var stackY = new int[w * h];
                    int minX = MARGIN, minY = MARGIN, maxX = w - MARGIN, maxY = h - MARGIN;
                    int foundBlackOutside = 0, totalArea = (maxX - minX) * (maxY - minY);
                    for (int y = minY; y < maxY; y++)
                        for (int x = minX; x < maxX; x++)
                            if (p[y * stride + x] == 0) foundBlackOutside++;
                    // If the width or height is at most 2*MARGIN, the loops never run and the
                    // count stays zero. The short-circuit then returns before dividing by
                    // totalArea.
                    if (foundBlackOutside == 0 || (long)foundBlackOutside * BLOB_INVERT_PCT / totalArea < BLOB_INVERT_MIN)
                        return false; // casi sin píxeles oscuros: sin componente
                    for (int y = minY; y < maxY; y++)
                    {
                        for (int x = minX; x < maxX; x++)
                        {
                            int idx = y * w + x;
                            if (visited[idx]) continue;
                            if (p[y * stride + x] != 0) { visited[idx] = true; continue; } // blanco = fondo
                            int area = 0;
                            int bbMinX = x, bbMinY = y, bbMaxX = x, bbMaxY = y;
                            int stackTop = 0;
                            stackX[stackTop] = x; stackY[stackTop] = y; stackTop++;
                            visited[idx] = true;
                            // Depth-first fill with an explicit stack. Each popped pixel adds one
                            // to the area and can widen the bounding box.
                            while (stackTop > 0)
                            {
                                stackTop--;
                                int cx = stackX[stackTop], cy = stackY[stackTop];
                                area++;
                                if (cx < bbMinX) bbMinX = cx;
                                if (cx > bbMaxX) bbMaxX = cx;
                                if (cy < bbMinY) bbMinY = cy;
                                if (cy > bbMaxY) bbMaxY = cy;
                                for (int ny = cy - FLOW_RADIUS; ny <= cy + FLOW_RADIUS; ny++)
                                {
                                    // Neighbours are bounded by the full image, not by the margin.
                                    if (ny < 0 || ny >= h) continue;
                                    for (int nx = cx - FLOW_RADIUS; nx <= cx + FLOW_RADIUS; nx++)
                                    {
                                        if (nx < 0 || nx >= w) continue;
                                        if (nx == cx && ny == cy) continue;
                                        int nidx = ny * w + nx;
                                        if (visited[nidx]) continue;
                                        bool foundBlack = p[ny * stride + nx] == 0;
                                        visited[nidx] = true;
                                        if (foundBlack)
                                        {
                                            stackX[stackTop] = nx; stackY[stackTop] = ny;
                                            stackTop++;
                                        }
                                    }
                                }
                            }
                            int cw = bbMaxX - bbMinX + 1, ch = bbMaxY - bbMinY + 1;
                            // Any one criterion is enough. A 30x1 line has area 30 but width 30 >=
                            // 24, so it qualifies. The scan returns at the first qualifying
                            // component and checks no more.
                            if (area >= minArea || cw >= minW || ch >= minH)
                                return true; // componente suficientemente grande
                        }
                    }
                }
                return false; // ningún componente pasó el umbral
            }
            finally
            {
                // Checked for null because LockBits can throw before data is assigned.
                if (data != null) bin.UnlockBits(data);
            }
        }
    }
}

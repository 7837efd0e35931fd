using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
	/// Class represents a Photoshop Image Path (0x7D0) - Photoshop 4.0 resource.
    /// </summary>
    public class PhotoshopImagePathResource : PhotoshopResource
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoshopImagePathResource"/> class.
        /// </summary>
        /// <param name="id">Photoshop resource identifier.</param>
        /// <param name="name">Name of Photoshop resource.</param>
        /// <param name="data">Data of Photoshop resource.</param>
        internal PhotoshopImagePathResource(int id, string name, byte[] data)
            : base(id, name, data)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the path this resource represents, scaled to the image size.
        /// </summary>
        /// <param name="imageWidth">The source image width.</param>
        /// <param name="imageHeight">The source image height.</param>
        /// <returns>
        /// The path.
        /// </returns>
        public GraphicsPath GetPath(int imageWidth, int imageHeight)
        {
            GraphicsPath resultPath = GetPath();

            // The stored coordinates are fractions of the image size, so scaling by width and
            // height gives pixels. For example, x=0.5 on a 200-pixel-wide image becomes 100.
            using (Matrix m = new Matrix(imageWidth, 0, 0, imageHeight, 0, 0))
            {
                resultPath.Transform(m);
            }

            return resultPath;
        }

        /// <summary>
        /// Gets the path this resource represents, in coordinates relative to the image size.
        /// </summary>
        public GraphicsPath GetPath()
        {
            byte[] imgpath = Data;
            GraphicsPath path = new GraphicsPath();
            path.FillMode = FillMode.Alternate;
            
            int keypoints = 0; // number of points in a subpath
            List<PointF> subpath = new List<PointF>(); // coords of points in a subpath

            // process each complete 26-byte record of the resource
            for (int l = 0, m = imgpath.Length - 25; l < m; l += 26)
            {
                // get the selector of the record
                ushort sel = ConvertToNumber(imgpath[l], imgpath[l + 1]);

                switch (sel)
                {
                    case 0:
                        // This record starts a closed subpath, and bytes 2-3 hold how many knot
                        // records follow.
                        keypoints = ConvertToNumber(imgpath[l + 2], imgpath[l + 3]);
                        break;
                    case 1:
                    case 2:
                        // we add the coords of a knot to a subpath
                        UpdatePath(imgpath, l + 2, subpath);
                        // Each knot record adds three points: a control point, the anchor, then
                        // another control point.
                        keypoints--;
                        // A subpath whose count is never reached is not added to the path, and it
                        // is cleared at the end.
                        if (keypoints == 0) // it's a final knot, we add the subpath to the path
                        {
                            // add final subpath to path
                            UpdatePath(subpath, path, true); 
                            subpath.Clear();
                        }
                        break;
                    case 3:
                        // Same as selector 0, but for an open subpath.
                        keypoints = ConvertToNumber(imgpath[l + 2], imgpath[l + 3]);
                        break;
                    case 4:
                    case 5:
                        // we add the coords of a knot to a subpath
                        UpdatePath(imgpath, l + 2, subpath);
                        keypoints--;
                        if (keypoints == 0) // it's a final knot, we add the subpath to the path
                        {
                            UpdatePath(subpath, path, false);
                            subpath.Clear(); // clear list
                        }
                        break;
                    default:
                        break;
                }                    
            }
            subpath.Clear();
            return path;
        }

        /// <summary>
        /// Adding points in a subpath.
        /// </summary>
        void UpdatePath(byte[] imgpath, int offset, List<PointF> subpath)
        {
            subpath.Add(GetPoint(imgpath, offset));
            subpath.Add(GetPoint(imgpath, offset + 8));
            subpath.Add(GetPoint(imgpath, offset + 16));
        }

        /// <summary>
        /// Gets the point from array with image path data.
        /// </summary>
        /// <param name="imgpath">Array with image path data.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The point.</returns>
        PointF GetPoint(byte[] imgpath, int offset)
        {
            // Each point stores its vertical coordinate first, then its horizontal one.
            float y = ConvertToCoordValue(imgpath, offset);
            float x = ConvertToCoordValue(imgpath, offset + 4);
            return new PointF(x, y);
        }

        /// <summary>
        /// Converting coordinates defined in Fixed Point Number 8.24 format to floalt.
        /// </summary>
        float ConvertToCoordValue(byte[] data, int offset)
        {
            byte b0 = data[offset];
            byte b1 = data[offset+1];
            byte b2 = data[offset+2];
            byte b3 = data[offset+3];
            // The low nibble of b0 is the whole part and the next 24 bits are the fraction. For
            // example, bytes 00 80 00 00 give 0.5.
            float coords = (b0 & 0x0f)  +  ((b1 << 16) + (b2 << 8) + b3) / 16777216.0f; // 16777216.0 = 2^24
            // A set top bit marks a negative number, taken as two's complement over 4 integer
            // bits; for example, a leading byte of 0xFF gives 15 - 16 = -1.
            return (b0 >= 128) ? coords - 16 : coords;
        }

        /// <summary>
        /// Adds a subpath to a path as Bezier curves.
        /// </summary>
        /// <param name="subpath">A path from subpath list.</param>
        /// <param name="path">Image path data.</param>
        /// <param name="CloseFigure">
        /// Specifies whether a figure must be closed and will be closed or resumed and will not be closed.
        /// </param>
        void UpdatePath(List<PointF> subpath, GraphicsPath path, bool CloseFigure)
        {
            int l = subpath.Count;
            // A single knot gives only three points and no curve, so it is dropped.
            if (l <= 3)
                return;

            if (CloseFigure) // if the path is closed
            {
                // the outline of thr object will have bezier curves
                PointF[] subpath_array = new PointF[l + 1];
                for (int i = 0;i < l - 2; i++)
                    subpath_array[i] = subpath[i+1];
                subpath_array[l-2] = subpath[l-1];
                subpath_array[l-1] = subpath[0];
                subpath_array[l] = subpath[1];
                path.AddBeziers(subpath_array);
                path.CloseFigure();  // adding the path

            }
            else // if the path is open
            {
                // An open path drops the leading and trailing control points, leaving anchor,
                // control, control, anchor and so on; for l=6 that is 4 points and one curve.
                PointF[] subpath_array = new PointF[l - 2];
                for (int i = 0; i < l - 2; i++)
                    subpath_array[i] = subpath[i+1];
                path.AddBeziers(subpath_array); // adding the path
            }
            // Starting a new figure keeps the next subpath from joining to this one.
            path.StartFigure(); // start a new figure
        }
        #endregion
    }
}

/*
 * Interpolates values from lookup tables sampled on regular grids with one, three, four or any
 * number of inputs; each table in the outer array gives one output channel. Interpolate picks a
 * hand-unrolled routine by input and output count and otherwise falls back to
 * InterpolateMultilinear, and ComputeStrides builds stride arrays of the form the strided routines
 * take. The non-strided cube variants take inputs in 0..1, scale them by n - 1 and read a table
 * with n points per side and the last input fastest. The strided and linear variants take inputs
 * already in grid units. Every routine weights the surrounding 2^d corners by products of
 * fractional distances.
 */
using System;

namespace App.Text
{
    internal static class Interpolator
    {
        #region Implementation

        // 3 inputs, 1 output
        internal static void InterpolateTrilinear(double xx, double yy, double zz, double[] t, int n,
            out double ft)
        {
            // Scales the unit-range inputs to grid coordinates 0..n-1. With n = 17, an input of
            // 0.5 becomes 8.0 and one of 0.53 becomes 8.48.
            int m = n - 1;
            double x = xx*m;
            double y = yy*m;
            double z = zz*m;

            // Floor and ceiling give the lower and upper grid index on each axis. On an exact grid
            // point the two are equal, so corner pairs coincide and the weights still sum to one.
            // Nothing here clamps inputs outside 0..1, so callers must keep them in range.
            int xfm = (int)Math.Floor(x);
            int xcm = (int)Math.Ceiling(x);

            int yfm = (int)Math.Floor(y);
            int ycm = (int)Math.Ceiling(y);

            int zfm = (int)Math.Floor(z);
            int zcm = (int)Math.Ceiling(z);

            // Strides for a flattened n*n*n table with z fastest: z steps by 1, y by n and x by
            // n*n. For n = 17, grid point (8, 3, 5) is at 8*289 + 3*17 + 5 = 2368.
            int o = 1;
            int o2 = n*o;
            int o1 = n*o2;

            int x1y1z1 = (xfm) * o1 + (yfm) * o2 + (zfm) * o;
            int x1y1z2 = (xfm) * o1 + (yfm) * o2 + (zcm) * o;
            int x1y2z1 = (xfm) * o1 + (ycm) * o2 + (zfm) * o;
            int x1y2z2 = (xfm) * o1 + (ycm) * o2 + (zcm) * o;
            int x2y1z1 = (xcm) * o1 + (yfm) * o2 + (zfm) * o;
            int x2y1z2 = (xcm) * o1 + (yfm) * o2 + (zcm) * o;
            int x2y2z1 = (xcm) * o1 + (ycm) * o2 + (zfm) * o;
            int x2y2z2 = (xcm) * o1 + (ycm) * o2 + (zcm) * o;

            // The c weight on each axis is the fractional distance past the lower index, and the f
            // weight is its complement. For x = 8.48, xc = 0.48 and xf = 0.52.
            double xc = x - xfm, xf = 1d - xc;
            double yc = y - yfm, yf = 1d - yc;
            double zc = z - zfm, zf = 1d - zc;

            // Each corner weight is the product of one weight per axis, chosen by whether that
            // corner uses the floor or the ceiling index. The eight weights sum to one, so a table
            // holding a constant returns that constant.
            double xfyf = xf*yf, xcyf = xc*yf, xfyc = xf*yc, xcyc = xc*yc;
            double xfyfzf = xfyf*zf, xfyfzc = xfyf*zc, xfyczf = xfyc*zf, xfycz = xfyc*zc;
            double xcyfzf = xcyf*zf, xcyfzc = xcyf*zc, xcyczf = xcyc*zf, xcycz = xcyc*zc;

            // The result is the weighted sum of the eight corner entries; the name of each index
            // variable records floor (1) or ceiling (2) per axis.
            ft = xfyfzf*t[x1y1z1] + xfyfzc*t[x1y1z2] + xfyczf*t[x1y2z1] + xfycz*t[x1y2z2] +
                xcyfzf*t[x2y1z1] + xcyfzc*t[x2y1z2] + xcyczf*t[x2y2z1] + xcycz*t[x2y2z2];
        }

        // 1 input, 3 outputs
        internal static void InterpolateLinear3(double x, double[][] t, out double yt,
            out double zt, out double wt)
        {
            // Takes x already in table-index units rather than 0..1, and blends two neighbouring
            // entries in each of the channels t[0], t[1] and t[2]. For x = 2.25, each output is
            // 0.75 times entry 2 plus 0.25 times entry 3.
            int xf = (int)Math.Floor(x);
            int xc = (int)Math.Ceiling(x);

            // The stride is 1, so these offsets are just the floor and ceiling indices.
            int o1 = (xf) * 1;
            int o2 = (xc) * 1;

            double xcf = x - xf, xfc = 1d - xcf;

            var t1 = t[0];
            yt = xfc*t1[o1] + xcf*t1[o2];

            t1 = t[1];
            zt = xfc * t1[o1] + xcf * t1[o2];

            t1 = t[2];
            wt = xfc * t1[o1] + xcf * t1[o2];
        }

        // 3 inputs, 3 outputs
        internal static void InterpolateTrilinear3(double xx, double yy, double zz, double[][] tt, int n,
            out double xt, out double yt, out double zt)
        {
            // Uses the same cube layout, index math and corner weights as InterpolateTrilinear,
            // computed once and reused for the three channel tables tt[0], tt[1] and tt[2].
            int m = n - 1;
            double x = xx*m;
            double y = yy*m;
            double z = zz*m;

            int xfm = (int)Math.Floor(x);
            int xcm = (int)Math.Ceiling(x);

            int yfm = (int)Math.Floor(y);
            int ycm = (int)Math.Ceiling(y);

            int zfm = (int)Math.Floor(z);
            int zcm = (int)Math.Ceiling(z);

            int o = 1;
            int o2 = n*o;
            int o1 = n*o2;

            int x1y1z1 = (xfm) * o1 + (yfm) * o2 + (zfm) * o;
            int x1y1z2 = (xfm) * o1 + (yfm) * o2 + (zcm) * o;
            int x1y2z1 = (xfm) * o1 + (ycm) * o2 + (zfm) * o;
            int x1y2z2 = (xfm) * o1 + (ycm) * o2 + (zcm) * o;
            int x2y1z1 = (xcm) * o1 + (yfm) * o2 + (zfm) * o;
            int x2y1z2 = (xcm) * o1 + (yfm) * o2 + (zcm) * o;
            int x2y2z1 = (xcm) * o1 + (ycm) * o2 + (zfm) * o;
            int x2y2z2 = (xcm) * o1 + (ycm) * o2 + (zcm) * o;

            double xc = x - xfm, xf = 1d - xc;
            double yc = y - yfm, yf = 1d - yc;
            double zc = z - zfm, zf = 1d - zc;

            double xfyf = xf*yf, xcyf = xc*yf, xfyc = xf*yc, xcyc = xc*yc;
            double xfyfzf = xfyf*zf, xfyfzc = xfyf*zc, xfyczf = xfyc*zf, xfycz = xfyc*zc;
            double xcyfzf = xcyf*zf, xcyfzc = xcyf*zc, xcyczf = xcyc*zf, xcycz = xcyc*zc;

            // All three channel tables are read at the same corner indices, so each must be laid
            // out on the same n*n*n grid.
            double[] t = tt[0];
            xt = xfyfzf*t[x1y1z1] + xfyfzc*t[x1y1z2] + xfyczf*t[x1y2z1] + xfycz*t[x1y2z2] +
                xcyfzf*t[x2y1z1] + xcyfzc*t[x2y1z2] + xcyczf*t[x2y2z1] + xcycz*t[x2y2z2];

            t = tt[1];
            yt = xfyfzf*t[x1y1z1] + xfyfzc*t[x1y1z2] + xfyczf*t[x1y2z1] + xfycz*t[x1y2z2] +
                xcyfzf*t[x2y1z1] + xcyfzc*t[x2y1z2] + xcyczf*t[x2y2z1] + xcycz*t[x2y2z2];

            t = tt[2];
            zt = xfyfzf*t[x1y1z1] + xfyfzc*t[x1y1z2] + xfyczf*t[x1y2z1] + xfycz*t[x1y2z2] +
                xcyfzf*t[x2y1z1] + xcyfzc*t[x2y1z2] + xcyczf*t[x2y2z1] + xcycz*t[x2y2z2];
        }

        // 3 inputs, 3 outputs, explicit strides
        internal static void InterpolateTrilinearStrided3(double xx, double yy, double zz, double[][] tt, int[] o,
            out double xt, out double yt, out double zt)
        {
            // Unlike the non-strided version, the inputs are used directly as grid coordinates
            // with no scaling. A caller working from 0..1 must first multiply each input by that
            // axis size minus one.
            double x = xx, y = yy, z = zz;

            int xfm = (int)Math.Floor(x);
            int xcm = (int)Math.Ceiling(x);

            int yfm = (int)Math.Floor(y);
            int ycm = (int)Math.Ceiling(y);

            int zfm = (int)Math.Floor(z);
            int zcm = (int)Math.Ceiling(z);

            // o gives one stride per axis in x, y, z order, so the axes may differ in size. With
            // strides {1, 5, 35}, as ComputeStrides returns for sizes {5, 7, 9} with the first
            // axis fastest, point (2, 4, 6) maps to 2 + 20 + 210 = 232.
            int o1 = o[0];
            int o2 = o[1];
            int o3 = o[2];

            int x1y1z1 = (xfm) * o1 + (yfm) * o2 + (zfm) * o3;
            int x1y1z2 = (xfm) * o1 + (yfm) * o2 + (zcm) * o3;
            int x1y2z1 = (xfm) * o1 + (ycm) * o2 + (zfm) * o3;
            int x1y2z2 = (xfm) * o1 + (ycm) * o2 + (zcm) * o3;
            int x2y1z1 = (xcm) * o1 + (yfm) * o2 + (zfm) * o3;
            int x2y1z2 = (xcm) * o1 + (yfm) * o2 + (zcm) * o3;
            int x2y2z1 = (xcm) * o1 + (ycm) * o2 + (zfm) * o3;
            int x2y2z2 = (xcm) * o1 + (ycm) * o2 + (zcm) * o3;

            // Weights follow the same floor and complement scheme as the non-strided routines and
            // sum to one.
            double xc = x - xfm, xf = 1d - xc;
            double yc = y - yfm, yf = 1d - yc;
            double zc = z - zfm, zf = 1d - zc;

            double xfyf = xf * yf, xcyf = xc * yf, xfyc = xf * yc, xcyc = xc * yc;
            double xfyfzf = xfyf * zf, xfyfzc = xfyf * zc, xfyczf = xfyc * zf, xfycz = xfyc * zc;
            double xcyfzf = xcyf * zf, xcyfzc = xcyf * zc, xcyczf = xcyc * zf, xcycz = xcyc * zc;

            double[] t = tt[0];
            xt = xfyfzf * t[x1y1z1] + xfyfzc * t[x1y1z2] + xfyczf * t[x1y2z1] + xfycz * t[x1y2z2] +
                xcyfzf * t[x2y1z1] + xcyfzc * t[x2y1z2] + xcyczf * t[x2y2z1] + xcycz * t[x2y2z2];

            t = tt[1];
            yt = xfyfzf * t[x1y1z1] + xfyfzc * t[x1y1z2] + xfyczf * t[x1y2z1] + xfycz * t[x1y2z2] +
                xcyfzf * t[x2y1z1] + xcyfzc * t[x2y1z2] + xcyczf * t[x2y2z1] + xcycz * t[x2y2z2];

            t = tt[2];
            zt = xfyfzf * t[x1y1z1] + xfyfzc * t[x1y1z2] + xfyczf * t[x1y2z1] + xfycz * t[x1y2z2] +
                xcyfzf * t[x2y1z1] + xcyfzc * t[x2y1z2] + xcyczf * t[x2y2z1] + xcycz * t[x2y2z2];
        }

        // 3 inputs, 4 outputs
        internal static void InterpolateTrilinear4(double xx, double yy, double zz, double[][] tt, int n,
            out double xt, out double yt, out double zt, out double wt)
        {
            // Same as InterpolateTrilinear3, plus a fourth channel tt[3] read at the same corner
            // indices with the same weights, so tt needs at least four tables.
            int m = n - 1;
            double x = xx*m;
            double y = yy*m;
            double z = zz*m;

            int xfm = (int)Math.Floor(x);
            int xcm = (int)Math.Ceiling(x);

            int yfm = (int)Math.Floor(y);
            int ycm = (int)Math.Ceiling(y);

            int zfm = (int)Math.Floor(z);
            int zcm = (int)Math.Ceiling(z);

            int o = 1;
            int o2 = n*o;
            int o1 = n*o2;

            int x1y1z1 = (xfm) * o1 + (yfm) * o2 + (zfm) * o;
            int x1y1z2 = (xfm) * o1 + (yfm) * o2 + (zcm) * o;
            int x1y2z1 = (xfm) * o1 + (ycm) * o2 + (zfm) * o;
            int x1y2z2 = (xfm) * o1 + (ycm) * o2 + (zcm) * o;
            int x2y1z1 = (xcm) * o1 + (yfm) * o2 + (zfm) * o;
            int x2y1z2 = (xcm) * o1 + (yfm) * o2 + (zcm) * o;
            int x2y2z1 = (xcm) * o1 + (ycm) * o2 + (zfm) * o;
            int x2y2z2 = (xcm) * o1 + (ycm) * o2 + (zcm) * o;

            double xc = x - xfm, xf = 1d - xc;
            double yc = y - yfm, yf = 1d - yc;
            double zc = z - zfm, zf = 1d - zc;

            double xfyf = xf*yf, xcyf = xc*yf, xfyc = xf*yc, xcyc = xc*yc;
            double xfyfzf = xfyf*zf, xfyfzc = xfyf*zc, xfyczf = xfyc*zf, xfycz = xfyc*zc;
            double xcyfzf = xcyf*zf, xcyfzc = xcyf*zc, xcyczf = xcyc*zf, xcycz = xcyc*zc;

            double[] t = tt[0];
            xt = xfyfzf*t[x1y1z1] + xfyfzc*t[x1y1z2] + xfyczf*t[x1y2z1] + xfycz*t[x1y2z2] +
                xcyfzf*t[x2y1z1] + xcyfzc*t[x2y1z2] + xcyczf*t[x2y2z1] + xcycz*t[x2y2z2];

            t = tt[1];
            yt = xfyfzf*t[x1y1z1] + xfyfzc*t[x1y1z2] + xfyczf*t[x1y2z1] + xfycz*t[x1y2z2] +
                xcyfzf*t[x2y1z1] + xcyfzc*t[x2y1z2] + xcyczf*t[x2y2z1] + xcycz*t[x2y2z2];

            t = tt[2];
            zt = xfyfzf*t[x1y1z1] + xfyfzc*t[x1y1z2] + xfyczf*t[x1y2z1] + xfycz*t[x1y2z2] +
                xcyfzf*t[x2y1z1] + xcyfzc*t[x2y1z2] + xcyczf*t[x2y2z1] + xcycz*t[x2y2z2];

            t = tt[3];
            wt = xfyfzf*t[x1y1z1] + xfyfzc*t[x1y1z2] + xfyczf*t[x1y2z1] + xfycz*t[x1y2z2] +
                xcyfzf*t[x2y1z1] + xcyfzc*t[x2y1z2] + xcyczf*t[x2y2z1] + xcycz*t[x2y2z2];
        }

        // 3 inputs, 4 outputs, explicit strides
        internal static void InterpolateTrilinearStrided4(double xx, double yy, double zz, double[][] tt, int[] o,
            out double xt, out double yt, out double zt, out double wt)
        {
            // Strided counterpart of InterpolateTrilinear4. Inputs are grid coordinates, o holds
            // three axis strides, and four channels are blended.
            double x = xx, y = yy, z = zz;

            int xfm = (int)Math.Floor(x);
            int xcm = (int)Math.Ceiling(x);

            int yfm = (int)Math.Floor(y);
            int ycm = (int)Math.Ceiling(y);

            int zfm = (int)Math.Floor(z);
            int zcm = (int)Math.Ceiling(z);

            int o1 = o[0];
            int o2 = o[1];
            int o3 = o[2];

            int x1y1z1 = (xfm) * o1 + (yfm) * o2 + (zfm) * o3;
            int x1y1z2 = (xfm) * o1 + (yfm) * o2 + (zcm) * o3;
            int x1y2z1 = (xfm) * o1 + (ycm) * o2 + (zfm) * o3;
            int x1y2z2 = (xfm) * o1 + (ycm) * o2 + (zcm) * o3;
            int x2y1z1 = (xcm) * o1 + (yfm) * o2 + (zfm) * o3;
            int x2y1z2 = (xcm) * o1 + (yfm) * o2 + (zcm) * o3;
            int x2y2z1 = (xcm) * o1 + (ycm) * o2 + (zfm) * o3;
            int x2y2z2 = (xcm) * o1 + (ycm) * o2 + (zcm) * o3;

            double xc = x - xfm, xf = 1d - xc;
            double yc = y - yfm, yf = 1d - yc;
            double zc = z - zfm, zf = 1d - zc;

            double xfyf = xf * yf, xcyf = xc * yf, xfyc = xf * yc, xcyc = xc * yc;
            double xfyfzf = xfyf * zf, xfyfzc = xfyf * zc, xfyczf = xfyc * zf, xfycz = xfyc * zc;
            double xcyfzf = xcyf * zf, xcyfzc = xcyf * zc, xcyczf = xcyc * zf, xcycz = xcyc * zc;

            double[] t = tt[0];
            xt = xfyfzf * t[x1y1z1] + xfyfzc * t[x1y1z2] + xfyczf * t[x1y2z1] + xfycz * t[x1y2z2] +
                xcyfzf * t[x2y1z1] + xcyfzc * t[x2y1z2] + xcyczf * t[x2y2z1] + xcycz * t[x2y2z2];

            t = tt[1];
            yt = xfyfzf * t[x1y1z1] + xfyfzc * t[x1y1z2] + xfyczf * t[x1y2z1] + xfycz * t[x1y2z2] +
                xcyfzf * t[x2y1z1] + xcyfzc * t[x2y1z2] + xcyczf * t[x2y2z1] + xcycz * t[x2y2z2];

            t = tt[2];
            zt = xfyfzf * t[x1y1z1] + xfyfzc * t[x1y1z2] + xfyczf * t[x1y2z1] + xfycz * t[x1y2z2] +
                xcyfzf * t[x2y1z1] + xcyfzc * t[x2y1z2] + xcyczf * t[x2y2z1] + xcycz * t[x2y2z2];

            t = tt[3];
            wt = xfyfzf * t[x1y1z1] + xfyfzc * t[x1y1z2] + xfyczf * t[x1y2z1] + xfycz * t[x1y2z2] +
                xcyfzf * t[x2y1z1] + xcyfzc * t[x2y1z2] + xcyczf * t[x2y2z1] + xcycz * t[x2y2z2];
        }

        // 4 inputs, 3 outputs
        internal static void InterpolateQuadrilinear3(double xx, double yy, double zz, double ww, double[][] tt, int n,
            out double xt, out double yt, out double zt)
        {
            // Four-input version over an n^4 table. Inputs are scaled by n - 1 and the sixteen
            // surrounding corners are blended.
            int m = n - 1;
            double x = xx*m, y = yy*m, z = zz*m, w = ww*m;

            int xfm = (int)Math.Floor(x);
            int xcm = (int)Math.Ceiling(x);

            int yfm = (int)Math.Floor(y);
            int ycm = (int)Math.Ceiling(y);

            int zfm = (int)Math.Floor(z);
            int zcm = (int)Math.Ceiling(z);

            int wfm = (int)Math.Floor(w);
            int wcm = (int)Math.Ceiling(w);

            // Strides with w fastest: w steps by 1, z by n, y by n*n and x by n*n*n. For n = 9,
            // point (1, 2, 3, 4) maps to 729 + 162 + 27 + 4 = 922.
            int o = 1;
            int o3 = n*o;
            int o2 = n*o3;
            int o1 = n*o2;

            int x1y1z1w1 = (xfm) * o1 + (yfm) * o2 + (zfm) * o3 + (wfm) * o;
            int x1y1z1w2 = (xfm) * o1 + (yfm) * o2 + (zfm) * o3 + (wcm) * o;
            int x1y1z2w1 = (xfm) * o1 + (yfm) * o2 + (zcm) * o3 + (wfm) * o;
            int x1y1z2w2 = (xfm) * o1 + (yfm) * o2 + (zcm) * o3 + (wcm) * o;
            int x1y2z1w1 = (xfm) * o1 + (ycm) * o2 + (zfm) * o3 + (wfm) * o;
            int x1y2z1w2 = (xfm) * o1 + (ycm) * o2 + (zfm) * o3 + (wcm) * o;
            int x1y2z2w1 = (xfm) * o1 + (ycm) * o2 + (zcm) * o3 + (wfm) * o;
            int x1y2z2w2 = (xfm) * o1 + (ycm) * o2 + (zcm) * o3 + (wcm) * o;
            int x2y1z1w1 = (xcm) * o1 + (yfm) * o2 + (zfm) * o3 + (wfm) * o;
            int x2y1z1w2 = (xcm) * o1 + (yfm) * o2 + (zfm) * o3 + (wcm) * o;
            int x2y1z2w1 = (xcm) * o1 + (yfm) * o2 + (zcm) * o3 + (wfm) * o;
            int x2y1z2w2 = (xcm) * o1 + (yfm) * o2 + (zcm) * o3 + (wcm) * o;
            int x2y2z1w1 = (xcm) * o1 + (ycm) * o2 + (zfm) * o3 + (wfm) * o;
            int x2y2z1w2 = (xcm) * o1 + (ycm) * o2 + (zfm) * o3 + (wcm) * o;
            int x2y2z2w1 = (xcm) * o1 + (ycm) * o2 + (zcm) * o3 + (wfm) * o;
            int x2y2z2w2 = (xcm) * o1 + (ycm) * o2 + (zcm) * o3 + (wcm) * o;

            double xc = x - xfm, xf = 1d - xc;
            double yc = y - yfm, yf = 1d - yc;
            double zc = z - zfm, zf = 1d - zc;
            double wc = w - wfm, wf = 1d - wc;

            // The sixteen weights extend the eight three-axis products with wf or wc, so together
            // they sum to one.
            double xfyf = xf*yf, xcyf = xc*yf, xfyc = xf*yc, xcyc = xc*yc;
            double xfyfzf = xfyf*zf, xfyfzc = xfyf*zc, xfyczf = xfyc*zf, xfycz = xfyc*zc;
            double xcyfzf = xcyf*zf, xcyfzc = xcyf*zc, xcyczf = xcyc*zf, xcycz = xcyc*zc;
            double xfyfzfwf = xfyfzf*wf, xfyfzfwc = xfyfzf*wc, xfyfzcwf = xfyfzc*wf, xfyfzcwc = xfyfzc*wc;
            double xfyczfwf = xfyczf*wf, xfyczfwc = xfyczf*wc, xfyczcwf = xfycz*wf, xfyczcwc = xfycz*wc;
            double xcyfzfwf = xcyfzf*wf, xcyfzfwc = xcyfzf*wc, xcyfzcwf = xcyfzc*wf, xcyfzcwc = xcyfzc*wc;
            double xcyczfwf = xcyczf*wf, xcyczfwc = xcyczf*wc, xcyczcwf = xcycz*wf, xcyczcwc = xcycz*wc;

            // Each of the three channels reuses the sixteen indices and weights, so tt[0] to tt[2]
            // must share one layout.
            var t = tt[0];
            xt = xfyfzfwf*t[x1y1z1w1] + xfyfzfwc*t[x1y1z1w2] + xfyfzcwf*t[x1y1z2w1] + xfyfzcwc*t[x1y1z2w2] +
                xfyczfwf*t[x1y2z1w1] + xfyczfwc*t[x1y2z1w2] + xfyczcwf*t[x1y2z2w1] + xfyczcwc*t[x1y2z2w2] +
                xcyfzfwf*t[x2y1z1w1] + xcyfzfwc*t[x2y1z1w2] + xcyfzcwf*t[x2y1z2w1] + xcyfzcwc*t[x2y1z2w2] +
                xcyczfwf*t[x2y2z1w1] + xcyczfwc*t[x2y2z1w2] + xcyczcwf*t[x2y2z2w1] + xcyczcwc*t[x2y2z2w2];

            t = tt[1];
            yt = xfyfzfwf*t[x1y1z1w1] + xfyfzfwc*t[x1y1z1w2] + xfyfzcwf*t[x1y1z2w1] + xfyfzcwc*t[x1y1z2w2] +
                xfyczfwf*t[x1y2z1w1] + xfyczfwc*t[x1y2z1w2] + xfyczcwf*t[x1y2z2w1] + xfyczcwc*t[x1y2z2w2] +
                xcyfzfwf*t[x2y1z1w1] + xcyfzfwc*t[x2y1z1w2] + xcyfzcwf*t[x2y1z2w1] + xcyfzcwc*t[x2y1z2w2] +
                xcyczfwf*t[x2y2z1w1] + xcyczfwc*t[x2y2z1w2] + xcyczcwf*t[x2y2z2w1] + xcyczcwc*t[x2y2z2w2];

            t = tt[2];
            zt = xfyfzfwf*t[x1y1z1w1] + xfyfzfwc*t[x1y1z1w2] + xfyfzcwf*t[x1y1z2w1] + xfyfzcwc*t[x1y1z2w2] +
                xfyczfwf*t[x1y2z1w1] + xfyczfwc*t[x1y2z1w2] + xfyczcwf*t[x1y2z2w1] + xfyczcwc*t[x1y2z2w2] +
                xcyfzfwf*t[x2y1z1w1] + xcyfzfwc*t[x2y1z1w2] + xcyfzcwf*t[x2y1z2w1] + xcyfzcwc*t[x2y1z2w2] +
                xcyczfwf*t[x2y2z1w1] + xcyczfwc*t[x2y2z1w2] + xcyczcwf*t[x2y2z2w1] + xcyczcwc*t[x2y2z2w2];
        }

        // 4 inputs, 3 outputs, explicit strides
        internal static void InterpolateQuadrilinearStrided3(double xx, double yy, double zz, double ww, double[][] tt, int[] o,
            out double xt, out double yt, out double zt)
        {
            // Strided counterpart of InterpolateQuadrilinear3. Inputs are grid coordinates and o
            // must hold four strides in x, y, z, w order.
            double x = xx, y = yy, z = zz, w = ww;

            int xfm = (int)Math.Floor(x);
            int xcm = (int)Math.Ceiling(x);

            int yfm = (int)Math.Floor(y);
            int ycm = (int)Math.Ceiling(y);

            int zfm = (int)Math.Floor(z);
            int zcm = (int)Math.Ceiling(z);

            int wfm = (int)Math.Floor(w);
            int wcm = (int)Math.Ceiling(w);

            int o1 = o[0];
            int o2 = o[1];
            int o3 = o[2];
            int o4 = o[3];

            int x1y1z1w1 = (xfm) * o1 + (yfm) * o2 + (zfm) * o3 + (wfm) * o4;
            int x1y1z1w2 = (xfm) * o1 + (yfm) * o2 + (zfm) * o3 + (wcm) * o4;
            int x1y1z2w1 = (xfm) * o1 + (yfm) * o2 + (zcm) * o3 + (wfm) * o4;
            int x1y1z2w2 = (xfm) * o1 + (yfm) * o2 + (zcm) * o3 + (wcm) * o4;
            int x1y2z1w1 = (xfm) * o1 + (ycm) * o2 + (zfm) * o3 + (wfm) * o4;
            int x1y2z1w2 = (xfm) * o1 + (ycm) * o2 + (zfm) * o3 + (wcm) * o4;
            int x1y2z2w1 = (xfm) * o1 + (ycm) * o2 + (zcm) * o3 + (wfm) * o4;
            int x1y2z2w2 = (xfm) * o1 + (ycm) * o2 + (zcm) * o3 + (wcm) * o4;
            int x2y1z1w1 = (xcm) * o1 + (yfm) * o2 + (zfm) * o3 + (wfm) * o4;
            int x2y1z1w2 = (xcm) * o1 + (yfm) * o2 + (zfm) * o3 + (wcm) * o4;
            int x2y1z2w1 = (xcm) * o1 + (yfm) * o2 + (zcm) * o3 + (wfm) * o4;
            int x2y1z2w2 = (xcm) * o1 + (yfm) * o2 + (zcm) * o3 + (wcm) * o4;
            int x2y2z1w1 = (xcm) * o1 + (ycm) * o2 + (zfm) * o3 + (wfm) * o4;
            int x2y2z1w2 = (xcm) * o1 + (ycm) * o2 + (zfm) * o3 + (wcm) * o4;
            int x2y2z2w1 = (xcm) * o1 + (ycm) * o2 + (zcm) * o3 + (wfm) * o4;
            int x2y2z2w2 = (xcm) * o1 + (ycm) * o2 + (zcm) * o3 + (wcm) * o4;

            double xc = x - xfm, xf = 1d - xc;
            double yc = y - yfm, yf = 1d - yc;
            double zc = z - zfm, zf = 1d - zc;
            double wc = w - wfm, wf = 1d - wc;

            double xfyf = xf*yf, xcyf = xc*yf, xfyc = xf*yc, xcyc = xc*yc;
            double xfyfzf = xfyf*zf, xfyfzc = xfyf*zc, xfyczf = xfyc*zf, xfycz = xfyc*zc;
            double xcyfzf = xcyf*zf, xcyfzc = xcyf*zc, xcyczf = xcyc*zf, xcycz = xcyc*zc;
            double xfyfzfwf = xfyfzf*wf, xfyfzfwc = xfyfzf*wc, xfyfzcwf = xfyfzc*wf, xfyfzcwc = xfyfzc*wc;
            double xfyczfwf = xfyczf*wf, xfyczfwc = xfyczf*wc, xfyczcwf = xfycz*wf, xfyczcwc = xfycz*wc;
            double xcyfzfwf = xcyfzf*wf, xcyfzfwc = xcyfzf*wc, xcyfzcwf = xcyfzc*wf, xcyfzcwc = xcyfzc*wc;
            double xcyczfwf = xcyczf*wf, xcyczfwc = xcyczf*wc, xcyczcwf = xcycz*wf, xcyczcwc = xcycz*wc;

            var t = tt[0];
            xt = xfyfzfwf*t[x1y1z1w1] + xfyfzfwc*t[x1y1z1w2] + xfyfzcwf*t[x1y1z2w1] + xfyfzcwc*t[x1y1z2w2] +
                xfyczfwf*t[x1y2z1w1] + xfyczfwc*t[x1y2z1w2] + xfyczcwf*t[x1y2z2w1] + xfyczcwc*t[x1y2z2w2] +
                xcyfzfwf*t[x2y1z1w1] + xcyfzfwc*t[x2y1z1w2] + xcyfzcwf*t[x2y1z2w1] + xcyfzcwc*t[x2y1z2w2] +
                xcyczfwf*t[x2y2z1w1] + xcyczfwc*t[x2y2z1w2] + xcyczcwf*t[x2y2z2w1] + xcyczcwc*t[x2y2z2w2];

            t = tt[1];
            yt = xfyfzfwf*t[x1y1z1w1] + xfyfzfwc*t[x1y1z1w2] + xfyfzcwf*t[x1y1z2w1] + xfyfzcwc*t[x1y1z2w2] +
                xfyczfwf*t[x1y2z1w1] + xfyczfwc*t[x1y2z1w2] + xfyczcwf*t[x1y2z2w1] + xfyczcwc*t[x1y2z2w2] +
                xcyfzfwf*t[x2y1z1w1] + xcyfzfwc*t[x2y1z1w2] + xcyfzcwf*t[x2y1z2w1] + xcyfzcwc*t[x2y1z2w2] +
                xcyczfwf*t[x2y2z1w1] + xcyczfwc*t[x2y2z1w2] + xcyczcwf*t[x2y2z2w1] + xcyczcwc*t[x2y2z2w2];

            t = tt[2];
            zt = xfyfzfwf*t[x1y1z1w1] + xfyfzfwc*t[x1y1z1w2] + xfyfzcwf*t[x1y1z2w1] + xfyfzcwc*t[x1y1z2w2] +
                xfyczfwf*t[x1y2z1w1] + xfyczfwc*t[x1y2z1w2] + xfyczcwf*t[x1y2z2w1] + xfyczcwc*t[x1y2z2w2] +
                xcyfzfwf*t[x2y1z1w1] + xcyfzfwc*t[x2y1z1w2] + xcyfzcwf*t[x2y1z2w1] + xcyfzcwc*t[x2y1z2w2] +
                xcyczfwf*t[x2y2z1w1] + xcyczfwc*t[x2y2z1w2] + xcyczcwf*t[x2y2z2w1] + xcyczcwc*t[x2y2z2w2];
        }

        // 1 input, 4 outputs
        internal static void InterpolateLinear4(double x, double[][] t, out double yt,
            out double zt, out double wt, out double vt)
        {
            // Same as InterpolateLinear3 with a fourth channel t[3]. When x is a whole number, xf
            // equals xc and each output is exactly that table entry.
            int xf = (int)Math.Floor(x);
            int xc = (int)Math.Ceiling(x);

            double xcf = x - xf, xfc = 1d - xcf;

            var t1 = t[0];
            yt = xfc * t1[xf] + xcf * t1[xc];

            t1 = t[1];
            zt = xfc * t1[xf] + xcf * t1[xc];

            t1 = t[2];
            wt = xfc * t1[xf] + xcf * t1[xc];

            t1 = t[3];
            vt = xfc * t1[xf] + xcf * t1[xc];
        }

        // Any number of inputs and outputs
        internal static void InterpolateMultilinear(double[] tt, double[][] t, int[] o, double[] ft)
        {
            // General case for n inputs and ft.Length outputs. tt holds grid coordinates rather
            // than 0..1, o holds the stride of each input axis, and t holds one flattened table
            // per output. ft is filled in place and must be no longer than t.
            int n = tt.Length;
            int ez = ft.Length;
            int[] nf = new int[n], nc = new int[n];
            double[] fo = new double[n];
            // Records the lower index, upper index and fraction past the lower index for each
            // axis. For tt = {1.25, 3.0} this gives nf = {1, 3}, nc = {2, 3} and fo = {0.25, 0}.
            for (int i = 0; i < n; i++)
            {
                var a = tt[i];
                var b = Math.Floor(a);
                nf[i] = (int) b;
                nc[i] = (int) Math.Ceiling(a);
                fo[i] = a - b;
            }
            // There are 2^n corners. Corner i takes the ceiling on axis j when bit n-1-j of i is
            // set, so the first input is the most significant bit. With two inputs, corner 2
            // (binary 10) uses the ceiling on axis 0 and the floor on axis 1.
            int s = 1 << n;
            int[] oo = new int[s];
            for (int i = 0; i < s; i++)
            {
                int c = 0;
                for (int j = 0; j < n; j++)
                {
                    // Alternate down, up, down, up, down, up, ...
                    // bit = "down" ? 0 : 1
                    if ((i & 1<<(n - 1 - j)) > 0)
                        c += o[j] * nc[j];
                    else
                        c += o[j]*nf[j];
                }
                oo[i] = c;
            }

            // Each output sums every corner value times the product of fo or 1 - fo per axis,
            // using the same bit test as the offsets. In the example, corner 0 gets 0.75, corner 2
            // gets 0.25, and corners 1 and 3 get zero because fo on axis 1 is 0.
            for (int i = 0; i < ez; i++)
            {
                double[] a = t[i];
                double x = 0d;
                for (int j = 0; j < s; j++)
                {
                    // Corner weights are rebuilt for every output, which costs 2^n times n
                    // multiplications per output channel.
                    double y = a[oo[j]];
                    for (int nn = 0; nn < n; nn++)
                    {
                        if ((j & 1 << (n - 1 - nn)) > 0)
                            y *= fo[nn];
                        else
                            y *= 1d - fo[nn];
                    }
                    x += y;
                }
                ft[i] = x;
            }
        }

        internal static void Interpolate(double[] tt, double[][] t, int[] o, double[] ft)
        {
            // Dispatches on input count and then output count to an unrolled routine. Combinations
            // without one, such as two inputs or four inputs with four outputs, fall through to
            // InterpolateMultilinear. Every path treats tt as grid coordinates; the one-input
            // routines ignore o and read adjacent entries.
            switch (tt.Length)
            {
                case 1:
                    switch (ft.Length)
                    {
                        case 3:
                            // Passing array elements as out arguments writes the results straight
                            // into ft.
                            InterpolateLinear3(tt[0], t, out ft[0], out ft[1], out ft[2]);
                            return;
                        case 4:
                            InterpolateLinear4(tt[0], t, out ft[0], out ft[1], out ft[2], out ft[3]);
                            return;
                    }
                    break;
                case 3:
                    switch (ft.Length)
                    {
                        case 3:
                            InterpolateTrilinearStrided3(tt[0], tt[1], tt[2], t, o, out ft[0], out ft[1], out ft[2]);
                            return;
                        case 4:
                            InterpolateTrilinearStrided4(tt[0], tt[1], tt[2], t, o, out ft[0], out ft[1], out ft[2], out ft[3]);
                            return;
                    }
                    break;
                case 4:
                    if (ft.Length == 3)
                    {
                        InterpolateQuadrilinearStrided3(tt[0], tt[1], tt[2], tt[3], t, o, out ft[0], out ft[1], out ft[2]);
                        return;
                    }
                    break;
            }

            InterpolateMultilinear(tt, t, o, ft);
        }

        internal static int[] ComputeStrides(int[] sizes, bool firstFastest)
        {
            // Returns per-axis strides for a dense table. With firstFastest, the first axis steps
            // by 1 and each later axis by the product of the earlier sizes; otherwise the last
            // axis is fastest. Sizes {5, 7, 9} give {1, 5, 35} or {63, 9, 1}.
            int n = sizes.Length;
            int[] strides = new int[n];
            int stride = 1;
            if (firstFastest)
            {
                for (int i = 0; i < n; i++)
                {
                    strides[i] = stride;
                    stride *= sizes[i];
                }
            }
            else
            {
                // With every size equal to n, this branch yields the layout the non-strided
                // routines assume, for example {n*n, n, 1} for three axes.
                for (int i = n - 1; i >= 0; i--)
                {
                    strides[i] = stride;
                    stride *= sizes[i];
                }
            }
            return strides;
        }

        #endregion
    }
}

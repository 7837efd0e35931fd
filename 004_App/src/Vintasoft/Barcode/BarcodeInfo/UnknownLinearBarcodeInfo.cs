using System;
using System.Collections.Generic;
using System.Text;

using Vintasoft.Barcode.BarcodeInfo;

using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents information about the unknown linear barcode.
    /// </summary>
    public class UnknownLinearBarcodeInfo : BarcodeInfo1D
    {
        #region Fields

        /// <summary>
        /// Normalized barcode line.
        /// </summary>
        private int[] _normalizedBarcodeLine;

        /// <summary>
        /// Result barcode line.
        /// </summary>
        private double[] _barcodeLine;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownLinearBarcodeInfo"/> class.
        /// </summary>
        /// <param name="region">Barcode bounds.</param>
        /// <param name="points">Key points of the barcode.</param>
        /// <param name="normalizedBarcodeLine">The normalized barcode line.</param>
        /// <param name="barcodeLine">The barcode line.</param>
        internal UnknownLinearBarcodeInfo(Region region, List<PatternRow> points, double[] barcodeLine, int[] normalizedBarcodeLine)
            : base(region, points)
        {
            // Sets the barcode type and a count taken from the number of key points.
            me(Vintasoft.Barcode.BarcodeType.UnknownLinear);
            agm(points.Count);
            this._barcodeLine = barcodeLine;
            this._normalizedBarcodeLine = normalizedBarcodeLine;
            // A confidence of 101 is set for every unknown linear result.
            Confidence = 101d;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the normalized barcode line.
        /// </summary>
        /// <value>
        /// The normalized barcode line.
        /// </value>
        public int[] NormalizedBarcodeLine
        {
            get
            {
                return _normalizedBarcodeLine;
            }
        }

        /// <summary>
        /// Gets the barcode line.
        /// </summary>
        /// <value>
        /// The barcode line.
        /// </value>
        public double[] BarcodeLine
        {
            get
            {
                return _barcodeLine;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Gets the string representation of the _barcode.
        /// </summary>
        /// <returns>
        /// The string representation of the _barcode.
        /// </returns>
        public override string Value
        {
            get
            {
                // Built on first use and cached in afv. Values are joined by single spaces, so
                // [3,1,2] gives "3 1 2". An empty line gives "".
                if (afv == null)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < _normalizedBarcodeLine.Length; i++)
                    {
                        sb.Append(_normalizedBarcodeLine[i].ToString());
                        if (i < _normalizedBarcodeLine.Length - 1)
                            sb.Append(' ');
                    }
                    afv = sb.ToString();
                }

                return afv;
            }
        }

        #endregion

    }
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using App.Strings;
namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// EAN and UPC barcode info.
    /// </summary>
    /// 
    public class UPCEANInfo : BarcodeInfo1D
    {
        // UPCE value. "0123450"
        string _upcEValue;
        // data for standard barcode. Sample: [1, 2, 3, 4, 5]
        int[] _data;
        // data for "plus" barcode. Sample: [1, 2]
        int[] _plusData;
        // UPCE digits
        int[] _upcEData;

        /// <summary>
        /// Set by the scanning engine; IsSameSymbol scales its distance limit by ScanDistance of
        /// the first symbol.
        /// </summary>
        internal double ScanDistance;
        internal double ScanOffset;

        // internal ctor
        internal UPCEANInfo(Region region, List<PatternRow> intervals)
            : base(region, intervals)
        {
        }

        // UPC value in string format "1234567 89"
        public override string Value
        {
            get
            {
                // Built once and cached in m_sValue; MergeWith clears the cache so the plus digits
                // get appended on the next read.
                if (m_sValue == null)
                {
                    // main string
                    StringBuilder builder = new StringBuilder();
                    for (int i = 0; i < _data.Length; ++i)
                        builder.Append(_data[i]);

                    // plus string
                    if (_plusData != null)
                    {
                        // A single space separates main and plus digits, e.g. main
                        // [4,0,1,2,3,4,5,6,7,8,9,0,1] with plus [1,2] gives "4012345678901 12".
                        builder.Append(' ');
                        for (int i = 0; i < _plusData.Length; ++i)
                            builder.Append(_plusData[i]);
                    }

                    m_sValue = builder.ToString();
                }
                return m_sValue;
            }
        }

        // UPC data values
        public int[] Data
        {
            get { return _data; }
        }

        // UPC plus data values 0..9
        public int[] PlusData
        {
            get { return _plusData; }
        }

        // UPC value in UPCE format
        public string UPCEValue
        {
            get
            {
                // Stays null when no UPC-E digits were set; otherwise built once from the digits
                // with invariant culture and cached.
                if (_upcEValue == null && _upcEData != null)
                {
                    _upcEValue = "";
                    for (int i = 0; i < _upcEData.Length; i++) _upcEValue += _upcEData[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                return _upcEValue;
            }
        }

        /// <summary>
        /// the EAN value in UPC-A format, if that is possible.
        /// Otherwise null.
        /// </summary>
        public string UPCAValue
        {
            get
            {
                // Only values with a leading zero have a UPC-A form; this indexes Value[0], so an
                // empty value would throw here.
                if (this.Value[0] != '0') return null;
                // A 13-digit value drops its leading zero to give 12 digits, e.g. "0123456789012"
                // gives "123456789012".
                if (this.Value.Length == 13) return this.Value.Substring(1);
                // When a plus part makes the value longer than 13 characters, EAN-13 and UPC-A
                // take the 12 characters after the leading zero, so the plus part is left out.
                if ((base.BarcodeType & BarcodeType.EAN13) != 0 || (base.BarcodeType & BarcodeType.UPCA) != 0) return this.Value.Substring(1, 12);
                return null;
            }
        }

        /// <summary>
        /// Subtype of EAN/UPC
        /// </summary>
        public EANSubtype Subtype
        {
            get
            {
                return ScanThresholds.atu(this.BarcodeType, Value);
            }
        }

        internal int[] GetUpceDigits()
        {
            return _upcEData;
        }

        internal void SetUpceDigits(int[] value)
        {
            _upcEData = value;
        }

        internal static void MergeWith(UPCEANInfo dst, UPCEANInfo src)
        {
            // The region of the main symbol is widened to take in the second symbol: its
            // right-bottom corner moves to a corner of the second symbol, and the right-top corner
            // becomes the fourth corner of the parallelogram on the other three.
            dst.Region.SetRightBottom(src.Region.ky());
            dst.Region.SetRightTop(new Point(dst.Region.kv().X - dst.Region.kw().X + dst.Region.ky().X, dst.Region.kv().Y - dst.Region.kw().Y + dst.Region.ky().Y));
            // The main digits of the second symbol become the plus digits of this one, which also
            // adds the Plus2 or Plus5 flag.
            dst.SetPlusData(src._data);
            dst.m_sValue = null;
            dst.Region.Recalculate();
        }

        internal static bool IsSameSymbol(UPCEANInfo info1, UPCEANInfo info2)
        {
            // The second symbol must have a confidence of at least 95 before it can count as part
            // of the same symbol.
            if (info2.Confidence < 95) return false;

            // The gap between the two symbols is the distance between their reference points minus
            // half the edge length of each region.
            double dist = GeometryHelper.Distance(info1.Region.lf(), info2.Region.lf());
            dist -= GeometryHelper.Distance(info1.Region.kv(), info1.Region.kw()) / 2.0;
            dist -= GeometryHelper.Distance(info2.Region.kv(), info2.Region.kw()) / 2.0;

            // The two are taken as one symbol only when the gap is at most 15 times ScanDistance
            // and the angles differ by less than 10 degrees.
            if (dist > info1.ScanDistance * 15) return false;
            return Math.Abs(info1.Region.Angle - info2.Region.Angle) < 10;
        }

        internal void SetMainData(int[] value)
        {
            _data = value;
        }

        /// <summary>
        /// set plus data (only digits)
        /// </summary>
        /// <param name="value"></param>
        internal void SetPlusData(int[] value)
        {
            _plusData = value;
            // Only 2 or 5 digits add a Plus flag; any other length sets the plus data without
            // changing the barcode type. A null value throws here.
            if (value.Length == 5)
                Add(this.BarcodeType | BarcodeType.Plus5);
            else if (value.Length == 2)
                Add(this.BarcodeType | BarcodeType.Plus2);
        }
    }
}

/*
 * Holds three doubles fixed at construction and exposes them twice, through GetFirst, GetSecond
 * and GetThird and through the X, Y and Z properties, so the same object can be used wherever an
 * XYZ value is expected. ToVector copies the three values into a new XyzVector, and ToString
 * formats them with the invariant culture so the text does not change with the current locale.
 */
using System;
using System.Globalization;

namespace ColorConversion
{
    internal partial class ColorTriple
    {
        internal double GetFirst()
        {
            return first;
        }

        internal double GetSecond()
        {
            return second;
        }

        internal double GetThird()
        {
            return third;
        }

        /// <summary>
        /// X, Y and Z read the same fields as GetFirst, GetSecond and GetThird, in that order.
        /// </summary>
        internal double X
        {
            get { return first; }
        }

        internal double Y
        {
            get { return second; }
        }

        internal double Z
        {
            get { return third; }
        }

        internal XyzVector ToVector()
        {
            return new XyzVector(first, second, third);
        }

        private double first;

        private double second;

        private double third;

        internal ColorTriple(double first, double second, double third)
        {
            this.first = first;
            this.second = second;
            this.third = third;
        }

        public override string ToString()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            string format = StringTable.lha();
            object[] values = new object[3];
            values[0] = GetFirst();
            values[1] = GetSecond();
            values[2] = GetThird();
            return String.Format(culture, format, values);
        }
    }
}

using System;
using System.Globalization;

namespace ColorConversion
{
    internal partial class ColorTriple
    {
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
            values[0] = gbh();
            values[1] = gbi();
            values[2] = gbj();
            return String.Format(culture, format, values);
        }
    }
}

namespace ColorConversion
{
    using System.Runtime.CompilerServices;

    internal partial class HuffmanTableSet
    {
        /// <summary>
        /// Each getter returns the stored table reference as is.
        /// </summary>
        [SpecialName]
        internal HuffmanTable GetDcTable0() =>
            this.dcTable0;

        [SpecialName]
        internal HuffmanTable GetDcTable2() =>
            this.dcTable2;

        [SpecialName]
        internal HuffmanTable GetDcTable3() =>
            this.dcTable3;

        [SpecialName]
        internal HuffmanTable GetAcTable0() =>
            this.acTable0;
    }
}

namespace App.Text
{
    /// <summary>
    /// Index of glyph programs, holding the entry count and the width of each offset.
    /// </summary>
    internal class CharStringIndex
    {
        private CharString[] charStrings;
        private uint count;
        private uint offsetSize;

        /// <summary>
        /// Initializes a new instance of <b>CharStringIndex</b> class.
        /// </summary>
        internal CharStringIndex()
        {
        }
    }
}

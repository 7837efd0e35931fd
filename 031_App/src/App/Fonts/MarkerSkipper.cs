namespace App.Fonts
{
    /// <summary>
    /// Moves the reader to the '/' that starts a marker token.
    /// </summary>
    internal class MarkerSkipper : blp
    {
        /// <summary>
        /// Length of the data to search.
        /// </summary>
        private uint searchLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkerSkipper"/> class.
        /// </summary>
        /// <param name="source">Reader that contains bytes to parse.</param>
        /// <param name="searchLength">Length of the data to search.</param>
        internal MarkerSkipper(FontReader source, uint searchLength)
            : base(source, source.kub() + searchLength)
        {
            this.searchLength = searchLength;
        }

        /// <summary>
        /// Searches the marker token.
        /// </summary>
        internal override void __n0e17daca5f3e175f448bacac()
        {
            // The bound is taken from the position when parsing starts, which may differ from the
            // one used by the base constructor if the reader moved in between.
            uint endOfXrefList = kuq().kub() + searchLength;
            while (kuq().kub() < endOfXrefList)
            {
                // There must be more than seven bytes left after the slash before the marker text
                // is read.
                if (kuq().kud() == '/' && (kuq().kub() + 7 < endOfXrefList))
                {
                    string st = kuq().kuc(7);
                    if (st == Resources.η())
                    {
                        //  move 8 positions to left
                        //  in order to return position that was before the '/' of the marker
                        kuq().kuc(kuq().kub() - 8);
                        return;
                    }

                    kuq().kuc(kuq().kub() - 7);
                }
            }
        }
    }
}

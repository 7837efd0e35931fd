/*
 * Defines 28 byte values, Option0 through Option27, and gives each a cursor name as an alias, so
 * every cursor name equals the OptionN member with the same number.
 */
namespace AnnotationSupport
{
    /// <summary>
    /// Specifies an option kind.
    /// </summary>
    internal enum OptionKind : byte
    {
        /// <summary>
        /// The values run from 0 to 27 with no gaps, well inside the byte range; a new member needs
        /// 28 or more to stay distinct.
        /// </summary>
        Option0 = 0,
        Option1 = 1,
        Option2 = 2,
        Option3 = 3,
        Option4 = 4,
        Option5 = 5,
        Option6 = 6,
        Option7 = 7,
        Option8 = 8,
        Option9 = 9,
        Option10 = 10,
        Option11 = 11,
        Option12 = 12,
        Option13 = 13,
        Option14 = 14,
        Option15 = 15,
        Option16 = 16,
        Option17 = 17,
        Option18 = 18,
        Option19 = 19,
        Option20 = 20,
        Option21 = 21,
        Option22 = 22,
        Option23 = 23,
        Option24 = 24,
        Option25 = 25,
        Option26 = 26,
        Option27 = 27,
        // the cursor names the code uses (ObjectConverter, CursorTypeNames), in the order the code lists them
        AppStarting = Option0,
        /// <summary>
        /// Each alias shares its positional member's value, so Arrow == Option1 == 1, and
        /// Enum.ToString or Enum.GetName on such a value may return either name.
        /// </summary>
        Arrow = Option1,
        Cross = Option2,
        Default = Option3,
        Hand = Option4,
        Help = Option5,
        HSplit = Option6,
        IBeam = Option7,
        No = Option8,
        NoMove2D = Option9,
        NoMoveHoriz = Option10,
        NoMoveVert = Option11,
        PanEast = Option12,
        PanNE = Option13,
        PanNorth = Option14,
        PanNW = Option15,
        PanSE = Option16,
        PanSouth = Option17,
        PanSW = Option18,
        PanWest = Option19,
        SizeAll = Option20,
        SizeNESW = Option21,
        SizeNS = Option22,
        SizeNWSE = Option23,
        SizeWE = Option24,
        UpArrow = Option25,
        VSplit = Option26,
        WaitCursor = Option27
    }
}

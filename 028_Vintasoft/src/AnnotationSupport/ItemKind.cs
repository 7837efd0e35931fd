namespace AnnotationSupport
{
    /// <summary>
    /// Specifies an item kind.
    /// </summary>
    internal enum ItemKind
    {
        Item0 = 0,
        Item1 = 1,
        Item2 = 2,
        Item3 = 3,
        Item4 = 4,
        Item5 = 5,
        Item6 = 6,
        Item7 = 7,
        Item8 = 8,
        Item9 = 9,
        Item10 = 10,
        /// <summary>
        /// No member has value 11, so casting 11 gives an unnamed value.
        /// </summary>
        Item12 = 12,
        Item13 = 13,
        Item14 = 14,
        Item15 = 15,
        // the mark types the code names, numbered as the WANG annotation format gives them
        EmbeddedImage = Item1,
        StraightLine = Item3,
        ArbitraryLine = Item4,
        HollowRectangle = Item5,
        BlackenedRectangle = Item6,
        Text = Item7,
        TextFromFile = Item8,
        TextStamp = Item9,
        Note = Item10,
        HollowPolygon = Item14,
        BlackenedPolygon = Item15
    }
}

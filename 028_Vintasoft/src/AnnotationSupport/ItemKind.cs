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
        Item15 = 15
    }
}

namespace App
{
    /// <summary>
    /// Specifies one of the two members of a pair.
    /// </summary>
    internal enum PairKind
    {
        /// <summary>
        /// The first member.
        /// </summary>
        Ellipse = 0,

        /// <summary>
        /// The second member.
        /// </summary>
        Polygon = 1
    }
}

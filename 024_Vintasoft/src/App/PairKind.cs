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
        First = 0,

        /// <summary>
        /// The second member.
        /// </summary>
        Second = 1
    }
}

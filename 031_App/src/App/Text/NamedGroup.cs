namespace App.Text
{
    /// <summary>
    /// Adds nothing beyond its base type. All three constructors forward straight to the matching
    /// FontProgramException overload, so any rule about a null or empty text or the flag is
    /// enforced there.
    /// </summary>
    internal class NamedGroup : FontProgramException
    {
        #region Constructor

        /// <overloads>
        /// Initializes a new instance of the <see cref="NamedGroup" /> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="NamedGroup" /> class.
        /// </summary>
        internal NamedGroup()
            : base()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NamedGroup" /> class.
        /// </summary>
        internal NamedGroup(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedGroup" /> class.
        /// </summary>
        internal NamedGroup(string text, bool flag)
            : base(text, flag)
        {
        }
        #endregion

    }
}

namespace App.Text
{
    /// <summary>
    /// Adds no fields or behavior of its own. Each constructor passes its arguments unchanged to
    /// the matching FontProgramException constructor, so the empty, text and text-with-flag forms
    /// act exactly as the base type does.
    /// </summary>
    internal class NamedItem : FontProgramException
    {
        #region Constructor

        /// <overloads>
        /// Initializes a new instance of the <see cref="NamedItem" /> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="NamedItem" /> class.
        /// </summary>
        internal NamedItem()
            : base()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NamedItem" /> class.
        /// </summary>
        internal NamedItem(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedItem" /> class.
        /// </summary>
        internal NamedItem(string text, bool flag)
            : base(text, flag)
        {
        }
        #endregion

    }
}

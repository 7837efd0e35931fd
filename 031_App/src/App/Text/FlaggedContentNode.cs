using Vintasoft.Imaging.Pdf;

namespace App.Text
{
    /// <summary>
    /// Represents a content element, which is flagged by its name.
    /// </summary>
    internal class FlaggedContentNode : ContentElement
    {
        #region Fields

        bool _isPageRotated;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FlaggedContentNode"/> class.
        /// </summary>
        internal FlaggedContentNode(string name)
            : base(name)
        {
            // The flag is set only for this exact name.
            _isPageRotated = name == @"7f690d0c-b44a-47b3-8b8a-14d0d530c61c";
        }

        #endregion
    }
}

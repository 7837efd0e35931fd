using System;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Provides data for the <b>FocusedIndexChanging</b> and <b>FocusedIndexChanged</b> events of a viewer.
    /// </summary>
    public class FocusedIndexChangedEventArgs : EventArgs
    {
        int _focusedIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="FocusedIndexChangedEventArgs"/> class.
        /// </summary>
        /// <param name="focusedIndex">Index of the focused image.</param>
        public FocusedIndexChangedEventArgs(int focusedIndex)
        {
            _focusedIndex = focusedIndex;
        }

        /// <summary>
        /// Gets the index of the focused image.
        /// </summary>
        public int FocusedIndex
        {
            get { return _focusedIndex; }
        }
    }
}

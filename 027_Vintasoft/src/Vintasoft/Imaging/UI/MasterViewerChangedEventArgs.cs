using System;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Provides data for the <b>MasterViewerChanged</b> event of a viewer.
    /// </summary>
    public class MasterViewerChangedEventArgs : EventArgs
    {
        ImageViewerBase _masterViewer;

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterViewerChangedEventArgs"/> class.
        /// </summary>
        /// <param name="masterViewer">The new master viewer.</param>
        public MasterViewerChangedEventArgs(ImageViewerBase masterViewer)
        {
            _masterViewer = masterViewer;
        }
    }
}

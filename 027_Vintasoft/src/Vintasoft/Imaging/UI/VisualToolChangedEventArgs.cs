using System;

using Vintasoft.Imaging.UI.VisualTools;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Provides data for <b>VisualToolChanged</b> event of an <see cref="ImageViewer"/> class.
    /// </summary>
    public sealed class VisualToolChangedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Holds the tool that was active before the change, not the new one; the constructor
        /// documents it as the old visual tool.
        /// </summary>
        VisualTool _visualTool;
        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualToolChangedEventArgs"/> class.
        /// </summary>
        /// <param name="visualTool">The old visual tool.</param>
        public VisualToolChangedEventArgs(VisualTool visualTool)
        {
            // Stored as given, with no null check, so a null tool reaches handlers unchanged.
            _visualTool = visualTool;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets an old visual tool.
        /// </summary>
        /// <value>An old visual tool.</value>
        public VisualTool VisualTool
        {
            get
            {
                return _visualTool;
            }
        }

        #endregion

    }
}

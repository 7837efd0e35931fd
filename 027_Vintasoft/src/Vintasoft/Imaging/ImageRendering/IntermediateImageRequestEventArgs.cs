using System;

namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// Provides the data for "IntermediateImageRequested" event.
    /// </summary>
    public class IntermediateImageRequestEventArgs : EventArgs
    {

        #region Fields

        /// <summary>
        /// Null unless the handler supplies it. The event raiser reads it after the handlers
        /// return.
        /// </summary>
        IntermediateImageCompletedDelegate _intermediateImageCompleted;

        /// <summary>
        /// False by default, so the request goes ahead unless a handler sets it.
        /// </summary>
        bool _cancel = false;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IntermediateImageRequestEventArgs"/>
        /// class.
        /// </summary>
        public IntermediateImageRequestEventArgs()
        {

        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets a delegate that should be called by event handler after intermediate image is visualised.
        /// </summary>
        public IntermediateImageCompletedDelegate IntermediateImageCompleted
        {
            get
            {
                return _intermediateImageCompleted;
            }
            set
            {
                _intermediateImageCompleted = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the intermediate image request must be canceled.
        /// </summary>
        /// <value>
        /// <b>True</b> to cancel the intermediate image request;
        /// otherwise, <b>false</b>.
        /// </value>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            set
            {
                _cancel = value;
            }
        }

        #endregion

    }
}

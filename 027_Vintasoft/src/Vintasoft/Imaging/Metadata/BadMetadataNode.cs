using System;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the bad metadata node.
    /// </summary>
    public class BadMetadataNode : MetadataNode
    {
        #region Fields

        Exception _innerException;
        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BadMetadataNode"/> class.
        /// </summary>
        /// <param name="name">A name of this node.</param>
        /// <param name="exception">An exception that caused an error.</param>
        public BadMetadataNode(string name, Exception exception)
            : base(name + " (ERROR)", true)
        {
            _innerException = exception;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Exception that caused an error.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return _innerException;
            }
        }
        #endregion

    }
}

using System;
using Vintasoft.Barcode;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Invalid settings of barcode or incorrect barcode data.
    /// </summary>
    public sealed class WriterSettingsException : Exception
    {
        // Type of exception
        WriterSettingsExceptionType _exceptionType;
        // Additional exception description
        string _additionalInfo = "";

        /// <summary>
        /// _additionalInfo keeps its empty-string default when no info is given.
        /// </summary>
        internal WriterSettingsException(
          WriterSettingsExceptionType exceptionType)
        {
            _exceptionType = exceptionType;
        }

        internal WriterSettingsException(
          WriterSettingsExceptionType exceptionType,
          string additionalInfo)
        {
            _exceptionType = exceptionType;
            _additionalInfo = additionalInfo;
        }



        /// <summary>
        /// Type of exception
        /// </summary>
        public WriterSettingsExceptionType ExceptionType
        {
            get
            {
                return _exceptionType;
            }
        }

        /// <summary>
        /// Exception message
        /// </summary>
        public override string Message
        {
            get
            {
                // Returns the base message unchanged; neither the type nor the additional info is
                // added.
                return base.Message;
            }
        }

    }
}

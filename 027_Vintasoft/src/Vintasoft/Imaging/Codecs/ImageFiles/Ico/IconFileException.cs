using System;
using System.Xml.Serialization;
using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Ico
{
    /// <summary>
    /// Represents an exception in an icon file.
    /// </summary>
    [Serializable]
    public class IconFileException : ImageFileException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IconFileException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <param name="message">Message.</param>
        internal IconFileException(ColorMode exceptionType, string message)
            : base(GetMessage(exceptionType, message))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconFileException"/> class.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        internal IconFileException(ColorMode exceptionType)
            : base(GetMessage(exceptionType, null))
        {
        }

        #endregion



        #region Methods

        #region PRIVATE

        /// <summary>
        /// Returns a message for the exception with specified type.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <param name="message">Message.</param>
        /// <returns>Message for the exception with specified type.</returns>
        private static string GetMessage(ColorMode exceptionType, string message)
        {
            // Each error type is mapped to its own message, and anything unrecognised gets the
            // generic message. The message argument is not used.
            switch (exceptionType)
            {
                case ColorMode.LoadFile:
                    return StringTable.GetIconLoadFileMessage();

                case ColorMode.WrongIconDirectorySubtype:
                    return StringTable.GetWrongIconDirectorySubtypeMessage();

                case ColorMode.WrongIconCount:
                    return StringTable.GetWrongIconCountMessage();

                case ColorMode.WrongOfficialFormatStructure:
                    return StringTable.GetWrongOfficialFormatStructureMessage();

                case ColorMode.WrongOfficialFormatType:
                    return StringTable.GetWrongOfficialFormatTypeMessage();

                default:
                    return StringTable.GetUnknownIconFileErrorMessage();
            }
        }

        #endregion

        #endregion

    }
}

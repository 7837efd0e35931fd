using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Kind of a writer settings error.
    /// </summary>
    public enum WriterSettingsExceptionType
    {
        DataLengthCanNotBe0,
        UnexpectedSymbol,
    }
}

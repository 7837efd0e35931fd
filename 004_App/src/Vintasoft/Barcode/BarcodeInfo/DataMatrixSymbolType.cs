using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Size of a Data Matrix symbol.
    /// </summary>
    public enum DataMatrixSymbolType
    {
        /// <summary>
        /// Undefined is 0, the default of an unset field.
        /// </summary>
        Undefined,
        Row10Col10,
        Row12Col12,
        Row14Col14,
        Row16Col16,
        Row18Col18,
        Row20Col20,
        Row22Col22,
        Row24Col24,
        Row26Col26,
        Row32Col32,
        Row36Col36,
        Row40Col40,
        Row44Col44,
        Row48Col48,
        Row52Col52,
        Row64Col64,
        Row72Col72,
        Row80Col80,
        Row88Col88,
        Row96Col96,
        Row104Col104,
        Row120Col120,
        Row132Col132,
        Row144Col144,
        /// <summary>
        /// Rectangular sizes follow the square ones, rows first, e.g. Row8Col18 is 8 rows by 18
        /// columns.
        /// </summary>
        Row8Col18,
        Row8Col32,
        Row12Col26,
        Row12Col36,
        Row16Col36,
        Row16Col48,
    }
}

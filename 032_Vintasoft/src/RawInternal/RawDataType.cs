/*
 * Names five sample data types as ushort codes; none of them is zero.
 */
namespace RawInternal
{
    internal enum RawDataType : ushort
    {
        Byte = 1,
        Word = 2,
        DWord = 6,
        Float = 32803,
        Double = 34892
    }
}

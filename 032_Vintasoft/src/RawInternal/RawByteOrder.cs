/*
 * Names three byte-order choices as int codes, with Default being zero.
 */
namespace RawInternal
{
    internal enum RawByteOrder : int
    {
        Default = 0,
        Alternate = 1,
        Extended = 2
    }
}

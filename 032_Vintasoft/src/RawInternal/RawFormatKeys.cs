/*
 * Holds five metadata key strings. Each one is produced once, by its own StringTable decoding
 * call, when the static class is initialized, and is then shared read-only by every caller.
 */
namespace RawInternal
{
    /// <summary>
    /// Keys of the raw format metadata.
    /// </summary>
    internal static class RawFormatKeys
    {
        internal static readonly string ManufacturerTag = StringTable.DecodeStringAt4722Len44();
        internal static readonly string ModelTag = StringTable.DecodeStringAt838Len48();
        internal static readonly string SerialTag = StringTable.DecodeStringAt4032Len48();
        internal static readonly string SoftwareTag = StringTable.DecodeStringAt2626Len34();
        internal static readonly string DateTag = StringTable.DecodeStringAt4644Len50();
    }
}

/*
 * Holds four icon-related strings taken from StringTable once, when the class is first used, and
 * shared afterwards as read-only fields.
 */
namespace ColorConversion
{
    internal static class IconResourceStrings
    {
        internal static readonly string FirstString = StringTable.GetIconFirstString();
        internal static readonly string SecondString = StringTable.GetIconSecondString();
        internal static readonly string ThirdString = StringTable.GetIconThirdString();
        internal static readonly string FourthString = StringTable.GetIconFourthString();
    }
}

namespace RawInternal
{
    /// <summary>
    /// Table of the hidden texts of the assembly. The texts are not decoded here:
    /// every member returns an empty string.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// No member takes an argument or reads state, so calls can be repeated or reordered
        /// freely.
        /// </summary>
        internal static string DecodeModelString1()
        {
            return string.Empty;
        }

        internal static string DecodeModelString2()
        {
            return string.Empty;
        }

        internal static string DecodeModelString3()
        {
            return string.Empty;
        }

        internal static string DecodeModelString4()
        {
            return string.Empty;
        }

        internal static string DecodeModelString5()
        {
            return string.Empty;
        }

        internal static string DecodeModelString6()
        {
            return string.Empty;
        }

        internal static string DecodePaddedModelName()
        {
            return string.Empty;
        }

        internal static string DecodeRgbModelName()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt1018Len78()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt1358Len14()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt1374Len4()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt1542Len50()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt1742Len22()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt2066Len48()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt2092Len12()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt2114Len100()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt2626Len34()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3050Len30()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3098Len46()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3124Len10()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3342Len78()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3438Len6()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3648Len48()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3810Len44()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3854Len54()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt3980Len26()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt4032Len48()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt4254Len30()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt4374Len50()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt4562Len28()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt4644Len50()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt4722Len44()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt4840Len50()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt4950Len48()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt5082Len28()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt5462Len28()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt58Len28()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt780Len58()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt838Len48()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt854Len12()
        {
            return string.Empty;
        }

        internal static string DecodeStringAt960Len58()
        {
            return string.Empty;
        }

        internal static string ө()
        {
            return string.Empty;
        }
    }
}

namespace App
{
    /// <summary>
    /// Table of the library's own texts, which are kept hidden. The texts are not part of this
    /// build: every member gives an empty string.
    /// </summary>
    internal static class StringTable
    {
        internal static string ReadAutoTextInvertName()
        {
            return string.Empty;
        }

        internal static string ReadLineRecognitionName()
        {
            return string.Empty;
        }

        internal static string ReadFiltersNotSetText()
        {
            return string.Empty;
        }

        internal static string ReadLengthRangeText()
        {
            return string.Empty;
        }

        internal static string ReadText0Len62()
        {
            return string.Empty;
        }

        internal static string ReadText1052Len42()
        {
            return string.Empty;
        }

        internal static string ReadText1150Len28()
        {
            return string.Empty;
        }

        internal static string ReadText1400Len18()
        {
            return string.Empty;
        }

        internal static string ReadText1400Len82()
        {
            return string.Empty;
        }

        internal static string ReadText1482Len24()
        {
            return string.Empty;
        }

        internal static string ReadText1560Len24()
        {
            return string.Empty;
        }

        internal static string ReadText1584Len86()
        {
            return string.Empty;
        }

        internal static string ReadText1826Len18()
        {
            return string.Empty;
        }

        internal static string ReadText1844Len68()
        {
            return string.Empty;
        }

        internal static string ReadText1912Len64()
        {
            return string.Empty;
        }

        internal static string ReadText2008Len36()
        {
            return string.Empty;
        }

        internal static string ReadText208Len32()
        {
            return string.Empty;
        }

        internal static string ReadText2446Len12()
        {
            return string.Empty;
        }

        internal static string ReadText2458Len52()
        {
            return string.Empty;
        }

        internal static string ReadText494Len62()
        {
            return string.Empty;
        }

        internal static string ReadText556Len64()
        {
            return string.Empty;
        }

        internal static string ReadText620Len152()
        {
            return string.Empty;
        }

        internal static string ReadText772Len40()
        {
            return string.Empty;
        }

        internal static string ReadText966Len86()
        {
            return string.Empty;
        }

        internal static string ReadTextBlockDetectName()
        {
            return string.Empty;
        }

        internal static string ReadWidthRangeText()
        {
            return string.Empty;
        }

        internal static string Έ()
        {
            return string.Empty;
        }

        internal static string Β()
        {
            return string.Empty;
        }

        internal static string Γ()
        {
            return string.Empty;
        }

        internal static string Δ()
        {
            return string.Empty;
        }

        internal static string Ε()
        {
            return string.Empty;
        }

        internal static string Ζ()
        {
            return string.Empty;
        }

        internal static string Η()
        {
            return string.Empty;
        }

        internal static string Θ()
        {
            return string.Empty;
        }

        internal static string Ι()
        {
            return string.Empty;
        }

        internal static string Κ()
        {
            return string.Empty;
        }

        internal static string Λ()
        {
            return string.Empty;
        }

        internal static string Μ()
        {
            return string.Empty;
        }

        internal static string Ξ()
        {
            return string.Empty;
        }

        internal static string Ο()
        {
            return string.Empty;
        }

        internal static string Π()
        {
            return string.Empty;
        }
    }

}

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Hidden texts used at run time; not part of this build, so they are empty.
    /// </summary>
    internal static class RuntimeText
    {
        internal static readonly string GetTextOrientationCommandName = string.Empty;

        internal static readonly string WrongBinarizationCommand = string.Empty;
    }
}

namespace AnnotationSupport
{
    /// <summary>
    /// The table of the library's own hidden texts (names, keys, messages). The texts are not in
    /// the first commit: every member returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {

        internal static string GetDefaultIndex()
        {
            return string.Empty;
        }

        internal static string GetDefaultLayerName()
        {
            return string.Empty;
        }

        internal static string GetGraphParamName()
        {
            return string.Empty;
        }

        internal static string GetHyperlinkKey()
        {
            return string.Empty;
        }

        internal static string GetImageKey()
        {
            return string.Empty;
        }

        internal static string GetIndexKey()
        {
            return string.Empty;
        }

        internal static string GetLayerKey()
        {
            return string.Empty;
        }

        internal static string GetLayerNameFormat()
        {
            return string.Empty;
        }

        internal static string GetLayerNamePrefix()
        {
            return string.Empty;
        }

        internal static string GetLineBreak()
        {
            return string.Empty;
        }

        internal static string GetPointDataKey()
        {
            return string.Empty;
        }

        internal static string GetStreamParamName()
        {
            return string.Empty;
        }

        internal static string GetTextKey()
        {
            return string.Empty;
        }

        internal static string GetUnsupportedGraphMessage()
        {
            return string.Empty;
        }

        internal static string ReadAnnotationDataPropertyName()
        {
            return string.Empty;
        }

        internal static string ReadStringAt10246Len18()
        {
            return string.Empty;
        }

        internal static string ReadStringAt10264Len76()
        {
            return string.Empty;
        }

        internal static string ReadStringAt10340Len14()
        {
            return string.Empty;
        }

        internal static string ReadStringAt112Len14()
        {
            return string.Empty;
        }

        internal static string ReadStringAt11458Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt11470Len100()
        {
            return string.Empty;
        }

        internal static string ReadStringAt11620Len72()
        {
            return string.Empty;
        }

        internal static string ReadStringAt116Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1186Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt11978Len12()
        {
            return string.Empty;
        }

        internal static string ReadStringAt12348Len74()
        {
            return string.Empty;
        }

        internal static string ReadStringAt12934Len64()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1308Len16()
        {
            return string.Empty;
        }

        internal static string ReadStringAt13100Len86()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1394Len14()
        {
            return string.Empty;
        }

        internal static string ReadStringAt14238Len90()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1468Len26()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1468Len6()
        {
            return string.Empty;
        }

        internal static string ReadStringAt14736Len20()
        {
            return string.Empty;
        }

        internal static string ReadStringAt14826Len12()
        {
            return string.Empty;
        }

        internal static string ReadStringAt14942Len12()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1494Len14()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1614Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1660Len20()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1664Len8()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1704Len6()
        {
            return string.Empty;
        }

        internal static string ReadStringAt1974Len16()
        {
            return string.Empty;
        }

        internal static string ReadStringAt2412Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt2472Len28()
        {
            return string.Empty;
        }

        internal static string ReadStringAt2574Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt2606Len8()
        {
            return string.Empty;
        }

        internal static string ReadStringAt2816Len16()
        {
            return string.Empty;
        }

        internal static string ReadStringAt2832Len16()
        {
            return string.Empty;
        }

        internal static string ReadStringAt4098Len22()
        {
            return string.Empty;
        }

        internal static string ReadStringAt4588Len84()
        {
            return string.Empty;
        }

        internal static string ReadStringAt4672Len16()
        {
            return string.Empty;
        }

        internal static string ReadStringAt4768Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt4894Len12()
        {
            return string.Empty;
        }

        internal static string ReadStringAt4972Len8()
        {
            return string.Empty;
        }

        internal static string ReadStringAt5044Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt5510Len14()
        {
            return string.Empty;
        }

        internal static string ReadStringAt5780Len68()
        {
            return string.Empty;
        }

        internal static string ReadStringAt5904Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt5962Len22()
        {
            return string.Empty;
        }

        internal static string ReadStringAt5984Len88()
        {
            return string.Empty;
        }

        internal static string ReadStringAt6508Len16()
        {
            return string.Empty;
        }

        internal static string ReadStringAt6612Len76()
        {
            return string.Empty;
        }

        internal static string ReadStringAt6688Len54()
        {
            return string.Empty;
        }

        internal static string ReadStringAt6766Len16()
        {
            return string.Empty;
        }

        internal static string ReadStringAt6888Len28()
        {
            return string.Empty;
        }

        internal static string ReadStringAt7128Len34()
        {
            return string.Empty;
        }

        internal static string ReadStringAt7404Len26()
        {
            return string.Empty;
        }

        internal static string ReadStringAt7902Len78()
        {
            return string.Empty;
        }

        internal static string ReadStringAt8250Len84()
        {
            return string.Empty;
        }

        internal static string ReadStringAt9150Len70()
        {
            return string.Empty;
        }

        internal static string ReadStringAt9402Len10()
        {
            return string.Empty;
        }

        internal static string ReadStringAt9488Len12()
        {
            return string.Empty;
        }

        internal static string ReadStringAt970Len4()
        {
            return string.Empty;
        }

        internal static string ReadStringAt9716Len78()
        {
            return string.Empty;
        }

        internal static string Semicolon()
        {
            return string.Empty;
        }

        internal static string TwoFloatSeparatedBySemicolon()
        {
            return string.Empty;
        }

        internal static string TwoHexSeparatedBySemicolon()
        {
            return string.Empty;
        }

    }
}

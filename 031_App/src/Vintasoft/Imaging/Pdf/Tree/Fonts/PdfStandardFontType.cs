namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// Specifies the 14 standard PDF fonts (ISO 32000-1, 9.6.2.2), which a reader has without embedding.
    /// </summary>
    public enum PdfStandardFontType
    {
        NotStandard,
        TimesRoman,
        TimesBold,
        TimesItalic,
        TimesBoldItalic,
        Helvetica,
        HelveticaBold,
        HelveticaOblique,
        HelveticaBoldOblique,
        Courier,
        CourierBold,
        CourierOblique,
        CourierBoldOblique,
        Symbol,
        ZapfDingbats,
    }
}

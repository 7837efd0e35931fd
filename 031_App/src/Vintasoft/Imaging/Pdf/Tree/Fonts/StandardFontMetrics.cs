using System;
using System.Globalization;
using System.Text;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// Widths of the standard 14 fonts (their published AFM metrics) for the printable ASCII characters,
    /// and their ascent and descent; used when a font dictionary of a standard font has no Widths.
    /// </summary>
    internal static class StandardFontMetrics
    {
        /// <summary>
        /// Each table holds one width per code from 32 to 126, in code order, so a character's
        /// index is its code minus 32: ' ' is 0 and 'A' is 33. For Symbol and ZapfDingbats the
        /// entries are by code, not by Unicode character.
        /// </summary>
        const string Helvetica = "278,278,355,556,556,889,667,191,333,333,389,584,278,333,278,278,556,556,556,556,556,556,556,556,556,556,278,278,584,584,584,556,1015,667,667,722,722,667,611,778,722,278,500,667,556,833,722,778,667,778,722,667,611,722,667,944,667,667,611,278,278,278,469,556,333,556,556,500,556,556,278,556,556,222,222,500,222,833,556,556,556,556,333,500,278,556,500,722,500,500,500,334,260,334,584";
        const string HelveticaBold = "278,333,474,556,556,889,722,238,333,333,389,584,278,333,278,278,556,556,556,556,556,556,556,556,556,556,333,333,584,584,584,611,975,722,722,722,722,667,611,778,722,278,556,722,611,833,722,778,667,778,722,667,611,722,667,944,667,667,611,333,278,333,584,556,333,556,611,556,611,556,333,611,611,278,278,556,278,889,611,611,611,611,389,556,333,611,556,778,556,556,500,389,280,389,584";
        const string TimesRoman = "250,333,408,500,500,833,778,180,333,333,500,564,250,333,250,278,500,500,500,500,500,500,500,500,500,500,278,278,564,564,564,444,921,722,667,667,722,611,556,722,722,333,389,722,611,889,722,722,556,722,667,556,611,722,722,944,722,722,611,333,278,333,469,500,333,444,500,444,500,444,333,500,500,278,278,500,278,778,500,500,500,500,333,389,278,500,500,722,500,500,444,480,200,480,541";
        const string TimesBold = "250,333,555,500,500,1000,833,278,333,333,500,570,250,333,250,278,500,500,500,500,500,500,500,500,500,500,333,333,570,570,570,500,930,722,667,722,722,667,611,778,778,389,500,778,667,944,722,778,611,778,722,556,667,722,722,1000,722,722,667,333,278,333,581,500,333,500,556,444,556,444,333,500,556,278,333,556,278,833,556,500,556,556,444,389,333,556,500,722,500,500,444,394,220,394,520";
        const string TimesItalic = "250,333,420,500,500,833,778,214,333,333,500,675,250,333,250,278,500,500,500,500,500,500,500,500,500,500,333,333,675,675,675,500,920,611,611,667,722,611,611,722,722,333,444,667,556,833,667,722,611,722,611,500,556,722,611,833,611,556,556,389,278,389,422,500,333,500,500,444,500,444,278,500,500,278,278,444,278,722,500,500,500,500,389,389,278,500,444,667,444,444,389,400,275,400,541";
        const string TimesBoldItalic = "250,389,555,500,500,833,778,278,333,333,500,570,250,333,250,278,500,500,500,500,500,500,500,500,500,500,333,333,570,570,570,500,832,667,667,667,722,667,667,722,778,389,500,667,611,889,722,722,611,722,667,556,611,722,667,889,667,611,611,333,278,333,570,500,333,500,500,444,500,444,333,500,556,278,278,500,278,778,556,500,500,500,389,389,278,556,444,667,500,444,389,348,220,348,570";
        const string Symbol = "250,333,713,500,549,833,778,439,333,333,500,549,250,549,250,278,500,500,500,500,500,500,500,500,500,500,278,278,549,549,549,444,549,722,667,722,612,611,763,603,722,333,631,722,686,889,722,722,768,741,556,592,611,690,439,768,645,795,611,333,863,333,658,500,500,631,549,549,494,439,521,411,603,329,603,549,549,576,521,549,549,521,549,603,439,576,713,686,493,686,494,480,200,480,549";
        const string ZapfDingbats = "278,974,961,974,980,719,789,790,791,690,960,939,549,855,911,933,911,945,974,755,846,762,761,571,677,763,760,759,754,494,552,537,577,692,786,788,788,790,793,794,816,823,789,841,823,833,816,831,923,744,723,749,790,792,695,776,768,792,759,707,708,682,701,826,815,789,789,707,687,696,689,786,787,713,791,785,791,873,761,762,762,759,759,892,892,788,784,438,138,277,415,392,392,668,668";

        /// <summary>
        /// Returns the PostScript name of a standard font.
        /// </summary>
        internal static string GetFontName(PdfStandardFontType type)
        {
            switch (type)
            {
                case PdfStandardFontType.TimesRoman: return "Times-Roman";
                case PdfStandardFontType.TimesBold: return "Times-Bold";
                case PdfStandardFontType.TimesItalic: return "Times-Italic";
                case PdfStandardFontType.TimesBoldItalic: return "Times-BoldItalic";
                case PdfStandardFontType.Helvetica: return "Helvetica";
                case PdfStandardFontType.HelveticaBold: return "Helvetica-Bold";
                case PdfStandardFontType.HelveticaOblique: return "Helvetica-Oblique";
                case PdfStandardFontType.HelveticaBoldOblique: return "Helvetica-BoldOblique";
                case PdfStandardFontType.Courier: return "Courier";
                case PdfStandardFontType.CourierBold: return "Courier-Bold";
                case PdfStandardFontType.CourierOblique: return "Courier-Oblique";
                case PdfStandardFontType.CourierBoldOblique: return "Courier-BoldOblique";
                case PdfStandardFontType.Symbol: return "Symbol";
                case PdfStandardFontType.ZapfDingbats: return "ZapfDingbats";
                // NotStandard and any other value give null.
                default: return null;
            }
        }

        /// <summary>
        /// Returns the standard font of a font name (a subset prefix "ABCDEF+" ignored).
        /// </summary>
        internal static PdfStandardFontType GetFontType(string fontName)
        {
            if (fontName == null)
                return PdfStandardFontType.NotStandard;
            // A prefix is removed only when '+' is at index 6: "ABCDEF+Helvetica" becomes
            // "Helvetica", but "AB+Helvetica" stays as it is and is not standard.
            int plus = fontName.IndexOf('+');
            if (plus == 6)
                fontName = fontName.Substring(7);
            // Matching is exact and case-sensitive against the names above. NotStandard's null
            // name never equals a non-null fontName.
            foreach (PdfStandardFontType type in Enum.GetValues(typeof(PdfStandardFontType)))
                if (GetFontName(type) == fontName)
                    return type;
            return PdfStandardFontType.NotStandard;
        }

        /// <summary>
        /// Returns whether a standard font uses its own symbol encoding.
        /// </summary>
        internal static bool IsSymbolic(PdfStandardFontType type)
        {
            return type == PdfStandardFontType.Symbol || type == PdfStandardFontType.ZapfDingbats;
        }

        /// <summary>
        /// Returns the width of a character (of a code, for the symbolic fonts) in a standard font.
        /// </summary>
        internal static float GetWidth(PdfStandardFontType type, string text)
        {
            // Null or empty text has width 0.
            if (string.IsNullOrEmpty(text))
                return 0;
            string table;
            switch (type)
            {
                // Courier widths are fixed and returned before the range check, so even control
                // characters get 600.
                case PdfStandardFontType.Courier:
                case PdfStandardFontType.CourierBold:
                case PdfStandardFontType.CourierOblique:
                case PdfStandardFontType.CourierBoldOblique:
                    return 600;
                // Oblique variants share the upright tables.
                case PdfStandardFontType.Helvetica:
                case PdfStandardFontType.HelveticaOblique:
                    table = Helvetica;
                    break;
                case PdfStandardFontType.HelveticaBold:
                case PdfStandardFontType.HelveticaBoldOblique:
                    table = HelveticaBold;
                    break;
                case PdfStandardFontType.TimesRoman: table = TimesRoman; break;
                case PdfStandardFontType.TimesBold: table = TimesBold; break;
                case PdfStandardFontType.TimesItalic: table = TimesItalic; break;
                case PdfStandardFontType.TimesBoldItalic: table = TimesBoldItalic; break;
                case PdfStandardFontType.Symbol: table = Symbol; break;
                case PdfStandardFontType.ZapfDingbats: table = ZapfDingbats; break;
                // NotStandard and unknown types give 0.
                default: return 0;
            }
            // Only the first character of the text is measured.
            char c = text[0];
            // a letter with a diacritic is as wide as its base letter
            if (c > 126 && !IsSymbolic(type))
            {
                // For example, 'é' decomposes into 'e' plus a combining accent and gets the width
                // of 'e'. A character with no ASCII base is measured as 'o'.
                string decomposed = text.Normalize(NormalizationForm.FormD);
                c = decomposed.Length > 0 && decomposed[0] <= 126 ? decomposed[0] : 'o';
            }
            // Control characters get width 0. So do codes above 126 in Symbol and ZapfDingbats,
            // which skip the decomposition.
            if (c < 32 || c > 126)
                return 0;
            // The table is split again on every call.
            return float.Parse(table.Split(',')[c - 32], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the ascent and descent of a standard font (glyph space).
        /// </summary>
        internal static void GetVerticalMetrics(PdfStandardFontType type, out float ascent, out float descent)
        {
            // Bold and oblique variants share their family's values. All Times variants, and any
            // other type, take the default.
            switch (type)
            {
                case PdfStandardFontType.Courier:
                case PdfStandardFontType.CourierBold:
                case PdfStandardFontType.CourierOblique:
                case PdfStandardFontType.CourierBoldOblique:
                    ascent = 629; descent = -157; break;
                case PdfStandardFontType.Helvetica:
                case PdfStandardFontType.HelveticaBold:
                case PdfStandardFontType.HelveticaOblique:
                case PdfStandardFontType.HelveticaBoldOblique:
                    ascent = 718; descent = -207; break;
                case PdfStandardFontType.Symbol:
                    ascent = 1010; descent = -293; break;
                case PdfStandardFontType.ZapfDingbats:
                    ascent = 820; descent = -143; break;
                default:
                    ascent = 683; descent = -217; break;
            }
        }
    }
}

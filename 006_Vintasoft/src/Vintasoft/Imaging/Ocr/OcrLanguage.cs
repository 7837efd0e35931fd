namespace Vintasoft.Imaging.Ocr
{
    /// <summary>
    /// Defines available OCR languages.
    /// </summary>
    public enum OcrLanguage
    {
        /// <summary>
        /// Undefined OCR language.
        /// </summary>
        None,
        
        /// <summary>
        /// Arabic.
        /// </summary>
        Arabic,

        /// <summary>
        /// Bulgarian.
        /// </summary>
        Bulgarian,

        /// <summary>
        /// Catalan.
        /// </summary>
        Catalan,

        /// <summary>
        /// Czech.
        /// </summary>
        Czech,

        /// <summary>
        /// Cherokee.
        /// </summary>
        Cherokee,

        /// <summary>
        /// Chinese Simplified.
        /// </summary>
        ChineseSimplified,

        /// <summary>
        /// Chinese Traditional.
        /// </summary>
        ChineseTraditional,

        /// <summary>
        /// Danish.
        /// </summary>
        Danish,

        /// <summary>
        /// Dutch.
        /// </summary>
        Dutch,

        /// <summary>
        /// English (United States).
        /// </summary>
        English,

        /// <summary>
        /// Finnish.
        /// </summary>
        Finnish,

        /// <summary>
        /// French (France).
        /// </summary>
        French,

        /// <summary>
        /// German (Germany).
        /// </summary>
        German,

        /// <summary>
        /// Greek.
        /// </summary>
        Greek,

        /// <summary>
        /// Hebrew.
        /// </summary>
        Hebrew,

        /// <summary>
        /// Hindi.
        /// </summary>
        Hindi,

        /// <summary>
        /// Hungarian.
        /// </summary>
        Hungarian,

        /// <summary>
        /// Indonesian.
        /// </summary>
        Indonesian,

        /// <summary>
        /// Italian.
        /// </summary>
        Italian,

        /// <summary>
        /// Japanese.
        /// </summary>
        Japanese,

        /// <summary>
        /// Korean.
        /// </summary>
        Korean,

        /// <summary>
        /// Latvian.
        /// </summary>
        Latvian,

        /// <summary>
        /// Lithuanian.
        /// </summary>
        Lithuanian,

        /// <summary>
        /// Norwegian.
        /// </summary>
        Norwegian,

        /// <summary>
        /// Polish.
        /// </summary>
        Polish,

        /// <summary>
        /// Portuguese.
        /// </summary>
        Portuguese,

        /// <summary>
        /// Romanian.
        /// </summary>
        Romanian,

        /// <summary>
        /// Russian.
        /// </summary>
        Russian,

        /// <summary>
        /// Serbian.
        /// </summary>
        Serbian,

        /// <summary>
        /// Slovakian.
        /// </summary>
        Slovakian,

        /// <summary>
        /// Slovenian.
        /// </summary>
        Slovenian,

        /// <summary>
        /// Spanish.
        /// </summary>
        Spanish,

        /// <summary>
        /// Swedish.
        /// </summary>
        Swedish,

        /// <summary>
        /// Tagalog.
        /// </summary>
        Tagalog,

        /// <summary>
        /// Thai.
        /// </summary>
        Thai,

        /// <summary>
        /// Turkish.
        /// </summary>
        Turkish,

        /// <summary>
        /// Ukrainian.
        /// </summary>
        Ukrainian,

        /// <summary>
        /// Vietnamese.
        /// </summary>
        Vietnamese,

        /// <summary>
        /// Afrikaans.
        /// </summary>
        Afrikaans,

        /// <summary>
        /// Azerbaijani.
        /// </summary>
        Azerbaijani,

        /// <summary>
        /// Belarusian.
        /// </summary>
        Belarusian,

        /// <summary>
        /// Bengali.
        /// </summary>
        Bengali,

        /// <summary>
        /// Estonian.
        /// </summary>
        Estonian,

        /// <summary>
        /// Basque.
        /// </summary>
        Basque,

        /// <summary>
        /// Frankish.
        /// </summary>
        Frankish,

        /// <summary>
        /// Galician.
        /// </summary>
        Galician,

        /// <summary>
        /// Croatian.
        /// </summary>
        Croatian,

        /// <summary>
        /// Icelandic
        /// </summary>
        Icelandic,

        /// <summary>
        /// Malayalam.
        /// </summary>
        Malayalam,

        /// <summary>
        /// Macedonian.
        /// </summary>
        Macedonian,

        /// <summary>
        /// Maltese.
        /// </summary>
        Maltese,

        /// <summary>
        /// Malay.
        /// </summary>
        Malay,

        /// <summary>
        /// Albanian.
        /// </summary>
        Albanian,

        /// <summary>
        /// Swahili.
        /// </summary>
        Swahili,

        /// <summary>
        /// Tamil.
        /// </summary>
        Tamil,

        /// <summary>
        /// Telugu.
        /// </summary>
        Telugu,

        /// <summary>
        /// Abkhazian.
        /// </summary>
        Abkhazian,

        /// <summary>
        /// Afar.
        /// </summary>
        Afar,

        /// <summary>
        /// Amharic.
        /// </summary>
        Amharic,

        /// <summary>
        /// Armenian.
        /// </summary>
        Armenian,

        /// <summary>
        /// Assamese.
        /// </summary>
        Assamese,

        /// <summary>
        /// Aymara.
        /// </summary>
        Aymara,

        /// <summary>
        /// Bashkir.
        /// </summary>
        Bashkir,

        /// <summary>
        /// Bhutani.
        /// </summary>
        Bhutani,

        /// <summary>
        /// Bihari.
        /// </summary>
        Bihari,

        /// <summary>
        /// Bislama.
        /// </summary>
        Bislama,

        /// <summary>
        /// Breton.
        /// </summary>
        Breton,

        /// <summary>
        /// Burmese.
        /// </summary>
        Burmese,

        /// <summary>
        /// Byelorussian.
        /// </summary>
        Byelorussian,

        /// <summary>
        /// Cambodian.
        /// </summary>
        Cambodian,

        /// <summary>
        /// Chinese.
        /// </summary>
        Chinese,

        /// <summary>
        /// Corsican.
        /// </summary>
        Corsican,

        /// <summary>
        /// Ethiopic.
        /// </summary>
        Ethiopic,

        /// <summary>
        /// Faeroese.
        /// </summary>
        Faeroese,

        /// <summary>
        /// Farsi.
        /// </summary>
        Farsi,

        /// <summary>
        /// Fiji.
        /// </summary>
        Fiji,

        /// <summary>
        /// Frisian.
        /// </summary>
        Frisian,

        /// <summary>
        /// Gaelic.
        /// </summary>
        Gaelic,

        /// <summary>
        /// Georgian.
        /// </summary>
        Georgian,

        /// <summary>
        /// German (new spelling).
        /// </summary>
        GermanNewSpelling,

        /// <summary>
        /// Greenlandic.
        /// </summary>
        Greenlandic,

        /// <summary>
        /// Guarani.
        /// </summary>
        Guarani,

        /// <summary>
        /// Gujarati.
        /// </summary>
        Gujarati,

        /// <summary>
        /// Hausa.
        /// </summary>
        Hausa,

        /// <summary>
        /// Interlingua.
        /// </summary>
        Interlingua,

        /// <summary>
        /// Inuktitut.
        /// </summary>
        Inuktitut,

        /// <summary>
        /// Inupiak.
        /// </summary>
        Inupiak,

    }
}

namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the codec registry, the BMP/PNG/PCX/GIF/ICO codecs,
    /// the image collection and the global settings read; the texts are not recovered
    /// (gaps/README.md rule 1), so each member returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        /// <summary>
        /// This member and the next two are properties, so they are read without parentheses,
        /// unlike the rest of the table.
        /// </summary>
        internal static string ArgumentNullException_Stream
        {
            get { return string.Empty; }
        }

        internal static string ArgumentOutOfRangeException_CodecIndex
        {
            get { return string.Empty; }
        }

        internal static string DecoderException_StreamHasInvalidFormat
        {
            get { return string.Empty; }
        }

        internal static string GetAnnotationsFormatNotSupportedMessage()
        {
            return string.Empty;
        }

        internal static string GetAssemblyName()
        {
            return string.Empty;
        }

        internal static string GetCodecPrefix()
        {
            return string.Empty;
        }

        internal static string GetEncoderSettingsParameterName()
        {
            return string.Empty;
        }

        internal static string GetImageEncoderNotSupportedAnnotationsFormat()
        {
            return string.Empty;
        }

        internal static string GetImageNotLoadedFromBmpMessage()
        {
            return string.Empty;
        }

        internal static string GetImageNotLoadedFromPngMessage()
        {
            return string.Empty;
        }

        internal static string GetPcxDecoderUnsupportedStreamError()
        {
            return string.Empty;
        }

        internal static string GetPngNodeName()
        {
            return string.Empty;
        }

        internal static string GetPngTextualInformationNodeName()
        {
            return string.Empty;
        }

        internal static string GetSettingsParameterName()
        {
            return string.Empty;
        }

        /// <summary>
        /// PlaceholderImageFactory passes this value as the font family name for the placeholder
        /// text, at size 10.
        /// </summary>
        internal static string kto()
        {
            return string.Empty;
        }

        internal static string kts()
        {
            return string.Empty;
        }

        internal static string ktt()
        {
            return string.Empty;
        }

        internal static string ktu()
        {
            return string.Empty;
        }

        internal static string kvi()
        {
            return string.Empty;
        }

        internal static string laa()
        {
            return string.Empty;
        }

        internal static string lab()
        {
            return string.Empty;
        }

        internal static string lac()
        {
            return string.Empty;
        }

        internal static string lad()
        {
            return string.Empty;
        }

        internal static string lnr()
        {
            return string.Empty;
        }

        internal static string mce()
        {
            return string.Empty;
        }

        internal static string mcf()
        {
            return string.Empty;
        }

        internal static string mch()
        {
            return string.Empty;
        }

        internal static string mci()
        {
            return string.Empty;
        }

        internal static string mcj()
        {
            return string.Empty;
        }

        internal static string mck()
        {
            return string.Empty;
        }

        internal static string mcl()
        {
            return string.Empty;
        }

        internal static string mcm()
        {
            return string.Empty;
        }

        internal static string mcn()
        {
            return string.Empty;
        }

        internal static string mco()
        {
            return string.Empty;
        }

        internal static string mcp()
        {
            return string.Empty;
        }

        internal static string mcq()
        {
            return string.Empty;
        }

        internal static string mcr()
        {
            return string.Empty;
        }

        internal static string mcs()
        {
            return string.Empty;
        }

        internal static string mct()
        {
            return string.Empty;
        }

        internal static string mcu()
        {
            return string.Empty;
        }

        internal static string mcv()
        {
            return string.Empty;
        }

        internal static string mcw()
        {
            return string.Empty;
        }

        internal static string mcx()
        {
            return string.Empty;
        }

        internal static string mcy()
        {
            return string.Empty;
        }

        internal static string mcz()
        {
            return string.Empty;
        }

        internal static string mda()
        {
            return string.Empty;
        }

        internal static string mdb()
        {
            return string.Empty;
        }

        internal static string mdc()
        {
            return string.Empty;
        }

        internal static string mdd()
        {
            return string.Empty;
        }

        internal static string mde()
        {
            return string.Empty;
        }

        internal static string mdf()
        {
            return string.Empty;
        }

        internal static string mdg()
        {
            return string.Empty;
        }

        internal static string mdh()
        {
            return string.Empty;
        }

        internal static string mdi()
        {
            return string.Empty;
        }

        internal static string mdj()
        {
            return string.Empty;
        }

        internal static string mdk()
        {
            return string.Empty;
        }

        internal static string mdl()
        {
            return string.Empty;
        }

        internal static string mdm()
        {
            return string.Empty;
        }

        internal static string mdn()
        {
            return string.Empty;
        }

        internal static string mdo()
        {
            return string.Empty;
        }

        internal static string mdp()
        {
            return string.Empty;
        }

        internal static string mdq()
        {
            return string.Empty;
        }

        internal static string mdr()
        {
            return string.Empty;
        }

        internal static string mds()
        {
            return string.Empty;
        }

        internal static string mdt()
        {
            return string.Empty;
        }

        internal static string mdu()
        {
            return string.Empty;
        }

        internal static string mdv()
        {
            return string.Empty;
        }

        internal static string mgc()
        {
            return string.Empty;
        }

        internal static string mgd()
        {
            return string.Empty;
        }

        internal static string mge()
        {
            return string.Empty;
        }

        internal static string mgf()
        {
            return string.Empty;
        }

        internal static string mgk()
        {
            return string.Empty;
        }

        internal static string mgm()
        {
            return string.Empty;
        }

        internal static string mgn()
        {
            return string.Empty;
        }

        internal static string mgo()
        {
            return string.Empty;
        }

        internal static string mgp()
        {
            return string.Empty;
        }

        internal static string mgq()
        {
            return string.Empty;
        }

        internal static string mgr()
        {
            return string.Empty;
        }

        internal static string mgs()
        {
            return string.Empty;
        }

        internal static string mgt()
        {
            return string.Empty;
        }

        internal static string º()
        {
            return string.Empty;
        }

        internal static string Θ()
        {
            return string.Empty;
        }

        /// <summary>
        /// GetZeroWidthMessage and GetZeroHeightMessage both return string.Empty, so the two texts
        /// cannot be told apart.
        /// </summary>
        internal static string GetZeroWidthMessage()
        {
            return string.Empty;
        }

        internal static string GetImageParameterName()
        {
            return string.Empty;
        }

        internal static string GetZeroHeightMessage()
        {
            return string.Empty;
        }

        internal static string lku()
        {
            return string.Empty;
        }

        internal static string kul()
        {
            return string.Empty;
        }

        internal static string lkt()
        {
            return string.Empty;
        }

        internal static string mcc()
        {
            return string.Empty;
        }

        internal static string mcd()
        {
            return string.Empty;
        }

        internal static string lkn()
        {
            return string.Empty;
        }

        internal static string lko()
        {
            return string.Empty;
        }

        internal static string lkp()
        {
            return string.Empty;
        }

        internal static string lkq()
        {
            return string.Empty;
        }

        internal static string lkr()
        {
            return string.Empty;
        }

        internal static string lkg()
        {
            return string.Empty;
        }

        internal static string lim()
        {
            return string.Empty;
        }

        internal static string lks()
        {
            return string.Empty;
        }

        /// <summary>
        /// The four icon string members all return string.Empty, so callers get the same text from
        /// each.
        /// </summary>
        internal static string GetIconFirstString()
        {
            return string.Empty;
        }

        internal static string GetIconSecondString()
        {
            return string.Empty;
        }

        internal static string GetIconThirdString()
        {
            return string.Empty;
        }

        internal static string GetIconFourthString()
        {
            return string.Empty;
        }

        internal static string GetPaletteCreationErrorFormat()
        {
            return string.Empty;
        }

        internal static string GetPageIndexArgumentName()
        {
            return string.Empty;
        }

        internal static string GetRenderingSettingsArgumentName()
        {
            return string.Empty;
        }

        internal static string GetStreamInUseMessage()
        {
            return string.Empty;
        }

        internal static string GetImagesArgumentName()
        {
            return string.Empty;
        }

        internal static string GetStreamArgumentName()
        {
            return string.Empty;
        }

        internal static string GetUnknownOperationMessage()
        {
            return string.Empty;
        }

        internal static string GetAnnotationsNotSupportedMessage()
        {
            return string.Empty;
        }

        internal static string GetArgumentName()
        {
            return string.Empty;
        }

        internal static string GetIconLoadFileMessage()
        {
            return string.Empty;
        }

        internal static string GetWrongIconDirectorySubtypeMessage()
        {
            return string.Empty;
        }

        internal static string GetWrongIconCountMessage()
        {
            return string.Empty;
        }

        internal static string GetWrongOfficialFormatStructureMessage()
        {
            return string.Empty;
        }

        internal static string GetWrongOfficialFormatTypeMessage()
        {
            return string.Empty;
        }

        internal static string GetUnknownIconFileErrorMessage()
        {
            return string.Empty;
        }

        internal static string EmfNodeName()
        {
            return string.Empty;
        }

        internal static string luz()
        {
            return string.Empty;
        }

        internal static string lva()
        {
            return string.Empty;
        }

        internal static string lvb()
        {
            return string.Empty;
        }

        internal static string lwo()
        {
            return string.Empty;
        }
    }
}

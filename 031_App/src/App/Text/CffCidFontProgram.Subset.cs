using System.Collections.Generic;
using System.Text;

namespace App.Text
{
	internal partial class CffCidFontProgram
	{
		private Dictionary<string, int> glyphIndexByName;

		/// <summary>
		/// The standard strings of CFF (SID 0 to 390; The Compact Font Format Specification, Appendix A).
		/// </summary>
		private static readonly string[] StandardStrings = (
			".notdef space exclam quotedbl numbersign dollar percent ampersand quoteright parenleft parenright asterisk " +
			"plus comma hyphen period slash zero one two three four five six seven eight nine colon semicolon less equal " +
			"greater question at A B C D E F G H I J K L M N O P Q R S T U V W X Y Z bracketleft backslash bracketright " +
			"asciicircum underscore quoteleft a b c d e f g h i j k l m n o p q r s t u v w x y z braceleft bar braceright " +
			"asciitilde exclamdown cent sterling fraction yen florin section currency quotesingle quotedblleft " +
			"guillemotleft guilsinglleft guilsinglright fi fl endash dagger daggerdbl periodcentered paragraph bullet " +
			"quotesinglbase quotedblbase quotedblright guillemotright ellipsis perthousand questiondown grave acute " +
			"circumflex tilde macron breve dotaccent dieresis ring cedilla hungarumlaut ogonek caron emdash AE ordfeminine " +
			"Lslash Oslash OE ordmasculine ae dotlessi lslash oslash oe germandbls onesuperior logicalnot mu trademark Eth " +
			"onehalf plusminus Thorn onequarter divide brokenbar degree thorn threequarters twosuperior registered minus " +
			"eth multiply threesuperior copyright Aacute Acircumflex Adieresis Agrave Aring Atilde Ccedilla Eacute " +
			"Ecircumflex Edieresis Egrave Iacute Icircumflex Idieresis Igrave Ntilde Oacute Ocircumflex Odieresis Ograve " +
			"Otilde Scaron Uacute Ucircumflex Udieresis Ugrave Yacute Ydieresis Zcaron aacute acircumflex adieresis agrave " +
			"aring atilde ccedilla eacute ecircumflex edieresis egrave iacute icircumflex idieresis igrave ntilde oacute " +
			"ocircumflex odieresis ograve otilde scaron uacute ucircumflex udieresis ugrave yacute ydieresis zcaron " +
			"exclamsmall Hungarumlautsmall dollaroldstyle dollarsuperior ampersandsmall Acutesmall parenleftsuperior " +
			"parenrightsuperior twodotenleader onedotenleader zerooldstyle oneoldstyle twooldstyle threeoldstyle " +
			"fouroldstyle fiveoldstyle sixoldstyle sevenoldstyle eightoldstyle nineoldstyle commasuperior " +
			"threequartersemdash periodsuperior questionsmall asuperior bsuperior centsuperior dsuperior esuperior " +
			"isuperior lsuperior msuperior nsuperior osuperior rsuperior ssuperior tsuperior ff ffi ffl parenleftinferior " +
			"parenrightinferior Circumflexsmall hyphensuperior Gravesmall Asmall Bsmall Csmall Dsmall Esmall Fsmall Gsmall " +
			"Hsmall Ismall Jsmall Ksmall Lsmall Msmall Nsmall Osmall Psmall Qsmall Rsmall Ssmall Tsmall Usmall Vsmall " +
			"Wsmall Xsmall Ysmall Zsmall colonmonetary onefitted rupiah Tildesmall exclamdownsmall centoldstyle Lslashsmall " +
			"Scaronsmall Zcaronsmall Dieresissmall Brevesmall Caronsmall Dotaccentsmall Macronsmall figuredash " +
			"hypheninferior Ogoneksmall Ringsmall Cedillasmall questiondownsmall oneeighth threeeighths fiveeighths " +
			"seveneighths onethird twothirds zerosuperior foursuperior fivesuperior sixsuperior sevensuperior eightsuperior " +
			"ninesuperior zeroinferior oneinferior twoinferior threeinferior fourinferior fiveinferior sixinferior " +
			"seveninferior eightinferior nineinferior centinferior dollarinferior periodinferior commainferior Agravesmall " +
			"Aacutesmall Acircumflexsmall Atildesmall Adieresissmall Aringsmall AEsmall Ccedillasmall Egravesmall " +
			"Eacutesmall Ecircumflexsmall Edieresissmall Igravesmall Iacutesmall Icircumflexsmall Idieresissmall Ethsmall " +
			"Ntildesmall Ogravesmall Oacutesmall Ocircumflexsmall Otildesmall Odieresissmall OEsmall Oslashsmall " +
			"Ugravesmall Uacutesmall Ucircumflexsmall Udieresissmall Yacutesmall Thornsmall Ydieresissmall 001.000 001.001 " +
			"001.002 001.003 Black Bold Book Light Medium Regular Roman Semibold").Split(' ');

		/// <summary>
		/// Returns the scale of glyph space to text space (the first value of FontMatrix; 0.001 by default).
		/// </summary>
		internal float GetFontMatrixScale()
		{
			List<double> matrix;
			return ReadDict(topDict).TryGetValue(1207, out matrix) && matrix.Count == 6 ? (float)matrix[0] : 0.001f;
		}

		/// <summary>
		/// Returns the glyph index of a glyph name of a name-keyed font, or 0.
		/// </summary>
		internal int GetGlyphIndex(string glyphName)
		{
			if (glyphIndexByName == null)
			{
				glyphIndexByName = new Dictionary<string, int>();
				foreach (PathItem glyph in GetGlyphTable().GetGlyphs())
					if (glyph.GetName().Length > 0 && !glyphIndexByName.ContainsKey(glyph.GetName()))
						glyphIndexByName[glyph.GetName()] = (int)glyph.GetId();
			}
			int index;
			return glyphName != null && glyphIndexByName.TryGetValue(glyphName, out index) ? index : 0;
		}

		/// <summary>
		/// Returns the glyph index of a CID: by the charset of a CID-keyed font, else the CID itself.
		/// </summary>
		internal int GetGlyphIndex(uint cid)
		{
			if (!isCidKeyed)
				return (int)cid;
			for (int i = 0; i < charset.Length; i++)
				if (charset[i] == cid)
					return i;
			return 0;
		}

		/// <summary>
		/// Returns the glyph table: the glyphs (index, glyph name of a name-keyed font) and the program bytes.
		/// </summary>
		internal TextShowOperator GetGlyphTable()
		{
			List<PathItem> glyphs = new List<PathItem>();
			for (int i = 0; i < charStrings.Length; i++)
			{
				string name = string.Empty;
				int sid = charset != null && i < charset.Length ? charset[i] : 0;
				if (!isCidKeyed && sid < StandardStrings.Length)
					name = StandardStrings[sid];
				else if (!isCidKeyed && sid - StandardStrings.Length < strings.Length)
					name = Encoding.ASCII.GetString(strings[sid - StandardStrings.Length]);
				glyphs.Add(new PathItem((uint)i, name));
			}
			return new TextShowOperator(glyphs, data);
		}

		/// <summary>
		/// Rewrites the program with its glyphs only (the parts of the data no table points at go).
		/// </summary>
		internal void Compact()
		{
			List<int> glyphIds = new List<int>();
			for (int i = 0; i < charStrings.Length; i++)
				glyphIds.Add(i);
			data = CreateSubset(glyphIds);
		}

		/// <summary>
		/// Writes a subset for a simple font: .notdef, then the listed glyphs (glyph i + 1 shows code i),
		/// then the accent components listed after them; the glyphs keep their names.
		/// </summary>
		internal byte[] CreateSubset(List<int> glyphIds, Dictionary<int, bool> accentComponentGlyphIds)
		{
			List<int> ids = new List<int>(glyphIds.Count + 1);
			ids.Add(0);
			ids.AddRange(glyphIds);
			return CreateSubset(ids);
		}

		/// <summary>
		/// Returns whether the font has an encoding of its own (not the predefined Standard or Expert encoding).
		/// </summary>
		internal bool HasCustomEncoding()
		{
			List<double> encoding;
			return ReadDict(topDict).TryGetValue(16, out encoding) && encoding.Count > 0 && encoding[0] > 1;
		}
	}
}

using System;
using System.Collections.Generic;


namespace App.Text
{
	/// <summary>
	/// Maps text to and from PDFDocEncoding. Each encoded character holds one byte value in the
	/// range 0–255.
	/// </summary>
	internal static class PdfDocEncoding
	{
		/// <summary>
		/// Byte to character table. Any byte not added here has no character, and its character
		/// cannot be encoded.
		/// </summary>
		static System.Collections.Generic.Dictionary<byte, char> byteToChar =
			new Dictionary<byte, char>();

		static System.Collections.Generic.Dictionary<char, byte> charToByte;

		/// <summary>
		/// The byte table must be filled completely before the reverse table is built from it at
		/// the end of this constructor. Otherwise the reverse table would miss the entries added
		/// later.
		/// </summary>
		static PdfDocEncoding()
		{
			// Undefined characters in PDFDocEncoding : 
			// 0xAD, 0x9F, 0x7F

			byteToChar.Add(0x00, '\u0000');
			byteToChar.Add(0x01, '\u0001');
			byteToChar.Add(0x02, '\u0002');
			byteToChar.Add(0x03, '\u0003');
			byteToChar.Add(0x04, '\u0004');
			byteToChar.Add(0x05, '\u0005');
			byteToChar.Add(0x06, '\u0006');
			byteToChar.Add(0x07, '\u0007');
			byteToChar.Add(0x08, '\u0008');
			byteToChar.Add(0x09, '\u0009');
			byteToChar.Add(0x0A, '\u000A');
			byteToChar.Add(0x0B, '\u000B');
			byteToChar.Add(0x0C, '\u000C');
			//carriageReturn
			byteToChar.Add(0x0D, '\u000D');
			byteToChar.Add(0x0E, '\u000E');
			byteToChar.Add(0x0F, '\u000F');
			byteToChar.Add(0x10, '\u0010');
			byteToChar.Add(0x11, '\u0011');
			byteToChar.Add(0x12, '\u0012');
			byteToChar.Add(0x13, '\u0013');
			byteToChar.Add(0x14, '\u0014');
			byteToChar.Add(0x15, '\u0015');
			byteToChar.Add(0x16, '\u0016');
			byteToChar.Add(0x17, '\u0017');
			// Bytes 0x18–0x1F hold spacing accents instead of control characters, so those control
			// codes have no encoding here.
			byteToChar.Add(0x18, '\u02D8');	// BREVE
			byteToChar.Add(0x19, '\u02C7');	// CARON
			byteToChar.Add(0x1A, '\u02C6');	// MODIFIER LETTER CIRCUMFLEX ACCENT
			byteToChar.Add(0x1B, '\u02D9');	// DOT ABOVE
			byteToChar.Add(0x1C, '\u02DD');	// DOUBLE ACUTE ACCENT
			byteToChar.Add(0x1D, '\u02DB');	// OGONEK
			byteToChar.Add(0x1E, '\u02DA');	// RING ABOVE
			byteToChar.Add(0x1F, '\u02DC');	// SMALL TILDE

			byteToChar.Add(0x20, '\u0020');	// SPACE
			byteToChar.Add(0x21, '\u0021');	// EXCLAMATION MARK
			byteToChar.Add(0x22, '\u0022');	// QUOTATION MARK
			byteToChar.Add(0x23, '\u0023');	// NUMBER SIGN
			byteToChar.Add(0x24, '\u0024');	// DOLLAR SIGN
			byteToChar.Add(0x25, '\u0025');	// PERCENT SIGN
			byteToChar.Add(0x26, '\u0026');	// AMPERSAND
			byteToChar.Add(0x27, '\u0027');	// APOSTROPHE
			byteToChar.Add(0x28, '\u0028');	// LEFT PARENTHESIS
			byteToChar.Add(0x29, '\u0029');	// RIGHT PARENTHESIS
			byteToChar.Add(0x2A, '\u002A');	// ASTERISK
			byteToChar.Add(0x2B, '\u002B');	// PLUS SIGN
			byteToChar.Add(0x2C, '\u002C');	// COMMA
			byteToChar.Add(0x2D, '\u002D');	// HYPHEN-MINUS
			byteToChar.Add(0x2E, '\u002E');	// FULL STOP
			byteToChar.Add(0x2F, '\u002F');	// SOLIDUS
			byteToChar.Add(0x30, '\u0030');	// DIGIT ZERO
			byteToChar.Add(0x31, '\u0031');	// DIGIT ONE
			byteToChar.Add(0x32, '\u0032');	// DIGIT TWO
			byteToChar.Add(0x33, '\u0033');	// DIGIT THREE
			byteToChar.Add(0x34, '\u0034');	// DIGIT FOUR
			byteToChar.Add(0x35, '\u0035');	// DIGIT FIVE
			byteToChar.Add(0x36, '\u0036');	// DIGIT SIX
			byteToChar.Add(0x37, '\u0037');	// DIGIT SEVEN
			byteToChar.Add(0x38, '\u0038');	// DIGIT EIGHT
			byteToChar.Add(0x39, '\u0039');	// DIGIT NINE
			byteToChar.Add(0x3A, '\u003A');	// COLON
			byteToChar.Add(0x3B, '\u003B');	// SEMICOLON
			byteToChar.Add(0x3C, '\u003C');	// LESS-THAN SIGN
			byteToChar.Add(0x3D, '\u003D');	// EQUALS SIGN
			byteToChar.Add(0x3E, '\u003E');	// GREATER-THAN SIGN
			byteToChar.Add(0x3F, '\u003F');	// QUESTION MARK
			byteToChar.Add(0x40, '\u0040');	// COMMERCIAL AT
			byteToChar.Add(0x41, '\u0041');	// LATIN CAPITAL LETTER A
			byteToChar.Add(0x42, '\u0042');	// LATIN CAPITAL LETTER B
			byteToChar.Add(0x43, '\u0043');	// LATIN CAPITAL LETTER C
			byteToChar.Add(0x44, '\u0044');	// LATIN CAPITAL LETTER D
			byteToChar.Add(0x45, '\u0045');	// LATIN CAPITAL LETTER E
			byteToChar.Add(0x46, '\u0046');	// LATIN CAPITAL LETTER F
			byteToChar.Add(0x47, '\u0047');	// LATIN CAPITAL LETTER G
			byteToChar.Add(0x48, '\u0048');	// LATIN CAPITAL LETTER H
			byteToChar.Add(0x49, '\u0049');	// LATIN CAPITAL LETTER I
			byteToChar.Add(0x4A, '\u004A');	// LATIN CAPITAL LETTER J
			byteToChar.Add(0x4B, '\u004B');	// LATIN CAPITAL LETTER K
			byteToChar.Add(0x4C, '\u004C');	// LATIN CAPITAL LETTER L
			byteToChar.Add(0x4D, '\u004D');	// LATIN CAPITAL LETTER M
			byteToChar.Add(0x4E, '\u004E');	// LATIN CAPITAL LETTER N
			byteToChar.Add(0x4F, '\u004F');	// LATIN CAPITAL LETTER O
			byteToChar.Add(0x50, '\u0050');	// LATIN CAPITAL LETTER P
			byteToChar.Add(0x51, '\u0051');	// LATIN CAPITAL LETTER Q
			byteToChar.Add(0x52, '\u0052');	// LATIN CAPITAL LETTER R
			byteToChar.Add(0x53, '\u0053');	// LATIN CAPITAL LETTER S
			byteToChar.Add(0x54, '\u0054');	// LATIN CAPITAL LETTER T
			byteToChar.Add(0x55, '\u0055');	// LATIN CAPITAL LETTER U
			byteToChar.Add(0x56, '\u0056');	// LATIN CAPITAL LETTER V
			byteToChar.Add(0x57, '\u0057');	// LATIN CAPITAL LETTER W
			byteToChar.Add(0x58, '\u0058');	// LATIN CAPITAL LETTER X
			byteToChar.Add(0x59, '\u0059');	// LATIN CAPITAL LETTER Y
			byteToChar.Add(0x5A, '\u005A');	// LATIN CAPITAL LETTER Z
			byteToChar.Add(0x5B, '\u005B');	// LEFT SQUARE BRACKET
			byteToChar.Add(0x5C, '\u005C');	// REVERSE SOLIDUS
			byteToChar.Add(0x5D, '\u005D');	// RIGHT SQUARE BRACKET
			byteToChar.Add(0x5E, '\u005E');	// CIRCUMFLEX ACCENT
			byteToChar.Add(0x5F, '\u005F');	// LOW LINE
			byteToChar.Add(0x60, '\u0060');	// GRAVE ACCENT
			byteToChar.Add(0x61, '\u0061');	// LATIN SMALL LETTER A
			byteToChar.Add(0x62, '\u0062');	// LATIN SMALL LETTER B
			byteToChar.Add(0x63, '\u0063');	// LATIN SMALL LETTER C
			byteToChar.Add(0x64, '\u0064');	// LATIN SMALL LETTER D
			byteToChar.Add(0x65, '\u0065');	// LATIN SMALL LETTER E
			byteToChar.Add(0x66, '\u0066');	// LATIN SMALL LETTER F
			byteToChar.Add(0x67, '\u0067');	// LATIN SMALL LETTER G
			byteToChar.Add(0x68, '\u0068');	// LATIN SMALL LETTER H
			byteToChar.Add(0x69, '\u0069');	// LATIN SMALL LETTER I
			byteToChar.Add(0x6A, '\u006A');	// LATIN SMALL LETTER J
			byteToChar.Add(0x6B, '\u006B');	// LATIN SMALL LETTER K
			byteToChar.Add(0x6C, '\u006C');	// LATIN SMALL LETTER L
			byteToChar.Add(0x6D, '\u006D');	// LATIN SMALL LETTER M
			byteToChar.Add(0x6E, '\u006E');	// LATIN SMALL LETTER N
			byteToChar.Add(0x6F, '\u006F');	// LATIN SMALL LETTER O
			byteToChar.Add(0x70, '\u0070');	// LATIN SMALL LETTER P
			byteToChar.Add(0x71, '\u0071');	// LATIN SMALL LETTER Q
			byteToChar.Add(0x72, '\u0072');	// LATIN SMALL LETTER R
			byteToChar.Add(0x73, '\u0073');	// LATIN SMALL LETTER S
			byteToChar.Add(0x74, '\u0074');	// LATIN SMALL LETTER T
			byteToChar.Add(0x75, '\u0075');	// LATIN SMALL LETTER U
			byteToChar.Add(0x76, '\u0076');	// LATIN SMALL LETTER V
			byteToChar.Add(0x77, '\u0077');	// LATIN SMALL LETTER W
			byteToChar.Add(0x78, '\u0078');	// LATIN SMALL LETTER X
			byteToChar.Add(0x79, '\u0079');	// LATIN SMALL LETTER Y
			byteToChar.Add(0x7A, '\u007A');	// LATIN SMALL LETTER Z
			byteToChar.Add(0x7B, '\u007B');	// LEFT CURLY BRACKET
			byteToChar.Add(0x7C, '\u007C');	// VERTICAL LINE
			byteToChar.Add(0x7D, '\u007D');	// RIGHT CURLY BRACKET
			byteToChar.Add(0x7E, '\u007E');	// TILDE

			// The range 0x80–0x9E holds typographic punctuation and extra Latin letters rather
			// than the Latin-1 characters at the same code points. For example, U+2022 encodes as
			// byte 0x80.
			byteToChar.Add(0x80, '\u2022');	// BULLET
			byteToChar.Add(0x81, '\u2020');	// DAGGER
			byteToChar.Add(0x82, '\u2021');	// DOUBLE DAGGER
			byteToChar.Add(0x83, '\u2026');	// HORIZONTAL ELLIPSIS
			byteToChar.Add(0x84, '\u2014');	// EM DASH
			byteToChar.Add(0x85, '\u2013');	// EN DASH
			byteToChar.Add(0x86, '\u0192');	// LATIN SMALL LETTER F WITH HOOK
			byteToChar.Add(0x87, '\u2044');	// FRACTION SLASH
			byteToChar.Add(0x88, '\u2039');	// SINGLE LEFT-POINTING ANGLE QUOTATION MARK
			byteToChar.Add(0x89, '\u203A');	// SINGLE RIGHT-POINTING ANGLE QUOTATION MARK
			byteToChar.Add(0x8A, '\u2212');	// MINUS SIGN
			byteToChar.Add(0x8B, '\u2030');	// PER MILLE SIGN
			byteToChar.Add(0x8C, '\u201E');	// DOUBLE LOW-9 QUOTATION MARK
			byteToChar.Add(0x8D, '\u201C');	// LEFT DOUBLE QUOTATION MARK
			byteToChar.Add(0x8E, '\u201D');	// RIGHT DOUBLE QUOTATION MARK
			byteToChar.Add(0x8F, '\u2018');	// LEFT SINGLE QUOTATION MARK
			byteToChar.Add(0x90, '\u2019');	// RIGHT SINGLE QUOTATION MARK
			byteToChar.Add(0x91, '\u201A');	// SINGLE LOW-9 QUOTATION MARK
			byteToChar.Add(0x92, '\u2122');	// TRADE MARK SIGN
			byteToChar.Add(0x93, '\uFB01');	// LATIN SMALL LIGATURE FI
			byteToChar.Add(0x94, '\uFB02');	// LATIN SMALL LIGATURE FL
			byteToChar.Add(0x95, '\u0141');	// LATIN CAPITAL LETTER L WITH STROKE
			byteToChar.Add(0x96, '\u0152');	// LATIN CAPITAL LIGATURE OE
			byteToChar.Add(0x97, '\u0160');	// LATIN CAPITAL LETTER S WITH CARON
			byteToChar.Add(0x98, '\u0178');	// LATIN CAPITAL LETTER Y WITH DIAERESIS
			byteToChar.Add(0x99, '\u017D');	// LATIN CAPITAL LETTER Z WITH CARON
			byteToChar.Add(0x9A, '\u0131');	// LATIN SMALL LETTER DOTLESS I
			byteToChar.Add(0x9B, '\u0142');	// LATIN SMALL LETTER L WITH STROKE
			byteToChar.Add(0x9C, '\u0153');	// LATIN SMALL LIGATURE OE
			byteToChar.Add(0x9D, '\u0161');	// LATIN SMALL LETTER S WITH CARON
			byteToChar.Add(0x9E, '\u017E');	// LATIN SMALL LETTER Z WITH CARON


			// Byte 0xA0 holds the euro sign, so U+20AC encodes as 0xA0 and U+00A0 has no byte at
			// all. From 0xA1 on, bytes equal their Latin-1 code points, except that 0xAD is
			// skipped.
			byteToChar.Add(0xA0, '\u20AC');	// EURO SIGN
			byteToChar.Add(0xA1, '\u00A1');	// INVERTED EXCLAMATION MARK
			byteToChar.Add(0xA2, '\u00A2');	// CENT SIGN
			byteToChar.Add(0xA3, '\u00A3');	// POUND SIGN
			byteToChar.Add(0xA4, '\u00A4');	// CURRENCY SIGN
			byteToChar.Add(0xA5, '\u00A5');	// YEN SIGN
			byteToChar.Add(0xA6, '\u00A6');	// BROKEN BAR
			byteToChar.Add(0xA7, '\u00A7');	// SECTION SIGN
			byteToChar.Add(0xA8, '\u00A8');	// DIAERESIS
			byteToChar.Add(0xA9, '\u00A9');	// COPYRIGHT SIGN
			byteToChar.Add(0xAA, '\u00AA');	// FEMININE ORDINAL INDICATOR
			byteToChar.Add(0xAB, '\u00AB');	// LEFT-POINTING DOUBLE ANGLE QUOTATION MARK
			byteToChar.Add(0xAC, '\u00AC');	// NOT SIGN
			byteToChar.Add(0xAE, '\u00AE');	// REGISTERED SIGN
			byteToChar.Add(0xAF, '\u00AF');	// MACRON
			byteToChar.Add(0xB0, '\u00B0');	// DEGREE SIGN
			byteToChar.Add(0xB1, '\u00B1');	// PLUS-MINUS SIGN
			byteToChar.Add(0xB2, '\u00B2');	// SUPERSCRIPT TWO
			byteToChar.Add(0xB3, '\u00B3');	// SUPERSCRIPT THREE
			byteToChar.Add(0xB4, '\u00B4');	// ACUTE ACCENT
			byteToChar.Add(0xB5, '\u00B5');	// MICRO SIGN
			byteToChar.Add(0xB6, '\u00B6');	// PILCROW SIGN
			byteToChar.Add(0xB7, '\u00B7');	// MIDDLE DOT
			byteToChar.Add(0xB8, '\u00B8');	// CEDILLA
			byteToChar.Add(0xB9, '\u00B9');	// SUPERSCRIPT ONE
			byteToChar.Add(0xBA, '\u00BA');	// MASCULINE ORDINAL INDICATOR
			byteToChar.Add(0xBB, '\u00BB');	// RIGHT-POINTING DOUBLE ANGLE QUOTATION MARK
			byteToChar.Add(0xBC, '\u00BC');	// VULGAR FRACTION ONE QUARTER
			byteToChar.Add(0xBD, '\u00BD');	// VULGAR FRACTION ONE HALF
			byteToChar.Add(0xBE, '\u00BE');	// VULGAR FRACTION THREE QUARTERS
			byteToChar.Add(0xBF, '\u00BF');	// INVERTED QUESTION MARK
			byteToChar.Add(0xC0, '\u00C0');	// LATIN CAPITAL LETTER A WITH GRAVE
			byteToChar.Add(0xC1, '\u00C1');	// LATIN CAPITAL LETTER A WITH ACUTE
			byteToChar.Add(0xC2, '\u00C2');	// LATIN CAPITAL LETTER A WITH CIRCUMFLEX
			byteToChar.Add(0xC3, '\u00C3');	// LATIN CAPITAL LETTER A WITH TILDE
			byteToChar.Add(0xC4, '\u00C4');	// LATIN CAPITAL LETTER A WITH DIAERESIS
			byteToChar.Add(0xC5, '\u00C5');	// LATIN CAPITAL LETTER A WITH RING ABOVE
			byteToChar.Add(0xC6, '\u00C6');	// LATIN CAPITAL LETTER AE
			byteToChar.Add(0xC7, '\u00C7');	// LATIN CAPITAL LETTER C WITH CEDILLA
			byteToChar.Add(0xC8, '\u00C8');	// LATIN CAPITAL LETTER E WITH GRAVE
			byteToChar.Add(0xC9, '\u00C9');	// LATIN CAPITAL LETTER E WITH ACUTE
			byteToChar.Add(0xCA, '\u00CA');	// LATIN CAPITAL LETTER E WITH CIRCUMFLEX
			byteToChar.Add(0xCB, '\u00CB');	// LATIN CAPITAL LETTER E WITH DIAERESIS
			byteToChar.Add(0xCC, '\u00CC');	// LATIN CAPITAL LETTER I WITH GRAVE
			byteToChar.Add(0xCD, '\u00CD');	// LATIN CAPITAL LETTER I WITH ACUTE
			byteToChar.Add(0xCE, '\u00CE');	// LATIN CAPITAL LETTER I WITH CIRCUMFLEX
			byteToChar.Add(0xCF, '\u00CF');	// LATIN CAPITAL LETTER I WITH DIAERESIS
			byteToChar.Add(0xD0, '\u00D0');	// LATIN CAPITAL LETTER ETH
			byteToChar.Add(0xD1, '\u00D1');	// LATIN CAPITAL LETTER N WITH TILDE
			byteToChar.Add(0xD2, '\u00D2');	// LATIN CAPITAL LETTER O WITH GRAVE
			byteToChar.Add(0xD3, '\u00D3');	// LATIN CAPITAL LETTER O WITH ACUTE
			byteToChar.Add(0xD4, '\u00D4');	// LATIN CAPITAL LETTER O WITH CIRCUMFLEX
			byteToChar.Add(0xD5, '\u00D5');	// LATIN CAPITAL LETTER O WITH TILDE
			byteToChar.Add(0xD6, '\u00D6');	// LATIN CAPITAL LETTER O WITH DIAERESIS
			byteToChar.Add(0xD7, '\u00D7');	// MULTIPLICATION SIGN
			byteToChar.Add(0xD8, '\u00D8');	// LATIN CAPITAL LETTER O WITH STROKE
			byteToChar.Add(0xD9, '\u00D9');	// LATIN CAPITAL LETTER U WITH GRAVE
			byteToChar.Add(0xDA, '\u00DA');	// LATIN CAPITAL LETTER U WITH ACUTE
			byteToChar.Add(0xDB, '\u00DB');	// LATIN CAPITAL LETTER U WITH CIRCUMFLEX
			byteToChar.Add(0xDC, '\u00DC');	// LATIN CAPITAL LETTER U WITH DIAERESIS
			byteToChar.Add(0xDD, '\u00DD');	// LATIN CAPITAL LETTER Y WITH ACUTE
			byteToChar.Add(0xDE, '\u00DE');	// LATIN CAPITAL LETTER THORN
			byteToChar.Add(0xDF, '\u00DF');	// LATIN SMALL LETTER SHARP S
			byteToChar.Add(0xE0, '\u00E0');	// LATIN SMALL LETTER A WITH GRAVE
			byteToChar.Add(0xE1, '\u00E1');	// LATIN SMALL LETTER A WITH ACUTE
			byteToChar.Add(0xE2, '\u00E2');	// LATIN SMALL LETTER A WITH CIRCUMFLEX
			byteToChar.Add(0xE3, '\u00E3');	// LATIN SMALL LETTER A WITH TILDE
			byteToChar.Add(0xE4, '\u00E4');	// LATIN SMALL LETTER A WITH DIAERESIS
			byteToChar.Add(0xE5, '\u00E5');	// LATIN SMALL LETTER A WITH RING ABOVE
			byteToChar.Add(0xE6, '\u00E6');	// LATIN SMALL LETTER AE
			byteToChar.Add(0xE7, '\u00E7');	// LATIN SMALL LETTER C WITH CEDILLA
			byteToChar.Add(0xE8, '\u00E8');	// LATIN SMALL LETTER E WITH GRAVE
			byteToChar.Add(0xE9, '\u00E9');	// LATIN SMALL LETTER E WITH ACUTE
			byteToChar.Add(0xEA, '\u00EA');	// LATIN SMALL LETTER E WITH CIRCUMFLEX
			byteToChar.Add(0xEB, '\u00EB');	// LATIN SMALL LETTER E WITH DIAERESIS
			byteToChar.Add(0xEC, '\u00EC');	// LATIN SMALL LETTER I WITH GRAVE
			byteToChar.Add(0xED, '\u00ED');	// LATIN SMALL LETTER I WITH ACUTE
			byteToChar.Add(0xEE, '\u00EE');	// LATIN SMALL LETTER I WITH CIRCUMFLEX
			byteToChar.Add(0xEF, '\u00EF');	// LATIN SMALL LETTER I WITH DIAERESIS
			byteToChar.Add(0xF0, '\u00F0');	// LATIN SMALL LETTER ETH
			byteToChar.Add(0xF1, '\u00F1');	// LATIN SMALL LETTER N WITH TILDE
			byteToChar.Add(0xF2, '\u00F2');	// LATIN SMALL LETTER O WITH GRAVE
			byteToChar.Add(0xF3, '\u00F3');	// LATIN SMALL LETTER O WITH ACUTE
			byteToChar.Add(0xF4, '\u00F4');	// LATIN SMALL LETTER O WITH CIRCUMFLEX
			byteToChar.Add(0xF5, '\u00F5');	// LATIN SMALL LETTER O WITH TILDE
			byteToChar.Add(0xF6, '\u00F6');	// LATIN SMALL LETTER O WITH DIAERESIS
			byteToChar.Add(0xF7, '\u00F7');	// DIVISION SIGN
			byteToChar.Add(0xF8, '\u00F8');	// LATIN SMALL LETTER O WITH STROKE
			byteToChar.Add(0xF9, '\u00F9');	// LATIN SMALL LETTER U WITH GRAVE
			byteToChar.Add(0xFA, '\u00FA');	// LATIN SMALL LETTER U WITH ACUTE
			byteToChar.Add(0xFB, '\u00FB');	// LATIN SMALL LETTER U WITH CIRCUMFLEX
			byteToChar.Add(0xFC, '\u00FC');	// LATIN SMALL LETTER U WITH DIAERESIS
			byteToChar.Add(0xFD, '\u00FD');	// LATIN SMALL LETTER Y WITH ACUTE
			byteToChar.Add(0xFE, '\u00FE');	// LATIN SMALL LETTER THORN
			byteToChar.Add(0xFF, '\u00FF');	// LATIN SMALL LETTER Y WITH DIAERESIS

			// The reverse table is derived from the byte table, so CanEncode and
			// EncodeToByteString accept exactly the characters listed above.
			charToByte = IntegerParser.ReverseDictionary<byte, char>(byteToChar);
		}

		/// <summary>
		/// True only if every character has a byte. An empty string returns true. A null argument
		/// throws on the Length access.
		/// </summary>
		internal static bool CanEncode(string encodedFrom)
		{
			for (int i = 0; i < encodedFrom.Length; ++i)
				if (!charToByte.ContainsKey(encodedFrom[i]))
					return false;
			return true;
		}

		internal static string EncodeToByteString(string decodedFrom)
		{
			char[] chs = new char[decodedFrom.Length];
			for (int i = 0; i < decodedFrom.Length; i++)
				chs[i] = (char)charToByte[decodedFrom[i]];
			return new String(chs);
		}
	}
}

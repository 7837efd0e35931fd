/*
 * Turns a string of '0' and '1' characters into a list of barcode value items. DecodeItems reads
 * the leading FNC1 bit and matches the next bits against a table of prefixes to pick a compression
 * mode. It then expands that mode's fixed fields into one text item, placed after an FNC1 flag.
 * When the mode leaves general-purpose data behind, DecodeItems passes the current bit position to
 * DecodeUncompressedData, which walks the remaining bits through numeric, alphanumeric and ISO646
 * modes. A null from either method means the bits could not be decoded.
 */
namespace App.Strings {
    internal class Gs1Decoder {
        /// <summary>
        /// Read in order by DecodeItems, where the index of the first prefix that matches is cast
        /// to Ai01CompressedField, so this order has to follow that enum's member order. If one
        /// listed prefix begins with another, the longer one can only match when it comes first.
        /// Each comparison takes a Substring of the prefix length, which throws when fewer bits
        /// remain than the prefix needs.
        /// </summary>
        private static string[] compressionMethodPrefixes = new string[] {
            BlobTextReader.ReadText307(),
            BlobTextReader.ReadText308(),
            BlobTextReader.ReadText309(),
            BlobTextReader.ReadText310(),
            BlobTextReader.ReadText311(),
            BlobTextReader.ReadText312(),
            BlobTextReader.ReadText313(),
            BlobTextReader.ReadText314(),
            BlobTextReader.ReadText315(),
            BlobTextReader.ReadText316(),
            BlobTextReader.ReadText317(),
            BlobTextReader.ReadText318(),
            BlobTextReader.ReadText319(),
            BlobTextReader.ReadText320()
        };
        private const char DollarSign = '$';
        /// <summary>
        /// Patterns that DecodeUncompressedData compares at the current position to leave a mode.
        /// They are tested as prefixes one after another, so the order of those checks decides
        /// which one wins.
        /// </summary>
        private static readonly string alphanumericLatch = BlobTextReader.ReadText321();
        private static readonly string numericLatch = BlobTextReader.ReadText322();
        private static readonly string iso646Latch = BlobTextReader.ReadText323();
        private static readonly string fnc1Code = BlobTextReader.ReadText324();
        private static readonly string fnc1Name = Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1.Name;
        private const int Fnc1DigitValue = 10;
        private const int UndefinedModeValue = 15;
        /// <summary>
        /// Reads bitCount '0'/'1' characters from position as a big-endian binary number and moves
        /// position past them, so consecutive calls walk the fields left to right. Example: "00101"
        /// with bitCount 5 gives 5.
        /// </summary>
        private static int ReadNumber(string binaryData, ref int position, int bitCount) {
            int value = System.Convert.ToInt32(binaryData.Substring(position, bitCount), 2);
            position = position + bitCount;
            return value;
        }
        /// <summary>
        /// Same read as above, but returns decimal text padded on the left to digitCount; PadLeft
        /// never truncates. Example: ten bits "0000000111" give 7, padded to "007", which is how
        /// each 10-bit group carries three digits.
        /// </summary>
        private static string ReadNumber(string binaryData, ref int position, int bitCount, int digitCount) {
            string value = System.Convert.ToInt32(binaryData.Substring(position, bitCount), 2).ToString();
            position = position + bitCount;
            return value.PadLeft(digitCount, '0');
        }

        /// <summary>
        /// Decodes AIM DataBar Expanded value.
        /// </summary>
        /// <param name="binaryData">The binary data.</param>
        /// <param name="fnc1InFirstPosition">if set to <c>true</c> FNC1 symbol is in first position.</param>
        /// <returns>
        /// Array of barcode value items.
        /// </returns>
        internal static Vintasoft.Barcode.BarcodeInfo.ValueItemBase[] DecodeItems(string binaryData, out bool fnc1InFirstPosition) {
            System.Collections.Generic.List<Vintasoft.Barcode.BarcodeInfo.ValueItemBase> result = new System.Collections.Generic.List<Vintasoft.Barcode.BarcodeInfo.ValueItemBase>();

            // The first bit is the FNC1-in-first-position flag and the compression prefix starts
            // right after it, hence position 1. An empty string throws here.
            fnc1InFirstPosition = binaryData[0] == '1';
            int position = 1;

            // check compression mode
            Ai01CompressedField compressionMode = Ai01CompressedField.Undefined;
            int i;
            // Tries each prefix at the current position, stops at the first match and advances
            // past it. If none matches, compressionMode keeps Undefined and the method returns
            // null.
            for (i = 0; i < compressionMethodPrefixes.Length; i++) {
                if (binaryData.Substring(position, compressionMethodPrefixes[i].Length) == compressionMethodPrefixes[i]) {
                    compressionMode = (Ai01CompressedField)i;
                    position += compressionMethodPrefixes[i].Length;
                    break;
                }
            }

            // unknown mode
            if (compressionMode == Ai01CompressedField.Undefined)
                return null;

            // check Application Identifier
            if (compressionMode == Ai01CompressedField.Ai01Plain || compressionMode == Ai01CompressedField.NoCompressedField || compressionMode == Ai01CompressedField.Ai01With392 || compressionMode == Ai01CompressedField.Ai01With393) {
                _ = binaryData[position++];
                _ = binaryData[position++];
            }

            // Stays empty in NoCompressedField mode, which keeps the text item out of the result.
            string compressedText = "";

            string gtin;
            // Set only by the modes whose fixed fields are followed by general-purpose data. The
            // other modes ignore any bits left after their fixed fields.
            bool hasUncompressedData = false;

            int j;
            int k;
            int weight;

            string weightText;
            string weightDigit;
            int date;

            switch (compressionMode) {
                case Ai01CompressedField.Ai01Plain:
                    // if data length less than 47
                    if (binaryData.Length < 47)
                        return null;

                    // The length test above counts the whole string, including the flag and prefix
                    // bits. The text starts with a fixed BlobTextReader string, then gets 13
                    // digits: one from a 4-bit value and twelve from four 10-bit groups. Example:
                    // values 1, 234, 567, 890 and 123 give "1234567890123". CheckDigits.bbh of
                    // those digits is appended last.
                    compressedText = BlobTextReader.ReadText301();

                    gtin = ReadNumber(binaryData, ref position, 4, 1);
                    for (j = 0; j < 4; j++)
                        gtin += ReadNumber(binaryData, ref position, 10, 3);
                    compressedText += gtin + CheckDigits.bbh(gtin);

                    hasUncompressedData = true;
                    break;

                case Ai01CompressedField.NoCompressedField:
                    // Nothing is compressed: every bit after the prefix is general-purpose data,
                    // and no leading FNC1 flag is added later.
                    hasUncompressedData = true;
                    break;

                case Ai01CompressedField.Ai01With3103:
                case Ai01CompressedField.Ai01With3202Or3203:
                case Ai01CompressedField.Ai01With392:
                case Ai01CompressedField.Ai01With393:
                case Ai01CompressedField.Ai01Date0:
                case Ai01CompressedField.Ai01Date1:
                case Ai01CompressedField.Ai01Date2:
                case Ai01CompressedField.Ai01Date3:
                case Ai01CompressedField.Ai01Date4:
                case Ai01CompressedField.Ai01Date5:
                case Ai01CompressedField.Ai01Date6:
                case Ai01CompressedField.Ai01Date7:
                    // if data length less than 45
                    if (binaryData.Length < 45)
                        return null;

                    // Needs at least 45 bits overall. Unlike Ai01Plain, the first digit is not
                    // read from the data: gtin starts with a fixed BlobTextReader string, and only
                    // the four 10-bit groups (twelve digits) come from the bits. CheckDigits.bbh
                    // of the result is then appended.
                    compressedText = BlobTextReader.ReadText301();

                    gtin = BlobTextReader.ReadText340();
                    for (k = 0; k < 4; k++)
                        gtin += ReadNumber(binaryData, ref position, 10, 3);
                    compressedText += gtin + CheckDigits.bbh(gtin);


                    // Adds the mode-specific fields after the shared 12-digit block. Position
                    // keeps advancing, so wherever it ends is where DecodeUncompressedData starts.
                    switch (compressionMode) {
                        case Ai01CompressedField.Ai01With3103:
                            // A 15-bit value written as six digits after a fixed AI string; e.g.
                            // 1500 becomes "001500".
                            compressedText += BlobTextReader.ReadText341();
                            compressedText += ReadNumber(binaryData, ref position, 15, 6);
                            break;

                        case Ai01CompressedField.Ai01With3202Or3203:
                            // One 15-bit value selects both the AI text and the number. Below
                            // 10000 it is used as is; otherwise 10000 is subtracted and the second
                            // AI string is used. Example: 9876 gives the first string and
                            // "009876"; 12345 gives the second string and "002345".
                            weight = ReadNumber(binaryData, ref position, 15);
                            if (weight < 10000) {
                                compressedText += BlobTextReader.ReadText342();
                                compressedText += weight.ToString().PadLeft(6, '0');
                            } else {
                                compressedText += BlobTextReader.ReadText343();
                                compressedText += (weight - 10000).ToString().PadLeft(6, '0');
                            }
                            break;

                        case Ai01CompressedField.Ai01With392:
                            compressedText += BlobTextReader.ReadText344();
                            // A single digit from 2 bits (0 to 3), followed by general-purpose
                            // data.
                            compressedText += ReadNumber(binaryData, ref position, 2, 1);

                            hasUncompressedData = true;
                            break;

                        case Ai01CompressedField.Ai01With393:
                            compressedText += BlobTextReader.ReadText345();
                            // A 2-bit digit and then a 10-bit three-digit group, e.g. 2 and 123
                            // give "2123", again followed by general-purpose data.
                            compressedText += ReadNumber(binaryData, ref position, 2, 1);
                            compressedText += ReadNumber(binaryData, ref position, 10, 3);

                            hasUncompressedData = true;
                            break;

                        case Ai01CompressedField.Ai01Date0:
                        case Ai01CompressedField.Ai01Date1:
                        case Ai01CompressedField.Ai01Date2:
                        case Ai01CompressedField.Ai01Date3:
                        case Ai01CompressedField.Ai01Date4:
                        case Ai01CompressedField.Ai01Date5:
                        case Ai01CompressedField.Ai01Date6:
                        case Ai01CompressedField.Ai01Date7:
                            // The 20-bit weight is padded to six digits. Its first digit is kept
                            // apart as weightDigit and later placed right after the weight AI
                            // text, while the remaining digits get a BlobTextReader string in
                            // front of them.
                            weightText = ReadNumber(binaryData, ref position, 20, 6);
                            weightDigit = weightText[0].ToString();
                            weightText = BlobTextReader.Ҳ() + weightText.Substring(1);

                            date = ReadNumber(binaryData, ref position, 16);
                            // 38400 is 100 × 384, one past the largest two-digit year, and marks
                            // that no date is present. The date text is still built but left out
                            // at the end.
                            bool hasDate = date != 38400;
                            string dateText = "";
                            // The 16-bit value packs year × 384 + (month − 1) × 32 + day into
                            // YYMMDD. Example: 9221 / 384 = 24 with remainder 5; 5 / 32 + 1 gives
                            // month 01 and 5 % 32 gives day 05, so the text is "240105".
                            dateText += (date / 384).ToString().PadLeft(2, '0');
                            date %= 384;
                            dateText += (date / 32 + 1).ToString().PadLeft(2, '0');
                            date %= 32;
                            dateText += date.ToString().PadLeft(2, '0');

                            string weightAi = "";
                            string dateAi = "";
                            // Date0, 2, 4 and 6 take one weight AI string and Date1, 3, 5 and 7
                            // take the other. Within each pair of names, only the weight AI
                            // differs.
                            switch (compressionMode) {
                                case Ai01CompressedField.Ai01Date0:
                                case Ai01CompressedField.Ai01Date2:
                                case Ai01CompressedField.Ai01Date4:
                                case Ai01CompressedField.Ai01Date6:
                                    weightAi = BlobTextReader.ReadText346();
                                    break;

                                case Ai01CompressedField.Ai01Date1:
                                case Ai01CompressedField.Ai01Date3:
                                case Ai01CompressedField.Ai01Date5:
                                case Ai01CompressedField.Ai01Date7:
                                    weightAi = BlobTextReader.ReadText347();
                                    break;
                            }

                            // Each consecutive pair of Date modes shares one of four date AI
                            // strings.
                            switch (compressionMode) {
                                case Ai01CompressedField.Ai01Date0:
                                case Ai01CompressedField.Ai01Date1:
                                    dateAi = BlobTextReader.ReadText348();
                                    break;

                                case Ai01CompressedField.Ai01Date2:
                                case Ai01CompressedField.Ai01Date3:
                                    dateAi = BlobTextReader.ReadText349();
                                    break;

                                case Ai01CompressedField.Ai01Date4:
                                case Ai01CompressedField.Ai01Date5:
                                    dateAi = BlobTextReader.ReadText350();
                                    break;

                                case Ai01CompressedField.Ai01Date6:
                                case Ai01CompressedField.Ai01Date7:
                                    dateAi = BlobTextReader.ReadText351();
                                    break;
                            }

                            // Order in the text: weight AI, the split-off first weight digit, the
                            // rest of the weight, then date AI and YYMMDD only when a date is
                            // present.
                            compressedText += weightAi + weightDigit + weightText + (hasDate ? dateAi + dateText : "");
                            break;
                    }
                    break;
            }

            // if compression mode is not "NoCompressedField"
            if (compressionMode != Ai01CompressedField.NoCompressedField)
                result.Add(Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1);

            // if compressed fields present
            if (compressedText != "")
                result.Add(new Vintasoft.Barcode.BarcodeInfo.TextValueItem(compressedText));

            // if uncompressed fields present
            if (hasUncompressedData) {
                // Continues from the bit right after the last fixed field. A null here means the
                // general-purpose part failed, and the whole decode then returns null instead of
                // partial items.
                Vintasoft.Barcode.BarcodeInfo.ValueItemBase[] uncompressedItems = DecodeUncompressedData(binaryData, position);
                if (uncompressedItems != null)
                    result.AddRange(uncompressedItems);
                else
                    return null;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Decodes AIM DataBar Expanded value to alphanumeric form.
        /// </summary>
        /// <returns>
        /// Data bare expanded barcode value items.
        /// </returns>
        private static Vintasoft.Barcode.BarcodeInfo.ValueItemBase[] DecodeUncompressedData(string binaryData, int position) {
            // Items keep the order of the data. Runs of characters gather in text and are flushed
            // as one TextValueItem before each FNC1 flag and at the end.
            System.Collections.Generic.List<Vintasoft.Barcode.BarcodeInfo.ValueItemBase> result = new System.Collections.Generic.List<Vintasoft.Barcode.BarcodeInfo.ValueItemBase>();

            string text = "";

            // start with numeric mode
            CharacterClass mode = CharacterClass.Numeric;
            // Each pass handles one latch or one character group in the current mode, and branches
            // that cannot read a full group set position to the data length to end the loop.
            // Undefined is only acted on at the start of the next pass, so if it is reached with
            // no bits left, the items gathered so far are still returned.
            while (position < binaryData.Length) {
                switch (mode) {
                    case CharacterClass.Undefined:
                        // unknown barcode value mode
                        return null;

                    case CharacterClass.Numeric:
                        // if numeric data end
                        if (position + alphanumericLatch.Length <= binaryData.Length && binaryData.Substring(position, alphanumericLatch.Length) == alphanumericLatch) {
                            // switch to alphanumeric mode
                            mode = CharacterClass.Alphanumeric;

                            // go to next mode point
                            position += alphanumericLatch.Length;
                        }
                        // if numeric data is not end
                        else if (position + 7 <= binaryData.Length) {
                            // Seven bits hold a pair of digits as value − 8 = first × 11 + second,
                            // where a digit of 10 stands for FNC1. Example: "0111010" is 58, and
                            // 58 − 8 = 50 gives digits 4 and 6. A value of 121 gives 113, so the
                            // first digit is 10 and an FNC1 comes before the second digit 3.
                            int pairValue = System.Convert.ToInt32(binaryData.Substring(position, 7), 2) - 8;
                            position += 7;

                            int firstDigit = pairValue / 11;
                            int secondDigit = pairValue % 11;


                            // if first character is not FNC1
                            if (firstDigit != 10) {
                                text += firstDigit.ToString();
                            } else {
                                // Pending text is flushed first, so the flag lands between the
                                // characters before and after it.
                                if (text != "") {
                                    result.Add(new Vintasoft.Barcode.BarcodeInfo.TextValueItem(text));
                                    text = "";
                                }
                                result.Add(Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1);
                            }

                            // if second character is not FNC1
                            if (secondDigit != 10) {
                                text += secondDigit.ToString();
                            } else if (position < binaryData.Length) {
                                // An FNC1 in the second slot is kept only when at least 24 bits
                                // remain and the bits left modulo 12 are 6, 7 or 8 (remainder 6, 5
                                // or 4); otherwise nothing is added for it. Example: with 30 bits
                                // left, 30 % 12 = 6 and remainder is 6, so the FNC1 is added. With
                                // 18 bits left, which is under 24, remainder is forced to 12 and
                                // nothing is added. When no bits remain, the second FNC1 adds
                                // nothing either.
                                int remainder = 12 - ((binaryData.Length - position) % 12);
                                
                                if (((binaryData.Length - position) / 12) < 2) {
                                    remainder = 12;
                                }
                                
                                if (remainder < 7 && remainder >= 4) {
                                    if (text != "") {
                                        result.Add(new Vintasoft.Barcode.BarcodeInfo.TextValueItem(text));
                                        text = "";
                                    }
                                    result.Add(Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1);
                                }
                            }
                        } else {
                            // With fewer than seven bits left, a 4-bit group stands for one last
                            // digit as value − 1 (e.g. "0101" = 5 gives "4"), and decoding ends
                            // either way. Under four bits, nothing is added.
                            if (position + 4 <= binaryData.Length) {
                                text += (System.Convert.ToInt32(binaryData.Substring(position, 4), 2) - 1).ToString();
                                position += 4;
                            }
                            position = binaryData.Length;
                        }
                        break;

                    // Checks run in a fixed order: numeric latch, FNC1 code, ISO646 latch, then
                    // characters. Each pattern is tested only when enough bits remain, and the
                    // first one that matches at position wins. An FNC1 here also returns to
                    // numeric mode.
                    case CharacterClass.Alphanumeric:
                        // if alphanumeric data end
                        if (position + numericLatch.Length <= binaryData.Length && binaryData.Substring(position, numericLatch.Length) == numericLatch) {
                            // switch to numeric mode
                            mode = CharacterClass.Numeric;

                            // go to next mode point
                            position += numericLatch.Length;
                        }
                        // if FNC1 character
                        else if (position + fnc1Code.Length <= binaryData.Length && binaryData.Substring(position, fnc1Code.Length) == fnc1Code) {
                            // switch to numeric mode
                            mode = CharacterClass.Numeric;

                            if (text != "") {
                                result.Add(new Vintasoft.Barcode.BarcodeInfo.TextValueItem(text));
                                text = "";
                            }
                            result.Add(Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1);

                            // go to next mode point
                            position += fnc1Code.Length;
                        } else if (position + iso646Latch.Length <= binaryData.Length && binaryData.Substring(position, iso646Latch.Length) == iso646Latch) {
                            // switch to ISO646 mode
                            mode = CharacterClass.ISO646;

                            // go to next mode point
                            position += iso646Latch.Length;
                        } else {
                            // if two-digit encoding
                            if (position + 6 <= binaryData.Length && binaryData[position] == '1') {
                                // get character value
                                int charValue = System.Convert.ToInt32(binaryData.Substring(position, 6), 2);
                                // Six-bit codes begin with a 1 bit, so values run from 32 to 63.
                                // Values 58 to 62 map to BlobTextReader strings, and the rest are
                                // offset by 33, e.g. 32 gives 'A' and 57 gives 'Z'.
                                position += 6;

                                switch (charValue) {
                                    case 58:
                                        text += BlobTextReader.ReadText325();
                                        break;

                                    case 59:
                                        text += BlobTextReader.ReadText326();
                                        break;

                                    case 60:
                                        text += BlobTextReader.ReadText327();
                                        break;

                                    case 61:
                                        text += BlobTextReader.ReadText270();
                                        break;

                                    case 62:
                                        text += BlobTextReader.һ();
                                        break;

                                    default:
                                        text += (char)(charValue + 33);
                                        break;
                                }
                            }
                            // if six-bit encoding
                            else if (position + 5 <= binaryData.Length) {
                                // get character value
                                int charValue = System.Convert.ToInt32(binaryData.Substring(position, 5), 2);
                                // Otherwise five bits are read. A value of 15 switches to
                                // Undefined, which makes the next pass return null if any bits
                                // remain. Any other value is offset by 43, e.g. 5 gives '0' and 14
                                // gives '9'.
                                position += 5;

                                if (charValue == 15) {
                                    // switch from alphanumeric mode to undefined mode
                                    mode = CharacterClass.Undefined;
                                } else {
                                    text += (char)(charValue + 43);
                                }
                            } else {
                                // Too few bits for any character, so the trailing bits are ignored
                                // and the loop ends.
                                position = binaryData.Length;
                            }
                        }
                        break;

                    // Same check order as alphanumeric mode, except that the ISO646 latch here
                    // returns to alphanumeric mode.
                    case CharacterClass.ISO646:
                        // if alphanumeric data end
                        if (position + numericLatch.Length <= binaryData.Length && binaryData.Substring(position, numericLatch.Length) == numericLatch) {
                            // switch to numeric mode
                            mode = CharacterClass.Numeric;

                            // go to next mode point
                            position += numericLatch.Length;
                        }
                        // if FNC1 character
                        else if (position + fnc1Code.Length <= binaryData.Length && binaryData.Substring(position, fnc1Code.Length) == fnc1Code) {
                            // switch to numeric mode
                            mode = CharacterClass.Numeric;

                            if (text != "") {
                                result.Add(new Vintasoft.Barcode.BarcodeInfo.TextValueItem(text));
                                text = "";
                            }
                            result.Add(Vintasoft.Barcode.BarcodeInfo.NonDataFlags.Fnc1);

                            // go to next mode point
                            position += fnc1Code.Length;
                        } else if (position + iso646Latch.Length <= binaryData.Length && binaryData.Substring(position, iso646Latch.Length) == iso646Latch) {
                            // switch to alphanumeric mode
                            mode = CharacterClass.Alphanumeric;

                            // go to next mode point
                            position += iso646Latch.Length;
                        } else {
                            if (position + 5 <= binaryData.Length) {
                                // The first five bits are only peeked to choose the code length: 0
                                // to 15 means a 5-bit code and 16 to 28 a 7-bit code. Anything
                                // else, or a 7-bit code without room for it, means an 8-bit code.
                                // Position moves only once the length is chosen.
                                int charValue = System.Convert.ToInt32(binaryData.Substring(position, 5), 2);

                                if (charValue <= 15) {
                                    // go to next mode point
                                    position += 5;

                                    if (charValue == 15) {
                                        // switch from ISO646 mode to undefined mode
                                        mode = CharacterClass.Undefined;
                                    } else {
                                        text += (char)(charValue + 43);
                                    }
                                } else if (charValue <= 28 && position + 7 <= binaryData.Length) {
                                    // get character value
                                    charValue = System.Convert.ToInt32(binaryData.Substring(position, 7), 2);

                                    // go to next mode point
                                    position += 7;

                                    // Seven-bit values run from 64 to 115 here. Values up to 89
                                    // add 1, so 64 to 89 give 'A' to 'Z'; the rest add 7, so 90 to
                                    // 115 give 'a' to 'z'.
                                    if (charValue <= 89) {
                                        text += (char)(charValue + 1);
                                    } else {
                                        text += (char)(charValue + 7);
                                    }
                                } else if (position + 8 <= binaryData.Length) {
                                    // get character value
                                    charValue = System.Convert.ToInt32(binaryData.Substring(position, 8), 2);

                                    // go to next mode point
                                    position += 8;

                                    // Eight-bit values 232 to 252 each map to a BlobTextReader
                                    // string. Any other value uses up its eight bits and adds
                                    // nothing.
                                    switch (charValue) {
                                        case 232:
                                            text += BlobTextReader.ReadText328();
                                            break;

                                        case 233:
                                            text += BlobTextReader.ReadText329();
                                            break;

                                        case 234:
                                            text += BlobTextReader.ReadText330();
                                            break;

                                        case 235:
                                            text += BlobTextReader.ReadText331();
                                            break;

                                        case 236:
                                            text += BlobTextReader.ReadText332();
                                            break;

                                        case 237:
                                            text += BlobTextReader.ReadText333();
                                            break;

                                        case 238:
                                            text += BlobTextReader.ReadText283();
                                            break;

                                        case 239:
                                            text += BlobTextReader.ReadText325();
                                            break;

                                        case 240:
                                            text += BlobTextReader.ReadText334();
                                            break;

                                        case 241:
                                            text += BlobTextReader.ReadText326();
                                            break;

                                        case 242:
                                            text += BlobTextReader.ReadText327();
                                            break;

                                        case 243:
                                            text += BlobTextReader.ReadText270();
                                            break;

                                        case 244:
                                            text += BlobTextReader.һ();
                                            break;

                                        case 245:
                                            text += BlobTextReader.ReadText335();
                                            break;

                                        case 246:
                                            text += BlobTextReader.ReadText336();
                                            break;

                                        case 247:
                                            text += BlobTextReader.ҹ();
                                            break;

                                        case 248:
                                            text += BlobTextReader.ReadText337();
                                            break;

                                        case 249:
                                            text += BlobTextReader.Һ();
                                            break;

                                        case 250:
                                            text += BlobTextReader.ReadText338();
                                            break;

                                        case 251:
                                            text += BlobTextReader.ReadText339();
                                            break;

                                        case 252:
                                            text += BlobTextReader.ReadText305();
                                            break;
                                    }
                                } else {
                                    // Not enough bits for the chosen code length, so decoding
                                    // stops here.
                                    position = binaryData.Length;
                                }
                            } else {
                                position = binaryData.Length;
                            }
                        }
                        break;
                }
            }

            // Flushes the characters left after the last FNC1 flag or latch.
            if (text != "")
                result.Add(new Vintasoft.Barcode.BarcodeInfo.TextValueItem(text));

            return result.ToArray();
        }

    }
}

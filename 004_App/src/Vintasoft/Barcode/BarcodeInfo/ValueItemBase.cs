/*
 * Stores the data type that every value item shares, and converts between a decoded string and a
 * list of value items. ParseItems removes a leading structure append sequence. It then splits the
 * string around the first control flag or ECI sequence it finds, parses the pieces on either side
 * again, and turns whatever is left into text. JoinText goes the other way and appends each item's
 * ToString output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vintasoft.Barcode;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents the base class for all value items.
    /// </summary>
    public class ValueItemBase
    {
        /// <summary>
        /// Assigned only by the constructor, so an item's data type is fixed once it is created.
        /// </summary>
        ValueItemDataType _dataType;

        internal ValueItemBase(ValueItemDataType dataType)
        {
            _dataType = dataType;
        }

        /// <summary>
        /// Gets the data type of the value item.
        /// </summary>
        public ValueItemDataType DataType
        {
            get
            {
                return _dataType;
            }
        }


        /// <summary>
        /// Only the top-level call looks for a structure append sequence, because every recursive
        /// call passes false for isStructureAppendSequence. The pieces on each side of a match are
        /// parsed with the same flags, so the result keeps the items in their original text order.
        /// </summary>
        internal static List<ValueItemBase> ParseItems(string value, bool needRecursive, bool isStructureAppendSequence, params NonDataFlagValueItem[] nonDataFlags)
        {
            List<ValueItemBase> list = new List<ValueItemBase>();
            NonDataFlagValueItem nonDataFlag;
            int index;

            string structureAppendSeqence = StructureAppendCharacter.AppendPrefix;
            // if string starts with the structure append prefix
            if (isStructureAppendSequence == true && value.Length >= structureAppendSeqence.Length + 4 && value.StartsWith(structureAppendSeqence))
            {
                // Expected form is the prefix, one or two position digits, '_', one or two count
                // digits, then '>'. For example, prefix + "3_12>ABC" adds position 3 and count 12,
                // and leaves "ABC" to parse. If any part is malformed, the string is kept whole
                // and no item is added.
                index = structureAppendSeqence.Length;

                // get symbol position
                string symbolPosition = "";
                // At most two digits are read, so a third digit stops the loop and then fails the
                // following '_' or '>' check.
                for (int i = 0; i < 2; i++)
                {
                    if (index >= value.Length || !Char.IsDigit(value[index]))
                        break;
                    symbolPosition += value[index];
                    index++;
                }
                // if symbol position is corrcte
                if (symbolPosition != "" && index < value.Length && value[index] == '_')
                {
                    index++;

                    // get symbol count
                    string symbolCount = "";
                    for (int i = 0; i < 2; i++)
                    {
                        if (index >= value.Length || !Char.IsDigit(value[index]))
                            break;
                        symbolCount += value[index];
                        index++;
                    }
                    // if structure append symbol was succesfully read
                    if (symbolCount != "" && index < value.Length && value[index] == '>')
                    {
                        // remove the structure append sequence from the barcode value
                        value = value.Substring(index + 1);
                        list.Add(new StructureAppendCharacter(Convert.ToInt32(symbolPosition), Convert.ToInt32(symbolCount)));
                    }
                }
            }

            // Flags are tried in array order, and only the first one that matches splits the
            // string. A leading flag counts only at index 0. A match at index 0 parses an empty
            // prefix, which adds no items.
            for (int i = 0; i < nonDataFlags.Length; ++i)
            {
                nonDataFlag = nonDataFlags[i];
                if (value.Length >= nonDataFlag.Name.Length)
                {
                    index = value.IndexOf(nonDataFlag.Name);
                    if ((index >= 0 && !nonDataFlag.IsLeading()) || (index == 0 && nonDataFlag.IsLeading()))
                    {
                        list.AddRange(ParseItems(value.Substring(0, index), needRecursive, false, nonDataFlags));
                        list.Add(nonDataFlag);
                        list.AddRange(ParseItems(value.Substring(index + nonDataFlag.Name.Length), needRecursive, false, nonDataFlags));
                        return list;
                    }
                }
            }

            // Only the first occurrence of the ECI prefix is examined. If that occurrence lacks
            // '>' after six characters or has a non-digit among them, later occurrences are not
            // tried and the whole string becomes text.
            string eciStart = EciCharacterValueItem.EciPrefix;
            if (value.Length >= eciStart.Length + EciCharacterValueItem.EciDigitCount + 1)
            {
                index = value.IndexOf(eciStart);
                if (index >= 0 && index + eciStart.Length + EciCharacterValueItem.EciDigitCount + 1 <= value.Length && value[index + eciStart.Length + EciCharacterValueItem.EciDigitCount] == '>')
                {
                    // Get the ECI Assignment Number
                    string eciAssignmentNumberStr = "";
                    for (int i = 0; i < EciCharacterValueItem.EciDigitCount; i++)
                    {
                        char aChar = value[index + eciStart.Length + i];
                        if (!Char.IsDigit(aChar))
                            break;
                        eciAssignmentNumberStr += aChar;
                    }
                    int eciAssignmentNumber;
                    // Exactly six digits are required, and any six-digit number fits in an int.
                    // For example, "AB" + prefix + "000026>CD" yields text "AB", ECI 26 and text
                    // "CD".
                    if (eciAssignmentNumberStr.Length == EciCharacterValueItem.EciDigitCount && Int32.TryParse(eciAssignmentNumberStr, out eciAssignmentNumber))
                    {
                        list.AddRange(ParseItems(value.Substring(0, index), needRecursive, false, nonDataFlags));
                        list.Add(new EciCharacterValueItem(eciAssignmentNumber));
                        list.AddRange(ParseItems(value.Substring(index + eciStart.Length + EciCharacterValueItem.EciDigitCount + 1), needRecursive, false, nonDataFlags));
                        return list;
                    }
                }
            }

            // An empty remainder adds nothing, so an empty input returns an empty list.
            if (value.Length > 0)
            {
                list.Add(new TextValueItem(value));
            }

            return list;
        }

        internal static string JoinText(ValueItemBase[] valueItems)
        {
            return JoinText(valueItems, 0);
        }

        /// <summary>
        /// Appends each item's ToString from startIindex to the end. A start equal to or beyond the
        /// count yields an empty string.
        /// </summary>
        internal static string JoinText(ValueItemBase[] valueItems, int startIindex)
        {
            StringBuilder valueBuilder = new StringBuilder();

            for (int i = startIindex; i < valueItems.Length; ++i)
            {
                valueBuilder.Append(valueItems[i].ToString());
            }

            return valueBuilder.ToString();
        }

        /// <summary>
        /// Same as the array overload, starting from the first item.
        /// </summary>
        internal static string JoinText(List<ValueItemBase> valueItems)
        {
            return JoinText(valueItems, 0);
        }

        internal static string JoinText(List<ValueItemBase> valueItems, int startIindex)
        {
            StringBuilder valueBuilder = new StringBuilder();

            for (int i = startIindex; i < valueItems.Count; ++i)
            {
                valueBuilder.Append(valueItems[i].ToString());
            }

            return valueBuilder.ToString();
        }
    }
}

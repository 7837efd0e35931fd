/*
 * Turns a sequence of value items that may carry ECI markers back into text. DecodeEciItems
 * gathers the bytes of consecutive text and binary items and decodes each run with the encoding
 * chosen by the last recognised ECI marker. Decode then joins the string form of every remaining
 * item except non-data flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Vintasoft.Barcode.BarcodeInfo
{
	public static class EciCharacterDecoder
	{
		public static string Decode(ValueItemBase[] items)
		{
			items = EciCharacterDecoder.DecodeEciItems(items);
			StringBuilder stringBuilder = new StringBuilder();
			foreach (ValueItemBase valueItemBase in items)
			{
				if (!(valueItemBase is NonDataFlagValueItem))
				{
					stringBuilder.Append(valueItemBase.ToString());
				}
			}
			return stringBuilder.ToString();
		}

		public static ValueItemBase[] DecodeEciItems(ValueItemBase[] items)
		{
			List<ValueItemBase> list = new List<ValueItemBase>();
			List<byte> list2 = new List<byte>();
			// Before any marker, bytes are decoded with the encoding registered under number 3;
			// this lookup throws if that number is not registered.
			Encoding encoding = EciCharacterEncoding.GetEciCharacterEncodingForEciAssigmentNumber(3).Encoding;
			for (int i = 0; i < items.Length; i++)
			{
				// A non-data flag ends the current byte run, which is decoded with the encoding
				// active so far.
				if (items[i] is NonDataFlagValueItem && list2.Count != 0)
				{
					list.Add(new TextValueItem(encoding.GetString(list2.ToArray(), 0, list2.Count)));
					list2.Clear();
				}
				if (items[i] is EciCharacterValueItem)
				{
					int eciAssignmentNumber = ((EciCharacterValueItem)items[i]).EciAssignmentNumber;
					try
					{
						// A recognised marker switches the encoding and is left out of the output.
						// An unknown number throws here, so that marker is kept, and later items
						// are copied as they are until a recognised marker follows.
						encoding = EciCharacterEncoding.GetEciCharacterEncodingForEciAssigmentNumber(eciAssignmentNumber).Encoding;
					}
					catch
					{
						encoding = null;
						list.Add(items[i]);
					}
				}
				else if (encoding == null)
				{
					list.Add(items[i]);
				}
				else if (items[i] is TextValueItem)
				{
					string value = ((TextValueItem)items[i]).Value;
					for (int j = 0; j < value.Length; j++)
					{
						// Each char is cut to its low 8 bits, so text items are expected to hold
						// one byte per char.
						list2.Add((byte)value[j]);
					}
				}
				else if (items[i] is BinaryValueItem)
				{
					list2.AddRange(((BinaryValueItem)items[i]).Value);
				}
				else
				{
					if (list2.Count != 0)
					{
						// Any other item ends the byte run and is copied unchanged.
						list.Add(new TextValueItem(encoding.GetString(list2.ToArray(), 0, list2.Count)));
						list2.Clear();
					}
					list.Add(items[i]);
				}
			}
			if (list2.Count != 0)
			{
				list.Add(new TextValueItem(encoding.GetString(list2.ToArray(), 0, list2.Count)));
				list2.Clear();
			}
			return list.ToArray();
		}
	}
}

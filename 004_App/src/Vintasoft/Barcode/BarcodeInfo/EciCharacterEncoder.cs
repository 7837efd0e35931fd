/*
 * Builds a list of value items that tags text and binary data with ECI markers for the barcode
 * types the constructor accepts. AppendText adds a marker only when the encoding differs by
 * reference from the previous one, then stores the text as encoded bytes. AppendBinaryData adds a
 * marker every time. ToValueItems returns a copy of the items gathered so far, and appending can
 * continue afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;

using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
	public class EciCharacterEncoder
	{
		private BarcodeType barcodeType;

		private EciCharacterEncoding currentEncoding;

		private List<ValueItemBase> items = new List<ValueItemBase>();

		public EciCharacterEncoder(BarcodeType barcodeType)
		{
			this.barcodeType = barcodeType;
			// Only the six types listed are accepted; any other type throws
			// ArgumentOutOfRangeException.
			switch (barcodeType)
			{
			case BarcodeType.PDF417:
			case BarcodeType.PDF417Compact:
			case BarcodeType.DataMatrix:
			case BarcodeType.QR:
			case BarcodeType.Aztec:
			case BarcodeType.MicroPDF417:
				return;
			}
			throw new ArgumentOutOfRangeException(BlobTextReader.ReadText296());
		}

		public void AppendText(EciCharacterEncoding eciCharacterEncoding, string text)
		{
			if (this.currentEncoding != eciCharacterEncoding)
			{
				this.currentEncoding = eciCharacterEncoding;
				this.items.Add(NonDataFlags.CreateECICharacter(eciCharacterEncoding.EciAssignmentNumber));
			}
			this.AppendTextItem(text);
		}

		public void AppendBinaryData(int eciAssignmentNumber, byte[] data)
		{
			// Binary data always gets its own ECI marker; the current text encoding is cleared so
			// the next text emits its own marker again.
			this.items.Add(NonDataFlags.CreateECICharacter(eciAssignmentNumber));
			this.AppendBinaryItem(data);
			this.currentEncoding = null;
		}

		public ValueItemBase[] ToValueItems()
		{
			return this.items.ToArray();
		}

		private void AppendBinaryItem(byte[] data)
		{
			this.items.Add(new BinaryValueItem(data));
		}

		private void AppendTextItem(string text)
		{
			// Reached with no encoding when null is passed before any encoding has been set; the
			// text is then kept as given.
			if (this.currentEncoding == null)
			{
				this.items.Add(new TextValueItem(text));
				return;
			}
			Encoding encoding = this.currentEncoding.Encoding;
			byte[] bytes = encoding.GetBytes(text);
			// Aztec and the PDF417 family take the encoded bytes as a binary item.
			if (this.barcodeType == BarcodeType.Aztec || this.barcodeType == BarcodeType.PDF417 || this.barcodeType == BarcodeType.PDF417Compact || this.barcodeType == BarcodeType.MicroPDF417)
			{
				this.items.Add(new BinaryValueItem(bytes));
				return;
			}
			// DataMatrix and QR get a text item holding one byte per char, 0 to 255, so a
			// character that encodes to two bytes becomes two chars.
			char[] array = new char[bytes.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = (char)bytes[i];
			}
			this.items.Add(new TextValueItem(new string(array)));
		}
	}
}

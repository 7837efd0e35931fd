/*
 * Parses an array object: an opening token, any number of objects from the token source, then a
 * closing token, with each element's parent set to the array. GetIntegers reads the parsed
 * elements back as ints.
 */
using System;
using System.Collections.Generic;

namespace App.Strings
{
	[System.Reflection.DefaultMember("Item")]
	internal class PdfArray : PdfDirectObject
	{
		private static byte[] ArrayStart = new byte[]
		{
			(byte)'['
		};

		private static byte[] ArrayEnd = new byte[]
		{
			(byte)']'
		};

		private static byte[] Separator = new byte[]
		{
			(byte)' '
		};

		private List<PdfObject> items;

		internal PdfArray()
		{
			this.Kind = PdfObjectType.Array;
		}

		internal PdfArray(PdfDocument document) : base(document)
		{
			this.Kind = PdfObjectType.Array;
		}

		internal int[] GetIntegers()
		{
			// Every element must be a PdfInteger; any other kind makes the cast throw
			// InvalidCastException.
			int[] array = new int[this.items.Count];
			for (int i = 0; i < this.items.Count; i++)
			{
				array[i] = ((PdfInteger)this.items[i]).IntValue();
			}
			return array;
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			bool result;
			if (source.ReadToken() != BlobTextReader.Ө())
			{
				result = false;
			}
			else
			{
				// Elements are collected in a local list and stored in items only when the closing
				// token matches, so a failed parse leaves items unchanged.
				List<PdfObject> list = new List<PdfObject>();
				while (true)
				{
					// A null from ReadObject ends the element list.
					PdfObject item = source.ReadObject();
					if (item == null)
					{
						break;
					}
					list.Add(item);
					item.Parent(this);
				}
				if (source.ReadToken() != BlobTextReader.ө())
				{
					result = false;
				}
				else
				{
					this.items = list;
					result = true;
				}
			}
			return result;
		}
	}
}

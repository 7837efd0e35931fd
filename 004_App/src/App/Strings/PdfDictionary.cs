/*
 * Parses a dictionary object into a string-keyed map: two opening tokens, name/value pairs until a
 * key fails to parse, then two closing tokens. Each value gets the dictionary as its parent, and
 * LookupString reads entries back as text.
 */
using System;
using System.Collections.Generic;

namespace App.Strings
{
	[System.Reflection.DefaultMember("Item")]
	internal class PdfDictionary : PdfDirectObject
	{
		private static byte[] DictionaryStart = new byte[]
		{
			(byte)'<',
			(byte)'<'
		};

		private static byte[] DictionaryEnd = new byte[]
		{
			(byte)'>',
			(byte)'>'
		};

		private static byte[] Separator = new byte[]
		{
			(byte)' '
		};

		private static byte[] NamePrefix = new byte[]
		{
			(byte)'/'
		};

		private Dictionary<string, PdfObject> entries;

		internal PdfDictionary()
		{
			this.Kind = PdfObjectType.Dictonary;
		}

		internal PdfDictionary(PdfDocument document) : base(document)
		{
			this.Kind = PdfObjectType.Dictonary;
		}

		// Return a value for a key
		internal string LookupString(string key)
		{
			PdfObject entry;
			string result;
			// A missing key yields an empty string, and a String entry returns its decoded Value.
			// Any other kind is cast to PdfName, so a number or array entry throws
			// InvalidCastException.
			if (this.entries.TryGetValue(key, out entry))
			{
				if (entry.Kind == PdfObjectType.String)
				{
					result = ((PdfString)entry).Value();
					return result;
				}
				result = ((PdfName)entry).cho();
				return result;
			}
			else
			{
				result = "";
			}
			return result;
		}

		internal override bool TryParse(PdfTokenSource source)
		{
			if (source.ReadToken() != BlobTextReader.ҹ() || source.ReadToken() != BlobTextReader.ҹ())
			{
				return false;
			}
			Dictionary<string, PdfObject> dictionary = new Dictionary<string, PdfObject>();
			while (true)
			{
				PdfName key = new PdfName();
				if (!key.TryParse(source))
				{
					break;
				}
				PdfObject value = source.ReadObject();
				// A key with no value following it makes the whole dictionary fail.
				if (value == null)
				{
					return false;
				}
				// Assigning through the indexer means a repeated key keeps its last value.
				dictionary[key.cho()] = value;
				value.Parent(this);
			}
			// The failed key attempt consumed a token, so Position is moved back by one before the
			// two closing tokens are checked.
			source.Position(source.Position() - 1);
			if (source.ReadToken() != BlobTextReader.Һ() || source.ReadToken() != BlobTextReader.Һ())
			{
				return false;
			}
			// entries is replaced only after the closing tokens match.
			this.entries = dictionary;
			return true;
		}
	}
}

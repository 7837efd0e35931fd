/*
 * Pairs an ECI assignment number with a .NET Encoding and keeps a process-wide registry of such
 * pairs, searchable by number or by Encoding. The static constructor seeds the registry with
 * default code pages and skips any the platform cannot supply. Register adds or replaces entries
 * at any time, and both lookup methods throw ArgumentException when nothing matches. The ECI
 * decoder and encoder resolve their encodings through this registry.
 */
using System;
using System.Collections.Generic;
using System.Text;

using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
	public class EciCharacterEncoding
	{
		private static Dictionary<int, EciCharacterEncoding> encodingsByNumber;

		/// <summary>
		/// Encoding equality goes by code page and fallbacks, so numbers that share a code page
		/// share one key here and the later registration wins.
		/// </summary>
		private static Dictionary<Encoding, EciCharacterEncoding> encodingsByEncoding;

		private int eciAssignmentNumber;

		private Encoding encoding;

		static EciCharacterEncoding()
		{
			EciCharacterEncoding.encodingsByNumber = new Dictionary<int, EciCharacterEncoding>();
			EciCharacterEncoding.encodingsByEncoding = new Dictionary<Encoding, EciCharacterEncoding>();
			// Numbers 0 and 2 both map to code page 437, and 1 and 3 both map to 28591, so the
			// reverse lookup for those code pages returns 2 and 3. Numbers 19 and 25 to 27 are not
			// registered.
			EciCharacterEncoding.TryRegister(0, 437);
			EciCharacterEncoding.TryRegister(1, 28591);
			EciCharacterEncoding.TryRegister(2, 437);
			EciCharacterEncoding.TryRegister(3, 28591);
			EciCharacterEncoding.TryRegister(4, 28592);
			EciCharacterEncoding.TryRegister(5, 28593);
			EciCharacterEncoding.TryRegister(6, 28594);
			EciCharacterEncoding.TryRegister(7, 28595);
			EciCharacterEncoding.TryRegister(8, 28596);
			EciCharacterEncoding.TryRegister(9, 28597);
			EciCharacterEncoding.TryRegister(10, 28598);
			EciCharacterEncoding.TryRegister(11, 28599);
			EciCharacterEncoding.TryRegister(12, 28600);
			EciCharacterEncoding.TryRegister(13, 28601);
			EciCharacterEncoding.TryRegister(14, 28602);
			EciCharacterEncoding.TryRegister(15, 28603);
			EciCharacterEncoding.TryRegister(16, 28604);
			EciCharacterEncoding.TryRegister(17, 28605);
			EciCharacterEncoding.TryRegister(18, 28606);
			EciCharacterEncoding.TryRegister(20, 932);
			EciCharacterEncoding.TryRegister(21, 1250);
			EciCharacterEncoding.TryRegister(22, 1251);
			EciCharacterEncoding.TryRegister(23, 1252);
			EciCharacterEncoding.TryRegister(24, 1256);
			EciCharacterEncoding.TryRegister(28, 950);
			EciCharacterEncoding.TryRegister(29, 936);
			EciCharacterEncoding.TryRegister(30, 949);
		}

		public EciCharacterEncoding(int eciAssignmentNumber, Encoding encoding)
		{
			// Accepted numbers run from 0 to 999999 inclusive.
			if (eciAssignmentNumber < 0 || eciAssignmentNumber > 999999)
			{
				throw new ArgumentOutOfRangeException(BlobTextReader.ReadText294());
			}
			if (encoding == null)
			{
				throw new ArgumentNullException(BlobTextReader.ReadText295());
			}
			this.eciAssignmentNumber = eciAssignmentNumber;
			this.encoding = encoding;
		}

		public int EciAssignmentNumber
		{
			get
			{
				return this.eciAssignmentNumber;
			}
		}

		public Encoding Encoding
		{
			get
			{
				return this.encoding;
			}
		}

		public static void Register(EciCharacterEncoding eciCharacterEncoding)
		{
			if (eciCharacterEncoding == null)
			{
				throw new ArgumentNullException(BlobTextReader.ReadText293());
			}
			// Indexer assignment replaces an existing entry with the same number, or with an equal
			// Encoding, instead of throwing.
			EciCharacterEncoding.encodingsByNumber[eciCharacterEncoding.EciAssignmentNumber] = eciCharacterEncoding;
			EciCharacterEncoding.encodingsByEncoding[eciCharacterEncoding.Encoding] = eciCharacterEncoding;
		}

		public static EciCharacterEncoding GetEciCharacterEncodingForEciAssigmentNumber(int eciAssignmentNumber)
		{
			EciCharacterEncoding result;
			if (EciCharacterEncoding.encodingsByNumber.TryGetValue(eciAssignmentNumber, out result))
			{
				return result;
			}
			throw new ArgumentException(string.Format(BlobTextReader.ReadText292(), eciAssignmentNumber));
		}

		public static EciCharacterEncoding GetEciCharacterEncodingForEncoding(Encoding encoding)
		{
			EciCharacterEncoding result;
			if (EciCharacterEncoding.encodingsByEncoding.TryGetValue(encoding, out result))
			{
				return result;
			}
			throw new ArgumentException(string.Format(BlobTextReader.ReadText291(), encoding));
		}

		public static EciCharacterEncoding[] GetEciCharacterEncodings()
		{
			// Lists every registered number, so two numbers that share a code page both appear.
			EciCharacterEncoding[] array = new EciCharacterEncoding[EciCharacterEncoding.encodingsByNumber.Count];
			EciCharacterEncoding.encodingsByNumber.Values.CopyTo(array, 0);
			return array;
		}

		public override string ToString()
		{
			return string.Format(BlobTextReader.ReadText290(), new object[]
			{
				this.EciAssignmentNumber,
				this.Encoding.BodyName,
				this.Encoding.CodePage
			});
		}

		private static bool TryRegister(int eciAssignmentNumber, int encoding)
		{
			bool result;
			// Encoding.GetEncoding throws when a code page is unavailable on the running platform;
			// that entry is then skipped and false is returned.
			try
			{
				EciCharacterEncoding eciCharacterEncoding = new EciCharacterEncoding(eciAssignmentNumber, Encoding.GetEncoding(encoding));
				EciCharacterEncoding.Register(eciCharacterEncoding);
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
	}
}

/*
 * Turns fixed byte ranges of one shared array into strings. Each ReadText method passes its own
 * start index and byte count to TextEncoding.GetString over Blob. The two static fields are
 * therefore the only state, and both must hold usable values before the first call. Nothing is
 * cached, so each call decodes again and returns whatever the bytes hold at that moment. Many
 * ranges overlap, nest or sit end to end, so the numbers in these methods and the layout of Blob
 * must be changed together.
 */
using System.Text;

namespace App.Strings
{
	internal sealed partial class BlobTextReader
	{
		/// <summary>
		/// Source bytes for all ReadText methods; a null array makes GetString throw
		/// ArgumentNullException. The readonly modifier fixes only the array reference: code that
		/// can reach the field can still overwrite elements, and later calls then return the
		/// changed text. For all methods here to succeed, Blob needs at least 24756 bytes, the end
		/// of the furthest range (ReadText304: 24726 + 30).
		/// </summary>
		internal static readonly byte[] Blob;

		/// <summary>
		/// Decoder shared by all ReadText methods; if it is null, each call throws
		/// NullReferenceException. The same bytes can yield different text under another encoding,
		/// so it must match the form Blob was written in. Bytes it cannot map go to its decoder
		/// fallback, which either substitutes replacement characters or throws, depending on how
		/// the encoding was built.
		/// </summary>
		internal static readonly Encoding TextEncoding;

		/// <summary>
		/// Start 9734, count 10, so bytes 9734 through 9743. GetString throws
		/// ArgumentOutOfRangeException when start plus count (here 9744) exceeds Blob.Length. This
		/// range ends where ReadText014 begins, and that one ends where ReadText068 begins, so the
		/// three together cover 9734 to 9753 without a gap.
		/// </summary>
		internal static string ReadText001()
		{
			return TextEncoding.GetString(Blob, 9734, 10);
		}

		/// <summary>
		/// Reads the first 8 of the 16 bytes at 3694 that ReadText107 reads, so editing those bytes
		/// changes both results.
		/// </summary>
		internal static string ReadText002()
		{
			return TextEncoding.GetString(Blob, 3694, 8);
		}

		internal static string ReadText003()
		{
			return TextEncoding.GetString(Blob, 12320, 16);
		}

		/// <summary>
		/// Ends at 24106 (24092 + 14), exactly where ReadText125 starts.
		/// </summary>
		internal static string ReadText004()
		{
			return TextEncoding.GetString(Blob, 24092, 14);
		}

		/// <summary>
		/// Bytes 12856 to 12873; the next byte, 12874, is where the 78-byte range of ReadText225
		/// begins.
		/// </summary>
		internal static string ReadText005()
		{
			return TextEncoding.GetString(Blob, 12856, 18);
		}

		internal static string ReadText006()
		{
			return TextEncoding.GetString(Blob, 13368, 20);
		}

		internal static string ReadText007()
		{
			return TextEncoding.GetString(Blob, 13624, 20);
		}

		/// <summary>
		/// These 2 bytes (92 and 93) lie inside the 54-byte range 90 to 143 that ReadText031 reads.
		/// </summary>
		internal static string ReadText008()
		{
			return TextEncoding.GetString(Blob, 92, 2);
		}

		internal static string ReadText009()
		{
			return TextEncoding.GetString(Blob, 196, 2);
		}

		internal static string ReadText010()
		{
			return TextEncoding.GetString(Blob, 18640, 14);
		}

		internal static string ReadText011()
		{
			return TextEncoding.GetString(Blob, 18296, 18);
		}

		/// <summary>
		/// The count is in bytes, not characters: when TextEncoding uses more than one byte per
		/// character, the returned string is shorter than 70 characters.
		/// </summary>
		internal static string ReadText012()
		{
			return TextEncoding.GetString(Blob, 18088, 70);
		}

		internal static string ReadText013()
		{
			return TextEncoding.GetString(Blob, 19228, 6);
		}

		internal static string ReadText014()
		{
			return TextEncoding.GetString(Blob, 9744, 6);
		}

		internal static string ReadText015()
		{
			return TextEncoding.GetString(Blob, 19122, 6);
		}

		/// <summary>
		/// Starts at 19112, the first byte after ReadText233 (19100 + 12).
		/// </summary>
		internal static string ReadText016()
		{
			return TextEncoding.GetString(Blob, 19112, 6);
		}

		internal static string ReadText017()
		{
			// Bytes 19072 to 19077 sit between ReadText150, which ends at 19072 (19054 + 18), and
			// ReadText399, which starts at 19078.
			return TextEncoding.GetString(Blob, 19072, 6);
		}

		internal static string ReadText018()
		{
			return TextEncoding.GetString(Blob, 4536, 6);
		}

		internal static string ReadText019()
		{
			return TextEncoding.GetString(Blob, 18772, 6);
		}

		internal static string ReadText020()
		{
			return TextEncoding.GetString(Blob, 18674, 6);
		}

		internal static string ReadText021()
		{
			return TextEncoding.GetString(Blob, 14028, 14);
		}

		internal static string ReadText022()
		{
			return TextEncoding.GetString(Blob, 13724, 12);
		}

		internal static string ReadText023()
		{
			return TextEncoding.GetString(Blob, 13164, 14);
		}

		internal static string ReadText024()
		{
			return TextEncoding.GetString(Blob, 4758, 6);
		}

		/// <summary>
		/// Starts at 11580, the first byte after the 146-byte range of ReadText224 (11434 + 146).
		/// </summary>
		internal static string ReadText025()
		{
			return TextEncoding.GetString(Blob, 17728, 14);
		}

		internal static string ReadText026()
		{
			return TextEncoding.GetString(Blob, 11580, 20);
		}

		internal static string ReadText027()
		{
			return TextEncoding.GetString(Blob, 2146, 44);
		}

		internal static string ReadText028()
		{
			return TextEncoding.GetString(Blob, 1776, 46);
		}

		internal static string ReadText029()
		{
			return TextEncoding.GetString(Blob, 1130, 40);
		}

		internal static string ReadText030()
		{
			return TextEncoding.GetString(Blob, 590, 40);
		}

		internal static string ReadText031()
		{
			// Covers 90 to 143, which contains the 2-byte ranges of ReadText008 (92) and
			// ReadText270 (142); it starts right where ReadText380 ends (76 + 14 = 90).
			return TextEncoding.GetString(Blob, 90, 54);
		}

		internal static string ReadText032()
		{
			return TextEncoding.GetString(Blob, 24260, 36);
		}

		internal static string ReadText033()
		{
			return TextEncoding.GetString(Blob, 8044, 56);
		}

		internal static string ReadText034()
		{
			return TextEncoding.GetString(Blob, 14926, 46);
		}

		internal static string ReadText035()
		{
			return TextEncoding.GetString(Blob, 22490, 54);
		}

		internal static string ReadText036()
		{
			// Bytes 21712 to 21797, starting where ReadText391 ends (21686 + 26).
			return TextEncoding.GetString(Blob, 21712, 86);
		}

		internal static string ReadText037()
		{
			return TextEncoding.GetString(Blob, 20862, 54);
		}

		internal static string ReadText038()
		{
			return TextEncoding.GetString(Blob, 19744, 42);
		}

		internal static string ReadText039()
		{
			return TextEncoding.GetString(Blob, 15196, 78);
		}

		internal static string ReadText040()
		{
			// Reads 96 bytes, so it fails unless Blob.Length is at least 16378.
			return TextEncoding.GetString(Blob, 16282, 96);
		}

		internal static string ReadText041()
		{
			return TextEncoding.GetString(Blob, 17432, 6);
		}

		internal static string ReadText042()
		{
			// Bytes 7530 to 7555; no other range in this class starts at 7530.
			return TextEncoding.GetString(Blob, 7530, 26);
		}

		internal static string ReadText043()
		{
			return TextEncoding.GetString(Blob, 17352, 6);
		}

		internal static string ReadText044()
		{
			return TextEncoding.GetString(Blob, 8138, 28);
		}

		internal static string ReadText045()
		{
			return TextEncoding.GetString(Blob, 17242, 6);
		}

		internal static string ReadText046()
		{
			return TextEncoding.GetString(Blob, 6234, 28);
		}

		internal static string ReadText047()
		{
			return TextEncoding.GetString(Blob, 5108, 10);
		}

		internal static string ReadText048()
		{
			// Same start as ReadText049 but only 6 of its 18 bytes; the two results come from
			// overlapping data.
			return TextEncoding.GetString(Blob, 5692, 6);
		}

		internal static string ReadText049()
		{
			// Starts where ReadText365 ends (5644 + 48 = 5692). Its first 6 bytes are the ones
			// ReadText048 reads.
			return TextEncoding.GetString(Blob, 5692, 18);
		}

		internal static string ReadText050()
		{
			// First 4 of the 22 bytes at 6784 that ReadText051 reads.
			return TextEncoding.GetString(Blob, 6784, 4);
		}

		internal static string ReadText051()
		{
			// Ends at 6806, exactly where ReadText088 begins.
			return TextEncoding.GetString(Blob, 6784, 22);
		}

		internal static string ReadText052()
		{
			return TextEncoding.GetString(Blob, 5894, 22);
		}

		internal static string ReadText053()
		{
			return TextEncoding.GetString(Blob, 5324, 18);
		}

		internal static string ReadText054()
		{
			// Shares start 6954 with ReadText055, reading 6 of its 18 bytes.
			return TextEncoding.GetString(Blob, 6954, 6);
		}

		internal static string ReadText055()
		{
			return TextEncoding.GetString(Blob, 6954, 18);
		}

		internal static string ReadText056()
		{
			// Covers 9196 to 9199, so its last two bytes, 9198 and 9199, are also the first two of
			// ReadText421's range.
			return TextEncoding.GetString(Blob, 9196, 4);
		}

		internal static string ReadText057()
		{
			return TextEncoding.GetString(Blob, 6576, 30);
		}

		internal static string ReadText058()
		{
			return TextEncoding.GetString(Blob, 14426, 44);
		}

		internal static string ReadText059()
		{
			return TextEncoding.GetString(Blob, 11174, 10);
		}

		internal static string ReadText060()
		{
			return TextEncoding.GetString(Blob, 11032, 6);
		}

		internal static string ReadText061()
		{
			return TextEncoding.GetString(Blob, 1578, 4);
		}

		internal static string ReadText062()
		{
			return TextEncoding.GetString(Blob, 10944, 18);
		}

		internal static string ReadText063()
		{
			return TextEncoding.GetString(Blob, 10748, 8);
		}

		internal static string ReadText064()
		{
			return TextEncoding.GetString(Blob, 3462, 8);
		}

		internal static string ReadText065()
		{
			return TextEncoding.GetString(Blob, 10004, 10);
		}

		internal static string ReadText066()
		{
			return TextEncoding.GetString(Blob, 9766, 8);
		}

		internal static string ReadText067()
		{
			// Starts at 1032, right after ReadText118 (1022 + 10).
			return TextEncoding.GetString(Blob, 1032, 10);
		}

		internal static string ReadText068()
		{
			return TextEncoding.GetString(Blob, 9750, 4);
		}

		internal static string ReadText069()
		{
			return TextEncoding.GetString(Blob, 9146, 14);
		}

		internal static string ReadText070()
		{
			return TextEncoding.GetString(Blob, 1122, 8);
		}

		internal static string ReadText071()
		{
			return TextEncoding.GetString(Blob, 460, 4);
		}

		internal static string ReadText072()
		{
			return TextEncoding.GetString(Blob, 8894, 14);
		}

		internal static string ReadText073()
		{
			return TextEncoding.GetString(Blob, 18362, 8);
		}

		internal static string ReadText074()
		{
			return TextEncoding.GetString(Blob, 8648, 14);
		}

		internal static string ReadText075()
		{
			// Bytes 4388 to 4415; ReadText196 reads the last 8 of these, and ReadText202 starts at
			// 4416 right after.
			return TextEncoding.GetString(Blob, 4388, 28);
		}

		internal static string ReadText076()
		{
			return TextEncoding.GetString(Blob, 34, 2);
		}

		internal static string ReadText077()
		{
			// Starts at index 0, the first byte of Blob; even this 2-byte read needs Blob.Length
			// of at least 2.
			return TextEncoding.GetString(Blob, 0, 2);
		}

		internal static string ReadText078()
		{
			return TextEncoding.GetString(Blob, 78, 2);
		}

		internal static string ReadText079()
		{
			return TextEncoding.GetString(Blob, 836, 2);
		}

		internal static string ReadText080()
		{
			return TextEncoding.GetString(Blob, 8242, 20);
		}

		internal static string ReadText081()
		{
			return TextEncoding.GetString(Blob, 8118, 20);
		}

		internal static string ReadText082()
		{
			return TextEncoding.GetString(Blob, 6424, 10);
		}

		internal static string ReadText083()
		{
			return TextEncoding.GetString(Blob, 1096, 12);
		}

		internal static string ReadText084()
		{
			return TextEncoding.GetString(Blob, 7124, 18);
		}

		internal static string ReadText085()
		{
			return TextEncoding.GetString(Blob, 48, 2);
		}

		internal static string ReadText086()
		{
			return TextEncoding.GetString(Blob, 6910, 6);
		}

		internal static string ReadText087()
		{
			return TextEncoding.GetString(Blob, 1008, 2);
		}

		internal static string ReadText088()
		{
			// Starts at 6806, the first byte after ReadText051's range (6784 + 22).
			return TextEncoding.GetString(Blob, 6806, 10);
		}

		internal static string ReadText089()
		{
			return TextEncoding.GetString(Blob, 6748, 8);
		}

		internal static string ReadText090()
		{
			return TextEncoding.GetString(Blob, 6606, 10);
		}

		internal static string ReadText091()
		{
			return TextEncoding.GetString(Blob, 6486, 8);
		}

		internal static string ReadText092()
		{
			return TextEncoding.GetString(Blob, 6416, 8);
		}

		internal static string ReadText093()
		{
			return TextEncoding.GetString(Blob, 6270, 10);
		}

		internal static string ReadText094()
		{
			return TextEncoding.GetString(Blob, 3686, 8);
		}

		internal static string ReadText095()
		{
			return TextEncoding.GetString(Blob, 1800, 8);
		}

		internal static string ReadText096()
		{
			return TextEncoding.GetString(Blob, 5726, 12);
		}

		internal static string ReadText097()
		{
			return TextEncoding.GetString(Blob, 5864, 12);
		}

		internal static string ReadText098()
		{
			// Covers 5720 to 5737; ReadText096 reads the last 12 of these bytes (5726 + 12 =
			// 5738).
			return TextEncoding.GetString(Blob, 5720, 18);
		}

		internal static string ReadText099()
		{
			return TextEncoding.GetString(Blob, 5506, 12);
		}

		internal static string ReadText100()
		{
			return TextEncoding.GetString(Blob, 5150, 14);
		}

		internal static string ReadText101()
		{
			return TextEncoding.GetString(Blob, 5088, 14);
		}

		internal static string ReadText102()
		{
			return TextEncoding.GetString(Blob, 846, 14);
		}

		internal static string ReadText103()
		{
			return TextEncoding.GetString(Blob, 4750, 20);
		}

		internal static string ReadText104()
		{
			return TextEncoding.GetString(Blob, 10610, 10);
		}

		internal static string ReadText105()
		{
			return TextEncoding.GetString(Blob, 4316, 34);
		}

		internal static string ReadText106()
		{
			// Ends at 3948, where the 46-byte range of ReadText371 begins.
			return TextEncoding.GetString(Blob, 3928, 20);
		}

		internal static string ReadText107()
		{
			// Reads the 16 bytes at 3694; the first 8 are also returned by ReadText002.
			return TextEncoding.GetString(Blob, 3694, 16);
		}

		internal static string ReadText108()
		{
			return TextEncoding.GetString(Blob, 9694, 16);
		}

		internal static string ReadText109()
		{
			return TextEncoding.GetString(Blob, 2998, 14);
		}

		internal static string ReadText110()
		{
			return TextEncoding.GetString(Blob, 2854, 20);
		}

		internal static string ReadText111()
		{
			return TextEncoding.GetString(Blob, 20460, 6);
		}

		internal static string ReadText112()
		{
			return TextEncoding.GetString(Blob, 9054, 16);
		}

		internal static string ReadText113()
		{
			return TextEncoding.GetString(Blob, 2042, 16);
		}

		internal static string ReadText114()
		{
			return TextEncoding.GetString(Blob, 1938, 8);
		}

		internal static string ReadText115()
		{
			return TextEncoding.GetString(Blob, 1896, 20);
		}

		internal static string ReadText116()
		{
			return TextEncoding.GetString(Blob, 19664, 26);
		}

		internal static string ReadText117()
		{
			// Bytes 7564 to 7587; ReadText154 reads the last 20 of them (7568 + 20 = 7588).
			return TextEncoding.GetString(Blob, 7564, 24);
		}

		internal static string ReadText118()
		{
			return TextEncoding.GetString(Blob, 1022, 10);
		}

		internal static string ReadText119()
		{
			return TextEncoding.GetString(Blob, 996, 10);
		}

		internal static string ReadText120()
		{
			// Ends at 678, exactly where ReadText377 begins.
			return TextEncoding.GetString(Blob, 654, 24);
		}

		internal static string ReadText121()
		{
			return TextEncoding.GetString(Blob, 340, 20);
		}

		internal static string ReadText122()
		{
			return TextEncoding.GetString(Blob, 3554, 28);
		}

		internal static string ReadText123()
		{
			return TextEncoding.GetString(Blob, 24526, 18);
		}

		internal static string ReadText124()
		{
			return TextEncoding.GetString(Blob, 24296, 12);
		}

		internal static string ReadText125()
		{
			return TextEncoding.GetString(Blob, 24106, 24);
		}

		internal static string ReadText126()
		{
			// Bytes 22500 to 22515 lie inside the 54-byte range 22490 to 22543 of ReadText035.
			return TextEncoding.GetString(Blob, 22500, 16);
		}

		internal static string ReadText127()
		{
			return TextEncoding.GetString(Blob, 21510, 14);
		}

		internal static string ReadText128()
		{
			return TextEncoding.GetString(Blob, 23436, 16);
		}

		internal static string ReadText129()
		{
			return TextEncoding.GetString(Blob, 23242, 14);
		}

		internal static string ReadText130()
		{
			return TextEncoding.GetString(Blob, 23084, 12);
		}

		internal static string ReadText131()
		{
			return TextEncoding.GetString(Blob, 2974, 24);
		}

		internal static string ReadText132()
		{
			return TextEncoding.GetString(Blob, 22386, 12);
		}

		internal static string ReadText133()
		{
			return TextEncoding.GetString(Blob, 22234, 16);
		}

		internal static string ReadText134()
		{
			return TextEncoding.GetString(Blob, 21928, 10);
		}

		internal static string ReadText135()
		{
			return TextEncoding.GetString(Blob, 17888, 10);
		}

		internal static string ReadText136()
		{
			return TextEncoding.GetString(Blob, 146, 2);
		}

		internal static string ReadText137()
		{
			return TextEncoding.GetString(Blob, 21618, 6);
		}

		internal static string ReadText138()
		{
			return TextEncoding.GetString(Blob, 16060, 10);
		}

		internal static string ReadText139()
		{
			return TextEncoding.GetString(Blob, 21498, 12);
		}

		internal static string ReadText140()
		{
			return TextEncoding.GetString(Blob, 21346, 4);
		}

		internal static string ReadText141()
		{
			// Bytes 21214 to 21229; with no parameters there is no way to read a longer or shorter
			// piece of this range without a new method.
			return TextEncoding.GetString(Blob, 21214, 16);
		}

		internal static string ReadText142()
		{
			return TextEncoding.GetString(Blob, 21158, 4);
		}

		internal static string ReadText143()
		{
			return TextEncoding.GetString(Blob, 21034, 28);
		}

		internal static string ReadText144()
		{
			return TextEncoding.GetString(Blob, 20570, 8);
		}

		internal static string ReadText145()
		{
			// Starts at 20526, the end of ReadText396 (20466 + 60), which in turn starts at the
			// end of ReadText111 (20460 + 6).
			return TextEncoding.GetString(Blob, 20526, 40);
		}

		internal static string ReadText146()
		{
			return TextEncoding.GetString(Blob, 19606, 18);
		}

		internal static string ReadText147()
		{
			return TextEncoding.GetString(Blob, 19344, 16);
		}

		internal static string ReadText148()
		{
			return TextEncoding.GetString(Blob, 19188, 4);
		}

		internal static string ReadText149()
		{
			return TextEncoding.GetString(Blob, 19140, 18);
		}

		internal static string ReadText150()
		{
			return TextEncoding.GetString(Blob, 19054, 18);
		}

		internal static string ReadText151()
		{
			// Ends at 18694, where ReadText201 begins; ReadText020 ends at 18680 where this one
			// begins, so the three cover 18674 to 18741 in order.
			return TextEncoding.GetString(Blob, 18680, 14);
		}

		internal static string ReadText152()
		{
			return TextEncoding.GetString(Blob, 18374, 14);
		}

		internal static string ReadText153()
		{
			return TextEncoding.GetString(Blob, 8284, 8);
		}

		internal static string ReadText154()
		{
			// Last 20 bytes of ReadText117's range; both end at 7588.
			return TextEncoding.GetString(Blob, 7568, 20);
		}

		internal static string ReadText155()
		{
			return TextEncoding.GetString(Blob, 11660, 8);
		}

		internal static string ReadText156()
		{
			return TextEncoding.GetString(Blob, 17950, 10);
		}

		internal static string ReadText157()
		{
			return TextEncoding.GetString(Blob, 17746, 10);
		}

		internal static string ReadText158()
		{
			return TextEncoding.GetString(Blob, 17646, 14);
		}

		internal static string ReadText159()
		{
			return TextEncoding.GetString(Blob, 4512, 6);
		}

		internal static string ReadText160()
		{
			return TextEncoding.GetString(Blob, 14540, 8);
		}

		internal static string ReadText161()
		{
			return TextEncoding.GetString(Blob, 17248, 12);
		}

		internal static string ReadText162()
		{
			return TextEncoding.GetString(Blob, 4088, 12);
		}

		internal static string ReadText163()
		{
			return TextEncoding.GetString(Blob, 16498, 12);
		}

		internal static string ReadText164()
		{
			return TextEncoding.GetString(Blob, 16154, 14);
		}

		internal static string ReadText165()
		{
			// Covers 16150 to 16167, which holds ReadText164 (16154 to 16167). ReadText263 ends at
			// its start and ReadText271 begins at its end.
			return TextEncoding.GetString(Blob, 16150, 18);
		}

		internal static string ReadText166()
		{
			return TextEncoding.GetString(Blob, 1970, 10);
		}

		internal static string ReadText167()
		{
			return TextEncoding.GetString(Blob, 15692, 12);
		}

		internal static string ReadText168()
		{
			return TextEncoding.GetString(Blob, 5780, 10);
		}

		internal static string ReadText169()
		{
			return TextEncoding.GetString(Blob, 15456, 32);
		}

		internal static string ReadText170()
		{
			// Same end as ReadText053 (5324 + 18 = 5330 + 12 = 5342), so it returns text from the
			// last 12 of those bytes.
			return TextEncoding.GetString(Blob, 5330, 12);
		}

		internal static string ReadText171()
		{
			return TextEncoding.GetString(Blob, 14670, 22);
		}

		internal static string ReadText172()
		{
			return TextEncoding.GetString(Blob, 14548, 16);
		}

		internal static string ReadText173()
		{
			return TextEncoding.GetString(Blob, 926, 2);
		}

		internal static string ReadText174()
		{
			return TextEncoding.GetString(Blob, 14470, 18);
		}

		internal static string ReadText175()
		{
			return TextEncoding.GetString(Blob, 14332, 14);
		}

		internal static string ReadText176()
		{
			return TextEncoding.GetString(Blob, 6280, 8);
		}

		internal static string ReadText177()
		{
			return TextEncoding.GetString(Blob, 4098, 12);
		}

		internal static string ReadText178()
		{
			// Starts at 13736, the end of ReadText022 (13724 + 12).
			return TextEncoding.GetString(Blob, 13736, 24);
		}

		internal static string ReadText179()
		{
			// Ends at 13526, where ReadText222 begins.
			return TextEncoding.GetString(Blob, 13508, 18);
		}

		internal static string ReadText180()
		{
			return TextEncoding.GetString(Blob, 14378, 32);
		}

		internal static string ReadText181()
		{
			return TextEncoding.GetString(Blob, 12498, 20);
		}

		internal static string ReadText182()
		{
			// Ends at 12300, where ReadText416 begins; that one ends at 12320, where ReadText003
			// begins.
			return TextEncoding.GetString(Blob, 12256, 44);
		}

		internal static string ReadText183()
		{
			return TextEncoding.GetString(Blob, 11650, 18);
		}

		internal static string ReadText184()
		{
			return TextEncoding.GetString(Blob, 11236, 20);
		}

		internal static string ReadText185()
		{
			return TextEncoding.GetString(Blob, 11010, 22);
		}

		internal static string ReadText186()
		{
			return TextEncoding.GetString(Blob, 10904, 20);
		}

		internal static string ReadText187()
		{
			return TextEncoding.GetString(Blob, 10054, 22);
		}

		internal static string ReadText188()
		{
			return TextEncoding.GetString(Blob, 6494, 10);
		}

		internal static string ReadText189()
		{
			return TextEncoding.GetString(Blob, 9138, 8);
		}

		internal static string ReadText190()
		{
			return TextEncoding.GetString(Blob, 11256, 6);
		}

		internal static string ReadText191()
		{
			return TextEncoding.GetString(Blob, 4210, 8);
		}

		internal static string ReadText192()
		{
			return TextEncoding.GetString(Blob, 13114, 16);
		}

		internal static string ReadText193()
		{
			return TextEncoding.GetString(Blob, 8758, 8);
		}

		internal static string ReadText194()
		{
			// Bytes 1802 to 1807 sit inside ReadText095 (1800 to 1807), which sits inside
			// ReadText028 (1776 to 1821).
			return TextEncoding.GetString(Blob, 1802, 6);
		}

		internal static string ReadText195()
		{
			return TextEncoding.GetString(Blob, 312, 4);
		}

		internal static string ReadText196()
		{
			return TextEncoding.GetString(Blob, 4408, 8);
		}

		internal static string ReadText197()
		{
			return TextEncoding.GetString(Blob, 1908, 8);
		}

		internal static string ReadText198()
		{
			return TextEncoding.GetString(Blob, 8454, 10);
		}

		internal static string ReadText199()
		{
			return TextEncoding.GetString(Blob, 8202, 6);
		}

		internal static string ReadText200()
		{
			return TextEncoding.GetString(Blob, 8196, 12);
		}

		internal static string ReadText201()
		{
			return TextEncoding.GetString(Blob, 18694, 48);
		}

		internal static string ReadText202()
		{
			// Reads 148 bytes, 4416 to 4563. ReadText219 lies inside it, ReadText338 starts at its
			// end, and ReadText075 and ReadText196 both end at its start.
			return TextEncoding.GetString(Blob, 4416, 148);
		}

		internal static string ReadText203()
		{
			return TextEncoding.GetString(Blob, 2248, 6);
		}

		internal static string ReadText204()
		{
			return TextEncoding.GetString(Blob, 26, 2);
		}

		internal static string ReadText205()
		{
			return TextEncoding.GetString(Blob, 14410, 16);
		}

		internal static string ReadText206()
		{
			return TextEncoding.GetString(Blob, 328, 2);
		}

		internal static string ReadText207()
		{
			return TextEncoding.GetString(Blob, 4138, 2);
		}

		internal static string ReadText208()
		{
			return TextEncoding.GetString(Blob, 4156, 2);
		}

		internal static string ReadText209()
		{
			return TextEncoding.GetString(Blob, 1018, 2);
		}

		internal static string ReadText210()
		{
			return TextEncoding.GetString(Blob, 14564, 18);
		}

		internal static string ReadText211()
		{
			return TextEncoding.GetString(Blob, 80, 2);
		}

		internal static string ReadText212()
		{
			return TextEncoding.GetString(Blob, 11512, 2);
		}

		internal static string ReadText213()
		{
			return TextEncoding.GetString(Blob, 1916, 2);
		}

		internal static string ReadText214()
		{
			// Starts at 1822, the end of ReadText028 (1776 + 46).
			return TextEncoding.GetString(Blob, 1822, 52);
		}

		internal static string ReadText215()
		{
			return TextEncoding.GetString(Blob, 15546, 30);
		}

		internal static string ReadText216()
		{
			// Bytes 16430 to 16493; ReadText163 and then ReadText405 follow a few bytes later, the
			// latter starting exactly at the end of the former (16498 + 12 = 16510).
			return TextEncoding.GetString(Blob, 16430, 64);
		}

		internal static string ReadText217()
		{
			return TextEncoding.GetString(Blob, 17556, 36);
		}

		internal static string ReadText218()
		{
			return TextEncoding.GetString(Blob, 15658, 24);
		}

		internal static string ReadText219()
		{
			return TextEncoding.GetString(Blob, 4470, 12);
		}

		internal static string ReadText220()
		{
			return TextEncoding.GetString(Blob, 14062, 16);
		}

		internal static string ReadText221()
		{
			return TextEncoding.GetString(Blob, 8284, 22);
		}

		internal static string ReadText222()
		{
			return TextEncoding.GetString(Blob, 13526, 20);
		}

		internal static string ReadText223()
		{
			return TextEncoding.GetString(Blob, 13282, 22);
		}

		internal static string ReadText224()
		{
			// Covers 11434 to 11579, which contains the 2-byte range of ReadText212 at 11512;
			// ReadText026 begins right after.
			return TextEncoding.GetString(Blob, 11434, 146);
		}

		internal static string ReadText225()
		{
			return TextEncoding.GetString(Blob, 12874, 78);
		}

		internal static string ReadText226()
		{
			return TextEncoding.GetString(Blob, 1970, 4);
		}

		internal static string ReadText227()
		{
			// Reads 310 bytes, 3220 to 3529, ending where ReadText372 begins. A count this large
			// makes this call fail first if Blob is shortened below 3530.
			return TextEncoding.GetString(Blob, 3220, 310);
		}

		internal static string ReadText228()
		{
			return TextEncoding.GetString(Blob, 17660, 4);
		}

		internal static string ReadText229()
		{
			// Starts at 18388, the end of ReadText152 (18374 + 14).
			return TextEncoding.GetString(Blob, 18388, 80);
		}

		internal static string ReadText230()
		{
			return TextEncoding.GetString(Blob, 19250, 72);
		}

		internal static string ReadText231()
		{
			return TextEncoding.GetString(Blob, 7238, 14);
		}

		internal static string ReadText232()
		{
			return TextEncoding.GetString(Blob, 1922, 16);
		}

		internal static string ReadText233()
		{
			// Ends at 19112, where ReadText016 starts.
			return TextEncoding.GetString(Blob, 19100, 12);
		}

		internal static string ReadText234()
		{
			return TextEncoding.GetString(Blob, 18782, 8);
		}

		internal static string ReadText235()
		{
			return TextEncoding.GetString(Blob, 18244, 16);
		}

		internal static string ReadText236()
		{
			return TextEncoding.GetString(Blob, 18072, 12);
		}

		internal static string ReadText237()
		{
			return TextEncoding.GetString(Blob, 6846, 12);
		}

		internal static string ReadText238()
		{
			return TextEncoding.GetString(Blob, 17860, 16);
		}

		internal static string ReadText239()
		{
			return TextEncoding.GetString(Blob, 18622, 18);
		}

		internal static string ReadText240()
		{
			// Shares start 17860 with ReadText238 and reads 6 bytes more (22 against 16).
			return TextEncoding.GetString(Blob, 17860, 22);
		}

		internal static string ReadText241()
		{
			return TextEncoding.GetString(Blob, 3920, 8);
		}

		internal static string ReadText242()
		{
			return TextEncoding.GetString(Blob, 3794, 10);
		}

		internal static string ReadText243()
		{
			// Ends at 3654, where ReadText312 begins.
			return TextEncoding.GetString(Blob, 3636, 18);
		}

		internal static string ReadText244()
		{
			// Covers 4138 to 4157; its first two bytes are ReadText207's range and its last two
			// are ReadText208's (4156 + 2 = 4158).
			return TextEncoding.GetString(Blob, 4138, 20);
		}

		internal static string ReadText245()
		{
			return TextEncoding.GetString(Blob, 1492, 44);
		}

		internal static string ReadText246()
		{
			// Reads 154 bytes, 822 to 975, which contain the ranges of ReadText079, ReadText102,
			// ReadText173 and ReadText348.
			return TextEncoding.GetString(Blob, 822, 154);
		}

		internal static string ReadText247()
		{
			return TextEncoding.GetString(Blob, 23656, 14);
		}

		internal static string ReadText248()
		{
			return TextEncoding.GetString(Blob, 23626, 44);
		}

		internal static string ReadText249()
		{
			return TextEncoding.GetString(Blob, 23210, 6);
		}

		internal static string ReadText250()
		{
			return TextEncoding.GetString(Blob, 1922, 14);
		}

		internal static string ReadText251()
		{
			// Reads 486 bytes, 16572 to 17057, the same count as ReadText252; a decoding fallback
			// that throws would fail on any unmappable byte in this span.
			return TextEncoding.GetString(Blob, 16572, 486);
		}

		internal static string ReadText252()
		{
			// Ends at 10610, exactly where ReadText104 begins.
			return TextEncoding.GetString(Blob, 10124, 486);
		}

		internal static string ReadText253()
		{
			return TextEncoding.GetString(Blob, 21062, 30);
		}

		internal static string ReadText254()
		{
			return TextEncoding.GetString(Blob, 20578, 28);
		}

		internal static string ReadText255()
		{
			return TextEncoding.GetString(Blob, 19884, 38);
		}

		internal static string ReadText256()
		{
			return TextEncoding.GetString(Blob, 19360, 38);
		}

		internal static string ReadText257()
		{
			return TextEncoding.GetString(Blob, 17518, 34);
		}

		internal static string ReadText258()
		{
			return TextEncoding.GetString(Blob, 22440, 6);
		}

		internal static string ReadText259()
		{
			return TextEncoding.GetString(Blob, 1560, 12);
		}

		internal static string ReadText260()
		{
			return TextEncoding.GetString(Blob, 1916, 6);
		}

		internal static string ReadText261()
		{
			return TextEncoding.GetString(Blob, 23946, 18);
		}

		internal static string ReadText262()
		{
			return TextEncoding.GetString(Blob, 2214, 6);
		}

		internal static string ReadText263()
		{
			return TextEncoding.GetString(Blob, 16128, 22);
		}

		internal static string ReadText264()
		{
			return TextEncoding.GetString(Blob, 8212, 6);
		}

		internal static string ReadText265()
		{
			return TextEncoding.GetString(Blob, 2496, 14);
		}

		internal static string ReadText266()
		{
			return TextEncoding.GetString(Blob, 17420, 12);
		}

		internal static string ReadText267()
		{
			return TextEncoding.GetString(Blob, 10930, 6);
		}

		internal static string ReadText268()
		{
			return TextEncoding.GetString(Blob, 10818, 28);
		}

		internal static string ReadText269()
		{
			// Reads 284 bytes starting at 19922, the end of ReadText255 (19884 + 38).
			return TextEncoding.GetString(Blob, 19922, 284);
		}

		internal static string ReadText270()
		{
			return TextEncoding.GetString(Blob, 142, 2);
		}

		internal static string ReadText271()
		{
			return TextEncoding.GetString(Blob, 16168, 42);
		}

		internal static string ReadText272()
		{
			return TextEncoding.GetString(Blob, 8306, 86);
		}

		internal static string ReadText273()
		{
			return TextEncoding.GetString(Blob, 17814, 42);
		}

		internal static string ReadText274()
		{
			return TextEncoding.GetString(Blob, 17294, 58);
		}

		internal static string ReadText275()
		{
			return TextEncoding.GetString(Blob, 2888, 16);
		}

		internal static string ReadText276()
		{
			return TextEncoding.GetString(Blob, 170, 4);
		}

		internal static string ReadText277()
		{
			return TextEncoding.GetString(Blob, 11388, 16);
		}

		internal static string ReadText278()
		{
			return TextEncoding.GetString(Blob, 18350, 12);
		}

		internal static string ReadText279()
		{
			return TextEncoding.GetString(Blob, 14492, 38);
		}

		internal static string ReadText280()
		{
			return TextEncoding.GetString(Blob, 64, 2);
		}

		internal static string ReadText281()
		{
			return TextEncoding.GetString(Blob, 14078, 14);
		}

		internal static string ReadText282()
		{
			return TextEncoding.GetString(Blob, 68, 4);
		}

		internal static string ReadText283()
		{
			return TextEncoding.GetString(Blob, 74, 2);
		}

		internal static string ReadText284()
		{
			return TextEncoding.GetString(Blob, 14492, 14);
		}

		internal static string ReadText285()
		{
			// Ends at 15178, where ReadText408 begins.
			return TextEncoding.GetString(Blob, 15156, 22);
		}

		internal static string ReadText286()
		{
			return TextEncoding.GetString(Blob, 18010, 14);
		}

		internal static string ReadText287()
		{
			return TextEncoding.GetString(Blob, 18010, 34);
		}

		internal static string ReadText288()
		{
			return TextEncoding.GetString(Blob, 17720, 8);
		}

		internal static string ReadText289()
		{
			return TextEncoding.GetString(Blob, 17592, 18);
		}

		internal static string ReadText290()
		{
			return TextEncoding.GetString(Blob, 15886, 34);
		}

		internal static string ReadText291()
		{
			// Covers 21092 to 21157 and contains ReadText295. It sits in an unbroken run:
			// ReadText381 ends at 21034 where ReadText143 starts, that ends at 21062 where
			// ReadText253 starts, that ends at 21092 here, and ReadText142 starts at 21158.
			return TextEncoding.GetString(Blob, 21092, 66);
		}

		internal static string ReadText292()
		{
			return TextEncoding.GetString(Blob, 21254, 92);
		}

		internal static string ReadText293()
		{
			return TextEncoding.GetString(Blob, 21628, 40);
		}

		internal static string ReadText294()
		{
			return TextEncoding.GetString(Blob, 22402, 38);
		}

		internal static string ReadText295()
		{
			// Bytes 21104 to 21119, wholly inside ReadText291's range.
			return TextEncoding.GetString(Blob, 21104, 16);
		}

		internal static string ReadText296()
		{
			return TextEncoding.GetString(Blob, 8548, 22);
		}

		internal static string ReadText297()
		{
			// Last of an unbroken run: ReadText279 (14492 to 14529), ReadText379, ReadText160,
			// ReadText172, ReadText210 and ReadText411 each start where the one before ends, and
			// this range starts at 14598 where ReadText411 ends.
			return TextEncoding.GetString(Blob, 14598, 18);
		}

		internal static string ReadText298()
		{
			// Ends at 23598, where ReadText299 starts; that ends at 23626, where ReadText248
			// starts.
			return TextEncoding.GetString(Blob, 23570, 28);
		}

		internal static string ReadText299()
		{
			return TextEncoding.GetString(Blob, 23598, 28);
		}

		internal static string ReadText300()
		{
			return TextEncoding.GetString(Blob, 23686, 6);
		}

		internal static string ReadText301()
		{
			// Bytes 28 to 31 overlap ReadText308 (26 to 29) on two bytes and ReadText307 (30 to
			// 31) on two bytes.
			return TextEncoding.GetString(Blob, 28, 4);
		}

		internal static string ReadText302()
		{
			return TextEncoding.GetString(Blob, 24052, 36);
		}

		internal static string ReadText303()
		{
			return TextEncoding.GetString(Blob, 24308, 22);
		}

		internal static string ReadText304()
		{
			return TextEncoding.GetString(Blob, 24726, 30);
		}

		internal static string ReadText305()
		{
			return TextEncoding.GetString(Blob, 22, 2);
		}

		internal static string ReadText306()
		{
			// Covers 446 to 497, with ReadText328 at its last two bytes; ReadText413 ends at its
			// start, and ReadText345 ends where ReadText413 starts.
			return TextEncoding.GetString(Blob, 446, 52);
		}

		internal static string ReadText307()
		{
			return TextEncoding.GetString(Blob, 30, 2);
		}

		internal static string ReadText308()
		{
			// Its first 2 bytes are the range of ReadText204, so both change if byte 26 or 27
			// changes.
			return TextEncoding.GetString(Blob, 26, 4);
		}

		internal static string ReadText309()
		{
			return TextEncoding.GetString(Blob, 1552, 8);
		}

		internal static string ReadText310()
		{
			return TextEncoding.GetString(Blob, 3808, 8);
		}

		internal static string ReadText311()
		{
			return TextEncoding.GetString(Blob, 3784, 10);
		}

		internal static string ReadText312()
		{
			return TextEncoding.GetString(Blob, 3654, 10);
		}

		internal static string ReadText313()
		{
			return TextEncoding.GetString(Blob, 3582, 14);
		}

		internal static string ReadText314()
		{
			return TextEncoding.GetString(Blob, 3012, 14);
		}

		internal static string ReadText315()
		{
			return TextEncoding.GetString(Blob, 2874, 14);
		}

		internal static string ReadText316()
		{
			return TextEncoding.GetString(Blob, 2566, 14);
		}

		internal static string ReadText317()
		{
			return TextEncoding.GetString(Blob, 2366, 14);
		}

		internal static string ReadText318()
		{
			return TextEncoding.GetString(Blob, 2058, 14);
		}

		internal static string ReadText319()
		{
			return TextEncoding.GetString(Blob, 1946, 14);
		}

		internal static string ReadText320()
		{
			return TextEncoding.GetString(Blob, 1882, 14);
		}

		internal static string ReadText321()
		{
			return TextEncoding.GetString(Blob, 1694, 8);
		}

		internal static string ReadText322()
		{
			return TextEncoding.GetString(Blob, 1572, 6);
		}

		internal static string ReadText323()
		{
			return TextEncoding.GetString(Blob, 1550, 10);
		}

		internal static string ReadText324()
		{
			return TextEncoding.GetString(Blob, 1046, 10);
		}

		internal static string ReadText325()
		{
			return TextEncoding.GetString(Blob, 4572, 2);
		}

		internal static string ReadText326()
		{
			return TextEncoding.GetString(Blob, 208, 2);
		}

		internal static string ReadText327()
		{
			return TextEncoding.GetString(Blob, 1310, 2);
		}

		internal static string ReadText328()
		{
			return TextEncoding.GetString(Blob, 496, 2);
		}

		internal static string ReadText329()
		{
			return TextEncoding.GetString(Blob, 22616, 2);
		}

		internal static string ReadText330()
		{
			return TextEncoding.GetString(Blob, 236, 2);
		}

		internal static string ReadText331()
		{
			return TextEncoding.GetString(Blob, 22088, 2);
		}

		internal static string ReadText332()
		{
			return TextEncoding.GetString(Blob, 12898, 2);
		}

		internal static string ReadText333()
		{
			return TextEncoding.GetString(Blob, 70, 2);
		}

		internal static string ReadText334()
		{
			return TextEncoding.GetString(Blob, 36, 2);
		}

		internal static string ReadText335()
		{
			return TextEncoding.GetString(Blob, 20, 2);
		}

		internal static string ReadText336()
		{
			return TextEncoding.GetString(Blob, 13948, 2);
		}

		internal static string ReadText337()
		{
			return TextEncoding.GetString(Blob, 298, 2);
		}

		internal static string ReadText338()
		{
			return TextEncoding.GetString(Blob, 4564, 2);
		}

		internal static string ReadText339()
		{
			return TextEncoding.GetString(Blob, 7006, 2);
		}

		internal static string ReadText340()
		{
			return TextEncoding.GetString(Blob, 332, 2);
		}

		internal static string ReadText341()
		{
			// Ends at 4864, where ReadText367 begins.
			return TextEncoding.GetString(Blob, 4856, 8);
		}

		internal static string ReadText342()
		{
			return TextEncoding.GetString(Blob, 4738, 8);
		}

		internal static string ReadText343()
		{
			return TextEncoding.GetString(Blob, 4624, 8);
		}

		internal static string ReadText344()
		{
			return TextEncoding.GetString(Blob, 4584, 6);
		}

		internal static string ReadText345()
		{
			return TextEncoding.GetString(Blob, 436, 6);
		}

		internal static string ReadText346()
		{
			return TextEncoding.GetString(Blob, 4278, 6);
		}

		internal static string ReadText347()
		{
			return TextEncoding.GetString(Blob, 4222, 6);
		}

		internal static string ReadText348()
		{
			return TextEncoding.GetString(Blob, 960, 4);
		}

		internal static string ReadText349()
		{
			return TextEncoding.GetString(Blob, 3550, 4);
		}

		internal static string ReadText350()
		{
			return TextEncoding.GetString(Blob, 174, 4);
		}

		internal static string ReadText351()
		{
			return TextEncoding.GetString(Blob, 4060, 4);
		}

		internal static string ReadText352()
		{
			return TextEncoding.GetString(Blob, 9930, 74);
		}

		internal static string ReadText353()
		{
			return TextEncoding.GetString(Blob, 8854, 14);
		}

		internal static string ReadText354()
		{
			// First 8 of the 74 bytes at 9930 that ReadText352 reads.
			return TextEncoding.GetString(Blob, 9930, 8);
		}

		internal static string ReadText355()
		{
			return TextEncoding.GetString(Blob, 22254, 62);
		}

		internal static string ReadText356()
		{
			return TextEncoding.GetString(Blob, 8100, 14);
		}

		internal static string ReadText357()
		{
			return TextEncoding.GetString(Blob, 7360, 8);
		}

		internal static string ReadText358()
		{
			return TextEncoding.GetString(Blob, 4742, 4);
		}

		internal static string ReadText359()
		{
			// Reads 58 bytes at 7360; ReadText357 reads the first 8 of them.
			return TextEncoding.GetString(Blob, 7360, 58);
		}

		internal static string ReadText360()
		{
			return TextEncoding.GetString(Blob, 6620, 14);
		}

		internal static string ReadText361()
		{
			// Innermost of three nested ranges: 1554 to 1557 here, inside ReadText309 (1552 to
			// 1559), inside ReadText323 (1550 to 1559). ReadText259 starts at 1560 right after
			// them.
			return TextEncoding.GetString(Blob, 1554, 4);
		}

		internal static string ReadText362()
		{
			return TextEncoding.GetString(Blob, 6448, 38);
		}

		internal static string ReadText363()
		{
			return TextEncoding.GetString(Blob, 6072, 16);
		}

		internal static string ReadText364()
		{
			// Ends at 5780, where ReadText168 begins.
			return TextEncoding.GetString(Blob, 5762, 18);
		}

		internal static string ReadText365()
		{
			return TextEncoding.GetString(Blob, 5644, 48);
		}

		internal static string ReadText366()
		{
			return TextEncoding.GetString(Blob, 5040, 10);
		}

		internal static string ReadText367()
		{
			return TextEncoding.GetString(Blob, 4864, 18);
		}

		internal static string ReadText368()
		{
			return TextEncoding.GetString(Blob, 2504, 4);
		}

		internal static string ReadText369()
		{
			return TextEncoding.GetString(Blob, 4590, 34);
		}

		internal static string ReadText370()
		{
			// Ends at 4138, where ReadText207 and ReadText244 both begin.
			return TextEncoding.GetString(Blob, 4122, 16);
		}

		internal static string ReadText371()
		{
			// Starts at 3948; ReadText241 (3920 + 8) ends where ReadText106 starts, and
			// ReadText106 (3928 + 20) ends here.
			return TextEncoding.GetString(Blob, 3948, 46);
		}

		internal static string ReadText372()
		{
			return TextEncoding.GetString(Blob, 3530, 18);
		}

		internal static string ReadText373()
		{
			// Bytes 2908 to 2957; the run ReadText110, ReadText315, ReadText275 ends at 2904, four
			// bytes before this range.
			return TextEncoding.GetString(Blob, 2908, 50);
		}

		internal static string ReadText374()
		{
			return TextEncoding.GetString(Blob, 2072, 44);
		}

		internal static string ReadText375()
		{
			return TextEncoding.GetString(Blob, 1702, 48);
		}

		internal static string ReadText376()
		{
			return TextEncoding.GetString(Blob, 1056, 32);
		}

		internal static string ReadText377()
		{
			return TextEncoding.GetString(Blob, 678, 4);
		}

		internal static string ReadText378()
		{
			return TextEncoding.GetString(Blob, 546, 28);
		}

		internal static string ReadText379()
		{
			return TextEncoding.GetString(Blob, 14530, 10);
		}

		internal static string ReadText380()
		{
			// Covers 76 to 89, holding ReadText078 and ReadText211; ReadText283 ends at its start
			// and ReadText031 begins at its end.
			return TextEncoding.GetString(Blob, 76, 14);
		}

		internal static string ReadText381()
		{
			return TextEncoding.GetString(Blob, 21030, 4);
		}

		internal static string ReadText382()
		{
			return TextEncoding.GetString(Blob, 18810, 26);
		}

		internal static string ReadText383()
		{
			return TextEncoding.GetString(Blob, 18232, 12);
		}

		internal static string ReadText384()
		{
			return TextEncoding.GetString(Blob, 19086, 4);
		}

		internal static string ReadText385()
		{
			return TextEncoding.GetString(Blob, 23752, 42);
		}

		internal static string ReadText386()
		{
			return TextEncoding.GetString(Blob, 23670, 16);
		}

		internal static string ReadText387()
		{
			return TextEncoding.GetString(Blob, 23466, 32);
		}

		internal static string ReadText388()
		{
			return TextEncoding.GetString(Blob, 23178, 6);
		}

		internal static string ReadText389()
		{
			return TextEncoding.GetString(Blob, 22888, 60);
		}

		internal static string ReadText390()
		{
			return TextEncoding.GetString(Blob, 22020, 16);
		}

		internal static string ReadText391()
		{
			return TextEncoding.GetString(Blob, 21686, 26);
		}

		internal static string ReadText392()
		{
			return TextEncoding.GetString(Blob, 21524, 6);
		}

		internal static string ReadText393()
		{
			return TextEncoding.GetString(Blob, 21446, 40);
		}

		internal static string ReadText394()
		{
			return TextEncoding.GetString(Blob, 2686, 28);
		}

		internal static string ReadText395()
		{
			return TextEncoding.GetString(Blob, 19088, 6);
		}

		internal static string ReadText396()
		{
			return TextEncoding.GetString(Blob, 20466, 60);
		}

		internal static string ReadText397()
		{
			return TextEncoding.GetString(Blob, 19330, 14);
		}

		internal static string ReadText398()
		{
			return TextEncoding.GetString(Blob, 19192, 22);
		}

		internal static string ReadText399()
		{
			return TextEncoding.GetString(Blob, 19078, 6);
		}

		internal static string ReadText400()
		{
			// Covers 18790 to 18835 and ends on the same byte as ReadText382 (18810 + 26);
			// ReadText234 ends where this starts.
			return TextEncoding.GetString(Blob, 18790, 46);
		}

		internal static string ReadText401()
		{
			// Ends at 18244, same as ReadText383 (18232 + 12), and ReadText235 starts there.
			return TextEncoding.GetString(Blob, 18212, 32);
		}

		internal static string ReadText402()
		{
			return TextEncoding.GetString(Blob, 17990, 6);
		}

		internal static string ReadText403()
		{
			// Sits between ReadText135, which ends at 17898, and ReadText156, which starts at
			// 17950 (17898 + 52).
			return TextEncoding.GetString(Blob, 17898, 52);
		}

		internal static string ReadText404()
		{
			return TextEncoding.GetString(Blob, 17266, 28);
		}

		internal static string ReadText405()
		{
			return TextEncoding.GetString(Blob, 16510, 6);
		}

		internal static string ReadText406()
		{
			// Starts at 17438, the end of ReadText041, which itself starts at the end of
			// ReadText266 (17420 + 12).
			return TextEncoding.GetString(Blob, 17438, 76);
		}

		internal static string ReadText407()
		{
			return TextEncoding.GetString(Blob, 15488, 26);
		}

		internal static string ReadText408()
		{
			return TextEncoding.GetString(Blob, 15178, 8);
		}

		internal static string ReadText409()
		{
			return TextEncoding.GetString(Blob, 15008, 6);
		}

		internal static string ReadText410()
		{
			return TextEncoding.GetString(Blob, 14876, 46);
		}

		internal static string ReadText411()
		{
			return TextEncoding.GetString(Blob, 14582, 16);
		}

		internal static string ReadText412()
		{
			return TextEncoding.GetString(Blob, 14346, 26);
		}

		internal static string ReadText413()
		{
			return TextEncoding.GetString(Blob, 442, 4);
		}

		internal static string ReadText414()
		{
			return TextEncoding.GetString(Blob, 13848, 88);
		}

		internal static string ReadText415()
		{
			return TextEncoding.GetString(Blob, 12480, 14);
		}

		internal static string ReadText416()
		{
			return TextEncoding.GetString(Blob, 12300, 20);
		}

		internal static string ReadText417()
		{
			return TextEncoding.GetString(Blob, 11910, 102);
		}

		internal static string ReadText418()
		{
			return TextEncoding.GetString(Blob, 10738, 10);
		}

		internal static string ReadText419()
		{
			// Ends at 10054, where ReadText187 begins; ReadText352 ends at 10004, where
			// ReadText065 begins.
			return TextEncoding.GetString(Blob, 10024, 30);
		}

		internal static string ReadText420()
		{
			return TextEncoding.GetString(Blob, 9480, 6);
		}

		internal static string ReadText421()
		{
			// Reads 126 bytes, 9198 to 9323; its first two bytes are also the last two of
			// ReadText056.
			return TextEncoding.GetString(Blob, 9198, 126);
		}
	}
}

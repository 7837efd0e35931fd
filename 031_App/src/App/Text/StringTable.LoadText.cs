/*
 * Turns slices of one shared byte buffer into strings on request. Each LoadTextNNN method passes
 * encodedBytes, a fixed start index and a fixed byte count to textEncoding.GetString, then returns
 * what that call decodes. The two static fields are the only state, and nothing here writes to
 * them, so the methods do not depend on one another and can be called in any order, any number of
 * times. No result is cached, so every call decodes again. Several methods share a start or an end
 * index, so a single stored byte run feeds more than one string.
 */
using System.Text;

namespace App.Text
{
	/// <summary>
	/// Contains literal strings.
	/// </summary>
	internal sealed partial class StringTable
	{
		/// <summary>
		/// The second argument is a start index into encodedBytes and the third is a byte count,
		/// not a character count. The Length of the returned string therefore depends on how
		/// textEncoding maps those 6 bytes. For example, this call reads indices 58432 through
		/// 58437, so the buffer must hold at least 58438 bytes or GetString throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal static string LoadText001() => textEncoding.GetString(encodedBytes, 58432, 6);
		/// <summary>
		/// Reads indices 262078 through 262095. Start indices are not in method order, so where a
		/// method sits in this list says nothing about where its bytes sit in encodedBytes.
		/// </summary>
		internal static string LoadText002() => textEncoding.GetString(encodedBytes, 262078, 18);
		internal static string LoadText003() => textEncoding.GetString(encodedBytes, 31078, 10);
		internal static string LoadText004() => textEncoding.GetString(encodedBytes, 261674, 26);
		internal static string LoadText005() => textEncoding.GetString(encodedBytes, 261116, 36);
		internal static string LoadText006() => textEncoding.GetString(encodedBytes, 260714, 34);
		internal static string LoadText007() => textEncoding.GetString(encodedBytes, 260110, 34);
		internal static string LoadText008() => textEncoding.GetString(encodedBytes, 15794, 22);
		internal static string LoadText009() => textEncoding.GetString(encodedBytes, 259014, 32);
		/// <summary>
		/// Covers indices 4958 through 4977. LoadText132 reads 4960 through 4977, which is the same
		/// run without its first two bytes. Editing any byte from 4960 to 4977 therefore changes
		/// both results.
		/// </summary>
		internal static string LoadText010() => textEncoding.GetString(encodedBytes, 4958, 20);
		/// <summary>
		/// Starts at 257944 like LoadText012, but reads 20 bytes instead of 38. These 20 bytes are
		/// the first 20 of LoadText012's range, so both methods must keep the same offset to go on
		/// sharing that prefix.
		/// </summary>
		internal static string LoadText011() => textEncoding.GetString(encodedBytes, 257944, 20);
		/// <summary>
		/// Extends the start that LoadText011 also uses to 38 bytes, ending at index 257981. The
		/// buffer therefore needs at least 257982 bytes for this call.
		/// </summary>
		internal static string LoadText012() => textEncoding.GetString(encodedBytes, 257944, 38);
		/// <summary>
		/// Reads 10 bytes from 40512. LoadText017 reads 22 bytes from the same index, so these 10
		/// bytes are the start of its range as well.
		/// </summary>
		internal static string LoadText013() => textEncoding.GetString(encodedBytes, 40512, 10);
		internal static string LoadText014() => textEncoding.GetString(encodedBytes, 257280, 14);
		internal static string LoadText015() => textEncoding.GetString(encodedBytes, 257034, 14);
		internal static string LoadText016() => textEncoding.GetString(encodedBytes, 256878, 14);
		/// <summary>
		/// Shares start 40512 with LoadText013 and goes on for 12 bytes past that method's end,
		/// reaching index 40533.
		/// </summary>
		internal static string LoadText017() => textEncoding.GetString(encodedBytes, 40512, 22);
		internal static string LoadText018() => textEncoding.GetString(encodedBytes, 255942, 34);
		internal static string LoadText019() => textEncoding.GetString(encodedBytes, 255250, 36);
		internal static string LoadText020() => textEncoding.GetString(encodedBytes, 254232, 30);
		internal static string LoadText021() => textEncoding.GetString(encodedBytes, 253698, 20);
		internal static string LoadText022() => textEncoding.GetString(encodedBytes, 99416, 20);
		internal static string LoadText023() => textEncoding.GetString(encodedBytes, 252998, 20);
		internal static string LoadText024() => textEncoding.GetString(encodedBytes, 252802, 18);
		/// <summary>
		/// Reads indices 252494 through 252513. LoadText077 begins at 252514, so the two ranges
		/// touch end to start without overlapping; lengthening this count by even two bytes would
		/// run into that method's bytes.
		/// </summary>
		internal static string LoadText025() => textEncoding.GetString(encodedBytes, 252494, 20);
		/// <summary>
		/// Reads the first 20 of the 38 bytes that LoadText027 reads from 251816. Changing either
		/// offset alone ends that sharing.
		/// </summary>
		internal static string LoadText026() => textEncoding.GetString(encodedBytes, 251816, 20);
		internal static string LoadText027() => textEncoding.GetString(encodedBytes, 251816, 38);
		/// <summary>
		/// Reads 10 bytes at 39658, the same start as LoadText032, whose 22-byte range reaches
		/// index 39679.
		/// </summary>
		internal static string LoadText028() => textEncoding.GetString(encodedBytes, 39658, 10);
		internal static string LoadText029() => textEncoding.GetString(encodedBytes, 251170, 14);
		internal static string LoadText030() => textEncoding.GetString(encodedBytes, 250942, 14);
		internal static string LoadText031() => textEncoding.GetString(encodedBytes, 55008, 14);
		internal static string LoadText032() => textEncoding.GetString(encodedBytes, 39658, 22);
		internal static string LoadText033() => textEncoding.GetString(encodedBytes, 250052, 34);
		internal static string LoadText034() => textEncoding.GetString(encodedBytes, 249652, 36);
		internal static string LoadText035() => textEncoding.GetString(encodedBytes, 248970, 30);
		internal static string LoadText036() => textEncoding.GetString(encodedBytes, 248442, 24);
		internal static string LoadText037() => textEncoding.GetString(encodedBytes, 248228, 26);
		internal static string LoadText038() => textEncoding.GetString(encodedBytes, 247682, 14);
		internal static string LoadText039() => textEncoding.GetString(encodedBytes, 247456, 46);
		internal static string LoadText040() => textEncoding.GetString(encodedBytes, 246558, 42);
		internal static string LoadText041() => textEncoding.GetString(encodedBytes, 246090, 20);
		internal static string LoadText042() => textEncoding.GetString(encodedBytes, 245868, 20);
		internal static string LoadText043() => textEncoding.GetString(encodedBytes, 245386, 26);
		internal static string LoadText044() => textEncoding.GetString(encodedBytes, 244876, 14);
		internal static string LoadText045() => textEncoding.GetString(encodedBytes, 244672, 20);
		internal static string LoadText046() => textEncoding.GetString(encodedBytes, 243876, 10);
		internal static string LoadText047() => textEncoding.GetString(encodedBytes, 114460, 12);
		internal static string LoadText048() => textEncoding.GetString(encodedBytes, 43302, 18);
		internal static string LoadText049() => textEncoding.GetString(encodedBytes, 243156, 14);
		internal static string LoadText050() => textEncoding.GetString(encodedBytes, 242842, 20);
		internal static string LoadText051() => textEncoding.GetString(encodedBytes, 77592, 24);
		/// <summary>
		/// Reads 20 bytes from 241260. LoadText053 starts at the same index with 38 bytes, so every
		/// byte read here also feeds that method.
		/// </summary>
		internal static string LoadText052() => textEncoding.GetString(encodedBytes, 241260, 20);
		internal static string LoadText053() => textEncoding.GetString(encodedBytes, 241260, 38);
		internal static string LoadText054() => textEncoding.GetString(encodedBytes, 240114, 30);
		/// <summary>
		/// One of the two shortest reads in this file at 4 bytes; LoadText145 is the other. It
		/// reads indices 34198 through 34201.
		/// </summary>
		internal static string LoadText055() => textEncoding.GetString(encodedBytes, 34198, 4);
		internal static string LoadText056() => textEncoding.GetString(encodedBytes, 238960, 30);
		internal static string LoadText057() => textEncoding.GetString(encodedBytes, 237844, 22);
		internal static string LoadText058() => textEncoding.GetString(encodedBytes, 236766, 18);
		internal static string LoadText059() => textEncoding.GetString(encodedBytes, 236436, 20);
		internal static string LoadText060() => textEncoding.GetString(encodedBytes, 144768, 16);
		internal static string LoadText061() => textEncoding.GetString(encodedBytes, 144518, 18);
		internal static string LoadText062() => textEncoding.GetString(encodedBytes, 235440, 12);
		internal static string LoadText063() => textEncoding.GetString(encodedBytes, 293418, 12);
		internal static string LoadText064() => textEncoding.GetString(encodedBytes, 234936, 14);
		internal static string LoadText065() => textEncoding.GetString(encodedBytes, 49264, 18);
		internal static string LoadText066() => textEncoding.GetString(encodedBytes, 233910, 18);
		internal static string LoadText067() => textEncoding.GetString(encodedBytes, 26436, 40);
		internal static string LoadText068() => textEncoding.GetString(encodedBytes, 58664, 38);
		internal static string LoadText069() => textEncoding.GetString(encodedBytes, 232162, 48);
		internal static string LoadText070() => textEncoding.GetString(encodedBytes, 231524, 40);
		internal static string LoadText071() => textEncoding.GetString(encodedBytes, 231038, 46);
		internal static string LoadText072() => textEncoding.GetString(encodedBytes, 230110, 32);
		/// <summary>
		/// Reads 32 bytes at 228818. LoadText074 reads 40 bytes from the same start, and the two
		/// differ only in the last 8 bytes, indices 228850 through 228857.
		/// </summary>
		internal static string LoadText073() => textEncoding.GetString(encodedBytes, 228818, 32);
		internal static string LoadText074() => textEncoding.GetString(encodedBytes, 228818, 40);
		/// <summary>
		/// At 60 bytes this is among the longer reads here; only the 62-byte reads of LoadText335,
		/// LoadText337 and LoadText340 are longer. It needs the buffer to reach at least 228434
		/// bytes.
		/// </summary>
		internal static string LoadText075() => textEncoding.GetString(encodedBytes, 228374, 60);
		internal static string LoadText076() => textEncoding.GetString(encodedBytes, 227024, 48);
		/// <summary>
		/// Begins at 252514, the index just past LoadText025's range, and covers 42 bytes through
		/// 252555.
		/// </summary>
		internal static string LoadText077() => textEncoding.GetString(encodedBytes, 252514, 42);
		internal static string LoadText078() => textEncoding.GetString(encodedBytes, 225626, 52);
		internal static string LoadText079() => textEncoding.GetString(encodedBytes, 224702, 52);
		internal static string LoadText080() => textEncoding.GetString(encodedBytes, 223988, 48);
		internal static string LoadText081() => textEncoding.GetString(encodedBytes, 200578, 52);
		internal static string LoadText082() => textEncoding.GetString(encodedBytes, 222456, 50);
		internal static string LoadText083() => textEncoding.GetString(encodedBytes, 221702, 40);
		internal static string LoadText084() => textEncoding.GetString(encodedBytes, 220662, 40);
		internal static string LoadText085() => textEncoding.GetString(encodedBytes, 219982, 42);
		internal static string LoadText086() => textEncoding.GetString(encodedBytes, 218916, 48);
		/// <summary>
		/// Starts at 5478, the index right after LoadText149's 8 bytes (5470 through 5477). It runs
		/// 44 bytes to index 5521.
		/// </summary>
		internal static string LoadText087() => textEncoding.GetString(encodedBytes, 5478, 44);
		internal static string LoadText088() => textEncoding.GetString(encodedBytes, 217468, 42);
		internal static string LoadText089() => textEncoding.GetString(encodedBytes, 147914, 42);
		internal static string LoadText090() => textEncoding.GetString(encodedBytes, 215644, 40);
		internal static string LoadText091() => textEncoding.GetString(encodedBytes, 214886, 50);
		internal static string LoadText092() => textEncoding.GetString(encodedBytes, 214094, 42);
		internal static string LoadText093() => textEncoding.GetString(encodedBytes, 213486, 40);
		internal static string LoadText094() => textEncoding.GetString(encodedBytes, 213128, 40);
		internal static string LoadText095() => textEncoding.GetString(encodedBytes, 212266, 34);
		internal static string LoadText096() => textEncoding.GetString(encodedBytes, 211682, 44);
		internal static string LoadText097() => textEncoding.GetString(encodedBytes, 140606, 42);
		internal static string LoadText098() => textEncoding.GetString(encodedBytes, 210280, 50);
		internal static string LoadText099() => textEncoding.GetString(encodedBytes, 209294, 48);
		internal static string LoadText100() => textEncoding.GetString(encodedBytes, 185266, 44);
		internal static string LoadText101() => textEncoding.GetString(encodedBytes, 106732, 46);
		internal static string LoadText102() => textEncoding.GetString(encodedBytes, 207506, 40);
		internal static string LoadText103() => textEncoding.GetString(encodedBytes, 206808, 46);
		internal static string LoadText104() => textEncoding.GetString(encodedBytes, 205968, 32);
		internal static string LoadText105() => textEncoding.GetString(encodedBytes, 205584, 46);
		internal static string LoadText106() => textEncoding.GetString(encodedBytes, 204280, 42);
		internal static string LoadText107() => textEncoding.GetString(encodedBytes, 242750, 42);
		internal static string LoadText108() => textEncoding.GetString(encodedBytes, 202878, 38);
		internal static string LoadText109() => textEncoding.GetString(encodedBytes, 201894, 50);
		internal static string LoadText110() => textEncoding.GetString(encodedBytes, 200698, 42);
		internal static string LoadText111() => textEncoding.GetString(encodedBytes, 199728, 40);
		internal static string LoadText112() => textEncoding.GetString(encodedBytes, 199172, 30);
		internal static string LoadText113() => textEncoding.GetString(encodedBytes, 198658, 40);
		internal static string LoadText114() => textEncoding.GetString(encodedBytes, 198118, 38);
		internal static string LoadText115() => textEncoding.GetString(encodedBytes, 197552, 38);
		internal static string LoadText116() => textEncoding.GetString(encodedBytes, 196936, 36);
		internal static string LoadText117() => textEncoding.GetString(encodedBytes, 196536, 40);
		internal static string LoadText118() => textEncoding.GetString(encodedBytes, 195884, 38);
		/// <summary>
		/// Reads indices 44926 through 44935. LoadText136 starts two bytes earlier at 44924 and
		/// ends at the same index, so the two share their last 10 bytes.
		/// </summary>
		internal static string LoadText119() => textEncoding.GetString(encodedBytes, 44926, 10);
		internal static string LoadText120() => textEncoding.GetString(encodedBytes, 195116, 28);
		internal static string LoadText121() => textEncoding.GetString(encodedBytes, 194044, 34);
		internal static string LoadText122() => textEncoding.GetString(encodedBytes, 193358, 18);
		/// <summary>
		/// Covers 248198 through 248227. LoadText037 starts at 248228, so this range ends exactly
		/// where that one begins.
		/// </summary>
		internal static string LoadText123() => textEncoding.GetString(encodedBytes, 248198, 30);
		internal static string LoadText124() => textEncoding.GetString(encodedBytes, 15540, 20);
		internal static string LoadText125() => textEncoding.GetString(encodedBytes, 192026, 36);
		internal static string LoadText126() => textEncoding.GetString(encodedBytes, 210024, 34);
		internal static string LoadText127() => textEncoding.GetString(encodedBytes, 190084, 34);
		internal static string LoadText128() => textEncoding.GetString(encodedBytes, 167870, 22);
		internal static string LoadText129() => textEncoding.GetString(encodedBytes, 189266, 32);
		internal static string LoadText130() => textEncoding.GetString(encodedBytes, 143488, 18);
		internal static string LoadText131() => textEncoding.GetString(encodedBytes, 22012, 18);
		internal static string LoadText132() => textEncoding.GetString(encodedBytes, 4960, 18);
		internal static string LoadText133() => textEncoding.GetString(encodedBytes, 188020, 20);
		internal static string LoadText134() => textEncoding.GetString(encodedBytes, 187788, 18);
		internal static string LoadText135() => textEncoding.GetString(encodedBytes, 187574, 20);
		/// <summary>
		/// Reads 12 bytes from 44924, which includes every byte LoadText119 reads plus two before
		/// them.
		/// </summary>
		internal static string LoadText136() => textEncoding.GetString(encodedBytes, 44924, 12);
		internal static string LoadText137() => textEncoding.GetString(encodedBytes, 187180, 20);
		internal static string LoadText138() => textEncoding.GetString(encodedBytes, 186860, 20);
		internal static string LoadText139() => textEncoding.GetString(encodedBytes, 186618, 30);
		internal static string LoadText140() => textEncoding.GetString(encodedBytes, 185936, 28);
		internal static string LoadText141() => textEncoding.GetString(encodedBytes, 133618, 30);
		internal static string LoadText142() => textEncoding.GetString(encodedBytes, 184744, 36);
		internal static string LoadText143() => textEncoding.GetString(encodedBytes, 184186, 30);
		/// <summary>
		/// Reads indices 98216 through 98253. LoadText185 reads 98218 through 98253, the same end
		/// with a start two bytes later.
		/// </summary>
		internal static string LoadText144() => textEncoding.GetString(encodedBytes, 98216, 38);
		/// <summary>
		/// Reads only 4 bytes, indices 37116 through 37119. Along with LoadText055, this is the
		/// smallest count in this file.
		/// </summary>
		internal static string LoadText145() => textEncoding.GetString(encodedBytes, 37116, 4);
		internal static string LoadText146() => textEncoding.GetString(encodedBytes, 7944, 18);
		internal static string LoadText147() => textEncoding.GetString(encodedBytes, 8634, 36);
		internal static string LoadText148() => textEncoding.GetString(encodedBytes, 92078, 14);
		internal static string LoadText149() => textEncoding.GetString(encodedBytes, 5470, 8);
		internal static string LoadText150() => textEncoding.GetString(encodedBytes, 181440, 20);
		/// <summary>
		/// Reads 14 bytes from 180172, which are the first 14 of the 30 that LoadText152 reads from
		/// that index.
		/// </summary>
		internal static string LoadText151() => textEncoding.GetString(encodedBytes, 180172, 14);
		internal static string LoadText152() => textEncoding.GetString(encodedBytes, 180172, 30);
		internal static string LoadText153() => textEncoding.GetString(encodedBytes, 179672, 50);
		internal static string LoadText154() => textEncoding.GetString(encodedBytes, 115114, 28);
		internal static string LoadText155() => textEncoding.GetString(encodedBytes, 178114, 20);
		internal static string LoadText156() => textEncoding.GetString(encodedBytes, 25446, 18);
		internal static string LoadText157() => textEncoding.GetString(encodedBytes, 176778, 22);
		internal static string LoadText158() => textEncoding.GetString(encodedBytes, 175990, 28);
		internal static string LoadText159() => textEncoding.GetString(encodedBytes, 175076, 22);
		internal static string LoadText160() => textEncoding.GetString(encodedBytes, 173906, 20);
		internal static string LoadText161() => textEncoding.GetString(encodedBytes, 173612, 18);
		internal static string LoadText162() => textEncoding.GetString(encodedBytes, 173234, 18);
		internal static string LoadText163() => textEncoding.GetString(encodedBytes, 172980, 24);
		internal static string LoadText164() => textEncoding.GetString(encodedBytes, 172374, 20);
		/// <summary>
		/// Index 302 is the lowest start used in this file. This read covers bytes 302 through 315.
		/// </summary>
		internal static string LoadText165() => textEncoding.GetString(encodedBytes, 302, 14);
		/// <summary>
		/// Shares start 171144 with LoadText167, reading 24 of that method's 34 bytes.
		/// </summary>
		internal static string LoadText166() => textEncoding.GetString(encodedBytes, 171144, 24);
		internal static string LoadText167() => textEncoding.GetString(encodedBytes, 171144, 34);
		internal static string LoadText168() => textEncoding.GetString(encodedBytes, 170386, 18);
		internal static string LoadText169() => textEncoding.GetString(encodedBytes, 170190, 18);
		internal static string LoadText170() => textEncoding.GetString(encodedBytes, 169960, 12);
		internal static string LoadText171() => textEncoding.GetString(encodedBytes, 169630, 22);
		internal static string LoadText172() => textEncoding.GetString(encodedBytes, 169402, 28);
		/// <summary>
		/// Reads 28 bytes from 168422, and LoadText174 reads 46 bytes from there. Bytes 168450
		/// through 168467 belong only to that longer read.
		/// </summary>
		internal static string LoadText173() => textEncoding.GetString(encodedBytes, 168422, 28);
		internal static string LoadText174() => textEncoding.GetString(encodedBytes, 168422, 46);
		internal static string LoadText175() => textEncoding.GetString(encodedBytes, 167826, 26);
		internal static string LoadText176() => textEncoding.GetString(encodedBytes, 110834, 14);
		internal static string LoadText177() => textEncoding.GetString(encodedBytes, 166692, 34);
		internal static string LoadText178() => textEncoding.GetString(encodedBytes, 89200, 34);
		internal static string LoadText179() => textEncoding.GetString(encodedBytes, 86626, 12);
		internal static string LoadText180() => textEncoding.GetString(encodedBytes, 165286, 22);
		internal static string LoadText181() => textEncoding.GetString(encodedBytes, 164910, 20);
		internal static string LoadText182() => textEncoding.GetString(encodedBytes, 163976, 20);
		internal static string LoadText183() => textEncoding.GetString(encodedBytes, 139278, 34);
		internal static string LoadText184() => textEncoding.GetString(encodedBytes, 138740, 28);
		/// <summary>
		/// Starts two bytes after LoadText144's start and ends at the same index, 98253, so it
		/// decodes the last 36 of that method's 38 bytes.
		/// </summary>
		internal static string LoadText185() => textEncoding.GetString(encodedBytes, 98218, 36);
		internal static string LoadText186() => textEncoding.GetString(encodedBytes, 161954, 30);
		internal static string LoadText187() => textEncoding.GetString(encodedBytes, 161454, 46);
		internal static string LoadText188() => textEncoding.GetString(encodedBytes, 160274, 20);
		internal static string LoadText189() => textEncoding.GetString(encodedBytes, 159664, 18);
		internal static string LoadText190() => textEncoding.GetString(encodedBytes, 159340, 12);
		internal static string LoadText191() => textEncoding.GetString(encodedBytes, 159078, 20);
		internal static string LoadText192() => textEncoding.GetString(encodedBytes, 158512, 20);
		internal static string LoadText193() => textEncoding.GetString(encodedBytes, 158044, 18);
		internal static string LoadText194() => textEncoding.GetString(encodedBytes, 157984, 12);
		internal static string LoadText195() => textEncoding.GetString(encodedBytes, 157802, 14);
		internal static string LoadText196() => textEncoding.GetString(encodedBytes, 157666, 22);
		internal static string LoadText197() => textEncoding.GetString(encodedBytes, 157434, 24);
		internal static string LoadText198() => textEncoding.GetString(encodedBytes, 157256, 28);
		internal static string LoadText199() => textEncoding.GetString(encodedBytes, 60794, 20);
		internal static string LoadText200() => textEncoding.GetString(encodedBytes, 155580, 20);
		internal static string LoadText201() => textEncoding.GetString(encodedBytes, 154968, 30);
		internal static string LoadText202() => textEncoding.GetString(encodedBytes, 139330, 34);
		internal static string LoadText203() => textEncoding.GetString(encodedBytes, 61966, 32);
		internal static string LoadText204() => textEncoding.GetString(encodedBytes, 153240, 18);
		internal static string LoadText205() => textEncoding.GetString(encodedBytes, 153054, 28);
		internal static string LoadText206() => textEncoding.GetString(encodedBytes, 152334, 20);
		internal static string LoadText207() => textEncoding.GetString(encodedBytes, 152124, 14);
		internal static string LoadText208() => textEncoding.GetString(encodedBytes, 151998, 22);
		internal static string LoadText209() => textEncoding.GetString(encodedBytes, 151860, 22);
		internal static string LoadText210() => textEncoding.GetString(encodedBytes, 151522, 24);
		/// <summary>
		/// A 6-byte read covering indices 151366 through 151371.
		/// </summary>
		internal static string LoadText211() => textEncoding.GetString(encodedBytes, 151366, 6);
		internal static string LoadText212() => textEncoding.GetString(encodedBytes, 151292, 20);
		internal static string LoadText213() => textEncoding.GetString(encodedBytes, 150718, 12);
		internal static string LoadText214() => textEncoding.GetString(encodedBytes, 29028, 18);
		internal static string LoadText215() => textEncoding.GetString(encodedBytes, 204086, 34);
		internal static string LoadText216() => textEncoding.GetString(encodedBytes, 149522, 18);
		internal static string LoadText217() => textEncoding.GetString(encodedBytes, 149128, 12);
		internal static string LoadText218() => textEncoding.GetString(encodedBytes, 148596, 20);
		internal static string LoadText219() => textEncoding.GetString(encodedBytes, 148390, 38);
		internal static string LoadText220() => textEncoding.GetString(encodedBytes, 147994, 12);
		/// <summary>
		/// Another 6-byte read, indices 86048 through 86053, one of the shorter ranges here.
		/// </summary>
		internal static string LoadText221() => textEncoding.GetString(encodedBytes, 86048, 6);
		internal static string LoadText222() => textEncoding.GetString(encodedBytes, 147794, 18);
		/// <summary>
		/// Reads 18 bytes from 88674, which are the first 18 of the 30 that LoadText224 reads from
		/// the same start.
		/// </summary>
		internal static string LoadText223() => textEncoding.GetString(encodedBytes, 88674, 18);
		internal static string LoadText224() => textEncoding.GetString(encodedBytes, 88674, 30);
		internal static string LoadText225() => textEncoding.GetString(encodedBytes, 146674, 28);
		internal static string LoadText226() => textEncoding.GetString(encodedBytes, 87928, 18);
		internal static string LoadText227() => textEncoding.GetString(encodedBytes, 145854, 32);
		internal static string LoadText228() => textEncoding.GetString(encodedBytes, 145526, 30);
		internal static string LoadText229() => textEncoding.GetString(encodedBytes, 145126, 26);
		/// <summary>
		/// Covers indices 144834 through 144853. LoadText360 begins at 144854, directly after the
		/// last byte read here.
		/// </summary>
		internal static string LoadText230() => textEncoding.GetString(encodedBytes, 144834, 20);
		internal static string LoadText231() => textEncoding.GetString(encodedBytes, 144560, 20);
		internal static string LoadText232() => textEncoding.GetString(encodedBytes, 144186, 20);
		internal static string LoadText233() => textEncoding.GetString(encodedBytes, 143844, 28);
		/// <summary>
		/// Reads 20 bytes from 143236, which LoadText235 extends to 38 bytes, through index 143273.
		/// </summary>
		internal static string LoadText234() => textEncoding.GetString(encodedBytes, 143236, 20);
		internal static string LoadText235() => textEncoding.GetString(encodedBytes, 143236, 38);
		internal static string LoadText236() => textEncoding.GetString(encodedBytes, 142228, 32);
		internal static string LoadText237() => textEncoding.GetString(encodedBytes, 141332, 38);
		internal static string LoadText238() => textEncoding.GetString(encodedBytes, 140524, 42);
		internal static string LoadText239() => textEncoding.GetString(encodedBytes, 139680, 38);
		internal static string LoadText240() => textEncoding.GetString(encodedBytes, 138960, 48);
		internal static string LoadText241() => textEncoding.GetString(encodedBytes, 99444, 26);
		internal static string LoadText242() => textEncoding.GetString(encodedBytes, 137592, 34);
		/// <summary>
		/// A 60-byte read, indices 137034 through 137093, among the longest counts in this file.
		/// </summary>
		internal static string LoadText243() => textEncoding.GetString(encodedBytes, 137034, 60);
		internal static string LoadText244() => textEncoding.GetString(encodedBytes, 135980, 30);
		internal static string LoadText245() => textEncoding.GetString(encodedBytes, 135270, 16);
		internal static string LoadText246() => textEncoding.GetString(encodedBytes, 135154, 22);
		internal static string LoadText247() => textEncoding.GetString(encodedBytes, 134956, 28);
		internal static string LoadText248() => textEncoding.GetString(encodedBytes, 134730, 32);
		internal static string LoadText249() => textEncoding.GetString(encodedBytes, 134122, 56);
		internal static string LoadText250() => textEncoding.GetString(encodedBytes, 133104, 48);
		internal static string LoadText251() => textEncoding.GetString(encodedBytes, 132014, 18);
		internal static string LoadText252() => textEncoding.GetString(encodedBytes, 131798, 20);
		internal static string LoadText253() => textEncoding.GetString(encodedBytes, 131478, 12);
		internal static string LoadText254() => textEncoding.GetString(encodedBytes, 131232, 16);
		internal static string LoadText255() => textEncoding.GetString(encodedBytes, 54042, 14);
		internal static string LoadText256() => textEncoding.GetString(encodedBytes, 130736, 24);
		internal static string LoadText257() => textEncoding.GetString(encodedBytes, 130310, 18);
		internal static string LoadText258() => textEncoding.GetString(encodedBytes, 129788, 22);
		internal static string LoadText259() => textEncoding.GetString(encodedBytes, 129360, 20);
		/// <summary>
		/// Reads 20 bytes from 128396. LoadText261 reads 38 bytes from the same start, so editing
		/// bytes 128396 through 128415 changes both strings.
		/// </summary>
		internal static string LoadText260() => textEncoding.GetString(encodedBytes, 128396, 20);
		internal static string LoadText261() => textEncoding.GetString(encodedBytes, 128396, 38);
		internal static string LoadText262() => textEncoding.GetString(encodedBytes, 127620, 22);
		internal static string LoadText263() => textEncoding.GetString(encodedBytes, 127006, 30);
		internal static string LoadText264() => textEncoding.GetString(encodedBytes, 126396, 24);
		internal static string LoadText265() => textEncoding.GetString(encodedBytes, 126018, 20);
		internal static string LoadText266() => textEncoding.GetString(encodedBytes, 125696, 22);
		/// <summary>
		/// Ends at index 297059, the furthest any method here reads. encodedBytes must therefore be
		/// at least 297060 bytes long for every method in this file to succeed.
		/// </summary>
		internal static string LoadText267() => textEncoding.GetString(encodedBytes, 297046, 14);
		internal static string LoadText268() => textEncoding.GetString(encodedBytes, 266848, 22);
		internal static string LoadText269() => textEncoding.GetString(encodedBytes, 124446, 22);
		internal static string LoadText270() => textEncoding.GetString(encodedBytes, 123708, 20);
		internal static string LoadText271() => textEncoding.GetString(encodedBytes, 123436, 30);
		/// <summary>
		/// Covers 77834 through 77867. LoadText361 starts earlier at 77820 and ends at the same
		/// index, so all 34 bytes read here are the tail of its range.
		/// </summary>
		internal static string LoadText272() => textEncoding.GetString(encodedBytes, 77834, 34);
		internal static string LoadText273() => textEncoding.GetString(encodedBytes, 122346, 32);
		internal static string LoadText274() => textEncoding.GetString(encodedBytes, 121650, 20);
		internal static string LoadText275() => textEncoding.GetString(encodedBytes, 121440, 16);
		internal static string LoadText276() => textEncoding.GetString(encodedBytes, 121338, 24);
		internal static string LoadText277() => textEncoding.GetString(encodedBytes, 120748, 40);
		internal static string LoadText278() => textEncoding.GetString(encodedBytes, 120408, 38);
		internal static string LoadText279() => textEncoding.GetString(encodedBytes, 119352, 38);
		internal static string LoadText280() => textEncoding.GetString(encodedBytes, 118812, 26);
		internal static string LoadText281() => textEncoding.GetString(encodedBytes, 118134, 36);
		internal static string LoadText282() => textEncoding.GetString(encodedBytes, 117712, 22);
		internal static string LoadText283() => textEncoding.GetString(encodedBytes, 85924, 22);
		internal static string LoadText284() => textEncoding.GetString(encodedBytes, 116970, 24);
		internal static string LoadText285() => textEncoding.GetString(encodedBytes, 116568, 24);
		internal static string LoadText286() => textEncoding.GetString(encodedBytes, 116162, 20);
		internal static string LoadText287() => textEncoding.GetString(encodedBytes, 115722, 10);
		internal static string LoadText288() => textEncoding.GetString(encodedBytes, 115636, 28);
		internal static string LoadText289() => textEncoding.GetString(encodedBytes, 115288, 18);
		internal static string LoadText290() => textEncoding.GetString(encodedBytes, 114974, 20);
		/// <summary>
		/// Reads 20 bytes at 29322. LoadText292 reads 38 from the same index, so the first 20 bytes
		/// of that range are these.
		/// </summary>
		internal static string LoadText291() => textEncoding.GetString(encodedBytes, 29322, 20);
		internal static string LoadText292() => textEncoding.GetString(encodedBytes, 29322, 38);
		internal static string LoadText293() => textEncoding.GetString(encodedBytes, 114152, 32);
		internal static string LoadText294() => textEncoding.GetString(encodedBytes, 113876, 34);
		internal static string LoadText295() => textEncoding.GetString(encodedBytes, 113336, 20);
		internal static string LoadText296() => textEncoding.GetString(encodedBytes, 98514, 38);
		internal static string LoadText297() => textEncoding.GetString(encodedBytes, 112672, 36);
		internal static string LoadText298() => textEncoding.GetString(encodedBytes, 111996, 36);
		internal static string LoadText299() => textEncoding.GetString(encodedBytes, 25172, 24);
		internal static string LoadText300() => textEncoding.GetString(encodedBytes, 110644, 34);
		internal static string LoadText301() => textEncoding.GetString(encodedBytes, 24728, 32);
		internal static string LoadText302() => textEncoding.GetString(encodedBytes, 109584, 22);
		internal static string LoadText303() => textEncoding.GetString(encodedBytes, 109268, 20);
		internal static string LoadText304() => textEncoding.GetString(encodedBytes, 108708, 16);
		internal static string LoadText305() => textEncoding.GetString(encodedBytes, 213948, 26);
		internal static string LoadText306() => textEncoding.GetString(encodedBytes, 107830, 20);
		internal static string LoadText307() => textEncoding.GetString(encodedBytes, 128048, 30);
		internal static string LoadText308() => textEncoding.GetString(encodedBytes, 107182, 20);
		internal static string LoadText309() => textEncoding.GetString(encodedBytes, 34726, 20);
		internal static string LoadText310() => textEncoding.GetString(encodedBytes, 106018, 18);
		internal static string LoadText311() => textEncoding.GetString(encodedBytes, 105780, 20);
		internal static string LoadText312() => textEncoding.GetString(encodedBytes, 220728, 38);
		internal static string LoadText313() => textEncoding.GetString(encodedBytes, 104952, 22);
		internal static string LoadText314() => textEncoding.GetString(encodedBytes, 104054, 26);
		internal static string LoadText315() => textEncoding.GetString(encodedBytes, 103800, 40);
		internal static string LoadText316() => textEncoding.GetString(encodedBytes, 102948, 20);
		internal static string LoadText317() => textEncoding.GetString(encodedBytes, 102436, 12);
		internal static string LoadText318() => textEncoding.GetString(encodedBytes, 102334, 18);
		internal static string LoadText319() => textEncoding.GetString(encodedBytes, 102034, 22);
		internal static string LoadText320() => textEncoding.GetString(encodedBytes, 147502, 16);
		internal static string LoadText321() => textEncoding.GetString(encodedBytes, 29150, 14);
		internal static string LoadText322() => textEncoding.GetString(encodedBytes, 101402, 20);
		internal static string LoadText323() => textEncoding.GetString(encodedBytes, 52982, 20);
		internal static string LoadText324() => textEncoding.GetString(encodedBytes, 100748, 38);
		internal static string LoadText325() => textEncoding.GetString(encodedBytes, 99784, 16);
		internal static string LoadText326() => textEncoding.GetString(encodedBytes, 209864, 16);
		internal static string LoadText327() => textEncoding.GetString(encodedBytes, 98596, 18);
		internal static string LoadText328() => textEncoding.GetString(encodedBytes, 33622, 12);
		internal static string LoadText329() => textEncoding.GetString(encodedBytes, 65110, 12);
		internal static string LoadText330() => textEncoding.GetString(encodedBytes, 65914, 20);
		internal static string LoadText331() => textEncoding.GetString(encodedBytes, 58736, 20);
		internal static string LoadText332() => textEncoding.GetString(encodedBytes, 86564, 30);
		internal static string LoadText333() => textEncoding.GetString(encodedBytes, 96158, 36);
		internal static string LoadText334() => textEncoding.GetString(encodedBytes, 95656, 56);
		/// <summary>
		/// Reads 62 bytes, indices 94994 through 95055. This count is the largest in this file and
		/// is shared with LoadText337 and LoadText340.
		/// </summary>
		internal static string LoadText335() => textEncoding.GetString(encodedBytes, 94994, 62);
		internal static string LoadText336() => textEncoding.GetString(encodedBytes, 93714, 56);
		internal static string LoadText337() => textEncoding.GetString(encodedBytes, 92720, 62);
		internal static string LoadText338() => textEncoding.GetString(encodedBytes, 91866, 42);
		internal static string LoadText339() => textEncoding.GetString(encodedBytes, 91298, 56);
		internal static string LoadText340() => textEncoding.GetString(encodedBytes, 90170, 62);
		internal static string LoadText341() => textEncoding.GetString(encodedBytes, 47270, 18);
		internal static string LoadText342() => textEncoding.GetString(encodedBytes, 22382, 24);
		/// <summary>
		/// Start 71174 is used by three methods: this one reads 10 bytes, LoadText347 reads 20 and
		/// LoadText348 reads 32. Each longer range contains every shorter one.
		/// </summary>
		internal static string LoadText343() => textEncoding.GetString(encodedBytes, 71174, 10);
		/// <summary>
		/// Reads 22 bytes from 87420. LoadText345 starts there too and runs 12 bytes further, to
		/// index 87453.
		/// </summary>
		internal static string LoadText344() => textEncoding.GetString(encodedBytes, 87420, 22);
		internal static string LoadText345() => textEncoding.GetString(encodedBytes, 87420, 34);
		internal static string LoadText346() => textEncoding.GetString(encodedBytes, 86830, 22);
		/// <summary>
		/// Reads 20 of the 32 bytes LoadText348 reads from 71174, and includes the 10 bytes of
		/// LoadText343.
		/// </summary>
		internal static string LoadText347() => textEncoding.GetString(encodedBytes, 71174, 20);
		/// <summary>
		/// The longest of the three reads that start at 71174, ending at index 71205.
		/// </summary>
		internal static string LoadText348() => textEncoding.GetString(encodedBytes, 71174, 32);
		internal static string LoadText349() => textEncoding.GetString(encodedBytes, 85786, 44);
		internal static string LoadText350() => textEncoding.GetString(encodedBytes, 227396, 32);
		internal static string LoadText351() => textEncoding.GetString(encodedBytes, 83742, 28);
		internal static string LoadText352() => textEncoding.GetString(encodedBytes, 83340, 38);
		internal static string LoadText353() => textEncoding.GetString(encodedBytes, 82760, 32);
		internal static string LoadText354() => textEncoding.GetString(encodedBytes, 287216, 40);
		internal static string LoadText355() => textEncoding.GetString(encodedBytes, 81536, 40);
		internal static string LoadText356() => textEncoding.GetString(encodedBytes, 80932, 46);
		internal static string LoadText357() => textEncoding.GetString(encodedBytes, 80508, 30);
		internal static string LoadText358() => textEncoding.GetString(encodedBytes, 80088, 46);
		internal static string LoadText359() => textEncoding.GetString(encodedBytes, 79232, 40);
		/// <summary>
		/// Starts at 144854, the index right after LoadText230's 20 bytes, and covers 48 bytes
		/// through 144901.
		/// </summary>
		internal static string LoadText360() => textEncoding.GetString(encodedBytes, 144854, 48);
		/// <summary>
		/// Covers 77820 through 77867. The last 34 of these bytes are exactly the range LoadText272
		/// reads.
		/// </summary>
		internal static string LoadText361() => textEncoding.GetString(encodedBytes, 77820, 48);
		internal static string LoadText362() => textEncoding.GetString(encodedBytes, 77060, 22);
		/// <summary>
		/// Reads 8 bytes, indices 76570 through 76577.
		/// </summary>
		internal static string LoadText363() => textEncoding.GetString(encodedBytes, 76570, 8);
		internal static string LoadText364() => textEncoding.GetString(encodedBytes, 76496, 10);
		internal static string LoadText365() => textEncoding.GetString(encodedBytes, 76262, 18);
		internal static string LoadText366() => textEncoding.GetString(encodedBytes, 75872, 12);
		internal static string LoadText367() => textEncoding.GetString(encodedBytes, 75596, 16);
		internal static string LoadText368() => textEncoding.GetString(encodedBytes, 26210, 14);
		/// <summary>
		/// Reads 32 bytes, indices 75220 through 75251. Like every method here, it returns a newly
		/// decoded result on each call rather than a stored one.
		/// </summary>
		internal static string LoadText369() => textEncoding.GetString(encodedBytes, 75220, 32);
	}
}

/*
 * Returns fixed pieces of text by decoding slices of one shared byte array, encodedBytes, with one
 * shared textEncoding. Each static method names a single start offset and byte count and returns
 * the decoded string. No method caches its result, so every call decodes again. None of them
 * writes to either shared member, so they can be called in any order, provided both members are
 * set before the first call. Many slices overlap, either starting on the same byte with different
 * lengths or ending on the same byte, so those bytes feed more than one string.
 */
namespace App.Text {
    internal sealed partial class StringTable
    {
        /// <summary>
        /// Starts at 0x130d8, which is 78040, and reads 0x12, which is 18 bytes, so it covers bytes
        /// 78040 through 78057. That is the tail of the slice read by PoolText78034Of24, which
        /// starts six bytes earlier at 78034 and also stops before 78058.
        /// </summary>
        internal static string PoolText78040Of18() => 
            textEncoding.GetString(encodedBytes, 0x130d8, 0x12);

        /// <summary>
        /// 0x4870 is 18544 and the count 20 is written in decimal. The digits in the method name
        /// match this offset and count, so a reader can find the bytes behind a name without
        /// converting the hex.
        /// </summary>
        internal static string PoolText18544Of20() => 
            textEncoding.GetString(encodedBytes, 0x4870, 20);

        /// <summary>
        /// Reads 20 bytes from 0x244e4 (148708), ending before 148728. PoolText148710Of18 starts
        /// two bytes later and ends on the same byte, so changing bytes 148710 through 148727
        /// changes both strings.
        /// </summary>
        internal static string PoolText148708Of20() => 
            textEncoding.GetString(encodedBytes, 0x244e4, 20);

        /// <summary>
        /// Counts are written in hex, such as 0x12 here, or in decimal, such as 20 elsewhere; both
        /// are plain byte counts. 0x12 is 18, so this decodes 18 bytes starting at 0x5e46, which is
        /// 24134.
        /// </summary>
        internal static string PoolText24134Of18() => 
            textEncoding.GetString(encodedBytes, 0x5e46, 0x12);

        internal static string PoolText148340Of20() => 
            textEncoding.GetString(encodedBytes, 0x24374, 20);

        internal static string PoolText148050Of20() => 
            textEncoding.GetString(encodedBytes, 0x24252, 20);

        internal static string PoolText220514Of22() => 
            textEncoding.GetString(encodedBytes, 0x35d62, 0x16);

        internal static string PoolText147128Of24() => 
            textEncoding.GetString(encodedBytes, 0x23eb8, 0x18);

        internal static string PoolText134790Of22() => 
            textEncoding.GetString(encodedBytes, 0x20e86, 0x16);

        /// <summary>
        /// 0x36 is 54, the largest count in this group, shared with PoolText267514Of54 and
        /// PoolText28102Of54. The read covers 146432 through 146485, so encodedBytes must be at
        /// least 146486 bytes long for this call to stay in range.
        /// </summary>
        internal static string PoolText146432Of54() => 
            textEncoding.GetString(encodedBytes, 0x23c00, 0x36);

        /// <summary>
        /// 0x47a5e is 293470, and with 0x12 (18) bytes the slice ends before 293488. The methods
        /// are not sorted by offset, so a slice's place in the array cannot be judged from where
        /// its method sits in the listing.
        /// </summary>
        internal static string PoolText293470Of18() => 
            textEncoding.GetString(encodedBytes, 0x47a5e, 0x12);

        internal static string PoolText257630Of28() => 
            textEncoding.GetString(encodedBytes, 0x3ee5e, 0x1c);

        internal static string PoolText145100Of26() => 
            textEncoding.GetString(encodedBytes, 0x236cc, 0x1a);

        internal static string PoolText144806Of28() => 
            textEncoding.GetString(encodedBytes, 0x235a6, 0x1c);

        internal static string PoolText144426Of26() => 
            textEncoding.GetString(encodedBytes, 0x2342a, 0x1a);

        internal static string PoolText143960Of26() => 
            textEncoding.GetString(encodedBytes, 0x23258, 0x1a);

        internal static string PoolText143456Of30() => 
            textEncoding.GetString(encodedBytes, 0x23060, 30);

        internal static string PoolText143210Of26() => 
            textEncoding.GetString(encodedBytes, 0x22f6a, 0x1a);

        internal static string PoolText142486Of32() => 
            textEncoding.GetString(encodedBytes, 0x22c96, 0x20);

        /// <summary>
        /// 0x22ac6 is 142022 and 0x2a is 42, so the read covers 142022 through 142063. It ends well
        /// before PoolText142148Of36, which begins at 142148.
        /// </summary>
        internal static string PoolText142022Of42() => 
            textEncoding.GetString(encodedBytes, 0x22ac6, 0x2a);

        internal static string PoolText140444Of28() => 
            textEncoding.GetString(encodedBytes, 0x2249c, 0x1c);

        internal static string PoolText139234Of20() => 
            textEncoding.GetString(encodedBytes, 0x21fe2, 20);

        internal static string PoolText138914Of22() => 
            textEncoding.GetString(encodedBytes, 0x21ea2, 0x16);

        internal static string PoolText138672Of24() => 
            textEncoding.GetString(encodedBytes, 0x21db0, 0x18);

        internal static string PoolText248514Of20() => 
            textEncoding.GetString(encodedBytes, 0x3cac2, 20);

        internal static string PoolText137192Of18() => 
            textEncoding.GetString(encodedBytes, 0x217e8, 0x12);

        internal static string PoolText136816Of28() => 
            textEncoding.GetString(encodedBytes, 0x21670, 0x1c);

        internal static string PoolText193510Of34() => 
            textEncoding.GetString(encodedBytes, 0x2f3e6, 0x22);

        /// <summary>
        /// Reads the first 18 bytes at 0x59ce (22990). PoolText22990Of36 reads 36 bytes from the
        /// same start, so the bytes this method decodes are also the opening bytes of that longer
        /// slice.
        /// </summary>
        internal static string PoolText22990Of18() => 
            textEncoding.GetString(encodedBytes, 0x59ce, 0x12);

        /// <summary>
        /// Same start as PoolText22990Of18 with twice the count, 0x24 or 36 bytes, so it ends
        /// before 23026. Editing bytes 22990 to 23007 alters both results, while bytes 23008 to
        /// 23025 belong only to this one of the pair.
        /// </summary>
        internal static string PoolText22990Of36() => 
            textEncoding.GetString(encodedBytes, 0x59ce, 0x24);

        internal static string PoolText134984Of30() => 
            textEncoding.GetString(encodedBytes, 0x20f48, 30);

        /// <summary>
        /// 0x31b8 is 12728, and the count 14 is decimal, so the read spans 12728 through 12741.
        /// </summary>
        internal static string PoolText12728Of14() => 
            textEncoding.GetString(encodedBytes, 0x31b8, 14);

        internal static string PoolText265382Of20() => 
            textEncoding.GetString(encodedBytes, 0x40ca6, 20);

        internal static string PoolText133666Of24() => 
            textEncoding.GetString(encodedBytes, 0x20a22, 0x18);

        internal static string PoolText133266Of22() => 
            textEncoding.GetString(encodedBytes, 0x20892, 0x16);

        internal static string PoolText114950Of24() => 
            textEncoding.GetString(encodedBytes, 0x1c106, 0x18);

        internal static string PoolText132360Of22() => 
            textEncoding.GetString(encodedBytes, 0x20508, 0x16);

        internal static string PoolText131612Of32() => 
            textEncoding.GetString(encodedBytes, 0x2021c, 0x20);

        internal static string PoolText50058Of14() => 
            textEncoding.GetString(encodedBytes, 0xc38a, 14);

        internal static string PoolText130848Of24() => 
            textEncoding.GetString(encodedBytes, 0x1ff20, 0x18);

        internal static string PoolText162286Of24() => 
            textEncoding.GetString(encodedBytes, 0x279ee, 0x18);

        internal static string PoolText129810Of20() => 
            textEncoding.GetString(encodedBytes, 0x1fb12, 20);

        internal static string PoolText276224Of28() => 
            textEncoding.GetString(encodedBytes, 0x43700, 0x1c);

        internal static string PoolText16674Of20() => 
            textEncoding.GetString(encodedBytes, 0x4122, 20);

        /// <summary>
        /// The count 40 is decimal here, not 0x40. 0x1f3c4 is 127940, so the slice runs through
        /// byte 127979.
        /// </summary>
        internal static string PoolText127940Of40() => 
            textEncoding.GetString(encodedBytes, 0x1f3c4, 40);

        internal static string PoolText126770Of20() => 
            textEncoding.GetString(encodedBytes, 0x1ef32, 20);

        internal static string PoolText126316Of20() => 
            textEncoding.GetString(encodedBytes, 0x1ed6c, 20);

        internal static string PoolText125924Of28() => 
            textEncoding.GetString(encodedBytes, 0x1ebe4, 0x1c);

        internal static string PoolText125194Of38() => 
            textEncoding.GetString(encodedBytes, 0x1e90a, 0x26);

        /// <summary>
        /// One of the shortest reads in this group: 6 bytes from 0x124, which is 292, covering
        /// bytes 292 through 297.
        /// </summary>
        internal static string PoolText292Of6() => 
            textEncoding.GetString(encodedBytes, 0x124, 6);

        internal static string PoolText124184Of22() => 
            textEncoding.GetString(encodedBytes, 0x1e518, 0x16);

        internal static string PoolText179114Of26() => 
            textEncoding.GetString(encodedBytes, 0x2bbaa, 0x1a);

        internal static string PoolText123282Of28() => 
            textEncoding.GetString(encodedBytes, 0x1e192, 0x1c);

        internal static string PoolText122818Of14() => 
            textEncoding.GetString(encodedBytes, 0x1dfc2, 14);

        internal static string PoolText122442Of14() => 
            textEncoding.GetString(encodedBytes, 0x1de4a, 14);

        internal static string PoolText107598Of16() => 
            textEncoding.GetString(encodedBytes, 0x1a44e, 0x10);

        /// <summary>
        /// 0x1d6e8 is 120552, a start shared by three methods with counts 10, 0x1a (26) and 0x22
        /// (34). This one reads the first 10 bytes; the two longer reads extend past it to 120578
        /// and 120586.
        /// </summary>
        internal static string PoolText120552Of10() => 
            textEncoding.GetString(encodedBytes, 0x1d6e8, 10);

        internal static string PoolText121628Of22() => 
            textEncoding.GetString(encodedBytes, 0x1db1c, 0x16);

        /// <summary>
        /// The middle length of the three reads at 120552: 26 bytes, ending before 120578. Its
        /// first 10 bytes are the ones PoolText120552Of10 decodes.
        /// </summary>
        internal static string PoolText120552Of26() => 
            textEncoding.GetString(encodedBytes, 0x1d6e8, 0x1a);

        internal static string PoolText121044Of38() => 
            textEncoding.GetString(encodedBytes, 0x1d8d4, 0x26);

        /// <summary>
        /// The longest of the three reads at 120552, 0x22 or 34 bytes, running through 120585.
        /// Editing any byte from 120552 to 120577 changes this result along with one or both
        /// shorter ones.
        /// </summary>
        internal static string PoolText120552Of34() => 
            textEncoding.GetString(encodedBytes, 0x1d6e8, 0x22);

        internal static string PoolText52832Of12() => 
            textEncoding.GetString(encodedBytes, 0xce60, 12);

        internal static string PoolText119224Of24() => 
            textEncoding.GetString(encodedBytes, 0x1d1b8, 0x18);

        internal static string PoolText118700Of28() => 
            textEncoding.GetString(encodedBytes, 0x1cfac, 0x1c);

        internal static string PoolText117928Of20() => 
            textEncoding.GetString(encodedBytes, 0x1cca8, 20);

        internal static string PoolText117768Of26() => 
            textEncoding.GetString(encodedBytes, 0x1cc08, 0x1a);

        internal static string PoolText116994Of20() => 
            textEncoding.GetString(encodedBytes, 0x1c902, 20);

        /// <summary>
        /// 0x22a0 is 8864, and 20 bytes stop the read before 8884. That is the same end as
        /// PoolText8846Of38, which starts 18 bytes earlier at 0x228e.
        /// </summary>
        internal static string PoolText8864Of20() => 
            textEncoding.GetString(encodedBytes, 0x22a0, 20);

        /// <summary>
        /// 0x67ac is 26540, and 18 bytes take the read to 26558, exactly where PoolText26508Of50
        /// stops. The range also overlaps the last two bytes of PoolText26508Of34, which ends
        /// before 26542.
        /// </summary>
        internal static string PoolText26540Of18() => 
            textEncoding.GetString(encodedBytes, 0x67ac, 0x12);

        internal static string PoolText115864Of34() => 
            textEncoding.GetString(encodedBytes, 0x1c498, 0x22);

        internal static string PoolText115476Of20() => 
            textEncoding.GetString(encodedBytes, 0x1c314, 20);

        internal static string PoolText115192Of38() => 
            textEncoding.GetString(encodedBytes, 0x1c1f8, 0x26);

        /// <summary>
        /// Reads 6 bytes at 0x6ce, which is 1742, covering bytes 1742 through 1747.
        /// </summary>
        internal static string PoolText1742Of6() => 
            textEncoding.GetString(encodedBytes, 0x6ce, 6);

        internal static string PoolText114670Of14() => 
            textEncoding.GetString(encodedBytes, 0x1bfee, 14);

        internal static string PoolText114484Of20() => 
            textEncoding.GetString(encodedBytes, 0x1bf34, 20);

        internal static string PoolText114248Of38() => 
            textEncoding.GetString(encodedBytes, 0x1be48, 0x26);

        internal static string PoolText113970Of30() => 
            textEncoding.GetString(encodedBytes, 0x1bd32, 30);

        internal static string PoolText113414Of32() => 
            textEncoding.GetString(encodedBytes, 0x1bb06, 0x20);

        internal static string PoolText84260Of28() => 
            textEncoding.GetString(encodedBytes, 0x14924, 0x1c);

        /// <summary>
        /// 0x1b64a is 112202. This read takes 0x1c (28) bytes and PoolText112202Of46 takes 0x2e
        /// (46) from the same start, so the first 28 bytes are decoded by both.
        /// </summary>
        internal static string PoolText112202Of28() => 
            textEncoding.GetString(encodedBytes, 0x1b64a, 0x1c);

        internal static string PoolText112202Of46() => 
            textEncoding.GetString(encodedBytes, 0x1b64a, 0x2e);

        internal static string PoolText111516Of18() => 
            textEncoding.GetString(encodedBytes, 0x1b39c, 0x12);

        internal static string PoolText110446Of20() => 
            textEncoding.GetString(encodedBytes, 0x1af6e, 20);

        internal static string PoolText110122Of16() => 
            textEncoding.GetString(encodedBytes, 0x1ae2a, 0x10);

        internal static string PoolText62572Of12() => 
            textEncoding.GetString(encodedBytes, 0xf46c, 12);

        internal static string PoolText109456Of22() => 
            textEncoding.GetString(encodedBytes, 0x1ab90, 0x16);

        internal static string PoolText109086Of36() => 
            textEncoding.GetString(encodedBytes, 0x1aa1e, 0x24);

        internal static string PoolText108444Of44() => 
            textEncoding.GetString(encodedBytes, 0x1a79c, 0x2c);

        internal static string PoolText107556Of26() => 
            textEncoding.GetString(encodedBytes, 0x1a424, 0x1a);

        internal static string PoolText107216Of34() => 
            textEncoding.GetString(encodedBytes, 0x1a2d0, 0x22);

        internal static string PoolText106426Of14() => 
            textEncoding.GetString(encodedBytes, 0x19fba, 14);

        internal static string PoolText105956Of16() => 
            textEncoding.GetString(encodedBytes, 0x19de4, 0x10);

        /// <summary>
        /// 0x2cee0 is 184032, the exact byte where PoolText183986Of46 stops (183986 plus 46). The
        /// two slices sit end to end without sharing a byte, so lengthening that earlier slice
        /// would run into these 8 bytes.
        /// </summary>
        internal static string PoolText184032Of8() => 
            textEncoding.GetString(encodedBytes, 0x2cee0, 8);

        internal static string PoolText105378Of34() => 
            textEncoding.GetString(encodedBytes, 0x19ba2, 0x22);

        internal static string PoolText105116Of28() => 
            textEncoding.GetString(encodedBytes, 0x19a9c, 0x1c);

        internal static string PoolText142148Of36() => 
            textEncoding.GetString(encodedBytes, 0x22b44, 0x24);

        internal static string PoolText103736Of28() => 
            textEncoding.GetString(encodedBytes, 0x19538, 0x1c);

        internal static string PoolText103114Of18() => 
            textEncoding.GetString(encodedBytes, 0x192ca, 0x12);

        internal static string PoolText101912Of30() => 
            textEncoding.GetString(encodedBytes, 0x18e18, 30);

        /// <summary>
        /// 0x20f6 is 8438, and the count is 6, so the read covers 8438 through 8443.
        /// </summary>
        internal static string PoolText8438Of6() => 
            textEncoding.GetString(encodedBytes, 0x20f6, 6);

        internal static string PoolText100786Of16() => 
            textEncoding.GetString(encodedBytes, 0x189b2, 0x10);

        internal static string PoolText100286Of14() => 
            textEncoding.GetString(encodedBytes, 0x187be, 14);

        internal static string PoolText253676Of22() => 
            textEncoding.GetString(encodedBytes, 0x3deec, 0x16);

        internal static string PoolText99470Of14() => 
            textEncoding.GetString(encodedBytes, 0x1848e, 14);

        internal static string PoolText186066Of12() => 
            textEncoding.GetString(encodedBytes, 0x2d6d2, 12);

        internal static string PoolText98552Of20() => 
            textEncoding.GetString(encodedBytes, 0x180f8, 20);

        internal static string PoolText98116Of20() => 
            textEncoding.GetString(encodedBytes, 0x17f44, 20);

        /// <summary>
        /// 0x366 is 870 and 0x16 is 22, so the read ends before 892. That is the same end as
        /// PoolText860Of32, which starts ten bytes earlier at 0x35c.
        /// </summary>
        internal static string PoolText870Of22() => 
            textEncoding.GetString(encodedBytes, 0x366, 0x16);

        internal static string PoolText97230Of28() => 
            textEncoding.GetString(encodedBytes, 0x17bce, 0x1c);

        /// <summary>
        /// 0xf2 is 242 and 0x1c is 28, giving an end of 270. PoolText232Of38 starts at 0xe8 (232),
        /// reads 38 bytes and ends on that same byte, so this slice is its last 28 bytes.
        /// </summary>
        internal static string PoolText242Of28() => 
            textEncoding.GetString(encodedBytes, 0xf2, 0x1c);

        internal static string PoolText96008Of18() => 
            textEncoding.GetString(encodedBytes, 0x17708, 0x12);

        internal static string PoolText95754Of14() => 
            textEncoding.GetString(encodedBytes, 0x1760a, 14);

        internal static string PoolText95552Of20() => 
            textEncoding.GetString(encodedBytes, 0x17540, 20);

        internal static string PoolText95242Of18() => 
            textEncoding.GetString(encodedBytes, 0x1740a, 0x12);

        internal static string PoolText95056Of22() => 
            textEncoding.GetString(encodedBytes, 0x17350, 0x16);

        internal static string PoolText94596Of28() => 
            textEncoding.GetString(encodedBytes, 0x17184, 0x1c);

        internal static string PoolText94058Of32() => 
            textEncoding.GetString(encodedBytes, 0x16f6a, 0x20);

        internal static string PoolText246902Of30() => 
            textEncoding.GetString(encodedBytes, 0x3c476, 30);

        internal static string PoolText191192Of18() => 
            textEncoding.GetString(encodedBytes, 0x2ead8, 0x12);

        internal static string PoolText92440Of12() => 
            textEncoding.GetString(encodedBytes, 0x16918, 12);

        internal static string PoolText91958Of26() => 
            textEncoding.GetString(encodedBytes, 0x16736, 0x1a);

        internal static string PoolText91636Of24() => 
            textEncoding.GetString(encodedBytes, 0x165f4, 0x18);

        internal static string PoolText91252Of26() => 
            textEncoding.GetString(encodedBytes, 0x16474, 0x1a);

        internal static string PoolText90336Of18() => 
            textEncoding.GetString(encodedBytes, 0x160e0, 0x12);

        internal static string PoolText89950Of20() => 
            textEncoding.GetString(encodedBytes, 0x15f5e, 20);

        /// <summary>
        /// 0x15016 is 86038, the start of three methods with counts 0x10 (16), 0x1a (26) and 0x26
        /// (38). This shortest one decodes bytes 86038 through 86053, which the other two also
        /// cover.
        /// </summary>
        internal static string PoolText86038Of16() => 
            textEncoding.GetString(encodedBytes, 0x15016, 0x10);

        internal static string PoolText88664Of28() => 
            textEncoding.GetString(encodedBytes, 0x15a58, 0x1c);

        /// <summary>
        /// 0x15a58 is 88664, and the count 40 is decimal. The first 0x1c (28) bytes of this slice
        /// are the ones PoolText88664Of28 reads.
        /// </summary>
        internal static string PoolText88664Of40() => 
            textEncoding.GetString(encodedBytes, 0x15a58, 40);

        internal static string PoolText87918Of28() => 
            textEncoding.GetString(encodedBytes, 0x1576e, 0x1c);

        internal static string PoolText166580Of28() => 
            textEncoding.GetString(encodedBytes, 0x28ab4, 0x1c);

        /// <summary>
        /// 0x28ab4 is 166580. This 40-byte read and the 28-byte read of PoolText166580Of28 start on
        /// the same byte, so the first 28 bytes feed both.
        /// </summary>
        internal static string PoolText166580Of40() => 
            textEncoding.GetString(encodedBytes, 0x28ab4, 40);

        /// <summary>
        /// The second of the reads at 86038: 26 bytes, ending before 86064.
        /// </summary>
        internal static string PoolText86038Of26() => 
            textEncoding.GetString(encodedBytes, 0x15016, 0x1a);

        /// <summary>
        /// The longest of the reads at 86038, 0x26 or 38 bytes, through 86075. Among the three,
        /// only this method reads bytes 86064 onward.
        /// </summary>
        internal static string PoolText86038Of38() => 
            textEncoding.GetString(encodedBytes, 0x15016, 0x26);

        internal static string PoolText84772Of16() => 
            textEncoding.GetString(encodedBytes, 0x14b24, 0x10);

        internal static string PoolText241748Of28() => 
            textEncoding.GetString(encodedBytes, 0x3b054, 0x1c);

        internal static string PoolText83564Of16() => 
            textEncoding.GetString(encodedBytes, 0x1466c, 0x10);

        /// <summary>
        /// 0x1466c is 83564. 28 bytes from there end before 83592, and PoolText83564Of16 also reads
        /// the first 16.
        /// </summary>
        internal static string PoolText83564Of28() => 
            textEncoding.GetString(encodedBytes, 0x1466c, 0x1c);

        internal static string PoolText75274Of14() => 
            textEncoding.GetString(encodedBytes, 0x1260a, 14);

        /// <summary>
        /// 0x1260a is 75274. This 26-byte read contains the 14 bytes PoolText75274Of14 returns and
        /// ends before 75300.
        /// </summary>
        internal static string PoolText75274Of26() => 
            textEncoding.GetString(encodedBytes, 0x1260a, 0x1a);

        internal static string PoolText82368Of20() => 
            textEncoding.GetString(encodedBytes, 0x141c0, 20);

        /// <summary>
        /// 0x141c0 is 82368. At 0x20 (32) bytes this read runs to 82399 and shares its first 20
        /// bytes with PoolText82368Of20.
        /// </summary>
        internal static string PoolText82368Of32() => 
            textEncoding.GetString(encodedBytes, 0x141c0, 0x20);

        internal static string PoolText230966Of32() => 
            textEncoding.GetString(encodedBytes, 0x38636, 0x20);

        internal static string PoolText81116Of14() => 
            textEncoding.GetString(encodedBytes, 0x13cdc, 14);

        internal static string PoolText80978Of24() => 
            textEncoding.GetString(encodedBytes, 0x13c52, 0x18);

        internal static string PoolText80606Of20() => 
            textEncoding.GetString(encodedBytes, 0x13ade, 20);

        internal static string PoolText46224Of22() => 
            textEncoding.GetString(encodedBytes, 0xb490, 0x16);

        internal static string PoolText79640Of20() => 
            textEncoding.GetString(encodedBytes, 0x13718, 20);

        /// <summary>
        /// 0x13718 is 79640 and 0x34 is 52, so this reads through byte 79691. PoolText79640Of20
        /// decodes only the first 20 of these bytes.
        /// </summary>
        internal static string PoolText79640Of52() => 
            textEncoding.GetString(encodedBytes, 0x13718, 0x34);

        internal static string PoolText168550Of16() => 
            textEncoding.GetString(encodedBytes, 0x29266, 0x10);

        internal static string PoolText78034Of24() => 
            textEncoding.GetString(encodedBytes, 0x130d2, 0x18);

        internal static string PoolText77744Of24() => 
            textEncoding.GetString(encodedBytes, 0x12fb0, 0x18);

        internal static string PoolText77438Of28() => 
            textEncoding.GetString(encodedBytes, 0x12e7e, 0x1c);

        internal static string PoolText76762Of24() => 
            textEncoding.GetString(encodedBytes, 0x12bda, 0x18);

        internal static string PoolText76456Of40() => 
            textEncoding.GetString(encodedBytes, 0x12aa8, 40);

        internal static string PoolText75416Of26() => 
            textEncoding.GetString(encodedBytes, 0x12698, 0x1a);

        internal static string PoolText74364Of18() => 
            textEncoding.GetString(encodedBytes, 0x1227c, 0x12);

        internal static string PoolText74126Of20() => 
            textEncoding.GetString(encodedBytes, 0x1218e, 20);

        internal static string PoolText218986Of22() => 
            textEncoding.GetString(encodedBytes, 0x3576a, 0x16);

        internal static string PoolText177756Of18() => 
            textEncoding.GetString(encodedBytes, 0x2b65c, 0x12);

        internal static string PoolText99768Of16() => 
            textEncoding.GetString(encodedBytes, 0x185b8, 0x10);

        internal static string PoolText72268Of20() => 
            textEncoding.GetString(encodedBytes, 0x11a4c, 20);

        internal static string PoolText71594Of16() => 
            textEncoding.GetString(encodedBytes, 0x117aa, 0x10);

        internal static string PoolText71262Of18() => 
            textEncoding.GetString(encodedBytes, 0x1165e, 0x12);

        internal static string PoolText71006Of16() => 
            textEncoding.GetString(encodedBytes, 0x1155e, 0x10);

        internal static string PoolText70916Of22() => 
            textEncoding.GetString(encodedBytes, 0x11504, 0x16);

        internal static string PoolText70672Of12() => 
            textEncoding.GetString(encodedBytes, 0x11410, 12);

        internal static string PoolText70422Of20() => 
            textEncoding.GetString(encodedBytes, 0x11316, 20);

        internal static string PoolText70160Of22() => 
            textEncoding.GetString(encodedBytes, 0x11210, 0x16);

        internal static string PoolText68850Of20() => 
            textEncoding.GetString(encodedBytes, 0x10cf2, 20);

        /// <summary>
        /// 0x10cf2 is 68850. This 52-byte read and the 20-byte read of PoolText68850Of20 share
        /// bytes 68850 through 68869.
        /// </summary>
        internal static string PoolText68850Of52() => 
            textEncoding.GetString(encodedBytes, 0x10cf2, 0x34);

        internal static string PoolText68004Of16() => 
            textEncoding.GetString(encodedBytes, 0x109a4, 0x10);

        internal static string PoolText67532Of24() => 
            textEncoding.GetString(encodedBytes, 0x107cc, 0x18);

        internal static string PoolText67012Of24() => 
            textEncoding.GetString(encodedBytes, 0x105c4, 0x18);

        internal static string PoolText66672Of28() => 
            textEncoding.GetString(encodedBytes, 0x10470, 0x1c);

        internal static string PoolText66058Of24() => 
            textEncoding.GetString(encodedBytes, 0x1020a, 0x18);

        internal static string PoolText65846Of40() => 
            textEncoding.GetString(encodedBytes, 0x10136, 40);

        internal static string PoolText158486Of26() => 
            textEncoding.GetString(encodedBytes, 0x26b16, 0x1a);

        internal static string PoolText64006Of40() => 
            textEncoding.GetString(encodedBytes, 0xfa06, 40);

        internal static string PoolText291288Of18() => 
            textEncoding.GetString(encodedBytes, 0x471d8, 0x12);

        internal static string PoolText63054Of20() => 
            textEncoding.GetString(encodedBytes, 0xf64e, 20);

        internal static string PoolText62818Of22() => 
            textEncoding.GetString(encodedBytes, 0xf562, 0x16);

        internal static string PoolText62420Of18() => 
            textEncoding.GetString(encodedBytes, 0xf3d4, 0x12);

        internal static string PoolText97454Of28() => 
            textEncoding.GetString(encodedBytes, 0x17cae, 0x1c);

        internal static string PoolText61308Of26() => 
            textEncoding.GetString(encodedBytes, 0xef7c, 0x1a);

        internal static string PoolText60814Of28() => 
            textEncoding.GetString(encodedBytes, 0xed8e, 0x1c);

        internal static string PoolText59070Of16() => 
            textEncoding.GetString(encodedBytes, 0xe6be, 0x10);

        internal static string PoolText58702Of34() => 
            textEncoding.GetString(encodedBytes, 0xe54e, 0x22);

        internal static string PoolText58174Of12() => 
            textEncoding.GetString(encodedBytes, 0xe33e, 12);

        internal static string PoolText73588Of18() => 
            textEncoding.GetString(encodedBytes, 0x11f74, 0x12);

        internal static string PoolText57066Of12() => 
            textEncoding.GetString(encodedBytes, 0xdeea, 12);

        internal static string PoolText56884Of12() => 
            textEncoding.GetString(encodedBytes, 0xde34, 12);

        internal static string PoolText56772Of18() => 
            textEncoding.GetString(encodedBytes, 0xddc4, 0x12);

        internal static string PoolText56584Of28() => 
            textEncoding.GetString(encodedBytes, 0xdd08, 0x1c);

        internal static string PoolText199120Of32() => 
            textEncoding.GetString(encodedBytes, 0x309d0, 0x20);

        internal static string PoolText141222Of30() => 
            textEncoding.GetString(encodedBytes, 0x227a6, 30);

        internal static string PoolText55118Of20() => 
            textEncoding.GetString(encodedBytes, 0xd74e, 20);

        internal static string PoolText54804Of20() => 
            textEncoding.GetString(encodedBytes, 0xd614, 20);

        internal static string PoolText54550Of20() => 
            textEncoding.GetString(encodedBytes, 0xd516, 20);

        internal static string PoolText54324Of20() => 
            textEncoding.GetString(encodedBytes, 0xd434, 20);

        internal static string PoolText53532Of30() => 
            textEncoding.GetString(encodedBytes, 0xd11c, 30);

        internal static string PoolText53046Of26() => 
            textEncoding.GetString(encodedBytes, 0xcf36, 0x1a);

        internal static string PoolText52706Of24() => 
            textEncoding.GetString(encodedBytes, 0xcde2, 0x18);

        /// <summary>
        /// 0xf63c is 63036, and the read stops before 63054. That is where PoolText63054Of20 starts
        /// at 0xf64e, so the two ranges touch but share no byte.
        /// </summary>
        internal static string PoolText63036Of18() => 
            textEncoding.GetString(encodedBytes, 0xf63c, 0x12);

        internal static string PoolText51798Of12() => 
            textEncoding.GetString(encodedBytes, 0xca56, 12);

        internal static string PoolText51608Of16() => 
            textEncoding.GetString(encodedBytes, 0xc998, 0x10);

        internal static string PoolText51328Of14() => 
            textEncoding.GetString(encodedBytes, 0xc880, 14);

        internal static string PoolText50950Of22() => 
            textEncoding.GetString(encodedBytes, 0xc706, 0x16);

        internal static string PoolText50106Of24() => 
            textEncoding.GetString(encodedBytes, 0xc3ba, 0x18);

        internal static string PoolText49620Of8() => 
            textEncoding.GetString(encodedBytes, 0xc1d4, 8);

        internal static string PoolText90240Of20() => 
            textEncoding.GetString(encodedBytes, 0x16080, 20);

        internal static string PoolText49302Of20() => 
            textEncoding.GetString(encodedBytes, 0xc096, 20);

        internal static string PoolText48966Of20() => 
            textEncoding.GetString(encodedBytes, 0xbf46, 20);

        internal static string PoolText295664Of20() => 
            textEncoding.GetString(encodedBytes, 0x482f0, 20);

        /// <summary>
        /// 0xbcaa is 48298 and 0x24 is 36, so the read covers 48298 through 48333.
        /// </summary>
        internal static string PoolText48298Of36() => 
            textEncoding.GetString(encodedBytes, 0xbcaa, 0x24);

        internal static string PoolText47402Of36() => 
            textEncoding.GetString(encodedBytes, 0xb92a, 0x24);

        internal static string PoolText46716Of24() => 
            textEncoding.GetString(encodedBytes, 0xb67c, 0x18);

        internal static string PoolText46322Of36() => 
            textEncoding.GetString(encodedBytes, 0xb4f2, 0x24);

        internal static string PoolText271682Of42() => 
            textEncoding.GetString(encodedBytes, 0x42542, 0x2a);

        internal static string PoolText44298Of30() => 
            textEncoding.GetString(encodedBytes, 0xad0a, 30);

        internal static string PoolText242694Of16() => 
            textEncoding.GetString(encodedBytes, 0x3b406, 0x10);

        internal static string PoolText42696Of20() => 
            textEncoding.GetString(encodedBytes, 0xa6c8, 20);

        internal static string PoolText42310Of24() => 
            textEncoding.GetString(encodedBytes, 0xa546, 0x18);

        internal static string PoolText28836Of14() => 
            textEncoding.GetString(encodedBytes, 0x70a4, 14);

        internal static string PoolText41712Of22() => 
            textEncoding.GetString(encodedBytes, 0xa2f0, 0x16);

        internal static string PoolText255624Of22() => 
            textEncoding.GetString(encodedBytes, 0x3e688, 0x16);

        internal static string PoolText40828Of22() => 
            textEncoding.GetString(encodedBytes, 0x9f7c, 0x16);

        internal static string PoolText40450Of32() => 
            textEncoding.GetString(encodedBytes, 0x9e02, 0x20);

        internal static string PoolText39848Of36() => 
            textEncoding.GetString(encodedBytes, 0x9ba8, 0x24);

        internal static string PoolText39116Of34() => 
            textEncoding.GetString(encodedBytes, 0x98cc, 0x22);

        internal static string PoolText38498Of42() => 
            textEncoding.GetString(encodedBytes, 0x9662, 0x2a);

        internal static string PoolText207768Of34() => 
            textEncoding.GetString(encodedBytes, 0x32b98, 0x22);

        internal static string PoolText37206Of34() => 
            textEncoding.GetString(encodedBytes, 0x9156, 0x22);

        internal static string PoolText36826Of16() => 
            textEncoding.GetString(encodedBytes, 0x8fda, 0x10);

        internal static string PoolText53592Of24() => 
            textEncoding.GetString(encodedBytes, 0xd158, 0x18);

        internal static string PoolText36072Of10() => 
            textEncoding.GetString(encodedBytes, 0x8ce8, 10);

        internal static string PoolText185750Of18() => 
            textEncoding.GetString(encodedBytes, 0x2d596, 0x12);

        internal static string PoolText34682Of20() => 
            textEncoding.GetString(encodedBytes, 0x877a, 20);

        internal static string PoolText34464Of20() => 
            textEncoding.GetString(encodedBytes, 0x86a0, 20);

        internal static string PoolText34218Of22() => 
            textEncoding.GetString(encodedBytes, 0x85aa, 0x16);

        /// <summary>
        /// 0x139e is 5022. This read takes 10 bytes and PoolText5022Of22 takes 22 from the same
        /// start, so the first 10 bytes feed both.
        /// </summary>
        internal static string PoolText5022Of10() => 
            textEncoding.GetString(encodedBytes, 0x139e, 10);

        internal static string PoolText32952Of22() => 
            textEncoding.GetString(encodedBytes, 0x80b8, 0x16);

        /// <summary>
        /// 0x80b8 is 32952, and 0x22 (34) bytes reach 32985. The 22 bytes that PoolText32952Of22
        /// reads lie at the front of this slice.
        /// </summary>
        internal static string PoolText32952Of34() => 
            textEncoding.GetString(encodedBytes, 0x80b8, 0x22);

        internal static string PoolText5022Of22() => 
            textEncoding.GetString(encodedBytes, 0x139e, 0x16);

        internal static string PoolText127764Of22() => 
            textEncoding.GetString(encodedBytes, 0x1f314, 0x16);

        internal static string PoolText220178Of42() => 
            textEncoding.GetString(encodedBytes, 0x35c12, 0x2a);

        internal static string PoolText26508Of22() => 
            textEncoding.GetString(encodedBytes, 0x678c, 0x16);

        internal static string PoolText103882Of38() => 
            textEncoding.GetString(encodedBytes, 0x195ca, 0x26);

        internal static string PoolText29882Of28() => 
            textEncoding.GetString(encodedBytes, 0x74ba, 0x1c);

        internal static string PoolText28102Of38() => 
            textEncoding.GetString(encodedBytes, 0x6dc6, 0x26);

        internal static string PoolText209250Of44() => 
            textEncoding.GetString(encodedBytes, 0x33162, 0x2c);

        /// <summary>
        /// 0x6dc6 is 28102 and 0x36 is 54, so this read runs through 28155 and includes all 38
        /// bytes PoolText28102Of38 decodes.
        /// </summary>
        internal static string PoolText28102Of54() => 
            textEncoding.GetString(encodedBytes, 0x6dc6, 0x36);

        internal static string PoolText26508Of34() => 
            textEncoding.GetString(encodedBytes, 0x678c, 0x22);

        /// <summary>
        /// The count 50 is written in decimal, while the other reads at 0x678c use 0x16 and 0x22.
        /// All three start at 26508, and at 50 bytes this one reaches 26558, the end it shares with
        /// PoolText26540Of18.
        /// </summary>
        internal static string PoolText26508Of50() => 
            textEncoding.GetString(encodedBytes, 0x678c, 50);

        internal static string PoolText25646Of14() => 
            textEncoding.GetString(encodedBytes, 0x642e, 14);

        internal static string PoolText149580Of20() => 
            textEncoding.GetString(encodedBytes, 0x2484c, 20);

        internal static string PoolText113374Of20() => 
            textEncoding.GetString(encodedBytes, 0x1bade, 20);

        internal static string PoolText75576Of20() => 
            textEncoding.GetString(encodedBytes, 0x12738, 20);

        internal static string PoolText24664Of12() => 
            textEncoding.GetString(encodedBytes, 0x6058, 12);

        internal static string PoolText11066Of18() => 
            textEncoding.GetString(encodedBytes, 0x2b3a, 0x12);

        internal static string PoolText23472Of26() => 
            textEncoding.GetString(encodedBytes, 0x5bb0, 0x1a);

        internal static string PoolText23156Of16() => 
            textEncoding.GetString(encodedBytes, 0x5a74, 0x10);

        internal static string PoolText262350Of18() => 
            textEncoding.GetString(encodedBytes, 0x400ce, 0x12);

        internal static string PoolText22308Of18() => 
            textEncoding.GetString(encodedBytes, 0x5724, 0x12);

        internal static string PoolText22030Of22() => 
            textEncoding.GetString(encodedBytes, 0x560e, 0x16);

        internal static string PoolText21576Of28() => 
            textEncoding.GetString(encodedBytes, 0x5448, 0x1c);

        internal static string PoolText20966Of24() => 
            textEncoding.GetString(encodedBytes, 0x51e6, 0x18);

        internal static string PoolText17814Of36() => 
            textEncoding.GetString(encodedBytes, 0x4596, 0x24);

        internal static string PoolText17038Of32() => 
            textEncoding.GetString(encodedBytes, 0x428e, 0x20);

        internal static string PoolText16480Of38() => 
            textEncoding.GetString(encodedBytes, 0x4060, 0x26);

        internal static string PoolText15926Of26() => 
            textEncoding.GetString(encodedBytes, 0x3e36, 0x1a);

        internal static string PoolText15582Of32() => 
            textEncoding.GetString(encodedBytes, 0x3cde, 0x20);

        internal static string PoolText14970Of24() => 
            textEncoding.GetString(encodedBytes, 0x3a7a, 0x18);

        internal static string PoolText14522Of14() => 
            textEncoding.GetString(encodedBytes, 0x38ba, 14);

        internal static string PoolText14366Of14() => 
            textEncoding.GetString(encodedBytes, 0x381e, 14);

        internal static string PoolText14014Of20() => 
            textEncoding.GetString(encodedBytes, 0x36be, 20);

        internal static string PoolText11746Of20() => 
            textEncoding.GetString(encodedBytes, 0x2de2, 20);

        internal static string PoolText11438Of24() => 
            textEncoding.GetString(encodedBytes, 0x2cae, 0x18);

        internal static string PoolText11136Of16() => 
            textEncoding.GetString(encodedBytes, 0x2b80, 0x10);

        internal static string PoolText11020Of38() => 
            textEncoding.GetString(encodedBytes, 0x2b0c, 0x26);

        internal static string PoolText9590Of28() => 
            textEncoding.GetString(encodedBytes, 0x2576, 0x1c);

        internal static string PoolText9208Of18() => 
            textEncoding.GetString(encodedBytes, 0x23f8, 0x12);

        /// <summary>
        /// 0x228e is 8846 and 0x26 is 38, so the read ends before 8884. Its last 20 bytes are the
        /// ones PoolText8864Of20 decodes.
        /// </summary>
        internal static string PoolText8846Of38() => 
            textEncoding.GetString(encodedBytes, 0x228e, 0x26);

        internal static string PoolText7962Of12() => 
            textEncoding.GetString(encodedBytes, 0x1f1a, 12);

        internal static string PoolText7856Of20() => 
            textEncoding.GetString(encodedBytes, 0x1eb0, 20);

        internal static string PoolText7580Of20() => 
            textEncoding.GetString(encodedBytes, 0x1d9c, 20);

        internal static string PoolText7242Of18() => 
            textEncoding.GetString(encodedBytes, 0x1c4a, 0x12);

        internal static string PoolText6844Of28() => 
            textEncoding.GetString(encodedBytes, 0x1abc, 0x1c);

        internal static string PoolText6356Of32() => 
            textEncoding.GetString(encodedBytes, 0x18d4, 0x20);

        internal static string PoolText5710Of20() => 
            textEncoding.GetString(encodedBytes, 0x164e, 20);

        internal static string PoolText5404Of30() => 
            textEncoding.GetString(encodedBytes, 0x151c, 30);

        internal static string PoolText4984Of22() => 
            textEncoding.GetString(encodedBytes, 0x1378, 0x16);

        internal static string PoolText4236Of20() => 
            textEncoding.GetString(encodedBytes, 0x108c, 20);

        /// <summary>
        /// 0x108c is 4236. This method reads 38 bytes and PoolText4236Of20 reads 20 from the same
        /// start, so bytes 4236 through 4255 serve both.
        /// </summary>
        internal static string PoolText4236Of38() => 
            textEncoding.GetString(encodedBytes, 0x108c, 0x26);

        internal static string PoolText3436Of28() => 
            textEncoding.GetString(encodedBytes, 0xd6c, 0x1c);

        internal static string PoolText2834Of22() => 
            textEncoding.GetString(encodedBytes, 0xb12, 0x16);

        internal static string PoolText2530Of32() => 
            textEncoding.GetString(encodedBytes, 0x9e2, 0x20);

        internal static string PoolText1318Of38() => 
            textEncoding.GetString(encodedBytes, 0x526, 0x26);

        /// <summary>
        /// 0x35c is 860 and 0x20 is 32. The slice ends before 892, and its last 22 bytes are the
        /// ones PoolText870Of22 decodes.
        /// </summary>
        internal static string PoolText860Of32() => 
            textEncoding.GetString(encodedBytes, 0x35c, 0x20);

        /// <summary>
        /// 0xe8 is 232 and 0x26 is 38, so the slice ends before 270. Its last 28 bytes are the ones
        /// PoolText242Of28 reads.
        /// </summary>
        internal static string PoolText232Of38() => 
            textEncoding.GetString(encodedBytes, 0xe8, 0x26);

        /// <summary>
        /// 0x48eaa is 298666, the highest start offset in this group. With 0x1c (28) bytes the read
        /// ends before 298694, so encodedBytes must hold at least 298694 bytes for every method
        /// here to stay in range.
        /// </summary>
        internal static string PoolText298666Of28() => 
            textEncoding.GetString(encodedBytes, 0x48eaa, 0x1c);

        internal static string PoolText298052Of38() => 
            textEncoding.GetString(encodedBytes, 0x48c44, 0x26);

        internal static string PoolText297570Of44() => 
            textEncoding.GetString(encodedBytes, 0x48a62, 0x2c);

        internal static string PoolText296730Of32() => 
            textEncoding.GetString(encodedBytes, 0x4871a, 0x20);

        internal static string PoolText163538Of24() => 
            textEncoding.GetString(encodedBytes, 0x27ed2, 0x18);

        internal static string PoolText295976Of32() => 
            textEncoding.GetString(encodedBytes, 0x48428, 0x20);

        internal static string PoolText62184Of34() => 
            textEncoding.GetString(encodedBytes, 0xf2e8, 0x22);

        internal static string PoolText294876Of36() => 
            textEncoding.GetString(encodedBytes, 0x47fdc, 0x24);

        internal static string PoolText294322Of16() => 
            textEncoding.GetString(encodedBytes, 0x47db2, 0x10);

        internal static string PoolText25378Of20() => 
            textEncoding.GetString(encodedBytes, 0x6322, 20);

        internal static string PoolText158760Of24() => 
            textEncoding.GetString(encodedBytes, 0x26c28, 0x18);

        internal static string PoolText293216Of24() => 
            textEncoding.GetString(encodedBytes, 0x47960, 0x18);

        internal static string PoolText292900Of24() => 
            textEncoding.GetString(encodedBytes, 0x47824, 0x18);

        /// <summary>
        /// 0x6322 is 25378. This 32-byte read ends before 25410 and begins with the 20 bytes
        /// PoolText25378Of20 decodes.
        /// </summary>
        internal static string PoolText25378Of32() => 
            textEncoding.GetString(encodedBytes, 0x6322, 0x20);

        internal static string PoolText292096Of44() => 
            textEncoding.GetString(encodedBytes, 0x47500, 0x2c);

        /// <summary>
        /// 0x2ceb2 is 183986 and 0x2e is 46, so the read stops just before 184032, the first byte
        /// of PoolText184032Of8.
        /// </summary>
        internal static string PoolText183986Of46() => 
            textEncoding.GetString(encodedBytes, 0x2ceb2, 0x2e);

        internal static string PoolText101624Of40() => 
            textEncoding.GetString(encodedBytes, 0x18cf8, 40);

        internal static string PoolText121566Of22() => 
            textEncoding.GetString(encodedBytes, 0x1dade, 0x16);

        internal static string PoolText288840Of26() => 
            textEncoding.GetString(encodedBytes, 0x46848, 0x1a);

        internal static string PoolText288194Of26() => 
            textEncoding.GetString(encodedBytes, 0x465c2, 0x1a);

        internal static string PoolText287812Of26() => 
            textEncoding.GetString(encodedBytes, 0x46444, 0x1a);

        internal static string PoolText138318Of34() => 
            textEncoding.GetString(encodedBytes, 0x21c4e, 0x22);

        internal static string PoolText286852Of46() => 
            textEncoding.GetString(encodedBytes, 0x46084, 0x2e);

        internal static string PoolText286188Of48() => 
            textEncoding.GetString(encodedBytes, 0x45dec, 0x30);

        /// <summary>
        /// 0x1dade is 121566. This 42-byte read covers the 22 bytes PoolText121566Of22 decodes plus
        /// 20 more, through 121607.
        /// </summary>
        internal static string PoolText121566Of42() => 
            textEncoding.GetString(encodedBytes, 0x1dade, 0x2a);

        internal static string PoolText41924Of20() => 
            textEncoding.GetString(encodedBytes, 0xa3c4, 20);

        internal static string PoolText283872Of24() => 
            textEncoding.GetString(encodedBytes, 0x454e0, 0x18);

        internal static string PoolText283396Of24() => 
            textEncoding.GetString(encodedBytes, 0x45304, 0x18);

        internal static string PoolText282736Of24() => 
            textEncoding.GetString(encodedBytes, 0x45070, 0x18);

        /// <summary>
        /// 0xa3c4 is 41924, and 0x20 is 32 bytes. PoolText41924Of20 also reads the first 20 of
        /// them.
        /// </summary>
        internal static string PoolText41924Of32() => 
            textEncoding.GetString(encodedBytes, 0xa3c4, 0x20);

        internal static string PoolText278382Of44() => 
            textEncoding.GetString(encodedBytes, 0x43f6e, 0x2c);

        internal static string PoolText277644Of46() => 
            textEncoding.GetString(encodedBytes, 0x43c8c, 0x2e);

        internal static string PoolText276684Of40() => 
            textEncoding.GetString(encodedBytes, 0x438cc, 40);

        /// <summary>
        /// 0x372fa is 226042 and the count is 8, one of the shortest reads here, covering 226042
        /// through 226049.
        /// </summary>
        internal static string PoolText226042Of8() => 
            textEncoding.GetString(encodedBytes, 0x372fa, 8);

        /// <summary>
        /// 0x244e6 is 148710, and 18 bytes take the read to 148728, the same end as
        /// PoolText148708Of20. So this string comes from that slice without its first two bytes.
        /// </summary>
        internal static string PoolText148710Of18() => 
            textEncoding.GetString(encodedBytes, 0x244e6, 0x12);

        internal static string PoolText202640Of22() => 
            textEncoding.GetString(encodedBytes, 0x31790, 0x16);

        internal static string PoolText275360Of16() => 
            textEncoding.GetString(encodedBytes, 0x433a0, 0x10);

        internal static string PoolText26462Of14() => 
            textEncoding.GetString(encodedBytes, 0x675e, 14);

        internal static string PoolText274886Of22() => 
            textEncoding.GetString(encodedBytes, 0x431c6, 0x16);

        internal static string PoolText274606Of18() => 
            textEncoding.GetString(encodedBytes, 0x430ae, 0x12);

        internal static string PoolText274276Of20() => 
            textEncoding.GetString(encodedBytes, 0x42f64, 20);

        internal static string PoolText285600Of18() => 
            textEncoding.GetString(encodedBytes, 0x45ba0, 0x12);

        /// <summary>
        /// The shortest read in this group: 4 bytes at 0x58e, which is 1422, covering 1422 through
        /// 1425.
        /// </summary>
        internal static string PoolText1422Of4() => 
            textEncoding.GetString(encodedBytes, 0x58e, 4);

        internal static string PoolText162156Of28() => 
            textEncoding.GetString(encodedBytes, 0x2796c, 0x1c);

        internal static string PoolText272782Of28() => 
            textEncoding.GetString(encodedBytes, 0x4298e, 0x1c);

        internal static string PoolText190582Of16() => 
            textEncoding.GetString(encodedBytes, 0x2e876, 0x10);

        /// <summary>
        /// 0x2e876 is 190582. This method reads 28 bytes where PoolText190582Of16 reads 16 from the
        /// same start, so bytes 190582 to 190597 feed both.
        /// </summary>
        internal static string PoolText190582Of28() => 
            textEncoding.GetString(encodedBytes, 0x2e876, 0x1c);

        internal static string PoolText32746Of30() => 
            textEncoding.GetString(encodedBytes, 0x7fea, 30);

        internal static string PoolText120310Of18() => 
            textEncoding.GetString(encodedBytes, 0x1d5f6, 0x12);

        internal static string PoolText270956Of16() => 
            textEncoding.GetString(encodedBytes, 0x4226c, 0x10);

        /// <summary>
        /// 0x41fbe is 270270, and the count 40 is decimal. PoolText269570Of40 starts 700 bytes
        /// earlier, so the two 40-byte slices do not touch.
        /// </summary>
        internal static string PoolText270270Of40() => 
            textEncoding.GetString(encodedBytes, 0x41fbe, 40);

        internal static string PoolText269570Of40() => 
            textEncoding.GetString(encodedBytes, 0x41d02, 40);

        internal static string PoolText119432Of28() => 
            textEncoding.GetString(encodedBytes, 0x1d288, 0x1c);

        /// <summary>
        /// 0xc58e is 50574 and 0x30 is 48, so the read spans 50574 through 50621.
        /// </summary>
        internal static string PoolText50574Of48() => 
            textEncoding.GetString(encodedBytes, 0xc58e, 0x30);

        /// <summary>
        /// 0x414fa is 267514 and 0x36 is 54, one of three 54-byte reads, the largest count used
        /// here. The slice spans 267514 through 267567.
        /// </summary>
        internal static string PoolText267514Of54() => 
            textEncoding.GetString(encodedBytes, 0x414fa, 0x36);

        internal static string PoolText124630Of44() => 
            textEncoding.GetString(encodedBytes, 0x1e6d6, 0x2c);

        internal static string PoolText119174Of32() => 
            textEncoding.GetString(encodedBytes, 0x1d186, 0x20);

        /// <summary>
        /// 0x456b0 is 284336, and 20 bytes take the read up to 284356.
        /// </summary>
        internal static string PoolText284336Of20() => 
            textEncoding.GetString(encodedBytes, 0x456b0, 20);

        internal static string PoolText265864Of42() => 
            textEncoding.GetString(encodedBytes, 0x40e88, 0x2a);

        internal static string PoolText146962Of30() => 
            textEncoding.GetString(encodedBytes, 0x23e12, 30);

        internal static string PoolText264742Of30() => 
            textEncoding.GetString(encodedBytes, 0x40a26, 30);

        internal static string PoolText264124Of20() => 
            textEncoding.GetString(encodedBytes, 0x407bc, 20);

        /// <summary>
        /// 0x407bc is 264124. The 38-byte read here and the 20-byte read of PoolText264124Of20
        /// share their first 20 bytes.
        /// </summary>
        internal static string PoolText264124Of38() => 
            textEncoding.GetString(encodedBytes, 0x407bc, 0x26);

        internal static string PoolText262890Of30() => 
            textEncoding.GetString(encodedBytes, 0x402ea, 30);

        internal static string PoolText193342Of16() => 
            textEncoding.GetString(encodedBytes, 0x2f33e, 0x10);

        /// <summary>
        /// 0x40084 is 262276 and 0x18 is 24, so the read ends before 262300. PoolText262350Of18 at
        /// 0x400ce (262350) begins 50 bytes later, so neither of these two reads the bytes between
        /// them.
        /// </summary>
        internal static string PoolText262276Of24() => 
            textEncoding.GetString(encodedBytes, 0x40084, 0x18);
    }
}

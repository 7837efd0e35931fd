/*
 * Fills static dictionaries that map strings returned by StringTable methods to numeric codes;
 * every code added in the three builders here lies between 0 and 255. BuildPdfDocEncodingTable and
 * BuildWinAnsiEncodingTable each store a fresh dictionary in their field and fill it. The two
 * tables share most keys but give a group of them different codes. The nameToCode and
 * symbolNameToCode tables are reached through GetNameToCodeTable and GetSymbolCodeTable. Each
 * getter builds its table on first use under double-checked locking on the shared syncRoot, then
 * returns that same instance on every later call. Every builder here uses Add, so a repeated or
 * null key throws during the build rather than overwriting an entry.
 */
namespace App.Text {
    using System.Collections.Generic;
    
    
    internal static partial class GlyphCodeTables {
        
        private static System.Collections.Generic.Dictionary<string, uint> nameToCodeTableA;
        
        private static System.Collections.Generic.Dictionary<uint, string> codeToNameTableA;
        
        private static System.Collections.Generic.Dictionary<uint, string> codeToNameTableB;
        
        /// <summary>
        /// Set by BuildPdfDocEncodingTable to a new dictionary of 229 entries and null until that
        /// method runs; unlike symbolNameToCode it is assigned before its entries are added.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, uint> pdfDocNameToCode;
        
        /// <summary>
        /// Set by BuildWinAnsiEncodingTable to a new dictionary of 215 entries and null until that
        /// method runs; like pdfDocNameToCode it is assigned first and filled afterwards.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, uint> winAnsiNameToCode;
        
        private static System.Collections.Generic.Dictionary<uint, string> codeToNameTableC;
        
        private static System.Collections.Generic.Dictionary<string, uint> nameToCodeTableB;
        
        /// <summary>
        /// Null until the first GetNameToCodeTable call runs BuildNameToCodeTable. The getter reads
        /// this field once without the lock and uses a non-null value as it is, so the field should
        /// only be given a table that is already complete.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, uint> nameToCode;
        
        private static System.Collections.Generic.Dictionary<uint, string> codeToNameTableD;
        
        /// <summary>
        /// Null until the first GetSymbolCodeTable call; BuildSymbolEncodingTable assigns it once,
        /// only after all 189 entries are in place.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, uint> symbolNameToCode;
        
        private static System.Collections.Generic.Dictionary<uint, string> codeToNameTableE;
        
        private static System.Collections.Generic.Dictionary<string, uint> nameToCodeTableC;
        
        private static System.Collections.Generic.Dictionary<uint, string> codeToNameTableF;
        
        private static System.Collections.Generic.Dictionary<string, bool> glyphNameFlags;
        
        /// <summary>
        /// Adds 229 key/code pairs in an order unrelated to code value. Codes go as low as 0 and
        /// include 24 through 31, which the WinAnsi table never uses. Several keys shared with
        /// BuildWinAnsiEncodingTable carry other codes here: qzu maps to 150 here and to 140 there.
        /// Calling it again discards the previous dictionary and builds a new one. It takes no lock
        /// of its own.
        /// </summary>
        private static void BuildPdfDocEncodingTable() {
            // The field points at this dictionary before any entry exists, so it is only complete
            // once the method returns; if an Add throws, the field keeps the partly filled table.
            // No comparer is passed, so keys are matched by the default ordinal, case-sensitive
            // string comparison.
            pdfDocNameToCode = new System.Collections.Generic.Dictionary<string, uint>();
            // The only entry with code 0 in any of these tables; BuildWinAnsiEncodingTable has no
            // entry for this key.
            pdfDocNameToCode.Add(StringTable.ώ(), 0u);
            pdfDocNameToCode.Add(StringTable.Ч(), 65u);
            pdfDocNameToCode.Add(StringTable.qyo(), 198u);
            pdfDocNameToCode.Add(StringTable.rat(), 193u);
            pdfDocNameToCode.Add(StringTable.rar(), 194u);
            pdfDocNameToCode.Add(StringTable.җ(), 196u);
            pdfDocNameToCode.Add(StringTable.qzr(), 192u);
            pdfDocNameToCode.Add(StringTable.Қ(), 197u);
            pdfDocNameToCode.Add(StringTable.qzs(), 195u);
            pdfDocNameToCode.Add(StringTable.Ц(), 66u);
            pdfDocNameToCode.Add(StringTable.zob(), 67u);
            pdfDocNameToCode.Add(StringTable.қ(), 199u);
            pdfDocNameToCode.Add(StringTable.Ш(), 68u);
            pdfDocNameToCode.Add(StringTable.Щ(), 69u);
            pdfDocNameToCode.Add(StringTable.Ҝ(), 201u);
            pdfDocNameToCode.Add(StringTable.ras(), 202u);
            pdfDocNameToCode.Add(StringTable.rau(), 203u);
            pdfDocNameToCode.Add(StringTable.rav(), 200u);
            pdfDocNameToCode.Add(StringTable.rbz(), 208u);
            // This key gets 160 here and in BuildSymbolEncodingTable, but 128 in
            // BuildWinAnsiEncodingTable, so the code returned for it depends on which table is
            // consulted.
            pdfDocNameToCode.Add(StringTable.ReadSegment_183868_8(), 160u);
            pdfDocNameToCode.Add(StringTable.Ъ(), 70u);
            pdfDocNameToCode.Add(StringTable.Ы(), 71u);
            pdfDocNameToCode.Add(StringTable.Ь(), 72u);
            pdfDocNameToCode.Add(StringTable.Э(), 73u);
            pdfDocNameToCode.Add(StringTable.raw(), 205u);
            pdfDocNameToCode.Add(StringTable.rax(), 206u);
            pdfDocNameToCode.Add(StringTable.ray(), 207u);
            pdfDocNameToCode.Add(StringTable.raz(), 204u);
            pdfDocNameToCode.Add(StringTable.Ю(), 74u);
            pdfDocNameToCode.Add(StringTable.Я(), 75u);
            pdfDocNameToCode.Add(StringTable.а(), 76u);
            // rbs has no WinAnsi entry; the WinAnsi table gives code 149 to qyf instead, and qyf
            // maps to 128 here.
            pdfDocNameToCode.Add(StringTable.rbs(), 149u);
            pdfDocNameToCode.Add(StringTable.б(), 77u);
            pdfDocNameToCode.Add(StringTable.в(), 78u);
            pdfDocNameToCode.Add(StringTable.ҝ(), 209u);
            pdfDocNameToCode.Add(StringTable.г(), 79u);
            // Several keys shared with the WinAnsi table take different codes between 128 and 160
            // in the two tables: qzu 150 against 140, rbu 151 against 138, raf 152 against 159,
            // rbw 153 against 142.
            pdfDocNameToCode.Add(StringTable.qzu(), 150u);
            pdfDocNameToCode.Add(StringTable.rba(), 211u);
            pdfDocNameToCode.Add(StringTable.rbb(), 212u);
            pdfDocNameToCode.Add(StringTable.Ң(), 214u);
            pdfDocNameToCode.Add(StringTable.rbd(), 210u);
            pdfDocNameToCode.Add(StringTable.qyp(), 216u);
            pdfDocNameToCode.Add(StringTable.qzt(), 213u);
            pdfDocNameToCode.Add(StringTable.д(), 80u);
            pdfDocNameToCode.Add(StringTable.е(), 81u);
            pdfDocNameToCode.Add(StringTable.ж(), 82u);
            pdfDocNameToCode.Add(StringTable.з(), 83u);
            pdfDocNameToCode.Add(StringTable.rbu(), 151u);
            pdfDocNameToCode.Add(StringTable.и(), 84u);
            pdfDocNameToCode.Add(StringTable.rcd(), 222u);
            pdfDocNameToCode.Add(StringTable.й(), 85u);
            pdfDocNameToCode.Add(StringTable.rbe(), 218u);
            pdfDocNameToCode.Add(StringTable.rbf(), 219u);
            pdfDocNameToCode.Add(StringTable.ң(), 220u);
            pdfDocNameToCode.Add(StringTable.rbg(), 217u);
            pdfDocNameToCode.Add(StringTable.к(), 86u);
            pdfDocNameToCode.Add(StringTable.л(), 87u);
            pdfDocNameToCode.Add(StringTable.м(), 88u);
            pdfDocNameToCode.Add(StringTable.н(), 89u);
            pdfDocNameToCode.Add(StringTable.rcb(), 221u);
            pdfDocNameToCode.Add(StringTable.raf(), 152u);
            pdfDocNameToCode.Add(StringTable.о(), 90u);
            pdfDocNameToCode.Add(StringTable.rbw(), 153u);
            pdfDocNameToCode.Add(StringTable.ч(), 97u);
            pdfDocNameToCode.Add(StringTable.Ү(), 225u);
            pdfDocNameToCode.Add(StringTable.Ұ(), 226u);
            pdfDocNameToCode.Add(StringTable.qyl(), 180u);
            pdfDocNameToCode.Add(StringTable.ұ(), 228u);
            pdfDocNameToCode.Add(StringTable.qze(), 230u);
            pdfDocNameToCode.Add(StringTable.ү(), 224u);
            pdfDocNameToCode.Add(StringTable.Љ(), 38u);
            pdfDocNameToCode.Add(StringTable.ҳ(), 229u);
            pdfDocNameToCode.Add(StringTable.т(), 94u);
            pdfDocNameToCode.Add(StringTable.Җ(), 126u);
            // Code 42 goes to this key here, while the WinAnsi table gives 42 to Ў and has no
            // entry for this key at all.
            pdfDocNameToCode.Add(StringTable.ReadSegment_161758_14(), 42u);
            pdfDocNameToCode.Add(StringTable.Ф(), 64u);
            pdfDocNameToCode.Add(StringTable.Ҳ(), 227u);
            pdfDocNameToCode.Add(StringTable.ц(), 98u);
            pdfDocNameToCode.Add(StringTable.р(), 92u);
            pdfDocNameToCode.Add(StringTable.Ғ(), 124u);
            pdfDocNameToCode.Add(StringTable.ґ(), 123u);
            pdfDocNameToCode.Add(StringTable.ғ(), 125u);
            pdfDocNameToCode.Add(StringTable.п(), 91u);
            pdfDocNameToCode.Add(StringTable.с(), 93u);
            // rbl is the first of rbl, rbr, rbi, rbm, rbp, rbq, rbn and rbj, which together take
            // codes 24 through 31 in this table. Of these eight, only rbi (136) and rbj (152)
            // appear in the WinAnsi table.
            pdfDocNameToCode.Add(StringTable.rbl(), 24u);
            pdfDocNameToCode.Add(StringTable.rby(), 166u);
            pdfDocNameToCode.Add(StringTable.qyf(), 128u);
            pdfDocNameToCode.Add(StringTable.zoc(), 99u);
            pdfDocNameToCode.Add(StringTable.rbr(), 25u);
            pdfDocNameToCode.Add(StringTable.Ҹ(), 231u);
            pdfDocNameToCode.Add(StringTable.rbo(), 184u);
            pdfDocNameToCode.Add(StringTable.qyc(), 162u);
            pdfDocNameToCode.Add(StringTable.rbi(), 26u);
            pdfDocNameToCode.Add(StringTable.О(), 58u);
            pdfDocNameToCode.Add(StringTable.А(), 44u);
            pdfDocNameToCode.Add(StringTable.qyj(), 169u);
            pdfDocNameToCode.Add(StringTable.rah(), 164u);
            pdfDocNameToCode.Add(StringTable.ш(), 100u);
            // qya 129 and ram 130 here become 134 and 135 in the WinAnsi table.
            pdfDocNameToCode.Add(StringTable.qya(), 129u);
            pdfDocNameToCode.Add(StringTable.ram(), 130u);
            pdfDocNameToCode.Add(StringTable.qyb(), 176u);
            pdfDocNameToCode.Add(StringTable.qym(), 168u);
            pdfDocNameToCode.Add(StringTable.rac(), 247u);
            pdfDocNameToCode.Add(StringTable.Ї(), 36u);
            pdfDocNameToCode.Add(StringTable.rbm(), 27u);
            // rbh exists only in this table; in the WinAnsi table code 154 belongs to rbv, which
            // maps to 157 here.
            pdfDocNameToCode.Add(StringTable.rbh(), 154u);
            pdfDocNameToCode.Add(StringTable.щ(), 101u);
            pdfDocNameToCode.Add(StringTable.ҹ(), 233u);
            pdfDocNameToCode.Add(StringTable.һ(), 234u);
            pdfDocNameToCode.Add(StringTable.Ә(), 235u);
            pdfDocNameToCode.Add(StringTable.Һ(), 232u);
            pdfDocNameToCode.Add(StringTable.М(), 56u);
            // qzp, qzx and qzw hold 131, 132 and 133 here, but 133, 151 and 150 in the WinAnsi
            // table.
            pdfDocNameToCode.Add(StringTable.qzp(), 131u);
            pdfDocNameToCode.Add(StringTable.qzx(), 132u);
            pdfDocNameToCode.Add(StringTable.qzw(), 133u);
            pdfDocNameToCode.Add(StringTable.С(), 61u);
            pdfDocNameToCode.Add(StringTable.rca(), 240u);
            pdfDocNameToCode.Add(StringTable.Є(), 33u);
            pdfDocNameToCode.Add(StringTable.qzh(), 161u);
            pdfDocNameToCode.Add(StringTable.ъ(), 102u);
            // rak (147) and ral (148) exist only here. The WinAnsi table gives 147 and 148 to qzy
            // and qzz, which hold 141 and 142 in this table.
            pdfDocNameToCode.Add(StringTable.rak(), 147u);
            pdfDocNameToCode.Add(StringTable.Й(), 53u);
            pdfDocNameToCode.Add(StringTable.ral(), 148u);
            pdfDocNameToCode.Add(StringTable.qzk(), 134u);
            pdfDocNameToCode.Add(StringTable.И(), 52u);
            // rag appears here with 135 but not in the WinAnsi table, while
            // BuildSymbolEncodingTable gives the same key 164.
            pdfDocNameToCode.Add(StringTable.rag(), 135u);
            pdfDocNameToCode.Add(StringTable.ы(), 103u);
            pdfDocNameToCode.Add(StringTable.qyh(), 223u);
            pdfDocNameToCode.Add(StringTable.ф(), 96u);
            pdfDocNameToCode.Add(StringTable.Т(), 62u);
            pdfDocNameToCode.Add(StringTable.qzn(), 171u);
            pdfDocNameToCode.Add(StringTable.qzo(), 187u);
            // rai and raj hold 136 and 137 here but 139 and 155 in the WinAnsi table, where 155
            // would otherwise match rbt, a key added only here.
            pdfDocNameToCode.Add(StringTable.rai(), 136u);
            pdfDocNameToCode.Add(StringTable.raj(), 137u);
            pdfDocNameToCode.Add(StringTable.ь(), 104u);
            pdfDocNameToCode.Add(StringTable.rbp(), 28u);
            pdfDocNameToCode.Add(StringTable.Б(), 45u);
            pdfDocNameToCode.Add(StringTable.э(), 105u);
            pdfDocNameToCode.Add(StringTable.ә(), 237u);
            pdfDocNameToCode.Add(StringTable.ө(), 238u);
            pdfDocNameToCode.Add(StringTable.qxp(), 239u);
            pdfDocNameToCode.Add(StringTable.Ө(), 236u);
            pdfDocNameToCode.Add(StringTable.ю(), 106u);
            pdfDocNameToCode.Add(StringTable.я(), 107u);
            pdfDocNameToCode.Add(StringTable.ё(), 108u);
            pdfDocNameToCode.Add(StringTable.Р(), 60u);
            pdfDocNameToCode.Add(StringTable.qzi(), 172u);
            pdfDocNameToCode.Add(StringTable.rbt(), 155u);
            pdfDocNameToCode.Add(StringTable.ђ(), 109u);
            pdfDocNameToCode.Add(StringTable.rbk(), 175u);
            // rcf is absent from the WinAnsi table, whose code 138 goes to rbu instead;
            // BuildSymbolEncodingTable maps rcf to 45.
            pdfDocNameToCode.Add(StringTable.rcf(), 138u);
            pdfDocNameToCode.Add(StringTable.qyv(), 181u);
            pdfDocNameToCode.Add(StringTable.rcg(), 215u);
            pdfDocNameToCode.Add(StringTable.ѓ(), 110u);
            pdfDocNameToCode.Add(StringTable.Н(), 57u);
            pdfDocNameToCode.Add(StringTable.qxq(), 241u);
            pdfDocNameToCode.Add(StringTable.І(), 35u);
            pdfDocNameToCode.Add(StringTable.є(), 111u);
            pdfDocNameToCode.Add(StringTable.qxr(), 243u);
            pdfDocNameToCode.Add(StringTable.qxt(), 244u);
            pdfDocNameToCode.Add(StringTable.qxu(), 246u);
            pdfDocNameToCode.Add(StringTable.qzv(), 156u);
            pdfDocNameToCode.Add(StringTable.rbq(), 29u);
            pdfDocNameToCode.Add(StringTable.qxs(), 242u);
            pdfDocNameToCode.Add(StringTable.Е(), 49u);
            pdfDocNameToCode.Add(StringTable.rck(), 189u);
            pdfDocNameToCode.Add(StringTable.rcl(), 188u);
            pdfDocNameToCode.Add(StringTable.rch(), 185u);
            pdfDocNameToCode.Add(StringTable.qzb(), 170u);
            pdfDocNameToCode.Add(StringTable.qzc(), 186u);
            pdfDocNameToCode.Add(StringTable.qzf(), 248u);
            pdfDocNameToCode.Add(StringTable.qxv(), 245u);
            pdfDocNameToCode.Add(StringTable.ѕ(), 112u);
            pdfDocNameToCode.Add(StringTable.qyg(), 182u);
            pdfDocNameToCode.Add(StringTable.Ћ(), 40u);
            pdfDocNameToCode.Add(StringTable.Ќ(), 41u);
            pdfDocNameToCode.Add(StringTable.Ј(), 37u);
            pdfDocNameToCode.Add(StringTable.В(), 46u);
            pdfDocNameToCode.Add(StringTable.ran(), 183u);
            // raq takes 139 here and 137 in the WinAnsi table.
            pdfDocNameToCode.Add(StringTable.raq(), 139u);
            pdfDocNameToCode.Add(StringTable.Џ(), 43u);
            pdfDocNameToCode.Add(StringTable.qyr(), 177u);
            pdfDocNameToCode.Add(StringTable.і(), 113u);
            pdfDocNameToCode.Add(StringTable.У(), 63u);
            pdfDocNameToCode.Add(StringTable.qzg(), 191u);
            pdfDocNameToCode.Add(StringTable.Ѕ(), 34u);
            // rap, qzy, qzz, raa, rab and rao hold the consecutive codes 140 to 145 here, but 132,
            // 147, 148, 145, 146 and 130 in the WinAnsi table.
            pdfDocNameToCode.Add(StringTable.rap(), 140u);
            pdfDocNameToCode.Add(StringTable.qzy(), 141u);
            pdfDocNameToCode.Add(StringTable.qzz(), 142u);
            pdfDocNameToCode.Add(StringTable.raa(), 143u);
            pdfDocNameToCode.Add(StringTable.rab(), 144u);
            pdfDocNameToCode.Add(StringTable.rao(), 145u);
            pdfDocNameToCode.Add(StringTable.Њ(), 39u);
            pdfDocNameToCode.Add(StringTable.ї(), 114u);
            pdfDocNameToCode.Add(StringTable.qyi(), 174u);
            pdfDocNameToCode.Add(StringTable.rbn(), 30u);
            pdfDocNameToCode.Add(StringTable.ј(), 115u);
            pdfDocNameToCode.Add(StringTable.rbv(), 157u);
            pdfDocNameToCode.Add(StringTable.qye(), 167u);
            pdfDocNameToCode.Add(StringTable.П(), 59u);
            pdfDocNameToCode.Add(StringTable.Л(), 55u);
            pdfDocNameToCode.Add(StringTable.К(), 54u);
            pdfDocNameToCode.Add(StringTable.Г(), 47u);
            pdfDocNameToCode.Add(StringTable.Ѓ(), 32u);
            pdfDocNameToCode.Add(StringTable.qyd(), 163u);
            pdfDocNameToCode.Add(StringTable.љ(), 116u);
            pdfDocNameToCode.Add(StringTable.rce(), 254u);
            pdfDocNameToCode.Add(StringTable.З(), 51u);
            pdfDocNameToCode.Add(StringTable.rcm(), 190u);
            pdfDocNameToCode.Add(StringTable.rcj(), 179u);
            // rbj closes the 24–31 group here with 31, but takes 152 in the WinAnsi table.
            pdfDocNameToCode.Add(StringTable.rbj(), 31u);
            // qyk takes 146 here and 153 in the WinAnsi table.
            pdfDocNameToCode.Add(StringTable.qyk(), 146u);
            pdfDocNameToCode.Add(StringTable.Ж(), 50u);
            pdfDocNameToCode.Add(StringTable.rci(), 178u);
            pdfDocNameToCode.Add(StringTable.њ(), 117u);
            pdfDocNameToCode.Add(StringTable.qxw(), 250u);
            pdfDocNameToCode.Add(StringTable.qxy(), 251u);
            pdfDocNameToCode.Add(StringTable.qxz(), 252u);
            pdfDocNameToCode.Add(StringTable.qxx(), 249u);
            pdfDocNameToCode.Add(StringTable.у(), 95u);
            pdfDocNameToCode.Add(StringTable.ћ(), 118u);
            pdfDocNameToCode.Add(StringTable.ќ(), 119u);
            pdfDocNameToCode.Add(StringTable.ў(), 120u);
            pdfDocNameToCode.Add(StringTable.џ(), 121u);
            pdfDocNameToCode.Add(StringTable.rcc(), 253u);
            pdfDocNameToCode.Add(StringTable.rae(), 255u);
            pdfDocNameToCode.Add(StringTable.qyu(), 165u);
            pdfDocNameToCode.Add(StringTable.Ґ(), 122u);
            pdfDocNameToCode.Add(StringTable.rbx(), 158u);
            pdfDocNameToCode.Add(StringTable.Д(), 48u);
        }
        
        /// <summary>
        /// Same shape as BuildPdfDocEncodingTable: it stores a fresh dictionary in
        /// winAnsiNameToCode at once and then adds 215 pairs. No code here is below 32. It omits
        /// fifteen keys that the PDFDoc builder adds and adds one key, Ў, that the other lacks. Of
        /// the 214 shared keys, each one whose code differs between the two tables has a code from
        /// 128 to 159 here. Calling it again replaces the dictionary, and it takes no lock.
        /// </summary>
        private static void BuildWinAnsiEncodingTable() {
            // Stored before filling, as in BuildPdfDocEncodingTable; if an Add throws, the field
            // keeps the partly filled dictionary, and lookups use the default ordinal,
            // case-sensitive comparison.
            winAnsiNameToCode = new System.Collections.Generic.Dictionary<string, uint>();
            winAnsiNameToCode.Add(StringTable.Ч(), 65u);
            winAnsiNameToCode.Add(StringTable.qyo(), 198u);
            winAnsiNameToCode.Add(StringTable.rat(), 193u);
            winAnsiNameToCode.Add(StringTable.rar(), 194u);
            winAnsiNameToCode.Add(StringTable.җ(), 196u);
            winAnsiNameToCode.Add(StringTable.qzr(), 192u);
            winAnsiNameToCode.Add(StringTable.Қ(), 197u);
            winAnsiNameToCode.Add(StringTable.qzs(), 195u);
            winAnsiNameToCode.Add(StringTable.Ц(), 66u);
            winAnsiNameToCode.Add(StringTable.zob(), 67u);
            winAnsiNameToCode.Add(StringTable.қ(), 199u);
            winAnsiNameToCode.Add(StringTable.Ш(), 68u);
            winAnsiNameToCode.Add(StringTable.Щ(), 69u);
            winAnsiNameToCode.Add(StringTable.Ҝ(), 201u);
            winAnsiNameToCode.Add(StringTable.ras(), 202u);
            winAnsiNameToCode.Add(StringTable.rau(), 203u);
            winAnsiNameToCode.Add(StringTable.rav(), 200u);
            winAnsiNameToCode.Add(StringTable.rbz(), 208u);
            // Code 128 here, against 160 for the same key in the PDFDoc and symbol tables.
            winAnsiNameToCode.Add(StringTable.ReadSegment_183868_8(), 128u);
            winAnsiNameToCode.Add(StringTable.Ъ(), 70u);
            winAnsiNameToCode.Add(StringTable.Ы(), 71u);
            winAnsiNameToCode.Add(StringTable.Ь(), 72u);
            winAnsiNameToCode.Add(StringTable.Э(), 73u);
            winAnsiNameToCode.Add(StringTable.raw(), 205u);
            winAnsiNameToCode.Add(StringTable.rax(), 206u);
            winAnsiNameToCode.Add(StringTable.ray(), 207u);
            winAnsiNameToCode.Add(StringTable.raz(), 204u);
            winAnsiNameToCode.Add(StringTable.Ю(), 74u);
            winAnsiNameToCode.Add(StringTable.Я(), 75u);
            winAnsiNameToCode.Add(StringTable.а(), 76u);
            winAnsiNameToCode.Add(StringTable.б(), 77u);
            winAnsiNameToCode.Add(StringTable.в(), 78u);
            winAnsiNameToCode.Add(StringTable.ҝ(), 209u);
            winAnsiNameToCode.Add(StringTable.г(), 79u);
            winAnsiNameToCode.Add(StringTable.qzu(), 140u);
            winAnsiNameToCode.Add(StringTable.rba(), 211u);
            winAnsiNameToCode.Add(StringTable.rbb(), 212u);
            winAnsiNameToCode.Add(StringTable.Ң(), 214u);
            winAnsiNameToCode.Add(StringTable.rbd(), 210u);
            winAnsiNameToCode.Add(StringTable.qyp(), 216u);
            winAnsiNameToCode.Add(StringTable.qzt(), 213u);
            winAnsiNameToCode.Add(StringTable.д(), 80u);
            winAnsiNameToCode.Add(StringTable.е(), 81u);
            winAnsiNameToCode.Add(StringTable.ж(), 82u);
            winAnsiNameToCode.Add(StringTable.з(), 83u);
            winAnsiNameToCode.Add(StringTable.rbu(), 138u);
            winAnsiNameToCode.Add(StringTable.и(), 84u);
            winAnsiNameToCode.Add(StringTable.rcd(), 222u);
            winAnsiNameToCode.Add(StringTable.й(), 85u);
            winAnsiNameToCode.Add(StringTable.rbe(), 218u);
            winAnsiNameToCode.Add(StringTable.rbf(), 219u);
            winAnsiNameToCode.Add(StringTable.ң(), 220u);
            winAnsiNameToCode.Add(StringTable.rbg(), 217u);
            winAnsiNameToCode.Add(StringTable.к(), 86u);
            winAnsiNameToCode.Add(StringTable.л(), 87u);
            winAnsiNameToCode.Add(StringTable.м(), 88u);
            winAnsiNameToCode.Add(StringTable.н(), 89u);
            winAnsiNameToCode.Add(StringTable.rcb(), 221u);
            winAnsiNameToCode.Add(StringTable.raf(), 159u);
            winAnsiNameToCode.Add(StringTable.о(), 90u);
            winAnsiNameToCode.Add(StringTable.rbw(), 142u);
            winAnsiNameToCode.Add(StringTable.ч(), 97u);
            winAnsiNameToCode.Add(StringTable.Ү(), 225u);
            winAnsiNameToCode.Add(StringTable.Ұ(), 226u);
            winAnsiNameToCode.Add(StringTable.qyl(), 180u);
            winAnsiNameToCode.Add(StringTable.ұ(), 228u);
            winAnsiNameToCode.Add(StringTable.qze(), 230u);
            winAnsiNameToCode.Add(StringTable.ү(), 224u);
            winAnsiNameToCode.Add(StringTable.Љ(), 38u);
            winAnsiNameToCode.Add(StringTable.ҳ(), 229u);
            winAnsiNameToCode.Add(StringTable.т(), 94u);
            winAnsiNameToCode.Add(StringTable.Җ(), 126u);
            // Ў is added only here; the PDFDoc builder gives code 42 to a different key.
            winAnsiNameToCode.Add(StringTable.Ў(), 42u);
            winAnsiNameToCode.Add(StringTable.Ф(), 64u);
            winAnsiNameToCode.Add(StringTable.Ҳ(), 227u);
            winAnsiNameToCode.Add(StringTable.ц(), 98u);
            winAnsiNameToCode.Add(StringTable.р(), 92u);
            winAnsiNameToCode.Add(StringTable.Ғ(), 124u);
            winAnsiNameToCode.Add(StringTable.ґ(), 123u);
            winAnsiNameToCode.Add(StringTable.ғ(), 125u);
            winAnsiNameToCode.Add(StringTable.п(), 91u);
            winAnsiNameToCode.Add(StringTable.с(), 93u);
            winAnsiNameToCode.Add(StringTable.rby(), 166u);
            winAnsiNameToCode.Add(StringTable.qyf(), 149u);
            winAnsiNameToCode.Add(StringTable.zoc(), 99u);
            winAnsiNameToCode.Add(StringTable.Ҹ(), 231u);
            winAnsiNameToCode.Add(StringTable.rbo(), 184u);
            winAnsiNameToCode.Add(StringTable.qyc(), 162u);
            // rbi maps to 136 here but to 26 in the PDFDoc table, one of the few keys moved out of
            // the 24–31 range.
            winAnsiNameToCode.Add(StringTable.rbi(), 136u);
            winAnsiNameToCode.Add(StringTable.О(), 58u);
            winAnsiNameToCode.Add(StringTable.А(), 44u);
            winAnsiNameToCode.Add(StringTable.qyj(), 169u);
            winAnsiNameToCode.Add(StringTable.rah(), 164u);
            winAnsiNameToCode.Add(StringTable.ш(), 100u);
            winAnsiNameToCode.Add(StringTable.qya(), 134u);
            winAnsiNameToCode.Add(StringTable.ram(), 135u);
            winAnsiNameToCode.Add(StringTable.qyb(), 176u);
            winAnsiNameToCode.Add(StringTable.qym(), 168u);
            winAnsiNameToCode.Add(StringTable.rac(), 247u);
            winAnsiNameToCode.Add(StringTable.Ї(), 36u);
            winAnsiNameToCode.Add(StringTable.щ(), 101u);
            winAnsiNameToCode.Add(StringTable.ҹ(), 233u);
            winAnsiNameToCode.Add(StringTable.һ(), 234u);
            winAnsiNameToCode.Add(StringTable.Ә(), 235u);
            winAnsiNameToCode.Add(StringTable.Һ(), 232u);
            winAnsiNameToCode.Add(StringTable.М(), 56u);
            winAnsiNameToCode.Add(StringTable.qzp(), 133u);
            winAnsiNameToCode.Add(StringTable.qzx(), 151u);
            winAnsiNameToCode.Add(StringTable.qzw(), 150u);
            winAnsiNameToCode.Add(StringTable.С(), 61u);
            winAnsiNameToCode.Add(StringTable.rca(), 240u);
            winAnsiNameToCode.Add(StringTable.Є(), 33u);
            winAnsiNameToCode.Add(StringTable.qzh(), 161u);
            winAnsiNameToCode.Add(StringTable.ъ(), 102u);
            winAnsiNameToCode.Add(StringTable.Й(), 53u);
            winAnsiNameToCode.Add(StringTable.qzk(), 131u);
            winAnsiNameToCode.Add(StringTable.И(), 52u);
            winAnsiNameToCode.Add(StringTable.ы(), 103u);
            winAnsiNameToCode.Add(StringTable.qyh(), 223u);
            winAnsiNameToCode.Add(StringTable.ф(), 96u);
            winAnsiNameToCode.Add(StringTable.Т(), 62u);
            winAnsiNameToCode.Add(StringTable.qzn(), 171u);
            winAnsiNameToCode.Add(StringTable.qzo(), 187u);
            winAnsiNameToCode.Add(StringTable.rai(), 139u);
            winAnsiNameToCode.Add(StringTable.raj(), 155u);
            winAnsiNameToCode.Add(StringTable.ь(), 104u);
            winAnsiNameToCode.Add(StringTable.Б(), 45u);
            winAnsiNameToCode.Add(StringTable.э(), 105u);
            winAnsiNameToCode.Add(StringTable.ә(), 237u);
            winAnsiNameToCode.Add(StringTable.ө(), 238u);
            winAnsiNameToCode.Add(StringTable.qxp(), 239u);
            winAnsiNameToCode.Add(StringTable.Ө(), 236u);
            winAnsiNameToCode.Add(StringTable.ю(), 106u);
            winAnsiNameToCode.Add(StringTable.я(), 107u);
            winAnsiNameToCode.Add(StringTable.ё(), 108u);
            winAnsiNameToCode.Add(StringTable.Р(), 60u);
            winAnsiNameToCode.Add(StringTable.qzi(), 172u);
            winAnsiNameToCode.Add(StringTable.ђ(), 109u);
            winAnsiNameToCode.Add(StringTable.rbk(), 175u);
            winAnsiNameToCode.Add(StringTable.qyv(), 181u);
            winAnsiNameToCode.Add(StringTable.rcg(), 215u);
            winAnsiNameToCode.Add(StringTable.ѓ(), 110u);
            winAnsiNameToCode.Add(StringTable.Н(), 57u);
            winAnsiNameToCode.Add(StringTable.qxq(), 241u);
            winAnsiNameToCode.Add(StringTable.І(), 35u);
            winAnsiNameToCode.Add(StringTable.є(), 111u);
            winAnsiNameToCode.Add(StringTable.qxr(), 243u);
            winAnsiNameToCode.Add(StringTable.qxt(), 244u);
            winAnsiNameToCode.Add(StringTable.qxu(), 246u);
            winAnsiNameToCode.Add(StringTable.qzv(), 156u);
            winAnsiNameToCode.Add(StringTable.qxs(), 242u);
            winAnsiNameToCode.Add(StringTable.Е(), 49u);
            winAnsiNameToCode.Add(StringTable.rck(), 189u);
            winAnsiNameToCode.Add(StringTable.rcl(), 188u);
            winAnsiNameToCode.Add(StringTable.rch(), 185u);
            winAnsiNameToCode.Add(StringTable.qzb(), 170u);
            winAnsiNameToCode.Add(StringTable.qzc(), 186u);
            winAnsiNameToCode.Add(StringTable.qzf(), 248u);
            winAnsiNameToCode.Add(StringTable.qxv(), 245u);
            winAnsiNameToCode.Add(StringTable.ѕ(), 112u);
            winAnsiNameToCode.Add(StringTable.qyg(), 182u);
            winAnsiNameToCode.Add(StringTable.Ћ(), 40u);
            winAnsiNameToCode.Add(StringTable.Ќ(), 41u);
            winAnsiNameToCode.Add(StringTable.Ј(), 37u);
            winAnsiNameToCode.Add(StringTable.В(), 46u);
            winAnsiNameToCode.Add(StringTable.ran(), 183u);
            winAnsiNameToCode.Add(StringTable.raq(), 137u);
            winAnsiNameToCode.Add(StringTable.Џ(), 43u);
            winAnsiNameToCode.Add(StringTable.qyr(), 177u);
            winAnsiNameToCode.Add(StringTable.і(), 113u);
            winAnsiNameToCode.Add(StringTable.У(), 63u);
            winAnsiNameToCode.Add(StringTable.qzg(), 191u);
            winAnsiNameToCode.Add(StringTable.Ѕ(), 34u);
            winAnsiNameToCode.Add(StringTable.rap(), 132u);
            winAnsiNameToCode.Add(StringTable.qzy(), 147u);
            winAnsiNameToCode.Add(StringTable.qzz(), 148u);
            winAnsiNameToCode.Add(StringTable.raa(), 145u);
            winAnsiNameToCode.Add(StringTable.rab(), 146u);
            winAnsiNameToCode.Add(StringTable.rao(), 130u);
            winAnsiNameToCode.Add(StringTable.Њ(), 39u);
            winAnsiNameToCode.Add(StringTable.ї(), 114u);
            winAnsiNameToCode.Add(StringTable.qyi(), 174u);
            winAnsiNameToCode.Add(StringTable.ј(), 115u);
            winAnsiNameToCode.Add(StringTable.rbv(), 154u);
            winAnsiNameToCode.Add(StringTable.qye(), 167u);
            winAnsiNameToCode.Add(StringTable.П(), 59u);
            winAnsiNameToCode.Add(StringTable.Л(), 55u);
            winAnsiNameToCode.Add(StringTable.К(), 54u);
            winAnsiNameToCode.Add(StringTable.Г(), 47u);
            winAnsiNameToCode.Add(StringTable.Ѓ(), 32u);
            winAnsiNameToCode.Add(StringTable.qyd(), 163u);
            winAnsiNameToCode.Add(StringTable.љ(), 116u);
            winAnsiNameToCode.Add(StringTable.rce(), 254u);
            winAnsiNameToCode.Add(StringTable.З(), 51u);
            winAnsiNameToCode.Add(StringTable.rcm(), 190u);
            winAnsiNameToCode.Add(StringTable.rcj(), 179u);
            // rbj maps to 152 here against 31 in the PDFDoc table.
            winAnsiNameToCode.Add(StringTable.rbj(), 152u);
            winAnsiNameToCode.Add(StringTable.qyk(), 153u);
            winAnsiNameToCode.Add(StringTable.Ж(), 50u);
            winAnsiNameToCode.Add(StringTable.rci(), 178u);
            winAnsiNameToCode.Add(StringTable.њ(), 117u);
            winAnsiNameToCode.Add(StringTable.qxw(), 250u);
            winAnsiNameToCode.Add(StringTable.qxy(), 251u);
            winAnsiNameToCode.Add(StringTable.qxz(), 252u);
            winAnsiNameToCode.Add(StringTable.qxx(), 249u);
            winAnsiNameToCode.Add(StringTable.у(), 95u);
            winAnsiNameToCode.Add(StringTable.ћ(), 118u);
            winAnsiNameToCode.Add(StringTable.ќ(), 119u);
            winAnsiNameToCode.Add(StringTable.ў(), 120u);
            winAnsiNameToCode.Add(StringTable.џ(), 121u);
            winAnsiNameToCode.Add(StringTable.rcc(), 253u);
            winAnsiNameToCode.Add(StringTable.rae(), 255u);
            winAnsiNameToCode.Add(StringTable.qyu(), 165u);
            winAnsiNameToCode.Add(StringTable.Ґ(), 122u);
            winAnsiNameToCode.Add(StringTable.rbx(), 158u);
            winAnsiNameToCode.Add(StringTable.Д(), 48u);
        }
        
        /// <summary>
        /// Builds the table on the first call and returns the cached instance afterwards. All
        /// callers share that one dictionary, so a change made through one caller is seen by every
        /// later caller. If BuildNameToCodeTable throws, the finally block still releases the lock.
        /// nameToCode then stays null unless the builder already set it, and the next call tries
        /// again.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        internal static System.Collections.Generic.Dictionary<string, uint> GetNameToCodeTable() {
            // Unlocked fast path: once the table exists, calls return it without touching
            // syncRoot.
            if ((nameToCode == null)) {
                // Monitor.Enter sets lockTaken to true only once the lock is held, so the finally
                // block releases only a lock that was actually acquired.
                bool lockTaken = false;
                try {
                    System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                    // Checked again under the lock because another thread may have built the table
                    // between the first check and acquiring syncRoot; without it, two threads
                    // arriving together would each run the builder.
                    if ((nameToCode == null)) {
                        // Runs with syncRoot held, so no other first call in either getter can
                        // build at the same moment; an exception from here passes through the
                        // finally block to the caller.
                        BuildNameToCodeTable();
                    }
                }
                finally {
                    if (lockTaken) {
                        System.Threading.Monitor.Exit(syncRoot);
                    }
                }
            }
            // Read after the lock is released; a thread that took the fast path and the thread
            // that built the table return the same instance.
            return nameToCode;
        }
        
        /// <summary>
        /// The same lazy, double-checked pattern as GetNameToCodeTable, applied to
        /// symbolNameToCode. Both getters lock syncRoot, so a first call here waits while the other
        /// table is being built, and the reverse also holds. After the first success, calls never
        /// lock.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        internal static System.Collections.Generic.Dictionary<string, uint> GetSymbolCodeTable() {
            // Fast path without the lock; BuildSymbolEncodingTable sets the field only to a
            // finished dictionary, so a non-null value here is already complete.
            if ((symbolNameToCode == null)) {
                bool lockTaken = false;
                try {
                    // lockTaken becomes true only once the lock is held, which decides whether the
                    // finally block calls Exit.
                    System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                    // Second check under the lock: a thread that waited on syncRoot while another
                    // built the table finds it set and skips a second build.
                    if ((symbolNameToCode == null)) {
                        // If this throws, symbolNameToCode is still null because the builder
                        // assigns it last, so a later call starts a clean rebuild.
                        BuildSymbolEncodingTable();
                    }
                }
                finally {
                    // Releases the lock only when Enter actually acquired it.
                    if (lockTaken) {
                        System.Threading.Monitor.Exit(syncRoot);
                    }
                }
            }
            // Every successful call returns the one shared dictionary; callers must not expect a
            // private copy.
            return symbolNameToCode;
        }
        
        /// <summary>
        /// Fills a local dictionary with 189 pairs in ascending code order, 32 through 126 and then
        /// 160 through 254, with no entry for 240, and only then publishes it to symbolNameToCode.
        /// Many keys in 32–63 and 123–125 are the same StringTable calls the two encoding builders
        /// use, with the same codes. Shared keys such as rcf, qyv and qzk get different codes here.
        /// GetSymbolCodeTable calls it while holding syncRoot.
        /// </summary>
        private static void BuildSymbolEncodingTable() {
            // A local rather than the field: a thread passing the unlocked null check in
            // GetSymbolCodeTable sees either null or the finished table, and if any Add throws,
            // the field stays null so the next call rebuilds from scratch.
            System.Collections.Generic.Dictionary<string, uint> table = new System.Collections.Generic.Dictionary<string, uint>();
            // Codes 32 through 63 reuse the keys that the encoding builders give the same codes,
            // except 34, 36, 39, 42 and 45, which get different keys here.
            table.Add(StringTable.Ѓ(), 32u);
            table.Add(StringTable.Є(), 33u);
            table.Add(StringTable.ReadSegment_138808_18(), 34u);
            table.Add(StringTable.І(), 35u);
            table.Add(StringTable.ReadSegment_101282_22(), 36u);
            table.Add(StringTable.Ј(), 37u);
            table.Add(StringTable.Љ(), 38u);
            table.Add(StringTable.ReadSegment_162590_16(), 39u);
            table.Add(StringTable.Ћ(), 40u);
            table.Add(StringTable.Ќ(), 41u);
            table.Add(StringTable.ReadSegment_81908_24(), 42u);
            table.Add(StringTable.Џ(), 43u);
            table.Add(StringTable.А(), 44u);
            // rcf takes 45 here although the PDFDoc builder maps it to 138; each table is
            // separate, so one string can carry unrelated codes in different tables.
            table.Add(StringTable.rcf(), 45u);
            table.Add(StringTable.В(), 46u);
            table.Add(StringTable.Г(), 47u);
            table.Add(StringTable.Д(), 48u);
            table.Add(StringTable.Е(), 49u);
            table.Add(StringTable.Ж(), 50u);
            table.Add(StringTable.З(), 51u);
            table.Add(StringTable.И(), 52u);
            table.Add(StringTable.Й(), 53u);
            table.Add(StringTable.К(), 54u);
            table.Add(StringTable.Л(), 55u);
            table.Add(StringTable.М(), 56u);
            table.Add(StringTable.Н(), 57u);
            table.Add(StringTable.О(), 58u);
            table.Add(StringTable.П(), 59u);
            table.Add(StringTable.Р(), 60u);
            table.Add(StringTable.С(), 61u);
            table.Add(StringTable.Т(), 62u);
            table.Add(StringTable.У(), 63u);
            // In 64 through 122, only 91, 93 and 95 keep the keys that the encoding builders give
            // those codes; the rest use other keys.
            table.Add(StringTable.ReadSegment_257982_18(), 64u);
            table.Add(StringTable.ReadSegment_37528_10(), 65u);
            table.Add(StringTable.ReadSegment_193986_8(), 66u);
            table.Add(StringTable.ReadSegment_181860_6(), 67u);
            table.Add(StringTable.qzm(), 68u);
            table.Add(StringTable.ReadSegment_160004_14(), 69u);
            table.Add(StringTable.ReadSegment_50672_6(), 70u);
            table.Add(StringTable.ReadSegment_508_10(), 71u);
            table.Add(StringTable.ReadSegment_114204_6(), 72u);
            table.Add(StringTable.ReadSegment_110262_8(), 73u);
            table.Add(StringTable.ReadSegment_58430_12(), 74u);
            table.Add(StringTable.ReadSegment_101746_10(), 75u);
            table.Add(StringTable.ReadSegment_93160_12(), 76u);
            table.Add(StringTable.ReadSegment_29306_4(), 77u);
            table.Add(StringTable.ReadSegment_33202_4(), 78u);
            table.Add(StringTable.ReadSegment_58386_14(), 79u);
            table.Add(StringTable.ReadSegment_188_4(), 80u);
            table.Add(StringTable.ReadSegment_76786_10(), 81u);
            table.Add(StringTable.ReadSegment_42334_6(), 82u);
            table.Add(StringTable.ReadSegment_33132_10(), 83u);
            table.Add(StringTable.ReadSegment_12828_6(), 84u);
            table.Add(StringTable.ReadSegment_219922_14(), 85u);
            table.Add(StringTable.ReadSegment_213996_12(), 86u);
            table.Add(StringTable.qzd(), 87u);
            table.Add(StringTable.ReadSegment_198566_4(), 88u);
            table.Add(StringTable.ReadSegment_49260_6(), 89u);
            table.Add(StringTable.ReadSegment_55264_8(), 90u);
            table.Add(StringTable.п(), 91u);
            table.Add(StringTable.ReadSegment_117658_18(), 92u);
            table.Add(StringTable.с(), 93u);
            table.Add(StringTable.ReadSegment_134510_26(), 94u);
            table.Add(StringTable.у(), 95u);
            table.Add(StringTable.ReadSegment_62048_18(), 96u);
            table.Add(StringTable.ReadSegment_123358_10(), 97u);
            table.Add(StringTable.ReadSegment_60604_8(), 98u);
            table.Add(StringTable.ReadSegment_58722_6(), 99u);
            table.Add(StringTable.ReadSegment_190908_10(), 100u);
            table.Add(StringTable.ReadSegment_119224_14(), 101u);
            table.Add(StringTable.ReadSegment_84_6(), 102u);
            table.Add(StringTable.ReadSegment_53046_10(), 103u);
            table.Add(StringTable.ReadSegment_7668_6(), 104u);
            table.Add(StringTable.ReadSegment_170190_8(), 105u);
            table.Add(StringTable.ReadSegment_261858_8(), 106u);
            table.Add(StringTable.ReadSegment_142228_10(), 107u);
            table.Add(StringTable.ReadSegment_22382_12(), 108u);
            // qyv takes 109 here, while both encoding builders map it to 181.
            table.Add(StringTable.qyv(), 109u);
            table.Add(StringTable.ReadSegment_2270_4(), 110u);
            table.Add(StringTable.ReadSegment_197468_14(), 111u);
            table.Add(StringTable.qyz(), 112u);
            table.Add(StringTable.ReadSegment_58430_10(), 113u);
            table.Add(StringTable.ReadSegment_27790_6(), 114u);
            table.Add(StringTable.ReadSegment_115800_10(), 115u);
            table.Add(StringTable.ReadSegment_7670_6(), 116u);
            table.Add(StringTable.ReadSegment_11780_14(), 117u);
            table.Add(StringTable.ReadSegment_200884_12(), 118u);
            table.Add(StringTable.ReadSegment_198286_10(), 119u);
            table.Add(StringTable.ReadSegment_3808_4(), 120u);
            table.Add(StringTable.ReadSegment_11782_6(), 121u);
            table.Add(StringTable.ReadSegment_169562_8(), 122u);
            table.Add(StringTable.ґ(), 123u);
            table.Add(StringTable.Ғ(), 124u);
            table.Add(StringTable.ғ(), 125u);
            // 126 is the last code below 160; nothing is added for 127 through 159, so no key in
            // this table yields a code in that range.
            table.Add(StringTable.ReadSegment_210736_14(), 126u);
            // Same key and code as in the PDFDoc table, while the WinAnsi table gives this key
            // 128.
            table.Add(StringTable.ReadSegment_183868_8(), 160u);
            table.Add(StringTable.ReadSegment_284762_16(), 161u);
            table.Add(StringTable.ReadSegment_6186_12(), 162u);
            table.Add(StringTable.qys(), 163u);
            // rag takes 164 here and 135 in the PDFDoc table; qzk two entries later takes 166
            // here, against 134 and 131 in the two encoding tables.
            table.Add(StringTable.rag(), 164u);
            table.Add(StringTable.qyq(), 165u);
            table.Add(StringTable.qzk(), 166u);
            table.Add(StringTable.ReadSegment_125284_8(), 167u);
            table.Add(StringTable.ReadSegment_53518_14(), 168u);
            table.Add(StringTable.ReadSegment_26452_10(), 169u);
            table.Add(StringTable.ReadSegment_136486_10(), 170u);
            table.Add(StringTable.ReadSegment_107762_18(), 171u);
            table.Add(StringTable.ReadSegment_95920_18(), 172u);
            table.Add(StringTable.ReadSegment_25890_14(), 173u);
            table.Add(StringTable.ReadSegment_93278_20(), 174u);
            table.Add(StringTable.ReadSegment_101884_18(), 175u);
            // qyb and qyr keep 176 and 177 as in both encoding tables, whereas rcg later moves
            // from 215 to 180 and qyf to 183.
            table.Add(StringTable.qyb(), 176u);
            table.Add(StringTable.qyr(), 177u);
            table.Add(StringTable.ReadSegment_262206_12(), 178u);
            table.Add(StringTable.qyt(), 179u);
            table.Add(StringTable.rcg(), 180u);
            table.Add(StringTable.ReadSegment_103712_24(), 181u);
            table.Add(StringTable.qyw(), 182u);
            table.Add(StringTable.qyf(), 183u);
            // rac takes 184 here but 247 in both encoding tables; qzp a few entries on takes 188
            // here against 131 and 133.
            table.Add(StringTable.rac(), 184u);
            table.Add(StringTable.qyn(), 185u);
            table.Add(StringTable.ReadSegment_117202_22(), 186u);
            table.Add(StringTable.qzl(), 187u);
            table.Add(StringTable.qzp(), 188u);
            table.Add(StringTable.ReadSegment_88458_22(), 189u);
            table.Add(StringTable.ReadSegment_98572_24(), 190u);
            table.Add(StringTable.ReadSegment_4590_28(), 191u);
            table.Add(StringTable.ReadSegment_124026_10(), 192u);
            table.Add(StringTable.ReadSegment_115170_16(), 193u);
            table.Add(StringTable.ReadSegment_42488_16(), 194u);
            table.Add(StringTable.ReadSegment_265402_22(), 195u);
            table.Add(StringTable.ReadSegment_276196_28(), 196u);
            table.Add(StringTable.ReadSegment_275340_20(), 197u);
            table.Add(StringTable.ReadSegment_189326_16(), 198u);
            table.Add(StringTable.ReadSegment_174268_24(), 199u);
            table.Add(StringTable.ReadSegment_15050_10(), 200u);
            table.Add(StringTable.ReadSegment_104808_28(), 201u);
            table.Add(StringTable.ReadSegment_212434_28(), 202u);
            table.Add(StringTable.ReadSegment_234346_18(), 203u);
            table.Add(StringTable.ReadSegment_179424_24(), 204u);
            table.Add(StringTable.ReadSegment_51428_24(), 205u);
            table.Add(StringTable.ReadSegment_17154_14(), 206u);
            table.Add(StringTable.ReadSegment_239210_20(), 207u);
            table.Add(StringTable.ReadSegment_15366_10(), 208u);
            table.Add(StringTable.ReadSegment_23952_16(), 209u);
            table.Add(StringTable.ReadSegment_79100_26(), 210u);
            table.Add(StringTable.ReadSegment_245904_28(), 211u);
            table.Add(StringTable.ReadSegment_70496_28(), 212u);
            table.Add(StringTable.qyy(), 213u);
            table.Add(StringTable.qzj(), 214u);
            table.Add(StringTable.ReadSegment_170794_14(), 215u);
            // qzi takes 216 here but 172 in both encoding tables.
            table.Add(StringTable.qzi(), 216u);
            table.Add(StringTable.ReadSegment_38624_20(), 217u);
            table.Add(StringTable.ReadSegment_58582_18(), 218u);
            table.Add(StringTable.ReadSegment_224214_24(), 219u);
            table.Add(StringTable.ReadSegment_104760_24(), 220u);
            table.Add(StringTable.ReadSegment_103410_20(), 221u);
            table.Add(StringTable.ReadSegment_103946_26(), 222u);
            table.Add(StringTable.ReadSegment_105080_24(), 223u);
            table.Add(StringTable.rad(), 224u);
            table.Add(StringTable.ReadSegment_116550_18(), 225u);
            table.Add(StringTable.ReadSegment_49596_24(), 226u);
            table.Add(StringTable.ReadSegment_246158_26(), 227u);
            table.Add(StringTable.ReadSegment_70772_26(), 228u);
            table.Add(StringTable.qyx(), 229u);
            table.Add(StringTable.ReadSegment_159034_22(), 230u);
            table.Add(StringTable.ReadSegment_235746_22(), 231u);
            table.Add(StringTable.ReadSegment_162464_22(), 232u);
            table.Add(StringTable.ReadSegment_252776_26(), 233u);
            table.Add(StringTable.ReadSegment_24874_26(), 234u);
            table.Add(StringTable.ReadSegment_25294_26(), 235u);
            table.Add(StringTable.ReadSegment_29948_22(), 236u);
            table.Add(StringTable.ReadSegment_31582_24(), 237u);
            table.Add(StringTable.ReadSegment_31970_22(), 238u);
            table.Add(StringTable.ReadSegment_12120_14(), 239u);
            // No key maps to 240 in this table: 239 is followed directly by 241, while both
            // encoding tables map rca to 240.
            table.Add(StringTable.ReadSegment_259910_20(), 241u);
            table.Add(StringTable.qza(), 242u);
            table.Add(StringTable.ReadSegment_174724_20(), 243u);
            table.Add(StringTable.ReadSegment_175372_20(), 244u);
            table.Add(StringTable.ReadSegment_175750_20(), 245u);
            table.Add(StringTable.ReadSegment_153178_24(), 246u);
            table.Add(StringTable.ReadSegment_156472_24(), 247u);
            table.Add(StringTable.ReadSegment_157338_24(), 248u);
            table.Add(StringTable.ReadSegment_236492_28(), 249u);
            table.Add(StringTable.ReadSegment_22280_28(), 250u);
            table.Add(StringTable.ReadSegment_23032_28(), 251u);
            table.Add(StringTable.ReadSegment_26580_24(), 252u);
            table.Add(StringTable.ReadSegment_28424_26(), 253u);
            // 254 is the highest code here; no key maps to 255, which both encoding tables give to
            // rae.
            table.Add(StringTable.ReadSegment_28766_24(), 254u);
            // Published only after every Add has succeeded; assigning while the caller holds
            // syncRoot lets the unlocked check in GetSymbolCodeTable return the table without
            // waiting.
            symbolNameToCode = table;
        }
        
        /// <summary>
        /// Its static initializer runs before either getter can use it. This one object guards both
        /// lazily built tables, so their first builds never overlap, and a thread building one
        /// delays a first call for the other.
        /// </summary>
        private static object syncRoot = new object();
    }
}

namespace App.Strings {
    using System.Text;
    internal sealed partial class BlobTextReader {
        // key 8610, len 4
        internal static string ReadTextAt8610Length4() { return TextEncoding.GetString(Blob, 8610, 4); }
        // key 22884, len 4
        internal static string ReadTextAt22884Length4() { return TextEncoding.GetString(Blob, 22884, 4); }
        // key 8536, len 4
        internal static string ReadTextAt8536Length4() { return TextEncoding.GetString(Blob, 8536, 4); }
        // key 24544, len 4
        internal static string ReadTextAt24544Length4() { return TextEncoding.GetString(Blob, 24544, 4); }
        // key 8464, len 4
        internal static string ReadTextAt8464Length4() { return TextEncoding.GetString(Blob, 8464, 4); }
        // key 12098, len 2
        internal static string ReadTextAt12098Length2() { return TextEncoding.GetString(Blob, 12098, 2); }
        // key 8398, len 4
        internal static string ReadTextAt8398Length4() { return TextEncoding.GetString(Blob, 8398, 4); }
        // key 7418, len 4
        internal static string ReadTextAt7418Length4() { return TextEncoding.GetString(Blob, 7418, 4); }
        // key 648, len 2
        internal static string ReadTextAt648Length2() { return TextEncoding.GetString(Blob, 648, 2); }
        // key 8208, len 4
        internal static string ReadTextAt8208Length4() { return TextEncoding.GetString(Blob, 8208, 4); }
        // key 17552, len 4
        internal static string ReadTextAt17552Length4() { return TextEncoding.GetString(Blob, 17552, 4); }
        // key 18004, len 2
        internal static string ReadTextAt18004Length2() { return TextEncoding.GetString(Blob, 18004, 2); }
        // key 8192, len 4
        internal static string ReadTextAt8192Length4() { return TextEncoding.GetString(Blob, 8192, 4); }
        // key 4, len 2
        internal static string ReadTextAt4Length2() { return TextEncoding.GetString(Blob, 4, 2); }
        // key 1542, len 4
        internal static string ReadTextAt1542Length4() { return TextEncoding.GetString(Blob, 1542, 4); }
        // key 216, len 2
        internal static string ReadTextAt216Length2() { return TextEncoding.GetString(Blob, 216, 2); }
        // key 14488, len 4
        internal static string ReadTextAt14488Length4() { return TextEncoding.GetString(Blob, 14488, 4); }
        // key 6, len 2
        internal static string ReadTextAt6Length2() { return TextEncoding.GetString(Blob, 6, 2); }
        // key 8004, len 4
        internal static string ReadTextAt8004Length4() { return TextEncoding.GetString(Blob, 8004, 4); }
        // key 108, len 2
        internal static string ReadTextAt108Length2() { return TextEncoding.GetString(Blob, 108, 2); }
        // key 17416, len 4
        internal static string ReadTextAt17416Length4() { return TextEncoding.GetString(Blob, 17416, 4); }
        // key 18, len 2
        internal static string ReadTextAt18Length2() { return TextEncoding.GetString(Blob, 18, 2); }
        // key 6326, len 4
        internal static string ReadTextAt6326Length4() { return TextEncoding.GetString(Blob, 6326, 4); }
        // key 618, len 2
        internal static string ReadTextAt618Length2() { return TextEncoding.GetString(Blob, 618, 2); }
        // key 7526, len 4
        internal static string ReadTextAt7526Length4() { return TextEncoding.GetString(Blob, 7526, 4); }
        // key 116, len 2
        internal static string ReadTextAt116Length2() { return TextEncoding.GetString(Blob, 116, 2); }
        // key 40, len 4
        internal static string ReadTextAt40Length4() { return TextEncoding.GetString(Blob, 40, 4); }
        // key 230, len 2
        internal static string ReadTextAt230Length2() { return TextEncoding.GetString(Blob, 230, 2); }
        // key 7234, len 4
        internal static string ReadTextAt7234Length4() { return TextEncoding.GetString(Blob, 7234, 4); }
        // key 126, len 2
        internal static string ReadTextAt126Length2() { return TextEncoding.GetString(Blob, 126, 2); }
        // key 13484, len 4
        internal static string ReadTextAt13484Length4() { return TextEncoding.GetString(Blob, 13484, 4); }
        // key 594, len 2
        internal static string ReadTextAt594Length2() { return TextEncoding.GetString(Blob, 594, 2); }
        // key 2510, len 4
        internal static string ReadTextAt2510Length4() { return TextEncoding.GetString(Blob, 2510, 4); }
        // key 8, len 2
        internal static string ReadTextAt8Length2() { return TextEncoding.GetString(Blob, 8, 2); }
        // key 6924, len 4
        internal static string ReadTextAt6924Length4() { return TextEncoding.GetString(Blob, 6924, 4); }
        // key 72, len 2
        internal static string ReadTextAt72Length2() { return TextEncoding.GetString(Blob, 72, 2); }
        // key 6916, len 4
        internal static string ReadTextAt6916Length4() { return TextEncoding.GetString(Blob, 6916, 4); }
        // key 204, len 2
        internal static string ReadTextAt204Length2() { return TextEncoding.GetString(Blob, 204, 2); }
        // key 6196, len 4
        internal static string ReadTextAt6196Length4() { return TextEncoding.GetString(Blob, 6196, 4); }
        // key 6780, len 4
        internal static string ReadTextAt6780Length4() { return TextEncoding.GetString(Blob, 6780, 4); }
        // key 180, len 2
        internal static string ReadTextAt180Length2() { return TextEncoding.GetString(Blob, 180, 2); }
        // key 6770, len 4
        internal static string ReadTextAt6770Length4() { return TextEncoding.GetString(Blob, 6770, 4); }
        // key 98, len 2
        internal static string ReadTextAt98Length2() { return TextEncoding.GetString(Blob, 98, 2); }
        // key 6744, len 4
        internal static string ReadTextAt6744Length4() { return TextEncoding.GetString(Blob, 6744, 4); }
        // key 658, len 2
        internal static string ReadTextAt658Length2() { return TextEncoding.GetString(Blob, 658, 2); }
        // key 9194, len 4
        internal static string ReadTextAt9194Length4() { return TextEncoding.GetString(Blob, 9194, 4); }
        // key 12, len 2
        internal static string ReadTextAt12Length2() { return TextEncoding.GetString(Blob, 12, 2); }
        // key 16542, len 4
        internal static string ReadTextAt16542Length4() { return TextEncoding.GetString(Blob, 16542, 4); }
        // key 120, len 2
        internal static string ReadTextAt120Length2() { return TextEncoding.GetString(Blob, 120, 2); }
        // key 6538, len 4
        internal static string ReadTextAt6538Length4() { return TextEncoding.GetString(Blob, 6538, 4); }
        // key 2, len 2
        internal static string ReadTextAt2Length2() { return TextEncoding.GetString(Blob, 2, 2); }
        // key 8030, len 4
        internal static string ReadTextAt8030Length4() { return TextEncoding.GetString(Blob, 8030, 4); }
        // key 202, len 2
        internal static string ReadTextAt202Length2() { return TextEncoding.GetString(Blob, 202, 2); }
        // key 15326, len 4
        internal static string ReadTextAt15326Length4() { return TextEncoding.GetString(Blob, 15326, 4); }
        // key 6322, len 4
        internal static string ReadTextAt6322Length4() { return TextEncoding.GetString(Blob, 6322, 4); }
        // key 250, len 2
        internal static string ReadTextAt250Length2() { return TextEncoding.GetString(Blob, 250, 2); }
        // key 22618, len 4
        internal static string ReadTextAt22618Length4() { return TextEncoding.GetString(Blob, 22618, 4); }
        // key 96, len 2
        internal static string ReadTextAt96Length2() { return TextEncoding.GetString(Blob, 96, 2); }
        // key 6230, len 4
        internal static string ReadTextAt6230Length4() { return TextEncoding.GetString(Blob, 6230, 4); }
        // key 136, len 2
        internal static string ReadTextAt136Length2() { return TextEncoding.GetString(Blob, 136, 2); }
        // key 11170, len 4
        internal static string ReadTextAt11170Length4() { return TextEncoding.GetString(Blob, 11170, 4); }
        // key 1126, len 2
        internal static string ReadTextAt1126Length2() { return TextEncoding.GetString(Blob, 1126, 2); }
        // key 6088, len 4
        internal static string ReadTextAt6088Length4() { return TextEncoding.GetString(Blob, 6088, 4); }
        // key 302, len 2
        internal static string ReadTextAt302Length2() { return TextEncoding.GetString(Blob, 302, 2); }
        // key 6008, len 4
        internal static string ReadTextAt6008Length4() { return TextEncoding.GetString(Blob, 6008, 4); }
        // key 11192, len 2
        internal static string ReadTextAt11192Length2() { return TextEncoding.GetString(Blob, 11192, 2); }
        // key 12476, len 4
        internal static string ReadTextAt12476Length4() { return TextEncoding.GetString(Blob, 12476, 4); }
        // key 306, len 2
        internal static string ReadTextAt306Length2() { return TextEncoding.GetString(Blob, 306, 2); }
        // key 4564, len 4
        internal static string ReadTextAt4564Length4() { return TextEncoding.GetString(Blob, 4564, 4); }
        // key 23400, len 2
        internal static string ReadTextAt23400Length2() { return TextEncoding.GetString(Blob, 23400, 2); }
        // key 5758, len 4
        internal static string ReadTextAt5758Length4() { return TextEncoding.GetString(Blob, 5758, 4); }
        // key 14020, len 4
        internal static string ReadTextAt14020Length4() { return TextEncoding.GetString(Blob, 14020, 4); }
        // key 5710, len 4
        internal static string ReadTextAt5710Length4() { return TextEncoding.GetString(Blob, 5710, 4); }
        // key 5528, len 4
        internal static string ReadTextAt5528Length4() { return TextEncoding.GetString(Blob, 5528, 4); }
        // key 46, len 2
        internal static string ReadTextAt46Length2() { return TextEncoding.GetString(Blob, 46, 2); }
        // key 50, len 2
        internal static string ReadTextAt50Length2() { return TextEncoding.GetString(Blob, 50, 2); }
        // key 366, len 2
        internal static string ReadTextAt366Length2() { return TextEncoding.GetString(Blob, 366, 2); }
        // key 42, len 2
        internal static string ReadTextAt42Length2() { return TextEncoding.GetString(Blob, 42, 2); }
        // key 82, len 2
        internal static string ReadTextAt82Length2() { return TextEncoding.GetString(Blob, 82, 2); }
        // key 3782, len 2
        internal static string ReadTextAt3782Length2() { return TextEncoding.GetString(Blob, 3782, 2); }
        // key 60, len 2
        internal static string ReadTextAt60Length2() { return TextEncoding.GetString(Blob, 60, 2); }
        // key 58, len 2
        internal static string ReadTextAt58Length2() { return TextEncoding.GetString(Blob, 58, 2); }
        // key 308, len 2
        internal static string ReadTextAt308Length2() { return TextEncoding.GetString(Blob, 308, 2); }
        // key 1568, len 2
        internal static string ReadTextAt1568Length2() { return TextEncoding.GetString(Blob, 1568, 2); }
        // key 10, len 2
        internal static string ReadTextAt10Length2() { return TextEncoding.GetString(Blob, 10, 2); }
        // key 62, len 2
        internal static string ReadTextAt62Length2() { return TextEncoding.GetString(Blob, 62, 2); }
        // key 56, len 2
        internal static string ReadTextAt56Length2() { return TextEncoding.GetString(Blob, 56, 2); }
        // key 1066, len 2
        internal static string ReadTextAt1066Length2() { return TextEncoding.GetString(Blob, 1066, 2); }
        // key 38, len 2
        internal static string ReadTextAt38Length2() { return TextEncoding.GetString(Blob, 38, 2); }
        // key 254, len 4
        internal static string ReadTextAt254Length4() { return TextEncoding.GetString(Blob, 254, 4); }
        // key 152, len 4
        internal static string ReadTextAt152Length4() { return TextEncoding.GetString(Blob, 152, 4); }
        // key 144, len 4
        internal static string ReadTextAt144Length4() { return TextEncoding.GetString(Blob, 144, 4); }
        // key 44, len 4
        internal static string ReadTextAt44Length4() { return TextEncoding.GetString(Blob, 44, 4); }
        // key 32, len 4
        internal static string ReadTextAt32Length4() { return TextEncoding.GetString(Blob, 32, 4); }
        // key 24756, len 4
        internal static string ReadTextAt24756Length4() { return TextEncoding.GetString(Blob, 24756, 4); }
        // key 24594, len 4
        internal static string ReadTextAt24594Length4() { return TextEncoding.GetString(Blob, 24594, 4); }
        // key 12442, len 4
        internal static string ReadTextAt12442Length4() { return TextEncoding.GetString(Blob, 12442, 4); }
        // key 24522, len 4
        internal static string ReadTextAt24522Length4() { return TextEncoding.GetString(Blob, 24522, 4); }
        // key 21560, len 4
        internal static string ReadTextAt21560Length4() { return TextEncoding.GetString(Blob, 21560, 4); }
        // key 24372, len 4
        internal static string ReadTextAt24372Length4() { return TextEncoding.GetString(Blob, 24372, 4); }
        // key 11900, len 4
        internal static string ReadTextAt11900Length4() { return TextEncoding.GetString(Blob, 11900, 4); }
        // key 24226, len 4
        internal static string ReadTextAt24226Length4() { return TextEncoding.GetString(Blob, 24226, 4); }
        // key 14666, len 4
        internal static string ReadTextAt14666Length4() { return TextEncoding.GetString(Blob, 14666, 4); }
        // key 24088, len 4
        internal static string ReadTextAt24088Length4() { return TextEncoding.GetString(Blob, 24088, 4); }
        // key 24048, len 4
        internal static string ReadTextAt24048Length4() { return TextEncoding.GetString(Blob, 24048, 4); }
        // key 24038, len 4
        internal static string ReadTextAt24038Length4() { return TextEncoding.GetString(Blob, 24038, 4); }
        // key 24028, len 4
        internal static string ReadTextAt24028Length4() { return TextEncoding.GetString(Blob, 24028, 4); }
        // key 148, len 4
        internal static string ReadTextAt148Length4() { return TextEncoding.GetString(Blob, 148, 4); }
        // key 10774, len 4
        internal static string ReadTextAt10774Length4() { return TextEncoding.GetString(Blob, 10774, 4); }
        // key 23742, len 4
        internal static string ReadTextAt23742Length4() { return TextEncoding.GetString(Blob, 23742, 4); }
        // key 23692, len 4
        internal static string ReadTextAt23692Length4() { return TextEncoding.GetString(Blob, 23692, 4); }
        // key 18370, len 4
        internal static string ReadTextAt18370Length4() { return TextEncoding.GetString(Blob, 18370, 4); }
        // key 23566, len 4
        internal static string ReadTextAt23566Length4() { return TextEncoding.GetString(Blob, 23566, 4); }
        // key 23506, len 4
        internal static string ReadTextAt23506Length4() { return TextEncoding.GetString(Blob, 23506, 4); }
        // key 15924, len 4
        internal static string ReadTextAt15924Length4() { return TextEncoding.GetString(Blob, 15924, 4); }
        // key 23402, len 4
        internal static string ReadTextAt23402Length4() { return TextEncoding.GetString(Blob, 23402, 4); }
        // key 3804, len 4
        internal static string ReadTextAt3804Length4() { return TextEncoding.GetString(Blob, 3804, 4); }
        // key 23256, len 4
        internal static string ReadTextAt23256Length4() { return TextEncoding.GetString(Blob, 23256, 4); }
        // key 2842, len 4
        internal static string ReadTextAt2842Length4() { return TextEncoding.GetString(Blob, 2842, 4); }
        // key 19158, len 4
        internal static string ReadTextAt19158Length4() { return TextEncoding.GetString(Blob, 19158, 4); }
        // key 1034, len 4
        internal static string ReadTextAt1034Length4() { return TextEncoding.GetString(Blob, 1034, 4); }
        // key 22880, len 4
        internal static string ReadTextAt22880Length4() { return TextEncoding.GetString(Blob, 22880, 4); }
        // key 1018, len 4
        internal static string ReadTextAt1018Length4() { return TextEncoding.GetString(Blob, 1018, 4); }
        // key 7250, len 4
        internal static string ReadTextAt7250Length4() { return TextEncoding.GetString(Blob, 7250, 4); }
        // key 22398, len 4
        internal static string ReadTextAt22398Length4() { return TextEncoding.GetString(Blob, 22398, 4); }
        // key 10562, len 4
        internal static string ReadTextAt10562Length4() { return TextEncoding.GetString(Blob, 10562, 4); }
        // key 16886, len 4
        internal static string ReadTextAt16886Length4() { return TextEncoding.GetString(Blob, 16886, 4); }
        // key 22876, len 4
        internal static string ReadTextAt22876Length4() { return TextEncoding.GetString(Blob, 22876, 4); }
        // key 21864, len 4
        internal static string ReadTextAt21864Length4() { return TextEncoding.GetString(Blob, 21864, 4); }
        // key 21678, len 4
        internal static string ReadTextAt21678Length4() { return TextEncoding.GetString(Blob, 21678, 4); }
        // key 21614, len 4
        internal static string ReadTextAt21614Length4() { return TextEncoding.GetString(Blob, 21614, 4); }
        // key 17856, len 4
        internal static string ReadTextAt17856Length4() { return TextEncoding.GetString(Blob, 17856, 4); }
        // key 1936, len 4
        internal static string ReadTextAt1936Length4() { return TextEncoding.GetString(Blob, 1936, 4); }
        // key 21356, len 4
        internal static string ReadTextAt21356Length4() { return TextEncoding.GetString(Blob, 21356, 4); }
        // key 2380, len 4
        internal static string ReadTextAt2380Length4() { return TextEncoding.GetString(Blob, 2380, 4); }
        // key 21162, len 4
        internal static string ReadTextAt21162Length4() { return TextEncoding.GetString(Blob, 21162, 4); }
        // key 11042, len 4
        internal static string ReadTextAt11042Length4() { return TextEncoding.GetString(Blob, 11042, 4); }
        // key 21024, len 4
        internal static string ReadTextAt21024Length4() { return TextEncoding.GetString(Blob, 21024, 4); }
        // key 2220, len 4
        internal static string ReadTextAt2220Length4() { return TextEncoding.GetString(Blob, 2220, 4); }
        // key 6816, len 4
        internal static string ReadTextAt6816Length4() { return TextEncoding.GetString(Blob, 6816, 4); }
        // key 16278, len 4
        internal static string ReadTextAt16278Length4() { return TextEncoding.GetString(Blob, 16278, 4); }
        // key 20456, len 4
        internal static string ReadTextAt20456Length4() { return TextEncoding.GetString(Blob, 20456, 4); }
        // key 20206, len 4
        internal static string ReadTextAt20206Length4() { return TextEncoding.GetString(Blob, 20206, 4); }
        // key 19812, len 4
        internal static string ReadTextAt19812Length4() { return TextEncoding.GetString(Blob, 19812, 4); }
        // key 19690, len 4
        internal static string ReadTextAt19690Length4() { return TextEncoding.GetString(Blob, 19690, 4); }
        // key 236, len 4
        internal static string ReadTextAt236Length4() { return TextEncoding.GetString(Blob, 236, 4); }
        // key 19560, len 4
        internal static string ReadTextAt19560Length4() { return TextEncoding.GetString(Blob, 19560, 4); }
        // key 6920, len 4
        internal static string ReadTextAt6920Length4() { return TextEncoding.GetString(Blob, 6920, 4); }
        // key 19224, len 4
        internal static string ReadTextAt19224Length4() { return TextEncoding.GetString(Blob, 19224, 4); }
        // key 24376, len 4
        internal static string ReadTextAt24376Length4() { return TextEncoding.GetString(Blob, 24376, 4); }
        // key 19118, len 4
        internal static string ReadTextAt19118Length4() { return TextEncoding.GetString(Blob, 19118, 4); }
        // key 1966, len 4
        internal static string ReadTextAt1966Length4() { return TextEncoding.GetString(Blob, 1966, 4); }
        // key 9160, len 4
        internal static string ReadTextAt9160Length4() { return TextEncoding.GetString(Blob, 9160, 4); }
        // key 21624, len 4
        internal static string ReadTextAt21624Length4() { return TextEncoding.GetString(Blob, 21624, 4); }
        // key 18654, len 4
        internal static string ReadTextAt18654Length4() { return TextEncoding.GetString(Blob, 18654, 4); }
        // key 20452, len 4
        internal static string ReadTextAt20452Length4() { return TextEncoding.GetString(Blob, 20452, 4); }
        // key 18292, len 4
        internal static string ReadTextAt18292Length4() { return TextEncoding.GetString(Blob, 18292, 4); }
        // key 18778, len 4
        internal static string ReadTextAt18778Length4() { return TextEncoding.GetString(Blob, 18778, 4); }
        // key 18084, len 4
        internal static string ReadTextAt18084Length4() { return TextEncoding.GetString(Blob, 18084, 4); }
        // key 18006, len 4
        internal static string ReadTextAt18006Length4() { return TextEncoding.GetString(Blob, 18006, 4); }
        // key 160, len 4
        internal static string ReadTextAt160Length4() { return TextEncoding.GetString(Blob, 160, 4); }
        // key 15920, len 4
        internal static string ReadTextAt15920Length4() { return TextEncoding.GetString(Blob, 15920, 4); }
        // key 17742, len 4
        internal static string ReadTextAt17742Length4() { return TextEncoding.GetString(Blob, 17742, 4); }
        // key 2904, len 4
        internal static string ReadTextAt2904Length4() { return TextEncoding.GetString(Blob, 2904, 4); }
        // key 17514, len 4
        internal static string ReadTextAt17514Length4() { return TextEncoding.GetString(Blob, 17514, 4); }
        // key 13498, len 4
        internal static string ReadTextAt13498Length4() { return TextEncoding.GetString(Blob, 13498, 4); }
        // key 24760, len 4
        internal static string ReadTextAt24760Length4() { return TextEncoding.GetString(Blob, 24760, 4); }
        // key 17218, len 4
        internal static string ReadTextAt17218Length4() { return TextEncoding.GetString(Blob, 17218, 4); }
        // key 16546, len 4
        internal static string ReadTextAt16546Length4() { return TextEncoding.GetString(Blob, 16546, 4); }
        // key 16516, len 4
        internal static string ReadTextAt16516Length4() { return TextEncoding.GetString(Blob, 16516, 4); }
        // key 578, len 4
        internal static string ReadTextAt578Length4() { return TextEncoding.GetString(Blob, 578, 4); }
        // key 16274, len 4
        internal static string ReadTextAt16274Length4() { return TextEncoding.GetString(Blob, 16274, 4); }
        // key 36, len 4
        internal static string ReadTextAt36Length4() { return TextEncoding.GetString(Blob, 36, 4); }
        // key 11174, len 4
        internal static string ReadTextAt11174Length4() { return TextEncoding.GetString(Blob, 11174, 4); }
        // key 19162, len 4
        internal static string ReadTextAt19162Length4() { return TextEncoding.GetString(Blob, 19162, 4); }
        // key 15854, len 4
        internal static string ReadTextAt15854Length4() { return TextEncoding.GetString(Blob, 15854, 4); }
        // key 15682, len 4
        internal static string ReadTextAt15682Length4() { return TextEncoding.GetString(Blob, 15682, 4); }
        // key 15542, len 4
        internal static string ReadTextAt15542Length4() { return TextEncoding.GetString(Blob, 15542, 4); }
        // key 2562, len 4
        internal static string ReadTextAt2562Length4() { return TextEncoding.GetString(Blob, 2562, 4); }
        // key 15452, len 4
        internal static string ReadTextAt15452Length4() { return TextEncoding.GetString(Blob, 15452, 4); }
        // key 15298, len 4
        internal static string ReadTextAt15298Length4() { return TextEncoding.GetString(Blob, 15298, 4); }
        // key 15330, len 122
        internal static string ReadTextAt15330Length122() { return TextEncoding.GetString(Blob, 15330, 122); }
        // key 4572, len 12
        internal static string ReadTextAt4572Length12() { return TextEncoding.GetString(Blob, 4572, 12); }
        // key 24488, len 30
        internal static string ReadTextAt24488Length30() { return TextEncoding.GetString(Blob, 24488, 30); }
        // key 23306, len 52
        internal static string ReadTextAt23306Length52() { return TextEncoding.GetString(Blob, 23306, 52); }
        // key 12106, len 76
        internal static string ReadTextAt12106Length76() { return TextEncoding.GetString(Blob, 12106, 76); }
        // key 11046, len 90
        internal static string ReadTextAt11046Length90() { return TextEncoding.GetString(Blob, 11046, 90); }
        // key 9396, len 54
        internal static string ReadTextAt9396Length54() { return TextEncoding.GetString(Blob, 9396, 54); }
        // key 4076, len 46
        internal static string ReadTextAt4076Length46() { return TextEncoding.GetString(Blob, 4076, 46); }
        // key 8402, len 44
        internal static string ReadTextAt8402Length44() { return TextEncoding.GetString(Blob, 8402, 44); }
        // key 4000, len 60
        internal static string ReadTextAt4000Length60() { return TextEncoding.GetString(Blob, 4000, 60); }
        // key 22090, len 50
        internal static string ReadTextAt22090Length50() { return TextEncoding.GetString(Blob, 22090, 50); }
        // key 15710, len 38
        internal static string ReadTextAt15710Length38() { return TextEncoding.GetString(Blob, 15710, 38); }
        // key 3710, len 44
        internal static string ReadTextAt3710Length44() { return TextEncoding.GetString(Blob, 3710, 44); }
        // key 5118, len 32
        internal static string ReadTextAt5118Length32() { return TextEncoding.GetString(Blob, 5118, 32); }
        // key 4896, len 44
        internal static string ReadTextAt4896Length44() { return TextEncoding.GetString(Blob, 4896, 44); }
        // key 4350, len 38
        internal static string ReadTextAt4350Length38() { return TextEncoding.GetString(Blob, 4350, 38); }
        // key 6036, len 36
        internal static string ReadTextAt6036Length36() { return TextEncoding.GetString(Blob, 6036, 36); }
        // key 11194, len 38
        internal static string ReadTextAt11194Length38() { return TextEncoding.GetString(Blob, 11194, 38); }
        // key 2764, len 78
        internal static string ReadTextAt2764Length78() { return TextEncoding.GetString(Blob, 2764, 78); }
        // key 4974, len 44
        internal static string ReadTextAt4974Length44() { return TextEncoding.GetString(Blob, 4974, 44); }
        // key 1200, len 34
        internal static string ReadTextAt1200Length34() { return TextEncoding.GetString(Blob, 1200, 34); }
        // key 788, len 34
        internal static string ReadTextAt788Length34() { return TextEncoding.GetString(Blob, 788, 34); }
        // key 258, len 50
        internal static string ReadTextAt258Length50() { return TextEncoding.GetString(Blob, 258, 50); }
        // key 21176, len 38
        internal static string ReadTextAt21176Length38() { return TextEncoding.GetString(Blob, 21176, 38); }
        // key 19816, len 68
        internal static string ReadTextAt19816Length68() { return TextEncoding.GetString(Blob, 19816, 68); }
        // key 23366, len 34
        internal static string ReadTextAt23366Length34() { return TextEncoding.GetString(Blob, 23366, 34); }
        // key 22724, len 52
        internal static string ReadTextAt22724Length52() { return TextEncoding.GetString(Blob, 22724, 52); }
        // key 22036, len 52
        internal static string ReadTextAt22036Length52() { return TextEncoding.GetString(Blob, 22036, 52); }
        // key 12336, len 58
        internal static string ReadTextAt12336Length58() { return TextEncoding.GetString(Blob, 12336, 58); }
        // key 20788, len 62
        internal static string ReadTextAt20788Length62() { return TextEncoding.GetString(Blob, 20788, 62); }
        // key 23510, len 56
        internal static string ReadTextAt23510Length56() { return TextEncoding.GetString(Blob, 23510, 56); }
        // key 4158, len 64
        internal static string ReadTextAt4158Length64() { return TextEncoding.GetString(Blob, 4158, 64); }
        // key 3596, len 40
        internal static string ReadTextAt3596Length40() { return TextEncoding.GetString(Blob, 3596, 40); }
        // key 2580, len 78
        internal static string ReadTextAt2580Length78() { return TextEncoding.GetString(Blob, 2580, 78); }
        // key 3410, len 44
        internal static string ReadTextAt3410Length44() { return TextEncoding.GetString(Blob, 3410, 44); }
        // key 1088, len 42
        internal static string ReadTextAt1088Length42() { return TextEncoding.GetString(Blob, 1088, 42); }
        // key 498, len 48
        internal static string ReadTextAt498Length48() { return TextEncoding.GetString(Blob, 498, 48); }
        // key 21668, len 10
        internal static string ReadTextAt21668Length10() { return TextEncoding.GetString(Blob, 21668, 10); }
        // key 8402, len 32
        internal static string ReadTextAt8402Length32() { return TextEncoding.GetString(Blob, 8402, 32); }
        // key 4076, len 34
        internal static string ReadTextAt4076Length34() { return TextEncoding.GetString(Blob, 4076, 34); }
        // key 22090, len 38
        internal static string ReadTextAt22090Length38() { return TextEncoding.GetString(Blob, 22090, 38); }
        // key 15710, len 26
        internal static string ReadTextAt15710Length26() { return TextEncoding.GetString(Blob, 15710, 26); }
        // key 3710, len 32
        internal static string ReadTextAt3710Length32() { return TextEncoding.GetString(Blob, 3710, 32); }
        // key 5118, len 20
        internal static string ReadTextAt5118Length20() { return TextEncoding.GetString(Blob, 5118, 20); }
        // key 4896, len 32
        internal static string ReadTextAt4896Length32() { return TextEncoding.GetString(Blob, 4896, 32); }
        // key 4350, len 26
        internal static string ReadTextAt4350Length26() { return TextEncoding.GetString(Blob, 4350, 26); }
        // key 6036, len 24
        internal static string ReadTextAt6036Length24() { return TextEncoding.GetString(Blob, 6036, 24); }
        // key 8732, len 26
        internal static string ReadTextAt8732Length26() { return TextEncoding.GetString(Blob, 8732, 26); }
        // key 2764, len 66
        internal static string ReadTextAt2764Length66() { return TextEncoding.GetString(Blob, 2764, 66); }
        // key 19694, len 50
        internal static string ReadTextAt19694Length50() { return TextEncoding.GetString(Blob, 19694, 50); }
        // key 258, len 18
        internal static string ReadTextAt258Length18() { return TextEncoding.GetString(Blob, 258, 18); }
        // key 258, len 38
        internal static string ReadTextAt258Length38() { return TextEncoding.GetString(Blob, 258, 38); }
        // key 2190, len 24
        internal static string ReadTextAt2190Length24() { return TextEncoding.GetString(Blob, 2190, 24); }
        // key 13130, len 24
        internal static string ReadTextAt13130Length24() { return TextEncoding.GetString(Blob, 13130, 24); }
        // key 6928, len 26
        internal static string ReadTextAt6928Length26() { return TextEncoding.GetString(Blob, 6928, 26); }
        // key 16054, len 38
        internal static string ReadTextAt16054Length38() { return TextEncoding.GetString(Blob, 16054, 38); }
        // key 17664, len 56
        internal static string ReadTextAt17664Length56() { return TextEncoding.GetString(Blob, 17664, 56); }
        // key 16520, len 22
        internal static string ReadTextAt16520Length22() { return TextEncoding.GetString(Blob, 16520, 22); }
        // key 4816, len 40
        internal static string ReadTextAt4816Length40() { return TextEncoding.GetString(Blob, 4816, 40); }
        // key 19624, len 40
        internal static string ReadTextAt19624Length40() { return TextEncoding.GetString(Blob, 19624, 40); }
        // key 4770, len 46
        internal static string ReadTextAt4770Length46() { return TextEncoding.GetString(Blob, 4770, 46); }
        // key 14616, len 50
        internal static string ReadTextAt14616Length50() { return TextEncoding.GetString(Blob, 14616, 50); }
        // key 14254, len 44
        internal static string ReadTextAt14254Length44() { return TextEncoding.GetString(Blob, 14254, 44); }
        // key 11262, len 168
        internal static string ReadTextAt11262Length168() { return TextEncoding.GetString(Blob, 11262, 168); }
        // key 8688, len 70
        internal static string ReadTextAt8688Length70() { return TextEncoding.GetString(Blob, 8688, 70); }
        // key 2714, len 50
        internal static string ReadTextAt2714Length50() { return TextEncoding.GetString(Blob, 2714, 50); }
        // key 8962, len 22
        internal static string ReadTextAt8962Length22() { return TextEncoding.GetString(Blob, 8962, 22); }
        // key 15290, len 8
        internal static string ReadTextAt15290Length8() { return TextEncoding.GetString(Blob, 15290, 8); }
        // key 1578, len 72
        internal static string ReadTextAt1578Length72() { return TextEncoding.GetString(Blob, 1578, 72); }
        // key 9710, len 24
        internal static string ReadTextAt9710Length24() { return TextEncoding.GetString(Blob, 9710, 24); }
        // key 1970, len 46
        internal static string ReadTextAt1970Length46() { return TextEncoding.GetString(Blob, 1970, 46); }
        // key 13936, len 84
        internal static string ReadTextAt13936Length84() { return TextEncoding.GetString(Blob, 13936, 84); }
    }
}

/*
 * QRStructureAppendCharacter keeps the parity byte it is given and offers a static XOR parity over
 * a value's bytes. The other classes in this file only hold constants and static fields.
 */
namespace App.Strings {
    internal class ReservedHelper {
    }
    internal class MaxiCodeConstants {
        internal const int SymbolCharCount = 33;
        internal const char RecordSeparator = '\u001E';
        internal const char GroupSeparator = '\u001D';
        /// <summary>
        /// Built once from two BlobTextReader strings, with a record separator after the first and
        /// a group separator after the second.
        /// </summary>
        internal static string Header = string.Concat(BlobTextReader.ReadText300(), RecordSeparator.ToString(), BlobTextReader.ReadText301(), GroupSeparator.ToString());
    }
}
namespace Vintasoft.Barcode.BarcodeInfo {
    public sealed class QRStructureAppendCharacter : StructureAppendCharacter {
        private byte _parityData;
        public QRStructureAppendCharacter(int symbolPosition, int symbolCount, byte parityData) : base(symbolPosition, symbolCount) {
            _parityData = parityData;
        }
        public byte ParityData {
            get {
                return _parityData;
            }
        }
        /// <summary>
        /// Chars below 256 give one byte and wider ones two bytes, high then low; e.g. U+0141 adds
        /// 0x01 and 0x41. An empty string reaches the byte overload with no bytes.
        /// </summary>
        public static byte CaluculateParityData(string barcodeValue) {
            System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>(barcodeValue.Length);
            for (int i = 0; i < barcodeValue.Length; i++) {
                int code = barcodeValue[i];
                if (code < 256) {
                    bytes.Add((byte)code);
                } else {
                    bytes.Add((byte)(code >> 8));
                    bytes.Add((byte)code);
                }
            }
            return CaluculateParityData(bytes.ToArray());
        }
        /// <summary>
        /// XOR of all bytes, e.g. 0x41 ^ 0x42 = 0x03. It starts from the first byte, so an empty
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public static byte CaluculateParityData(byte[] barcodeValue) {
            byte parity = barcodeValue[0];
            for (int i = 1; i < barcodeValue.Length; i++) {
                parity ^= barcodeValue[i];
            }
            return parity;
        }
    }
}
namespace App.Strings {
    internal class EncodingHelper {
        internal static readonly string encodingName = BlobTextReader.ReadText297();
        private static bool isEncodingLoaded = false;
        private static System.Text.Encoding encoding = null;
    }
}

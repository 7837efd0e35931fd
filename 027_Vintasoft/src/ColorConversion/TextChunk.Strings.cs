namespace ColorConversion
{
    internal partial class TextChunk
    {
        /// <summary>
        /// Returns the text of the chunk.
        /// </summary>
        internal string Text()
        {
            if (this.keyword == null)
                this.DecodeData();
            return this.text;
        }

        /// <summary>
        /// Writes the characters of the string as Latin-1 bytes.
        /// </summary>
        private static void EncodeString(string value, byte[] data, int offset)
        {
            if (latin1Encoding != null)
            {
                latin1Encoding.GetBytes(value, 0, value.Length, data, offset);
                return;
            }
            for (int i = 0; i < value.Length; i++)
                data[offset + i] = (byte)value[i];
        }

        /// <summary>
        /// Reads Latin-1 bytes as a string.
        /// </summary>
        private static string DecodeString(byte[] data, int offset, int count)
        {
            if (latin1Encoding != null)
                return latin1Encoding.GetString(data, offset, count);
            char[] chars = new char[count];
            for (int i = 0; i < count; i++)
                chars[i] = (char)data[offset + i];
            return new string(chars);
        }
    }
}

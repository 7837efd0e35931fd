using System;

namespace ImageProcessingLibrary
{
    /// <summary>
    /// The language chosen in <see cref="IPBatchControl"/>: 0 follows the system, 1 English, 2 German.
    /// </summary>
    public class LangEventArgs : EventArgs
    {
        public LangEventArgs(int lang)
        {
            Lang = lang;
        }

        public int Lang { get; private set; }
    }
}

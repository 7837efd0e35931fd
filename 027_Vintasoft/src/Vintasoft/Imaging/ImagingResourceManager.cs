using System.Collections.Generic;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Holds texts under keys: the parts of the library register their texts, which may be set
    /// before (for example translated) and are then kept.
    /// </summary>
    public class ImagingResourceManager
    {

        Dictionary<string, string> _strings = new Dictionary<string, string>();

        /// <summary>
        /// Sets the text of the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The text.</param>
        /// <param name="overwrite"><b>True</b> if a text the key already has is replaced;
        /// <b>false</b> if it is kept.</param>
        public void SetString(string key, string value, bool overwrite)
        {
            lock (_strings)
            {
                if (overwrite || !_strings.ContainsKey(key))
                    _strings[key] = value;
            }
        }

        /// <summary>
        /// Returns the text of the specified key, or <b>null</b> if the key has no text.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            lock (_strings)
            {
                if (_strings.TryGetValue(key, out value))
                    return value;
            }
            return null;
        }

        /// <summary>
        /// Returns the text of the specified key with the format items replaced by the arguments.
        /// </summary>
        public string GetFormattedString(string key, params object[] args)
        {
            string format = GetString(key);
            if (format == null)
                return null;
            return string.Format(format, args);
        }

    }
}

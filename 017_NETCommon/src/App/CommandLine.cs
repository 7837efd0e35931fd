using System;
using System.Collections.Generic;
using System.Globalization;

namespace NETCommon.App
{
    /// <summary>
    /// Command line parser.
    /// </summary>
    public class CommandLine
    {
        /// <summary>
        /// Keys are stored in lower case, so lookups ignore case.
        /// </summary>
        private string[] args;
        private Dictionary<string, string> values;
        private char sep = '/';

        public CommandLine(string[] args, char sep)
        {
            this.args = args;
            this.sep = sep;
            values = new Dictionary<string, string>();
            foreach (string s in args)
            {
                // Splitting on '=' keeps only the first value part. For example "/a=b=c" gives
                // "b", and "/a=" gives "".
                string[] arr = s.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Length == 0)
                {
                    continue;
                }

                // Takes the separator off the front of the key. An argument without it, such as
                // "x", is still stored as key "x".
                string key = arr[0].TrimStart(sep);
                // If the same key appears more than once, the last one wins.
                values[key.ToLower()] = arr.Length == 1 ? "" : arr[1].Trim('"');
            }
        }

        public CommandLine(string[] args)
            : this(args, '/')
        {
        }

        /// <summary>
        /// Gets if option with the key exists.
        /// </summary>
        public bool IsOptionExists(string key)
        {
            return values.ContainsKey(key.ToLower());
        }

        /// <summary>
        /// Gets option parameter by key.
        /// </summary>
        /// <param name="key">Option key.</param>
        /// <param name="defaultValue">Defalut value.</param>
        public object GetOption(string key, object defaultValue)
        {
            string result = null;
            // When the option is missing, the default object itself is returned, so the typed
            // getters convert the default back to its own type.
            return values.TryGetValue(key.ToLower(), out result) ? 
                result : defaultValue;
        }

        /// <summary>
        /// Gets option parameter as string.
        /// </summary>
        /// <param name="key">Option parameter name.</param>
        /// <param name="defaultValue">Default string value is option is missing.</param>
        public string GetString(string key, string defaultValue)
        {
            try
            {
                return Convert.ToString(this.GetOption(key, defaultValue));
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets option parameter as integer.
        /// </summary>
        /// <param name="key">Option parameter name.</param>
        /// <param name="defaultValue">Default string value is option is missing.</param>
        public int GetInt32(string key, int defaultValue)
        {
            try
            {
                return Convert.ToInt32(this.GetOption(key, defaultValue));
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets option parameter as DateTime.
        /// </summary>
        /// <param name="key">Option key.</param>
        /// <param name="defaultValue">Default value.</param>
        public DateTime GetDateTime(string key, DateTime defaultValue)
        {
            try
            {
                // Dates are parsed with the current culture, unlike GetFloat and GetBool.
                return Convert.ToDateTime(this.GetOption(key, defaultValue));
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets option parameter as enum instance.
        /// </summary>
        /// <param name="key">Option key.</param>
        /// <param name="defaultValue">Default value.</param>
        public Enum GetEnum(string key, Enum defaultValue)
        {
            // This is not wrapped in try, so a value that is not a valid name throws instead of
            // falling back to the default. Matching ignores case.
            return (Enum)Enum.Parse(defaultValue.GetType(),
                GetString(key, defaultValue.ToString()), true);
        }

        /// <summary>
        /// Gets option parameter as float.
        /// </summary>
        /// <param name="key">Option parameter name.</param>
        /// <param name="defaultValue">Default string value is option is missing.</param>
        public float GetFloat(string key, float defaultValue)
        {
            try
            {
                return (float)Convert.ToDouble(this.GetOption(key, defaultValue),
                    System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets option parameter as bool.
        /// </summary>
        /// <param name="key">Option parameter name.</param>
        /// <param name="defaultValue">Default string value is option is missing.</param>
        public bool GetBool(string key, bool defaultValue)
        {
            try
            {
                return Convert.ToBoolean(this.GetOption(key, defaultValue),
                    System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }
    }
}

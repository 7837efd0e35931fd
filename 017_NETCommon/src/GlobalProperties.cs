using System;


namespace NETCommon
{
    /// <summary>
    /// The GlobalProperties class exposes properties that can be remotely accessed
    /// via an appdomain, by any other assemblies compatible implementation.  This 
    /// allows a developer to maintain access to values that need to used over and
    /// over for an application
    /// </summary>
    public static class GlobalProperties
    {
        /// <summary>
        /// Gets the property value if it exists, if not it returns null.
        /// </summary>
        /// <param name="propName">The property name to set in the GlobalProperties via the name</param>
        /// <returns>Returns the object for the propName in GlobalProperties, if it exists, if not it returns null</returns>
        public static object Get(string propName)
        {
            // Values live in the current AppDomain's data store, so they are shared by all code in
            // the same domain and gone when it unloads.
            return System.AppDomain.CurrentDomain.GetData(propName);
        }

        /// <summary>
        /// Sets a Global Property according to the name and value passed in
        /// </summary>
        /// <param name="propName">The property name to set in the GlobalProperties</param>
        /// <param name="value">The object to associate with the global property</param>
        public static void Set(string propName, object value)
        {
            System.AppDomain.CurrentDomain.SetData(propName, value);
        }
        /// <summary>
        /// Gets the property value if it exists, if not it returns a default value
        /// </summary>
        /// <param name="propName">The property name to set in the GlobalProperties</param>
        /// <param name="defValue">The default string to use, if the property doesn't exist</param>
        /// <returns>Returns a string of the global property</returns>
        public static string GetString(string propName, string defValue)
        {
            try
            {
                object temp = null;
                // A missing name gives null, so a value stored as null is treated as absent and
                // yields the default.
                if ((temp = Get(propName)) != null)
                    return temp.ToString();

                return defValue;
            }
            catch { return defValue; }
        }
        /// <summary>
        /// Gets the property value as a bool, if it exists, if not it returns a default value
        /// </summary>
        /// <param name="propName">The property name to set in the GlobalProperties</param>
        /// <param name="defValue">The default bool to use, if the property doesn't exist</param>
        /// <returns>Returns a bool of the global property</returns>
        public static bool GetBool(string propName, bool defValue)
        {
            try
            {
                object temp = null;
                // Convert.ToBoolean takes bools, numbers (non-zero is true) and the strings
                // "true"/"false". Any other value throws and falls to the default.
                if ((temp = Get(propName)) != null)
                    return Convert.ToBoolean(temp);

                return defValue;
            }
            catch { return defValue; }
        }
        /// <summary>
        /// Gets the property value as an integer, if it exists, if not it returns a default value
        /// </summary>
        /// <param name="propName">The property name to set in the GlobalProperties</param>
        /// <param name="defValue">The default integer to use, if the property doesn't exist</param>
        /// <returns>Returns a int32 of the global property</returns>
        public static int GetInt32(string propName, int defValue)
        {
            try
            {
                object temp = null;
                // A value out of Int32 range or not numeric throws and the default is returned
                // instead.
                if ((temp = Get(propName)) != null)
                    return Convert.ToInt32(temp);

                return defValue;
            }
            catch { return defValue; }
        }
    }
}

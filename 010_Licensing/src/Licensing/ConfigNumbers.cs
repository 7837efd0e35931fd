namespace Licensing
{
    /// <summary>
    /// The table through which the code reads its own numbers. The values are hidden and not part
    /// of the code base, so every id gives the default value.
    /// </summary>
    internal static class ConfigNumbers
    {
        internal static int Get(int id) { return default(int); }
        internal static int GetInt(int id) { return default(int); }
        internal static int GetInt32(int id) { return default(int); }
        internal static int GetNumber(int id) { return default(int); }
        internal static int GetValue(int id) { return default(int); }
        internal static int ca3ce32f4fa0d7e4c78001496e157cf83(int id) { return default(int); }
        internal static double GetDouble(int id) { return default(double); }
        internal static float GetFloat(int id) { return default(float); }
        internal static float GetSingle(int id) { return default(float); }
    }
}

/*
 * Provides message texts as static fields, each assigned once during type initialization from
 * calls into StringTable, with ErrorText01 formed by joining two such results. Callers read these
 * fields instead of literals, as BoxReader does with ErrorText23 when an extended box size is too
 * large.
 */
namespace App
{
    internal static class ResourceStrings
    {
        internal const int ShortSizeBytes = 2;
        /// <summary>
        /// ErrorText01 is the only entry built from two parts, a StringTable result followed by a
        /// TextSourceHelper result.
        /// </summary>
        internal static readonly string ErrorText01 = StringTable.Μ() + TextSourceHelper.anv();
        internal static readonly string ErrorText02 = StringTable.Ξ();
        internal static readonly string ErrorText03 = StringTable.Ο();
        internal static readonly string ErrorText04 = StringTable.Π();
        internal static readonly string ErrorText05 = StringTable.Ρ();
        internal static readonly string ErrorText06 = StringTable.Σ();
        internal static readonly string ErrorText07 = StringTable.Τ();
        internal static readonly string ErrorText08 = StringTable.Υ();
        internal static readonly string ErrorText09 = StringTable.Φ();
        internal static readonly string ErrorText10 = StringTable.Χ();
        internal static readonly string ErrorText11 = StringTable.Ψ();
        internal static readonly string ErrorText12 = StringTable.Ω();
        internal static readonly string ErrorText13 = StringTable.Ϊ();
        internal static readonly string ErrorText14 = StringTable.Ϋ();
        internal static readonly string ErrorText15 = StringTable.ά();
        internal static readonly string ErrorText16 = StringTable.έ();
        internal static readonly string ErrorText17 = StringTable.ή();
        internal static readonly string ErrorText18 = StringTable.ί();
        internal static readonly string ErrorText19 = StringTable.ΰ();
        internal static readonly string ErrorText20 = StringTable.α();
        internal static readonly string ErrorText21 = StringTable.β();
        internal static readonly string ErrorText22 = StringTable.γ();
        /// <summary>
        /// BoxReader.ReadBox throws NotSupportedException with this text when a 64-bit box size
        /// does not fit in 32 bits.
        /// </summary>
        internal static readonly string ErrorText23 = StringTable.δ();
        internal static readonly string ErrorText24 = StringTable.ε();
        internal static readonly string ErrorText25 = StringTable.ζ();
        internal static readonly string ErrorText26 = StringTable.η();
        internal static readonly string ErrorText27 = StringTable.θ();
        internal static readonly string ErrorText28 = StringTable.ι();
    }
}

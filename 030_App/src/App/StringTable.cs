namespace App
{
    /// <summary>
    /// The codec's hidden text table: its texts are not part of this rebuild, so each member
    /// returns an empty string.
    /// </summary>
    internal static class StringTable
    {
        internal static string ResourceText01()
        {
            return string.Empty;
        }

        internal static string ResourceText02()
        {
            return string.Empty;
        }

        internal static string ResourceText03()
        {
            return string.Empty;
        }

        internal static string ResourceText04()
        {
            return string.Empty;
        }

        internal static string ResourceText05()
        {
            return string.Empty;
        }

        internal static string ResourceText06()
        {
            return string.Empty;
        }

        internal static string ResourceText07()
        {
            return string.Empty;
        }

        internal static string Μ()
        {
            return string.Empty;
        }

        internal static string Ξ()
        {
            return string.Empty;
        }

        internal static string Ο()
        {
            return string.Empty;
        }

        internal static string Π()
        {
            return string.Empty;
        }

        internal static string Ρ()
        {
            return string.Empty;
        }

        internal static string Σ()
        {
            return string.Empty;
        }

        internal static string Τ()
        {
            return string.Empty;
        }

        internal static string Υ()
        {
            return string.Empty;
        }

        internal static string Φ()
        {
            return string.Empty;
        }

        internal static string Χ()
        {
            return string.Empty;
        }

        internal static string Ψ()
        {
            return string.Empty;
        }

        internal static string Ω()
        {
            return string.Empty;
        }

        internal static string Ϊ()
        {
            return string.Empty;
        }

        internal static string Ϋ()
        {
            return string.Empty;
        }

        internal static string ά()
        {
            return string.Empty;
        }

        internal static string έ()
        {
            return string.Empty;
        }

        internal static string ή()
        {
            return string.Empty;
        }

        internal static string ί()
        {
            return string.Empty;
        }

        internal static string ΰ()
        {
            return string.Empty;
        }

        internal static string α()
        {
            return string.Empty;
        }

        internal static string β()
        {
            return string.Empty;
        }

        internal static string γ()
        {
            return string.Empty;
        }

        internal static string δ()
        {
            return string.Empty;
        }

        internal static string ε()
        {
            return string.Empty;
        }

        internal static string ζ()
        {
            return string.Empty;
        }

        internal static string η()
        {
            return string.Empty;
        }

        internal static string θ()
        {
            return string.Empty;
        }

        internal static string ι()
        {
            return string.Empty;
        }

        internal static string μ()
        {
            return string.Empty;
        }

        internal static string ν()
        {
            return string.Empty;
        }

        internal static string ξ()
        {
            return string.Empty;
        }
    }
}

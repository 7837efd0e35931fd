namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the processing pipeline reads (command names, name
    /// patterns, argument names); the texts are not recovered (gaps/README.md rule 1), so each
    /// member returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        /// <summary>
        /// Every member of this part returns string.Empty, whatever the caller uses it for.
        /// </summary>
        internal static string lda()
        {
            return string.Empty;
        }

        internal static string ldb()
        {
            return string.Empty;
        }

        internal static string ldc()
        {
            return string.Empty;
        }

        internal static string ldd()
        {
            return string.Empty;
        }

        internal static string lde()
        {
            return string.Empty;
        }

        internal static string ldf()
        {
            return string.Empty;
        }

        internal static string ldg()
        {
            return string.Empty;
        }

        internal static string ldh()
        {
            return string.Empty;
        }

        internal static string ldi()
        {
            return string.Empty;
        }

        internal static string ldj()
        {
            return string.Empty;
        }

        internal static string ldk()
        {
            return string.Empty;
        }

        internal static string ldl()
        {
            return string.Empty;
        }

        internal static string ldm()
        {
            return string.Empty;
        }

        internal static string ldn()
        {
            return string.Empty;
        }

        internal static string ldo()
        {
            return string.Empty;
        }

        internal static string ldp()
        {
            return string.Empty;
        }

        internal static string ldq()
        {
            return string.Empty;
        }

        internal static string ldr()
        {
            return string.Empty;
        }

        internal static string lds()
        {
            return string.Empty;
        }

        internal static string ldt()
        {
            return string.Empty;
        }

        internal static string kwk()
        {
            return string.Empty;
        }

        /// <summary>
        /// This named member also returns string.Empty, the same as the short-named members above.
        /// </summary>
        internal static string GetTargetTypeCastCommandName()
        {
            return string.Empty;
        }
    }
}

namespace ColorConversion
{
    /// <summary>
    /// The four fields that <see cref="LicenseVerifier"/> checks: three fields of signed data and
    /// the base-64 signature over them.
    /// </summary>
    internal sealed class FrameHeaderInfo
    {
        internal string FirstField;

        internal string SecondField;

        internal string ThirdField;

        internal string FourthField;
    }
}

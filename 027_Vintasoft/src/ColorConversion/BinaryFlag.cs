namespace ColorConversion
{
    /// <summary>
    /// A one-bit value read from a packed byte (the DHT table class: 0 or 1).
    /// </summary>
    internal enum BinaryFlag : byte
    {
    }
}

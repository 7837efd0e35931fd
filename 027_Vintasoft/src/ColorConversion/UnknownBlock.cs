/*
 * Empty internal class with no members, holding no data.
 */
namespace ColorConversion
{
    internal class UnknownBlock
    { }
}

/*
 * Abstract base for trailer blocks that exposes the trailer byte value as a shared constant.
 */
using Vintasoft.Imaging.Utils;
namespace ColorConversion
{
    internal abstract class GifTerminatorBlock : ImageFileBlockBase
    {
        internal const byte TrailerByte = 0x3B;
        protected GifTerminatorBlock() : base()
        {
        }
    }
}

using App;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace Vintasoft.Imaging.Codecs.Jpeg2000
{
    /// <summary>
    /// Writing the file.
    /// </summary>
    public sealed partial class Jpeg2000File
    {
        /// <summary>
        /// Writes the page (its boxes and codestream) at the current position of the target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="saveChanges">Whether the file's own data is being saved again.</param>
        void Save(BigEndianImageSource target, bool saveChanges)
        {
            bool resizable;
            Page.SaveCodestreamToFile(target, new ContiguousCodestream.Position(target.Position), out resizable);
            target.Stream.Flush();
        }
    }
}

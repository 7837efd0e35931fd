using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// An application segment whose data is kept as it is (no identifier is known for it).
    /// </summary>
    internal class AppSegment : ApplicationSegment
    {
        internal AppSegment(JpegMarker marker, byte[] data)
            : base(marker, data)
        {
        }

        internal AppSegment(ImageFileSource source, JpegMarker marker)
            : base(source, marker)
        {
        }

        internal override void Write(ImageFileSource target)
        {
            this.LoadData();
            base.Write(target);
            target.WriteBytes(this.data, 0, this.data.Length);
        }
    }
}

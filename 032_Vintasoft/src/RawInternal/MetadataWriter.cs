using System;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.ImageProcessing.Transforms;

namespace RawInternal
{
    /// <summary>
    /// Keeps the orientation of a page (TIFF Orientation tag or maker note record).
    /// The image is turned with 027's FlipCommand; page sizes are swapped for quarter turns.
    /// </summary>
    internal class MetadataWriter
    {
        internal ImageRotateFlipType RotateFlip = ImageRotateFlipType.RotateNoneFlipNone;

        internal MetadataWriter(TiffTagCollection tags)
        {
            // Without tags or without an Orientation tag, no rotation is kept.
            TiffTag tag = tags == null ? null : tags.Find(TiffTagId.Orientation);
            if (tag == null)
                return;
            // Only the values 3, 6 and 8 are mapped; the other values, including mirrored ones,
            // leave no rotation.
            switch (Convert.ToInt32(tag.Data))
            {
                case 3: RotateFlip = ImageRotateFlipType.Rotate180FlipNone; break;
                case 6: RotateFlip = ImageRotateFlipType.Rotate90FlipNone; break;
                case 8: RotateFlip = ImageRotateFlipType.Rotate270FlipNone; break;
            }
        }

        internal MetadataWriter(ImageRotateFlipType rotateFlip)
        {
            RotateFlip = rotateFlip;
        }

        internal void GetSize(ref int width, ref int height, ref Resolution resolution)
        {
            // Width, height and the two resolution axes are swapped together, so each resolution
            // stays with its own image axis.
            if (((int)RotateFlip / 4) % 2 == 0)
                return;
            int temp = width;
            width = height;
            height = temp;
            resolution = new Resolution(resolution.Vertical, resolution.Horizontal);
        }

        internal void AdjustSize(ref int width, ref int height, ref Resolution resolution)
        {
            GetSize(ref width, ref height, ref resolution);
        }

        internal void Apply(VintasoftImage image)
        {
            // With no rotation the command is skipped, and the image is left untouched.
            if (RotateFlip != ImageRotateFlipType.RotateNoneFlipNone)
                new FlipCommand(RotateFlip).ExecuteInPlace(image);
        }

        internal void ApplyMetadata(VintasoftImage image)
        {
            Apply(image);
        }
    }
}

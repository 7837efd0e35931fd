using System;

namespace RawInternal
{
    /// <summary>
    /// Copies the visible area (top-left width x height) out of raw data.
    /// </summary>
    internal class ImageCropper
    {
        internal ImageCropper()
        {
        }

        internal ushort[] Crop(ushort[] data, int rawWidth, int height, int width, CameraProfile profile)
        {
            ushort[] result = new ushort[width * height];
            for (int y = 0; y < height; y++)
                Array.Copy(data, y * rawWidth, result, y * width, Math.Min(width, Math.Max(0, data.Length - y * rawWidth)));
            return result;
        }
    }
}

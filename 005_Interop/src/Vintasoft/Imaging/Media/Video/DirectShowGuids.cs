using System;

namespace Vintasoft.Imaging.Media.Video
{
    /// <summary>
    /// The DirectShow identifiers of media types, format types, pin categories and device categories.
    /// </summary>
    internal static class DirectShowGuids
    {
        /// <summary>
        /// MEDIATYPE_Video.
        /// </summary>
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");

        /// <summary>
        /// MEDIASUBTYPE_RGB24: 24-bit RGB, rows bottom-up and padded to 4 bytes.
        /// </summary>
        public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");

        /// <summary>
        /// FORMAT_VideoInfo: the format block is a <see cref="VideoInfoHeader"/>.
        /// </summary>
        public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");

        /// <summary>
        /// FORMAT_VideoInfo2: the format block is a <see cref="VideoInfoHeader2"/>.
        /// </summary>
        public static readonly Guid VideoInfo2 = new Guid("f72a76A0-eb0a-11d0-ace4-0000c0cc16ba");

        /// <summary>
        /// PIN_CATEGORY_CAPTURE.
        /// </summary>
        public static readonly Guid PinCategoryCapture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");

        /// <summary>
        /// CLSID_VideoInputDeviceCategory.
        /// </summary>
        public static readonly Guid VideoInputDeviceCategory = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }
}

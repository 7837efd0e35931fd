using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.ColorSpaces
{
    /// <summary>
    /// A colour space of a PDF document.
    /// </summary>
    public partial class PdfColorSpace
    {
        static readonly PdfColorSpace deviceGray = new PdfColorSpace(null, new PdfName("DeviceGray"));
        static readonly PdfColorSpace deviceRgb = new PdfColorSpace(null, new PdfName("DeviceRGB"));
        static readonly PdfColorSpace deviceCmyk = new PdfColorSpace(null, new PdfName("DeviceCMYK"));

        /// <summary>
        /// Gets the number of colour components (for device and CIE-based families).
        /// </summary>
        public virtual int ComponentCount
        {
            get
            {
                PdfBasicObject value = GetObject();
                string family = value is PdfName ? ((PdfName)value).Value : value is PdfArray && ((PdfArray)value).Count > 0 ? ((PdfArray)value).GetName(0) : null;
                switch (family)
                {
                    case "DeviceGray": case "G": case "CalGray": case "Separation": case "Indexed": case "Pattern": return 1;
                    case "DeviceCMYK": case "CMYK": return 4;
                    default: return 3;
                }
            }
        }

        /// <summary>
        /// Returns the DeviceCMYK colour space.
        /// </summary>
        internal static PdfColorSpace GetDeviceCmyk() { return deviceCmyk; }

        /// <summary>
        /// Returns the DeviceGray colour space.
        /// </summary>
        internal static PdfColorSpace GetDeviceGray() { return deviceGray; }

        /// <summary>
        /// Returns the DeviceRGB colour space.
        /// </summary>
        internal static PdfColorSpace GetDeviceRgb() { return deviceRgb; }

        /// <summary>
        /// Returns the device colour space of an ICC profile's colour space (null for others).
        /// </summary>
        internal static PdfColorSpace GetDeviceColorSpace(ColorManagement.ColorSpaceType colorSpace)
        {
            switch (colorSpace)
            {
                case ColorManagement.ColorSpaceType.Gray: return deviceGray;
                case ColorManagement.ColorSpaceType.RGB: return deviceRgb;
                case ColorManagement.ColorSpaceType.CMYK: return deviceCmyk;
                default: return null;
            }
        }

        /// <summary>
        /// Returns the ICC profile of an ICCBased colour space (null for other colour spaces).
        /// </summary>
        internal static PdfIccProfileResource GetIccProfile(PdfColorSpace colorSpace)
        {
            PdfIccBasedColorSpace iccBased = colorSpace as PdfIccBasedColorSpace;
            return iccBased == null ? null : iccBased.IccProfile;
        }

        /// <summary>
        /// Creates the colour space of a name or an array (references followed).
        /// </summary>
        internal static PdfColorSpace Create(PdfDocument document, PdfBasicObject basicObject)
        {
            PdfBasicObject value = basicObject == null ? null : PdfBasicObject.Extract(basicObject);
            string family = value is PdfName ? ((PdfName)value).Value : value is PdfArray && ((PdfArray)value).Count > 0 ? ((PdfArray)value).GetName(0) : null;
            switch (family)
            {
                case null: return null;
                case "DeviceGray": case "G": return deviceGray;
                case "DeviceRGB": case "RGB": return deviceRgb;
                case "DeviceCMYK": case "CMYK": return deviceCmyk;
                case "ICCBased": return new PdfIccBasedColorSpace(document, basicObject);
                case "DeviceN": return new PdfDeviceNColorSpace(document, basicObject);
                default: return new PdfColorSpace(document, basicObject);
            }
        }

    }

    /// <summary>
    /// A DeviceN colour space: [/DeviceN names alternateSpace tintTransform attributes].
    /// </summary>
    public partial class PdfDeviceNColorSpace
    {
        PdfArray Array { get { return GetObject() as PdfArray; } }

        public override int ComponentCount { get { return GetColorantNames().Count; } }

        internal List<string> GetColorantNames()
        {
            List<string> names = new List<string>();
            PdfArray colorants = Array == null || Array.Count < 2 ? null : PdfBasicObject.Extract(Array[1]) as PdfArray;
            for (int i = 0; colorants != null && i < colorants.Count; i++)
                names.Add(colorants.GetName(i));
            return names;
        }

        /// <summary>
        /// Returns the Colorants dictionary of the attributes (null when missing).
        /// </summary>
        internal PdfDictionary GetColorants()
        {
            PdfDictionary attributes = Array == null || Array.Count < 5 ? null : PdfBasicObject.Extract(Array[4]) as PdfDictionary;
            return attributes == null ? null : PdfAnalyzers.GetEntry(attributes, "Colorants") as PdfDictionary;
        }
    }

    /// <summary>
    /// An ICCBased colour space: [/ICCBased stream].
    /// </summary>
    public class PdfIccBasedColorSpace : PdfColorSpace
    {
        internal PdfIccBasedColorSpace(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        public override int ComponentCount { get { PdfStream stream = IccProfile == null ? null : IccProfile.GetDictionary() as PdfStream; return stream == null ? 0 : PdfAnalyzers.GetInt(stream, "N"); } }

        /// <summary>
        /// Gets the ICC profile stream.
        /// </summary>
        internal PdfIccProfileResource IccProfile
        {
            get
            {
                PdfArray array = GetObject() as PdfArray;
                return array == null || array.Count < 2 ? null : new PdfIccProfileResource(Document, array[1]);
            }
        }
    }
}

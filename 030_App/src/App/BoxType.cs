using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;

namespace App
{
    /// <summary>
    /// A four-byte code identifying the type of JPEG 2000 box. 
    /// </summary>
    internal enum BoxType: uint
    {
        /// <summary>
        /// Signature box: ‘jP<SP><SP>’ – 0x6A502020. 
        /// </summary>
        Signature = 0x6A502020,
        /// <summary>
        /// File type box: ‘ftyp’ – 0x66747970. 
        /// </summary>
        FileType = 0x66747970,
        /// <summary>
        /// JP2 header box: ‘jp2h’ – 0x6A703268. 
        /// </summary>
        Jp2Header = 0x6a703268,
        /// <summary>
        /// Image header box: ‘ihdr’ – 0x69686472. 
        /// </summary>
        ImageHeader = 0x69686472,
        /// <summary>
        /// Bits per component box: ‘bpcc’ – 0x62706363. 
        /// </summary>
        BitsPerComponent = 0x62706363,
        /// <summary>
        /// Colour specification box: ‘colr’- 0x636F6C72. 
        /// </summary>
        ColourSpecification = 0x636f6c72,
        /// <summary>
        /// Palette box: ‘pclr’ – 0x70636C72. 
        /// </summary>
        Palette = 0x70636C72,
        /// <summary>
        /// Component mapping box: ‘cmap’ – 0x636D6170. 
        /// </summary>
        ComponentMapping = 0x636D6170,
        /// <summary>
        /// Channel definition box: ‘cdef’ – 0x63646566. 
        /// </summary>
        ChannelDefinition = 0x63646566,
        /// <summary>
        /// Resolution box: ‘res<SP>’ – 0x72657320. 
        /// </summary>
        Resolution = 0x72657320,
        /// <summary>
        /// Capture resolution box: ‘resc’ – 0x72657363. 
        /// </summary>
        CaptureResolution = 0x72657363,
        /// <summary>
        /// Default display resolution box: ‘resd’ – 0x72657364. 
        /// </summary>
        DisplayResolution = 0x72657364,
        /// <summary>
        /// Contiguous codestream box: ‘jp2c’ – 0x6A703263. 
        /// </summary>
        ContiguousCodestream = 0x6a703263,
        /// <summary>
        /// Intellectual property box: ‘jp2i’ – 0x6A703269. 
        /// </summary>
        IntellectualProperty = 0x6a703269,
        /// <summary>
        /// XML box: ‘xml<SP>’ – 0x786D6C20. 
        /// </summary>
        Xml = 0x786D6C20,
        /// <summary>
        /// UUID box: ‘uuid’ – 0x75756964. 
        /// </summary>
        Uuid = 0x75756964,
        /// <summary>
        /// UUID info box: ‘uinf’ – 0x75696E66. 
        /// </summary>
        UuidInfo = 0x75696E66,
        /// <summary>
        /// Box code 0x75637374.
        /// </summary>
        UuidList = 0x75637374,
        /// <summary>
        /// Data entry URL box: ‘url<SP>’ – 0x75726C20.
        /// </summary>
        DataEntryUrl = 0x75726C20,
    }
}

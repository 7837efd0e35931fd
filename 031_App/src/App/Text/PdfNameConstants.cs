/*
 * Gives the rest of the program the PDF name strings it uses in one place. The const fields hold
 * literal PDF names for font subtypes, annotation subtypes, dictionary keys, color space families,
 * stream filters and short filter abbreviations. The compiler copies these literals into every
 * caller, so reading one never runs any code in this class. The static readonly fields work
 * differently: the static constructor fills all 379 CachedPdfString fields from StringTable
 * accessors, then builds the producer identifier from the executing assembly's version. The first
 * read of any readonly field triggers that constructor once, and the values cannot change
 * afterwards.
 */
namespace App.Text
{
	/// <summary>
	/// The names of PDF-entries which are commonly used in a PDF-document.
	/// </summary>
	internal static class PdfNameConstants
	{
		/// <summary>
		/// Document font (Type 0).
		/// </summary>
		internal const string Type0Name = "Type0";

		/// <summary>
		/// Document font (Type 1).
		/// </summary>
		internal const string Type1Name = "Type1";

		/// <summary>
		/// Document font (Multi-Master Type 1).
		/// </summary>
		internal const string MMType1Name = "MMType1";

		/// <summary>
		/// Document font (Type 3).
		/// </summary>
		internal const string Type3Name = "Type3";

		/// <summary>
		/// Document font (TrueType).
		/// </summary>
		internal const string TrueTypeName = "TrueType";

		/// <summary>
		/// Document font (CIDFontType0).
		/// </summary>
		internal const string CIDFontType0Name = "CIDFontType0";

		/// <summary>
		/// Document font system information.
		/// </summary>
		internal const string CIDSystemInfoName = "CIDSystemInfo";

		/// <summary>
		/// Document font (CIDFontType2).
		/// </summary>
		internal const string CIDFontType2Name = "CIDFontType2";

		/// <summary>
		/// Annotation type "Highlight".
		/// </summary>
		internal const string HighlightAnnotationName = "Highlight";

		/// <summary>
		/// Annotation type "Rect".
		/// </summary>
		internal const string RectAnnotationName = "Rect";

		/// <summary>
		/// Annotation type "Link".
		/// </summary>
		internal const string LinkAnnotationName = "Link";

		/// <summary>
		/// Annotation type "Text".
		/// </summary>
		internal const string TextAnnotationName = "Text";

		/// <summary>
		/// Annotation type "Line".
		/// </summary>
		internal const string LineAnnotationName = "Line";

		/// <summary>
		/// Annotation type "Square".
		/// </summary>
		internal const string SquareAnnotationName = "Square";

		/// <summary>
		/// Annotation type "Circle".
		/// </summary>
		internal const string CircleAnnotationName = "Circle";

		/// <summary>
		/// Annotation type "3D".
		/// </summary>
		internal const string ThreeDAnnotationName = "3D";

		/// <summary>
		/// Annotation type "Caret".
		/// </summary>
		internal const string CaretAnnotationName = "Caret";

		/// <summary>
		/// Annotation type "FileAttachment".
		/// </summary>
		internal const string FileAttachmentAnnotationName = "FileAttachment";

		/// <summary>
		/// Annotation type "Ink".
		/// </summary>
		internal const string InkAnnotationName = "Ink";

		/// <summary>
		/// Annotation type "Movie".
		/// </summary>
		internal const string MovieAnnotationName = "Movie";

		/// <summary>
		/// Annotation type "Popup".
		/// </summary>
		internal const string PopupAnnotationName = "Popup";

		/// <summary>
		/// Annotation type "PrinterMark".
		/// </summary>
		internal const string PrinterMarkAnnotationName = "PrinterMark";

		/// <summary>
		/// Annotation type "Screen".
		/// </summary>
		internal const string ScreenAnnotationName = "Screen";

		/// <summary>
		/// Annotation type "Sound".
		/// </summary>
		internal const string SoundAnnotationName = "Sound";

		/// <summary>
		/// Annotation type "Squiggly".
		/// </summary>
		internal const string SquigglyAnnotationName = "Squiggly";

		/// <summary>
		/// Annotation type "StrikeOut".
		/// </summary>
		internal const string StrikeOutAnnotationName = "StrikeOut";

		/// <summary>
		/// Annotation type "TrapNet".
		/// </summary>
		internal const string TrapNetAnnotationName = "TrapNet";

		/// <summary>
		/// Annotation type "Underline".
		/// </summary>
		internal const string UnderlineAnnotationName = "Underline";

		/// <summary>
		/// Annotation type "Watermark".
		/// </summary>
		internal const string WatermarkAnnotationName = "Watermark";

		/// <summary>
		/// Annotation type "Polygon".
		/// </summary>
		internal const string PolygonAnnotationName = "Polygon";

		/// <summary>
		/// Annotation type "PolyLine".
		/// </summary>
		internal const string PolyLineAnnotationName = "PolyLine";

		/// <summary>
		/// Annotation type "Widget".
		/// </summary>
		internal const string WidgetAnnotationName = "Widget";

		/// <summary>
		/// Annotation type "Redact".
		/// </summary>
		internal const string RedactAnnotationName = "Redact";

		/// <summary>
		/// Annotation type "Ruler".
		/// </summary>
		internal const string RulerAnnotationName = "Ruler";

		/// <summary>
		/// Plural value of "Ruler" type names.
		/// </summary>
		internal const string RulersName = "Rulers";

		/// <summary>
		/// Annotation type "Angle".
		/// </summary>
		internal const string AngleAnnotationName = "Angle";

		/// <summary>
		/// Annotation type "FreeText".
		/// </summary>
		internal const string FreeTextAnnotationName = "FreeText";

		/// <summary>
		/// Annotation type "Stamp".
		/// </summary>
		internal const string StampAnnotationName = "Stamp";

		internal const string ShortNameI = "I";

		/// <summary>
		/// Single-letter PDF name N. Like the other ShortName constants around it, it is a plain
		/// literal with no lookup behind it, and reading it never triggers the static constructor.
		/// </summary>
		internal const string ShortNameN = "N";

		/// <summary>
		/// Single-letter PDF name O. It is kept as a separate constant rather than a shared
		/// character, so code that compares names can use ordinary string comparison against it.
		/// </summary>
		internal const string ShortNameO = "O";

		/// <summary>
		/// Single-letter PDF name P, the last of the four ShortName constants. These four differ
		/// only in their letter.
		/// </summary>
		internal const string ShortNameP = "P";

		/// <summary>
		/// Name of the "Page" type.
		/// </summary>
		internal const string PageName = "Page";

		/// <summary>
		/// Dictionary key "ImageMask".
		/// </summary>
		internal const string ImageMaskName = "ImageMask";

		/// <summary>
		/// Dictionary key "ColorSpace".
		/// </summary>
		internal const string ColorSpaceName = "ColorSpace";

		/// <summary>
		/// The device-dependent gray color space.
		/// </summary>
		internal const string DeviceGrayName = "DeviceGray";

		/// <summary>
		/// The device-dependent red-green-blue color space.
		/// </summary>
		internal const string DeviceRgbName = "DeviceRGB";

		/// <summary>
		/// The device-dependent cyan-magenta-yellow-black color space.
		/// </summary>
		internal const string DeviceCmykName = "DeviceCMYK";

		/// <summary>
		/// The default gray color space.
		/// </summary>
		internal const string DefaultGrayName = "DefaultGray";

		/// <summary>
		/// The default red-green-blue color space.
		/// </summary>
		internal const string DefaultRgbName = "DefaultRGB";

		/// <summary>
		/// The default cyan-magenta-yellow-black color space.
		/// </summary>
		internal const string DefaultCmykName = "DefaultCMYK";

		/// <summary>
		/// Holds the same text as IccBasedColorSpaceAlias further down. Code comparing against
		/// either constant therefore matches the same PDF color space name. Changing one without
		/// the other would make the two checks disagree.
		/// </summary>
		internal const string IccBasedColorSpaceName = "ICCBased";

		/// <summary>
		/// Holds the same text as IndexedColorSpaceAlias below. Both names exist, but the string
		/// each one matches is identical.
		/// </summary>
		internal const string IndexedColorSpaceName = "Indexed";

		/// <summary>
		/// PDF name of the Separation color space family. It is a literal, so it is safe to use in
		/// switch labels or attribute arguments, where a static readonly field would not compile.
		/// </summary>
		internal const string SeparationColorSpaceName = "Separation";

		/// <summary>
		/// PDF name of the CalRGB color space family. The spelling and letter case are part of the
		/// PDF name, so they must stay exactly as written for ordinal comparisons to match.
		/// </summary>
		internal const string CalRgbColorSpaceName = "CalRGB";

		/// <summary>
		/// PDF name of the CalGray color space family. Like CalRGB it is a literal that is copied
		/// into callers, not looked up at run time.
		/// </summary>
		internal const string CalGrayColorSpaceName = "CalGray";

		/// <summary>
		/// PDF name of the Lab color space family, the last of the color space family literals
		/// before the subtype aliases.
		/// </summary>
		internal const string LabColorSpaceName = "Lab";

		/// <summary>
		/// ICCBased color space subtype.
		/// </summary>
		internal const string IccBasedColorSpaceAlias = "ICCBased";

		/// <summary>
		/// Indexed color space subtype.
		/// </summary>
		internal const string IndexedColorSpaceAlias = "Indexed";

		/// <summary>
		/// DeviceN color space subtype.
		/// </summary>
		internal const string DeviceNColorSpaceName = "DeviceN";

		/// <summary>
		/// Pattern color space subtype.
		/// </summary>
		internal const string PatternColorSpaceName = "Pattern";

		/// <summary>
		/// Name of the "Pages" type.
		/// </summary>
		internal const string PagesName = "Pages";

		/// <summary>
		/// Name of the "ASCIIHexDecode" filter.
		/// </summary>
		internal const string AsciiHexDecodeFilterName = "ASCIIHexDecode";

		/// <summary>
		/// Name of the "ASCII85Decode" filter.
		/// </summary>
		internal const string Ascii85DecodeFilterName = "ASCII85Decode";

		/// <summary>
		/// Name of the "LZWDecode" filter.
		/// </summary>
		internal const string LzwDecodeFilterName = "LZWDecode";

		/// <summary>
		/// Name of the "FlateDecode" filter.
		/// </summary>
		internal const string FlateDecodeFilterName = "FlateDecode";

		/// <summary>
		/// Name of the "RunLengthDecode" filter.
		/// </summary>
		internal const string RunLengthDecodeFilterName = "RunLengthDecode";

		/// <summary>
		/// Name of the "CCITTFaxDecode" filter.
		/// </summary>
		internal const string CcittFaxDecodeFilterName = "CCITTFaxDecode";

		/// <summary>
		/// Name of the "JBIG2Decode" filter.
		/// </summary>
		internal const string Jbig2DecodeFilterName = "JBIG2Decode";

		/// <summary>
		/// Name of the "DCTDecode" filter.
		/// </summary>
		internal const string DctDecodeFilterName = "DCTDecode";

		/// <summary>
		/// Name of the "JPXDecode" filter.
		/// </summary>
		internal const string JpxDecodeFilterName = "JPXDecode";

		/// <summary>
		/// Name of the "Crypt" filter.
		/// </summary>
		internal const string CryptFilterName = "Crypt";

		/// <summary>
		/// The "ASCIIHexDecode" filter abbreviation.
		/// </summary>
		internal const string AsciiHexFilterAbbreviation = "AHx";

		/// <summary>
		/// The "ASCII85Decode" filter abbreviation.
		/// </summary>
		internal const string Ascii85FilterAbbreviation = "A85";

		/// <summary>
		/// The "LZWDecode" filter abbreviation.
		/// </summary>
		internal const string LzwFilterAbbreviation = "LZW";

		/// <summary>
		/// The "FlateDecode" filter abbreviation.
		/// </summary>
		internal const string FlateFilterAbbreviation = "Fl";

		/// <summary>
		/// The "RunLengthDecode" filter abbreviation.
		/// </summary>
		internal const string RunLengthFilterAbbreviation = "RL";

		/// <summary>
		/// The "CCITTFaxDecode" filter abbreviation.
		/// </summary>
		internal const string CcittFilterAbbreviation = "CCF";

		/// <summary>
		/// The "DCTDecode" filter abbreviation.
		/// </summary>
		internal const string DctFilterAbbreviation = "DCT";

		/// <summary>
		/// Identifier of the producer library, including its version.
		/// </summary>
		internal static readonly string ProducerVersionFormat;

		/// <summary>
		/// First of the 379 CachedPdfString fields. None has an initializer. The static constructor
		/// assigns each one, in numeric order, from a StringTable accessor. Because the fields are
		/// static readonly, only that constructor can set them. After it finishes they are fixed
		/// for the life of the process. Several fields are filled by the same accessor, which the
		/// constructor's comments point out.
		/// </summary>
		internal static readonly string CachedPdfString001;

		internal static readonly string CachedPdfString002;

		internal static readonly string CachedPdfString003;

		internal static readonly string CachedPdfString004;

		internal static readonly string CachedPdfString005;

		internal static readonly string CachedPdfString006;

		internal static readonly string CachedPdfString007;

		internal static readonly string CachedPdfString008;

		internal static readonly string CachedPdfString009;

		internal static readonly string CachedPdfString010;

		internal static readonly string CachedPdfString011;

		internal static readonly string CachedPdfString012;

		internal static readonly string CachedPdfString013;

		internal static readonly string CachedPdfString014;

		internal static readonly string CachedPdfString015;

		internal static readonly string CachedPdfString016;

		internal static readonly string CachedPdfString017;

		internal static readonly string CachedPdfString018;

		internal static readonly string CachedPdfString019;

		internal static readonly string CachedPdfString020;

		internal static readonly string CachedPdfString021;

		internal static readonly string CachedPdfString022;

		internal static readonly string CachedPdfString023;

		internal static readonly string CachedPdfString024;

		internal static readonly string CachedPdfString025;

		internal static readonly string CachedPdfString026;

		internal static readonly string CachedPdfString027;

		internal static readonly string CachedPdfString028;

		internal static readonly string CachedPdfString029;

		internal static readonly string CachedPdfString030;

		internal static readonly string CachedPdfString031;

		internal static readonly string CachedPdfString032;

		internal static readonly string CachedPdfString033;

		internal static readonly string CachedPdfString034;

		internal static readonly string CachedPdfString035;

		internal static readonly string CachedPdfString036;

		internal static readonly string CachedPdfString037;

		internal static readonly string CachedPdfString038;

		internal static readonly string CachedPdfString039;

		internal static readonly string CachedPdfString040;

		internal static readonly string CachedPdfString041;

		internal static readonly string CachedPdfString042;

		internal static readonly string CachedPdfString043;

		internal static readonly string CachedPdfString044;

		internal static readonly string CachedPdfString045;

		internal static readonly string CachedPdfString046;

		internal static readonly string CachedPdfString047;

		internal static readonly string CachedPdfString048;

		internal static readonly string CachedPdfString049;

		internal static readonly string CachedPdfString050;

		internal static readonly string CachedPdfString051;

		internal static readonly string CachedPdfString052;

		internal static readonly string CachedPdfString053;

		internal static readonly string CachedPdfString054;

		internal static readonly string CachedPdfString055;

		internal static readonly string CachedPdfString056;

		internal static readonly string CachedPdfString057;

		internal static readonly string CachedPdfString058;

		internal static readonly string CachedPdfString059;

		internal static readonly string CachedPdfString060;

		internal static readonly string CachedPdfString061;

		internal static readonly string CachedPdfString062;

		internal static readonly string CachedPdfString063;

		internal static readonly string CachedPdfString064;

		internal static readonly string CachedPdfString065;

		internal static readonly string CachedPdfString066;

		internal static readonly string CachedPdfString067;

		internal static readonly string CachedPdfString068;

		internal static readonly string CachedPdfString069;

		internal static readonly string CachedPdfString070;

		internal static readonly string CachedPdfString071;

		internal static readonly string CachedPdfString072;

		internal static readonly string CachedPdfString073;

		internal static readonly string CachedPdfString074;

		internal static readonly string CachedPdfString075;

		internal static readonly string CachedPdfString076;

		internal static readonly string CachedPdfString077;

		internal static readonly string CachedPdfString078;

		internal static readonly string CachedPdfString079;

		internal static readonly string CachedPdfString080;

		internal static readonly string CachedPdfString081;

		internal static readonly string CachedPdfString082;

		internal static readonly string CachedPdfString083;

		internal static readonly string CachedPdfString084;

		internal static readonly string CachedPdfString085;

		internal static readonly string CachedPdfString086;

		internal static readonly string CachedPdfString087;

		internal static readonly string CachedPdfString088;

		internal static readonly string CachedPdfString089;

		internal static readonly string CachedPdfString090;

		internal static readonly string CachedPdfString091;

		internal static readonly string CachedPdfString092;

		internal static readonly string CachedPdfString093;

		internal static readonly string CachedPdfString094;

		internal static readonly string CachedPdfString095;

		internal static readonly string CachedPdfString096;

		internal static readonly string CachedPdfString097;

		internal static readonly string CachedPdfString098;

		internal static readonly string CachedPdfString099;

		internal static readonly string CachedPdfString100;

		internal static readonly string CachedPdfString101;

		internal static readonly string CachedPdfString102;

		internal static readonly string CachedPdfString103;

		internal static readonly string CachedPdfString104;

		internal static readonly string CachedPdfString105;

		internal static readonly string CachedPdfString106;

		internal static readonly string CachedPdfString107;

		internal static readonly string CachedPdfString108;

		internal static readonly string CachedPdfString109;

		internal static readonly string CachedPdfString110;

		internal static readonly string CachedPdfString111;

		internal static readonly string CachedPdfString112;

		internal static readonly string CachedPdfString113;

		internal static readonly string CachedPdfString114;

		internal static readonly string CachedPdfString115;

		internal static readonly string CachedPdfString116;

		internal static readonly string CachedPdfString117;

		internal static readonly string CachedPdfString118;

		internal static readonly string CachedPdfString119;

		internal static readonly string CachedPdfString120;

		internal static readonly string CachedPdfString121;

		internal static readonly string CachedPdfString122;

		internal static readonly string CachedPdfString123;

		internal static readonly string CachedPdfString124;

		internal static readonly string CachedPdfString125;

		internal static readonly string CachedPdfString126;

		internal static readonly string CachedPdfString127;

		internal static readonly string CachedPdfString128;

		internal static readonly string CachedPdfString129;

		internal static readonly string CachedPdfString130;

		internal static readonly string CachedPdfString131;

		internal static readonly string CachedPdfString132;

		internal static readonly string CachedPdfString133;

		internal static readonly string CachedPdfString134;

		internal static readonly string CachedPdfString135;

		internal static readonly string CachedPdfString136;

		internal static readonly string CachedPdfString137;

		internal static readonly string CachedPdfString138;

		internal static readonly string CachedPdfString139;

		internal static readonly string CachedPdfString140;

		internal static readonly string CachedPdfString141;

		internal static readonly string CachedPdfString142;

		internal static readonly string CachedPdfString143;

		internal static readonly string CachedPdfString144;

		internal static readonly string CachedPdfString145;

		internal static readonly string CachedPdfString146;

		internal static readonly string CachedPdfString147;

		internal static readonly string CachedPdfString148;

		internal static readonly string CachedPdfString149;

		internal static readonly string CachedPdfString150;

		internal static readonly string CachedPdfString151;

		internal static readonly string CachedPdfString152;

		internal static readonly string CachedPdfString153;

		internal static readonly string CachedPdfString154;

		internal static readonly string CachedPdfString155;

		internal static readonly string CachedPdfString156;

		internal static readonly string CachedPdfString157;

		internal static readonly string CachedPdfString158;

		internal static readonly string CachedPdfString159;

		internal static readonly string CachedPdfString160;

		internal static readonly string CachedPdfString161;

		internal static readonly string CachedPdfString162;

		internal static readonly string CachedPdfString163;

		internal static readonly string CachedPdfString164;

		internal static readonly string CachedPdfString165;

		internal static readonly string CachedPdfString166;

		internal static readonly string CachedPdfString167;

		internal static readonly string CachedPdfString168;

		internal static readonly string CachedPdfString169;

		internal static readonly string CachedPdfString170;

		internal static readonly string CachedPdfString171;

		internal static readonly string CachedPdfString172;

		internal static readonly string CachedPdfString173;

		internal static readonly string CachedPdfString174;

		internal static readonly string CachedPdfString175;

		internal static readonly string CachedPdfString176;

		internal static readonly string CachedPdfString177;

		internal static readonly string CachedPdfString178;

		internal static readonly string CachedPdfString179;

		internal static readonly string CachedPdfString180;

		internal static readonly string CachedPdfString181;

		internal static readonly string CachedPdfString182;

		internal static readonly string CachedPdfString183;

		internal static readonly string CachedPdfString184;

		internal static readonly string CachedPdfString185;

		internal static readonly string CachedPdfString186;

		internal static readonly string CachedPdfString187;

		internal static readonly string CachedPdfString188;

		internal static readonly string CachedPdfString189;

		internal static readonly string CachedPdfString190;

		internal static readonly string CachedPdfString191;

		internal static readonly string CachedPdfString192;

		internal static readonly string CachedPdfString193;

		internal static readonly string CachedPdfString194;

		internal static readonly string CachedPdfString195;

		internal static readonly string CachedPdfString196;

		internal static readonly string CachedPdfString197;

		internal static readonly string CachedPdfString198;

		internal static readonly string CachedPdfString199;

		internal static readonly string CachedPdfString200;

		internal static readonly string CachedPdfString201;

		internal static readonly string CachedPdfString202;

		internal static readonly string CachedPdfString203;

		internal static readonly string CachedPdfString204;

		internal static readonly string CachedPdfString205;

		internal static readonly string CachedPdfString206;

		internal static readonly string CachedPdfString207;

		internal static readonly string CachedPdfString208;

		internal static readonly string CachedPdfString209;

		internal static readonly string CachedPdfString210;

		internal static readonly string CachedPdfString211;

		internal static readonly string CachedPdfString212;

		internal static readonly string CachedPdfString213;

		internal static readonly string CachedPdfString214;

		internal static readonly string CachedPdfString215;

		internal static readonly string CachedPdfString216;

		internal static readonly string CachedPdfString217;

		internal static readonly string CachedPdfString218;

		internal static readonly string CachedPdfString219;

		internal static readonly string CachedPdfString220;

		internal static readonly string CachedPdfString221;

		internal static readonly string CachedPdfString222;

		internal static readonly string CachedPdfString223;

		internal static readonly string CachedPdfString224;

		internal static readonly string CachedPdfString225;

		internal static readonly string CachedPdfString226;

		internal static readonly string CachedPdfString227;

		internal static readonly string CachedPdfString228;

		internal static readonly string CachedPdfString229;

		internal static readonly string CachedPdfString230;

		internal static readonly string CachedPdfString231;

		internal static readonly string CachedPdfString232;

		internal static readonly string CachedPdfString233;

		internal static readonly string CachedPdfString234;

		internal static readonly string CachedPdfString235;

		internal static readonly string CachedPdfString236;

		internal static readonly string CachedPdfString237;

		internal static readonly string CachedPdfString238;

		internal static readonly string CachedPdfString239;

		internal static readonly string CachedPdfString240;

		internal static readonly string CachedPdfString241;

		internal static readonly string CachedPdfString242;

		internal static readonly string CachedPdfString243;

		internal static readonly string CachedPdfString244;

		internal static readonly string CachedPdfString245;

		internal static readonly string CachedPdfString246;

		internal static readonly string CachedPdfString247;

		internal static readonly string CachedPdfString248;

		internal static readonly string CachedPdfString249;

		internal static readonly string CachedPdfString250;

		internal static readonly string CachedPdfString251;

		internal static readonly string CachedPdfString252;

		internal static readonly string CachedPdfString253;

		internal static readonly string CachedPdfString254;

		internal static readonly string CachedPdfString255;

		internal static readonly string CachedPdfString256;

		internal static readonly string CachedPdfString257;

		internal static readonly string CachedPdfString258;

		internal static readonly string CachedPdfString259;

		internal static readonly string CachedPdfString260;

		internal static readonly string CachedPdfString261;

		internal static readonly string CachedPdfString262;

		internal static readonly string CachedPdfString263;

		internal static readonly string CachedPdfString264;

		internal static readonly string CachedPdfString265;

		internal static readonly string CachedPdfString266;

		internal static readonly string CachedPdfString267;

		internal static readonly string CachedPdfString268;

		internal static readonly string CachedPdfString269;

		internal static readonly string CachedPdfString270;

		internal static readonly string CachedPdfString271;

		internal static readonly string CachedPdfString272;

		internal static readonly string CachedPdfString273;

		internal static readonly string CachedPdfString274;

		internal static readonly string CachedPdfString275;

		internal static readonly string CachedPdfString276;

		internal static readonly string CachedPdfString277;

		internal static readonly string CachedPdfString278;

		internal static readonly string CachedPdfString279;

		internal static readonly string CachedPdfString280;

		internal static readonly string CachedPdfString281;

		internal static readonly string CachedPdfString282;

		internal static readonly string CachedPdfString283;

		internal static readonly string CachedPdfString284;

		internal static readonly string CachedPdfString285;

		internal static readonly string CachedPdfString286;

		internal static readonly string CachedPdfString287;

		internal static readonly string CachedPdfString288;

		internal static readonly string CachedPdfString289;

		internal static readonly string CachedPdfString290;

		internal static readonly string CachedPdfString291;

		internal static readonly string CachedPdfString292;

		internal static readonly string CachedPdfString293;

		internal static readonly string CachedPdfString294;

		internal static readonly string CachedPdfString295;

		internal static readonly string CachedPdfString296;

		internal static readonly string CachedPdfString297;

		internal static readonly string CachedPdfString298;

		internal static readonly string CachedPdfString299;

		internal static readonly string CachedPdfString300;

		internal static readonly string CachedPdfString301;

		internal static readonly string CachedPdfString302;

		internal static readonly string CachedPdfString303;

		internal static readonly string CachedPdfString304;

		internal static readonly string CachedPdfString305;

		internal static readonly string CachedPdfString306;

		internal static readonly string CachedPdfString307;

		internal static readonly string CachedPdfString308;

		internal static readonly string CachedPdfString309;

		internal static readonly string CachedPdfString310;

		internal static readonly string CachedPdfString311;

		internal static readonly string CachedPdfString312;

		internal static readonly string CachedPdfString313;

		internal static readonly string CachedPdfString314;

		internal static readonly string CachedPdfString315;

		internal static readonly string CachedPdfString316;

		internal static readonly string CachedPdfString317;

		internal static readonly string CachedPdfString318;

		internal static readonly string CachedPdfString319;

		internal static readonly string CachedPdfString320;

		internal static readonly string CachedPdfString321;

		internal static readonly string CachedPdfString322;

		internal static readonly string CachedPdfString323;

		internal static readonly string CachedPdfString324;

		internal static readonly string CachedPdfString325;

		internal static readonly string CachedPdfString326;

		internal static readonly string CachedPdfString327;

		internal static readonly string CachedPdfString328;

		internal static readonly string CachedPdfString329;

		internal static readonly string CachedPdfString330;

		internal static readonly string CachedPdfString331;

		internal static readonly string CachedPdfString332;

		internal static readonly string CachedPdfString333;

		internal static readonly string CachedPdfString334;

		internal static readonly string CachedPdfString335;

		internal static readonly string CachedPdfString336;

		internal static readonly string CachedPdfString337;

		internal static readonly string CachedPdfString338;

		internal static readonly string CachedPdfString339;

		internal static readonly string CachedPdfString340;

		internal static readonly string CachedPdfString341;

		internal static readonly string CachedPdfString342;

		internal static readonly string CachedPdfString343;

		internal static readonly string CachedPdfString344;

		internal static readonly string CachedPdfString345;

		internal static readonly string CachedPdfString346;

		internal static readonly string CachedPdfString347;

		internal static readonly string CachedPdfString348;

		internal static readonly string CachedPdfString349;

		internal static readonly string CachedPdfString350;

		internal static readonly string CachedPdfString351;

		internal static readonly string CachedPdfString352;

		internal static readonly string CachedPdfString353;

		internal static readonly string CachedPdfString354;

		internal static readonly string CachedPdfString355;

		internal static readonly string CachedPdfString356;

		/// <summary>
		/// Last cached field declared before ProducerVersion. The numbering continues after that
		/// declaration. Declaration order has no effect on values, because no field here has an
		/// initializer and everything is set inside the static constructor.
		/// </summary>
		internal static readonly string CachedPdfString357;

		/// <summary>
		/// Producer identifier.
		/// </summary>
		internal static readonly string ProducerVersion;

		/// <summary>
		/// CachedPdfString358 is declared after ProducerVersion, but it is still assigned with the
		/// other cached fields, before ProducerVersion is built. Only the order of statements in
		/// the constructor decides when each field gets its value.
		/// </summary>
		internal static readonly string CachedPdfString358;

		internal static readonly string CachedPdfString359;

		internal static readonly string CachedPdfString360;

		internal static readonly string CachedPdfString361;

		internal static readonly string CachedPdfString362;

		internal static readonly string CachedPdfString363;

		internal static readonly string CachedPdfString364;

		internal static readonly string CachedPdfString365;

		internal static readonly string CachedPdfString366;

		internal static readonly string CachedPdfString367;

		internal static readonly string CachedPdfString368;

		internal static readonly string CachedPdfString369;

		internal static readonly string CachedPdfString370;

		internal static readonly string CachedPdfString371;

		internal static readonly string CachedPdfString372;

		internal static readonly string CachedPdfString373;

		internal static readonly string CachedPdfString374;

		internal static readonly string CachedPdfString375;

		internal static readonly string CachedPdfString376;

		internal static readonly string CachedPdfString377;

		internal static readonly string CachedPdfString378;

		/// <summary>
		/// Last cached field. Adding a new one means declaring it here and adding an assignment in
		/// the constructor. Otherwise the new field stays null, because no initializer gives it a
		/// value.
		/// </summary>
		internal static readonly string CachedPdfString379;

		/// <summary>
		/// Runs once per application domain, on the first read of any static readonly field of this
		/// class. Reading a const does not trigger it. All the assignments run in textual order,
		/// and the producer strings are built last. If any StringTable call or the version
		/// formatting throws, the runtime wraps the exception in a TypeInitializationException.
		/// Every later access to these fields then fails too, not just the first one.
		/// </summary>
		static PdfNameConstants()
		{
			// Cached values are read once here, and callers then read the fields instead of
			// calling StringTable each time. Each field receives the result of exactly one
			// accessor call.
			CachedPdfString001 = StringTable.Ύϊ();
			CachedPdfString002 = StringTable.Ύϋ();
			CachedPdfString003 = StringTable.DecodeText1352();
			CachedPdfString004 = StringTable.tzo();
			CachedPdfString005 = StringTable.DecodeText317();
			CachedPdfString006 = StringTable.Ύό();
			CachedPdfString007 = StringTable.DecodeText1074();
			CachedPdfString008 = StringTable.DecodeText247();
			CachedPdfString009 = StringTable.DecodeText248();
			CachedPdfString010 = StringTable.tyf();
			CachedPdfString011 = StringTable.Ύύ();
			CachedPdfString012 = StringTable.Ύώ();
			CachedPdfString013 = StringTable.ΎЁ();
			// DecodeText0743 also fills CachedPdfString233. The two fields come from one accessor,
			// so changing what it returns changes both. To give just one of them a different
			// value, call a different accessor here.
			CachedPdfString014 = StringTable.DecodeText0743();
			// DecodeText176 is called again for CachedPdfString289. Any edit to that accessor
			// affects both fields.
			CachedPdfString015 = StringTable.DecodeText176();
			CachedPdfString016 = StringTable.DecodeText2144();
			// ΎЂ is also used for CachedPdfString194, so these two fields are filled by the same
			// accessor.
			CachedPdfString017 = StringTable.ΎЂ();
			CachedPdfString018 = StringTable.ΎЃ();
			// ΎЄ also supplies CachedPdfString259. Keep this in mind before reassigning either
			// field to a different accessor.
			CachedPdfString019 = StringTable.ΎЄ();
			CachedPdfString020 = StringTable.ΎЅ();
			// ΎІ is called a second time for CachedPdfString042. The two uses are twenty-one
			// fields apart, so the shared source is easy to miss.
			CachedPdfString021 = StringTable.ΎІ();
			CachedPdfString022 = StringTable.ΎЇ();
			CachedPdfString023 = StringTable.ΎЈ();
			// DecodeText319 appears again for CachedPdfString323, so fields 024 and 323 are filled
			// from one accessor.
			CachedPdfString024 = StringTable.DecodeText319();
			CachedPdfString025 = StringTable.ΎЉ();
			CachedPdfString026 = StringTable.ΎЊ();
			// в fills four fields: 027, 087, 229 and 243. Editing what it returns changes all four
			// at once.
			CachedPdfString027 = StringTable.в();
			// ΎЋ is used again for CachedPdfString085.
			CachedPdfString028 = StringTable.ΎЋ();
			CachedPdfString029 = StringTable.ΎЌ();
			CachedPdfString030 = StringTable.uda();
			CachedPdfString031 = StringTable.DecodeText2163();
			CachedPdfString032 = StringTable.ΎЎ();
			CachedPdfString033 = StringTable.ΎЏ();
			CachedPdfString034 = StringTable.ΎА();
			CachedPdfString035 = StringTable.ΎБ();
			CachedPdfString036 = StringTable.ΎВ();
			// ΎГ also fills CachedPdfString304, so the two fields share their source.
			CachedPdfString037 = StringTable.ΎГ();
			CachedPdfString038 = StringTable.ΎД();
			CachedPdfString039 = StringTable.DecodeText292();
			CachedPdfString040 = StringTable.ΎЕ();
			// ΎЖ is called again for CachedPdfString344.
			CachedPdfString041 = StringTable.ΎЖ();
			// Same accessor as CachedPdfString021. The constructor calls it again rather than
			// copying the field, so the two values come from separate calls to ΎІ.
			CachedPdfString042 = StringTable.ΎІ();
			CachedPdfString043 = StringTable.ukq();
			CachedPdfString044 = StringTable.ΎЗ();
			CachedPdfString045 = StringTable.ΎИ();
			CachedPdfString046 = StringTable.ΎЙ();
			CachedPdfString047 = StringTable.ΎК();
			// з fills four fields: 048, 074, 077 and 078.
			CachedPdfString048 = StringTable.з();
			CachedPdfString049 = StringTable.ΎЛ();
			CachedPdfString050 = StringTable.ΎМ();
			// ΎН is also the source of CachedPdfString350.
			CachedPdfString051 = StringTable.ΎН();
			CachedPdfString052 = StringTable.ΎО();
			CachedPdfString053 = StringTable.ΎП();
			CachedPdfString054 = StringTable.ΎР();
			CachedPdfString055 = StringTable.ΎС();
			CachedPdfString056 = StringTable.ΎТ();
			CachedPdfString057 = StringTable.ΎУ();
			CachedPdfString058 = StringTable.ΎФ();
			CachedPdfString059 = StringTable.ΎЧ();
			CachedPdfString060 = StringTable.ΎЦ();
			CachedPdfString061 = StringTable.zqn();
			CachedPdfString062 = StringTable.ΎШ();
			CachedPdfString063 = StringTable.ΎЩ();
			CachedPdfString064 = StringTable.ΎЪ();
			CachedPdfString065 = StringTable.ΎЫ();
			CachedPdfString066 = StringTable.ΎЬ();
			CachedPdfString067 = StringTable.ΎЭ();
			CachedPdfString068 = StringTable.ΎЮ();
			CachedPdfString069 = StringTable.ΎЯ();
			CachedPdfString070 = StringTable.Ύа();
			CachedPdfString071 = StringTable.Ύб();
			CachedPdfString072 = StringTable.Ύв();
			// Ш is the most reused accessor in this constructor. It fills fields 073, 079, 080,
			// 098 and 231, and any change to it reaches all five.
			CachedPdfString073 = StringTable.Ш();
			CachedPdfString074 = StringTable.з();
			// Ч also fills CachedPdfString207.
			CachedPdfString075 = StringTable.Ч();
			// л is called for three fields: 076, 137 and 234.
			CachedPdfString076 = StringTable.л();
			CachedPdfString077 = StringTable.з();
			CachedPdfString078 = StringTable.з();
			CachedPdfString079 = StringTable.Ш();
			CachedPdfString080 = StringTable.Ш();
			CachedPdfString081 = StringTable.Ύг();
			CachedPdfString082 = StringTable.udv();
			CachedPdfString083 = StringTable.ReadSegment_508_10();
			// Ύд is used again for CachedPdfString345.
			CachedPdfString084 = StringTable.Ύд();
			CachedPdfString085 = StringTable.ΎЋ();
			CachedPdfString086 = StringTable.ReadSegment_0_18();
			CachedPdfString087 = StringTable.в();
			CachedPdfString088 = StringTable.Ύе();
			// Ъ supplies four fields: 089, 093, 215 and 369.
			CachedPdfString089 = StringTable.Ъ();
			// Ύж also fills CachedPdfString244.
			CachedPdfString090 = StringTable.Ύж();
			CachedPdfString091 = StringTable.Ύз();
			// zob is used again for CachedPdfString219.
			CachedPdfString092 = StringTable.zob();
			CachedPdfString093 = StringTable.Ъ();
			CachedPdfString094 = StringTable.Ύи();
			CachedPdfString095 = StringTable.Ύй();
			CachedPdfString096 = StringTable.TextAt297882Len4();
			CachedPdfString097 = StringTable.Ύк();
			CachedPdfString098 = StringTable.Ш();
			CachedPdfString099 = StringTable.DecodeText2063();
			CachedPdfString100 = StringTable.Ύл();
			CachedPdfString101 = StringTable.Ύм();
			CachedPdfString102 = StringTable.Ύн();
			// DecodeText0283 fills three fields: 103, 140 and 306.
			CachedPdfString103 = StringTable.DecodeText0283();
			CachedPdfString104 = StringTable.DecodeText0464();
			CachedPdfString105 = StringTable.Ύо();
			CachedPdfString106 = StringTable.Ύп();
			CachedPdfString107 = StringTable.Ύр();
			CachedPdfString108 = StringTable.DecodeText2073();
			CachedPdfString109 = StringTable.DecodeText2083();
			CachedPdfString110 = StringTable.Ύс();
			CachedPdfString111 = StringTable.Ύт();
			CachedPdfString112 = StringTable.Ύу();
			CachedPdfString113 = StringTable.Ύф();
			CachedPdfString114 = StringTable.Ύч();
			// Ύц also supplies CachedPdfString309.
			CachedPdfString115 = StringTable.Ύц();
			CachedPdfString116 = StringTable.ReadSegment_626_4();
			CachedPdfString117 = StringTable.zqo();
			CachedPdfString118 = StringTable.Ύш();
			CachedPdfString119 = StringTable.Ύщ();
			// Ύъ is called again for CachedPdfString250.
			CachedPdfString120 = StringTable.Ύъ();
			// tqc also fills CachedPdfString216.
			CachedPdfString121 = StringTable.tqc();
			CachedPdfString122 = StringTable.DecodeText0853();
			CachedPdfString123 = StringTable.qwt();
			CachedPdfString124 = StringTable.Ύы();
			CachedPdfString125 = StringTable.Ύь();
			CachedPdfString126 = StringTable.Ύэ();
			CachedPdfString127 = StringTable.Ύю();
			CachedPdfString128 = StringTable.Ύя();
			CachedPdfString129 = StringTable.Ύё();
			CachedPdfString130 = StringTable.Ύђ();
			// Ύѓ fills this field, the next one and CachedPdfString208. These are the only
			// back-to-back fields in the constructor that share an accessor apart from 160 and 161
			// and 235 and 236.
			CachedPdfString131 = StringTable.Ύѓ();
			// Same accessor as the line above. The field is still set by its own separate call.
			CachedPdfString132 = StringTable.Ύѓ();
			CachedPdfString133 = StringTable.Ύє();
			CachedPdfString134 = StringTable.Ύѕ();
			CachedPdfString135 = StringTable.Ύі();
			CachedPdfString136 = StringTable.Ύї();
			CachedPdfString137 = StringTable.л();
			CachedPdfString138 = StringTable.Ύј();
			CachedPdfString139 = StringTable.Ύљ();
			CachedPdfString140 = StringTable.DecodeText0283();
			CachedPdfString141 = StringTable.Ύњ();
			CachedPdfString142 = StringTable.Ύћ();
			CachedPdfString143 = StringTable.Ύќ();
			CachedPdfString144 = StringTable.Ύў();
			CachedPdfString145 = StringTable.Ύџ();
			CachedPdfString146 = StringTable.ΎҐ();
			CachedPdfString147 = StringTable.Ύґ();
			CachedPdfString148 = StringTable.ysf();
			CachedPdfString149 = StringTable.ysg();
			CachedPdfString150 = StringTable.ysi();
			CachedPdfString151 = StringTable.ΎҒ();
			CachedPdfString152 = StringTable.Ύғ();
			CachedPdfString153 = StringTable.ώ();
			CachedPdfString154 = StringTable.ΎҖ();
			CachedPdfString155 = StringTable.Ύª();
			CachedPdfString156 = StringTable.ysh();
			CachedPdfString157 = StringTable.Ύҗ();
			CachedPdfString158 = StringTable.ΎҚ();
			CachedPdfString159 = StringTable.Ύқ();
			// ΎҜ also fills CachedPdfString161 on the next line, so the two adjacent fields share
			// their source.
			CachedPdfString160 = StringTable.ΎҜ();
			CachedPdfString161 = StringTable.ΎҜ();
			CachedPdfString162 = StringTable.Ύҝ();
			CachedPdfString163 = StringTable.ΎҢ();
			CachedPdfString164 = StringTable.Ύң();
			CachedPdfString165 = StringTable.ΎҮ();
			CachedPdfString166 = StringTable.DecodeText219();
			CachedPdfString167 = StringTable.Ύү();
			CachedPdfString168 = StringTable.ΎҰ();
			CachedPdfString169 = StringTable.Ύұ();
			CachedPdfString170 = StringTable.ΎҲ();
			CachedPdfString171 = StringTable.Ύҳ();
			CachedPdfString172 = StringTable.ΎҸ();
			CachedPdfString173 = StringTable.Ύҹ();
			CachedPdfString174 = StringTable.ΎҺ();
			CachedPdfString175 = StringTable.Ύһ();
			CachedPdfString176 = StringTable.ΎӘ();
			CachedPdfString177 = StringTable.Ύә();
			CachedPdfString178 = StringTable.ΎӨ();
			CachedPdfString179 = StringTable.Ύө();
			// Starts a run of eleven fields, 180 through 190, each filled from an EncodedText
			// accessor. One of these accessors, EncodedText36064Of8, is used again for
			// CachedPdfString261.
			CachedPdfString180 = StringTable.EncodedText278032Of18();
			CachedPdfString181 = StringTable.EncodedText117910Of18();
			CachedPdfString182 = StringTable.EncodedText50686Of14();
			CachedPdfString183 = StringTable.EncodedText277054Of10();
			// EncodedText36064Of8 is called again later for CachedPdfString261.
			CachedPdfString184 = StringTable.EncodedText36064Of8();
			CachedPdfString185 = StringTable.EncodedText674Of4();
			CachedPdfString186 = StringTable.EncodedText58186Of12();
			CachedPdfString187 = StringTable.EncodedText276380Of12();
			CachedPdfString188 = StringTable.EncodedText255320Of14();
			CachedPdfString189 = StringTable.EncodedText275910Of14();
			CachedPdfString190 = StringTable.EncodedText200124Of14();
			// DecodeText0294 also fills CachedPdfString249.
			CachedPdfString191 = StringTable.DecodeText0294();
			CachedPdfString192 = StringTable.DecodeText0564();
			CachedPdfString193 = StringTable.DecodeText0624();
			CachedPdfString194 = StringTable.ΎЂ();
			CachedPdfString195 = StringTable.DecodeText1522();
			CachedPdfString196 = StringTable.EncodedText275554Of22();
			CachedPdfString197 = StringTable.EncodedText135854Of34();
			CachedPdfString198 = StringTable.и();
			CachedPdfString199 = StringTable.EncodedText36426Of8();
			CachedPdfString200 = StringTable.EncodedText274532Of12();
			CachedPdfString201 = StringTable.EncodedText274244Of12();
			CachedPdfString202 = StringTable.а();
			CachedPdfString203 = StringTable.д();
			CachedPdfString204 = StringTable.DecodeText1552();
			CachedPdfString205 = StringTable.ubc();
			CachedPdfString206 = StringTable.EncodedText273934Of20();
			CachedPdfString207 = StringTable.Ч();
			CachedPdfString208 = StringTable.Ύѓ();
			CachedPdfString209 = StringTable.ReadSegment_2754_4();
			CachedPdfString210 = StringTable.Ь();
			CachedPdfString211 = StringTable.EncodedText13878Of4();
			CachedPdfString212 = StringTable.EncodedText251566Of20();
			CachedPdfString213 = StringTable.EncodedText32152Of4();
			CachedPdfString214 = StringTable.б();
			CachedPdfString215 = StringTable.Ъ();
			CachedPdfString216 = StringTable.tqc();
			CachedPdfString217 = StringTable.DecodeText2153();
			CachedPdfString218 = StringTable.EncodedText135872Of12();
			CachedPdfString219 = StringTable.zob();
			CachedPdfString220 = StringTable.EncodedText272850Of10();
			CachedPdfString221 = StringTable.DecodeText2774();
			CachedPdfString222 = StringTable.EncodedText2126Of4();
			CachedPdfString223 = StringTable.EncodedText272506Of12();
			CachedPdfString224 = StringTable.EncodedText564Of4();
			CachedPdfString225 = StringTable.ζ();
			CachedPdfString226 = StringTable.EncodedText114432Of16();
			CachedPdfString227 = StringTable.ReadSegment_922_4();
			CachedPdfString228 = StringTable.ReadSegment_43710_4();
			CachedPdfString229 = StringTable.в();
			CachedPdfString230 = StringTable.ж();
			CachedPdfString231 = StringTable.Ш();
			CachedPdfString232 = StringTable.uln();
			CachedPdfString233 = StringTable.DecodeText0743();
			CachedPdfString234 = StringTable.л();
			// DecodeText0813 fills this field, the next one and CachedPdfString257, three fields
			// in all.
			CachedPdfString235 = StringTable.DecodeText0813();
			CachedPdfString236 = StringTable.DecodeText0813();
			CachedPdfString237 = StringTable.tzl();
			CachedPdfString238 = StringTable.EncodedText18724Of8();
			CachedPdfString239 = StringTable.DecodeText1492();
			CachedPdfString240 = StringTable.tzn();
			CachedPdfString241 = StringTable.EncodedText62716Of18();
			CachedPdfString242 = StringTable.TextAt52674Len12();
			CachedPdfString243 = StringTable.в();
			CachedPdfString244 = StringTable.Ύж();
			CachedPdfString245 = StringTable.ΏΈ();
			CachedPdfString246 = StringTable.tzs();
			CachedPdfString247 = StringTable.DecodeText0344();
			CachedPdfString248 = StringTable.ΏΉ();
			CachedPdfString249 = StringTable.DecodeText0294();
			CachedPdfString250 = StringTable.Ύъ();
			CachedPdfString251 = StringTable.ΏΊ();
			CachedPdfString252 = StringTable.ΏΌ();
			CachedPdfString253 = StringTable.ΏΎ();
			CachedPdfString254 = StringTable.ΏΏ();
			CachedPdfString255 = StringTable.Ώΐ();
			CachedPdfString256 = StringTable.ΏΑ();
			CachedPdfString257 = StringTable.DecodeText0813();
			CachedPdfString258 = StringTable.ΏΒ();
			CachedPdfString259 = StringTable.ΎЄ();
			CachedPdfString260 = StringTable.ΏΓ();
			CachedPdfString261 = StringTable.EncodedText36064Of8();
			CachedPdfString262 = StringTable.ΏΔ();
			CachedPdfString263 = StringTable.ΏΕ();
			CachedPdfString264 = StringTable.DecodeText2054();
			CachedPdfString265 = StringTable.DecodeText0752();
			CachedPdfString266 = StringTable.ΏΖ();
			CachedPdfString267 = StringTable.ΏΗ();
			CachedPdfString268 = StringTable.ΏΘ();
			CachedPdfString269 = StringTable.DecodeText1943();
			// ΏΙ is used again for CachedPdfString288.
			CachedPdfString270 = StringTable.ΏΙ();
			CachedPdfString271 = StringTable.DecodeText0604();
			CachedPdfString272 = StringTable.ΏΚ();
			CachedPdfString273 = StringTable.ΏΛ();
			CachedPdfString274 = StringTable.ΏΜ();
			CachedPdfString275 = StringTable.ΏΞ();
			CachedPdfString276 = StringTable.ΏΟ();
			CachedPdfString277 = StringTable.ΏΠ();
			CachedPdfString278 = StringTable.ΏΡ();
			CachedPdfString279 = StringTable.ΏΣ();
			CachedPdfString280 = StringTable.tzk();
			CachedPdfString281 = StringTable.DecodeText0634();
			// tsz also supplies CachedPdfString346.
			CachedPdfString282 = StringTable.tsz();
			CachedPdfString283 = StringTable.Ц();
			CachedPdfString284 = StringTable.ΏΤ();
			CachedPdfString285 = StringTable.DecodeText0943();
			CachedPdfString286 = StringTable.ΏΥ();
			CachedPdfString287 = StringTable.DecodeText1923();
			CachedPdfString288 = StringTable.ΏΙ();
			CachedPdfString289 = StringTable.DecodeText176();
			CachedPdfString290 = StringTable.ΏΦ();
			CachedPdfString291 = StringTable.ΏΧ();
			CachedPdfString292 = StringTable.ΏΨ();
			CachedPdfString293 = StringTable.ΏΩ();
			CachedPdfString294 = StringTable.DecodeText1933();
			CachedPdfString295 = StringTable.ΏΪ();
			CachedPdfString296 = StringTable.ΏΫ();
			CachedPdfString297 = StringTable.Ώά();
			CachedPdfString298 = StringTable.Ώέ();
			CachedPdfString299 = StringTable.Ώή();
			CachedPdfString300 = StringTable.Ώί();
			CachedPdfString301 = StringTable.Ώΰ();
			CachedPdfString302 = StringTable.Ώα();
			CachedPdfString303 = StringTable.ReadSegment_10598_14();
			CachedPdfString304 = StringTable.ΎГ();
			CachedPdfString305 = StringTable.Ώβ();
			CachedPdfString306 = StringTable.DecodeText0283();
			CachedPdfString307 = StringTable.Ώγ();
			CachedPdfString308 = StringTable.Ώδ();
			CachedPdfString309 = StringTable.Ύц();
			CachedPdfString310 = StringTable.Ώε();
			CachedPdfString311 = StringTable.Ώζ();
			CachedPdfString312 = StringTable.Ώη();
			CachedPdfString313 = StringTable.qxn();
			CachedPdfString314 = StringTable.Ώθ();
			CachedPdfString315 = StringTable.Ώι();
			CachedPdfString316 = StringTable.Ώκ();
			CachedPdfString317 = StringTable.DecodeText2033();
			CachedPdfString318 = StringTable.Ώλ();
			// Ώμ is called again for CachedPdfString348.
			CachedPdfString319 = StringTable.Ώμ();
			CachedPdfString320 = StringTable.DecodeText0602();
			CachedPdfString321 = StringTable.DecodeText0594();
			// DecodeText321 also fills CachedPdfString332.
			CachedPdfString322 = StringTable.DecodeText321();
			CachedPdfString323 = StringTable.DecodeText319();
			CachedPdfString324 = StringTable.Ών();
			CachedPdfString325 = StringTable.Ώξ();
			CachedPdfString326 = StringTable.Ώο();
			CachedPdfString327 = StringTable.Я();
			CachedPdfString328 = StringTable.Ώπ();
			CachedPdfString329 = StringTable.ukt();
			CachedPdfString330 = StringTable.uku();
			CachedPdfString331 = StringTable.DecodeText0814();
			CachedPdfString332 = StringTable.DecodeText321();
			CachedPdfString333 = StringTable.Ώρ();
			CachedPdfString334 = StringTable.Ώς();
			CachedPdfString335 = StringTable.Ώσ();
			CachedPdfString336 = StringTable.Ώτ();
			CachedPdfString337 = StringTable.Ώυ();
			CachedPdfString338 = StringTable.tzg();
			CachedPdfString339 = StringTable.Ώφ();
			CachedPdfString340 = StringTable.TextAt32154Len16();
			CachedPdfString341 = StringTable.Ώχ();
			CachedPdfString342 = StringTable.DecodeText2043();
			CachedPdfString343 = StringTable.Ώψ();
			CachedPdfString344 = StringTable.ΎЖ();
			CachedPdfString345 = StringTable.Ύд();
			CachedPdfString346 = StringTable.tsz();
			CachedPdfString347 = StringTable.DecodeText2023();
			CachedPdfString348 = StringTable.Ώμ();
			CachedPdfString349 = StringTable.Ώω();
			CachedPdfString350 = StringTable.ΎН();
			CachedPdfString351 = StringTable.DecodeText3254();
			CachedPdfString352 = StringTable.tzd();
			CachedPdfString353 = StringTable.Ώϊ();
			CachedPdfString354 = StringTable.DecodeText3274();
			CachedPdfString355 = StringTable.DecodeText3294();
			CachedPdfString356 = StringTable.DecodeText3304();
			CachedPdfString357 = StringTable.DecodeText3314();
			CachedPdfString358 = StringTable.DecodeText3334();
			// DecodeText0733 and DecodeText0723 fill fields 359 and 360 here. They are called
			// again, in the opposite order, for fields 376 and 377. So 359 pairs with 377, and 360
			// pairs with 376.
			CachedPdfString359 = StringTable.DecodeText0733();
			CachedPdfString360 = StringTable.DecodeText0723();
			CachedPdfString361 = StringTable.Ώϋ();
			CachedPdfString362 = StringTable.Ώό();
			CachedPdfString363 = StringTable.Ώύ();
			CachedPdfString364 = StringTable.Ώώ();
			CachedPdfString365 = StringTable.ΏЁ();
			CachedPdfString366 = StringTable.DecodeText1993();
			CachedPdfString367 = StringTable.ΏЂ();
			CachedPdfString368 = StringTable.ΏЃ();
			CachedPdfString369 = StringTable.Ъ();
			CachedPdfString370 = StringTable.ΏЄ();
			CachedPdfString371 = StringTable.ΏЅ();
			CachedPdfString372 = StringTable.ΏІ();
			CachedPdfString373 = StringTable.ΏЇ();
			CachedPdfString374 = StringTable.DecodeText0713();
			CachedPdfString375 = StringTable.ΏЈ();
			CachedPdfString376 = StringTable.DecodeText0723();
			CachedPdfString377 = StringTable.DecodeText0733();
			CachedPdfString378 = StringTable.ΏЉ();
			// Last cached assignment. All 379 CachedPdfString fields are set by this point, and
			// only the producer strings remain.
			CachedPdfString379 = StringTable.ΏЊ();
			// Reads the version of the assembly that contains this class, not the assembly of the
			// calling program. So the producer text follows this library's build number.
			var executingAssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			var libraryVersionStr = string.Format(StringTable.DecodeText1452(), executingAssemblyVersion.Major, executingAssemblyVersion.Minor);
			// Inserts the major/minor text into a second format string as argument 0, producing
			// the full identifier.
			ProducerVersionFormat = string.Format(StringTable.ΏЋ(), libraryVersionStr);
			// ProducerVersion receives the same string reference as ProducerVersionFormat, so the
			// two fields always hold identical text.
			ProducerVersion = ProducerVersionFormat;
		}
	}
}

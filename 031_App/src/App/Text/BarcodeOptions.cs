/*
 * Exposes a remote barcode-settings object as typed properties, where every read and write goes
 * through the RemoteObject accessors under a property name taken from StringTable. Plain int,
 * bool, double and string values pass straight through in both directions. Enum-typed properties
 * are read back as an int (or a long for Barcode) and cast locally. They are written as a
 * NamedValue carrying a second StringTable name, which RemoteObject uses to find the parameter
 * type in the remote assembly. The remote object is created lazily on the first property access,
 * with no constructor arguments.
 */
using System.Reflection;

namespace App.Text
{
	internal class BarcodeOptions : RemoteObject
	{
		public int MinWidth
		{
			get { return this.GetProperty<int>(StringTable.ΐΰ()); }
			set { this.SetProperty<int>(StringTable.ΐΰ(), value); }
		}

		public int Padding
		{
			get { return this.GetProperty<int>(StringTable.ΐί()); }
			set { this.SetProperty<int>(StringTable.ΐί(), value); }
		}

		public bool Value2DVisible
		{
			get { return this.GetProperty<bool>(StringTable.ΐή()); }
			set { this.SetProperty<bool>(StringTable.ΐή(), value); }
		}

		public bool ValueVisible
		{
			get { return this.GetProperty<bool>(StringTable.ΐέ()); }
			set { this.SetProperty<bool>(StringTable.ΐέ(), value); }
		}

		public Vintasoft.Imaging.Pdf.Tree.InteractiveForms.VintasoftBarcodeSymbologyType Barcode
		{
			// The remote getter's value is unboxed as long before the cast, so the requested T
			// must match the boxed type the remote side returns.
			get { return (Vintasoft.Imaging.Pdf.Tree.InteractiveForms.VintasoftBarcodeSymbologyType)this.GetProperty<long>(StringTable.ΐΫ()); }
			// The NamedValue's second name lets RemoteObject look up the remote enum type, so the
			// setter is matched by that type rather than by the local enum type.
			set { this.SetProperty<NamedValue>(StringTable.ΐΫ(), new NamedValue(value, StringTable.ΐά())); }
		}

		public int PDF417RowHeight
		{
			get { return this.GetProperty<int>(StringTable.ΐΪ()); }
			set { this.SetProperty<int>(StringTable.ΐΪ(), value); }
		}

		public AsnUniversalTag PDF417ErrorCorrectionLevel
		{
			get { return (AsnUniversalTag)this.GetProperty<int>(StringTable.ΐΨ()); }
			set { this.SetProperty<NamedValue>(StringTable.ΐΨ(), new NamedValue(value, StringTable.ΐΩ())); }
		}

		public int PDF417Columns
		{
			get { return this.GetProperty<int>(StringTable.ΐΧ()); }
			set { this.SetProperty<int>(StringTable.ΐΧ(), value); }
		}

		public AsnStringTag QRErrorCorrectionLevel
		{
			get { return (AsnStringTag)this.GetProperty<int>(StringTable.ΐΥ()); }
			set { this.SetProperty<NamedValue>(StringTable.ΐΥ(), new NamedValue(value, StringTable.ΐΦ())); }
		}

		public AsnTagClass HanXinCodeErrorCorrectionLevel
		{
			get { return (AsnTagClass)this.GetProperty<int>(StringTable.ΐΣ()); }
			set { this.SetProperty<NamedValue>(StringTable.ΐΣ(), new NamedValue(value, StringTable.ΐΤ())); }
		}

		public double AztecErrorCorrectionDataPercent
		{
			get { return this.GetProperty<double>(StringTable.ΐΡ()); }
			set { this.SetProperty<double>(StringTable.ΐΡ(), value); }
		}

		public double MaxiCodeResolution
		{
			get { return this.GetProperty<double>(StringTable.ΐΠ()); }
			set { this.SetProperty<double>(StringTable.ΐΠ(), value); }
		}

		public int Height
		{
			get { return this.GetProperty<int>(StringTable.DecodeText0602()); }
			set { this.SetProperty<int>(StringTable.DecodeText0602(), value); }
		}

		public AsnTagForm PixelFormat
		{
			get { return (AsnTagForm)this.GetProperty<int>(StringTable.ΐΞ()); }
			set { this.SetProperty<NamedValue>(StringTable.ΐΞ(), new NamedValue(value, StringTable.ΐΟ())); }
		}

		public string Value
		{
			get { return this.GetProperty<string>(StringTable.DecodeText0964()); }
			set { this.SetProperty<string>(StringTable.DecodeText0964(), value); }
		}

		public ComponentObject[] ValueItems
		{
			get { return this.GetProperty<ComponentObject[]>(StringTable.ΐΛ()); }
			// Each ComponentObject in the array is turned into its remote instance and copied into
			// an array of the remote element type before the setter is called.
			set { this.SetProperty<NamedValue>(StringTable.ΐΛ(), new NamedValue(value, StringTable.ΐΜ())); }
		}

		/// <summary>
		/// Binds to a class in ImagingRuntime.DefaultAssembly named by StringTable, with an empty
		/// constructor argument list.
		/// </summary>
		internal BarcodeOptions()
 			: base(new AssemblyReference(ImagingRuntime.DefaultAssembly, StringTable.ΐα()), new object[]{})
		{
		}
	}
}

using System;
using System.ComponentModel;
using System.Drawing;
namespace IxbevelSoft.Barcode
{
	/// <summary>
	/// Contains grid-line directions for scaning.
	/// </summary>
	[FlagsAttribute]
	public enum ScanDirection
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0x0000,
		
		/// <summary>
		/// Scan from left to right.
		/// </summary>
		LeftToRight = 0x0001,
		
		/// <summary>
		/// Scan from bottom to top.
		/// </summary>
		BottomToTop = 0x0002,

		/// <summary>
		/// Scan from right to left.
		/// </summary>
		RightToLeft = 0x0004,

		/// <summary>
		/// Scan from top to bottom.
		/// </summary>
		TopToBottom = 0x0008
	}
	
	/// <summary>
	/// Specifies types of barcodes.
	/// </summary>
	[FlagsAttribute]
	public enum BarcodeType
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0x0000,

		/// <summary>
		/// Codabar.
		/// </summary>
		Codabar = 0x0001,

		/// <summary>
		/// Code 11.
		/// </summary>
		Code11 = 0x0002,

		/// <summary>
		/// Code 128.
		/// </summary>
		Code128 = 0x0004,

		/// <summary>
		/// Code S25.
		/// </summary>
		CodeS25 = 0x0008,

		/// <summary>
		/// Сode I25.
		/// </summary>
		CodeI25 = 0x0010,

		/// <summary>
		/// Code 39.
		/// </summary>
		Code39 = 0x0020,

		/// <summary>
		/// Code 93.
		/// </summary>
		Code93 = 0x0040,

		/// <summary>
		/// Code EAN.
		/// </summary>
		CodeEAN = 0x0080,

		/// <summary>
		/// Code UPC-A.
		/// </summary>
		CodeUPCA = 0x0100,

		/// <summary>
		/// Code UPC-E.
		/// </summary>
		CodeUPCE = 0x0200,

		/// <summary>
		/// Code Telepen.
		/// </summary>
		CodeTelepen = 0x0400,

		/// <summary>
		/// Code EAN + 2 and EAN + 5.
		/// </summary>
		CodeEANPlus = 0x0800,

		/// <summary>
		/// Code Postnet.
		/// </summary>
		CodePostnet = 0x1000,
		
		/// <summary>
		/// Code Planet.
		/// </summary>
		CodePlanet = 0x2000,

		/// <summary>
		/// Code RM4SCC.
		/// </summary>
		CodeRm4scc = 0x4000
	}
	
	/// <summary>
	/// Provides functionality of scaning the barcodes from image files.
	/// </summary>
	[LicenseProvider(typeof(IxbevelSoftLicenseProvider))]
	public sealed class BarcodeReader
	{
		/// <summary>
		/// Gets or sets types of barcodes for reading.
		/// </summary>
		public BarcodeType ScanBarcodeTypes
		{
			get 
			{ 
				return this.scanBarcodeTypes; 
			}
			
			set 
			{
				this.scanBarcodeTypes = value;
			}
		}
		
		/// <summary>
		/// Gets or sets interval of charomareas on the image, from 1 to 255.
		/// </summary>
		public int ScanInterval
		{
			get 
			{ 
				return this.scanInterval; 
			}
			
			set 
			{
				
				// Zero or negative resets to the default 5, not to the minimum. Values over 255
				// are clamped, so 300 becomes 255.
				if (value <= 0)
					value = 5;
				
				if (value > 255)
					value = 255;
				
				this.scanInterval = value;
			}
		}
		
		/// <summary>
		/// Gets or sets scan direction.
		/// </summary>
		public ScanDirection ScanDirection
		{
			get 
			{ 
				return this.scanDirection; 
			}
			
			set 
			{
				this.scanDirection = value;
			}
		}
		
		/// <summary>
		/// Gets or sets rectangle of barcode scaning.
		/// </summary>
		public Rectangle ScanRectangle
		{
			get 
			{ 
				return this.scanRectangle; 
			}
			
			set 
			{
				this.scanRectangle = value;
			}
		}
		
		/// <summary>
		/// Gets or sets count of barcodes for searching.
		/// </summary>
		public int BarcodesToRead
		{
			get 
			{ 
				return this.barcodesToRead; 
			}
			
			set 
			{
				// Zero or negative becomes 1, so at least one barcode is always requested.
				if (value <= 0)
					value = 1;
				
				this.barcodesToRead = value;
			}
		}
		
		/// <summary>
		/// Type of barcode.
		/// </summary>
		private BarcodeType scanBarcodeTypes						= BarcodeType.Code39;
		
		/// <summary>
		/// Interval of charomareas on the image.
		/// </summary>
		private int scanInterval								= 5;
		
		/// <summary>
		/// Scan direction.
		/// </summary>
		private ScanDirection scanDirection					= ScanDirection.LeftToRight;
		
		/// <summary>
		/// Rectangle of barcode scaning.
		/// </summary>
		private Rectangle scanRectangle						= new Rectangle(0, 0, 1, 1);
		
		/// <summary>
		/// Count of barcodes for reading.
		/// </summary>
		private int barcodesToRead                              = 1;

		/// <summary>
		/// Flag of obtaining of Dispose method.
		/// </summary>
		private bool disposed								= false;
		
		/// <summary>
		/// Image on which the barcode searched.
		/// </summary>
		private Bitmap image							= null;
		
		/// <summary>
		/// Image loading flag.
		/// </summary>
		private bool imageLoaded								= false;
				
		/// <summary>
		/// License of the component.
		/// </summary>
		private License license              = null;

		/// <summary>
		/// Initializes new instance of the BarcodeReader class.
		/// </summary>
		/// <param name="image">image for scan</param>
		public BarcodeReader(Bitmap image)
		{
			// imageLoaded stays false, so Dispose leaves this bitmap to the caller.
			this.image = image;
			// LicenseManager.Validate throws LicenseException if the provider returns no license,
			// so construction fails before any scan.
			this.license = LicenseManager.Validate(typeof(BarcodeReader), this);
		}
		
		/// <summary>
		/// Initializes new instance of the BarcodeReader class.
		/// </summary>
		/// <param name="imagePath">path to the image</param>
		public BarcodeReader(string imagePath)
		{
			// The cast throws if the file loads as a non-bitmap image. GDI+ keeps the file locked
			// until this bitmap is disposed.
			this.image = (Bitmap)System.Drawing.Image.FromFile(imagePath);
			this.imageLoaded = true;
			this.license = LicenseManager.Validate(typeof(BarcodeReader), this);
		}
		
		/// <summary>
		/// Releases resources when the object is finalized.
		/// </summary>
		~BarcodeReader()
		{
			// The finalizer runs the same path as Dispose, including disposing the loaded image
			// and the license.
			Dispose();
		}

		/// <summary>
		/// Releases all resources used by this BarcodeReader.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed)
			{
				// RELEASE MANAGED RESOURCES IF IMAGE FOR SCAN WAS LOADED
				//
				if ((this.imageLoaded) && (this.image != null))
				{
					this.image.Dispose();
					this.image = null;
				}
								
                if (this.license != null)
                {
                    this.license.Dispose();
                    this.license = null;
                }
				
				this.disposed = true;
			}
			
			// SURPRESS FINALIZATION
			//
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Reads barcode of the selected types from the bitmap.
		/// </summary>
		private string ReadBarcode(IxbevelSoft.Barcode.a.k ixbevelSoftBitmap, out BarcodeType barcodeType, out bool centralColor)
		{
			barcodeType = BarcodeType.None;
			centralColor = false;

			// A bitmap whose gk holds fewer than 10 elements yields null with type None.
			if (ixbevelSoftBitmap == null || ixbevelSoftBitmap.gk.Length < 10) return null;
				// SEARCH POSTNET AND PLANET BARCODES
				//
			string result = null;
			// Postal detection returns no value. It only sets barcodeType and centralColor, and a
			// later reader that succeeds overwrites barcodeType. If none succeeds, the result is
			// null with the postal type left set.
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.CodePostnet) > 0 ||
				((int)this.scanBarcodeTypes & (int)BarcodeType.CodePlanet) > 0)
			{
					if (IxbevelSoft.Barcode.a.l.bn(ixbevelSoftBitmap))
					{
						barcodeType = BarcodeType.CodePostnet;
						centralColor = true;
					}
			}

			// When both match, RM4SCC replaces the Postnet type set above.
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.CodeRm4scc) >0)
				if (IxbevelSoft.Barcode.a.e.ha(ixbevelSoftBitmap))
				{
					barcodeType = BarcodeType.CodeRm4scc;
					centralColor = true;
				}

			// The first reader that returns a value wins, so the order of these blocks decides the
			// type reported for ambiguous bars. Code 93 is tried first and S25 last.
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.Code93)>0)
			{
				result = IxbevelSoft.Barcode.a.f.aq(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.Code93;
					return result;
				}
			}
			
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.Code128)>0)
			{
				result = IxbevelSoft.Barcode.a.u.dv(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.Code128;
					return result;
				}
			}
			
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.CodeTelepen)>0)
			{
				result = IxbevelSoft.Barcode.a.v.dw(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.CodeTelepen;
					return result;
				}
			}
			
			// ARE WE SEARCHING FOR EAN/UPC IN GENERAL?
			//
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.CodeEAN)>0)
			{
				// EAN is tried before UPC-E and EAN+2/+5, so a match here hides those kinds.
				result = IxbevelSoft.Barcode.a.d.ak(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.CodeEAN;
					return result;
				}
			}
			
			// ARE WE SEARCHING FOR UPC-E?
			//
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.CodeUPCE)>0)
			{
				result = IxbevelSoft.Barcode.a.q.dl(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.CodeUPCE;
					return result;
				}
			}
			
			// SEARCH FOR EAN+2 / +5 BARCODES
			// 
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.CodeEANPlus)>0)
			{
				result = IxbevelSoft.Barcode.a.c.ah(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.CodeEANPlus;
					return result;
				}
			}
			
			// SEARCH FOR CODE-39 BARCODES
			//
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.Code39)>0)
			{
				result = IxbevelSoft.Barcode.a.t.dr(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.Code39;
					return result;
				}
			}
			
			// SEARCH FOR CODE-11 BARCODES
			//
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.Code11)>0)
			{
				result = IxbevelSoft.Barcode.a.ab.fn(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.Code11;
					return result;
				}
			}
			
			// SEARCH FOR CODABAR BARCODES
			//
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.Codabar)>0)
			{
				result = IxbevelSoft.Barcode.a.ac.fp(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.Codabar;
					return result;
				}
			}
			
			// SEARCH FOR CODE-2/5 INTERLEAVED BARCODES
			//
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.CodeI25)>0)
			{
				result = IxbevelSoft.Barcode.a.s.dn(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.CodeI25;
					return result;
				}
			}
			
			// SEARCH FOR CODE-2/5 STANDART BARCODES
			//
			if (((int)this.scanBarcodeTypes & (int)BarcodeType.CodeS25)>0)
			{
				result = IxbevelSoft.Barcode.a.aa.fl(ixbevelSoftBitmap);
				if (result != null)
				{
					barcodeType = BarcodeType.CodeS25;
					return result;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Reads postal barcode from the bitmap.
		/// </summary>
		private string ReadBarcode(IxbevelSoft.Barcode.a.k ixbevelSoftBitmap, out BarcodeType barcodeType)
		{
			barcodeType = BarcodeType.None;

			if (ixbevelSoftBitmap == null || ixbevelSoftBitmap.gk.Length < 10) return null;
			// SEARCH POSTNET AND PLANET BARCODES
			//
			string result = null;
			// This overload ignores ScanBarcodeTypes. It tries Postnet, then Planet, then RM4SCC,
			// and the first value wins.
			result = IxbevelSoft.Barcode.a.l.bl(ixbevelSoftBitmap);
			if (result != null)
			{
				barcodeType = BarcodeType.CodePostnet;
				return result;
			}

			result = IxbevelSoft.Barcode.a.l.bm(ixbevelSoftBitmap);
			if (result != null)
			{
				barcodeType = BarcodeType.CodePlanet;
				return result;
			}

			result = IxbevelSoft.Barcode.a.e.an(ixbevelSoftBitmap);
			if (result != null)
			{
				barcodeType = BarcodeType.CodeRm4scc;
				return result;
			}

			return null;
		}

	}
}

using System;
using System.Collections.Generic;
using App.Strings;
using Vintasoft.Twain;

namespace Vintasoft.Barcode
{
	/// <summary>
	/// The BarcodeWriter class is used to generate barcode images from an input string.
	/// </summary>
    [System.ComponentModel.LicenseProvider(typeof(VintasoftLicenseProvider))]
    public sealed class BarcodeWriter
	{
		private Dictionary<BarcodeType, BarcodeDecoder> drawerDictionary;
		private int margin;
		private WriterSettings barcodeSettings = new WriterSettings();

		internal int Margin
		{
			get { return margin; }
			set { margin = value; }
		}

		#region Debugging code

		public TimeSpan WriteTime
		{
			get
			{
				return writeTime;
			}
		}

		private TimeSpan writeTime = TimeSpan.MinValue;
		#endregion


		/// <summary>
		/// Gets the encoded value.
		/// </summary>
		/// <value>The encoded value.</value>
		public string EncodedValue
		{
			// Read from Settings on every call, so it follows the current settings. It throws
			// NullReferenceException if Settings was set to null.
			get
			{
				return Settings.GetHeaderText();
			}
		}

		/// <summary>
		/// Gets or sets the settings.
		/// </summary>
		/// <value>The settings.</value>
		public WriterSettings Settings
		{
			get { return barcodeSettings; }
			// There is no null check, so null is stored as given.
			set { barcodeSettings = value; }
		}

		private void CreateDrawerDictionary()
		{
			drawerDictionary = new Dictionary<BarcodeType, BarcodeDecoder>();
		}

		public BarcodeWriter()
		{
			CreateDrawerDictionary();
		}


		/// <summary>
		/// Gets a barcode as bitmap.
		/// </summary>
		/// <returns></returns>
		public System.Drawing.Bitmap GetBarcodeAsBitmap()
		{

			// The package check runs first; if it returns, the method returns null, so callers
			// must allow for null.
			BarcodeGlobalSettings.ThrowUnsupportedPackage();
			return null;
		}

		public System.Drawing.Drawing2D.GraphicsPath GetBarcodeAsGraphicsPath()
		{
			// Same as GetBarcodeAsBitmap: the package check runs, then null is returned.
			BarcodeGlobalSettings.ThrowUnsupportedPackage();
			return null;
		}
	}


    public class BarcodeImageChangedEventArgs : EventArgs
    {

        /// <summary>
        /// Keeps the given image reference; the image is not copied or disposed here.
        /// </summary>
        internal BarcodeImageChangedEventArgs(System.Drawing.Image image)
        {
            m_image = image;
        }


        private System.Drawing.Image m_image;
        public System.Drawing.Image Image
        {
            get { return m_image; }
        }

    }
}

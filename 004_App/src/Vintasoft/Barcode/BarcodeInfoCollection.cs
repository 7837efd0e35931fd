using System;
using System.Collections;
using System.Web;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Security.Permissions;


namespace Vintasoft.Barcode
{
	#region BarcodeInfoCollection

	/// <summary>
	/// Represents a collection of barcodes which are read from an image.
	/// </summary>
	/// <remarks>
	/// You create a BarcodeInfoCollection object when you call one of 
	/// the ReadBarcodes methods of a IBarcodeReader object.
	/// </remarks>
	public sealed class BarcodeInfoCollection : CollectionBase
	{
		#region Fields

        /// <summary>
        /// Set only from inside the assembly; the public BarcodesReadTime property exposes it
        /// read-only.
        /// </summary>
        internal TimeSpan barcodesReadTime;

        #endregion



		#region Properties

        /// <summary>
		/// Gets the time, for which the barcodes are read from the image.
		/// </summary>
        public TimeSpan BarcodesReadTime{
            get{
                return this.barcodesReadTime;
            }
        }

		/// <summary>
		/// Gets and sets the barcode with the specified index.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">If the index is less than 0 or index is greater than Count.</exception>
		/// <param name="index">The index of the barcode to be obtained or set.</param>
		public BarcodeInfo this[int index] 
		{
			get 
			{
				// The cast assumes every entry is a BarcodeInfo; the typed setter below is what
				// keeps it so.
				return ((BarcodeInfo) (List[index]));
			}
			set 
			{
				List[index] = value;
			}
		}
		#endregion


		#region Methods


		/// <summary>
		/// Returns the index of a particular object in the collection.
		/// </summary>
		/// <param name="value">- The object that you want to find.</param>
		/// <returns>The index of the first object found, if found; otherwise, -1.</returns>
		public int IndexOf( BarcodeInfo value ) 
		{
			return List.IndexOf(value);
		}

        /// <summary>
		/// Returns the index of the barcode with the specified barcode value in the collection.
		/// </summary>
		/// <param name="value">- The barcode value that you want to find.</param>
		/// <returns>The index of the first barcode found with the specified value, if found; otherwise, -1.</returns>
		public int IndexOf(string value) 
		{

            // Stays -1 when the collection is empty or no barcode's Value matches.
            int index = -1;

            foreach (object item in List)
            {
                // Value.Equals throws NullReferenceException for an item whose Value is null, so
                // every stored barcode needs a non-null value. A null argument never matches and
                // gives -1.
                if (((BarcodeInfo)item).Value.Equals(value))
                {
                    // Looks the item up again by reference, which returns the first occurrence of
                    // that object; the result can differ from the loop position only if the same
                    // object is stored twice.
                    index = IndexOf((BarcodeInfo)item);
                    break;
                }
            }

            return index;
		}

		/// <summary>
		/// Determines whether the collection contains a particular barcode object.
		/// </summary>
		/// <param name="value">- The barcode Info object that you want to find.</param>
		/// <returns>true if the barcode object exists in the collection; otherwise, false.</returns>
		public bool Contains( BarcodeInfo value ) 
		{
			return List.Contains(value);
		}

        /// <summary>
		/// Determines whether the collection contains a particular barcode object which has the specified value.
		/// </summary>
		/// <param name="value">- The value of the barcode that you want to find.</param>
		/// <returns>true if the barcode object with the specified value exists in the collection; otherwise, false.</returns>
        public bool Contains(string value)
        {
            bool contains = false;

            // Delegates to IndexOf(string), so matching is the same exact, case-sensitive
            // comparison of Value.
            if (IndexOf(value) >= 0)
            {
                contains = true;
            }

            return contains;
        }

        internal void Remove(BarcodeInfo item){
            // The Contains check makes removing an item that is absent a no-op instead of reaching
            // List.Remove.
            if (List.Contains(item)){
                List.Remove(item);
            }
        }

        /// <summary>
        /// Removes every CodeS25, CodeI25 and Code11 result whose CurrentLengthIndex equals
        /// MaximumSymbolIndex; other types are never touched.
        /// </summary>
        internal void RemoveAdditionalSymbols()
        {
            bool repeat;
            do
            {
                repeat = false;
                // Removing inside a foreach invalidates the enumerator, so after each removal the
                // loop breaks and the do-while restarts the scan from the start. With k removals
                // the list is scanned k + 1 times.
                foreach (BarcodeInfo item in this)
                {
                    switch (item.Type)
                    {
                        case BarcodeType.CodeS25:
                        case BarcodeType.CodeI25:
                        case BarcodeType.Code11:
                            {
                                if (item.CurrentLengthIndex == item.MaximumSymbolIndex)
                                {
                                    Remove(item);
                                    repeat = true;
                                }
                            }                            
                            break;
                    }

                    if (repeat)
                        break;
                }
            } while (repeat);
        }

		#endregion



	}

	#endregion


    #region VintasoftLicenseContext

    /// <summary>
	/// Manages the license key directly without using the key file.
	/// </summary>
	/// <remarks> 
	/// This class describe the functionality designed to allow you to manage
	/// the license key directly without using the key file.
	/// </remarks>
	public sealed class VintasoftLicenseContext : System.ComponentModel.LicenseContext
	{
        #region Constructors

        /// <summary>
		/// Initializes a new instance of the VintasoftLicenseContext
		/// class.
		/// </summary>
		public VintasoftLicenseContext() {}

        #endregion


        #region Fields

        /// <summary>
        /// Keyed by Type, so setting a key again for the same type replaces the earlier one.
        /// </summary>
        private System.Collections.Hashtable keys = new System.Collections.Hashtable();

        #endregion


		#region Methods

		/// <summary>
		/// Gets a saved VintasoftLicense key.
		/// </summary>
		/// <param name="type">- A value representing the current license context.</param>
		/// <param name="resourceAssembly">- The assembly requesting the license.</param>
		/// <returns>The license key.</returns>
		public override string GetSavedLicenseKey(Type type, System.Reflection.Assembly resourceAssembly) 
		{
			// Hashtable returns null for a type with no saved key, so this method returns null
			// instead of throwing; resourceAssembly is not used in the lookup.
			return (string) this.keys[type];
		}

		/// <summary>
		/// Sets the license key directly without using the key file.
		/// </summary>
		/// <param name="type">- A value representing the current license context.</param>
		/// <param name="key">- License key.</param>
		/// <example>
		/// <code>
		/// VintasoftLicenseContext licenseContext = new VintasoftLicenseContext();
		/// licenseContext.SetSavedLicenseKey(typeof(Vintasoft.Barcode.BarcodeReader), {License key});
		/// </code>
		/// </example>
		public override void SetSavedLicenseKey(Type type, string key) 
		{
			this.keys[type] = key;
		}

		#endregion
	}

    #endregion

}

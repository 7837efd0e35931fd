namespace Vintasoft.Imaging.Codecs.Jpeg2000
{
	/// <summary>
	/// The members of the page that 027's page API and the decoder ask for.
	/// </summary>
	public partial class Jpeg2000Page
	{
		/// <summary>
		/// Gets a value indicating whether the page stores its resolution (a JP2 resolution box).
		/// </summary>
		public override bool HasResolution
		{
			get { return _jp2HeaderBox != null && _jp2HeaderBox.ResolutionBox != null; }
		}

		/// <summary>
		/// Gets the number of colour components.
		/// </summary>
		public int NumberOfComponents
		{
			get { return _componentCount; }
		}

		/// <summary>
		/// Gets the bits of each component as stored.
		/// </summary>
		public int[] SourceBitsPerChannels
		{
			get
			{
				int[] bits = new int[_componentCount];
				for (int i = 0; i < bits.Length; i++)
					bits[i] = _codestreamBox.SizeBox.Components[i].Precision;
				return bits;
			}
		}

		/// <summary>
		/// Gets the colour specification of the JP2 header (null for a raw codestream).
		/// </summary>
		internal App.ColorSpecificationBox ColorSpecification
		{
			get { return _jp2HeaderBox == null ? null : _jp2HeaderBox.ColorSpecification; }
		}

		/// <summary>
		/// Gets the number of ICC profiles in the colour specification boxes.
		/// </summary>
		internal int IccProfileCount
		{
			get
			{
				int count = 0;
				if (_jp2HeaderBox != null)
					foreach (App.IColorSpecificationMethod method in _jp2HeaderBox.ColorSpecificationMethods)
						if (method is App.IccProfileMethod)
							count++;
				return count;
			}
		}

		/// <summary>
		/// Returns the bytes of an ICC profile of the colour specification boxes.
		/// </summary>
		internal byte[] GetIccProfile(int index)
		{
			foreach (App.IColorSpecificationMethod method in _jp2HeaderBox.ColorSpecificationMethods)
			{
				App.IccProfileMethod icc = method as App.IccProfileMethod;
				if (icc != null && index-- == 0)
					return icc.Profile;
			}
			return null;
		}

		/// <summary>
		/// Releases the codestream, boxes and decoded tiles of the page.
		/// </summary>
		internal void Dispose()
		{
			if (_codestreamBox != null)
				Free();
		}

		/// <summary>
		/// Sets whether decoded tiles are kept for the next reads of the page.
		/// </summary>
		internal void ReadTileComponents(bool keepDecodedTiles)
		{
			SetTileDecoded(keepDecodedTiles);
		}
	}
}

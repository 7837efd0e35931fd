using System.ComponentModel;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
	/// <summary>
	/// Specifies how an icon is fitted into the annotation rectangle.
	/// </summary>
	/// <remarks>
	/// <para>Click <see href="PDF Reference, sixth edition, version 1.7. Page 652.">here</see>
	/// to read the format specification.</para>
	/// </remarks>
	public class PdfAnnotationIconFit : PdfTreeNodeBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnnotationIconFit"/> class.
		/// </summary>
		/// <param name="document">The <see cref="PdfDocument"/> for that this object will be created.</param>
		public PdfAnnotationIconFit(PdfDocument document)
			: base(document, new PdfDictionary(document), false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnnotationIconFit"/> class.
		/// </summary>
		/// <param name="document">The PDF document, that contains this object.</param>
		/// <param name="primitive">The primitive object, that contains this object.</param>
		internal PdfAnnotationIconFit(PdfDocument document, PdfBasicObject primitive)
			: base(document, primitive)
		{
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the icon must be scaled in proportion to the widget annotation's size (width and height),
		/// retaining its height-to-width ratio.
		/// </summary>
		[DefaultValue(true)]
		public bool MaintainAspectRatio
		{
			// True unless the entry holds that specific value; any other stored value reads as
			// true.
			get
			{
				if (GetDictionary().ContainsKey(StringTable.з()) && GetDictionary().GetName(StringTable.з()) == StringTable.Ч())
					return false;
				return true;
			}
			set
			{
				// Setting true removes the entry, leaving the default instead of writing it.
				if (value)
				{
					GetDictionary().Remove(StringTable.з());
				}
				else
				{
					GetDictionary().SetName(StringTable.з(), StringTable.Ч());
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether icon must be scaled to fit inside the annotation's rectangle exclusive of any border width.
		/// </summary>
		[DefaultValue(false)]
		public bool IgnoreBorderWidth
		{
			get
			{
				// Absent entry reads as false.
				return GetDictionary().ContainsKey(StringTable.ReadSegment_3604_4()) && GetDictionary().GetBoolean(StringTable.ReadSegment_3604_4());
			}
			set
			{
				// False is stored by removing the entry, so the dictionary holds it only when
				// true.
				if (value)
					GetDictionary().SetBoolean(StringTable.ReadSegment_3604_4(), true);
				else
					GetDictionary().Remove(StringTable.ReadSegment_3604_4());
			}
		}

		/// <summary>
		/// Gets or sets an array of two numbers between 0.0 and 1.0 indicating the fraction of leftover space
		/// to allocate at the left and bottom of the icon.
		/// </summary>
		public float[] LeftowerSpaceFraction
		{
			get
			{
				// A stored array is returned as read; its length is not checked on reading.
				if (GetDictionary().ContainsKey(StringTable.Ч()))
					return GetDictionary().GetArray(StringTable.Ч()).GetFloats();
				// With no entry both fractions are 0.5, centering the icon in leftover space.
				return new float[] { 0.5f, 0.5f }; // Default value absent is 0.5.
			}
			set
			{
				// Null removes the entry, so the getter returns the 0.5, 0.5 default again.
				if (value == null)
				{
					GetDictionary().Remove(StringTable.Ч());
					return;
				}
				// Exactly two values are required, left then bottom; their range is not checked.
				if (value.Length != 2)
				{
					throw new System.ArgumentException(StringTable.ReadSegment_210096_64());
				}

				GetDictionary()[StringTable.Ч()] = PdfArray.GetPdfArray(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating when a annotation's icon can be scaled to fit the annotation rectangle; 
		/// for example, an icon that is smaller than the annotation rectangle might not need to be scaled at all.
		/// </summary>
		[DefaultValue(PdfAnnotationIconScaleMode.AlwaysScale)]
		public PdfAnnotationIconScaleMode IconScaleMode
		{
			get
			{
				// Unknown stored values fall through to AlwaysScale, the same as an absent entry.
				if (GetDictionary().ContainsKey(StringTable.ReadSegment_13744_4()))
				{
					string scaleMode = GetDictionary().GetName(StringTable.ReadSegment_13744_4());

					if (scaleMode == StringTable.Ч())
						return PdfAnnotationIconScaleMode.AlwaysScale;

					if (scaleMode == StringTable.Ц())
						return PdfAnnotationIconScaleMode.ScaleIfIconBigger;

					if (scaleMode == StringTable.з())
						return PdfAnnotationIconScaleMode.ScaleIfIconSmaller;

					if (scaleMode == StringTable.в())
						return PdfAnnotationIconScaleMode.NeverScale;
				}
				return PdfAnnotationIconScaleMode.AlwaysScale;
			}
			set
			{
				// Values outside the four cases leave the dictionary unchanged.
				switch (value)
				{
					// AlwaysScale is the default, so it is stored by removing the entry.
					case PdfAnnotationIconScaleMode.AlwaysScale:
						GetDictionary().Remove(StringTable.ReadSegment_13744_4());
						break;
					case PdfAnnotationIconScaleMode.ScaleIfIconBigger:
						GetDictionary().SetName(StringTable.ReadSegment_13744_4(), StringTable.Ц());
						break;
					case PdfAnnotationIconScaleMode.ScaleIfIconSmaller:
						GetDictionary().SetName(StringTable.ReadSegment_13744_4(), StringTable.з());
						break;
					case PdfAnnotationIconScaleMode.NeverScale:
						GetDictionary().SetName(StringTable.ReadSegment_13744_4(), StringTable.в());
						break;
				}
			}
		}

		#endregion

	}
}

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
	/// <summary>
	/// Specifies the effect for an annotation's border.
	/// </summary>
	public class PdfAnnotationBorderEffect : PdfTreeNodeBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnnotationBorderEffect"/> class.
		/// </summary>
		/// <param name="document">The <see cref="PdfDocument"/> for that this object will be created.</param>
		public PdfAnnotationBorderEffect(PdfDocument document)
			: base(document, new PdfDictionary(document))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnnotationBorderEffect"/> class.
		/// </summary>
		/// <param name="document">The PDF document, that contains this object.</param>
		/// <param name="primitive">The primitive object, that contains this object.</param>
		internal PdfAnnotationBorderEffect(PdfDocument document, PdfBasicObject primitive)
			: base(document, primitive)
		{
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets or sets the Intensity for the border effect.
		/// </summary>
		public float Intensity
		{
			// A missing intensity entry reads as 0.
			get
			{
				if (GetDictionary().ContainsKey(StringTable.Э()))
					return GetDictionary().GetFloat(StringTable.Э());

				return 0;
			}
			set
			{
				GetDictionary().SetFloat(StringTable.Э(), value);
			}
		}

		/// <summary>
		/// Gets or sets the effect name for this border effect.
		/// </summary>
		public string EffectName
		{
			get
			{
				// Returns null when the entry is absent, which Effect reads as Solid.
				return GetDictionary().GetName(StringTable.з());
			}
			set
			{
				GetDictionary().SetName(StringTable.з(), value);
			}
		}

		/// <summary>
		/// Gets or sets the effect for this border effect.
		/// </summary>
		public PdfAnnotationBorderEffectType Effect
		{
			get
			{
				string effectName = EffectName;
				// An absent name and the solid name both map to Solid, so Solid cannot be told
				// apart from no entry.
				if (effectName == null)
					return PdfAnnotationBorderEffectType.Solid;
				if (effectName == StringTable.з())
				{
					return PdfAnnotationBorderEffectType.Solid;
				}
				else if (effectName == StringTable.zob())
				{
					return PdfAnnotationBorderEffectType.Cloudy;
				}
				else
				{
					// Any other stored name is kept in the dictionary and only reported as
					// Unsupported.
					return PdfAnnotationBorderEffectType.Unsupported;
				}
			}
			set
			{
				// Unsupported can be read but never written, since it has no name to store.
				if (value == PdfAnnotationBorderEffectType.Unsupported)
					throw new System.ArgumentException();
				switch (value)
				{
					case PdfAnnotationBorderEffectType.Cloudy:
						EffectName = StringTable.zob();
						break;

					case PdfAnnotationBorderEffectType.Solid:
						EffectName = StringTable.з();
						break;
				}
			}
		}

		#endregion

	}
}

using System;
using System.Drawing;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Vintasoft.Imaging.ImageProcessing.Info
{

	/// <summary>
	/// Represents the result of halftone recognition command.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Vintasoft.Imaging.SimpleTypeConverter<HalftoneRecognitionCommandResult>))]
	public class HalftoneRecognitionCommandResult : ProcessingCommandResult
	{
		#region Fields

		ReadOnlyCollection<Point[]> _halftoneRegions;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HalftoneRecognitionCommandResult"/> class.
		/// </summary>
		internal HalftoneRecognitionCommandResult(ReadOnlyCollection<Point[]> halftoneRegions)
		{
			// The collection is stored as given; the arrays inside it are not copied.
			_halftoneRegions = halftoneRegions;
		}

		#endregion



		#region Properties

		/// <summary>
		/// List of halftone regions on the image.
		/// </summary>
		[ReadOnly(true)]
		[Description("List of halftone regions on the image.")]
		public ReadOnlyCollection<Point[]> HalftoneRegions
		{
			get
			{
				// Callers get the Point arrays themselves, so changing an element changes what
				// this result reports.
				return _halftoneRegions;
			}
		}

		#endregion

	}

}

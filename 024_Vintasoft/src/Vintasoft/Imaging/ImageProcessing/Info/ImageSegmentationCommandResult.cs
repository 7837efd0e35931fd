using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
	/// <summary>
	/// Result of document cleaning possibilities analysis. 
	/// </summary>
	public class ImageSegmentationCommandResult : ProcessingCommandResult
	{
		#region Fields

		/// <summary>
		/// Starts empty, so Regions never returns null for a result made with the parameterless
		/// constructor.
		/// </summary>
		List<Rectangle> _regions = new List<Rectangle>();		

		#endregion


		#region Constructor

		/// <summary>
		/// Initializes a new instance of <see cref="ImageSegmentationCommandResult"/> class.
		/// </summary>
		public ImageSegmentationCommandResult()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="ImageSegmentationCommandResult"/> class.
		/// </summary>
		internal ImageSegmentationCommandResult(List<Rectangle> regions)
		{
			// The list passed in is stored, not copied, so later changes by the caller show
			// through Regions.
			_regions = regions;
		}

		#endregion



		#region Properties

		/// <summary>
		/// 
		/// An <see cref="System.Collections.ObjectModel.ReadOnlyCollection{T}"/> collection of <see cref="System.Drawing.Rectangle"/> structures,
		/// where every structure defines a region from <see cref="Vintasoft.Imaging.VintasoftImage"/>, which image processing
		/// is locked by <see cref="App.ImageSegmentationCommand"/> command.
		/// 
		/// The <see cref="System.Drawing.Rectangle"/> structure defines a rectangle region from VintasoftImage, which should be processed:
		/// <c>Location</c> property of Rectangle defines the top-left corner of the rectangle,
		/// <c>Width</c> property of Rectangle defines the width of the rectangle, and
		/// <c>Height</c> property of Rectangle defines the height of the rectangle.
		/// </summary>
		public ReadOnlyCollection<Rectangle> Regions
		{
			get
			{
				// A new read-only wrapper is made on each call; it reflects the list's current
				// contents but cannot change them.
				return _regions.AsReadOnly();
			}
		}		
		#endregion
	}
}

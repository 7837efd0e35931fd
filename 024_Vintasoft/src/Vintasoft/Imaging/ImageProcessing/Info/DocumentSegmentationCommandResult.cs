using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
	/// <summary>
	/// Represents the result of the document image segmentation.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Vintasoft.Imaging.SimpleTypeConverter<DocumentSegmentationCommandResult>))]
	public class DocumentSegmentationCommandResult : ProcessingCommandResult
	{

		#region Fields

		List<ImageRegion> _regions = new List<ImageRegion>();

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentSegmentationCommandResult"/> class.
		/// </summary>
		public DocumentSegmentationCommandResult()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentSegmentationCommandResult"/> class.
		/// </summary>
		internal DocumentSegmentationCommandResult(List<ImageRegion> regions)
		{
			// The list is stored as given, so later changes to it by the caller show through
			// Regions.
			_regions = regions;
		}

		#endregion



		#region Properties

		/// <summary>
		/// List of regions on the image.
		/// </summary>
		[ReadOnly(true)]
		[Description("List of regions on the image.")]
		public ReadOnlyCollection<Vintasoft.Imaging.ImageProcessing.Info.ImageRegion> Regions
		{
			get
			{
				// A fresh read-only wrapper is returned on each call; callers cannot add or remove
				// regions, but the wrapper follows later changes to the list.
				return _regions.AsReadOnly();
			}
		}

		#endregion

	}
}

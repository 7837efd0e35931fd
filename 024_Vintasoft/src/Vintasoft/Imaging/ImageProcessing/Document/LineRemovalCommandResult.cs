using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Vintasoft.Imaging.ImageProcessing.Info;

namespace Vintasoft.Imaging.ImageProcessing.Document
{

	/// <summary>
	/// Represents the result of line removal command: the limits used and the removed lines.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Vintasoft.Imaging.SimpleTypeConverter<LineRemovalCommandResult>))]
	public class LineRemovalCommandResult : LineRecognitionCommandResult
	{
		#region Fields

		ReadOnlyCollection<LineInfo> _lines;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LineRemovalCommandResult"/> class.
		/// </summary>
		internal LineRemovalCommandResult(int minWidth, int maxWidth, int minLength, int maxLength, ReadOnlyCollection<LineInfo> lines)
			: base(minWidth, maxWidth, minLength, maxLength)
		{
			_lines = lines;
		}

		#endregion



		#region Properties

		/// <summary>
		/// Removed lines.
		/// </summary>
		[ReadOnly(true)]
		[Description("Removed lines.")]
		public ReadOnlyCollection<LineInfo> Lines
		{
			get { return _lines; }
		}

		#endregion

	}

}

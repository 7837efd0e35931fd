using System;
using System.ComponentModel;

namespace Vintasoft.Imaging.ImageProcessing.Info
{

	/// <summary>
	/// Represents the result of line recognition command: the width and length limits the lines were searched with.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Vintasoft.Imaging.SimpleTypeConverter<LineRecognitionCommandResult>))]
	public class LineRecognitionCommandResult : ProcessingCommandResult
	{
		#region Fields

		int _minWidth;
		int _maxWidth;
		int _minLength;
		int _maxLength;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LineRecognitionCommandResult"/> class.
		/// </summary>
		internal LineRecognitionCommandResult(int minWidth, int maxWidth, int minLength, int maxLength)
		{
			_minWidth = minWidth;
			_maxWidth = maxWidth;
			_minLength = minLength;
			_maxLength = maxLength;
		}

		#endregion



		#region Properties

		/// <summary>
		/// Minimum width of line.
		/// </summary>
		[ReadOnly(true)]
		[Description("Minimum width of line.")]
		public int MinWidth
		{
			get { return _minWidth; }
		}

		/// <summary>
		/// Maximum width of line.
		/// </summary>
		[ReadOnly(true)]
		[Description("Maximum width of line.")]
		public int MaxWidth
		{
			get { return _maxWidth; }
		}

		/// <summary>
		/// Minimum length of line.
		/// </summary>
		[ReadOnly(true)]
		[Description("Minimum length of line.")]
		public int MinLength
		{
			get { return _minLength; }
		}

		/// <summary>
		/// Maximum length of line.
		/// </summary>
		[ReadOnly(true)]
		[Description("Maximum length of line.")]
		public int MaxLength
		{
			get { return _maxLength; }
		}

		#endregion

	}

}

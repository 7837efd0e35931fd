namespace ColorConversion
{
	/// <summary>
	/// Contains the status codes.
	/// </summary>
	internal partial class StatusCodes
	{
		public StatusCodes()
		{
		}

		/// <summary>
		/// Specifies the status of an operation.
		/// </summary>
		internal enum StatusCode
		{
			/// <summary>
			/// Partial, 1, sits between full success, 0, and failure, 2.
			/// </summary>
			Success = 0,
			Partial = 1,
			Failed = 2,
		}
	}
}

using System;

namespace NineRays.Decompiler
{
	/// <summary>
	/// Not decompile the element.
	/// </summary>
	class NotDecompile : Attribute
	{
		#region Methods

		#region Public

		/// <summary>
		/// Initializes a new instance of the <see cref="NotDecompile"/> class.
		/// </summary>
		public NotDecompile()
		{
		}

		#endregion

		#endregion

	}
}

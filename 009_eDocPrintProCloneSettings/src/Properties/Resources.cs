namespace eDocPrintProCloneSettings.Properties
{
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// The texts of Resources.resx, looked up for the current UI culture.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("eDocPrintProCloneSettings.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Shown when an action has been performed.
		/// </summary>
		internal static string confirm
		{
			get { return ResourceManager.GetString("confirm", Culture); }
		}
	}
}

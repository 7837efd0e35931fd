namespace eDocAutoPrint.Properties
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
					resourceMan = new ResourceManager("eDocAutoPrint.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Shown in print mode when the licence module refuses.
		/// </summary>
		internal static string LicInvalid
		{
			get { return ResourceManager.GetString("LicInvalid", Culture); }
		}

		/// <summary>
		/// Shown by the Activate button when LicMan.exe is missing.
		/// </summary>
		internal static string LicManMissing
		{
			get { return ResourceManager.GetString("LicManMissing", Culture); }
		}

		/// <summary>
		/// Shown after /INSTALL unless the plug-in is installed silently.
		/// </summary>
		internal static string NonSilentPluginMsg
		{
			get { return ResourceManager.GetString("NonSilentPluginMsg", Culture); }
		}

		/// <summary>
		/// The Description line of the plug-in file.
		/// </summary>
		internal static string PluginDescription
		{
			get { return ResourceManager.GetString("PluginDescription", Culture); }
		}

		/// <summary>
		/// The text of the OK button in /CONFIG mode.
		/// </summary>
		internal static string TitleBtClose
		{
			get { return ResourceManager.GetString("TitleBtClose", Culture); }
		}

		/// <summary>
		/// The title of the profile name dialog when a profile is copied.
		/// </summary>
		internal static string TitleCopyProfile
		{
			get { return ResourceManager.GetString("TitleCopyProfile", Culture); }
		}

		/// <summary>
		/// The title of the profile name dialog when a profile is made.
		/// </summary>
		internal static string TitleNewProfile
		{
			get { return ResourceManager.GetString("TitleNewProfile", Culture); }
		}

		/// <summary>
		/// The title of the profile name dialog when a profile is renamed.
		/// </summary>
		internal static string TitleRenameProfile
		{
			get { return ResourceManager.GetString("TitleRenameProfile", Culture); }
		}

		/// <summary>
		/// The question before a profile is deleted; the profile's name follows.
		/// </summary>
		internal static string deleteProfile
		{
			get { return ResourceManager.GetString("deleteProfile", Culture); }
		}

		/// <summary>
		/// Shown when the printer port can't be created.
		/// </summary>
		internal static string invalidDriver
		{
			get { return ResourceManager.GetString("invalidDriver", Culture); }
		}

		/// <summary>
		/// The title of the program's message boxes.
		/// </summary>
		internal static string messageBoxTitle
		{
			get { return ResourceManager.GetString("messageBoxTitle", Culture); }
		}

		/// <summary>
		/// Shown by /INSTALL when the port has no printers.
		/// </summary>
		internal static string missingEDoc
		{
			get { return ResourceManager.GetString("missingEDoc", Culture); }
		}

		/// <summary>
		/// The plug-in's name; it begins the registry key of each profile's print settings.
		/// </summary>
		internal static string pluginTitle
		{
			get { return ResourceManager.GetString("pluginTitle", Culture); }
		}

		/// <summary>
		/// Asked before changes of a profile are saved.
		/// </summary>
		internal static string saveTextProfile
		{
			get { return ResourceManager.GetString("saveTextProfile", Culture); }
		}
	}
}

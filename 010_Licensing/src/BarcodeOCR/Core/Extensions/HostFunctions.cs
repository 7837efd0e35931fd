/*
 * Implements IHostCommunication by sending success and error messages, with their
 * ConfigurationData, to Licensing.ConfigUpdater, and plain debug messages to Licensing.Localizer.
 */
using BarcodeOCR.Contracts.Configuration;
using BarcodeOCR.Contracts.Interfaces;
using System;
using System.ComponentModel.Composition;
using Licensing;
namespace BarcodeOCR.Core.Extensions
{
	/// <summary>
	/// [Export] registers the class with MEF under its own type, so a composition container can
	/// hand it to importers.
	/// </summary>
	[Export]
	public class HostFunctions : IHostCommunication
	{
		public void WriteToSuccesLog(string message, ConfigurationData cd)
		{
			Licensing.ConfigUpdater
				.LogInfo(
				cd, message);
		}

		public void WriteToErrorLog(string message, Exception ex, ConfigurationData cd)
		{
			Licensing.ConfigUpdater
				.LogError(cd, "", message);
		}

		public void WriteToDebugLog(string message)
		{
			Licensing.Localizer
				.LogDebug(message);
		}
	}
}

/*
 * Maps a ProcessingMode to a message from StringTable, and picks the ProcessingMode a list of
 * configurations calls for. DetermineProcessingMode checks each configuration's feature flags. A
 * signing, encryption, PowerShell or subfolder-script option returns at once, while other flags
 * set needsAdvanced or needsStandard. After the loop, needsAdvanced is tested before
 * needsStandard, and the last return is the fallback. Every mode and starting flag value it
 * returns or uses comes from ConfigNumbers, not from enum literals.
 */
using BarcodeOCR.Contracts.Configuration;
using System.Collections.Generic;

namespace Licensing
{
	internal static class ProcessingModeMessages
	{
		internal static string GetModeMessage(
			ProcessingMode
				mode)
		{
			// The ConfigNumbers offset is subtracted from the enum's integer value, so the cases
			// count from that offset. A mode equal to the offset plus 2 selects case 2.
			switch((int)mode -
					ConfigNumbers
						.Get(
							11924))
			{
				case 0:
					return
						StringTable
							.Get(
								89187);
				case 1:
					return
						StringTable
							.Get(
								89345);
				case 2:
					return
						StringTable
							.Get(
								89503);
				case 3:
					return
						StringTable
							.Get(
								89661);
				// Any mode outside the four cases gives an empty message rather than an exception.
				default:
					return
						"";
			}
		}

		internal static ProcessingMode
			DetermineProcessingMode(
			List<ConfigurationData>
				configurations)
		{
			// A null list and an empty list are handled apart, and each returns its own
			// ConfigNumbers value before the loop runs.
			if(configurations == null)
			{
				return
					(ProcessingMode)
					ConfigNumbers
						.Get(
							11928);
			}

			if(configurations.Count == 0)
			{
				return
					(ProcessingMode)
					ConfigNumbers
						.Get(
							11932);
			}

			// Both starting flags come from ConfigNumbers cast to byte, and only whether the value
			// is nonzero matters.
			bool
				needsAdvanced =
						(byte)ConfigNumbers
							.Get(
								11936) !=
						0,
				needsStandard =
						(byte)ConfigNumbers
							.Get(
								11940) !=
						0;

			foreach(ConfigurationData
				configuration in
				configurations)
			{
				// The first configuration with any of these options ends the method.
				// Configurations after it are not examined, and flags set by earlier ones are
				// discarded.
				if(configuration.SignDocuments ||
					configuration.EncryptDocuments ||
					configuration.LaunchPowerShellScript ||
					configuration.UseSubfolderScript)
				{
					return
						(ProcessingMode)
						ConfigNumbers
							.Get(
								11944);
				}

				if(configuration.OptimizationRemoveHoles ||
					configuration.OptimizationRemoveColourNoise ||
					configuration.OptimizationFixInverted ||
					configuration.OptimizationDocumentBorder ||
					configuration.OptimizationDespecle ||
					configuration.OptimizationDeskewPages ||
					configuration.OptimizationConvertToGrey ||
					configuration.UseSubfolderTemplate ||
					configuration.UseMulticore ||
					configuration.CompressionChangeBw ||
					configuration.CompressionChangeColor ||
					configuration.CompressionChangeGrey ||
					configuration.RemoveBlankPages ||
					configuration.CompressDocument ||
					configuration.UseMulticore ||
					configuration.ConvertOutputFileToPdfA ||
					configuration.SendFilesViaMail)
				{
					// Assigned rather than or-ed, but always from the same ConfigNumbers entry, so
					// one matching configuration fixes the flag for the rest of the loop.
					needsAdvanced =
							(byte)ConfigNumbers
								.Get(
									11948) !=
							0;
				}

				if(configuration.OptimizationConvertToBw ||
					configuration.RotatePages ||
					configuration.CreateSearchableDocuments)
				{
					needsStandard =
							(byte)ConfigNumbers
								.Get(
									11952) != 
							0;
				}
			}

			// Advanced is tested before standard, so a list that sets both flags resolves through
			// the advanced branch.
			if(needsAdvanced)
			{
				return
					(ProcessingMode)
					ConfigNumbers
						.Get(
							11956);
			}

			if(needsStandard)
			{
				return
					(ProcessingMode)
					ConfigNumbers
						.Get(
							11960);
			}

			return
				(ProcessingMode)
				ConfigNumbers
					.Get(
						11964);
		}

		/// <summary>
		/// The members take the implicit values 0 to 4 in declaration order. The methods above
		/// reach them through int casts and ConfigNumbers rather than by member name.
		/// </summary>
		internal enum ProcessingMode
		{
			Unknown,

			Minimal,

			Standard,

			Advanced,

			Custom
		}
	}
}

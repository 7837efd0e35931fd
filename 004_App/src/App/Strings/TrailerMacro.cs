/*
 * MacroCharacter subtype whose private constructor lets no outside code create instances.
 */
using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
	internal class TrailerMacro : MacroCharacter
	{
		private TrailerMacro()
		{
		}
	}
}

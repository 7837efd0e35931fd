/*
 * Wraps a remote component built with no arguments, or with a byte buffer as its only constructor
 * argument.
 */
namespace App.Text
{
	internal class ByteArrayComponent : ComponentObject
	{
		internal ByteArrayComponent()
 			: base(StringTable.ΐβ(), new object[]{})
		{
		}

		internal ByteArrayComponent(byte[] imageBuffer)
 			: base(StringTable.ΐβ(), new object[]{imageBuffer})
		{
		}
	}
}

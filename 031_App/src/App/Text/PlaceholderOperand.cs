/*
 * An empty node factory that has only a parameterless constructor.
 */
namespace App.Text
{
	internal class PlaceholderOperand : TreeNodeFactory
	{
		public PlaceholderOperand()
		{
		}
	}
}

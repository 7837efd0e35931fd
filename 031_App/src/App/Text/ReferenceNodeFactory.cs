/*
 * Declares a TreeNodeFactory subclass with no members of its own, so it adds no behavior.
 */
namespace App.Text
{
	internal class ReferenceNodeFactory : TreeNodeFactory
	{
	}
}

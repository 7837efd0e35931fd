/*
 * Declares an internal class with no members, so it holds no state and no behavior.
 */
namespace App.Text
{
	internal class StaticHelper
	{
	}
}

namespace App.Text
{
	internal partial class DefaultTreeNodeFactory : TreeNodeFactory
	{
	}
}

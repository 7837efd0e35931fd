/*
 * Subclass of IntListTable whose constructor passes source and code unchanged to the base.
 */
namespace App.Text
{
    internal class GlobalSubrTable : IntListTable
    {
        internal GlobalSubrTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}

/*
 * Subclass of IntListTable whose constructor passes source and code unchanged to the base.
 */
namespace App.Text
{
    internal class SubrTable : IntListTable
    {
        internal SubrTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}

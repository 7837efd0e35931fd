/*
 * Subclass of IntListTable whose constructor passes source and code unchanged to the base.
 */
namespace App.Text
{
    internal class FontDictTable : IntListTable
    {
        internal FontDictTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}

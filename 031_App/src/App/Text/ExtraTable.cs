/*
 * Subclass of CffMarkerRecord that passes its source and code straight to the base.
 */
namespace App.Text
{
    internal class ExtraTable : CffMarkerRecord
    {
        internal ExtraTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}

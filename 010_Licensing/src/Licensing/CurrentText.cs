/*
 * Mutable holder for a single string, exposed internally as Current.
 */
namespace Licensing
{
    class CurrentText
    {
        internal string Current { get; set; }
    }
}

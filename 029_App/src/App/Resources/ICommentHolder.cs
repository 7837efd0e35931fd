/*
 * Contract for types that expose a settable string-to-string comment dictionary.
 */
namespace App.Resources
{
    interface ICommentHolder
    {
        System.Collections.Generic.Dictionary<string, string> Comment { get; set; }
    }
}

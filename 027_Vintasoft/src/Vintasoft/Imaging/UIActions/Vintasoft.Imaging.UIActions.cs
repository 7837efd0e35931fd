/*
 * Lets an object return the list of UI actions it supports.
 */
namespace Vintasoft.Imaging.UIActions
{
    public interface ISupportUIActions
    {
        System.Collections.Generic.IList<Vintasoft.Imaging.UIActions.UIAction> GetSupportedUIActions();
    }
}

/*
 * Declares the kinds of change reported by an undo manager and by an undo managers dispatcher.
 */
namespace Vintasoft.Imaging.Undo
{
    public enum UndoManagerChangeActionType : int
    {
        AddActions = 0,
        RemoveActions = 1,
        ClearActions = 2,
    }

    public enum UndoManagersDispatcherChangeActionType : int
    {
        AddItem = 0,
        RemovedItem = 1,
    }
}

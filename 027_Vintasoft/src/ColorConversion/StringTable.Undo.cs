namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the undo managers, monitors and the viewer read; the texts
    /// are not recovered (gaps/README.md rule 1), so each member returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        /// <summary>
        /// Same contract as the other parts: static, parameterless, no state read, never null.
        /// </summary>
        internal static string CanNotChangeUndoManagerBecauseObjectInitializing()
        {
            return string.Empty;
        }

        internal static string CompositeUndoManagerNull()
        {
            return string.Empty;
        }

        internal static string CurrentUndoManagerIdNull()
        {
            return string.Empty;
        }

        internal static string DataStorageNotSpecified()
        {
            return string.Empty;
        }

        internal static string GetUndoManagerAddActionArgumentNull()
        {
            return string.Empty;
        }

        internal static string GetUndoManagerCompositeActionIsNotStarted()
        {
            return string.Empty;
        }

        internal static string GetUndoManagerUndoActionNotIncluded()
        {
            return string.Empty;
        }

        internal static string GetUndoManagerUndoActionNotValid()
        {
            return string.Empty;
        }

        internal static string GetUndoManagerUndoDescriptionCompositeParametersFormat()
        {
            return string.Empty;
        }

        /// <summary>
        /// SpecifiedUndoManagerNotInList and UndoManagerNotInList are distinct members, and both
        /// names must stay distinct from every other part of the class.
        /// </summary>
        internal static string SpecifiedUndoManagerNotInList()
        {
            return string.Empty;
        }

        internal static string UndoManagerNotInList()
        {
            return string.Empty;
        }

        internal static string UndoMonitorInvalidDataStorage()
        {
            return string.Empty;
        }
    }
}

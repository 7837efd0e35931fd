namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies the kind of change of a collection.
    /// </summary>
    public enum CollectionChangeActionType
    {
        /// <summary>Clear.</summary>
        Clear,
        /// <summary>ClearAndAddItems.</summary>
        ClearAndAddItems,
        /// <summary>InsertItem.</summary>
        InsertItem,
        /// <summary>RemoveItem.</summary>
        RemoveItem,
        /// <summary>ReorderItems.</summary>
        ReorderItems,
        /// <summary>SetItem.</summary>
        SetItem
    }
}

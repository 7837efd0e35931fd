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
        SetItem,
        /// <summary>The items are to be read again.</summary>
        Refresh,
        /// <summary>InsertItem (the name the annotation part uses).</summary>
        Insert = InsertItem,
        /// <summary>RemoveItem (the name the annotation part uses).</summary>
        Remove = RemoveItem,
        /// <summary>ReorderItems (the name the annotation part uses).</summary>
        Reorder = ReorderItems,
        /// <summary>SetItem (the name the annotation part uses).</summary>
        Set = SetItem
    }
}

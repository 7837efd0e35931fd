namespace Vintasoft.Imaging.Annotation
{  
    /// <summary>
    /// Specifies link states.
    /// </summary>
    public enum LinkStates
    {
        /// <summary>
        /// Normal state.
        /// </summary>
        Normal,

        /// <summary> 
        /// Hover state.
        /// </summary>
        Hovered,

        /// <summary>
        /// Clicked state.
        /// </summary>
        Clicked
    }
}

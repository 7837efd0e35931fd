namespace Vintasoft.Twain
{
    /// <summary>
    /// Contains the list of the available states of the TWAIN data source.
    /// </summary>
    public enum DataSourceState
        : int
    {
        /// <summary>
        /// This state is reported when the dsEventProc2 function of the data source 
        /// is called after data source is closed.
        /// </summary>
        /// <remarks>TWAINdsm.dll use this state internally.</remarks>
        Closed,

        /// <summary>
        /// Data source is disabled and is not performing automated acquisition tasks.
        /// </summary>
        Opened,

        /// <summary>
        /// Data source is enabled and is ready to perform automated acquisition tasks. 
        /// While in this state, user may interact with the data source user 
        /// interface and acquire data from the data source
        /// </summary>
        Enabled,

        /// <summary>
        /// Data transferring from the data source to the application is in process now.
        /// </summary>
        Working,
    }
}

namespace Vintasoft.Twain
{
    /// <summary>
    /// Defines the valid types of Twain capabilities.
    /// </summary>
    /// <remarks>
    /// Atypical capabilities may report a <strong>Current</strong> value without supporting 
    /// a <strong>Default</strong> value. This latter contention is permitted in the present 
    /// version of the TWAIN protocol.
    /// </remarks>
    public enum CapType
    {
        /// <summary>
        /// Cap type is undefined.
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// In this type, the <strong>Current</strong> and <strong>Default</strong> 
        /// values are returned as a <strong>One Value</strong>. An array of possible values 
        /// is returned in a <strong>TW_ARRAY</strong> structure.
        /// </summary>
        Array = 3,

        /// <summary>
        /// In this type, the <strong>Current</strong> and <strong>Default</strong> values 
        /// are returned as a <strong>One Value</strong>. A list of possible values is returned 
        /// in a <strong>TW_ENUMERATION</strong> structure. This structure includes an index 
        /// into the list of possible values identifying which is <strong>Current</strong> and 
        /// another index identifying which is <strong>Default</strong>.
        /// </summary>
        Enum = 4,

        /// <summary>
        /// In this type, <strong>Current</strong> and <strong>Default</strong> is returned 
        /// as a <strong>One Value</strong> only.
        /// </summary>
        OneValue = 5,

        /// <summary>
        /// In this type, the <strong>Current</strong> and <strong>Default</strong> values 
        /// are returned as a <strong>One Value</strong>. The range of possible values is 
        /// returned in a <strong>TW_RANGE</strong> structure.
        /// </summary>
        Range = 6
    }
}

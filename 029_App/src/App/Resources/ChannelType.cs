namespace App.Resources
{
    /// <summary>
    /// A byte-backed code with four consecutive values, 0 to 3.
    /// </summary>
    enum ChannelType : byte
    {
        ChannelZero = 0,
        ChannelOne = 1,
        ChannelTwo = 2,
        ChannelThree = 3,
    }
}

namespace eDocAutoPrint
{
    /// <summary>
    /// The button that closed PluginSettings (its lastButton); printing goes on only after btOK.
    /// </summary>
    public enum ButtonClick
    {
        btClose = 0,
        btOK = 1
    }
}

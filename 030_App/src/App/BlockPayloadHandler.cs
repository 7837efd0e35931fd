namespace App
{
    /// <summary>
    /// A callback queued in <see cref="AsyncEventQueue"/>, called with the state it was queued with.
    /// </summary>
    internal delegate void BlockPayloadHandler(object state);
}

using System;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Provides data for the request to reload an image in a viewer.
    /// </summary>
    public class ImageReloadEventArgs : EventArgs
    {
    }
}

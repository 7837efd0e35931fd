namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// Receives the intermediate images of a progressive rendering that must reach the main thread.
    /// </summary>
    internal interface IntermediateImageListener
    {
        void RaiseIntermediateImageReady(IntermediateImageReadyEventArgs e);
    }
}

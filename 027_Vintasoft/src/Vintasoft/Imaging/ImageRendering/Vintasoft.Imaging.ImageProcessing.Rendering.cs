/*
 * Declares a callback for intermediate images and the progressive decoding modes.
 */
namespace Vintasoft.Imaging.ImageRendering
{
    public delegate void IntermediateImageCompletedDelegate(IntermediateImageReadyEventArgs e);
    
    public enum ProgressiveDecodingMode : int
    {
        Replacement = 1,
        Fast = 2,
    }
}

/*
 * Four codes, implicitly numbered 0 to 3, with the general Error last.
 */
namespace App.Resources
{
    enum LevelCode
    {
        Jbig2FileNotContainsInformation,
        CorruptedSourceStream,
        InvalidImageSize,
        Error,
    }
}

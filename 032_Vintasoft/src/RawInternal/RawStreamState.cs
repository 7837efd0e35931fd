/*
 * Names stream states as int codes: 0 to 5 cover normal use, and 6 to 9 are failures.
 */
namespace RawInternal
{
    internal enum RawStreamState : int
    {
        Idle = 0,
        Opening = 1,
        Reading = 2,
        Seeking = 3,
        Flushing = 4,
        Closed = 5,

        // failure states given to RawImageFileException
        Failure = 6,
        Failure_CorruptFile = 7,
        Failure_NotSupported = 8,
        Failure_UnknownImageSize = 9
    }
}

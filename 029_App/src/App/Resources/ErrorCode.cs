/*
 * Five uint codes: two in the 0x2000000x range and three at 0xA001 to 0xA003.
 */
namespace App.Resources
{
    enum ErrorCode : uint
    {
        ErrorFatal = 0x20000000,
        ErrorRetry = 0x20000002,
        ErrorMissing = 0xA001,
        ErrorTimeout = 0xA002,
        ErrorDenied = 0xA003,
    }
}

using System.Drawing.Printing;


namespace PrintServer.Core
{
    /// <summary>
    /// Numbering starts at 1, not 0, so a default value of this type matches no member.
    /// </summary>
    public enum PrinterStatus
    {
        //
        // Summary:
        //     No information. The default value.
        Other = 1,
        //
        // Summary:
        //     Unknown.
        Unknown,
        //
        // Summary:
        //     Idle.
        Idle,
        //
        // Summary:
        //     Printing.
        Printing,
        //
        // Summary:
        //     Warming Up.
        Warmup,
        //
        // Summary:
        //     The printer is stopped.
        Stopped,
        //
        // Summary:
        //     The printer is offline.
        Offline
    }
}

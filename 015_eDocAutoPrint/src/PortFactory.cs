using eDocPort32;

namespace eDocAutoPrint
{
    /// <summary>
    /// Creates the printer port. On Windows it is the driver's COM class (CLSID
    /// 34023581-E0C5-4605-B27E-8DDD5602342B); here it is the ordinary class of the stand-in, so every
    /// caller gets it through this one place.
    /// </summary>
    internal static class PortFactory
    {
        internal static Port Create()
        {
            return new Port();
        }
    }
}

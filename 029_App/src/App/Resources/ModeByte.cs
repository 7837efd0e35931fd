namespace App.Resources
{
    /// <summary>
    /// Byte-sized codes running from 0 to 5 with no gaps.
    /// </summary>
    enum ModeByte : byte
    {
        ModeFirst = 0,
        ModeSecond = 1,
        ModeThird = 2,
        ModeFourth = 3,
        ModeFifth = 4,
        ModeSixth = 5,
    }
}

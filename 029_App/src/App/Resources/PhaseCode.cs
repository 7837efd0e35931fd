namespace App.Resources
{
    /// <summary>
    /// Three int phases, from 0 to 2. The default value is Add.
    /// </summary>
    enum PhaseCode : int
    {
        Add = 0,
        EncodeAll = 1,
        PhaseTwo = 2,
    }
}

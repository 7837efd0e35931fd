namespace App.Resources
{
    /// <summary>
    /// Int-backed codes. The values run from 0 to 3 in sequence.
    /// </summary>
    enum ResultCode : int
    {
        ResultZero = 0,
        ResultOne = 1,
        ResultTwo = 2,
        ResultThree = 3,
    }
}

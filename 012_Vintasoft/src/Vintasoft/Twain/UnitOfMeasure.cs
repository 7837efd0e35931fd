namespace Vintasoft.Twain
{
    /// <summary>
    /// Unit of measure (TWAIN unit values).
    /// </summary>
    public enum UnitOfMeasure
    {
        Inches = 0
    }
}

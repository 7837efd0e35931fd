namespace Vintasoft.Data
{
    /// <summary>
    /// A data storage that stores items by identifiers; undo actions take it where they take an <see cref="IDataStorage"/>.
    /// </summary>
    public interface ISimpleDataStorage : IDataStorage
    {
    }
}

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Represents the method that handles a PropertyChanging event of a property of type <typeparamref name="T"/>.
    /// </summary>
    public delegate void PropertyChangingEventHandler<T>(object sender, PropertyChangingEventArgs<T> e);

    /// <summary>
    /// Represents the method that handles a PropertyChanged event of a property of type <typeparamref name="T"/>.
    /// </summary>
    public delegate void PropertyChangedEventHandler<T>(object sender, PropertyChangedEventArgs<T> e);
}

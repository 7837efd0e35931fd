namespace Vintasoft.Imaging
{
    /// <summary>
    /// Data of the event raised before a named property of an object changes; a handler may
    /// replace the new value or cancel the change.
    /// </summary>
    public class ObjectPropertyChangingEventArgs : PropertyChangingEventArgs<object>
    {

        string _propertyName;

        public ObjectPropertyChangingEventArgs(string propertyName, object oldValue, object newValue)
            : base(oldValue, newValue)
        {
            _propertyName = propertyName;
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// Returns the data of the event raised after the property has changed to the new value.
        /// </summary>
        public ObjectPropertyChangedEventArgs ToChangedEventArgs()
        {
            return new ObjectPropertyChangedEventArgs(_propertyName, OldValue, NewValue);
        }

    }

    /// <summary>
    /// Data of the event raised after a named property of an object has changed.
    /// </summary>
    public class ObjectPropertyChangedEventArgs : PropertyChangedEventArgs<object>
    {

        string _propertyName;

        public ObjectPropertyChangedEventArgs(string propertyName, object oldValue, object newValue)
            : base(oldValue, newValue)
        {
            _propertyName = propertyName;
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

    }
}

using System;



namespace Vintasoft.Imaging
{
    /// <summary>
    /// Provides data for the <see cref="E:PropertyChanging">PropertyChanging</see> event of the image.
    /// </summary>
    /// <typeparam name="T">Type of property value.</typeparam>
    public class PropertyChangingEventArgs<T> : EventArgs
    {

        #region Fields

        /// <summary>
        /// Only NewValue and Cancel are writable; handlers use them to redirect or block the
        /// change, and the caller must read both back.
        /// </summary>
        T oldValue, newValue;
        bool cancel;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangingEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public PropertyChangingEventArgs(T oldValue, T newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public T OldValue
        {
            get { return oldValue; }
        }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public T NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to cancel operation or not.
        /// </summary>
        /// <value>The value indicating whether to cancel operation or not.</value>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

        #endregion

    }

    /// <summary>
    /// Provides data for the <see cref="E:PropertyChanged">PropertyChanged</see> event of the image.
    /// </summary>
    /// <typeparam name="T">Type of property value.</typeparam>
    public class PropertyChangedEventArgs<T> : EventArgs
    {

        #region Fields

        T newValue, oldValue;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangedEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public PropertyChangedEventArgs(T oldValue, T newValue)
        {
            // The arguments keep the order old value, new value, matching the Changing arguments.
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangedEventArgs&lt;T&gt;"/> class.
        /// </summary>
        public PropertyChangedEventArgs(PropertyChangingEventArgs<T> changingArgs)
            : this(changingArgs.OldValue, changingArgs.NewValue)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets new value of the property.
        /// </summary>
        /// <value>The new value of the property.</value>
        public T NewValue
        {
            get { return newValue; }
        }

        /// <summary>
        /// Gets old value of the property.
        /// </summary>
        /// <value>The old value of the property.</value>
        public T OldValue
        {
            get { return oldValue; }
        }

        #endregion
       
    }

}

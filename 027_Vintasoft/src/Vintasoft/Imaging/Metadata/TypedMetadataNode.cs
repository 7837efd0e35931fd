using System;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a node of image metadata that holds a value of type <typeparamref name="T"/>.
    /// </summary>
    public class TypedMetadataNode<T> : MetadataNode
    {
        #region Fields

        T _value;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance with no value of its own (a subclass supplies it).
        /// </summary>
        protected TypedMetadataNode(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance with the specified value.
        /// </summary>
        public TypedMetadataNode(string name, T value)
            : base(name)
        {
            _value = value;
        }

        /// <summary>
        /// Initializes a new instance with the specified value.
        /// </summary>
        public TypedMetadataNode(string name, T value, bool isReadOnly)
            : base(name, isReadOnly)
        {
            _value = value;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the value of the node.
        /// </summary>
        public virtual T TypedValue
        {
            get { return _value; }
            set
            {
                if (IsReadOnly)
                    throw new InvalidOperationException();
                _value = value;
                OnChanged(new MetadataNodeChangedEventArgs(this));
            }
        }

        /// <summary>
        /// Gets or sets the value of the node.
        /// </summary>
        public override object Value
        {
            get { return TypedValue; }
            set { TypedValue = (T)value; }
        }

        #endregion

    }
}

using System;
using System.Collections;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a node of the metadata tree of an image: a name, an optional value and the
    /// child nodes.
    /// </summary>
    public abstract partial class MetadataNode : IEnumerable<MetadataNode>
    {

        #region Fields

        string _name;

        MetadataNode _parent;

        MetadataNodeList _children;

        bool _isReadOnly;

        bool _isChanged;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataNode"/> class.
        /// </summary>
        /// <param name="name">The name of the node.</param>
        protected MetadataNode(string name)
            : this(name, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataNode"/> class.
        /// </summary>
        /// <param name="name">The name of the node.</param>
        /// <param name="isReadOnly">A value indicating whether the node can not be changed.</param>
        protected MetadataNode(string name, bool isReadOnly)
        {
            _name = name;
            _isReadOnly = isReadOnly;
            _children = new MetadataNodeList(this);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the node.
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        public MetadataNode Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        public MetadataNodeList Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Gets a value indicating whether the node can not be changed.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return _isReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether the node or its children are changed.
        /// </summary>
        public bool IsChanged
        {
            get { return _isChanged; }
        }

        /// <summary>
        /// Gets or sets the value of the node.
        /// </summary>
        public virtual object Value
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether the node has a value.
        /// </summary>
        public virtual bool HasValue
        {
            get { return Value != null; }
        }

        /// <summary>
        /// Gets a value indicating whether the node can be removed from its parent.
        /// </summary>
        public virtual bool CanRemove
        {
            get { return !IsReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether the node can be copied to another node.
        /// </summary>
        public virtual bool CanCopy
        {
            get { return true; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Copies the children of this node to specified node.
        /// </summary>
        /// <returns><b>True</b> if the node is copied completely.</returns>
        public virtual bool CopyTo(MetadataNode node)
        {
            if (node == null)
                throw new ArgumentNullException();
            return true;
        }

        /// <summary>
        /// Adds a child node while the tree is built: read-only nodes fill their children this way,
        /// so no read-only check and no change event (MetadataNodeList.AddNode).
        /// </summary>
        public void AddChild(MetadataNode node)
        {
            _children.AddNode(node);
        }

        /// <summary>
        /// Removes a child node.
        /// </summary>
        /// <returns><b>True</b> if the node is removed.</returns>
        public virtual bool RemoveChild(MetadataNode node)
        {
            if (!node.CanRemove)
                return false;
            if (!_children.Remove(node))
                return false;
            node._parent = null;
            node.OnRemoved();
            return true;
        }

        /// <summary>
        /// Finds the first node of specified type among this node and its descendants.
        /// </summary>
        public T FindChildNode<T>() where T : MetadataNode
        {
            if (this is T)
                return (T)this;
            foreach (MetadataNode child in _children)
            {
                T result = child.FindChildNode<T>();
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Sets the parent node.
        /// </summary>
        internal void SetOwner(MetadataNode parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Called when the node or its children change; marks the node changed and tells the parent.
        /// </summary>
        protected internal virtual void OnChanged(MetadataNodeChangedEventArgs e)
        {
            _isChanged = true;
            if (_parent != null)
                _parent.OnChanged(e);
        }

        /// <summary>
        /// Called when the node is removed from its parent.
        /// </summary>
        protected virtual void OnRemoved()
        {
        }

        /// <summary>
        /// Returns an enumerator of the child nodes.
        /// </summary>
        public IEnumerator<MetadataNode> GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator of the child nodes.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        /// <summary>
        /// Returns the name of the node.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion

    }
}

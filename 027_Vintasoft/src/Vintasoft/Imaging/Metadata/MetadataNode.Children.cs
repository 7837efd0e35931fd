namespace Vintasoft.Imaging.Metadata
{
    public abstract partial class MetadataNode
    {

        /// <summary>
        /// Gets a value indicating whether the node has no child nodes.
        /// </summary>
        public bool IsLeafNode
        {
            get { return _children.Count == 0; }
        }

        /// <summary>
        /// Finds the first node of specified type and name among this node and its descendants.
        /// </summary>
        public T FindChildNode<T>(string name) where T : MetadataNode
        {
            if (this is T && Name == name)
                return (T)this;
            foreach (MetadataNode child in _children)
            {
                T result = child.FindChildNode<T>(name);
                if (result != null)
                    return result;
            }
            return null;
        }

    }
}

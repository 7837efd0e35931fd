using System;

namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// An item of an <see cref="ImageCacheStore{T}"/>: a value and the memory it takes.
    /// </summary>
    internal abstract class CacheNode<T> : IDisposable
    {
        /// <summary>
        /// Gets the cached value.
        /// </summary>
        internal abstract T GetValue();

        /// <summary>
        /// Gets the size of the cached value, in bytes.
        /// </summary>
        internal abstract long GetDataSize();

        /// <summary>
        /// Gets a value indicating whether someone still uses the value; the store does not dispose such a node.
        /// </summary>
        internal abstract bool IsReferenced();

        public abstract void Dispose();
    }
}

using System;
using System.Collections.Generic;

namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// Keeps cache nodes up to a maximal total size; the oldest nodes go first.
    /// </summary>
    internal class ImageCacheStore<T> : IDisposable
    {
        List<CacheNode<T>> _nodes = new List<CacheNode<T>>();

        long _maxCacheSize = 100L * 1024 * 1024;

        long _cachedDataSize;

        internal long GetMaxCacheSize()
        {
            return _maxCacheSize;
        }

        internal void SetMaxCacheSize(long value)
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value");
            _maxCacheSize = value;
            TrimToSize(value);
        }

        internal long GetCachedDataSize()
        {
            return _cachedDataSize;
        }

        internal IList<CacheNode<T>> GetNodes()
        {
            return _nodes;
        }

        internal bool Contains(CacheNode<T> node)
        {
            lock (this)
                return _nodes.Contains(node);
        }

        /// <summary>
        /// Adds a node, if it fits in the cache, removing older nodes to make room.
        /// </summary>
        internal bool Add(CacheNode<T> node)
        {
            long size = node.GetDataSize();
            if (size > _maxCacheSize)
                return false;
            lock (this)
            {
                TrimToSize(_maxCacheSize - size);
                _nodes.Add(node);
                _cachedDataSize += size;
            }
            return true;
        }

        internal bool Remove(CacheNode<T> node)
        {
            lock (this)
            {
                if (!_nodes.Remove(node))
                    return false;
                _cachedDataSize -= node.GetDataSize();
                return true;
            }
        }

        /// <summary>
        /// Removes the oldest nodes until the cached data is not larger than the specified size;
        /// a removed node that nobody uses is disposed.
        /// </summary>
        internal void TrimToSize(long size)
        {
            lock (this)
            {
                while (_nodes.Count > 0 && _cachedDataSize > size)
                {
                    CacheNode<T> node = _nodes[0];
                    Remove(node);
                    if (!node.IsReferenced())
                        node.Dispose();
                }
            }
        }

        public void Dispose()
        {
            TrimToSize(0L);
        }
    }
}

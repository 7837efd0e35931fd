using System.Drawing;

namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// A rendered fragment of a source image region, at a scale, as kept in the <see cref="ImageRendererCache"/>.
    /// </summary>
    internal class CachedImageEntry : CacheNode<VintasoftImage>
    {
        VintasoftImage _fragment;

        Rectangle _region;

        float _scale;

        int _lockCount;

        bool _isLoadedFromCache;

        bool _isSavedToCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedImageEntry"/> class.
        /// </summary>
        /// <param name="fragment">The rendered image of the region.</param>
        /// <param name="region">The region on the source image.</param>
        /// <param name="scale">The scale of the fragment relative to the region.</param>
        internal CachedImageEntry(VintasoftImage fragment, Rectangle region, float scale)
        {
            _fragment = fragment;
            _region = region;
            _scale = scale;
        }

        internal override VintasoftImage GetValue()
        {
            return _fragment;
        }

        internal VintasoftImage GetImageFragment()
        {
            return _fragment;
        }

        internal Rectangle GetImageFragmentRect()
        {
            return _region;
        }

        internal Rectangle GetRegion()
        {
            return _region;
        }

        internal float GetScale()
        {
            return _scale;
        }

        internal bool IsEmpty()
        {
            return _fragment == null || _fragment.IsDisposed;
        }

        internal override long GetDataSize()
        {
            if (IsEmpty())
                return 0;
            return (long)_fragment.Width * _fragment.Height * _fragment.BitsPerPixel / 8;
        }

        /// <summary>
        /// Locks the fragment for a caller that found it in the cache.
        /// </summary>
        internal void AddReference()
        {
            lock (this)
            {
                _isLoadedFromCache = true;
                _lockCount++;
            }
        }

        internal void LockFragment()
        {
            lock (this)
                _lockCount++;
        }

        internal void ReleaseFragment()
        {
            lock (this)
            {
                if (_lockCount > 0)
                    _lockCount--;
            }
        }

        internal override bool IsReferenced()
        {
            return _lockCount > 0;
        }

        internal bool IsLoadedFromCache()
        {
            return _isLoadedFromCache;
        }

        internal bool IsSavedToCache()
        {
            return _isSavedToCache;
        }

        internal void SetSavedToCache()
        {
            _isSavedToCache = true;
        }

        public override void Dispose()
        {
            if (_fragment != null)
            {
                _fragment.Dispose();
                _fragment = null;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageRendering
{
	/// <summary>
	/// Contains cached information about rendered images.
	/// </summary>
	public class ImageRendererCache : IDisposable
	{
		ImageCacheStore<VintasoftImage> _cache;

		int _sizeLimit;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageRendererCache"/> class.
		/// </summary>
		internal ImageRendererCache()
		{
			_cache = new ImageCacheStore<VintasoftImage>();
		}

		/// <summary>
		/// Gets or sets a total maximal size of cache memory (in bytes).
		/// </summary>
		public long CacheSize
		{
			get
			{
				return _cache.GetMaxCacheSize();
			}

			set
			{
				_cache.SetMaxCacheSize(value);
			}
		}

		/// <summary>
		/// Gets a total size of cached data (in bytes).
		/// </summary>
		public long CachedDataSize
		{
			get
			{
				return _cache.GetCachedDataSize();
			}
		}

		/// <summary>
		/// Gets the size limit.
		/// </summary>
		internal int GetSizeLimit()
		{
			return _sizeLimit;
		}

		/// <summary>
		/// Sets the size limit.
		/// </summary>
		/// <param name="value">Size limit.</param>
		internal void SetSizeLimit(int value)
		{
			_sizeLimit = value;
		}

		/// <summary>
		/// Removes all cached data.
		/// </summary>
		public void Clear()
		{
			_cache.TrimToSize(0L);
		}

		/// <summary>
		/// Removes cached data, which intersects with the specified rectangle.
		/// </summary>
		/// <param name="rect">Rectangle on source image.</param>
		public void Clear(Rectangle rect)
		{
			lock (_cache)
			{
				IList<CacheNode<VintasoftImage>> nodes = _cache.GetNodes();
				// The array is created as the CachedImageEntry type, so every node must be a
				// CachedImageEntry or CopyTo throws; copying first lets entries be removed from
				// the store while iterating.
				CacheNode<VintasoftImage>[] nodesCopy = new CachedImageEntry[nodes.Count];
				nodes.CopyTo(nodesCopy, 0);
				foreach (CacheNode<VintasoftImage> node in nodesCopy)
				{
					CachedImageEntry entry = (CachedImageEntry)node;
					if (entry.GetRegion().IntersectsWith(rect))
					{
						_cache.Remove(entry);
						// An entry still referenced by a caller of FindEntry is only removed from
						// the store, not disposed, so the caller keeps a usable image.
						if (!entry.IsReferenced())
							entry.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Releases all resources used by this cache.
		/// </summary>
		public void Dispose()
		{
			_cache.Dispose();
		}

		/// <summary>
		/// Puts the specified entry into the cache.
		/// </summary>
		/// <param name="entry">Cache entry.</param>
		/// <returns><b>true</b> if the entry is stored; <b>false</b> if it does not fit.</returns>
		internal bool SetCachedImage(CachedImageEntry entry)
		{
			if (_sizeLimit > 0 && entry.GetDataSize() > _sizeLimit)
				return false;
			lock (_cache)
			{
				if (!_cache.Add(entry))
					return false;
				entry.SetSavedToCache();
			}
			return true;
		}

		/// <summary>
		/// Determines whether the cache contains the specified entry.
		/// </summary>
		/// <param name="entry">Cache entry.</param>
		internal bool ContainsEntry(CachedImageEntry entry)
		{
			return _cache.Contains(entry);
		}

		/// <summary>
		/// Finds the cached entry with the smallest scale, which is not less than the specified scale
		/// and contains the specified region.
		/// </summary>
		/// <param name="region">Region of source image.</param>
		/// <param name="scale">Scale factor.</param>
		internal CachedImageEntry FindEntry(Rectangle region, float scale)
		{
			// The node list is taken before the lock, so it is the store's live list read under
			// the lock rather than a snapshot.
			IList<CacheNode<VintasoftImage>> nodes = _cache.GetNodes();
			lock (_cache)
			{
				CachedImageEntry bestEntry = null;
				foreach (CachedImageEntry entry in nodes)
				{
					// Among entries whose region fits, the one with the smallest scale not below
					// the requested one wins; for a request at scale 0.5, entries at 1.0 and 0.75
					// qualify and 0.75 is chosen.
					if (IsSuitableRegion(entry.GetRegion(), region) && entry.GetScale() >= scale)
					{
						if (bestEntry == null || entry.GetScale() < bestEntry.GetScale())
							bestEntry = entry;
					}
				}
				if (bestEntry != null)
				{
					// The reference is added inside the lock so Clear(Rectangle) cannot dispose
					// the entry between selection and return.
					bestEntry.AddReference();
					return bestEntry;
				}
			}
			return null;
		}

		/// <summary>
		/// Determines whether the cached region can be used for the requested region.
		/// </summary>
		/// <param name="cachedRegion">Cached region.</param>
		/// <param name="region">Requested region.</param>
		private static bool IsSuitableRegion(Rectangle cachedRegion, Rectangle region)
		{
			// When the widths match, the cached region can cover the request only if it starts at
			// the same X; this rejects the request early before the containment test.
			if (cachedRegion.Width == region.Width && cachedRegion.X != region.X)
				return false;
			if (cachedRegion.Height == region.Height && cachedRegion.Y != region.Y)
				return false;
			return cachedRegion.Contains(region);
		}

		/// <summary>
		/// Returns the cached entries for the specified region and scale.
		/// </summary>
		/// <param name="region">Region of source image.</param>
		/// <param name="scale">Scale factor.</param>
		internal CachedImageEntry[] GetEntries(Rectangle region, float scale)
		{
			// The list is always empty, so this method currently always returns a zero-length
			// array.
			List<CachedImageEntry> entries = new List<CachedImageEntry>();
			return entries.ToArray();
		}
	}
}

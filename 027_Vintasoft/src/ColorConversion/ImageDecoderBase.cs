/*
 * Keeps per-page decoded bitmaps and their image info alive while callers hold references, so that
 * unreferenced bitmaps can be disposed. ImageDecoderBase holds the page index, the keep-alive and
 * pinned flags and a current bitmap, and leaves image info, reference counts and rendered bitmaps
 * to subclasses, keyed by RenderingSettings. SingleImageDecoder keeps one rendered bitmap, one
 * image info and one counter, and ignores the settings it is given. MultiEntryDecoder keeps a list
 * of CacheEntry objects, each pairing a cloned settings key with image info, an optional bitmap
 * and its own counter. Bitmaps and entries are locked around reads and changes to them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;

namespace ColorConversion
{
internal abstract partial class ImageDecoderBase : IDisposable
{

	/// <summary>
	/// Each abstract member takes a settings key, and each subclass decides whether that key
	/// selects a separate cache slot or is ignored.
	/// </summary>
	internal abstract ImageInfo GetImageInfo(RenderingSettings settings);

	internal abstract void SetImageInfo(RenderingSettings settings, ImageInfo imageInfo);

	internal abstract int GetReferenceCount(RenderingSettings settings);

	internal abstract bool HasReferences(RenderingSettings settings);

	internal abstract bool IsReferenced(RenderingSettings settings);

	internal abstract void AddReference(RenderingSettings settings);

	internal abstract void ReleaseReference(RenderingSettings settings);

	internal abstract void ReleaseForSourceType(ImageSourceType sourceType);

	internal abstract VintasoftBitmap GetRenderedBitmap(RenderingSettings settings);

	internal abstract void SetRenderedBitmap(RenderingSettings settings, VintasoftBitmap bitmap);

	internal abstract void ClearRenderedBitmap(RenderingSettings settings);

	internal abstract void DisposeUnusedBitmap();

	internal abstract void PropagateReferences(DecoderFactory factory, int pageIndex);

	internal int GetPageIndex()
	{
		return pageIndex;
	}

	internal void SetKeepAlive(bool value)
	{
		keepAlive = value;
	}

	internal bool IsPinned()
	{
		return pinned;
	}

	internal void SetPinned(bool value)
	{
		pinned = value;
	}

	internal bool IsClosed()
	{
		return closed;
	}

	internal ImageDecoderBase(int pageIndex, bool keepAlive)
	{
		this.pageIndex = pageIndex;
		this.keepAlive = keepAlive;
		closed = false;
	}

	/// <summary>
	/// Unreferenced rendered bitmaps are released first. The current bitmap is then disposed and
	/// cleared only when the decoder is keep-alive or pinned; otherwise it is left as is. The
	/// bitmap's lock is held during disposal, so no other code holding that lock uses it
	/// mid-dispose.
	/// </summary>
	public void Dispose()
	{
		lock (this)
		{
			DisposeUnusedBitmap();
			if (GetCurrentBitmap() != null)
			{
				if (keepAlive || pinned)
				{
					VintasoftBitmap obj = GetCurrentBitmap();
					lock (obj)
					{
						obj.Dispose();
					}
					SetCurrentBitmap(null);
				}
			}
		}
	}

	internal bool HasBitmap()
	{
		return currentBitmap != null;
	}

	internal VintasoftBitmap GetCurrentBitmap()
	{
		return currentBitmap;
	}

	/// <summary>
	/// Besides storing the bitmap, this builds an ImageInfo from it while holding the bitmap's lock
	/// and records it under RenderingSettings.Empty, so the default slot's info matches the new
	/// bitmap. Passing null clears the bitmap but leaves the recorded info unchanged.
	/// </summary>
	internal void SetCurrentBitmap(VintasoftBitmap bitmap)
	{
		currentBitmap = bitmap;
		if (bitmap != null)
		{
			ImageInfo imageInfo;
			lock (bitmap)
			{
				imageInfo = new ImageInfo(bitmap);
			}
			SetImageInfo(RenderingSettings.Empty, imageInfo);
		}
	}

	private int pageIndex;

	private bool keepAlive;

	private bool pinned;

	private VintasoftBitmap currentBitmap;

	private bool closed;
}
/// <summary>
/// Each entry is one slot of the multi-entry cache: the settings key, its image info, an optional
/// bitmap and a reference counter that starts at zero.
/// </summary>
internal class CacheEntry
{

	internal RenderingSettings GetSettings()
	{
		return settings;
	}

	internal ImageInfo GetImageInfo()
	{
		return imageInfo;
	}

	internal VintasoftBitmap GetBitmap()
	{
		return bitmap;
	}

	internal int GetCounter()
	{
		return counter;
	}

	internal void SetCounter(int value)
	{
		counter = value;
	}

	internal CacheEntry(VintasoftBitmap bitmap)
	{
		this.bitmap = bitmap;
		imageInfo = new ImageInfo();
		counter = 0;
	}

	internal CacheEntry(RenderingSettings settings, VintasoftBitmap bitmap)
	{
		// The settings are cloned, so later changes to the caller's object do not change this
		// entry's key.
		this.settings = (RenderingSettings)settings.Clone();
		this.bitmap = bitmap;
		imageInfo = new ImageInfo();
		counter = 0;
	}

	internal CacheEntry(RenderingSettings settings)
	{
		this.settings = (RenderingSettings)settings.Clone();
		bitmap = null;
		imageInfo = new ImageInfo();
		counter = 0;
	}

	/// <summary>
	/// Entries built without settings keep a null key and are never matched by FindEntry.
	/// </summary>
	internal CacheEntry(ImageInfo imageInfo)
	{
		bitmap = null;
		this.imageInfo = imageInfo;
		counter = 0;
	}

	internal CacheEntry(RenderingSettings settings, ImageInfo imageInfo)
	{
		this.settings = (RenderingSettings)settings.Clone();
		bitmap = null;
		this.imageInfo = imageInfo;
		counter = 0;
	}

	internal void SetImageInfo(ImageInfo value)
	{
		imageInfo = value;
	}

	internal void SetBitmap(VintasoftBitmap value)
	{
		bitmap = value;
	}

	internal void ClearBitmap()
	{
		bitmap = null;
	}

	private RenderingSettings settings;

	private ImageInfo imageInfo;

	private VintasoftBitmap bitmap;

	private int counter;
}
internal class SingleImageDecoder : ImageDecoderBase
{

	/// <summary>
	/// Image info must be stored before the rendered bitmap, because SetRenderedBitmap updates in
	/// place the ImageInfo that GetImageInfo returns.
	/// </summary>
	internal SingleImageDecoder(int pageIndex, VintasoftBitmap bitmap, ImageInfo imageInfo, bool keepAlive): base(pageIndex, keepAlive)
	{
		SetImageInfo(RenderingSettings.Empty, imageInfo);
		SetRenderedBitmap(RenderingSettings.Empty, bitmap);
	}

	internal override ImageInfo GetImageInfo(RenderingSettings settings)
	{
		return imageInfo;
	}

	internal override void SetImageInfo(RenderingSettings settings, ImageInfo imageInfo)
	{
		this.imageInfo = imageInfo;
	}

	internal override int GetReferenceCount(RenderingSettings settings)
	{
		return referenceCount;
	}

	internal override bool HasReferences(RenderingSettings settings)
	{
		// A current bitmap counts as a reference even when the counter is zero.
		return referenceCount != 0 || GetCurrentBitmap() != null;
	}

	internal override bool IsReferenced(RenderingSettings settings)
	{
		return referenceCount != 0;
	}

	internal override void AddReference(RenderingSettings settings)
	{
		// Interlocked keeps the counter consistent when references are added and released from
		// several threads.
		Interlocked.Increment(ref referenceCount);
	}

	internal override void ReleaseReference(RenderingSettings settings)
	{
		Interlocked.Decrement(ref referenceCount);
	}

	internal override void ReleaseForSourceType(ImageSourceType sourceType)
	{
		// Nothing is freed while any reference is held. With zero references, a File or Stream
		// source, or an existing current bitmap, leads to DisposeUnusedBitmap.
		if (referenceCount == 0 && (sourceType == ImageSourceType.File || sourceType == ImageSourceType.Stream || GetCurrentBitmap() != null))
		{
			DisposeUnusedBitmap();
		}
	}

	internal override VintasoftBitmap GetRenderedBitmap(RenderingSettings settings)
	{
		return renderedBitmap;
	}

	internal override void SetRenderedBitmap(RenderingSettings settings, VintasoftBitmap bitmap)
	{
		renderedBitmap = bitmap;
		if (bitmap != null)
		{
			lock (bitmap)
			{
				// The stored info object is updated from the bitmap while the bitmap is locked, so
				// later GetImageInfo calls report the new bitmap's properties.
				ImageInfo imageInfo = GetImageInfo(settings);
				imageInfo.SetFromBitmap(bitmap);
			}
		}
	}

	internal override void ClearRenderedBitmap(RenderingSettings settings)
	{
		renderedBitmap = null;
	}

	internal override void PropagateReferences(DecoderFactory factory, int pageIndex)
	{
		// Re-creates the held references on the decoder that the factory returns for the given
		// page. For example, with a count of 3, AddReference is called three times on that decoder
		// with RenderingSettings.Empty.
		if (referenceCount > 0)
		{
			ImageDecoderBase decoder = factory.avh(pageIndex, RenderingSettings.Empty, null);
			for (int i = 0; i < referenceCount; i++)
			{
				decoder.AddReference(RenderingSettings.Empty);
			}
		}
	}

	internal override void DisposeUnusedBitmap()
	{
		// The bitmap is disposed under its own lock and the field is cleared only when no
		// reference is held, a bitmap exists and kqx() returns true.
		if (referenceCount == 0 && renderedBitmap != null && kqx())
		{
			VintasoftBitmap obj;
			lock (obj = renderedBitmap)
			{
				renderedBitmap.Dispose();
			}
			renderedBitmap = null;
		}
	}

	private VintasoftBitmap renderedBitmap;

	private ImageInfo imageInfo;

	private int referenceCount;
}
internal partial class MultiEntryDecoder : ImageDecoderBase
{

	internal MultiEntryDecoder(int pageIndex, ImageInfo imageInfo, RenderingSettings settings, bool keepAlive): base(pageIndex, keepAlive)
	{
		entries = new List<CacheEntry>();
		SetImageInfo(settings, imageInfo);
		ClearRenderedBitmap(settings);
	}

	internal override ImageInfo GetImageInfo(RenderingSettings settings)
	{
		CacheEntry entry = kru(settings);
		if (entry == null)
		{
			// Unlike the other lookups here, a missing entry raises a DecoderException instead of
			// yielding a default.
			throw new DecoderException(StringTable.ktb());
		}
		ImageInfo imageInfo;
		lock (entry)
		{
			imageInfo = entry.GetImageInfo();
		}
		return imageInfo;
	}

	internal override void SetImageInfo(RenderingSettings settings, ImageInfo imageInfo)
	{
		// A matching entry is updated in place under its lock. When none matches, a new entry with
		// a cloned key is appended, so this method never adds a second entry for a key that
		// already matches.
		CacheEntry entry = FindEntry(settings);
		if (entry != null)
		{
			lock (entry)
			{
				entry.SetImageInfo(imageInfo);
				return;
			}
		}
		entries.Add(new CacheEntry(settings, imageInfo));
	}

	internal override bool IsReferenced(RenderingSettings settings)
	{
		CacheEntry entry = FindEntry(settings);
		if (entry == null)
		{
			return false;
		}
		bool result;
		lock (entry)
		{
			result = entry.GetCounter() != 0;
		}
		return result;
	}

	internal override void ReleaseReference(RenderingSettings settings)
	{
		CacheEntry entry = FindEntry(settings);
		if (entry != null)
		{
			lock (entry)
			{
				// The counter is clamped at zero, so extra releases leave it at zero instead of
				// making it negative.
				if (entry.GetCounter() > 0)
				{
					entry.SetCounter(entry.GetCounter() - 1);
				}
			}
		}
	}

	internal override void ReleaseForSourceType(ImageSourceType sourceType)
	{
		// Unlike in SingleImageDecoder, no reference count is checked here before
		// DisposeUnusedBitmap is called.
		if (sourceType == ImageSourceType.File || sourceType == ImageSourceType.Stream || GetCurrentBitmap() != null)
		{
			DisposeUnusedBitmap();
		}
	}

	private CacheEntry FindEntry(RenderingSettings settings)
	{
		// A linear scan in insertion order returns the first entry whose non-null key equals the
		// given settings by Equals. It returns null when nothing matches.
		for (int i = 0; i < entries.Count; i++)
		{
			CacheEntry item = entries[i];
			if (item.GetSettings() != null && item.GetSettings().Equals(settings))
			{
				return entries[i];
			}
		}
		return null;
	}

	private List<CacheEntry> entries;
}
}

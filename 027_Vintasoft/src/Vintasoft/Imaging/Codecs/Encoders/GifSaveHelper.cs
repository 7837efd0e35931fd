using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// The kind of a change that a multipage encoder makes to the file that its images come from.
    /// </summary>
    public enum PageOperationKind
    {
        /// <summary>The pages of the images at the given image indexes are written again in place.</summary>
        Update,
        /// <summary>The file pages at the given page indexes are removed.</summary>
        Remove,
        /// <summary>The images at the given image indexes are added at the end of the file.</summary>
        Add,
        /// <summary>The file pages are put in order of the given target indexes (one per page).</summary>
        Move
    }

    /// <summary>
    /// A change that a multipage encoder makes to the file that its images come from.
    /// </summary>
    public class PageOperation
    {
        PageOperationKind _actionType;

        int[] _pageIndexes;

        internal PageOperation(PageOperationKind actionType, int[] pageIndexes)
        {
            _actionType = actionType;
            _pageIndexes = pageIndexes;
        }

        public PageOperationKind GetKind()
        {
            return _actionType;
        }

        public int[] GetPageIndices()
        {
            return _pageIndexes;
        }
    }

    /// <summary>
    /// Works out how the images of a collection are saved into the file they (partly) come from.
    /// </summary>
    public static class PageOperations
    {
        /// <summary>
        /// Returns the operations that turn the file in <paramref name="stream"/> into the file of
        /// <paramref name="images"/>: null when no image comes from the stream or a page of it is
        /// used twice (a new file must be written), an empty array when nothing changes.
        /// </summary>
        public static PageOperation[] GetPartsOfChanges(VintasoftImage[] images, PageMetadata[] metadata, Stream stream)
        {
            int pageCount = -1;
            for (int i = 0; i < images.Length; i++)
                if (images[i].SourceInfo.Stream == stream)
                    pageCount = images[i].SourceInfo.PageCount;
            if (pageCount < 0)
                return null;

            int[] imageOfPage = new int[pageCount];
            for (int p = 0; p < pageCount; p++)
                imageOfPage[p] = -1;
            List<int> updated = new List<int>();
            List<int> inserted = new List<int>();
            bool isChanged = false;
            for (int i = 0; i < images.Length; i++)
            {
                if (images[i].SourceInfo.Stream == stream)
                {
                    int pageIndex = images[i].SourceInfo.PageIndex;
                    if (imageOfPage[pageIndex] != -1)
                        return null;
                    imageOfPage[pageIndex] = i;
                    updated.Add(i);
                    if (images[i].IsChanged || (metadata[i] != null && metadata[i].IsChanged))
                        isChanged = true;
                }
                else
                {
                    inserted.Add(i);
                }
            }

            List<int> removed = new List<int>();
            // target index of each page left in the file after the removals and insertions
            List<int> order = new List<int>();
            for (int p = 0; p < pageCount; p++)
            {
                if (imageOfPage[p] == -1)
                    removed.Add(p);
                else
                    order.Add(imageOfPage[p]);
            }
            order.AddRange(inserted);
            bool isReordered = false;
            for (int i = 1; i < order.Count; i++)
                if (order[i] < order[i - 1])
                    isReordered = true;

            List<PageOperation> operations = new List<PageOperation>();
            // pages are written again while their indexes are those of the source file
            if (isChanged)
                operations.Add(new PageOperation(PageOperationKind.Update, updated.ToArray()));
            if (removed.Count > 0)
                operations.Add(new PageOperation(PageOperationKind.Remove, removed.ToArray()));
            if (inserted.Count > 0)
                operations.Add(new PageOperation(PageOperationKind.Add, inserted.ToArray()));
            if (isReordered)
                operations.Add(new PageOperation(PageOperationKind.Move, order.ToArray()));
            return operations.ToArray();
        }

        /// <summary>
        /// Returns a value indicating whether an image of the collection is read from the stream.
        /// </summary>
        public static bool SourceIsOpenedResourse(ImageCollection images, Stream stream)
        {
            for (int i = 0; i < images.Count; i++)
                if (images[i].SourceInfo.Stream == stream)
                    return true;
            return false;
        }
    }
}

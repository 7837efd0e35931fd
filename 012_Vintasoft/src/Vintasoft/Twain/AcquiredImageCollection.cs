using System.Collections;
using System.Runtime.InteropServices;
using EncodedStrings;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Represents a collection of acquired images.
    /// </summary>
    [ComVisible(true)]
    public sealed class AcquiredImageCollection : CollectionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AcquiredImageCollection"/> class.
        /// </summary>
        public AcquiredImageCollection()
        {
        }

        /// <summary>
        /// Gets the image at the specified index.
        /// </summary>
        /// <value>
        /// The image at the specified index.
        /// </value>
        /// <param name="index">The zero-based index of the image to get.</param>
        /// <returns>The image at the specified index.</returns>
        public AcquiredImage this[int index]
        {
            get
            {
                // Cast is safe because Add is the only shown way in and it accepts only
                // AcquiredImage.
                return (AcquiredImage)List[index];
            }
        }

        /// <summary>
        /// Adds image to the end of the collection.
        /// </summary>
        /// <param name="image">Image to add to collection.</param>
        public void Add(AcquiredImage image)
        {
            // Null is rejected before Adding fires, so handlers never see a failed add.
            if (image == null)
                throw new System.ArgumentNullException(EncodedStringTable.DecodeAt532Len10());
            // Adding fires before the list changes and Added after, so Adding handlers still see
            // the old count.
            OnAdding();
            List.Add(image);
            OnAdded();
        }

        /// <summary>
        /// Swaps to image associated with the specified indexes.
        /// </summary>
        /// <param name="firstIndex">The zero-based index of the first image to swap.</param>
        /// <param name="secondIndex">The zero-based index of the second image to swap.</param>
        public void Swap(int firstIndex, int secondIndex)
        {
            // Locks on the collection itself; Add and Clear take no lock, so this guards only
            // against concurrent swaps.
            lock (this)
            {
                if (firstIndex < 0 || firstIndex >= this.Count)
                    throw new System.ArgumentOutOfRangeException(EncodedStringTable.DecodeAt10074Len20());

                if (secondIndex < 0 || secondIndex >= this.Count)
                    throw new System.ArgumentOutOfRangeException(EncodedStringTable.DecodeAt18852Len22());

                // Both images are read before either slot is written, so no temporary slot is
                // lost; equal indexes leave the list unchanged.
                AcquiredImage firstImage = this[firstIndex];
                AcquiredImage secondImage = this[secondIndex];

                List[firstIndex] = secondImage;
                List[secondIndex] = firstImage;
            }
        }

        /// <summary>
        /// Removes all images from the collection.
        /// </summary>
        public void Clear()
        {
            OnClearing();
            List.Clear();
            OnCleared();
        }

        /// <summary>
        /// Removes all images from the collection and dispose images.
        /// </summary>
        public void ClearAndDisposeItems()
        {
            // Clearing fires before any image is disposed, so handlers can still use the images.
            OnClearing();
            for (int i = 0; i < this.Count; i++)
            {
                // If a Dispose throws, the list is not cleared and Cleared never fires.
                this[i].Dispose();
            }
            List.Clear();
            OnCleared();
        }


        /// <summary>
        /// Raises the <see cref="Adding"/> event.
        /// </summary>
        private void OnAdding()
        {
            // Handler checked before raising; EventArgs.Empty is always passed.
            if (Adding != null)
                Adding(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="Added"/> event.
        /// </summary>
        private void OnAdded()
        {
            if (Added != null)
                Added(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="Clearing"/> event.
        /// </summary>
        private void OnClearing()
        {
            if (Clearing != null)
                Clearing(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="Cleared"/> event.
        /// </summary>
        private void OnCleared()
        {
            if (Cleared != null)
                Cleared(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when item is adding to collection.
        /// </summary>
        public event System.EventHandler Adding;

        /// <summary>
        /// Occurs when item is added to collection.
        /// </summary>
        public event System.EventHandler Added;

        /// <summary>
        /// Occurs when collection is clearing.
        /// </summary>
        public event System.EventHandler Clearing;

        /// <summary>
        /// Occurs when collection is cleared.
        /// </summary>
        public event System.EventHandler Cleared;
    }
}

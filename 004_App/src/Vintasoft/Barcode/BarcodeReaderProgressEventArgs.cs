using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Event arguments of BarcodeReader progress.
    /// </summary>
    public sealed class BarcodeReaderProgressEventArgs : EventArgs
    {

        #region Fields
        /// <summary>
        /// Collection of found barcodes.
        /// </summary>
        List<IBarcodeInfo> foundBarcodesList;
        /// <summary>
        /// Progress value in precents.
        /// </summary>
        int progress;
        /// <summary>
        /// Indicates that progress can be canceled.
        /// </summary>
        bool canCancel;
        /// <summary>
        /// Indicates that progress must be canceled.
        /// </summary>
        bool cancel;
        /// <summary>
        /// The read-only collection with found barcodes.
        /// The collection is empty if barcodes were not found on page.
        /// </summary>
        ReadOnlyCollection<IBarcodeInfo> _foundBarcodes = null;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeReaderProgressEventArgs"/> class.
        /// </summary>
        /// <param name="progress">The progress value in percent.</param>
        /// <param name="canCancel">Indicates that progress can be cancelled.</param>
        /// <param name="foundBarcodes">Found barcodes.</param>
        internal BarcodeReaderProgressEventArgs(int progress, bool canCancel, List<IBarcodeInfo> foundBarcodes)
        {
            this.progress = progress;
            this.canCancel = canCancel;
            // The list is kept by reference, not copied; later changes to it show through
            // FoundBarcodes.
            this.foundBarcodesList = foundBarcodes;
        }

        #region Properties

        /// <summary>
        /// Gets the progress in precents.
        /// </summary>
        public int Progress
        {
            get
            {
                return progress;
            }
        }

        /// <summary>
        /// Gets a value indicating whether progress can be canceled.
        /// </summary>
        public bool CanCancel
        {
            get
            {
                return canCancel;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether progress must be canceled.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }

        /// <summary>
        /// Gets the read-only collection with found barcodes.
        /// The collection is empty if barcodes are not found on page.
        /// </summary>
        /// <value>The found barcodes.</value>
        public ReadOnlyCollection<IBarcodeInfo> FoundBarcodes
        {
            get
            {
                // The read-only wrapper is created on first access and reused after that. A null
                // list throws on this first access.
                if (_foundBarcodes == null)
                    _foundBarcodes = foundBarcodesList.AsReadOnly();

                return _foundBarcodes;
            }
        }

        #endregion
    }
}

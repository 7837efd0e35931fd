/*
 * Holds the state of an open PDF document: the cross-reference table, file reader, backing stream,
 * catalog and conformance settings. It also keeps a dictionary of indirect objects keyed by
 * cross-reference entry, a general cache, and flags for loading, modification, suspension and
 * disposal. Dispose calls Close.
 */
namespace Pdf.Document
{
	using Parts;
    using System;
	using System.IO;
	using System.Collections;
    using Pdf.Objects;
    using Pdf.Parsing;
	using System.Collections.Generic;

	internal partial class PdfDocument : IDisposable
	{
        #region Delegates

        /// <summary>
        /// The bool argument carries the changed state being reported.
        /// </summary>
        internal delegate void ChangedHandler (object sender, bool changed);

        #endregion

        #region Fields

        private const int DefaultBufferSize = 8192;


		private long fileOffset;

		private PdfConformanceSettings conformanceSettings;

		private PdfDocuments.DocumentCatalog catalog;

		private PdfDocuments.DocumentHandler handler;

		/// <summary>
		/// Starts true. PdfContainer.SetDirty asks the owner for this through CanClearDirtyFlag,
		/// and while it is false, containers can be marked dirty but not cleaned.
		/// </summary>
		private bool canClearDirtyFlag = true;

        private bool loaded;

        private PdfXrefTable xrefTable;

        private PdfFileReader fileReader;

        private string versionText;

		/// <summary>
		/// Indirect objects already loaded or created, looked up by their cross-reference entry.
		/// </summary>
		private Dictionary<XrefEntry, PdfIndirectObject> objects = new Dictionary<XrefEntry, PdfIndirectObject>();

        private Hashtable cache = new Hashtable();

        private bool disposed;

        private bool modified;

        private System.IO.Stream stream;

        /// <summary>
        /// -1 means no object number has been assigned yet.
        /// </summary>
        private int lastObjectNumber = -1;

        private bool suspended;

        private ChangedHandler changed;
        #endregion

        #region Constructors

        internal PdfDocument()
		{
		}

        #endregion

		#region Methods

		#region IDisposable Members

		/// <summary>
		/// Cleanup goes through Close, so disposing and closing share one path.
		/// </summary>
		public void Dispose()
		{
			this.Close();
		}

		#endregion
        #endregion
	}
}

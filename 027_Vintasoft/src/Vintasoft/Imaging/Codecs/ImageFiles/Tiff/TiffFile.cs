using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using ColorConversion;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
	/// <summary>
	/// Represents the parsed TIFF file.
	/// </summary>
	public sealed class TiffFile : ImageFile<TiffPage, TiffPageCollection>, IRasterGridEditor
	{
		#region Fields

		private object _syncRoot = new object();

        /// <summary>
		/// Stores filename.
		/// </summary>
		string _filename;

        /// <summary>
        /// Stores file format.
        /// </summary>
        TiffFileFormat _format;

        /// <summary>
        /// Stores file version.
        /// </summary>
        TiffFileVersion _version;

        /// <summary>
        /// Stores pages.
        /// </summary>
        TiffPageCollection _pages;

        /// <summary>
        /// Stores source.
        /// </summary>
        ImageFileSource _source;

        /// <summary>
        /// Stores the current page index.
        /// </summary>
        int _currentPageIndex;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TiffFile"/> class.
		/// </summary>
		public TiffFile()
			: this(new MemoryStream(), TiffFileFormat.LittleEndian)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="format">A <see cref="TiffFileFormat"/> value specifying
        /// the byte order for TIFF file.</param>
        public TiffFile(TiffFileFormat format)
            : this(new MemoryStream(), format)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="format">A <see cref="TiffFileFormat"/> value specifying
        /// the byte order for TIFF file.</param>
        /// <param name="version">A <see cref="TiffFileVersion"/> value that specifies
        /// which version of TIFF will be used: Standard TIFF or BigTIFF.</param>
        public TiffFile(TiffFileFormat format, TiffFileVersion version)
			: this(new MemoryStream(), format, version)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="stream">A <see cref="Stream"/> object which contains the TIFF file.</param>
        public TiffFile(Stream stream)
			: this(stream, TiffFileFormat.LittleEndian)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="stream">A <see cref="Stream"/> object which contains the TIFF file.</param>
        public TiffFile(Stream stream, TiffFileFormat format)
			: this(stream, format, TiffFileVersion.StandardTIFF)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="stream">A <see cref="Stream"/> object which contains the TIFF file.</param>
        public TiffFile(Stream stream, TiffFileFormat format, TiffFileVersion version)
            : base(stream)
        {
            _format = format;
            _version = version;

            // The source must exist before the byte order or version can be read and before Parse
            // runs.
            _source = new TiffFileSource(stream, this);
            // For a stream that already holds data, the byte order and version stored in the file
            // replace the format and version arguments. The arguments matter only for a new, empty
            // stream.
            if (!_source.IsNewFile)
            {
                TiffFileSource streamSource = (TiffFileSource)_source;
				_format = streamSource.IsBigEndian() ? TiffFileFormat.BigEndian : TiffFileFormat.LittleEndian;
                _version = streamSource.GetFileVersion();
            }

			// Pages are created after the format and version are settled, because the collection
			// is given this file and Parse fills it.
			_pages = new TiffPageCollection(this);

			Parse();
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="filename">The string specifying the path to the TIFF file.</param>
		public TiffFile(string filename)
			: this(filename, FileMode.Open,  FileAccess.ReadWrite)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="filename">The string specifying the path to the TIFF file.</param>
        public TiffFile(string filename, TiffFileFormat format)
			: this(filename, FileMode.Create, FileAccess.ReadWrite, format, TiffFileVersion.StandardTIFF)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="filename">The string specifying the path to the TIFF file.</param>
        public TiffFile(string filename, TiffFileFormat format, TiffFileVersion version)
			: this(filename, FileMode.Create, FileAccess.ReadWrite, format, version)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="filename">The string specifying the path to the TIFF file.</param>
        /// <param name="readOnlyAccess">The value indicating whether the file is opened in readonly mode.</param>
        public TiffFile(string filename, bool readOnlyAccess)
			: this(filename, FileMode.Open, readOnlyAccess ? FileAccess.Read : FileAccess.ReadWrite)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="filename">The string specifying the path to the TIFF file.</param>
        /// <param name="mode">A <see cref="FileMode"/> value that specifies whether a file is created if one does not exist.</param>
        /// <remarks>File is opened in read only mode.</remarks>
        public TiffFile(string filename, FileMode mode)
			: this(filename, mode, FileAccess.Read)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="filename">The string specifying the path to the TIFF file.</param>
        /// <param name="mode">A <see cref="FileMode"/> value that specifies whether a file is created if one does not exist.</param>
        /// <param name="access">A <see cref="FileAccess"/> value specifying the operations that can be performed on the file.</param>
		public TiffFile(string filename, FileMode mode, FileAccess access)
			: base(filename, mode, access)
		{
			_filename = filename;

            _source = new TiffFileSource(filename, mode, access, this);
			try
			{
				// When opening by name, the byte order and version always come from the file
				// header, never from the caller.
				_format = ((TiffFileSource)_source).IsBigEndian() ? TiffFileFormat.BigEndian : TiffFileFormat.LittleEndian;
				_version = ((TiffFileSource)_source).GetFileVersion();
				_pages = new TiffPageCollection(this);

                Parse();
			}
			catch
			{
				// If reading the header or parsing fails, the constructor throws and the instance
				// is never returned, so the open file handle must be released here.
				_source.Dispose();
				throw;
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffFile"/> class.
        /// </summary>
        /// <param name="filename">The string specifying the path to the TIFF file.</param>
        public TiffFile(string filename, FileMode mode, FileAccess access, TiffFileFormat format, TiffFileVersion version)
			: base(filename, mode, access)
		{
			_filename = filename;
			_format = format;
			_version = version;

            _source = new TiffFileSource(filename, mode, access, this);

			try
			{
				// Format and version come from the arguments, and Parse returns early for a new
				// file. An existing file is still checked by TestTiffTag, which may overwrite the
				// version.
				_pages =  new TiffPageCollection(this);
				Parse();
			}
			catch
			{
				_source.Dispose();
				throw;
			}
        }

        #endregion



        #region Properties

        #region Public

        /// <summary>
        /// Gets the value indicating TIFF file name.
        /// </summary>
        public string Filename
		{
            get
            {
                return _filename;
            }
		}

        /// <summary>
        /// Gets a value that indicates the byte order of the TIFF file.
        /// </summary>
        public TiffFileFormat Format
		{
            get
            {
                return _format;
            }
		}

		/// <summary>
		/// Gets a value that indicates a version of TIFF file.
		/// </summary>
		public TiffFileVersion Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// Gets the TIFF file pages collection.
		/// </summary>
        /// <value>The TIFF file pages collection.</value>
		public override TiffPageCollection Pages
		{
            get
            {
                return _pages;
            }
		}

		/// <summary>
        /// Gets the TIFF image file directories.
		/// </summary>
        /// <value>The TIFF image file directories.</value>
		public TiffImageFileDirectory[] ImageFileDirectories
		{
			get
			{
                // Locking the collection keeps Count and the indexed reads consistent while the
                // array is filled.
                lock (_pages)
                {
                    TiffImageFileDirectory[] imageFileDirectories = new TiffImageFileDirectory[_pages.Count];
                    for (int i = 0; i < _pages.Count; i++)
                        imageFileDirectories[i] = _pages[i].IFD;
                    return imageFileDirectories;
                }
			}
		}

        #endregion



        #region Protected

        /// <summary>
        /// Gets the source of the image.
        /// </summary>
        /// <returns>
        /// The source of the image.
        /// </returns>
        protected override ImageFileSource Source
        {
            get
            {
                return _source;
            }
        }

        #endregion

		#endregion



		#region Methods

        #region Internal

        /// <summary>
        /// Returns the source, which contains the file.
        /// </summary>
        /// <returns>The source, which contains the file.</returns>
        internal ImageFileSource GetImageSource()
        {
            return _source;
        }

        /// <summary>
        /// Returns the current page index of this <see cref="TiffFile"/>.
        /// </summary>
        /// <returns>The current page index of this <see cref="TiffFile"/>.</returns>
        internal int GetCurrentPageIndex()
        {
            return _currentPageIndex;
        }

        /// <summary>
        /// Sets the current page index of this <see cref="TiffFile"/>.
        /// </summary>
        /// <param name="value">The current page index of this <see cref="TiffFile"/>.</param>
        internal void SetCurrentPageIndex(int value)
        {
            _currentPageIndex = value;
        }

        #endregion



		#region Public

		/// <summary>
		/// Saves changes of the file in the current file.
        /// </summary>
        /// <param name="progressController">A <see cref="IProgressController"/> object which will be used for progress changing of this operation.</param>
        /// <seealso cref="ImageFile{T, U}.SaveChanges(Vintasoft.Imaging.Utils.IProgressController)"/>
        public override void SaveChanges(IProgressController progressController)
		{
			lock (this._syncRoot)
			{
                // Writes are refused on a read-only source before any bytes are written.
                if (_source.IsReadOnly)
                    throw new TiffFileException(StringTable.GetCantWriteInReadOnlyFile());

                // A new source needs its header written before the page data can be saved after
                // it.
                if (_source.IsNewFile)
                    ((TiffFileSource)_source).StartNewFile();
				_pages.Save(_source, progressController);
			}
		}

		/// <summary>
		/// Saves changes of the file in another file.
		/// </summary>
		/// <param name="filename">Name of the file in which changes will be saved.</param>
        /// <param name="progressController">A <see cref="IProgressController"/> object which will be used for progress changing of this operation.</param>
		/// <seealso cref="SaveChanges(IProgressController)"/>
        public override void SaveChanges(string filename, IProgressController progressController)
		{
			lock (this._syncRoot)
			{
                // The data is written to the other file first, then the old source is closed. From
                // then on this instance is bound to the new file; a cancelled save keeps the old one.
                this.Save(filename, progressController);

                if (progressController != null && progressController.IsCanceled)
                    return;

                this.Source.Close();

				_filename = filename;
                this._format = this.Format;

                // The saved file is reopened and parsed again, so pages and IFD offsets describe
                // the file just written.
                this._source = new TiffFileSource(filename, FileMode.Open, FileAccess.ReadWrite, this);
								
				_pages = new TiffPageCollection(this);
				Parse();
			}
		}

        /// <summary>
        /// Saves changes of the file in a target <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">Target <see cref="Stream"/>.</param>
        /// <param name="progressController">A <see cref="IProgressController"/> object which will be used for progress changing of this operation.</param>
        /// <seealso cref="SaveChanges(IProgressController)"/>
        public override void SaveChanges(Stream stream, IProgressController progressController)
        {
            lock (this._syncRoot)
            {
                // The start position is remembered so the written data can be parsed again from
                // its first byte.
                long streamPos = stream.Position;
               
                this.Save(stream, progressController);
                
                if (progressController != null && progressController.IsCanceled)
                    return;

                this.Source.Close();

                this._format = this.Format;

                // The new source reads from the start of the data just written, not from the end
                // of the stream.
                stream.Position = streamPos;
                this._source = new TiffFileSource(stream, this);
               
                _pages = new TiffPageCollection(this);
                Parse();
            }
        }

        /// <summary>
        /// Saves TIFF file under the given filename.
        /// </summary>
        /// <param name="filename">A string that contains the name of the file to which to save.</param>
        /// <param name="progressController">Indicates that report about saving progress must be returned.</param>
        /// <seealso cref="ImageFile{T, U}.Save(string, Vintasoft.Imaging.Utils.IProgressController)"/>
        public override void Save(string filename, IProgressController progressController)
        {
            lock (this._syncRoot)
            {
                // Pages are copied into a temporary in-memory file with the same byte order and
                // version, and that file writes them to the target. This file's own source is not
                // changed.
                using (TiffFile tiff = new TiffFile(this.Format, this.Version))
                {
                    for (int i = 0; i < _pages.Count; i++)
                        tiff.Pages.Add(this._pages[i]);
                    using (ImageFileSource source =
                        new TiffFileSource(filename, FileMode.Create, FileAccess.ReadWrite, tiff))
                    {
                        // A freshly created target file needs its header written before the pages.
                        if (source.IsNewFile)
                            ((TiffFileSource)source).StartNewFile();
                        tiff.Pages.Save(source, progressController);
                    }
                }
            }
        }

        /// <summary>
        /// Saves TIFF image file under the given <see cref="Stream"/> object.
        /// </summary>
        /// <param name="stream">Output stream, where TIFF file is saved.</param>
        /// <param name="progressController">Indicates that report about saving progress must be returned.</param>
        /// <seealso cref="ImageFile{T, U}.Save(System.IO.Stream, Vintasoft.Imaging.Utils.IProgressController)"/>
        public override void Save(Stream stream, IProgressController progressController)
        {
            lock (this._syncRoot)
            {
                using (TiffFile tiff = new TiffFile(this.Format, this.Version))
                {
                    for (int i = 0; i < _pages.Count; i++)
                        tiff.Pages.Add(this._pages[i]);
                    using (ImageFileSource source =
                        new TiffFileSource(stream, tiff))
                    {
                        if (source.IsNewFile)
                            ((TiffFileSource)source).StartNewFile();
                        tiff.Pages.Save(source, progressController);
                    }
                }
            }
        }

        /// <summary>
        /// Packs the TIFF file under the given filename.
        /// </summary>
        /// <param name="filename">The string that contains the name of the packed file.</param>
        /// <param name="progressController">Indicates that report about packing progress must be returned.</param>
        /// <seealso cref="ImageFile{T, U}.Pack(string, Vintasoft.Imaging.Utils.IProgressController)"/>
        public override void Pack(string filename, IProgressController progressController)
        {
            lock (this._syncRoot)
            {
                // Packing writes a fresh copy of all pages, which is the same operation as Save.
                this.Save(filename, progressController);
            }
        }

        /// <summary>
        /// Packs the TIFF image file under the given <see cref="Stream"/> object.
        /// </summary>
        /// <param name="stream">Output stream, where packed TIFF file will be saved.</param>
        /// <param name="progressController">Indicates that report about packing progress must be returned.</param>
        /// <seealso cref="ImageFile{T, U}.Pack(System.IO.Stream, Vintasoft.Imaging.Utils.IProgressController)"/>
        public override void Pack(Stream stream, IProgressController progressController)
        {
            lock (this._syncRoot)
            {
                this.Save(stream, progressController);
            }
        }

		#endregion

		#region IRasterGridEditor

		Rectangle[] IRasterGridEditor.GetRasterEditorGrid(int pageIndex)
		{
            // The page index is checked here, before the indexer is used.
            if (pageIndex < 0 || pageIndex >= this.Pages.Count)
				throw new ArgumentOutOfRangeException("pageIndex");

			TiffPage page = this.Pages[pageIndex];
			return new Vintasoft.Imaging.Metadata.TiffPageMetadata(page).GetPageGrid();
		}

		void IRasterGridEditor.SetImageRect(int pageIndex, int rectIndex, VintasoftImage rectImage, EventHandler<ProgressEventArgs> progressDelegate)
		{
            if (pageIndex < 0 || pageIndex >= this.Pages.Count)
				throw new ArgumentOutOfRangeException("pageIndex");

			if (rectImage == null)
				throw new ArgumentNullException("rectImage");

            TiffPage page = this.Pages[pageIndex];
			// A TileWidth value marks a tiled page, so rectIndex is a tile index. Otherwise the
			// page is stored in strips and rectIndex is a strip index.
			if (page.GetTileGrid() != null)
                this.Pages[pageIndex].SetTileImage(rectIndex, rectImage, progressDelegate);
			else
                this.Pages[pageIndex].SetStripImage(rectIndex, rectImage, progressDelegate);
		}

        #endregion

        #endregion
		


        #region Utils

        /// <summary>
        /// Parses TIFF file.
        /// </summary>
        protected override void Parse()
        {
            // The header is checked before any IFD offset is trusted. New files pass without
            // checking.
            if (!TestTiffTag())
                throw new TiffFileException(StringTable.GetInvalidFileFormat());

            if (_source.IsNewFile)
                return;

            long previousIFDPosition;
            long nextIFDPosition;
            // Go to the position of first Image File Directory
            if (this.Version == TiffFileVersion.StandardTIFF)
            {
                // In standard TIFF, bytes 4 to 7 hold the 32-bit offset of the first IFD.
                _source.Position = 0x04;
                previousIFDPosition = _source.ReadUInt32();
            }
            else
            {
                // In BigTIFF, the first IFD offset is a 64-bit value at byte 8, after the byte
                // order, the version and 4 further header bytes.
                _source.Position = 0x08;
                previousIFDPosition = _source.ReadInt64();
            }

            // Offsets already visited end the walk, so an IFD chain that loops back never causes
            // an endless loop or duplicate pages.
            HashSet<long> visitedIFDPositions = new HashSet<long>();
            // An offset of 0 ends the chain. An offset at or past the end of the data also stops
            // parsing, without an error.
            while (previousIFDPosition != 0 && previousIFDPosition < _source.Length)
            {
                if (!visitedIFDPositions.Add(previousIFDPosition))
                    return;

                TiffImageFileDirectory IFD = new TiffImageFileDirectory(_source, previousIFDPosition);
                // Pages found while parsing are added without validation because they come from
                // the file itself.
                _pages.AddWithoutValidation(new TiffPage(IFD, _source));

                if (this.Version == TiffFileVersion.StandardTIFF)
                {
                    // The next-IFD offset takes the last 4 bytes of the directory. For example, an
                    // IFD at offset 8 with Length 18 has its next offset read from byte 22.
                    _source.Position = IFD.Offset + IFD.Length - 4;
                    nextIFDPosition = _source.ReadUInt32(); 
                }
                else
                {
                    // In BigTIFF, the next-IFD offset takes the last 8 bytes of the directory.
                    _source.Position = IFD.Offset + IFD.Length - 8;
                    nextIFDPosition = _source.ReadInt64(); 
                }

                // A directory that points to itself ends the walk at once.
                if (previousIFDPosition == nextIFDPosition)
                    return;
                previousIFDPosition = nextIFDPosition;
            }
        }
		
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="TiffFile"/> and
		/// optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; 
		/// <b>false</b> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Pages are disposed only on an explicit Dispose, not from a finalizer.
			if (disposing)
			{
				foreach (TiffPage page in this.Pages)
					if (page != null)
						page.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Some compression codes share one value: 2 and 32771 both map to CcittRle, and 8 and
		/// 32946 both map to Zip. Unknown codes are cast through unchanged, so callers may receive
		/// values outside the named members.
		/// </summary>
		internal static TiffCompression ConvertCompression(int compressionValue)
		{
			switch (compressionValue)
			{
                case 1:
                    return TiffCompression.None;
                case 2:
				case 32771: return TiffCompression.CcittRle;
				case 3:
                    return TiffCompression.CcittGroup3;
                case 4:
                    return TiffCompression.CcittGroup4;
				case 32773: return TiffCompression.Packbits;
				case 5:
                    return TiffCompression.Lzw;
                case 6:
                    return TiffCompression.OldJpeg;
                case 7:
                    return TiffCompression.Jpeg;
				case 8:
				case 32946: return TiffCompression.Zip;
                case 34712:
                    return TiffCompression.Jpeg2000;
                case 34713:
                    return TiffCompression.NikonNef;  
            	default:
					return (TiffCompression)compressionValue;
			}
		}

        /// <summary>
        /// Determines whether the file has TIFF tag.
        /// </summary>
        private bool TestTiffTag()
        {
            if (_source.IsNewFile)
                return true;

            _source.Position = 0;
            // The first two bytes give the byte order. Anything other than "II" or "MM" is not
            // TIFF.
            switch (_source.ReadUInt16()) // byte order
            {
                case 0x4949: // Little-endian or Intel format - "II" = 0x4949
                case 0x4D4D: // Big-endian or Motorola format - "MM" = 0x4D4D
                    break;
                default:
                    return false;
            }

            // The version number decides the layout: 42 is standard TIFF and 43 is BigTIFF. This
            // overwrites any version passed to a constructor.
            ushort revision = _source.ReadUInt16(); // TIFF revision
            if (revision == 42)
                this._version = TiffFileVersion.StandardTIFF;
            else if (revision == 43)
                this._version = TiffFileVersion.BigTIFF;
            else
                return false;

            // The position is rewound so later reads do not depend on this check having run.
            _source.Position = 0;
            
            return true;
        }

        #endregion
	}
}

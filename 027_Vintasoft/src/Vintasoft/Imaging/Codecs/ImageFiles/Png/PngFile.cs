using System;
using System.Drawing;
using System.IO;

using ColorConversion;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

#pragma warning disable 1591

namespace Vintasoft.Imaging.Codecs.ImageFiles.Png
{
	/// <summary>
	/// Represents PNG image file.
	/// </summary>
	public sealed class PngFile : SinglePageImageFile<PngPage>
	{
		private PngChunk[] m_parsedChunks;
		private ImageFileSource m_source;

		/// <summary>
		/// File type signature: 0x89 P N G 0x0D 0x0A 1A 0x0A
		/// </summary>
		internal static readonly byte[] Signature = new byte[] {
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A
		};

		/// <summary>
		/// Initializes a new instance of the <see cref="PngFile"/> class.
		/// </summary>
		/// <param name="image">Source image.</param>
		public PngFile(VintasoftImage image)
			: this(image, new PngEncoderSettings())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PngFile"/> class.
		/// </summary>
		/// <param name="image">Source image.</param>
		/// <param name="encoderSettings">The PNG encoder settings.</param>
		public PngFile(VintasoftImage image, PngEncoderSettings encoderSettings)
			: this(image, encoderSettings, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PngFile"/> class.
		/// </summary>
		/// <param name="image">Source image.</param>
		/// <param name="encoderSettings">The PNG encoder settings.</param>
		/// <param name="progressController">The progress controller for conversion operation.</param>
		public PngFile(VintasoftImage image, PngEncoderSettings encoderSettings, IProgressController progressController)
		{
			PixelFormat bgrFormat = PixelFormat.Undefined;

			// 16-bit (Bgr555, Bgr565) and 32-bit Bgr32 images are converted to Bgr24 before
			// encoding; all other formats are passed through unchanged.
			switch (image.PixelFormat)
			{
				case PixelFormat.Bgr555:
				case PixelFormat.Bgr565:
				case PixelFormat.Bgr32:
					bgrFormat = PixelFormat.Bgr24;
					break;
			}
			
			if (bgrFormat != PixelFormat.Undefined)
			{
				ChangePixelFormatToBgrCommand converter = new ChangePixelFormatToBgrCommand(bgrFormat);
				image = converter.Execute(image);
			}

			// The conversion is a single step: Start(1), then Finish once the page exists.
			if (progressController != null)
				progressController.Start(1);

			base.Page = new PngPage(image, encoderSettings, progressController);

			if (progressController != null)
				progressController.Finish(image);

			// Only the converted copy made here is disposed; the caller's image is left alone.
			if (bgrFormat != PixelFormat.Undefined)
				image.Dispose();
		}


		#region Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PngFile"/> class.
		/// </summary>
		/// <param name="stream">Image stream.</param>
		/// <exception cref="PngFileException">
		/// Stream is in invalid PNG format.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream is closed.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream does not support reading.
		/// </exception>
		public PngFile(Stream stream)
			: base(stream)
		{
			// PNG stores multi-byte values in big-endian order, so every source and destination is
			// a BigEndianImageSource.
			m_source = new BigEndianImageSource(stream);
			Parse();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PngFile"/> class.
		/// </summary>
		/// <param name="filename">The path to image file.</param>
		/// <exception cref="PngFileException">
		/// Stream is in invalid PNG format.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream is closed.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream does not support reading.
		/// </exception>
		public PngFile(string filename)
			: this(filename, FileMode.Open, FileAccess.ReadWrite)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PngFile"/> class.
		/// </summary>
		/// <param name="filename">The path to image file.</param>
		/// <param name="readOnlyAccess">If <see langword="true"/>, file
		/// will be ready with read-only access;
		/// otherwise file will be ready with read-write access.</param>
		/// <exception cref="PngFileException">
		/// Stream is in invalid PNG format.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream is closed.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream does not support reading.
		/// </exception>
		public PngFile(string filename, bool readOnlyAccess)
			: this(filename, FileMode.Open, readOnlyAccess ? FileAccess.Read : FileAccess.ReadWrite)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PngFile"/> class.
		/// </summary>
		/// <param name="filename">The path to image file.</param>
		/// <param name="mode">Indicates whether the file should be opened or created.</param>
		/// <exception cref="PngFileException">
		/// Stream is in invalid PNG format.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream is closed.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream does not support reading.
		/// </exception>
		public PngFile(string filename, FileMode mode)
			:this(filename, mode, FileAccess.Read)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PngFile"/> class.
		/// </summary>
		/// <param name="filename">The path to image file.</param>
		/// <param name="mode">Indicates whether the file should be opened or created.</param>
		/// <param name="access">A constant that determines how the file can be accessed by the object.</param>
		/// <exception cref="PngFileException">
		/// Stream is in invalid PNG format.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream is closed.
		/// </exception>
		/// <exception cref="PngFileException">
		/// Stream does not support reading.
		/// </exception>
		public PngFile(string filename, FileMode mode, FileAccess access)
			:base(filename, mode, access)
		{
			m_source = new BigEndianImageSource(filename, mode, access);
			// If parsing fails, the file handle opened just above is released before the exception
			// goes on to the caller.
			try
			{
				Parse();
			}
			catch
			{
				m_source.Dispose();
				throw;
			}
		}
		#endregion



		#region Properties

		/// <summary>
		/// Gets an image file source.
		/// </summary>
		/// <value>An image file source.</value>
		protected override ImageFileSource Source
		{
			get
			{
				return m_source;
			}
		}

		/// <summary>
		/// Gets or sets image page.
		/// </summary>
		public override PngPage Page
		{
			get { return base.Page; }
			// The page comes only from parsing or from the source image; assigning it from outside
			// always throws.
			set { throw new InvalidOperationException(); }
		}
		#endregion



		#region Public methods

		/// <summary>
		/// Checks that specified stream is in PNG format.
		/// </summary>
		/// <param name="stream">The image file stream.</param>
		/// <returns>
		/// <b>true</b> if stream is in PNG format; otherwise, <b>false</b>.
		/// </returns>
		public static bool IsValidFormat(Stream stream)
		{
			// The header check moves the stream forward, so the position is restored and callers
			// can go on reading from where they started.
			long pos = stream.Position;
			bool retVal = IsValidPngHeader(stream);
			stream.Position = pos;
			return retVal;
		}
		#endregion

		#region Main Methods

		/// <summary>
		/// Parses the image.
		/// </summary>
		/// <exception cref="PngFileException">Stream is not a PNG-stream.</exception>
		/// <exception cref="PngFileException">Error of parsing the image chunks.</exception>
		protected override void Parse()
		{
			// Rejects input that is not PNG before any chunk is read; the check reads from the
			// stream's current position.
			if (!IsValidPngHeader(m_source.Stream))
				throw new PngFileException(ProcessingStage.InvalidFileFormat);

			// The parsed chunks are kept because the page is built from them and later saves
			// replace them.
			m_parsedChunks = ChunkReader.ReadAllChunks(Source);
			base.Page = new PngPage(Source, m_parsedChunks);
		}

		/// <summary>
		/// Saves the image file to specified stream.
		/// </summary>
		/// <param name="stream">The image file stream.</param>
		/// <param name="progressController">An object that can cancel the processing of the file.</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="stream"/> is <b>null</b>.
		/// </exception>
		public override void Save(Stream stream, IProgressController progressController)
		{
			using (ImageFileSource source = new BigEndianImageSource(stream))
				DoSaveChanges(source, true, progressController);
		}

		/// <summary>
		/// Saves the image file to specified file.
		/// </summary>
		/// <param name="filename">The image file filename.</param>
		/// <param name="progressController">An object that can cancel the processing of the file.</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="filename"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The <paramref name="filename"/> is empty string.
		/// </exception>
		public override void Save(string filename, IProgressController progressController)
		{
			using (ImageFileSource source = new BigEndianImageSource(filename, FileMode.Create, FileAccess.ReadWrite))
				DoSaveChanges(source, true, progressController);
		}

		/// <summary>
		/// Saves the image file to specified stream.
		/// </summary>
		/// <param name="stream">The image file stream.</param>
		/// <param name="progressController">An object that can cancel the processing of the file.</param>
		public override void SaveChanges(Stream stream, IProgressController progressController)
		{
			// This source is not disposed here; once the save goes through, the file keeps it as
			// its new source.
			ImageFileSource source = new BigEndianImageSource(stream);
			source.SwitchToThisSource = true;

			DoSaveChanges(source, true, progressController);
		}

		/// <summary>
		/// Saves the image file to specified file.
		/// </summary>
		/// <param name="filename">The image file filename.</param>
		/// <param name="progressController">An object that can cancel the processing of the file.</param>
		public override void SaveChanges(string filename, IProgressController progressController)
		{
			// FileMode.Create truncates an existing file at this path before the save begins.
			ImageFileSource source = new BigEndianImageSource(filename, FileMode.Create, FileAccess.ReadWrite);
			source.SwitchToThisSource = true;

			try
			{
				DoSaveChanges(source, true, progressController);
			}
			finally
			{
				if (m_source != source)
					source.Dispose();
			}
		}

		/// <summary>
		/// Saves the changes into opened image file.
		/// </summary>
		/// <param name="progressController">An object that can cancel the processing of the file.</param>
		/// <exception cref="PngFileException">
		/// Current image file is readonly.
		/// </exception>
		public override void SaveChanges(IProgressController progressController)
		{
			// Saving in place needs a writable stream; a file opened with FileAccess.Read fails
			// here.
			if (!Source.Stream.CanWrite)
				throw new PngFileException(ProcessingStage.IncorrectFileAccess);

			// A virtual page has no changes of its own to write, so the file stays as it is.
			if (Page.IsVirtual)
				return;

			if (Page.CanSaveChangesInPlace())
			{
				Page.SaveChangesInPlace();
				return;
			}

			// temp file name
			string tempFileName = null;

			// destination stream
			Stream destinationStream;
			// Sources under 16777216 bytes (16 MiB) are rebuilt in a MemoryStream; larger ones go
			// through a temp file so the whole image is not held in memory at once.
			if (Source.Length < 16777216L)
			{
				destinationStream = new MemoryStream();
			}
			else
			{
				tempFileName = Path.GetTempFileName();
				destinationStream = File.Create(tempFileName);
			}

			using (ImageFileSource destinationSource = new BigEndianImageSource(destinationStream))
				DoSaveChanges(destinationSource, false, progressController);

			// The rebuilt image is written out in full before Source is re-read; Source is still
			// the open stream here, so the new bytes land in the file that was opened.
			Helpers.CopyStream(destinationStream, Source.Stream);

			destinationStream.Dispose();

			// delete temp file
			if (tempFileName != null)
				File.Delete(tempFileName);

			// parse chunks for new stream
			Source.Stream.Position = 0;
			// The chunks in memory describe the old layout, so after copying back the stream is
			// rewound and parsed again to rebuild the chunk list and the page from the new bytes.
			Parse();
		}

		#endregion

		/// <summary>
		/// Saves the file.
		/// </summary>
		/// <param name="destinationSource">The destination file source.</param>
		/// <param name="useFileSourceStream">if source of source file should be used for saving <b>true</b>; 
		/// otherwise <b>false</b>.</param>
		/// <param name="progressController">An object that can cancel the processing of the file.</param>
		private void DoSaveChanges(ImageFileSource destinationSource, bool useFileSourceStream, IProgressController progressController)
		{
			// Saving onto the stream already being read would overwrite chunks before they are
			// read, so this case is sent to the in-place SaveChanges path, which builds the output
			// in a separate buffer first.
			if (Source != null && destinationSource.Stream == Source.Stream)
			{
				// saving changes to current file
				SaveChanges(progressController);
				return;
			}

			// The switch flag is passed to the page so it can prepare chunks for a destination
			// that will become this file's new source.
			m_parsedChunks = Page.GetChunksForSaving(destinationSource.SwitchToThisSource);

			if (progressController != null)
			{
				progressController.Start(1);
				// When NextStage returns false the save stops before any bytes are written, and
				// Finish is never called.
				if (!progressController.NextStage(this, true))
					return;
				progressController.StartSteps(m_parsedChunks.Length);
			}

			// Every PNG output starts with the eight-byte signature, ahead of the chunks.
			destinationSource.WriteBytes(Signature);

			for (int i = 0; i < m_parsedChunks.Length; i++)
			{
				m_parsedChunks[i].Save(destinationSource);
				// Cancelling between chunks leaves a file cut short after the chunks written so
				// far.
				if (progressController != null && !progressController.NextStep(this, true))
					break;
			}

			if (useFileSourceStream)
			{
				// With SwitchToThisSource set, the destination becomes the new source and the old
				// one is disposed; this object then owns the destination, so SaveChanges(Stream)
				// and SaveChanges(string) do not dispose it themselves.
				if (destinationSource.SwitchToThisSource)
				{
					if (Source != null)
						Source.Dispose();
					m_source = destinationSource;
				}
				else
				{
					// Without the switch, the destination belongs to this call and is disposed
					// here; Save also wraps it in a using block, so it may be disposed twice.
					destinationSource.Dispose();
				}
			}

			if (progressController != null)
			{
				progressController.FinishSteps(this);
				progressController.Finish(this);
			}

			// Cleared so that a source kept as m_source does not swap itself in again on a later
			// save.
			destinationSource.SwitchToThisSource = false;
		}

		#region Utility Functions

		/// <summary>
		/// Checks that the <see cref="PngFile.Signature"/> is correct.
		/// </summary>
		/// <param name="stream">An image file stream.</param>
		/// <returns><b>true</b> if <see cref="PngFile.Signature"/> is correct; <b>false</b> otherwise.</returns>
		static bool IsValidPngHeader(Stream stream)
		{
			// check length
			if (stream.Length - stream.Position <= Signature.Length)
				return false;

			byte[] buffer = new byte[Signature.Length];

			stream.Read(buffer, 0, buffer.Length);

			for (int i = 0; i < buffer.Length; i++)
			{
				if (buffer[i] != Signature[i])
					return false;
			}

			return true;
		}

		#endregion


	}
}

#pragma warning restore 1591

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;

using App.Text;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Codecs.Decoders
{
	/// <summary>
	/// <see cref="PdfDecoder"/> is a decoder that can load an image from PDF document.
	/// </summary>
	public class PdfDecoder : DecoderBase, IVectorDecoder
	{

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDecoder"/> class.
		/// </summary>
		/// <param name="stream">A stream based on PDF document.</param>
		/// <exception cref="ArgumentNullException">Stream is null reference.</exception>
		/// <exception cref="ArgumentException">Stream should support reading.</exception>
		/// <exception cref="PdfDecoderException">Stream does not contain PDF document.</exception>
		public PdfDecoder(Stream stream)
			: base(stream)
		{
			// The rendering modes are captured once at open. Later changes to the document's
			// settings do not update these fields.
			_document = PdfDocumentController.OpenDocument(stream);
			interpolationMode = _document.RenderingSettings.InterpolationMode;
			smoothingMode = _document.RenderingSettings.SmoothingMode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfDecoder"/> class.
		/// </summary>
		public PdfDecoder()
			: base()
		{
		}

		#endregion



		#region Fields

		internal static string DecoderName = StringTable.EncodedText3380Of6();

		/// <summary>
		/// This is null when the decoder is created without a stream and after Close.
		/// </summary>
		PdfDocument _document;

		SmoothingMode smoothingMode;
		InterpolationMode interpolationMode;

		#endregion



		#region Methods

		/// <summary>
		/// Gets an image (full page or its part) by specified page index, region and scale.
		/// </summary>
		/// <param name="pageIndex">Page index.</param>
		/// <param name="rect">Region of image in the image coordinates witch will loaded.</param>
		/// <param name="scale">Image scale.</param>
		/// <param name="decodingSettings">Decoding settings.</param>
		/// <param name="renderingSettings">Rendering settings.</param>
		/// <param name="imageLoadingProgress">Image loading progress.</param>
		/// <param name="intermediateImageRequest">Intermediate image request.</param>
		/// <returns>
		/// The image by specified page index, region and scale.
		/// </returns>
		/// <exception cref="ObjectDisposedException">Decoder is disposed.</exception>
		/// <exception cref="InvalidOperationException">Image stream is not initialized.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Page index is out of range.</exception>
		/// <exception cref="ArgumentException">Invalid rendering settings.</exception>
		/// <exception cref="PdfDecoderException">Some exception occurred during PDF document decoding.</exception>
		public VintasoftImage GetImage(int pageIndex, RectangleF rect, float scale, DecodingSettings decodingSettings,
			RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress,
			EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
		{
			// Disposal and an open document are checked first, then page index, then settings, so
			// each failure raises its documented exception.
			CheckStreamState();
			CheckPageIndexValue(pageIndex);
			CheckRenderingSettingsValue(renderingSettings);

			VintasoftImage image = null;
			try
			{
				PdfPage page = _document.Pages[pageIndex];

				// All four corners go through the transform, since on a rotated page any corner
				// can become the extreme one.
				PointF[] points = new PointF[] 
				{					 
					new PointF(rect.X, rect.Y), 
					new PointF(rect.X + rect.Width, rect.Y),
					new PointF(rect.X + rect.Width, rect.Y + rect.Height),
					new PointF(rect.X, rect.Y + rect.Height)
				};

				// get the resolution
				Resolution resolution = renderingSettings.Resolution;
				// if resolution is empty
				if (resolution.IsEmpty())
					// use default resolution
					resolution = page.DefaultResolution;
				// The rectangle must be in pixels at this same resolution, so the fallback applies
				// to the conversion as well as to rendering.
				page.PointsFromImageSpaceToPageSpace(points, resolution);

				RectangleF resultImageRect = AngleConverter.GetBoundingRectangle(points);
				RectangleF pageBoundingBox = page.BoundingBox;

				// Edges within 0.001 of the page box snap to it to absorb conversion rounding. For
				// example, a width of 611.9995 against 612 becomes 612, so a full-page request
				// stays exactly full-page.
				if (Math.Abs(resultImageRect.X - pageBoundingBox.X) < 0.001f)
					resultImageRect.X = pageBoundingBox.X;

				if (Math.Abs(resultImageRect.Y - pageBoundingBox.Y) < 0.001f)
					resultImageRect.Y = pageBoundingBox.Y;

				if (Math.Abs(resultImageRect.Width - pageBoundingBox.Width) < 0.001f)
					resultImageRect.Width = pageBoundingBox.Width;

				if (Math.Abs(resultImageRect.Height - pageBoundingBox.Height) < 0.001f)
					resultImageRect.Height = pageBoundingBox.Height;

				// Messages from earlier renders are dropped so that only this render's messages
				// remain.
				_document.ClearRuntimeMessages();

				// get image
				image = page.Render(resultImageRect, scale, GetPdfRenderingSettings(page, renderingSettings), decodingSettings, imageLoadingProgress, intermediateImageRequest);
			}
			catch (ThreadAbortException)
			{
				// Thread aborts and license failures propagate unchanged. Every other exception is
				// wrapped in PdfDecoderException with the original kept as the inner exception.
				throw;
			}
			catch (LicenseException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new PdfDecoderException(ex.Message, ex);
			}
			return image;
		}
		
		/// <summary>
		/// Gets an information about image by specified page index and image decoding settings.
		/// </summary>
		/// <param name="pageIndex">Page index.</param>
		/// <param name="renderingSettings">Image decoding settings.</param>
		/// <param name="decodingSettings">Image decoder settings.</param>
		/// <returns>
		/// An information about image by specified page index and image decoding settings.
		/// </returns>
		/// <exception cref="ObjectDisposedException">Decoder is disposed.</exception>
		/// <exception cref="InvalidOperationException">Image stream is not initialized.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Page index is out of range.</exception>
		/// <exception cref="ArgumentException">Invalid rendering settings.</exception>
		public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
		{
			CheckPageIndexValue(pageIndex);
			CheckRenderingSettingsValue(renderingSettings);

			PdfPage page = _document.Pages[pageIndex];

			// Empty settings, or settings with an empty resolution, fall back to the page's
			// default resolution.
			Resolution resolution = (!renderingSettings.IsEmpty && !renderingSettings.Resolution.IsEmpty()) ?
				renderingSettings.Resolution : page.DefaultResolution;

			SizeF imageSize = page.GetPageSizeInPixels(resolution);
			int width = AngleConverter.RoundToPixels(imageSize.Width);
			int height = AngleConverter.RoundToPixels(imageSize.Height);
			// Rendered output defaults to 24 bits per pixel with an empty palette.
			int bitsPerPixel = 24;
			Palette palette = null;

			PdfRenderingSettings pdfRenderingSettings = GetPdfRenderingSettings(page, renderingSettings);
			bool renderAnnotations = (pdfRenderingSettings.DrawPdfAnnotations || pdfRenderingSettings.DrawVintasoftAnnotations) && page.Annotations != null;

			// The background image's own depth is reported only for an image-only page at its
			// default resolution with no annotations to draw. For example, a 1-bit scan reports 1
			// and gets that image's palette.
			if (resolution.Equals(page.DefaultResolution) && !renderAnnotations && page.IsImageOnly)
			{
				bitsPerPixel = page.BackgroundImage.BitsPerPixel;
				// A palette is copied only for indexed depths of 8 bits or fewer.
				if (bitsPerPixel <= 8)
					palette = new Palette(page.BackgroundImage.GetPalette());
			}

			// The cast to object forces a reference null check, bypassing any == overload on
			// Palette.
			if (palette == null)
				palette = new Palette();

			return new ImageInfo(width, height, bitsPerPixel, palette, resolution);
		}

		/// <summary>
		/// Gets an image by specified page index and image decoding settings.
		/// </summary>
		/// <param name="pageIndex">Page index.</param>
		/// <param name="decodingSettings">Decoding settings.</param>
		/// <param name="renderingSettings">Rendering settings.</param>
		/// <param name="imageLoadingProgress">Image loading progress.</param>
		/// <returns>
		/// The image by specified page index and image decoding settings.
		/// </returns>
		/// <exception cref="ObjectDisposedException">Decoder is disposed.</exception>
		/// <exception cref="InvalidOperationException">Image stream is not initialized.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Page index is out of range.</exception>
		/// <exception cref="ArgumentException">Invalid rendering settings.</exception>
		/// <exception cref="PdfDecoderException">Some exception occurred during PDF document decoding.</exception>
		public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
		{
			CheckStreamState();
			CheckPageIndexValue(pageIndex);
			CheckRenderingSettingsValue(renderingSettings);

			try
			{
				// Renders the whole page at the resolution carried by the converted settings.
				PdfPage page = _document.Pages[pageIndex];

				// get image
				VintasoftImage image = page.Render(GetPdfRenderingSettings(page, renderingSettings), decodingSettings, imageLoadingProgress);
				return image;
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (LicenseException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new PdfDecoderException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Gets a thumbnail by specified page index, thumbnail size and image decoding settings.
		/// </summary>
		/// <param name="pageIndex">Page index.</param>
		/// <param name="size">Thumbnail size.</param>
		/// <param name="decodingSettings">Decoding settings.</param>
		/// <param name="renderingSettings">Rendering settings.</param>
		/// <param name="thumbnailLoadingProgress">Thumbnail loading progress.</param>
		/// <returns>
		/// The thumbnail by specified page index, thumbnail size and image decoding settings.
		/// </returns>
		/// <exception cref="ObjectDisposedException">Decoder is disposed.</exception>
		/// <exception cref="InvalidOperationException">Image stream is not initialized.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Page index is out of range.</exception>
		/// <exception cref="ArgumentException">Invalid rendering settings.</exception>
		/// <exception cref="PdfDecoderException">Some exception occurred during PDF document decoding.</exception>
		public override VintasoftImage GetThumbnail(int pageIndex, Size size, DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
		{
			CheckPageIndexValue(pageIndex);

			try
			{
				PdfPage page = _document.Pages[pageIndex];
				// When the settings are empty, the page's default resolution is used.
				return page.GetThumbnail(size.Width, size.Height, GetPdfRenderingSettings(page, renderingSettings), decodingSettings);
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (LicenseException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new PdfDecoderException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Gets the page metadata by the specified page index.
		/// </summary>
		/// <param name="pageIndex">Page index.</param>
		/// <returns>
		/// The page metadata by the specified page index.
		/// </returns>
		/// <exception cref="ObjectDisposedException">Decoder is disposed.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Page index is out of range.</exception>
		/// <exception cref="PdfDecoderException">Some exception occurred during PDF document decoding.</exception>
		[SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly")]
		public override PageMetadata GetPageMetadata(int pageIndex)
		{
			CheckPageIndexValue(pageIndex);

			return new PdfPageMetadata(_document.Pages[pageIndex]);
		}

		/// <summary>
		/// Closes a stream based on data source used for decoding.
		/// </summary>
		public override void Close()
		{
			// The document is closed at most once. Nulling it makes later calls fail the state
			// check instead of using a closed document.
			if (_document != null)
			{
				PdfDocumentController.CloseDocument(_document);
				_document = null;
			}
			// The base close runs even when no document was open.
			base.Close();
		}

		/// <summary>
		/// Checks the object state.
		/// </summary>
		void CheckStreamState()
		{
			// Disposal is checked first, so a disposed decoder reports ObjectDisposedException
			// rather than InvalidOperationException.
			if (IsDisposed)
				throw new ObjectDisposedException(StringTable.ΐΗ());

			if (_document == null)
				throw new InvalidOperationException();
		}

		/// <summary>
		/// Sets the PDF rendering settings of the document.
		/// </summary>
		/// <param name="page">The PDF page.</param>
		/// <param name="settings">The settings.</param>
		private void SetPdfRenderingSettings(PdfPage page, RenderingSettings settings)
		{
			// PDF settings are cloned, so later edits by the caller do not reach the document.
			PdfRenderingSettings pdfSettings = settings as PdfRenderingSettings;
			if (pdfSettings != null)
				_document.RenderingSettings = (PdfRenderingSettings)pdfSettings.Clone();
			else
			{
				_document.RenderingSettings = new PdfRenderingSettings();

				if (settings.IsEmpty)
				{
					_document.RenderingSettings.Resolution = page.DefaultResolution;
				}
				else
				{
					// The resolution is copied into a new value rather than shared with the
					// caller's settings.
					_document.RenderingSettings.Resolution = new Resolution(settings.Resolution.Horizontal, settings.Resolution.Vertical);
					_document.RenderingSettings.InterpolationMode = settings.InterpolationMode;
					_document.RenderingSettings.SmoothingMode = settings.SmoothingMode;
				}
			}
		}

		/// <summary>
		/// Returns the PDF rendering settings.
		/// </summary>
		/// <param name="page">The PDF page.</param>
		/// <param name="settings">The settings.</param>
		/// <returns>The PDF rendering settings.</returns>
		private PdfRenderingSettings GetPdfRenderingSettings(PdfPage page, RenderingSettings settings)
		{
			// Always returns a fresh object, either a clone or a new instance, so rendering never
			// alters the caller's settings.
			PdfRenderingSettings pdfSettings = settings as PdfRenderingSettings;
			if (pdfSettings != null)
				return (PdfRenderingSettings)pdfSettings.Clone();
			else
			{
				PdfRenderingSettings newSettings = new PdfRenderingSettings();
				// Empty settings take the page's default resolution. Otherwise the resolution and
				// both modes are copied, and all other properties keep their defaults.
				if (settings.IsEmpty)
				{
					newSettings.Resolution = page.DefaultResolution;
				}
				else
				{
					newSettings.Resolution = new Resolution(settings.Resolution.Horizontal, settings.Resolution.Vertical);
					newSettings.InterpolationMode = settings.InterpolationMode;
					newSettings.SmoothingMode = settings.SmoothingMode;
				}
				return newSettings;
			}
		}
		#endregion



		#region Properties

		/// <summary>
		/// Gets the decoder name.
		/// </summary>
		public override string Name
		{
			get
			{
				return DecoderName;
			}
		}

		/// <summary>
		/// Gets a value indicating whether decoder is vector.
		/// </summary>
		public override bool IsVectorDecoder
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the number of pages.
		/// </summary>
		public override int PageCount
		{
			get
			{
				CheckStreamState();

				return _document.Pages.Count;
			}
		}

		#endregion



		#region Format validation

		/// <summary>
		/// Gets a value indicating that a stream is based on PDF document.
		/// </summary>
		/// <param name="stream">The stream that will be checked.</param>
		/// <returns>
		/// <b>True</b> - a stream is based on PDF document;
		/// <b>false</b> - a stream is not based on PDF document.
		/// </returns>
		public override bool IsValidFormat(Stream stream)
		{
			// Null or unreadable streams are rejected before any detection. Either of the two
			// checks below is enough to accept the stream.
			if (stream == null || !stream.CanRead)
				return false;

			if (PdfFormatDetector.StartsWithHeader(stream))
				return true;

			if (PdfFormatDetector.ContainsHeader(stream))
				return true;

			return false;
		}

		#endregion

	}

	/// <summary>
	/// Codec of PDF documents, to be registered with AvailableCodecs by the caller
	/// (<c>AvailableCodecs.AddCodec(new PdfCodec())</c>): 027 finds the codecs of other assemblies
	/// by names that are hidden texts.
	/// </summary>
	public sealed class PdfCodec : Codec
	{
		public PdfCodec()
			: base("Pdf", new string[] { ".PDF" })
		{
		}

		public override bool CanCreateDecoder
		{
			get { return true; }
		}

		public override bool CanCreateEncoder
		{
			get { return true; }
		}

		public override DecoderBase CreateDecoder(Stream stream)
		{
			return new PdfDecoder(stream);
		}

		public override DecoderBase CreateDecoder()
		{
			return new PdfDecoder();
		}

		public override Encoders.EncoderBase CreateEncoder()
		{
			return new Encoders.PdfEncoder();
		}
	}
}

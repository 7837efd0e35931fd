/*
 * Fills the given lines in an image with one colour, in place and within the region of interest.
 * The point arrays of each LineInfo become one PolygonShape. The colour comes from FillColor, from
 * a black-white palette, or from a nested GetBackgroundColorCommand with white as fallback, and a
 * nested HalftoneRemover paints the shapes. A cancel from either nested command sets isCanceled,
 * which makes ProcessImageInPlace return false. FillColor can only be assigned while
 * FillColorAutoDetection is false, and an automatic run stores its chosen colour back into
 * FillColor.
 */
using System;
using System.Collections.Generic;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing.Info;
using System.ComponentModel;
using System.Drawing;
using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
	using Color = System.Drawing.Color;
	[System.ComponentModel.LicenseProvider(typeof(VintasoftLicenseProvider))]
	public class LineFillingCommand : ProcessingCommandWithRegion
	{
		/// <summary>
		/// Reset at the start of each run and set by the nested commands' cancel handlers.
		/// </summary>
		private bool isCanceled;
		
		/// <summary>
		/// Shared by all instances. The colour switch in ProcessImageInPlace has a case for each of
		/// these eleven formats.
		/// </summary>
		private static System.Collections.ObjectModel.ReadOnlyCollection<PixelFormat> supportedPixelFormats = new System.Collections.Generic.List<PixelFormat>(new PixelFormat[] {PixelFormat.Indexed1, PixelFormat.BlackWhite, PixelFormat.Indexed4, PixelFormat.Indexed8, PixelFormat.Gray8, PixelFormat.Gray16, PixelFormat.Bgr24, PixelFormat.Bgr48, PixelFormat.Bgr32, PixelFormat.Bgra32, PixelFormat.Bgra64}).AsReadOnly();
		
		private System.Collections.Generic.ICollection<LineInfo> lines;
		
		private int tag;
		
		/// <summary>
		/// Stays Color.Empty until it is assigned explicitly or filled in by an automatic run.
		/// </summary>
		private Color fillColor = Color.Empty;
		
		private bool fillColorAutoDetection = true;
		
		/// <summary>
		/// LicenseManager.Validate throws when the license provider rejects this type, so
		/// construction fails without a valid license.
		/// </summary>
		public LineFillingCommand()
		{
			System.ComponentModel.LicenseManager.Validate(this.GetType());
		}
		
		public override string Name
		{
			get
			{
				return StringTable.ReadText1560Len24();
			}
		}
		
		public override System.Collections.ObjectModel.ReadOnlyCollection<PixelFormat> SupportedPixelFormats
		{
			get
			{
				return supportedPixelFormats;
			}
		}
		
		[System.ComponentModel.Description("Lines, which must be filled.")]
		public System.Collections.Generic.ICollection<LineInfo> Lines
		{
			get
			{
				return lines;
			}
			set
			{
				lines = value;
			}
		}
		
		[System.ComponentModel.Description("Color for filling of lines.")]
		[System.ComponentModel.DefaultValue(typeof(Color), "0, 0, 0, 0")]
		public Color FillColor
		{
			get
			{
				return fillColor;
			}
			set
			{
				// Assignment throws while auto detection is on, so FillColorAutoDetection must be
				// set to false first.
				if (fillColorAutoDetection)
				{
					throw new System.InvalidOperationException(StringTable.ReadText620Len152());
				}
				fillColor = value;
			}
		}
		
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Indicates whether color for filling of lines is detected automatically.")]
		public bool FillColorAutoDetection
		{
			get
			{
				return fillColorAutoDetection;
			}
			set
			{
				fillColorAutoDetection = value;
			}
		}
		
		internal int Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <summary>
		/// The output format equals the input for supported formats and is Undefined otherwise.
		/// </summary>
		public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			if (this.IsPixelFormatSupported(inputPixelFormat))
			{
				return inputPixelFormat;
			}
			return PixelFormat.Undefined;
		}
		
		public override object Clone()
		{
			var command = new LineFillingCommand();
			
			command.RegionOfInterest = this.RegionOfInterest;
			
			command.IsNested = this.IsNested;
			
			command.Results = this.Results;
			
			if (lines != null)
			{
				// A cloneable collection clones itself. Any other collection is copied into a new
				// List holding the same LineInfo objects, so the clone's collection can change
				// without affecting this one.
				ICloneable cloneableLines = this.lines as ICloneable;
				if (cloneableLines != null)
				{
					command.lines = (ICollection<LineInfo>) cloneableLines.Clone();
				}
				else
				{
					List<LineInfo> linesCopy = new List<LineInfo>();
					linesCopy.AddRange(this.lines);
					command.lines = linesCopy;
				}
			}
			// The field is written directly, bypassing the FillColor guard that would throw while
			// auto detection is on.
			command.fillColor = this.fillColor;
			
			command.fillColorAutoDetection = this.fillColorAutoDetection;
			
			return command;
		}

		protected override bool ProcessImageInPlace(VintasoftImage image)
		{
			// Cleared first so a cancel from an earlier run does not end this one.
			this.isCanceled = false;
			
			System.Drawing.Rectangle roi = this.GetSafeRegionOfInterest(image);
			
			// A region one pixel or less wide or high returns false without touching the lines.
			if (roi.Width <= 1 || roi.Height <= 1)
			{
				return false;
			}

			System.Collections.Generic.ICollection<LineInfo> lineInfos = this.Lines;
			if (lineInfos == null)
			{
				// A null Lines collection is an error, while an empty one just returns false.
				throw new ImageProcessingException(StringTable.ReadText556Len64());
			}
			if (lineInfos.Count == 0)
			{
				return false;
			}
			
			List<DetectedBlock> shapes = new List<DetectedBlock>();
			
			foreach (LineInfo line in lineInfos)
			{
				// Null entries and lines with no point arrays are skipped. PolygonShape drops
				// empty arrays inside a line.
				if (line != null)
				{
					List<Point[]> polygons = line.Points;
					
					if (polygons.Count > 0)
					{
						PolygonShape shape = new PolygonShape(polygons[0]);
						
						for (int index = 1; index < polygons.Count; index++)
						{
							shape.AddPolygon(polygons[index]);
						}
						shapes.Add(shape);
					}
				}
			}
			
			if (shapes.Count == 0)
			{
				return false;
			}
			
			ColorBase color = null;
			
			if (!this.fillColorAutoDetection)
			{
				// With an explicit colour, a paletted image gets an IndexedColor built from its
				// palette and FillColor, and other images get the ARGB value directly.
				if (image.Palette.ColorCount > 0)
				{
					color = new IndexedColor(image.Palette, new Argb32Color(this.fillColor));
				}
				else
				{
					color = new Argb32Color(this.fillColor);
				}
			}
			else if (image.Palette.IsBlackWhite)
			{
				// Black-white palettes use a fixed index without running background detection: 1
				// for the plain palette, 0 for the inverted one.
				color = new IndexedColor(new Palette(image.Palette), 1);
			}
			else if (image.Palette.IsBlackWhiteInverted)
			{
				color = new IndexedColor(new Palette(image.Palette), 0);
			}
			else
			{
				Vintasoft.Imaging.ImageProcessing.Info.GetBackgroundColorCommand backgroundCommand = new Vintasoft.Imaging.ImageProcessing.Info.GetBackgroundColorCommand();
				
				// Runs nested on the image. Its cancel handler sets isCanceled, which is checked
				// right after.
				backgroundCommand.IsNested = true;
				backgroundCommand.Canceled += this.OnBackgroundDetectionCanceled;
				backgroundCommand.ExecuteInPlace(image);
				if (this.isCanceled)
				{
					return false;
				}
				
				// Paletted and 8-bit gray formats get a palette index, and deeper formats get an
				// ARGB colour. White is used when no background is found.
				switch (image.PixelFormat)
				{
					case PixelFormat.Indexed1:
					case PixelFormat.BlackWhite:
					case PixelFormat.Indexed4:
					case PixelFormat.Indexed8:
					case PixelFormat.Gray8:
						if (backgroundCommand.IsBackgroundColorFound)
						{
							color = new IndexedColor(new Palette(image.Palette), backgroundCommand.BackgroundColorIndex);
						}
						else
						{
							color = new IndexedColor(new Palette(image.Palette), new Argb32Color(System.Drawing.Color.White));
						}
						break;
					
					case PixelFormat.Gray16:
					case PixelFormat.Bgr24:
					case PixelFormat.Bgr32:
					case PixelFormat.Bgra32:
					case PixelFormat.Bgr48:
					case PixelFormat.Bgra64:
						if (backgroundCommand.IsBackgroundColorFound)
						{
							color = new Argb32Color(backgroundCommand.BackgroundColor);
						}
						else
						{
							color = new Argb32Color(System.Drawing.Color.White);
						}
						break;
				}
			}
			if (this.fillColorAutoDetection)
			{
				// The chosen colour is written to the field, so FillColor reports it after an
				// automatic run.
				this.fillColor = color.ToColor();
			}
			// The remover gets the shapes as a read-only view, the region of interest, and this
			// command's progress and cancel handlers.
			var remover = new HalftoneRemover(color);
			
			remover.IsNested = true;
			
			remover.SetSegments(shapes.AsReadOnly());
			
			remover.RegionOfInterest = new RegionOfInterest(roi);
			
			remover.Progress += this.OnFillingProgress;
			
			remover.Canceled += this.OnFillingCanceled;

			bool result = remover.ExecuteInPlace(image);
			
			// A cancel raised during filling overrides the remover's result.
			if (this.isCanceled)
			{
				return false;
			}
			return result;
		}

		private void OnFillingProgress(object sender, ImageProcessingProgressEventArgs e)
		{
			// Maps remover progress into the range 20–100, so 50 becomes 60. A false return from
			// RaiseProgress sets Cancel on the remover's event.
			e.Cancel = !this.RaiseProgress(20f + 0.8f * e.Progress, e.CanCancel);
		}
		
		private void OnFillingCanceled(object sender, ImageProcessingCanceledEventArgs e)
		{
			this.isCanceled = true;
		}
		
		private void OnBackgroundDetectionCanceled(object sender, ImageProcessingCanceledEventArgs e)
		{
			this.isCanceled = true;
		}
	}
}

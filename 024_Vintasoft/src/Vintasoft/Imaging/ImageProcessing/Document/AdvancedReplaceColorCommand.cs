using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
	using Color = System.Drawing.Color;
	/// <summary>
	/// Replaces the image colors, which are located in the specified color spheres, with new colors.
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(VintasoftLicenseProvider))]
	public class AdvancedReplaceColorCommand : ProcessingCommandBase
	{
		
		/// <exclude />
		static
		AdvancedReplaceColorCommand()
		{
			// The list is built once per type and exposed read-only, so every instance shares it.
			System.Collections.Generic.List<Vintasoft.Imaging.PixelFormat> list = new System.Collections.Generic.List<PixelFormat>();
			list.Add(PixelFormat.Indexed1);			
			list.Add(PixelFormat.Indexed4);
			list.Add(PixelFormat.Indexed8);
			list.Add(PixelFormat.Gray8);
			list.Add(PixelFormat.Bgr24);
			list.Add(PixelFormat.Bgr32);
			list.Add(PixelFormat.Bgra32);			
			supportedPixelFormats = list.AsReadOnly();
		}

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AdvancedReplaceColorCommand"/> class.
		/// </summary>
		public 
		AdvancedReplaceColorCommand()
			: this(
				new ColorReplaceSphere[] 
				{ 
					new ColorReplaceSphere(255, 0, 0, 100, 0, 255, 0, 0.5) 
				})
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AdvancedReplaceColorCommand"/> class.
		/// </summary>
		/// <param name="colorReplaceSpheres">Color spheres which define colors which should be replaced.</param>
		public 
		AdvancedReplaceColorCommand(ColorReplaceSphere[] colorReplaceSpheres)
			: base()
		{
			ColorReplaceSpheres = colorReplaceSpheres;

			// The license is validated after the spheres are assigned, so a null array throws
			// ArgumentNullException before the license check runs.
			LicenseManager.Validate(GetType());
		}

		#endregion



		#region Properties
		#region Name

		/// <summary>
		/// Gets the command name.
		/// </summary>
		/// <value>The name of the command.</value>
		public override
		string Name
		{
			get 
			{ 
				return StringTable.Θ(); 
			}
		}

		#endregion
		
		#region SupportedPixelFormats
		
		/// <exclude />
		static
		System.Collections.ObjectModel.ReadOnlyCollection<PixelFormat> supportedPixelFormats;
		
		/// <summary>
		/// Gets the supported pixel formats.
		/// </summary>
		/// <value>Value: Indexed1, Indexed4, Indexed8, Gray8, Bgr24, Bgr32, Bgra32.</value>	
		public override
		System.Collections.ObjectModel.ReadOnlyCollection<Vintasoft.Imaging.PixelFormat> SupportedPixelFormats
		{
			get
			{
				return supportedPixelFormats;
			}
		}

		#endregion

		#region MaskImage

		VintasoftImage _maskImage;

		/// <summary>
		/// Gets or sets the black-white image mask.
		/// </summary>
		/// <value>Default value: <b>null</b>.</value>
		/// <remarks>
		/// Image's pixel format should be set to <see cref="PixelFormat.BlackWhite"/>.
		/// </remarks>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Description("Black-white image mask.")]
		public
		VintasoftImage MaskImage
		{
			get
			{
				return _maskImage;
			}
			set
			{
				// Only one-bit masks are accepted, because the masked replacement reads one bit
				// per pixel.
				if (value != null && value.PixelFormat != PixelFormat.BlackWhite)
					throw new System.FormatException(StringTable.Η());

				_maskImage = value;
			}
		}

		#endregion

		#region ColorReplaceSpheres

		ColorReplaceSphere[] _colorReplaceSpheres;

		/// <summary>
		/// Gets or sets the color cylinders which define colors which should be replaced.
		/// </summary>
		[System.ComponentModel.Description("Color spheres which define colors which should be replaced.")]
		public ColorReplaceSphere[] ColorReplaceSpheres
		{
			get
			{
				return _colorReplaceSpheres;
			}
			set
			{
				// The array is kept by reference and not copied, so later changes to its elements
				// affect this command.
				if (value == null)
					throw new System.ArgumentNullException();

				_colorReplaceSpheres = value;
			}
		}

		#endregion

		int cachedColorsRadius;

		internal int RowCounter
		{
			get
			{
				return cachedColorsRadius;
			}
			set
			{
				cachedColorsRadius = value;
			}
		}
		#endregion



		#region Methods


		#region GetOutputPixelFormat(PixelFormat inputPixelFormat)
		
		/// <summary>
		/// Returns output pixel format for source image pixel format.
		/// </summary>
		/// <param name="inputPixelFormat">Source image pixel format.</param>
		/// <returns>The pixel format of the processed image.</returns>
		/// <remarks>
		/// For example, if source image has Bgr24 pixel format, then Bgr24 is returned.
		/// If source image has unsupported pixel format, then <see cref="PixelFormat.Undefined"/> is returned.
		/// </remarks>
		public override
		PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			if (IsPixelFormatSupported(inputPixelFormat))
				return inputPixelFormat;
			return PixelFormat.Undefined;
		}

		#endregion
		
		#region Clone()
		
		/// <summary>
		/// Returns a copy of this command.
		/// </summary>
		public override
		object Clone()
		{
			// Clone shares the same sphere array and mask image with the original; they are not
			// deep-copied.
			AdvancedReplaceColorCommand command = new AdvancedReplaceColorCommand(ColorReplaceSpheres);
			command.IsNested = IsNested;
			command.Results = Results;
			command.MaskImage = MaskImage;
			return command;
		}

		#endregion
		
		#region ProcessImageInPlace(VintasoftImage image)
		
		/// <summary>
		/// Processes the image program code.
		/// </summary>
		/// <param name="image">Input image.</param>
		/// <returns>
		/// <b>true</b>, if image processed successfully; otherwise <b>false</b>.
		/// </returns>
		protected override
		bool ProcessImageInPlace(VintasoftImage image)
		{
			// An empty sphere list reports failure and leaves the image unchanged.
			if (_colorReplaceSpheres.Length == 0)
				return false;

            ColorReplaceSphere[] sortedColorReplaceSpheres = _colorReplaceSpheres;

		
		    switch (image.PixelFormat)
		    {
			    case PixelFormat.Indexed1:
			    case PixelFormat.Indexed4:
			    case PixelFormat.Indexed8:
			    case PixelFormat.Gray8:
				    // Palette images are processed by changing their palette entries, so a
				    // per-pixel mask cannot apply and is rejected.
				    if (_maskImage != null)
					    throw new ImageProcessingException(StringTable.Ζ());
				    
				    int[] palette = image.Palette.GetAsArray();
				    int[] newPalette = ReplaceColors(palette, sortedColorReplaceSpheres);
				    // Every pixel that uses a palette entry changes with that entry, which is why
				    // no pixel data is touched here.
				    image.Palette.SetColors(newPalette);
				    break;

			    case PixelFormat.Bgr24:
			    case PixelFormat.Bgr32:
			    case PixelFormat.Bgra32:
				    if (_maskImage != null)
                        ReplaceColors(image, _maskImage, sortedColorReplaceSpheres);
				    else
					    ReplaceColors(image, sortedColorReplaceSpheres);
				    break;
		    }
		    return true;
		}

		#endregion

		#region ReplaceColors(int[] colors, ColorCylinder[] colorCylinders)
		
		/// <summary>
		/// Returns a new array, unless progress is cancelled, in which case the input array is
		/// returned unchanged.
		/// </summary>
		internal int[] ReplaceColors(int[] colors, ColorReplaceSphere[] colorCylinders)
		{
			int[] resultingColors = new int[colors.Length];
            int c = 0;

            // Execute progress event handlers, if progress
			// should be canclled
			if (!RaiseProgress(0, true))
				return colors;
											
			// for each color in image pixel format's palette
			for (int i = 0; i < colors.Length; i++)
			{
				// Each palette entry is unpacked with blue in bits 16 to 23 and red in bits 0 to
				// 7, and passed to FindReplaceColor in that order.
				byte b = (byte)(colors[i] >> 16);
				byte g = (byte)(colors[i] >> 8);
				byte r = (byte)(colors[i]);

                // Zero means no sphere matched. A real result is never zero, because GetRGBAsInt
                // always sets the alpha byte.
                c = FindReplaceColor(colorCylinders, b, g, r);

				// do not replace the colour, all replaced colours should be < 0
                if (c == 0)
                    resultingColors[i] = colors[i];
                else
                    resultingColors[i] = c;		
            }
            // Execute progress event handlers, if progress
			// should be canclled
			if (RaiseProgress(99, true) == false)
				return colors;
		
			return resultingColors;
		}

		#endregion

		#region ReplaceColors(VintasoftImage image, ColorCylinder[] colorCylynders)
		
		void ReplaceColors(VintasoftImage image, ColorReplaceSphere[] colorCylinders)
		{
            Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);			
			
			PixelManipulator pixelManipulator = image.OpenPixelManipulator();
			pixelManipulator.LockPixels(rect, BitmapLockMode.ReadWrite);

			// Stride can be negative for bottom-up bitmaps, so its absolute value gives the buffer
			// size.
			int stride = Math.Abs(pixelManipulator.Stride);
            
			// row data
			byte[] rowData = new byte[stride];

			int width = image.Width;
			int height = image.Height;

			int pixelIndex = 0;

			// 32-bit formats step over the fourth byte, which is left unwritten here.
			int colorStride = image.PixelFormat == PixelFormat.Bgr24 ? 3 : 4;

			int widthStride = width * colorStride;
            byte r, g, b;
            int resultColor = 0;

            // Progress is raised only when its integer percentage changes. For height 400 that is
            // every 4 rows.
            float progressStep = 100f / height;
            float currentProgress = 0;

            //dictionary of already visited cached colors
            Dictionary<int, int> cachedColorsInMemory = new Dictionary<int, int>();

			// for each image row
			for (int y = 0; y < height; y++)
			{
				if ((int)(y * progressStep) != currentProgress)
				{
					currentProgress = (int)(y * progressStep);
					// If cancelled, the method unlocks the pixels, closes the manipulator and
					// returns; rows already written stay changed.
					if (!RaiseProgress(currentProgress, true))
					{
						pixelManipulator.UnlockPixels();
						image.ClosePixelManipulator(true);
						return;
					}
				}

				pixelManipulator.ReadRowDataUnsafe(y, rowData, 0, rowData.Length);

				// for each pixel in row
				pixelIndex = 0;
				while (pixelIndex < widthStride)
				{
					b = rowData[pixelIndex];
					g = rowData[pixelIndex + 1];
					r = rowData[pixelIndex + 2];

                    //create a unique colour from rgb
                    int currentColor = GetRGBAsInt(r, g, b);

                    // if this color has been 'cached'
                    if (!cachedColorsInMemory.TryGetValue(currentColor, out resultColor))
                    {
                        resultColor = FindReplaceColor(colorCylinders, r, g, b);
                        // Misses are cached too, stored as 0, so colours outside every sphere are
                        // not searched again.
                        cachedColorsInMemory.Add(currentColor, resultColor);
                    }

                    //color hit cache
                    if (resultColor != 0)
                    {
                        // The packed result holds blue in the low byte and red in bits 16 to 23,
                        // which matches the BGR byte order of the row.
                        rowData[pixelIndex] = (byte)resultColor;
                        rowData[pixelIndex + 1] = (byte)(resultColor >> 8);
                        rowData[pixelIndex + 2] = (byte)(resultColor >> 16);
                    }
					pixelIndex += colorStride;
				}
				pixelManipulator.WriteRowDataUnsafe(y, rowData, 0, rowData.Length);
			}
			pixelManipulator.UnlockPixels();
			image.ClosePixelManipulator(true);
		}

		#endregion

		#region ReplaceColors(VintasoftImage image, VintasoftImage maskImage, ColorCylinder[] colorCylynders)
		
		void ReplaceColors(VintasoftImage image, VintasoftImage maskImage, ColorReplaceSphere[] colorCylinders)
		{
			Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);

			// lock image's graphics serially
			PixelManipulator pixelManipulator = image.OpenPixelManipulator();
			pixelManipulator.LockPixels(rect, BitmapLockMode.ReadWrite);

			// row data buffer
			byte[] rowData = new byte[pixelManipulator.StrideLength];

			int maskByteIndex = 0;
			int maskBitIndex = 128;
			// The expected mask bit is 0 or 1 depending on how the palette encodes black. Only
			// pixels under black mask bits are replaced.
			int maskBlackColor = MaskImage.Palette.IsBlackWhite ? 0 : 1;

			// lock mask image's graphics serially
			PixelManipulator pixelManipulatorForMask = maskImage.OpenPixelManipulator();
			// The mask is locked with the image's rectangle, so it must be at least as large as
			// the image.
			pixelManipulatorForMask.LockPixels(rect, BitmapLockMode.Read);

			// row data buffer
			byte[] rowDataForMask = new byte[pixelManipulatorForMask.StrideLength];

			int width = image.Width;
			int height = image.Height;
			int pixelIndex = 0;

			int colorStride = image.PixelFormat == PixelFormat.Bgr24 ? 3 : 4;

			int widthStride = width * colorStride;
            byte r, g, b;
            int resultColor = 0;

            float progressStep = 100f / height;
            float currentProgress = 0;

            //dictionary of already visited cached colors
            Dictionary<int, int> cachedColorsInMemory = new Dictionary<int, int>();

			// for each image row
			for (int y = 0; y < height; y++)
			{
				if ((int)(y * progressStep) != currentProgress)
				{
                    currentProgress = (int)(y * progressStep);
                    if (!RaiseProgress(currentProgress, true))
					{
						pixelManipulator.UnlockPixels();
						image.ClosePixelManipulator(true);

						pixelManipulatorForMask.UnlockPixels();
						maskImage.ClosePixelManipulator(false);
						return;
					}
				}

				pixelManipulatorForMask.ReadRowDataUnsafe(y, rowDataForMask, 0, rowDataForMask.Length);
				pixelManipulator.ReadRowDataUnsafe(y, rowData, 0, rowData.Length);

				pixelIndex = 0;

				// current bit number of mask row
				maskBitIndex = 128;

				// index of byte in mask row
				maskByteIndex = 0;

				// for each pixel in row
				pixelIndex = 0;
				while (pixelIndex < widthStride)
				{
					// maskBlackColor times maskBitIndex is either 0 or the bit itself, which
					// matches the masked bit only when it equals the black encoding.
					if ((rowDataForMask[maskByteIndex] & maskBitIndex) == maskBlackColor * maskBitIndex)
					{
						b = rowData[pixelIndex];
						g = rowData[pixelIndex + 1];
						r = rowData[pixelIndex + 2];

                        //create a unique colour from rgb
                        int currentColor = GetRGBAsInt(r, g, b);

                        // if this color has been 'cached'
                        if (!cachedColorsInMemory.TryGetValue(currentColor, out resultColor))
                        {
                            resultColor = FindReplaceColor(colorCylinders, r, g, b);
                            cachedColorsInMemory.Add(currentColor, resultColor);
                        }
                        
                        //color hit cache
                        if (resultColor != 0)
                        {
                            rowData[pixelIndex] = (byte)resultColor;
                            rowData[pixelIndex + 1] = (byte)(resultColor >> 8);
                            rowData[pixelIndex + 2] = (byte)(resultColor >> 16);
                        }
					}

					// The mask bit walks from 128 down to 1 and then moves to the next byte, so
					// there is one bit per image pixel.
					if (maskBitIndex == 1)
					{
						maskBitIndex = 128;
						maskByteIndex++;
					}
					else
						maskBitIndex >>= 1;
					pixelIndex += colorStride;
				}
				pixelManipulator.WriteRowDataUnsafe(y, rowData, 0, rowData.Length);
			}
			pixelManipulator.UnlockPixels();
			image.ClosePixelManipulator(true);

			pixelManipulatorForMask.UnlockPixels();
			maskImage.ClosePixelManipulator(false);
		}

		#endregion

		#region FindReplaceColor(ColorCylinder[] colorCylinders, byte r, byte g, byte b)

        /// <summary>
        /// Returns 0 when no sphere contains the colour. Otherwise it returns an opaque packed
        /// colour from the nearest containing sphere; ties keep the earlier sphere.
        /// </summary>
        int FindReplaceColor(ColorReplaceSphere[] colorCylinders, byte r, byte g, byte b)
        {
            double distance = 0;
            int index = -1;
            double shortestDistanceToSquare = double.MaxValue;
            ColorReplaceSphere cylinder;           
            
            byte cylinderR, cylinderG, cylinderB;
            for (int c = 0; c < colorCylinders.Length; c++)
            {
                cylinder = colorCylinders[c];
                cylinderR = cylinder.Center.Red;
                cylinderG = cylinder.Center.Green;
                cylinderB = cylinder.Center.Blue;
                
                //get distance to the cylinder's center
                distance = GetDistance(cylinderR, cylinderG, cylinderB, r, g, b);
                
                //check if the current colour is in the cylinder bounds
                if ((distance <= cylinder.Radius * cylinder.Radius) && (shortestDistanceToSquare > distance))
                {
                    shortestDistanceToSquare = distance;
                    index = c;
                }
            }
            
            //this color isn't in one of the cylinders
            if (index == -1)
                return 0;

            cylinder = colorCylinders[index];

            byte newColorR = cylinder.NewColor.Red;
            byte newColorG = cylinder.NewColor.Green;
            byte newColorB = cylinder.NewColor.Blue;
            // This is the inner fraction of the radius. With InterpolationRadius 0.5 and radius
            // 100, colours within 50 get the new colour exactly.
            double interpolationRadius = 1 - cylinder.InterpolationRadius;

            //'no' interpolation related calculations are needed in the following cases
            if (shortestDistanceToSquare <= interpolationRadius * interpolationRadius * cylinder.Radius * cylinder.Radius)
                return GetRGBAsInt(newColorR, newColorG, newColorB);

            // The weight goes from 1 at the inner edge down to 0 at the sphere surface. For radius
            // 100, inner 50 and distance 75, it is 0.5.
            double interpolationValue = (cylinder.Radius - Math.Sqrt(shortestDistanceToSquare)) / (cylinder.Radius * (1 - interpolationRadius));

            // Each channel moves from the original value toward the new colour by that weight.
            double rValue = Math.Abs(newColorR - r) * interpolationValue;
            if (newColorR > r)
                rValue += r;
            else
                rValue = r - rValue;

            double gValue = Math.Abs(newColorG - g) * interpolationValue;
            if (newColorG > g)
                gValue += g;
            else
                gValue = g - gValue;

            double bValue = Math.Abs(newColorB - b) * interpolationValue;
            if (newColorB > b)
                bValue += b;
            else
                bValue = b - bValue;

            return GetRGBAsInt(GetRGBAsByte(rValue), GetRGBAsByte(gValue), GetRGBAsByte(bValue));
        }
		
		#endregion

        #region GetDistance(byte cylinderR, byte cylinderG, byte cylinderB, byte r, byte g, byte b)
		
        double GetDistance(byte cylinderR, byte cylinderG, byte cylinderB, byte r, byte g, byte b)
        {
            return Math.Pow((cylinderR - r), 2) + Math.Pow((cylinderG - g), 2) + Math.Pow((cylinderB - b), 2);
        }

		#endregion

        #region GetRGBAsByte(double value)
		
		/// <summary>
		/// The value is rounded, then clamped to 0 through 255.
		/// </summary>
		byte GetRGBAsByte(double value)
        {
			// round the value if needed
            value = Math.Round(value);

            if (value < 0)
                return 0;
            if (value > byte.MaxValue)
                return byte.MaxValue;
            return (byte)value;
        }

		#endregion
		
		#region GetRGBAsInt(byte r, byte g, byte b)

		int GetRGBAsInt(byte r, byte g, byte b)
        {
            // The alpha byte is always set to opaque, which keeps any result distinct from the 0
            // that means no match.
            return b | (g << 8) | (r << 16) | -16777216;
        }
			
		#endregion

		#endregion
	}
}

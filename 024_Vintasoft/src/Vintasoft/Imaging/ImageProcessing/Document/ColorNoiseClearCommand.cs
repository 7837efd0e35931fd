using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
	using Color = System.Drawing.Color;
    /// <summary>
    /// Clears colored noise from the image.
    /// </summary>
	[LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class ColorNoiseClearCommand : ProcessingCommandBase
    {
        #region Fields

        /// <summary>
        /// One nested command is created per instance and reused by every run. Its spheres are
        /// replaced on each call.
        /// </summary>
        AdvancedReplaceColorCommand replaceCommand = new AdvancedReplaceColorCommand();


        /// <summary>
        /// This is never null because the setter rejects null. If it is empty, processing returns
        /// false without changing the image.
        /// </summary>
        ColorSphere[] colorSpheres;


        double interpolationRadius = 0.5;

		#endregion



		#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorNoiseClearCommand"/> class.
        /// </summary>
        public ColorNoiseClearCommand()
        {
            // These are default targets in RGB distance. White and black get radius 150 and the
            // six primaries and secondaries get 75, so near-white and near-black pixels snap from
            // farther away.
            List<ColorSphere> colorNoise = new List<ColorSphere>();
            const double QR = 75;
            colorNoise.Add(new ColorSphere(new Rgb24Color(Color.White), QR * 2));
            colorNoise.Add(new ColorSphere(new Rgb24Color(Color.Black), QR * 2));
            colorNoise.Add(new ColorSphere(new Rgb24Color(Color.Red), QR));
            colorNoise.Add(new ColorSphere(new Rgb24Color(Color.Green), QR));
            colorNoise.Add(new ColorSphere(new Rgb24Color(Color.Blue), QR));

			// Validation throws before ColorSpheres is assigned, so an unlicensed instance is
			// never created.
			LicenseManager.Validate(GetType());

			colorNoise.Add(new ColorSphere(new Rgb24Color(Color.Cyan), QR));
            colorNoise.Add(new ColorSphere(new Rgb24Color(Color.Magenta), QR));
            colorNoise.Add(new ColorSphere(new Rgb24Color(Color.Yellow), QR));
            ColorSpheres = colorNoise.ToArray();

            // This goes through the property, so the same range check applies as for callers.
            InterpolationRadius = 0.5;

            replaceCommand.IsNested = true;
            // Subscribed once here. Clones create their own nested command and subscription
            // through the constructor.
            replaceCommand.Progress += replaceCommand_Progress;
        }

		#endregion



        #region Properties

        /// <summary>
        /// Gets the name of the image processing command.
        /// </summary>
        /// <value>Name of the image processing command.</value>
        public override string Name
        {
            get
            {
                return "Color noise clear";
            }
        }

        /// <summary>
        /// Returns a read-only collection of <see cref="PixelFormat"/> values 
        /// that are supported by this <see cref="ColorNoiseClearCommand"/> command.
        /// </summary>
        /// <value>Read-only collection of <see cref="PixelFormat"/> values.</value>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                // Supported formats are exactly those of the nested replace command.
                return replaceCommand.SupportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets the black-white image mask.
        /// </summary>
        /// <value>Black-white image mask.</value>
        /// <remarks>
        /// If <see cref="AdvancedReplaceColorCommand.MaskImage"/> is <b>null</b>,
        /// then image mask is not used.
        /// </remarks>
        [Description("Black-white image mask.")]
        [DefaultValue(null)]
        public VintasoftImage MaskImage
        {
            get
            {
                return replaceCommand.MaskImage;
            }
            set
            {
                replaceCommand.MaskImage = value;
            }
        }

        /// <summary>
        /// Gets or sets an array of colors, presented as color spheres,
        /// which should be replaced.
        /// </summary>
        /// <value>An array of colors, presented as color spheres.</value>
        [Description("An array of colors, presented as color spheres, which should be replaced.")]
        public ColorSphere[] ColorSpheres
        {
            get
            {
                return colorSpheres;
            }
            set
            {
                // A null value is rejected here. An empty array is accepted but makes processing
                // return false.
                if (value == null)
                    throw new ArgumentNullException();

                colorSpheres = value;
            }
        }

        /// <summary>
        /// Gets or sets a radius, in range from 0 to 1, which specifies
        /// when interpolation should be used for color replacement.
        /// </summary>
        /// <value>
        /// A radius, in range from 0 to 1,
        /// which specifies when interpolation should be used for color replacement.
        /// </value>
        [Description("Radius, in range from 0 to 1, which specifies when interpolation should be used for color replacement.")]
        [DefaultValue(0.5)]
        public double InterpolationRadius
        {
            get
            {
                return interpolationRadius;
            }
            set
            {
                // The sign is dropped, so -0.3 is stored as 0.3. Values above 1 after that throw.
                double interpolationRadiusNew = Math.Abs(value);
                if (interpolationRadiusNew > 1)
                    throw new ArgumentOutOfRangeException("InterpolationRadius");

                interpolationRadius = interpolationRadiusNew;
            }
        }

        #endregion



		#region Methods

        /// <summary>
        /// Returns an output pixel format of the processed image
        /// if input image has the specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format.</param>
        /// <returns>Output pixel format of the processed image.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }


        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public override object Clone()
        {
            ColorNoiseClearCommand command = new ColorNoiseClearCommand();

            command.IsNested = IsNested;
            command.Results = this.Results;
            
            // The clone shares the same sphere array and mask image references.
            command.ColorSpheres = this.ColorSpheres;
            command.InterpolationRadius = this.InterpolationRadius;
            command.MaskImage = this.MaskImage;
            
            return command;
        }

        #endregion



		#region Protected methods

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="image">An image.</param>
        /// <returns>
        /// <b>True</b> if image is processed successfully;
        /// <b>false</b> otherwise.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            if (colorSpheres.Length == 0)
                return false;


            int colorSphereCount = colorSpheres.Length;
            // The stored radius is inverted before it is passed on. A value of 0.5 stays 0.5, and
            // 0.2 becomes 0.8.
            double interpolationRadius = 1 - this.interpolationRadius;
            ColorReplaceSphere[] colorReplaceSpheres = new ColorReplaceSphere[colorSphereCount];
            for (int i = 0; i < colorSphereCount; i++)
            {
                ColorReplaceSphere sphere = new ColorReplaceSphere();
                sphere.Center = colorSpheres[i].Center;
                sphere.Radius = colorSpheres[i].Radius;
                // The new color equals the center, so each matching pixel is pulled to the
                // sphere's pure color.
                sphere.NewColor = colorSpheres[i].Center;
                sphere.InterpolationRadius = interpolationRadius;

                colorReplaceSpheres[i] = sphere;
            }
            // The spheres are rebuilt on every run, so changes to ColorSpheres or
            // InterpolationRadius take effect on the next call.
            replaceCommand.ColorReplaceSpheres = colorReplaceSpheres;

            return replaceCommand.ExecuteInPlace(image);
        }

        #endregion



        #region Event handlers

        void replaceCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Cancel is set only when the nested command allows it.
            if (!RaiseProgress(e.Progress, e.CanCancel))
            {
                if (e.CanCancel)
                    e.Cancel = true;
            }
        }

        #endregion

    }
}

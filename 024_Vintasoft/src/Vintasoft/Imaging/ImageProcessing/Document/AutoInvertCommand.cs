using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
	/// <summary>
	/// Inverts the image if the image is an inverted document image.
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(VintasoftLicenseProvider))]
	public class AutoInvertCommand : ProcessingCommandBase
	{

		static
		AutoInvertCommand()
		{
			Vintasoft.Imaging.ImageProcessing.Info.IsDocumentImageInvertedCommand cmd = new Vintasoft.Imaging.ImageProcessing.Info.IsDocumentImageInvertedCommand();
			// The supported formats are exactly those of the detection command, so any image that
			// passes here can be checked by it.
			supportedPixelFormats = cmd.SupportedPixelFormats;
		}

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoInvertCommand"/> class.
		/// </summary>
		public 
		AutoInvertCommand()
			: base()
		{
			LicenseManager.Validate(GetType());
		}

		#endregion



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
				return StringTable.Δ(); 
			}
		}

		#endregion

		#region SupportedPixelFormats

		/// <summary>
		/// Supported pixel formats.
		/// </summary>
		static ReadOnlyCollection<PixelFormat> supportedPixelFormats;

		/// <summary>
		/// Gets the supported pixel formats.
		/// </summary>
		/// <value>The pixel formats, which are supported by the command that checks whether the document image is inverted.</value>	
		public override
		ReadOnlyCollection<PixelFormat> SupportedPixelFormats
		{
			get
			{
				return supportedPixelFormats;
            }
        }

        #endregion

        int _invertCounter;

        internal int InvertCounter
        {
            get
            {
                return _invertCounter;
            }
            set
            {
                _invertCounter = value;
            }
        }
        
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
			AutoInvertCommand command = new AutoInvertCommand();
			command.IsNested = IsNested;
			command.Results = Results;
			return command;
		}

		#endregion

        #region ProcessImageInPlace
        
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
            // The flag is reset on every run, so a cancellation from an earlier run does not stop
            // this one.
            isStopped = false;
			// command, that defines whether the document image is inverted
			Vintasoft.Imaging.ImageProcessing.Info.IsDocumentImageInvertedCommand isDocumentImageInvertedCommand =
				new Vintasoft.Imaging.ImageProcessing.Info.IsDocumentImageInvertedCommand();
			// Nested is set so the inner commands run as parts of this one; detection progress is
			// relayed through the handler below.
			isDocumentImageInvertedCommand.IsNested = true;
            isDocumentImageInvertedCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(isDocumentImageInvertedCommand_Progress);
            isDocumentImageInvertedCommand.ExecuteInPlace(image);
            
            if (isStopped)
                return false;

			// The image is inverted only when it is both recognised as a document and found to be
			// inverted. Otherwise the method returns false and leaves the image unchanged.
			if (isDocumentImageInvertedCommand.IsDocumentImage && isDocumentImageInvertedCommand.Result)
			{
				Vintasoft.Imaging.ImageProcessing.Color.InvertCommand invertCommand = new Vintasoft.Imaging.ImageProcessing.Color.InvertCommand();
				invertCommand.IsNested = true;
                return invertCommand.ExecuteInPlace(image);
            }
            return false;
        }

        #endregion

        void isDocumentImageInvertedCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // If the outer listeners cancel, the inner command is cancelled and the flag stops the
            // invert step.
            if (!RaiseProgress(e.Progress, e.CanCancel))
            {
                e.Cancel = true;
                isStopped = true;
            }
        }

        bool isStopped = false;
	}
}

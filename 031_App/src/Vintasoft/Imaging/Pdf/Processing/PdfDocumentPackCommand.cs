using System;
using System.ComponentModel;
using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Pdf.Security;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Saves PDF document into output PDF document.
    /// </summary>
    public class PdfDocumentPackCommand :
        ProcessingCommand<PdfDocument>
    {

        #region Fields

        PdfFormat _format;
        /// <summary>
        /// Set only by the constructor that takes an encryption argument. That lets a null
        /// encryption there mean "remove password" rather than "keep current".
        /// </summary>
        bool _changeEncryption = false;
        EncryptionSystem _encryption;

        string _outputFilename;
        Stream _outputStream;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentPackCommand"/> class.
        /// </summary>
        public PdfDocumentPackCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentPackCommand"/> class.
        /// </summary>
        /// <param name="format">Type of output PDF document.</param>
        public PdfDocumentPackCommand(PdfFormat format)
        {
            _format = format;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentPackCommand"/> class.
        /// </summary>
        /// <param name="format">Type of output PDF document.</param>
        /// <param name="encryption">Encryption of output PDF document.</param>
        public PdfDocumentPackCommand(PdfFormat format, EncryptionSystem encryption)
        {
            _format = format;
            _changeEncryption = true;
            _encryption = encryption;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Returns the command name.
        /// </summary>
        public override string Name
        {
            get
            {
                string name;
                // A null format means the document keeps its current format (see Execute).
                if (_format == null)
                    name = "Applying of PDF document settings";
                else
                    name = string.Format("Applying of the PDF document settings for {0}", _format);
                if (ChangeEncryption)
                {
                    // When ChangeEncryption is set, a null encryption means the password is
                    // removed.
                    if (Encryption == null)
                        name += " and removing of PDF document password";
                    else
                        name += string.Format(" and adding the PDF document password with {0} algorithm", Encryption);
                }
                return name;
            }
        }

        /// <summary>
        /// Gets a value indicating whether multithreading supported by this command (false).
        /// </summary>
        public override bool IsMultithreadingSupported
        {
            get
            {
                // operation contains several steps which have indirectly interaction between them,
                // therefore messing of steps can lead to incorrect result
                return false;
            }
        }

        /// <summary>
        /// Gets type of output PDF document.
        /// </summary>
        public PdfFormat Format
        {
            get
            {
                return _format;
            }
        }

        /// <summary>
        /// Gets a value indicating whether command will change encryption of output PDF document.
        /// </summary>
        public bool ChangeEncryption
        {
            get
            {
                return _changeEncryption;
            }
        }

        /// <summary>
        /// Gets encryption of output PDF document.
        /// </summary>
        [Browsable(false)]
        public EncryptionSystem Encryption
        {
            get
            {
                return _encryption;
            }
        }

        /// <summary>
        /// Gets or sets filename of output PDF document.
        /// </summary>
        public string OutputFilename
        {
            get
            {
                return _outputFilename;
            }
            set
            {
                _outputFilename = value;
            }
        }

        /// <summary>
        /// Gets or sets output file stream for output file.
        /// </summary>
        [Browsable(false)]
        public Stream OutputStream
        {
            get
            {
                return _outputStream;
            }
            set
            {
                _outputStream = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Executes the command for specified PDF document.
        /// </summary>
        /// <param name="target">The target PDF document.</param>
        /// <param name="processingState">
        /// Provides processing status and progress of command execution.
        /// </param>
        /// <returns>
        /// The processing result contains the processed PDF document.
        /// </returns>
        public override ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            // Unlike the conversion command, these setters do not clear each other, so setting
            // both is rejected at execution time.
            if (!string.IsNullOrEmpty(OutputFilename) && OutputStream != null)
                throw new InvalidOperationException("Output Filename and Output Stream cannot be set together.");

            // Serializes Execute calls on the same command instance so that two packs don't run
            // concurrently with shared settings.
            lock (this)
            {
                var progressHandler = ActionProgressHandlers.CreateProgressEventHandler<ImageFileProgressEventArgs>(processingState.ProgressController);
                processingState.ProgressController.Start("Applying of the new PDF document settings", 1, this);
                try
                {
                    if (processingState.ProgressController.Next(true) == false)
                        return null;

                    // Forwards the document's pack progress to the controller. The handler is
                    // detached when execution finishes.
                    target.Progress += progressHandler;
                    PdfFormat format = Format;
                    // Falls back to the document's own format when none was given.
                    if (format == null)
                        format = target.Format;
                    if (!string.IsNullOrEmpty(OutputFilename))
                    {
                        if (!ChangeEncryption)
                            target.Pack(OutputFilename, format);
                        else
                            target.Pack(OutputFilename, format, Encryption);
                    }
                    else if (OutputStream != null)
                    {
                        if (!ChangeEncryption)
                            target.Pack(OutputStream, format);
                        else
                            target.Pack(OutputStream, format, Encryption);
                    }
                    else
                    {
                        // With no output target, the document is packed into its own source.
                        if (!ChangeEncryption)
                            target.Pack(format);
                        else
                            target.Pack(format, Encryption);
                    }
                    // The result always reports the target as changed, even when output went to
                    // another file or stream.
                    return new ProcessingTargetChangedResult(this, target);
                }
                finally
                {
                    target.Progress -= progressHandler;
                    processingState.ProgressController.Finish();
                }
            }
        }
        #endregion

    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Represents a composite image processing command, that consists of several one commands.
    /// </summary>
    public class CompositeCommand : ProcessingCommandBase
    {

        #region Fields

        /// <summary>
        /// These three flags are reset before each nested command and set by its events;
        /// ProcessImage reads them after the command returns to decide whether to go on.
        /// </summary>
        bool _started = false;
        bool _canceled = false;
        bool _finished = false;

        /// <summary>
        /// Progress offset, in percent, of the nested command now running; for example, with four
        /// commands the third starts at 2 * 25 = 50.
        /// </summary>
        float _step = 0;
        /// <summary>
        /// -1 ensures the first progress report of each nested command is always passed on.
        /// </summary>
        int _lastProgress = -1;
        float _progressPerStep = 0;

        string _name;

        bool _canModifyImage;

        ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        ProcessingCommandBase[] _commands;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeCommand"/> class.
        /// </summary>
        /// <param name="commands">
        /// Commands that will be connected to main command.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <b>commands</b> == <b>null</b>.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Length of <b>commands</b> is equal to zero.
        /// </exception>
        public CompositeCommand(params ProcessingCommandBase[] commands)
        {
            if (commands == null)
                throw new ArgumentNullException("commands");

            // An empty list is refused here, although the protected setter accepts one.
            if (commands.Length == 0)
                throw new ArgumentOutOfRangeException("commands");

            Commands = commands;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeCommand"/> class.
        /// </summary>
        protected CompositeCommand()
        {
        }

        #endregion



        #region Properties


        /// <summary>
        /// Gets the name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Determines whether this command can modify the image.
        /// </summary>
        public override bool CanModifyImage
        {
            get
            {
                return _canModifyImage;
            }
        }

        /// <summary>
        /// Gets supported pixel formats of image.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Sequence of commands.
        /// </summary>
        protected ProcessingCommandBase[] Commands
        {
            get
            {
                return _commands;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Commands");

                if (value.Length == 0)
                {
                    // With no commands, every pixel format is reported as supported.
                    _supportedPixelFormats = ProcessingCommandBase.GetAllFormats();
                }
                else
                {
                    List<PixelFormat> supportedPixelFormats;
                    if (value.Length == 1)
                    {
                        ReadOnlyCollection<PixelFormat> suportedFormats = value[0].SupportedPixelFormats;
                        // A single command with a null or empty format list leaves the composite
                        // with no supported formats; unlike the multi-command case, this is not an
                        // error.
                        if (suportedFormats != null && suportedFormats.Count > 0)
                        {
                            supportedPixelFormats = new List<PixelFormat>(suportedFormats);
                        }
                        else
                        {
                            supportedPixelFormats = new List<PixelFormat>();
                        }
                        _supportedPixelFormats = supportedPixelFormats.AsReadOnly();
                    }
                    else
                    {
                        supportedPixelFormats = GetSupportedPixelFormatsForTransformations(value);
 
                        // Two or more commands must share at least one input format that can pass
                        // through the whole chain, or the set is refused.
                        if (supportedPixelFormats.Count == 0)
                            throw new ArgumentException(ImagingGlobalization.CompositeCommand_NoSuportedImagePixelFormats);

                        _supportedPixelFormats = supportedPixelFormats.AsReadOnly();
                    }
                }

                _commands = value;
                // The name is built as "Composite(" followed by the names joined by ", ", for
                // example "Composite(A, B".
                StringBuilder name = new StringBuilder("Composite(");
                if (_commands.Length == 0)
                {
                    _name = ImagingGlobalization.CompositeCommand_EmptyName;
                }
                else
                {
                    for (int i = 0; i < _commands.Length - 1; i++)
                    {
                        name.Append(_commands[i].Name);
                        name.Append(", ");
                    }
                    name.Append(_commands[_commands.Length - 1].Name);
                    _name = name.ToString();
                }

                // The composite can modify the image if any one of its commands can.
                this._canModifyImage = false;
                for (int i = 0; i < _commands.Length; i++)
                {
                    if (_commands[i].CanModifyImage)
                    {
                        this._canModifyImage = true;
                        break;
                    }
                }
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets a sequence of commands.
        /// </summary>
        /// <returns>Sequence of commands.</returns>
        public ProcessingCommandBase[] GetCommands()
        {
            // Returns a copy of the array so that callers cannot change the command sequence; the
            // commands themselves are shared.
            ProcessingCommandBase[] commands = new ProcessingCommandBase[_commands.Length];
            _commands.CopyTo(commands, 0);

            return commands;
        }

        /// <summary>
        /// Gets pixel format of image, that is returned by the command.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        /// <returns>Pixel format of image, that is returned by the command.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Passes the format through each command in turn, so each output becomes the input of
            // the next command.
            for (int i = 0; i < _commands.Length; i++)
                inputPixelFormat = _commands[i].GetOutputPixelFormat(inputPixelFormat);
            return inputPixelFormat;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            CompositeCommand clonnedCommand = new CompositeCommand();
            CopyTo(clonnedCommand);
            return clonnedCommand;
        }

        /// <summary>
        /// Copies all properties of command to specified command.
        /// </summary>
        /// <param name="command">Command, that will be processed by method.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            // The command must be a CompositeCommand, or the cast throws InvalidCastException.
            CompositeCommand clonnedCommand = (CompositeCommand)command;

            // Each nested command is cloned so that the copy does not share event handlers or
            // state with this instance.
            ProcessingCommandBase[] commands = new ProcessingCommandBase[this.Commands.Length];
            for (int i = 0; i < commands.Length; i++)
            {
                commands[i] = (ProcessingCommandBase)Commands[i].Clone();
            }
            clonnedCommand.Commands = commands;
        }

        /// <summary>
        /// Returns an optimal decomposition of the source bitmap region for the processing in several threads.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <param name="rect">Region of source bitmap.</param>
        /// <param name="regionCount">Desirable count of regions.</param>
        /// <param name="requiredMargin">Returns a margin required before performing of the command.</param>
        public override Rectangle[] GetRegionOptimalDecomposition(VintasoftImage image, Rectangle rect, int regionCount, out int requiredMargin)
        {
            Rectangle[] rects = null;
            int margin = 0;
            requiredMargin = 0;
            // With no commands, the base decomposition is used.
            if (this._commands.Length == 0)
            {
                return base.GetRegionOptimalDecomposition(image, rect, regionCount, out margin);
            }

            for (int i = 0; i < this._commands.Length; i++)
            {
                int localMargin = 0;
                Rectangle[] localRects = this._commands[i].GetRegionOptimalDecomposition(image, rect, regionCount, out localMargin);
                // Margins add up, because each command in the chain needs its own border around a
                // region.
                margin += localMargin;

                // If any command cannot be split, or the commands split the image in different
                // ways, the composite falls back to the base decomposition.
                if (localRects.Length == 1)
                {
                    return base.GetRegionOptimalDecomposition(image, rect, regionCount, out margin);
                }
                else if (rects == null)
                {
                    // Cloned so that the rectangles are compared against a private copy of the
                    // first command's split.
                    rects = (Rectangle[])localRects.Clone();
                }
                else
                {
                    if (rects.Length != localRects.Length)
                        return base.GetRegionOptimalDecomposition(image, rect, regionCount, out margin);

                    for (int j = 0; j < rects.Length; j++)
                    {
                        if (rects[j] != localRects[j])
                            return base.GetRegionOptimalDecomposition(image, rect, regionCount, out margin);
                    }
                }
            }
            requiredMargin = margin;
            return rects;          
        }

        /// <summary>
        /// Executes a command for the specified <see cref="VintasoftImage"/> and returns a new image as a result.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="processedImage">The processed image.</param>
        /// <returns>
        /// <b>true</b> if image has been modified;
        /// <b>false</b> if the source image has not been modified.
        /// </returns>
        protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            processedImage = null;
            ProcessingCommandBase[] commands = this._commands;
            // The 0 to 100 range is shared equally between the commands; for example, three
            // commands get about 33.3 each.
            _progressPerStep = 100.0f / commands.Length;
            ProcessingCommandBase command;
            bool isSourceImageModified = false;
            for (int i = 0; i < commands.Length; i++)
            {
                command = commands[i];
                // Every nested command writes into this composite's result collection.
                command.IsNested = true;
                command.Results = this.Results;
                _step = i * _progressPerStep;
                SubscribeToCommandEvents(command);
                // The first command that returns a new image ends the copying phase; later
                // commands work in place on that image so the source is never changed.
                if (processedImage == null)
                {
                    processedImage = command.Execute(sourceImage);
                    if (processedImage != null)
                        isSourceImageModified = true;
                }
                else
                {
                    if (command.ExecuteInPlace(processedImage))
                        isSourceImageModified = true;
                }
                // Handlers are removed before the flags are checked, so a stopped chain leaves no
                // subscriptions on its commands.
                UnsubscribeToCommandEvents(command);
                // A command that did not start, was canceled or did not finish stops the whole
                // chain, and false is returned.
                if (_started == false)
                {
                    return false;
                }
                if (_canceled == true)
                {
                    return false;
                }
                if (_finished == false)
                {
                    return false;
                }
            }

            return isSourceImageModified;
        }

        /// <summary>
        /// Executes a command for the specified <see cref="VintasoftImage"/>.
        /// </summary>
        /// <param name="image">An image, that will be processed.</param>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            ProcessingCommandBase[] commands = this._commands;
            // Uses the same progress split as ProcessImage; every command works on the same image.
            _progressPerStep = 100.0f / commands.Length;
            for (int i = 0; i < commands.Length; i++)
            {
                ProcessingCommandBase command = commands[i];
                command.IsNested = true;
                command.Results = this.Results;
                _step = i * _progressPerStep;
                SubscribeToCommandEvents(command);
                command.ExecuteInPlace(image);
                UnsubscribeToCommandEvents(command);
                if (_started == false)
                {
                    return false;
                }
                if (_canceled == true)
                {
                    return false;
                }
                if (_finished == false)
                {
                    return false;
                }
            }

            // Reports the image as modified whenever every command completed, whatever each
            // command returned.
            return true;
        }

        #endregion



        #region Private method

        /// <summary>
        /// Keeps each format the first command accepts only if its output stays acceptable through
        /// every later command.
        /// </summary>
        static List<PixelFormat> GetSupportedPixelFormatsForTransformations(ProcessingCommandBase[] transformations)
        {
            ProcessingCommandBase firstTransform = transformations[0];
            ReadOnlyCollection<PixelFormat> pixelFormats = firstTransform.SupportedPixelFormats;
            List<PixelFormat> supportedPixelFormats = new List<PixelFormat>();
            foreach (PixelFormat pixelFormat in pixelFormats)
            {
                bool suitableImagePixelFormat = true;
                // The format is followed through the chain: each command's output becomes the
                // input checked by the next command.
                PixelFormat imagePixelFormat = firstTransform.GetOutputPixelFormat(pixelFormat);
                for (int j = 1; j < transformations.Length; j++)
                {
                    ProcessingCommandBase transform = transformations[j];
                    if (transform.IsPixelFormatSupported(imagePixelFormat))
                    {
                        imagePixelFormat = transform.GetOutputPixelFormat(imagePixelFormat);
                    }
                    else
                    {
                        suitableImagePixelFormat = false;
                        break;
                    }
                }
                if (suitableImagePixelFormat)
                    supportedPixelFormats.Add(pixelFormat);
            }
            return supportedPixelFormats;
        }

        /// <summary>
        /// Subscribes to the command events.
        /// </summary>
        /// <param name="command">The image processing command.</param>
        void SubscribeToCommandEvents(ProcessingCommandBase command)
        {
            // Flags are reset here so that a result from the previous command cannot stop or allow
            // the next one.
            _started = false;
            _canceled = false;
            _finished = false;
            _lastProgress = -1;
            command.Started += new EventHandler<ImageProcessingEventArgs>(ProcessingCommand_Started);
            command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(ProcessingCommand_Progress);
            command.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(ProcessingCommand_Canceled);
            command.Finished += new EventHandler<ImageProcessedEventArgs>(ProcessingCommand_Finished);
        }

        /// <summary>
        /// Unsubscribes from the command events.
        /// </summary>
        /// <param name="command">The image processing command.</param>
        void UnsubscribeToCommandEvents(ProcessingCommandBase command)
        {
            command.Started -= new EventHandler<ImageProcessingEventArgs>(ProcessingCommand_Started);
            command.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(ProcessingCommand_Progress);
            command.Canceled -= new EventHandler<ImageProcessingCanceledEventArgs>(ProcessingCommand_Canceled);
            command.Finished -= new EventHandler<ImageProcessedEventArgs>(ProcessingCommand_Finished);
        }

        /// <summary>
        /// Image processing started.
        /// </summary>
        void ProcessingCommand_Started(object sender, ImageProcessingEventArgs e)
        {
            _started = true;
        }

        /// <summary>
        /// Image processing in progress.
        /// </summary>
        void ProcessingCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Maps the nested 0 to 100 progress onto this command's share; for example, step 50,
            // share 25 and nested 40 give 50 + 10 = 60.
            int progress = (int)(_step + (_progressPerStep * e.Progress / 100.0f));
            // Only changes in the whole-number percentage are passed on, so repeated values are
            // not raised again.
            if (progress != _lastProgress)
            {
                _lastProgress = progress;
                // When the listener declines to continue, the nested command is asked to stop and
                // the chain is marked as canceled.
                if (RaiseProgress(progress, e.CanCancel) == false)
                {
                    e.Cancel = true;
                    _canceled = true;
                }
            }
        }

        /// <summary>
        /// Image processing was canceled.
        /// </summary>
        void ProcessingCommand_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            _canceled = true;
        }

        /// <summary>
        /// Image processing was finished.
        /// </summary>
        void ProcessingCommand_Finished(object sender, ImageProcessedEventArgs e)
        {
            _finished = true;
        }

        #endregion

    }
}

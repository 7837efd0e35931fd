using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Vintasoft.Imaging.Codecs.Decoders;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// A composite command, which performs another command parallelly 
    /// (increases performance on multiprocessor/multicore system).
    /// </summary>
    /// <example>
    /// To convert color image to black and white, grayscale or binary (1-bit per pixel) 
    /// use <see cref="ParallelizingProcessingCommand"/> class: 
    /// <code source="..\..\..\Source\DemosCS\Imaging\ImageProcessing\ImageProcessingCommands.cs" region="ParallelizingProcessingCommand_FilterCommand_ErrorDiffusionDitheringCommand" lang="cs" title="C#: ParallelizingProcessingCommand with Dithering command" />
    /// <code source="..\..\..\Source\DemosVB\Imaging\ImageProcessing\ImageProcessingCommands.vb" region="ParallelizingProcessingCommand_FilterCommand_ErrorDiffusionDitheringCommand" lang="vb" title="VB.NET: ParallelizingProcessingCommand with Dithering command" /> 
    /// </example>
    public class ParallelizingProcessingCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Maximum number of threads, which used by the command.
        /// </summary>
        int _maxThreads = ImagingEnvironment.MaxThreads;

        /// <summary>
        /// Processing command, which must be executed parallelly.
        /// </summary>
        ProcessingCommandBase _processingCommand;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParallelizingProcessingCommand"/> class.
        /// </summary>
        public ParallelizingProcessingCommand()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParallelizingProcessingCommand"/> class.
        /// </summary>
        /// <param name="command">The processing command, which must be executed parallelly.</param>
        public ParallelizingProcessingCommand(ProcessingCommandBase command)
            : this(command, ImagingEnvironment.MaxThreads)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParallelizingProcessingCommand"/> class.
        /// </summary>
        /// <param name="command">The processing command, which must be executed parallelly.</param>
        /// <param name="maxThreads">The maximum number of threads, which used by the command.</param>
        public ParallelizingProcessingCommand(ProcessingCommandBase command, int maxThreads)
        {
            // Both values go through their properties, so maxThreads is clamped to the range 1 to
            // 128 here as well.
            MaxThreads = maxThreads;
            ProcessingCommand = command;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                string name = "Parallelizing";
                // The inner command's name is appended only when an inner command is set.
                if (_processingCommand != null)
                    name += "(" + _processingCommand.Name;
                return name;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of threads, which used by the command.
        /// </summary>
        [System.ComponentModel.Description("The maximum number of threads.")]
        public int MaxThreads
        {
            get
            {
                return _maxThreads;
            }
            set
            {
                // The value is clamped to the range 1 to 128. For example, 0 becomes 1 and 500
                // becomes 128.
                _maxThreads = Math.Min(Math.Max(value, 1), 128);
            }
        }

        /// <summary>
        /// Gets or sets the processing command, which must be executed parallelly.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Description("The processing command which must be executed parallely.")]
        public ProcessingCommandBase ProcessingCommand
        {
            get
            {
                return _processingCommand;
            }
            set
            {
                _processingCommand = value;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns pixel format of image after processing of image by this processing command.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // A supported input format comes out unchanged. Any other format maps to Undefined.
            if (this.IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            // The parameterless constructor leaves the inner command null and MaxThreads at its
            // default. CopyTo then overwrites both.
            ParallelizingProcessingCommand command = new ParallelizingProcessingCommand();

            CopyTo(command);

            return command;
        }

        /// <summary>
        /// Copies content of this processing command to another processing command.
        /// </summary>
        /// <param name="command">The processing command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            ParallelizingProcessingCommand parallelCommand = (ParallelizingProcessingCommand)command;

            // The inner command is cloned so the copies do not share one instance. When this
            // command has no inner command, the target's inner command is left as it is.
            if (ProcessingCommand != null)
                parallelCommand.ProcessingCommand = (ProcessingCommandBase)ProcessingCommand.Clone();

            parallelCommand.MaxThreads = MaxThreads;
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="processedImage">Processed image.</param>
        /// <returns>Always <b>true</b>.</returns>
        /// <exception cref="ImageProcessingException">Error during image processing occurs.</exception>
        protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            // Passing true asks for a separate result image instead of writing into the source.
            processedImage = ClearExecute(sourceImage, _processingCommand, _maxThreads, true);
            return true;
        }

        /// <summary>
        /// Processes the image. The source image information is overwritten by processed image information.
        /// </summary>
        /// <param name="image">The image which information (metadata) should be processed.</param>
        /// <exception cref="ImageProcessingException">Error during image processing occurs.</exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // The source is processed in place, and the returned image is not needed.
            ClearExecute(image, _processingCommand, _maxThreads, false);
            return true;
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Performs the command parallelly.
        /// </summary>
        /// <param name="srcImage">Source image.</param>
        /// <param name="command">The command which must be performed parallelly.</param>
        /// <param name="maxThreadNumber">Maximum number of threads.</param>
        /// <param name="cloneImage">Indicates that image must be cloned before processing.</param>
        /// <returns>Processed image.</returns>
        VintasoftImage ClearExecute(VintasoftImage srcImage,
            ProcessingCommandBase command, int maxThreadNumber, bool cloneImage)
        {
            // Without an inner command, the source image is returned unprocessed.
            VintasoftImage result = srcImage;
            if (command == null)
                return result;

            // get safe ROI of source image
            Rectangle roi = GetSafeRegionOfInterest(srcImage);

            // for filter command it is important to have additional rows and columns
            int overlap = 0;

            // split image on rectangular regions
            Rectangle[] regionsForParallelling =
                command.GetRegionOptimalDecomposition(srcImage, roi, maxThreadNumber, out overlap);

            // count of regions
            int regionsCount = regionsForParallelling.Length;
            // if counter of regions is equal 1
            if (regionsCount == 1)
            {
                // With a single region, the inner command runs directly on the source. IsNested
                // and the progress handler are set temporarily and restored in the finally block.
                bool isNested = command.IsNested;
                command.IsNested = true;

                System.EventHandler<ImageProcessingProgressEventArgs> eventHandler =
                    new System.EventHandler<ImageProcessingProgressEventArgs>(OnProgress);
                // An inner command with region support gets this command's region. One without it
                // cannot honor a non-empty region, so the code throws instead of processing the
                // whole image.
                if (command is ProcessingCommandWithRegion)
                {
                    ((ProcessingCommandWithRegion)command).RegionOfInterest =
                        this.RegionOfInterest;
                }
                else if (!this.RegionOfInterest.IsEmpty)
                {
                    // raise exception
                    string message = string.Format(SR.GetString("PropertyRegionOfInterestCannotBeUsedWithThisCommand"), command.Name);
                    throw new ImageProcessingException(message);
                }

                command.Progress += eventHandler;
                try
                {
                    // perform the command
                    if (cloneImage)
                        result = command.Execute(srcImage);
                    else
                        command.ExecuteInPlace(srcImage);
                }
                finally
                {
                    command.Progress -= eventHandler;
                    // restore "IsNested" property
                    command.IsNested = isNested;
                }

                // return result image
                return result;
            }
            else
            {
                // create list of processing commands
                ProcessingCommandBase[] commands = new ProcessingCommandBase[regionsCount];
                // Results arrays are made only when the inner command collects results. Each clone
                // then gets its own collection rather than sharing one across threads.
                ProcessingCommandResults[] commandResults = null;
                if (command.Results != null)
                {
                    commandResults = new ProcessingCommandResults[regionsCount];
                }

                for (int i = 0; i < regionsCount; i++)
                {
                    // Each tile gets its own clone of the inner command. The clone's region is
                    // reset to empty because it works on a cropped image that already is its tile.
                    commands[i] = (ProcessingCommandBase)command.Clone();
                    if (commands[i] is ProcessingCommandWithRegion)
                    {
                        ((ProcessingCommandWithRegion)commands[i]).RegionOfInterest = new RegionOfInterest();
                    }

                    if (commandResults != null)
                    {
                        commandResults[i] = new ProcessingCommandResults();
                        commands[i].Results = commandResults[i];
                    }
                }

                // create list of crop commands for each parallel command
                ImageCollection cropedImages = new ImageCollection();

                // create list for threads
                NestedCommandTask[] threads = new NestedCommandTask[regionsCount];

                // create list of ROIs
                Rectangle[] commandRegionsInOriginalImage = new Rectangle[regionsCount];

                // create the rendering settings
                RenderingSettings preparedImageRenderingSettings = result.RenderingSettings.CreateClone();
                
                try
                {
                    // Prepare here and Unprepare in the finally block must receive the same
                    // settings instance.
                    result.PrepareRenderingSettings(preparedImageRenderingSettings);

                    ProgressTracker totalProgress = new ProgressTracker(20, 94, maxThreadNumber * 100);
                    // The queueing phase reports progress below 20. With 4 regions the portion is
                    // 20 / 5 = 4, giving reports of 4, 8, 12 and 16.
                    float portion = 20.0f / (regionsCount + 1);

                    // for each etalon command
                    for (int i = 0; i < regionsCount; i++)
                    {
                        // get ROI of current region
                        commandRegionsInOriginalImage[i] = regionsForParallelling[i];

                        // create command for cropping of region
                        CropCommand cropCommand = new CropCommand();
                        cropCommand.IsNested = true;

                        // if processing commands should overlap each other
                        if (overlap > 0)
                        {
                            // get region, overlapped by border
                            Rectangle commonRect = regionsForParallelling[i];
                            // The tile is widened by the overlap on each side, clamped at the
                            // image edge. For example, with overlap 3, a tile of (100, 0, 100, 50)
                            // and a region starting at (0, 0), the crop becomes (97, 0, 106, 53).
                            // The height grows by only 3 because y equals roi.Y.
                            int x = Math.Max(0, commonRect.X - overlap);
                            int y = Math.Max(0, commonRect.Y - overlap);
                            int widthOverlap = overlap * 2;
                            if (x == roi.X)
                                widthOverlap = overlap;
                            int width = Math.Min(srcImage.Width - x, commonRect.Width + widthOverlap);

                            int heightOverlap = overlap * 2;
                            if (y == roi.Y)
                                heightOverlap = overlap;
                            int height = Math.Min(srcImage.Height - y, commonRect.Height + heightOverlap);

                            commandRegionsInOriginalImage[i] = new Rectangle(x, y, width, height);
                        }

                        // The crop includes the overlap so the inner command sees neighbouring
                        // pixels at the tile borders.
                        cropCommand.RegionOfInterest = new RegionOfInterest(commandRegionsInOriginalImage[i]);

                        // perform cropping
                        VintasoftImage cropedImage = cropCommand.Execute(result);

                        // add cropped image to the list
                        cropedImages.Add(cropedImage);

                        // if progress must be reported
                        if (IsProgressChangedHandled())
                        {
                            // If the progress call returns false, the method returns before any
                            // task runs. The finally block still disposes the tiles already
                            // cropped.
                            threads[i] = new NestedCommandTask(this, new System.EventHandler<ProgressEventArgs>(OnProgress), totalProgress, cropedImage, commands[i]);
                            // tell the progress that "thread[i]" was added for performing
                            if (!RaiseProgress(portion * (i + 1), true))
                                return result;
                        }
                        else
                        {
                            threads[i] = new NestedCommandTask(this, null, null, cropedImage, commands[i]);
                        }
                    }

                    // perform the commands in worker threads
                    WorkerThreadPool.Initialize(maxThreadNumber);
                    // The loop below reads cropedImages right after this call, so it relies on
                    // every task having finished when the call returns.
                    WorkerThreadPool.Execute(threads);

                    // if operation was canceled
                    if (IsProgressChangedHandled() && totalProgress.IsDone())
                        return result;

                    // if image clone was requested
                    if (cloneImage)
                    {
                        // release prepared image on original image
                        result.ReleaseBitmap(preparedImageRenderingSettings);

                        // if processing regions cover full image
                        if (roi.X == 0 && roi.Y == 0 && roi.Width == srcImage.Width && roi.Height == srcImage.Height)
                        {
                            // create image of same size and pixel format
                            result = new VintasoftImage(srcImage.Width, srcImage.Height, srcImage.PixelFormat);
                            // set image resolution
                            result.Resolution = srcImage.Resolution;
                        }
                        else
                        {
                            // Before result is replaced, the prepared state of the source is
                            // released, because the finally block releases only whatever result is
                            // at that point. For a partial region, pixels outside it must keep
                            // their source values, so the whole source is cloned. The full-image
                            // branch above starts blank and relies on the pasted tiles to fill it.
                            result = (VintasoftImage)srcImage.Clone();
                        }

                        // prepare output image
                        result.PrepareRenderingSettings(preparedImageRenderingSettings);
                    }

                    // if progress must be reported
                    if (IsProgressChangedHandled() && !RaiseProgress(95f, true))
                        return result;

                    // The paste phase reports progress between 95 and 100. With 4 regions the
                    // portion is 5 / 5 = 1, giving reports of 96, 97, 98 and 99.
                    portion = 5.0f / (regionsCount + 1);

                    List<ProcessingCommandResult> allResults = new List<ProcessingCommandResult>();
                    // The tiles are pasted into this bitmap, which is set back on result only
                    // after all tiles are in.
                    VintasoftBitmap resultVintasoftBitmap = result.AcquireBitmap(preparedImageRenderingSettings);

                    // for each etalon command
                    for (int i = 0; i < regionsCount; i++)
                    {
                        // Without overlap, the whole cropped tile is pasted.
                        Rectangle copyRegion = new Rectangle(0, 0, cropedImages[i].Width, cropedImages[i].Height);
                        // if ROI must be overlapped
                        if (overlap > 0)
                        {
                            // With overlap, only the inner part is pasted. For a crop of (97, 0,
                            // 106, 53) around the tile (100, 0, 100, 50), the copy region is (3,
                            // 0, 100, 50) and it is pasted at (100, 0).
                            int x = regionsForParallelling[i].X - commandRegionsInOriginalImage[i].X;
                            int y = regionsForParallelling[i].Y - commandRegionsInOriginalImage[i].Y;
                            copyRegion = new Rectangle(new Point(x, y), regionsForParallelling[i].Size);
                        }

                        if (IsProgressChangedHandled() && !RaiseProgress(95f + portion * (i + 1), true))
                            return result;

                        VintasoftImage resultCropedImage = cropedImages[i];
                        RenderingSettings resultCropedImageRenderingSettings = resultCropedImage.RenderingSettings.CreateClone();
                        // Each cropped image is prepared only while its bitmap is being copied,
                        // and it is released right after.
                        resultCropedImage.PrepareRenderingSettings(resultCropedImageRenderingSettings);
                        VintasoftBitmap resultCropedVintasoftBitmap = resultCropedImage.AcquireBitmap(resultCropedImageRenderingSettings);
                        PixelOperations.Blend(resultCropedVintasoftBitmap, copyRegion, resultVintasoftBitmap, regionsForParallelling[i].Location, false, false, 0, 0, null);
                        resultCropedImage.ReleaseBitmap(resultCropedImageRenderingSettings);

                        // if resultset for ProcessingCommandWithResult command was set
                        if (commandResults != null)
                        {
                            // The offset passed to each result is the crop's origin in the source
                            // image, with the overlap included, not the tile's own origin.
                            int xDif = commandRegionsInOriginalImage[i].X;
                            int yDif = commandRegionsInOriginalImage[i].Y;

                            ProcessingCommandResults results = commands[i].Results;
                            for (int j = 0; j < results.Count; j++)
                            {
                                results[j].OnProgress(xDif, yDif);
                                allResults.Add(results[j]);
                            }
                        }
                    }
                    // An early return from a false progress call above skips this, and result then
                    // does not receive the pasted tiles.
                    result.SetImage(resultVintasoftBitmap);

                    if (allResults.Count > 0)
                    {
                        // The first result's Combine merges the results of all tiles into one
                        // entry on the original command's Results. This happens only if at least
                        // one tile produced a result.
                        ProcessingCommandResult processingCommandResult = allResults[0].Combine(allResults.ToArray());
                        command.Results.Add(processingCommandResult);
                    }
                }
                finally
                {
                    // release results image on new VintasoftImage
                    result.ReleaseBitmap(preparedImageRenderingSettings);

                    // dispose cropped images
                    cropedImages.ClearAndDisposeItems();
                }
            }

            return result;
        }

        /// <summary>
        /// The progress of the image processing command has changed.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">A <see cref="ImageProcessingProgressEventArgs"/> that contains the event data.</param>
        void OnProgress(object sender, ImageProcessingProgressEventArgs e)
        {
            OnProgress(sender, (ProgressEventArgs)e);
        }

        /// <summary>
        /// The progress of the operation has changed.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">A <see cref="ProgressEventArgs"/> that contains the event data.</param>
        void OnProgress(object sender, ProgressEventArgs e)
        {
            // When RaiseProgress returns false, that false is passed back to the sender as Cancel.
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }

        #endregion

        #endregion

    }
}

using System;

using Vintasoft.Imaging.Codecs.Jbig2;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// Encoder of JBIG2 images.
    /// </summary>
    public class Jbig2Encoder : MultipageEncoderBase, IJbig2Encoder
    {

        #region Fields

        /// <summary>
        /// JBIG2 encoder settings.
        /// </summary>
        Jbig2EncoderSettings jbig2Settings = new Jbig2EncoderSettings();

        /// <summary>
        /// Initialization of JBIG2 globals.
        /// </summary>
        Jbig2File jbig2GlobalsFile;

        /// <summary>
        /// Defines, that global segments of JBIG2 image are inited.
        /// </summary>
        bool isGlobalsOfJbig2Inked;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Encoder"/> class.
        /// </summary>
        public Jbig2Encoder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Encoder"/> class.
        /// </summary>
        /// <param name="createNewFile">If it is <b>true</b>, then when encoding, a new file will be created; otherwise, the file will be completed.</param>
        public Jbig2Encoder(bool createNewFile)
            : base(createNewFile)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Encoder"/> class.
        /// </summary>
        /// <param name="encoderSettings">Encoder settings.</param>
        public Jbig2Encoder(Jbig2EncoderSettings encoderSettings)
            : this()
        {
            // The setter rejects null settings.
            this.Settings = encoderSettings;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2Encoder"/> class.
        /// </summary>
        /// <param name="jbig2Globals">JBIG2 globals.</param>
        /// <param name="encoderSettings">Encoder settings.</param>
        public Jbig2Encoder(System.IO.Stream jbig2Globals, Jbig2EncoderSettings encoderSettings)
            : this()
        {
            this.Settings = encoderSettings;
            if (jbig2Globals == null)
            {
                // Without a globals stream, global segments come from an empty in-memory file. The
                // memory stream is closed right after initialization.
                System.IO.MemoryStream fs = new System.IO.MemoryStream();
                jbig2GlobalsFile = new Jbig2File(fs);
                jbig2GlobalsFile.Pages.EncoderSettings = this.Settings;
                jbig2GlobalsFile.Initialize(false);
                jbig2GlobalsFile.UpdateGlobalSegments = true;
                fs.Close();
                fs = null;
            }
            else
            {
                jbig2GlobalsFile = new Jbig2File(jbig2Globals);
                jbig2GlobalsFile.Pages.EncoderSettings = this.Settings;
                // An existing globals stream is read (Initialize(true)) before its segments are
                // marked as global.
                jbig2GlobalsFile.Initialize(true);
                jbig2GlobalsFile.UpdateGlobalSegments = true;
            }
            // Only this constructor sets the flag, so every other instance uses the collection
            // path.
            isGlobalsOfJbig2Inked = true;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Name of codec.
        /// </summary>
        public override string Name
        {
            get { return Res.Name; }
        }

        /// <summary>
        /// Gets or sets the settings of JBIG2 image encoder.
        /// </summary>
        public Jbig2EncoderSettings Settings
        {
            get
            {
                return jbig2Settings;
            }
            set
            {
                // Null is rejected so that Settings can always be assigned to files without
                // checks.
                if (value == null)
                    throw new ArgumentNullException(Res.SettingsCantBeNull);
                jbig2Settings = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Saves the instance of <see cref="Vintasoft.Imaging.VintasoftImage"/> in the specified data stream.
        /// </summary>
        /// <param name="image">The <see cref="Vintasoft.Imaging.VintasoftImage"/> instance.</param>
        /// <param name="stream">The data stream in which the <see cref="Vintasoft.Imaging.VintasoftImage"/> should be saved.</param>
        /// <param name="imageSavingProgress">The <see cref="Vintasoft.Imaging.VintasoftImage"/> saving progress event handler.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="image"/> is <b>null</b>.
        /// -or -
        /// <paramref name="stream"/> is <b>null</b>.</exception>
        /// <exception cref="System.ArgumentException">. <paramref name="image"/> does not contain images.
        /// -or -
        /// <paramref name="image"/> has invalid resolution.</exception>
        /// <exception cref="Jbig2EncoderException"><paramref name="stream"/> does not support writing or
        /// <paramref name="stream"/> is closed.
        /// -or - 
        /// <paramref name="image"/> is only one-bit JBIG2 monochrome image.
        /// -or -
        /// <paramref name="image"/> can not be locked.
        /// -or -
        /// <paramref name="image"/> has invalid resolution.
        /// -or -
        /// <paramref name="image"/> has metadata that is invalid for this codec encoder.</exception>
        /// <remarks>This method uses <see cref="Vintasoft.Imaging.VintasoftImage.LockPixelData()"/>
        /// to lock image before saving and <see cref="Vintasoft.Imaging.VintasoftImage.UnlockPixelData()"/> 
        /// to unlock image after saving.</remarks>
        public override bool SaveImage(VintasoftImage image, System.IO.Stream stream, EventHandler<ProgressEventArgs> imageSavingProgress)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            if (stream == null)
                throw new ArgumentNullException("stream");

            bool cancel;
            bool suppress;
            // RaiseImageSaving event
            RaiseImageSavingEvent(image, out cancel, out suppress);
            // Both cancel and suppress skip writing, but the finished event is still raised so
            // that listeners are paired.
            if (cancel || suppress)
            {
                RaiseImageSavingFinishedEvent(image);
                return false;
            }

            // A new file replaces any existing content of the stream.
            if (CreateNewFile)
                stream.SetLength(0);

            // lock image
            if (!LockImageBeforeSaving(image))
            {
                RaiseImageSavingFinishedEvent(image);
                throw new Jbig2EncoderException(Res.CantLock);
            }


            bool saved = false;
            // saving
            try
            {
                if (isGlobalsOfJbig2Inked)
                {
                    // With globals initialized, the image is written straight through the globals
                    // file. It bypasses the collection path, and the image source is never
                    // switched (see the check in finally).
                    jbig2GlobalsFile.AddImage(image, stream);
                }
                else
                {
                    ImageCollection imgs = new ImageCollection();
                    imgs.Add(image);

                    // save image collection
                    SaveImages(imgs, true, stream, imageSavingProgress);
                }
                saved = true;
            }
            catch (Exception e)
            {
                this.RaiseImageSavingFinishedEvent(image);
                throw new Jbig2EncoderException(e.Message);
            }
            finally
            {
                RaiseImageSavingFinishedEvent(image);
                // Source switching applies only to the collection path, and only when the save
                // succeeded and the target is a different stream.
                if (!isGlobalsOfJbig2Inked)
                {
                    if (saved && SaveAndSwitchSource && image.SourceInfo.Stream != stream)
                        UpdateSource(image, stream);
                }

                // unlock image
                UnlockImageAfterSaving(image);

                // clear image resources
                image.ClearCache();
            }

            // RaiseImageSaved event
            RaiseImageSavedEvent(image);
            return true;
        }

        /// <summary>
        /// Saves an instance of <see cref="Vintasoft.Imaging.ImageCollection"/> in the specified data stream.
        /// </summary>
        /// <param name="images">The <see cref="Vintasoft.Imaging.ImageCollection"/> instance.</param>
        /// <param name="stream">The data stream in which the <see cref="Vintasoft.Imaging.ImageCollection"/> should be saved.</param>
        /// <param name="imageSavingProgress">The <see cref="Vintasoft.Imaging.ImageCollection"/> saving progress event handler.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="images"/> is <b>null</b>.
        /// -or -
        /// <paramref name="stream"/> is <b>null</b>.</exception>
        /// <exception cref="Jbig2EncoderException">
        /// <ul>
        /// <li><paramref name="stream"/> does not support writing or
        /// <paramref name="stream"/> is closed.</li> 
        /// <li><paramref name="images"/> contains only one 1-bit JBIG2 monochrome image.</li>
        /// <li>An image of <paramref name="images"/> can not be locked.</li>
        /// <li>An image of <paramref name="images"/> has invalid resolution.</li>
        /// <li>An image of <paramref name="images"/> has metadata that is invalid for this codec encoder.</li>
        /// </ul></exception>
        /// <exception cref="System.ArgumentException">
        /// An image of <paramref name="images"/> has invalid resolution.
        /// </exception>
        /// <remarks>
        /// For each image this method uses <see cref="Vintasoft.Imaging.VintasoftImage.LockPixelData()"/>
        /// to lock image before saving and <see cref="Vintasoft.Imaging.VintasoftImage.UnlockPixelData()"/> 
        /// to unlock image after saving.
        /// </remarks>
        public override bool SaveImages(ImageCollection images, System.IO.Stream stream, IProgressController progressController)
        {
            if (images == null)
                throw new ArgumentNullException("images");
            if (stream == null)
                throw new ArgumentNullException("stream");
            
            // if image collection is empty
            if (images.Count == 0)
                return true;

            // remove the bad images from image collection
            RemoveBadImages(images);

            if (SaveAndSwitchSource)
            {
                VintasoftImage[] imagesArray = images.ToArray();

                // A null result means the stream is not synced with these images, so the code
                // falls through and writes a whole new document. An empty array means nothing
                // needs to be written, and the method returns without raising collection events.
                ImagesAndCommandsSync.Command[] commands = ImagesAndCommandsSync.GetCommandsAndModifyImages(imagesArray, stream);
                if (commands != null)
                {
                    if (commands.Length == 0)
                        return true;

                    // save image collection
                    SaveImages(images, imagesArray, stream, commands);

                    // Images are switched to read from the stream they were just saved to.
                    UpdateSources(images, stream);

                    return true;
                }
                else
                {
                    // Creating a new document.
                    CreateNewFile = true;
                }
            }

            // RaiseImageCollectionSaving event
            ImageCollectionSavingEventArgs cse = new ImageCollectionSavingEventArgs(images);
            OnImageCollectionSaving(cse);
            if (cse.Cancel)
                return false;


            // report about begin of image collection saving
            ImageCollectionSavingProgressEventArgs pe = new ImageCollectionSavingProgressEventArgs(images, 0, true);
            OnImageCollectionProgress(pe);
            if (pe.Cancel)
                return false;

            // Truncation happens only after both cancellable events have passed, so a cancel
            // leaves the stream intact.
            if (CreateNewFile)
                stream.SetLength(0);

            // save image collection
            try
            {
                SaveImages(images, false, stream, null);
            }
            finally
            {
                // Image caches are cleared even when saving throws.
                images.ClearCache();
            }

            if (SaveAndSwitchSource)
                UpdateSources(images, stream);

            // RaiseImageCollectionSaved event
            ImageCollectionSavedEventArgs se = new ImageCollectionSavedEventArgs(images);
            OnImageCollectionSaved(se);        
            return true;
        }

        /// <summary>
        /// Releases all the resources used by this encoder.
        /// </summary>
        /// <param name="disposing">If <see langword="true"/>, the method has been 
        /// called directly or indirectly by a user's code. Managed and unmanaged resources 
        /// will be disposed. If <see langword="false"/>, the method is called by the runtime 
        /// from inside the finalizer and you should not reference other objects. 
        /// Only unmanaged resources will be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // The globals file is owned by this encoder and is released here. Setting it to null
            // makes a repeated Dispose harmless.
            if (jbig2GlobalsFile != null)
            {
                jbig2GlobalsFile.Dispose();
                jbig2GlobalsFile = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Saves an instance of <see cref="Vintasoft.Imaging.ImageCollection"/> in the specified data stream.
        /// </summary>
        /// <param name="images">The <see cref="Vintasoft.Imaging.ImageCollection"/> instance.</param>
        /// <param name="imagesArray">All images, that are stored in
        /// the document, which is saved in <paramref name="stream" />.</param>
        /// <param name="stream">The data stream in which the <see cref="Vintasoft.Imaging.ImageCollection"/> should be saved.</param>
        /// <param name="commands">Commands, that is used to save/restore file.</param>
        void SaveImages(ImageCollection images, VintasoftImage[] imagesArray, System.IO.Stream stream,
            ImagesAndCommandsSync.Command[] commands)
        {
            // Commands edit the existing document, so the stream must not be truncated later
            // during this save.
            CreateNewFile = false;

            bool fileIsCreating = false;
            // fileIsCreating records whether this call made the file, and it decides whether the
            // file is disposed on a lock timeout.
            Jbig2File jbig2File = GetJbig2FileFromStream(stream, ref fileIsCreating);


            int percentDone = 0;
            int commandIndex = 0;

            // Only AddPages, SortPages and ChangePages count toward progress, one step per index.
            // DeletePages adds nothing, so the total may be smaller than the number of commands
            // handled.
            int totalCommandCount = 0;
            for (int i = 0; i < commands.Length; i++)
            {
                int[] indexes = commands[i].Indexes;
                switch (commands[i].CommandType)
                {
                    case ImagesAndCommandsSync.CommandType.AddPages:
                        totalCommandCount += indexes.Length;
                        break;

                    case ImagesAndCommandsSync.CommandType.SortPages:
                        totalCommandCount += indexes.Length;
                        break;

                    case ImagesAndCommandsSync.CommandType.ChangePages:
                        totalCommandCount += indexes.Length;
                        break;
                }
            }

            int sleepingTime = 600;

            try
            {
                // for all commands
                for (int i = 0; i < commands.Length; i++)
                {
                    int[] indexes = commands[i].Indexes;
                    switch (commands[i].CommandType)
                    {
                        // adding of the pages
                        case ImagesAndCommandsSync.CommandType.AddPages:
                            for (int j = 0; j < indexes.Length; j++)
                            {
                                // get reference to the image
                                VintasoftImage image = imagesArray[indexes[j]];

                                // Both lock-wait loops share one sleepingTime budget of 600 for
                                // the whole call, not per image. Each failed TryEnter waits up to
                                // 5 ms, so all images together get about 600 × 5 ms = 3 seconds
                                // before the call gives up. The file is disposed only when this
                                // call created it; a file obtained from the stream is left alone.
                                while (!System.Threading.Monitor.TryEnter(image, 5))
                                {
                                    sleepingTime--;
                                    if (sleepingTime <= 0)
                                    {
                                        if (fileIsCreating)
                                            jbig2File.Dispose();
                                        throw new Jbig2EncoderException(Res.CantLock);
                                    }
                                }

                                // RaiseImageSaving event
                                bool cancel;
                                bool suppress;
                                RaiseImageSavingEvent(image, out cancel, out suppress);

                                try
                                {
                                    // add image to page collection of the file
                                    jbig2File.Pages.Add(image);
                                }
                                finally
                                {
                                    System.Threading.Monitor.Exit(image);

                                    // release image
                                    image.ClearCache();
                                }

                                // RaiseImageSaved event
                                RaiseImageSavedEvent(image);

                                commandIndex++;
                                // Integer percentage of the counted steps done. For example, 3 of
                                // 7 steps gives 300 / 7 = 42. This division only runs inside a
                                // loop over a non-empty index array, so totalCommandCount is at
                                // least 1 here.
                                percentDone = commandIndex * 100 / totalCommandCount;

                                ImageCollectionSavingProgressEventArgs pe = new ImageCollectionSavingProgressEventArgs(images, percentDone, false);
                                OnImageCollectionProgress(pe);
                            }
                            break;

                        // deleting of the pages
                        case ImagesAndCommandsSync.CommandType.DeletePages:
                            // Indexes are sorted and then removed from the highest down, so
                            // earlier removals never shift pages still to be removed. For example,
                            // {4, 1, 2} becomes 1, 2, 4, and pages are removed at 4, then 2, then
                            // 1.
                            Array.Sort(indexes);
                            for (int j = indexes.Length - 1; j >= 0; j--)
                            {
                                jbig2File.Pages.RemoveAt(indexes[j]);
                            }
                            break;

                        // sorting of the pages
                        case ImagesAndCommandsSync.CommandType.SortPages:
                            {
                                // The key is the target index and the value is the page now at
                                // position j. SortedDictionary yields keys in ascending order, so
                                // pages are placed from the lowest target upward. For example,
                                // indexes [2, 0, 1] move page 0 to 2, page 1 to 0 and page 2 to 1.
                                // A duplicate index makes Add throw, and the catch below turns
                                // that into a Jbig2EncoderException.
                                System.Collections.Generic.SortedDictionary<int, Jbig2Page> map =
                                    new System.Collections.Generic.SortedDictionary<int, Jbig2Page>();
                                for (int j = 0; j < indexes.Length; j++)
                                {
                                    map.Add(indexes[j], jbig2File.Pages[j]);
                                }
                                foreach (int sortValue in map.Keys)
                                {
                                    jbig2File.Pages.MovePage(map[sortValue], sortValue);

                                    commandIndex++;
                                    percentDone = commandIndex * 100 / totalCommandCount;
                                    ImageCollectionSavingProgressEventArgs pe = new ImageCollectionSavingProgressEventArgs(images, percentDone, false);
                                    OnImageCollectionProgress(pe);
                                }
                            }
                            break;

                        // updating of the pages
                        case ImagesAndCommandsSync.CommandType.ChangePages:
                            for (int j = 0; j < indexes.Length; j++)
                            {
                                VintasoftImage image = imagesArray[indexes[j]];

                                while (!System.Threading.Monitor.TryEnter(image, 5))
                                {
                                    sleepingTime--;
                                    if (sleepingTime <= 0)
                                    {
                                        if (fileIsCreating)
                                            jbig2File.Dispose();
                                        throw new Jbig2EncoderException(Res.CantLock);
                                    }
                                }

                                // RaiseImageSaving event
                                bool cancel;
                                bool suppress;
                                RaiseImageSavingEvent(image, out cancel, out suppress);

                                try
                                {
                                    // Only images whose pixels or metadata changed are rewritten.
                                    // Removing and then inserting at the same PageIndex keeps the
                                    // page in its position.
                                    if (image.IsChanged || image.Metadata.IsChanged)
                                    {
                                        // remove the page from page collection of the file
                                        jbig2File.Pages.RemoveAt(image.SourceInfo.PageIndex);
                                        // add image to page collection of the file
                                        jbig2File.Pages.Insert(image.SourceInfo.PageIndex, image);
                                    }
                                }
                                finally
                                {
                                    // raise the event that imgage saving is in finished
                                    image.RaiseSavingFinished(EventArgs.Empty);

                                    System.Threading.Monitor.Exit(image);

                                    // release image
                                    image.ClearCache();
                                }

                                // RaiseImageSaved event
                                RaiseImageSavedEvent(image);

                                commandIndex++;
                                percentDone = commandIndex * 100 / totalCommandCount;

                                ImageCollectionSavingProgressEventArgs pe = new ImageCollectionSavingProgressEventArgs(images, percentDone, false);
                                OnImageCollectionProgress(pe);
                            }
                            break;

                        default:
                            throw new Jbig2EncoderException(Res.UnknownCommandType + commands[i].CommandType);
                    }
                }
            }
            catch (Exception e)
            {
                // Progress is reported as 100 before rethrowing so that listeners see the
                // operation end. Only the inner message is kept in the new exception.
                OnImageCollectionProgress(new Vintasoft.Imaging.ImageCollectionSavingProgressEventArgs(images, 100, false));
                throw new Jbig2EncoderException(e.Message);
            }
          

            // write the modified document
            jbig2File.SaveChanges();

            images.ClearCache();

            // When deletes or unchanged pages kept the counter below 100, completion is still
            // reported once.
            if (percentDone != 100)
                OnImageCollectionProgress(new Vintasoft.Imaging.ImageCollectionSavingProgressEventArgs(images, 100, false));

            {
                // RaiseImageCollectionSaved event
                Vintasoft.Imaging.ImageCollectionSavedEventArgs se = new Vintasoft.Imaging.ImageCollectionSavedEventArgs(images);
                OnImageCollectionSaved(se);
            }

           

        }

        /// <summary>
        /// Returns the JBIG2 file for the specified data stream.
        /// </summary>
        /// <param name="stream">The data stream in which the <see cref="Vintasoft.Imaging.ImageCollection"/> should be saved.</param>
        /// <param name="fileIsCreating">Defines, whether new <see cref="Vintasoft.Imaging.Codecs.Jbig2.Jbig2File"/> object is created.</param>
        /// <returns><see cref="Vintasoft.Imaging.Codecs.Jbig2.Jbig2File"/> object.</returns>
        Jbig2File GetJbig2FileFromStream(System.IO.Stream stream, ref bool fileIsCreating)
        {
            Jbig2File jbig2File;
            if (CreateNewFile)
            {
                stream.SetLength(0);
                jbig2File = new Jbig2File(stream);
                fileIsCreating = true;
            }
            else
            {
                // An empty stream has no document to edit and is treated as a new file.
                if (stream.Length == 0)
                {
                    jbig2File = new Jbig2File(stream);
                    fileIsCreating = true;
                }
                else
                {
                    jbig2File = App.Resources.Jbig2FileExtension.ReadFile(stream);
                }

            }

            return jbig2File;
        }

        /// <summary>
        /// Saves an instance of <see cref="Vintasoft.Imaging.ImageCollection" />
        /// in a data stream.
        /// </summary>
        /// <param name="images">The <see cref="Vintasoft.Imaging.ImageCollection"/> instance.</param>
        /// <param name="append">
        /// If value if <b>true</b>, new pages appends for existing pages of file;
        /// otherwise, a new file is created.
        /// </param>
        /// <param name="stream">A data stream in which the <see cref="Vintasoft.Imaging.ImageCollection"/> 
        /// should be saved.</param>
        /// <param name="imageSavingProgress">The <see cref="Vintasoft.Imaging.ImageCollection"/> 
        /// saving progress event handler.</param>
        /// <exception cref="Jbig2EncoderException">
        /// <ul>
        /// <li><paramref name="stream"/> does not support writing or
        /// <paramref name="stream"/> is closed.</li> 
        /// <li><paramref name="images"/> contains only one 1-bit JBIG2 monochrome image.</li>
        /// <li>An image of <paramref name="images"/> can not be locked.</li>
        /// <li>An image of <paramref name="images"/> has invalid resolution.</li>
        /// <li>An image of <paramref name="images"/> has metadata that is invalid for this codec encoder.</li>
        /// </ul></exception>
        /// <remarks>
        /// For each image this method uses <see cref="Vintasoft.Imaging.VintasoftImage.LockPixelData()"/>
        /// to lock image before saving and <see cref="Vintasoft.Imaging.VintasoftImage.UnlockPixelData()"/> 
        /// to unlock image after saving.
        /// </remarks>
        void SaveImages(ImageCollection images, bool append, System.IO.Stream stream, EventHandler<ProgressEventArgs> imageSavingProgress)
        {
            Jbig2File jbig2File;
            
            // if new JBIG2 file should be created
            if (CreateNewFile)
            {
                jbig2File = new Jbig2File();
                jbig2File.Pages.EncoderSettings = Settings;
                // if image events of the file must be forwarded
                if (!append)
                {
                    // Image events are forwarded only when append is false. A single-image save
                    // passes true and raises its own events.
                    jbig2File.ImageSaving += new EventHandler<ImageSavingEventArgs>(jbig2File_RaiseImageSaving);
                    jbig2File.ImageSaved += new EventHandler<ImageSavedEventArgs>(jbig2File_RaiseImageSaved);
                    jbig2File.ImageCollectionSavingProgress += new EventHandler<ImageCollectionSavingProgressEventArgs>(jbig2File_RaiseCollectionProgress);
                }

                // set progress event handler
                if (imageSavingProgress != null)
                    jbig2File.ImageSavingProgress += imageSavingProgress;

                // Add image collection to the JBIG2 file
                jbig2File.EncodeImages(images, append);

                // Handlers are detached before SaveChanges, so writing raises only events already
                // attached to the file.
                UnsubscribeFromFileEvents(jbig2File, imageSavingProgress, append);
            }
            else
            {
                // The position is remembered because building the file and adding pages may move
                // it. SaveChanges(stream) must start from the original position.
                long streamPosition = stream.Position;

                jbig2File = new Jbig2File(stream);
                jbig2File.Pages.EncoderSettings = Settings;
                // if image events of the file must be forwarded
                if (!append)
                {
                    jbig2File.ImageSaving += new EventHandler<ImageSavingEventArgs>(jbig2File_RaiseImageSaving);
                    jbig2File.ImageSaved += new EventHandler<ImageSavedEventArgs>(jbig2File_RaiseImageSaved);
                    jbig2File.ImageCollectionSavingProgress += new EventHandler<ImageCollectionSavingProgressEventArgs>(jbig2File_RaiseCollectionProgress);
                }

                // set progress event handler
                if (imageSavingProgress != null)
                    jbig2File.ImageSavingProgress += imageSavingProgress;

                // Add image collection to the JBIG2 file
                jbig2File.Pages.Add(images);

                UnsubscribeFromFileEvents(jbig2File, imageSavingProgress, append);

                // change the stream position
                stream.Position = streamPosition;
            }

            // write the modified document
            jbig2File.SaveChanges(stream);
            // The file is disposed on every successful path; the stream itself stays open for the
            // caller.
            jbig2File.Dispose();
            jbig2File = null;
        }

        /// <summary>
        /// Subscribes to the images file events.
        /// </summary>
        /// <param name="jbig2File">Images file.</param>
        /// <param name="imageSavingProgress">The <see cref="Vintasoft.Imaging.ImageCollection"/> 
        /// saving progress event handler.</param>
        /// <param name="globalSegmentsOfJbig2AreInked">
        /// If value is <b>true</b>, image events of the file are not forwarded.</param>
        void SubscribeToFileEvents(Jbig2File jbig2File, EventHandler<ProgressEventArgs> imageSavingProgress, bool globalSegmentsOfJbig2AreInked)
        {
            // This mirrors UnsubscribeFromFileEvents: image events are attached only when the flag
            // is false.
            if (!globalSegmentsOfJbig2AreInked)
            {
                jbig2File.ImageSaving += new EventHandler<ImageSavingEventArgs>(jbig2File_RaiseImageSaving);
                jbig2File.ImageSaved += new EventHandler<ImageSavedEventArgs>(jbig2File_RaiseImageSaved);
                jbig2File.ImageCollectionSavingProgress += new EventHandler<ImageCollectionSavingProgressEventArgs>(jbig2File_RaiseCollectionProgress);
            }
            
            if (imageSavingProgress != null)
            {
                jbig2File.ImageSavingProgress += imageSavingProgress;
            }
        }

        /// <summary>
        /// Unsubscribes from the images file events.
        /// </summary>
        /// <param name="jbig2File">Images file.</param>
        /// <param name="imageSavingProgress">The <see cref="Vintasoft.Imaging.ImageCollection"/> 
        /// saving progress event handler.</param>
        /// <param name="globalSegmentsOfJbig2AreInked">
        /// If value is <b>true</b>, image events of the file are not forwarded.</param>
        void UnsubscribeFromFileEvents(Jbig2File jbig2File, EventHandler<ProgressEventArgs> imageSavingProgress, bool globalSegmentsOfJbig2AreInked)
        {
            // New delegates with the same target and method compare equal, so these removals
            // detach the handlers added earlier.
            if (!globalSegmentsOfJbig2AreInked)
            {
                jbig2File.ImageSaving -= new EventHandler<ImageSavingEventArgs>(jbig2File_RaiseImageSaving);
                jbig2File.ImageSaved -= new EventHandler<ImageSavedEventArgs>(jbig2File_RaiseImageSaved);
                jbig2File.ImageCollectionSavingProgress -= new EventHandler<ImageCollectionSavingProgressEventArgs>(jbig2File_RaiseCollectionProgress);
            }

            if (imageSavingProgress != null)
            {
                jbig2File.ImageSavingProgress -= imageSavingProgress;
            }
        }

        /// <summary>
        /// The cancel and suppress results from this encoder's listeners are copied back so that
        /// the file honors them for the image.
        /// </summary>
        void jbig2File_RaiseImageSaving(object sender, ImageSavingEventArgs e)
        {
            // RaiseImageSaving event
            bool cancel;
            bool suppress;
            RaiseImageSavingEvent(e.Image, out cancel, out suppress);
            e.Cancel = cancel;
            e.Suppress = suppress;
        }

        void jbig2File_RaiseImageSaved(object sender, ImageSavedEventArgs e)
        {
            // RaiseImageSaved event
            RaiseImageSavedEvent(e.Image);
        }

        /// <summary>
        /// File progress is passed through unchanged to this encoder's collection listeners.
        /// </summary>
        void jbig2File_RaiseCollectionProgress(object sender, ImageCollectionSavingProgressEventArgs e)
        {
            // RaiseImageCollectionProgress event
            OnImageCollectionProgress(e);
        }

        #endregion

    }
}

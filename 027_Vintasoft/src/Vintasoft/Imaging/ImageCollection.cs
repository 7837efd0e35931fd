using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Utils;

using ColorConversion;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Represents a collection of VintasoftImage-objects.
    /// </summary>
    public sealed class ImageCollection : CollectionBase, IDisposable
    {

        #region Fields

        /// <summary>
        /// Thread of images saving.
        /// </summary>
        Thread saveThread;

        /// <summary>
        /// Start information for thread of images saving.
        /// </summary>
        ParameterizedThreadStart saveThreadStart;

        /// <summary>
        /// Stream for save operation.
        /// </summary>
        /// <see cref="ImageCollection.SaveAsync(string, EncoderBase)"/>
        Stream streamToSave;

        /// <summary>
        /// Determines that closing the stream is needed.
        /// </summary>
        /// <see cref="ImageCollection.SaveAsync(string, EncoderBase)"/>
        bool streamShouldBeClosed;

        /// <summary>
        /// Determines whether images collection is saved.
        /// </summary>
        bool isImageCollectionSaved = true;

        /// <summary>
        /// Null-references counter.
        /// </summary>
        int nullRefCounter;

        /// <summary>
        /// Determines that images collection is disposed.
        /// </summary>
        bool disposed;

        /// <summary>
        /// Synchronization object for removing a range of images.
        /// </summary>
        object removeRangeLock = new object();

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCollection"/> class.
        /// </summary>
        public ImageCollection()
        {
            // The thread delegate is built once and reused for every background save.
            this.saveThreadStart = new ParameterizedThreadStart(Thread_ImagesSaveDispose);
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Releases the unmanaged resources that are used by ImageCollection, and optionally releases the managed 
        /// resources.
        /// </summary>
        ~ImageCollection()
        {
            this.ImageCollection_Dispose(false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="VintasoftImage"/> object that is in the specified index.
        /// </summary>
        public VintasoftImage this[int index]
        {
            get
            {
                // Only the indexer checks disposal. Other members still work on the cleared list.
                if (disposed)
                    throw new ObjectDisposedException(this.ToString());
                return ((VintasoftImage)(List[index]));
            }
        }

        /// <summary>
        /// Gets or sets the null-references counter.
        /// </summary>
        internal int NullRefCounter
        {
            get { return nullRefCounter; }
            set { nullRefCounter = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ImageCollection"/> object is disposed.
        /// </summary>
        /// <value><b>True</b> if this object is disposed; otherwise, <b>False</b>.</value>
        public bool IsDisposed
        {
            get { return disposed; }
        }

        #endregion

        #region Methods


        #region PUBLIC

        /// <summary>
        /// Gets the index of the <see cref="VintasoftImage"/> object in the
        /// <see cref="ImageCollection"/> collection.
        /// </summary>
        /// <param name="value">The <see cref="VintasoftImage"/> object to find.</param>
        /// <returns>
        /// The zero-based index of the <see cref="VintasoftImage"/> object in the <see cref="ImageCollection"/> collection.
        /// </returns>
        public int IndexOf(VintasoftImage value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Adds a <see cref="VintasoftImage"/> object to the end of the <see cref="ImageCollection"/> collection.
        /// </summary>
        /// <param name="image">The <see cref="VintasoftImage"/> object to be added to the end of the
        /// <see cref="ImageCollection"/> collection. The image should be initialized.</param>
        /// <returns>The <see cref="ImageCollection"/> index at which the image has been added.</returns>
        public int Add(VintasoftImage image)
        {
            Insert(Count, image);
            // This returns the first position of the image. If the same image was already in the
            // collection, that is its earlier index, not Count - 1.
            return IndexOf(image);
        }

        /// <summary>
        /// Adds the elements of <see cref="VintasoftImage"/> array to the end of the <see cref="ImageCollection"/> collection.
        /// </summary>
        /// <param name="images">Array of the <see cref="VintasoftImage"/> object, 
        /// which should be added to the collection.</param>
        public void AddRange(VintasoftImage[] images)
        {
            InsertRange(Count, images);
        }

        /// <summary>
        /// Adds images to the end of the <see cref="ImageCollection"/> collection, using image file.
        /// </summary>
        /// <param name="filename">The image file.</param>
        /// <remarks>
        ///  Image file content will be cached in memory and file will be closed.
        /// </remarks>
        public void Add(string filename)
        {
            Insert(Count, filename);
        }

        /// <summary>
        /// Adds images to the end of the <see cref="ImageCollection"/> collection, using image file.
        /// </summary>
        /// <param name="filename">The image file.</param>
        /// <param name="readonlyMode"><b>True</b> - image file will be opened in read-only mode,
        /// which means that image file cannot be modified;
        /// <b>False</b> - image file will be opened in write mode.</param>
        /// <remarks>
        ///  The <paramref name="readonlyMode"/> parameter has sense while image saving:
        /// <list type="bullet">
        ///  <item>if image file is opened in read-only mode, then image file will be automatically copied to a selected file destination while saving images in other file; 
        ///  the changes will not be saved to initial file, the file will stay unchanged;</item>
        ///  <item>if image file is opened in write mode, then the changes will be saved to initial file while saving.</item></list>
        /// </remarks>
        /// <example>
        /// A C# code snippet is the following:
        /// <code>
        /// ImageCollection imageCollection = new ImageCollection();
        /// // Fill the image collection with images, if the image file will be opened in the read-only mode
        /// imageCollection.Add("test.tif", true);
        /// // Save the image collection to other file
        /// imageCollection.SaveSync("test2.tif");
        /// // If the image file is opened in the read-only mode, the changes will not be saved to the opened image file.
        /// imageCollection.SaveSync("test.tif");
        /// </code>
        /// A C# code snippet is the following:
        /// <code>
        /// // Fill the image collection with images, if the image file will be opened in the write mode
        /// imageCollection.Add("test.tif", false);
        /// // Save the image collection in the other file
        /// imageCollection.SaveSync("test2.tif");
        /// // If the image file is opened in the write mode, the changes will be saved to the opened image file.
        /// imageCollection.SaveSync("test.tif");
        /// </code>
        /// </example>
        public void Add(string filename, bool readonlyMode)
        {
            Insert(Count, filename, readonlyMode);
        }

        /// <summary>
        /// Adds images to the end of the <see cref="ImageCollection"/> collection, using the specified stream object.
        /// </summary>
        /// <param name="stream">The stream with image content.</param>
        /// <remarks>
        /// Image file content will be cached in memory and stream will be closed.
        /// </remarks>
        public void Add(Stream stream)
        {
            Insert(Count, stream);
        }

        /// <summary>
        /// Adds images to the end of the <see cref="ImageCollection"/> collection, using the specified stream object.
        /// </summary>
        /// <param name="stream">The stream with image content.</param>
        /// <param name="closeStreamAfterUse">
        /// <b>True</b> - image data will be cached in memory while stream opened and stream closed after use;
        /// <b>False</b> - stream must be opened while VintasoftImage object live, stream will not be closed.
        /// </param>
        /// <remarks>
        ///  The 'closeStreamAfterUse' parameter has sense only for streams, which can
        /// be closed.<br/>
        /// <b>Default</b> value of 'closeStreamAfterUse' parameter is <b>false</b>, which means that
        /// decoders will not close the stream. So if such streams are used in VintasoftImage constructors,
        /// the stream must be opened while VintasoftImage object is used,
        /// the stream must not be opened anywhere else.<br/>
        /// If 'closeStreamAfterUse' parameter value is <b>true</b>, then decoders
        /// can close this stream after use. In this case the stream can be opened and closed
        /// in other place. If the source file of the stream is modified, this changes will appear
        /// in VintasoftImage object.
        /// </remarks>
        /// <example>
        /// A C# example is the following:
        /// <code>
        /// // Create image collection
        /// ImageCollection imageCollection = new ImageCollection();
        /// // Open image stream
        /// FileStream stream = new FileStream("test.tif", FileMode.Open, FileAccess.ReadWrite);
        /// // Add image to the image collection, the image source stream will not be closed after use
        /// imageCollection.Add(stream);
        /// // Save the image collection to other file
        /// imageCollection.SaveSync("test2.tif");
        /// // Close the original image stream
        /// stream.Close();
        /// </code>
        /// VB.NET example is the following:
        /// <code>
        /// 'Create image collection
        /// Dim imageCollection as ImageCollection = New ImageCollection()
        /// 'Open image stream
        /// Dim stream as FileStream = new FileStream("test.tif", FileMode.Open, FileAccess.ReadWrite)
        /// 'Add image to the image collection, the image source stream will not be closed after use
        /// imageCollection.Add(stream, False)
        /// 'Save the image collection to other file
        /// imageCollection.SaveSync("test2.tif");
        /// 'Close the original image stream
        /// stream.Close()
        /// </code>
        /// </example>
        public void Add(Stream stream, bool closeStreamAfterUse)
        {
            Insert(Count, stream, closeStreamAfterUse);
        }

        /// <summary>
        /// Adds the specified System.Drawing.Image-object to the end of the <see cref="ImageCollection"/>
        /// collection.
        /// </summary>
        /// <param name="image">An image which will be used to create 
        /// <see cref="VintasoftImage"/> object. The image should be initialized.</param>
        /// <param name="disposeImageAfterUse">True - the source System.Drawing.Image will be
        /// disposed after VintasoftImage object creation; false - the source System.Drawing.Image
        /// will not be disposed.</param>
        public void Add(System.Drawing.Image image, bool disposeImageAfterUse)
        {
            Insert(Count, image, disposeImageAfterUse);
        }

        /// <summary>
        /// Inserts a <see cref="VintasoftImage"/> object into the <see cref="ImageCollection" />
        /// collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which the image should be inserted.</param>
        /// <param name="image">The <see cref="VintasoftImage"/> object to insert. 
        /// The image should be initialized.</param>
        public void Insert(int index, VintasoftImage image)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");
            if (image == null)
                throw new ArgumentNullException("image");

            // Changing is raised before the insert and outside the lock, so handlers can inspect
            // the collection in its old state. A handler that throws stops the insert.
            ImageCollectionChangeEventArgs e = new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.AddImages, new VintasoftImage[] { image });
            OnImageCollectionChanging(e);

            lock (this)
            {
                // The lock only covers the list change. Checks and events sit outside it, so a
                // concurrent change can still make the index invalid by this point.
                List.Insert(index, image);
            }

            ImageCollectionChangeEventArgs e2 = new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.AddImages, new VintasoftImage[] { image });
            OnImageCollectionChanged(e2);
        }

        /// <summary>
        /// Inserts some <see cref="VintasoftImage"/> object into the
        /// <see cref="ImageCollection" /> collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which images should be inserted.</param>
        /// <param name="images">The <see cref="VintasoftImage"/> objects to insert. 
        /// The images should be initialized.</param>
        public void InsertRange(int index, VintasoftImage[] images)
        {
            if ((index < 0) || (index > Count))
            {
                throw new ArgumentOutOfRangeException("index");
            }
            else if (images == null)
            {
                throw new ArgumentNullException("images");
            }
            else if (images.Length == 0)
            {
                // An empty array is a no-op and raises no events.
                return;
            }
            OnImageCollectionChanging(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.AddImages, images));

            lock (this)
            {
                // InnerList skips CollectionBase's OnInsert hooks, so nothing else runs while the
                // lock is held.
                InnerList.InsertRange(index, images);
            }

            OnImageCollectionChanged(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.AddImages, images));
        }

        /// <summary>
        /// Inserts some images into the <see cref="ImageCollection" /> collection at the specified index, using image file.
        /// </summary>
        /// <param name="index">The zero-based index at which images should be inserted.</param>
        /// <param name="filename">The image file.</param>
        /// <remarks>
        ///  Image file content will be cached in memory and file will be closed.
        /// </remarks>
        public void Insert(int index, string filename)
        {
            // Filename inserts default to read-only mode, so the source file is not written by
            // later saves.
            Insert(index, filename, true);
        }

        /// <summary>
        /// Inserts some images into the <see cref="ImageCollection" /> collection at the specified index, using image file.
        /// </summary>
        /// <param name="index">The zero-based index at which images should be inserted.</param>
        /// <param name="filename">The image file.</param>
        /// <param name="readonlyMode"><b>True</b> - image file will be opened in read-only mode,
        /// which means that image file cannot be modified;
        /// <b>False</b> - image file will be opened in write mode.</param>
        /// <remarks>
        ///  The <paramref name="readonlyMode"/> parameter has sense while image saving:
        /// <list type="bullet">
        ///  <item>if image file is opened in read-only mode, then image file will be automatically copied to a selected file destination while saving images in other file; 
        ///  the changes will not be saved to initial file, the file will stay unchanged;</item>
        ///  <item>if image file is opened in write mode, then the changes will be saved to initial file while saving.</item></list>
        /// </remarks>
        /// <example>
        /// A C# code snippet is the following:
        /// <code>
        /// ImageCollection imageCollection = new ImageCollection();
        /// // Fill the image collection with images, if the image file will be opened in the read-only mode
        /// imageCollection.Add("test.tif", true);
        /// // Save the image collection to other file
        /// imageCollection.SaveSync("test2.tif");
        /// // If the image file is opened in the read-only mode, the changes will not be saved to the opened image file.
        /// imageCollection.SaveSync("test.tif");
        /// </code>
        /// A C# code snippet is the following:
        /// <code>
        /// // Fill the image collection with images, if the image file will be opened in the write mode
        /// imageCollection.Add("test.tif", false);
        /// // Save the image collection in the other file
        /// imageCollection.SaveSync("test2.tif");
        /// // If the image file is opened in the write mode, the changes will be saved to the opened image file.
        /// imageCollection.SaveSync("test.tif");
        /// </code>
        /// </example>
        public void Insert(int index, string filename, bool readonlyMode)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");
            else if (filename == null)
                throw new ArgumentNullException("filename");

            DecoderFactory decoderFactory = this.CreateDecoderFactory(filename, readonlyMode);

            InsertImages(index, decoderFactory);
        }

        /// <summary>
        /// Inserts some images into the <see cref="ImageCollection" /> collection at the specified index, using the specified stream object.
        /// </summary>
        /// <param name="index">The zero-based index at which images should be inserted.</param>
        /// <param name="stream">The stream with image content.</param>
        /// <remarks>
        /// Image file content will be cached in memory and stream will be closed.
        /// </remarks>
        public void Insert(int index, Stream stream)
        {
            // This passes false for closeStreamAfterUse, so the caller keeps the stream open for
            // as long as its images are used.
            Insert(index, stream, false);
        }

        /// <summary>
        /// Inserts some images into the <see cref="ImageCollection" /> collection at the specified index, using the specified stream object.
        /// </summary>
        /// <param name="index">The zero-based index at which images should be inserted.</param>
        /// <param name="stream">The stream with image content.</param>
        /// <param name="closeStreamAfterUse">
        /// <b>True</b> - image data will be cached in memory while stream opened and stream closed after use;
        /// <b>False</b> - stream must be opened while VintasoftImage object live, stream will not be closed.
        /// </param>
        /// <remarks>
        ///  The 'closeStreamAfterUse' parameter has sense only for streams, which can
        /// be closed.<br/>
        /// <b>Default</b> value of 'closeStreamAfterUse' parameter is <b>false</b>, which means that
        /// decoders will not close the stream. So if such streams are used in VintasoftImage constructors,
        /// the stream must be opened while VintasoftImage object is used,
        /// the stream must not be opened anywhere else.<br/>
        /// If 'closeStreamAfterUse' parameter value is <b>true</b>, then decoders
        /// can close this stream after use. In this case the stream can be opened and closed
        /// in other place. If the source file of the stream is modified, this changes will appear
        /// in VintasoftImage object.
        /// </remarks>
        /// <example>
        /// A C# example is the following:
        /// <code>
        /// // Create image collection
        /// ImageCollection imageCollection = new ImageCollection();
        /// // Open image stream
        /// FileStream stream = new FileStream("test.tif", FileMode.Open, FileAccess.ReadWrite);
        /// // Add image to the image collection, the image source stream will not be closed after use
        /// imageCollection.Add(stream);
        /// // Save the image collection to other file
        /// imageCollection.SaveSync("test2.tif");
        /// // Close the original image stream
        /// stream.Close();
        /// </code>
        /// VB.NET example is the following:
        /// <code>
        /// 'Create image collection
        /// Dim imageCollection as ImageCollection = New ImageCollection()
        /// 'Open image stream
        /// Dim stream as FileStream = new FileStream("test.tif", FileMode.Open, FileAccess.ReadWrite)
        /// 'Add image to the image collection, the image source stream will not be closed after use
        /// imageCollection.Add(stream, False)
        /// 'Save the image collection to other file
        /// imageCollection.SaveSync("test2.tif");
        /// 'Close the original image stream
        /// stream.Close()
        /// </code>
        /// </example>
        public void Insert(int index, Stream stream, bool closeStreamAfterUse)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");
            else if (stream == null)
                throw new ArgumentNullException("stream");
            else if (stream.Length == 0)
                throw new ArgumentOutOfRangeException("stream", "Stream length is 0.");

            DecoderFactory decoderFactory = this.CreateDecoderFactory(stream, closeStreamAfterUse);

            InsertImages(index, decoderFactory);
        }

        /// <summary>
        /// Inserts the specified System.Drawing.Image-object to the <see cref="ImageCollection"/> collection.
        /// </summary>
        /// <param name="index">The zero-based index at which image should be inserted.</param>
        /// <param name="image">An image which will be used to create 
        /// <see cref="VintasoftImage"/> object.</param>
        /// <param name="disposeImageAfterUse">True - the source System.Drawing.Image will be
        /// disposed after VintasoftImage object creation; false - the source System.Drawing.Image
        /// will not be disposed.</param>
        public void Insert(int index, System.Drawing.Image image, bool disposeImageAfterUse)
        {
            // Only the lower bound is checked here. An index above Count is rejected later by
            // InsertRange, after the frames have already been decoded.
            if (index < 0)
                throw new ArgumentOutOfRangeException("index");
            if (image == null)
                throw new ArgumentNullException("image");
            
            // decode all images from image
            GdiBitmapAdapter[] bitmaps = GdiBitmapAdapter.FromImageFrames(image, disposeImageAfterUse);

            // convert bitmaps to VintasoftImages
            VintasoftImage[] images = new VintasoftImage[bitmaps.Length];
            for (int i = 0; i < bitmaps.Length; i++)
                images[i] = new VintasoftImage(bitmaps[i], true);

            InsertRange(index, images);
        }

        /// <summary>
        /// Save the <see cref="ImageCollection" /> to specified file, using the encoder, which is specified before saving.
        /// </summary>
        /// <param name="filename">The image file.</param>
        /// <remarks>
        /// The <see cref="ImageCollection"/>' items are encoded with the encoder which is chosen
        /// using the filename extension. The saving process is performed synchronously, and saving progress is rised in the
        /// current thread. 
        /// The encoder, which is used for saving, can be defined by calling SaveSync(String, EncoderBase) overloaded method.
        /// </remarks>
        public void SaveSync(string filename)
        {
            SaveSync(filename, true);
        }

        /// <summary>
        /// Save the <see cref="ImageCollection" /> to specified file, using the encoder, which is specified before saving.
        /// </summary>
        /// <param name="filename">The image file.</param>
        /// <param name="createNewFile">If it is true then if file exists it will be erased else the data will be appended to the file. 
        /// Ignored if EncoderBase is not MultipageEncoderBase.</param>
        /// <remarks>
        /// The <see cref="ImageCollection"/>' items are encoded with the encoder which is chosen
        /// using the filename extension. The saving process is performed synchronously.
        /// </remarks>
        public void SaveSync(string filename, bool createNewFile)
        {
            if (Count == 0)
                throw new InvalidOperationException("ImageCollection doesn't contain any images.");
            else if (filename == null)
                throw new ArgumentNullException("filename");
            else if (streamToSave != null)
                throw new InvalidOperationException("Cannot run second saving thread.");
            
            // The encoder is chosen from the filename extension. It is created here, so the
            // private overload is told to dispose it.
            EncoderBase encoder = AvailableEncoders.CreateEncoder(filename);
            if (encoder == null)
                throw new EncoderException("Can not find encoder for saving image.");
            // CreateNewFile only applies to multipage encoders. For other encoders the flag is
            // dropped and the file is truncated.
            if (encoder is MultipageEncoderBase)
                ((MultipageEncoderBase)encoder).CreateNewFile = createNewFile;
            SaveSync(filename, encoder, true);
        }

        /// <summary>
        /// Save the <see cref="ImageCollection" /> to specified file, using the specified encoder.
        /// </summary>
        /// <param name="filename">The image file.</param>
        /// <param name="encoder">The encoder, which is used for saving the collection.</param>
        /// <remarks>
        /// The saving process is performed synchronously.
        /// Encoder should implement IMultipageEncoder interface and 
        /// IMultipageEncoder.CanSaveMultipageImage property should be set to true if encoder capable to save
        /// multipage images otherwise exeption will be thrown.
        /// </remarks>
        public void SaveSync(string filename, EncoderBase encoder)
        {
            SaveSync(filename, encoder, false);
        }

        /// <summary>
        /// Save the <see cref="ImageCollection" /> to specified stream, using the specified encoder.
        /// </summary>
        /// <param name="stream">The image stream.</param>
        /// <param name="encoder">The encoder, which is used for saving the collection.</param>
        /// <remarks>
        /// The saving process is performed synchronously.
        /// Encoder should implement IMultipageEncoder interface and 
        /// IMultipageEncoder.CanSaveMultipageImage property should be set to true if encoder capable to save
        /// multipage images otherwise exeption will be thrown.
        /// </remarks>
        public void SaveSync(Stream stream, EncoderBase encoder)
        {
            if (Count == 0)
                throw new InvalidOperationException("ImageCollection doesn't contain any images.");
            else if (stream == null)
                throw new ArgumentNullException("stream");
            
            // The encoder check comes before the running-save check. This stream overload does not
            // dispose the encoder or close the stream.
            IsMultipageImagesEncoder(encoder);
            if (streamToSave != null)
                throw new InvalidOperationException("Cannot run second saving thread.");

            try
            {
                Save(encoder, stream);
            }
            finally
            {
                // The stream is not released here. It belongs to the caller.
                OnImageCollectionSavingFinished(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Save the <see cref="ImageCollection" /> to specified file, using the encoder, which is specified before saving.
        /// </summary>
        /// <param name="filename">The image file.</param>
        /// <remarks>
        /// The <see cref="ImageCollection"/>' items are encoded with the encoder which is chosen
        /// using the filename extension. The saving process is performed in other thread.
        /// Events InageCollectionSaving, InageCollectionSaveProgress, InageCollectionSaveFinished are raised in the
        /// current thread, events ImageSaveStarting, ImageSaveProgress, ImageSaveFinished are raised in the
        /// save thread. The encoder, which is used for saving, can be defined by calling SaveAsync(String, EncoderBase) overloaded method.
        /// </remarks>
        public void SaveAsync(string filename)
        {
            SaveAsync(filename, true);
        }

        /// <summary>
        /// Save the <see cref="ImageCollection" /> to specified file, using the encoder, which is specified before saving.
        /// </summary>
        /// <param name="filename">The image file.</param>
        /// <param name="createNewFile">If it is true then if file exists it will be erased else the data will be appended to the file. 
        /// Ignored if EncoderBase is not MultipageEncoderBase.</param>
        /// <remarks>
        /// The <see cref="ImageCollection"/>' items are encoded with the encoder which is chosen
        /// using the filename extension. The saving process is performed in other thread.
        /// Events InageCollectionSaving, InageCollectionSaveProgress, InageCollectionSaveFinished are raised in the
        /// current thread, events ImageSaveStarting, ImageSaveProgress, ImageSaveFinished are raised in the
        /// save thread.</remarks>
        public void SaveAsync(string filename, bool createNewFile)
        {
            if (Count == 0)
                throw new InvalidOperationException("ImageCollection doesn't contain any images.");
            else if (filename == null)
                throw new ArgumentNullException("filename");
            else if (streamToSave != null)
                throw new InvalidOperationException("Cannot run second saving thread.");
            
            EncoderBase encoder = AvailableEncoders.CreateEncoder(filename);
            if (encoder == null)
                throw new EncoderException("Can not find encoder for saving image.");
            if (encoder is MultipageEncoderBase)
                ((MultipageEncoderBase)encoder).CreateNewFile = createNewFile;
            SaveAsync(filename, encoder, true);
        }

        /// <summary>
        /// Save the <see cref="ImageCollection" /> to specified file, using the specified encoder.
        /// </summary>
        /// <param name="filename">The image file.</param>
        /// <param name="encoder">The encoder, which is used for saving the collection.</param>
        /// <remarks>
        /// The saving process is performed in other thread.
        /// Events InageCollectionSaving, InageCollectionSaveProgress, InageCollectionSaveFinished are raised in the
        /// current thread, events ImageSaveStarting, ImageSaveProgress, ImageSaveFinished are raised in the
        /// save thread.
        /// Encoder should implement IMultipageEncoder interface and 
        /// IMultipageEncoder.CanSaveMultipageImage property should be set to true if encoder capable to save
        /// multipage images otherwise exeption will be thrown.
        /// </remarks>
        public void SaveAsync(string filename, EncoderBase encoder)
        {
            SaveAsync(filename, encoder, false);
        }

        /// <summary>
        /// Save the <see cref="ImageCollection" /> to specified stream, using the specified encoder.
        /// </summary>
        /// <param name="stream">The image stream.</param>
        /// <param name="encoder">The encoder, which is used for saving the collection.</param>
        /// <remarks>
        /// The saving process is performed in other thread.
        /// Events InageCollectionSaving, InageCollectionSaveProgress, InageCollectionSaveFinished are raised in the
        /// current thread, events ImageSaveStarting, ImageSaveProgress, ImageSaveFinished are raised in the
        /// save thread.
        /// Encoder should implement IMultipageEncoder interface and 
        /// IMultipageEncoder.CanSaveMultipageImage property should be set to true if encoder capable to save
        /// multipage images otherwise exeption will be thrown.
        /// </remarks>
        public void SaveAsync(Stream stream, EncoderBase encoder)
        {
            if (Count == 0)
                throw new InvalidOperationException("ImageCollection doesn't contain any images.");
            else if (stream == null)
                throw new ArgumentNullException("stream");
            else if (encoder == null)
                throw new ArgumentNullException("encoder");
            else if (streamToSave != null)
                throw new InvalidOperationException("Cannot run second saving thread.");
            
            // false means the caller's encoder is not disposed. streamShouldBeClosed stays as it
            // was, so the caller's stream is not released when the thread ends.
            SaveAsync(encoder, stream, false);
        }

        /// <summary>
        /// Clears the images collection.
        /// </summary>
        public void Clear()
        {
            ClearInternal(true);
        }

        /// <summary>
        /// Clears the collection and free resources allocated by items.
        /// </summary>
        public void ClearAndDisposeItems()
        {
            // The items are captured before Clear empties the list, so they can be disposed
            // afterwards. Handlers of the Clear events therefore still see live images.
            VintasoftImage[] images = ToArray();
            
            Clear();

            foreach (VintasoftImage image in images)
            {
                if (image != null)
                    image.Dispose();
            }
        }

        /// <summary>
        /// Clears the cache of images.
        /// </summary>
        /// <remarks>
        /// Clears the cache of each VintasoftImage object in collection.
        /// </remarks>
        /// <seealso cref="M:Vintasoft.Imaging.VintasoftImage.ClearCache()"/>
        public void ClearCache()
        {
            for (int i = 0; i < Count; i++)
            {
                // The indexer can throw once the collection is disposed. Null or already disposed
                // items are skipped.
                VintasoftImage image = this[i];
                if (image != null && !image.IsDisposed)
                    image.ClearCache();
            }
        }

        /// <summary>
        /// Removes the <see cref="ImageCollection"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            if ((index < 0) || (index >= Count))
                throw new ArgumentOutOfRangeException("index");

            // The removed image is captured before removal, so both events report the same item.
            VintasoftImage[] images = { this[index] };

            OnImageCollectionChanging(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.RemoveImages, images));

            lock (this)
            {
                // The collection may have shrunk between the range check and taking the lock. In
                // that case the method returns without raising Changed, even though Changing was
                // already raised.
                if (index >= List.Count)
                    return;
                List.RemoveAt(index);
            }

            OnImageCollectionChanged(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.RemoveImages, images));
        }

        /// <summary>
        /// Removes the specified <see cref="VintasoftImage"/> object from the
        /// <see cref="ImageCollection"/> collection.
        /// </summary>
        public void Remove(VintasoftImage image)
        {
            int index = IndexOf(image);
            if (index == -1)
                throw new ArgumentException("Image is not in collection.");
            RemoveAt(index);
        }

        /// <summary>
        /// Removes the <see cref="ImageCollection"/> items at the specified indices.
        /// </summary>
        /// <param name="indices">The zero-based indices of the items to remove.</param>
        public void RemoveRange(int[] indices)
        {
            lock (removeRangeLock)
            {
                // removeRangeLock keeps RemoveRange calls in series, so one range's
                // Changing/Changed pair is never mixed with another. The inner lock (this) is held
                // only for short steps, so event handlers run outside it.
                VintasoftImage[] images = null;
                lock (this)
                {
                    int count = this.Count;
                    int removeCount = 0;
                    for (int i = 0; i < indices.Length; i++)
                    {
                        // Indexes at or past Count are skipped rather than rejected. A negative
                        // index is not filtered and throws from the indexer.
                        if (indices[i] < count)
                            removeCount++;
                    }
                    // If no index is valid, nothing is raised and nothing changes.
                    if (removeCount == 0)
                        return;

                    images = new VintasoftImage[removeCount];
                    int imageIndex = 0;
                    for (int i = 0; i < indices.Length; i++)
                    {
                        if (indices[i] < count)
                            images[imageIndex++] = this[indices[i]];
                    }
                }

                OnImageCollectionChanging(new ImageCollectionChangeEventArgs(
                    ImageCollectionChangeAction.RemoveImages, images));

                // Removal is done by item, not by index, so earlier removals do not shift later
                // targets. An image another thread has already removed is skipped. With duplicate
                // indexes, an image found twice is removed only once, though it appears twice in
                // the event.
                for (int i = 0; i < images.Length; i++)
                {
                    VintasoftImage image = images[i];
                    lock (this)
                    {
                        int index = List.IndexOf(image);
                        if (index >= 0)
                            List.RemoveAt(index);
                    }
                }

                OnImageCollectionChanged(new ImageCollectionChangeEventArgs(
                    ImageCollectionChangeAction.RemoveImages, images));
            }
        }

        /// <summary>
        /// Swaps the <see cref="VintasoftImage"/> objects at the specified indexes.
        /// </summary>
        /// <param name="firstIndex">The first index.</param>
        /// <param name="secondIndex">The second index.</param>
        public void Swap(int firstIndex, int secondIndex)
        {
            int count = Count - 1;
            if (firstIndex < 0 || firstIndex > count)
                throw new ArgumentOutOfRangeException("First index is out of range");
            if (secondIndex < 0 || secondIndex > count)
                throw new ArgumentOutOfRangeException("Second index is out of range");
            if (firstIndex == secondIndex)
                return;

            VintasoftImage image1 = this[firstIndex];
            VintasoftImage image2 = this[secondIndex];

            VintasoftImage[] images = new VintasoftImage[] { image1, image2 };
            OnImageCollectionChanging(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.SwapImages, images));

            lock (this)
            {
                int temp;
                // The two steps below assume firstIndex is the smaller index, so the indices are
                // ordered first. The images array keeps the caller's order for the events.
                if (firstIndex > secondIndex)
                {
                    temp = firstIndex;
                    firstIndex = secondIndex;
                    secondIndex = temp;
                }
                // Swap via insert and remove: the later item is inserted at the earlier index,
                // which shifts everything after it right by one, so the later item's old copy is
                // now at secondIndex + 1. Example: swapping 1 and 4 in [A,B,C,D,E] gives
                // [A,E,B,C,D,E], then removing index 5 gives [A,E,B,C,D].
                List.Insert(firstIndex, this[secondIndex]);
                List.RemoveAt(secondIndex + 1);
                // Adjacent indices are done after the first step: [A,B] becomes [B,A] at once.
                // Otherwise the earlier item now sits at firstIndex + 1 and must be moved to
                // secondIndex. Example: [A,E,B,C,D] inserting B at 5 gives [A,E,B,C,D,B], then
                // removing index 2 gives [A,E,C,D,B].
                if (secondIndex - firstIndex > 1)
                {
                    List.Insert(secondIndex + 1, this[firstIndex + 1]);
                    List.RemoveAt(firstIndex + 1);
                }
            }

            OnImageCollectionChanged(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.SwapImages, images));
        }

        /// <summary>
        /// Moves the <see cref="VintasoftImage"/> objects at the specified indexes to specified index.
        /// </summary>
        /// <param name="insertIndex">The index where <see cref="VintasoftImage"/> 
        /// objects will be moved.</param>
        /// <param name="indexes">The indexes of <see cref="VintasoftImage"/> objects 
        /// which should be moved.</param>
        public void MoveRange(int insertIndex, int[] indexes)
        {
            if (indexes.Length == 0)
                return;
            
            // Images are read before any removal. An index out of range throws here, before the
            // Changing event has been raised.
            VintasoftImage[] images = new VintasoftImage[indexes.Length];
            for (int i = 0; i < indexes.Length; i++)
                images[i] = this[indexes[i]];
            OnImageCollectionChanging(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.Reorder, this.ToArray()));

            // Indexes are sorted and removed from the highest down, so each removal leaves the
            // lower indexes still to be removed where they were. This sorts the caller's array in
            // place. The images were read before sorting, so they are inserted in the caller's
            // order.
            Array.Sort<int>(indexes);
            int insertPosShift = 0;
            for (int i = indexes.Length - 1; i >= 0; i--)
            {
                InnerList.RemoveAt(indexes[i]);
                // Every removed item at or before insertIndex moves the target one place left.
                // Example: removing 1 and 3 with insertIndex 4 gives a shift of 2, so the items go
                // in at 2.
                if (indexes[i] <= insertIndex)
                    insertPosShift++;
            }
            // The result is clamped at 0. Duplicate indexes are not checked, and this path takes
            // no lock, unlike the other edits.
            insertIndex = Math.Max(0, insertIndex - insertPosShift);
            InnerList.InsertRange(insertIndex, images);
            OnImageCollectionChanged(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.Reorder, this.ToArray()));
        }

        /// <summary>
        /// Creates the referenced collection of images and switches sources
        /// from <paramref name="sourceStream"/> to <paramref name="destStream"/>.
        /// </summary>
        /// <param name="sourceStream">The original stream.</param>
        /// <param name="destStream">The destination stream.</param>
        /// <returns>ImageCollection with referenced image objects.</returns>
        public ImageCollection CreateReferencedCollectionAndSwitchSources(Stream sourceStream,
            Stream destStream)
        {
            ImageCollection resultCollection = new ImageCollection();

            using (ImageCollection tempCollection = new ImageCollection())
            {
                tempCollection.Add(destStream);
                // Pages read from sourceStream are matched by PageIndex to pages decoded from
                // destStream. This assumes destStream holds the same pages in the same order, and
                // an index past its page count throws.
                foreach (VintasoftImage image in this)
                {
                    if (image.SourceInfo.Stream == sourceStream)
                    {
                        resultCollection.Add(new VintasoftImage(tempCollection[image.SourceInfo.PageIndex].SourceInfo));
                    }
                    else
                    {
                        resultCollection.Add(new VintasoftImage(image.SourceInfo));
                    }
                }
                // The temporary images are disposed before their collection. The new images only
                // take their SourceInfo.
                tempCollection.ClearAndDisposeItems();
            }
            return resultCollection;
        }

        /// <summary>
        /// Sets the rendering settings for all images in images collection.
        /// </summary>
        /// <param name="renderingSettings">Rendering settings.</param>
        public void SetRenderingSettings(RenderingSettings renderingSettings)
        {
            lock (this)
            {
                for (int i = 0; i < Count; i++)
                {
                    // Every image gets its own clone, so a later change to one image's settings
                    // does not reach the others.
                    this[i].RenderingSettings = (RenderingSettings)renderingSettings.Clone();
                }
            }
        }

        /// <summary>
        /// Sets the decoding settings (file-specific settings) for all images in images collection.
        /// </summary>
        /// <param name="decodingSettings">Decoding settings.</param>
        public void SetDecodingSettings(DecodingSettings decodingSettings)
        {
            // The same DecodingSettings instance is shared by all images. Null is accepted here.
            foreach (VintasoftImage image in ToArray())
                image.DecodingSettings = decodingSettings;
        }

        /// <summary>
        /// Sets the decoding settings (file-specific settings) properties in all images
        /// in collection, which does not use default decoding settings.
        /// </summary>
        /// <param name="decodingSettings">Decoding settings.</param>
        public void SetDecodingSettingsProperties(DecodingSettings decodingSettings)
        {
            if (decodingSettings == null)
                throw new ArgumentNullException("decodingSettings");

            VintasoftImage[] images = ToArray();
            for (int i = 0; i < images.Length; i++)
            {
                // Images without their own settings get a clone. Images with settings have those
                // settings updated in place, so objects shared between images change for all of
                // them.
                if (images[i].DecodingSettings == null)
                    images[i].DecodingSettings = (DecodingSettings)decodingSettings.Clone();
                else
                    decodingSettings.CopyTo(images[i].DecodingSettings);
            }
        }

        /// <summary>
        /// Returns the image collection as an array of VintasoftImages.
        /// </summary>
        /// <returns>An array of VintasoftImages.</returns>
        public VintasoftImage[] ToArray()
        {
            // Locking makes the copy consistent with Count. Without it, a concurrent insert could
            // make CopyTo overflow the array.
            lock (this)
            {
                VintasoftImage[] images = new VintasoftImage[Count];
                List.CopyTo(images, 0);
                return images;
            }
        }

        #endregion


        #region IDisposable members

        /// <summary>
        /// Disposes image collection.
        /// </summary>
        public void Dispose()
        {
            ImageCollection_Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// These locked helpers raise no change events. Callers are expected to raise them.
        /// </summary>
        internal void InsertRangeLocked(int index, VintasoftImage[] value)
        {
            lock (this)
            {
                InnerList.InsertRange(index, value);
            }
        }

        internal void RemoveLocked(VintasoftImage image)
        {
            lock (this)
            {
                List.Remove(image);
            }
        }
 
        internal void ClearInternal(bool failOnEdit)
        {
            lock (this)
            {
                // Clearing an empty collection raises no events and does not touch any running
                // save.
                if (List.Count == 0)
                    return;
            }

            // stop saving of images
            BreakSave();

            // notify that items in collection will be removed
            VintasoftImage[] oldImages = ToArray();
            // failOnEdit is passed through to handlers. The public Clear always passes true.
            OnImageCollectionChanging(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.Clear, failOnEdit, oldImages));

            // remove all images
            lock (this)
            {
                List.Clear();
            }

            // notify that items in collection are removed
            OnImageCollectionChanged(new ImageCollectionChangeEventArgs(
                ImageCollectionChangeAction.Clear, failOnEdit, oldImages));
        }


        internal void OnImageCollectionChanging(ImageCollectionChangeEventArgs e)
        {
            if (ImageCollectionChanging != null)
                ImageCollectionChanging(this, e);
        }
        internal void OnImageCollectionChanged(ImageCollectionChangeEventArgs e)
        {
            if (ImageCollectionChanged != null)
                ImageCollectionChanged(this, e);
        }

        #endregion


        #region PRIVATE

        DecoderFactory CreateDecoderFactory(string filename, bool readOnlyMode)
        {
            return new DecoderFactory(filename, readOnlyMode);
        }

        DecoderFactory CreateDecoderFactory(Stream stream, bool closeStreamAfterUse)
        {
            return new DecoderFactory(stream, closeStreamAfterUse);
        }

        void InsertImages(int index, DecoderFactory decoderFactory)
        {
            // One VintasoftImage is made per page, all sharing one decoder factory. A source with
            // zero pages inserts nothing, through InsertRange's empty case.
            int imagesCount = decoderFactory.GetPageCount();
            VintasoftImage[] images = new VintasoftImage[imagesCount];
            for (int i = 0; i < imagesCount; i++)
            {
                images[i] = new VintasoftImage(decoderFactory, i, RenderingSettings.Empty);
            }
            InsertRange(index, images);
        }


        void SubscribeToEncoderEvents(MultipageEncoderBase encoder)
        {
            encoder.ImageSaving += new EventHandler<ImageSavingEventArgs>(
                Image_Saving);

            encoder.ImageSaved += new EventHandler<ImageEventArgs>(
                Image_Saved);
        }

        void UnsubscribeFromEncoderEvents(MultipageEncoderBase encoder)
        {
            encoder.ImageSaving -= new EventHandler<ImageSavingEventArgs>(
                Image_Saving);

            encoder.ImageSaved -= new EventHandler<ImageEventArgs>(
                Image_Saved);
        }



        void SubscribeToImageEvents(VintasoftImage image)
        {
            image.Saving += new EventHandler<ImageSavingEventArgs>(
                Image_Saving);

            image.Saved += new EventHandler<ImageEventArgs>(
                Image_Saved);
        }

        void UnsubscribeFromImageEvents(VintasoftImage image)
        {
            image.Saving -= new EventHandler<ImageSavingEventArgs>(
                Image_Saving);

            image.Saved -= new EventHandler<ImageEventArgs>(
                Image_Saved);
        }

        void SaveSync(string filename, EncoderBase encoder, bool disposeEncoderAfterSave)
        {
            if (Count == 0)
                throw new InvalidOperationException("ImageCollection doesn't contain any images.");
            else if (filename == null)
                throw new ArgumentNullException("filename");

            IsMultipageImagesEncoder(encoder);
            if (streamToSave != null)
                throw new InvalidOperationException("Cannot run second saving thread.");

            bool createNewFile = true;
            if (encoder is MultipageEncoderBase)
                createNewFile = ((MultipageEncoderBase)encoder).CreateNewFile;
            

            // OpenOrCreate keeps the existing file contents. That is needed when the encoder
            // switches image sources to the target file, or when a multipage encoder appends.
            // Create truncates the file only for a fresh write with no source switch.
            FileMode fileMode = FileMode.OpenOrCreate;
            // if source of images should not be switched
            if (!encoder.SaveAndSwitchSource)
            {
                // setup file mode
                if (createNewFile)
                    fileMode = FileMode.Create;
            }
            
            // Streams come from and go back to SharedFileStreams, not a plain FileStream.
            // ReleaseStream in the finally always runs, even when Save throws.
            Stream stream = SharedFileStreams.CreateFileStreamForSaving(filename, fileMode,
                FileAccess.ReadWrite, false);

            try
            {
                Save(encoder, stream);
            }
            finally
            {
                // Only encoders this class created from the file extension are disposed. Encoders
                // passed in by the caller are left to the caller.
                if (disposeEncoderAfterSave)
                    encoder.Dispose();

                SharedFileStreams.ReleaseStream(stream);
                // SavingFinished is raised whether the save succeeded, was cancelled or threw.
                // Saved is raised only on success.
                OnImageCollectionSavingFinished(EventArgs.Empty);
            }
        }


        /// <summary>
        /// The name reads like a query, but this is a guard that throws. A single-page encoder is
        /// accepted only when the collection holds one image.
        /// </summary>
        void IsMultipageImagesEncoder(EncoderBase encoder)
        {
            if (encoder == null)
                throw new ArgumentNullException("encoder");
            else if (!(encoder is MultipageEncoderBase) && Count > 1)
                throw new InvalidOperationException("Images collection contains more than one image, so the encoder must be 'MultipageEncoderBase'.");
        }

        void SaveAsync(string filename, EncoderBase encoder, bool disposeEncoderAfterSave)
        {
            if (Count == 0)
                throw new InvalidOperationException("ImageCollection doesn't contain any images.");
            else if (filename == null)
                throw new ArgumentNullException("filename");

            IsMultipageImagesEncoder(encoder);
            if (streamToSave != null)
                throw new InvalidOperationException("Cannot run second saving thread.");

            bool createNewFile = true;
            if (encoder is MultipageEncoderBase)
                createNewFile = ((MultipageEncoderBase)encoder).CreateNewFile;


            FileMode fileMode = FileMode.OpenOrCreate;
            // if source of images should not be switched
            if (!encoder.SaveAndSwitchSource)
            {
                // setup file mode
                if (createNewFile)
                    fileMode = FileMode.Create;
            }
            
            if (saveThread != null && (
                    saveThread.ThreadState != System.Threading.ThreadState.Unstarted &&
                    saveThread.ThreadState != System.Threading.ThreadState.Stopped))
            {
                throw new ThreadStateException("Cannot run SaveThread in current state.");
            }

            // streamToSave is set before the thread starts, so a second save from the calling
            // thread is refused until the thread clears it.
            streamToSave = SharedFileStreams.CreateFileStreamForSaving(filename, fileMode,
                FileAccess.ReadWrite, false);
            streamShouldBeClosed = true;

            SaveAsync(encoder, streamToSave, disposeEncoderAfterSave);
        }


        void SaveAsync(EncoderBase encoder, Stream stream, bool disposeEncoderAfterSave)
        {
            IsMultipageImagesEncoder(encoder);

            // A new thread is only allowed when there is none yet or the last one has finished.
            // The streamToSave checks in the public methods do not cover a stream-based async save
            // that was started without a file.
            if (saveThread != null && (
                    saveThread.ThreadState != System.Threading.ThreadState.Unstarted &&
                    saveThread.ThreadState != System.Threading.ThreadState.Stopped))
            {
                throw new ThreadStateException("Cannot run SaveThread in current state.");
            }

            // The thread is a background thread, so an unfinished save does not keep the process
            // alive at exit.
            saveThread = new Thread(this.saveThreadStart);
            ImagingEnvironment.RegisterThread(saveThread);
            saveThread.IsBackground = true;
            // The job is passed as the start argument rather than through fields, so the thread
            // works on exactly the encoder and stream it was started with.
            saveThread.Start(new EncoderJob(encoder, stream, disposeEncoderAfterSave));
        }

        void Thread_ImagesSaveDispose(object info)
        {
            EncoderJob saveInfo = (EncoderJob)info;
            EncoderBase encoder = saveInfo.Encoder;
            Stream stream = saveInfo.Stream;

            try
            {
                // The inner try turns save failures into the ImageSavingException event, because
                // there is no caller on this thread to throw to. ThreadAbortException is caught on
                // purpose: it comes from BreakSave. The runtime raises it again when the catch
                // ends, so the outer finally still runs.
                try
                {
                    // This flag is what BreakSave checks. It is false only while Save runs on this
                    // thread.
                    isImageCollectionSaved = false;
                    Save(encoder, stream);
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception exception)
                {
                    OnExceptionRise(new ExceptionEventArgs(exception));
                }
            }
            finally
            {
                if (saveInfo.DisposeEncoder)
                    encoder.Dispose();
                
                isImageCollectionSaved = true;
                // The shared stream is released only when it was opened by the filename overload.
                // A caller's stream passed to SaveAsync(Stream, EncoderBase) is left open.
                // Clearing streamToSave afterwards is what lets the next save start.
                if (streamToSave != null && streamShouldBeClosed)
                    SharedFileStreams.ReleaseStream(streamToSave);
                streamToSave = null;
                OnImageCollectionSavingFinished(EventArgs.Empty);
            }

            // This runs after the finally block. When the thread is aborted, the rethrown abort
            // skips this unregister call.
            ImagingEnvironment.UnregisterThread(saveThread);
        }


        void Save(EncoderBase encoder, Stream stream)
        {
            // notify that collection will be saved
            ImageCollectionSavingEventArgs e = new ImageCollectionSavingEventArgs();
            // A handler can cancel the save by setting Cancel. Nothing is written then and Saved
            // is not raised, but the callers still raise SavingFinished.
            OnImageCollectionSaving(e);
            // if image collection saving must be canceled
            if (e.Cancel)
                return;

            // create the IProgressController, used in X...Encoder.SaveImage(...) methods
            IProgressController progressController = null;
            // if ImageSavingProgress or ImageCollectionSavingProgress event has a subscribers
            if (ImageCollectionSavingProgress != null || ImageSavingProgress != null)
            {
                // if collection contains one image
                if (Count == 1)
                    progressController = new SimpleProgressController(ProgressForOneImage);
                else
                {
                    // With several images, the collection-level progress comes from the
                    // controller. The second delegate carries per-image progress, but only when
                    // someone subscribes to ImageSavingProgress.
                    if (ImageSavingProgress != null)
                        progressController = new ProgressControllerWithDelegates(
                            BigImageSaveProgress, ImageSaveProgress);
                    else
                        progressController = new SimpleProgressController(BigImageSaveProgress);
                }
            }

            // if encoder supports saving of multipage images
            MultipageEncoderBase encoderSupportMultipage = encoder as MultipageEncoderBase;
            if (encoderSupportMultipage != null)
            {
                // Encoder events are forwarded only for the duration of this save. The finally
                // block unsubscribes, so a reused encoder does not keep calling into this
                // collection.
                SubscribeToEncoderEvents(encoderSupportMultipage);
                try
                {
                    if (encoderSupportMultipage.SaveImages(this, stream, progressController))
                        // rise events, that images was saved
                        OnImageCollectionSaved(EventArgs.Empty);
                }
                finally
                {
                    UnsubscribeFromEncoderEvents(encoderSupportMultipage);
                }
                return;
            }
            else
            {
                // if encoder not supports multipage images 
                VintasoftImage image = this[0];

                SubscribeToImageEvents(image);
                try
                {
                    if (encoder.SaveImage(image, stream, progressController))
                        // rise events, that images was saved
                        OnImageCollectionSaved(EventArgs.Empty);
                }
                finally
                {
                    UnsubscribeFromImageEvents(image);
                }
            }
        }

        /// <summary>
        /// occurs, when additional image progress is changed
        /// </summary>
        void ProgressForOneImage(object sender, ProgressEventArgs e)
        {
            // Per-image progress for the only image is raised first. If a handler cancels,
            // collection progress is skipped for that step.
            ImageCollection_FileSaveProgress(this[0], e);

            // if saving wasn't canceled
            if (!e.Cancel)
                ImageCollection_FileSaveProgress(e);
        }

        void BigImageSaveProgress(object sender, ProgressEventArgs e)
        {
            ImageCollection_FileSaveProgress(e);
        }

        void Image_Saving(object sender, ImageSavingEventArgs e)
        {
            OnImageSaving(e);
        }

        void ImageSaveProgress(object sender, ProgressEventArgs e)
        {
            // Progress from a sender other than a VintasoftImage is dropped, because the event's
            // sender is meant to be the image.
            if (sender is VintasoftImage)
                ImageCollection_FileSaveProgress((VintasoftImage)sender, e);
        }

        void Image_Saved(object sender, ImageEventArgs e)
        {
            OnImageSaved(e);
        }


        void OnImageCollectionSaving(ImageCollectionSavingEventArgs e)
        {
            if (ImageCollectionSaving != null)
                ImageCollectionSaving(this, e);
        }

        void OnImageSaving(ImageSavingEventArgs e)
        {
            if (ImageSaving != null)
                ImageSaving(this, e);
        }

        void ImageCollection_FileSaveProgress(VintasoftImage image, ProgressEventArgs e)
        {
            if (ImageSavingProgress != null)
                ImageSavingProgress(image, e);
        }

        void ImageCollection_FileSaveProgress(ProgressEventArgs e)
        {
            if (ImageCollectionSavingProgress != null)
                ImageCollectionSavingProgress(this, e);
        }


        void OnImageSaved(ImageEventArgs e)
        {
            if (ImageSaved != null)
                ImageSaved(this, e);
        }

        void OnImageCollectionSaved(EventArgs e)
        {
            if (ImageCollectionSaved != null)
                ImageCollectionSaved(this, e);
        }

        void OnImageCollectionSavingFinished(EventArgs e)
        {
            if (ImageCollectionSavingFinished != null)
                ImageCollectionSavingFinished(this, e);
        }

        void OnExceptionRise(ExceptionEventArgs e)
        {
            if (ImageSavingException != null)
                ImageSavingException(this, e);
        }


        void BreakSave()
        {
            // An abort is only attempted while a started thread is still inside a save. Unstarted
            // and Stopped threads, and a save that has already finished, are left alone.
            if (saveThread != null && saveThread.ThreadState != System.Threading.ThreadState.Unstarted &&
                !isImageCollectionSaved && saveThread.ThreadState != ThreadState.Stopped)
            {
                saveThread.Abort();

                // let aborted thread work itself till complete in any way
                while (!saveThread.Join(10))
                    if (saveThread.ThreadState == ThreadState.Stopped)
                        break;

                // This is set here as well as by the save thread, so a following Clear or Dispose
                // sees the save as finished even if the thread's finally did not get that far.
                isImageCollectionSaved = true;
            }
        }

        /// <summary>
        /// Release the unmanaged resources that are used by ImageCollection
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.</param>
        void ImageCollection_Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The finalizer path only sets the flag. Other objects may already be finalized
                // then, so the save thread and list are not touched.
                if (disposing)
                {
                    BreakSave();

                    // The images are detached but not disposed. Their owners must dispose them.
                    List.Clear();

                    GC.Collect();
                }
                disposed = true;
            }
        }

        #endregion

        #endregion


        #region Events

        /// <summary>
        /// Rised, when the collection state is changing.
        /// </summary>
        public event EventHandler<ImageCollectionChangeEventArgs> ImageCollectionChanging;

        /// <summary>
        /// Rised, when the collection state is changed.
        /// </summary>
        public event EventHandler<ImageCollectionChangeEventArgs> ImageCollectionChanged;

        /// <summary>
        /// Rised, when collection saving is started.
        /// </summary>
        public event EventHandler<ImageCollectionSavingEventArgs> ImageCollectionSaving;

        /// <summary>
        /// Rised, when images collection is saving.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ImageCollectionSavingProgress;

        /// <summary>
        /// Rised, when collection is saved.
        /// </summary>
        public event EventHandler ImageCollectionSaved;

        /// <summary>
        /// Rised, when collection saving is finished.
        /// </summary>
        public event EventHandler ImageCollectionSavingFinished;

        /// <summary>
        /// Rised, when some images are saving.
        /// </summary>
        public event EventHandler<ImageSavingEventArgs> ImageSaving;

        /// <summary>
        /// Rised, when single image is saving.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ImageSavingProgress;

        /// <summary>
        /// Rised, when some images are saved.
        /// </summary>
        public event EventHandler<ImageEventArgs> ImageSaved;

        /// <summary>
        /// Rised, when saving exception is occured.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> ImageSavingException;

        #endregion


        #region Nested types

        /// <summary>
        /// Information for thread of images saving.
        /// </summary>
        private struct EncoderJob
        {
            internal EncoderBase Encoder;
            internal Stream Stream;
            internal bool DisposeEncoder;

            internal EncoderJob(EncoderBase encoder, Stream stream, bool disposeEncoder)
            {
                Encoder = encoder;
                Stream = stream;
                DisposeEncoder = disposeEncoder;
            }
        }

        #endregion
    }
}

using Vintasoft.Twain;
using System;
using System.ComponentModel;
using System.IO;

using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// Image file.
    /// </summary>
    /// <typeparam name="T">The type of image page,
    /// which is used in image file.</typeparam>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]   
    public abstract class ImageFileBase<T> : IDisposable
        where T : ImagePage
    {

        /// <summary>
        /// Starts at 0 and changes only through SetIndex.
        /// </summary>
        private int _refCounter;

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this object is disposed.
        /// </summary>
        /// <value>
        /// <b>True</b> if this object is disposed; otherwise, <b>false</b>.
        /// </value>
        protected bool IsDisposed
        {
            get 
            { 
                // True once either Dispose() or the finalizer has run Dispose(bool).
                return _isDisposed; 
            }
        }

        private bool _isDisposed;

        /// <summary>
        /// Gets the image file source.
        /// </summary>
        /// <value>Image file source.</value>
        protected abstract ImageFileSource Source { get; }

        #endregion;
        
        #region Methods

        #region PUBLIC

        /// <summary>
        /// Saves the opened file back to the source file.
        /// </summary>
        public void SaveChanges()
        {
            // The cast picks the IProgressController overload, because a bare null would match the
            // delegate overload too and not compile.
            SaveChanges((IProgressController)null);
        }

        /// <summary>
        /// Saves the opened file back to the source file.
        /// </summary>
        /// <param name="progressDelegate">A delegate, which indicates progress.</param>
        public void SaveChanges(EventHandler<ProgressEventArgs> progressDelegate)
        {
            IProgressController progressController;
            // A null delegate becomes a null controller rather than a wrapper, so every abstract
            // overload must accept a null progressController meaning "no progress reporting".
            if (progressDelegate != null)
                progressController = new SimpleProgressController(progressDelegate);
            else
                progressController = null;
            SaveChanges(progressController);
        }

        /// <summary>
        /// Saves the opened file back to the source file.
        /// </summary>
        /// <param name="progressController">A object, which controls the progress of saving.</param>
        public abstract void SaveChanges(IProgressController progressController);

        /// <summary>
        /// Saves the opened file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to save image data to.</param>
        public void SaveChanges(string filename)
        {
            SaveChanges(filename, (IProgressController)null);
        }

        /// <summary>
        /// Saves the opened file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to save image data to.</param>
        /// <param name="progressDelegate">A delegate, which indicates progress.</param>
        public void SaveChanges(string filename, EventHandler<ProgressEventArgs> progressDelegate)
        {
            IProgressController progressController;
            if (progressDelegate != null)
                progressController = new SimpleProgressController(progressDelegate);
            else
                progressController = null;
            SaveChanges(filename, progressController);
        }

        /// <summary>
        /// Saves the opened file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to save image data to.</param>
        /// <param name="progressController">A object, which controls the progress of saving.</param>
        public abstract void SaveChanges(string filename, IProgressController progressController);

        /// <summary>
        /// Saves image data to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to save image data to.</param>
        public void SaveChanges(Stream stream)
        {
            SaveChanges(stream, (IProgressController)null);
        }

        /// <summary>
        /// Saves image data to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to save image data to.</param>
        /// <param name="progressDelegate">A delegate, which indicates the progress.</param>
        public void SaveChanges(Stream stream, EventHandler<ProgressEventArgs> progressDelegate)
        {
            IProgressController progressController;
            if(progressDelegate != null)
                progressController = new SimpleProgressController(progressDelegate);
            else
                progressController = null;
            SaveChanges(stream, progressController);
        }

        /// <summary>
        /// Saves image data to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to save image data to.</param>
        /// <param name="progressController">A object, which controls the progress of saving.</param>
        public abstract void SaveChanges(Stream stream, IProgressController progressController);

        /// <summary>
        /// Saves the image file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to save image data to.</param>
        public void Save(string filename)
        {
            Save(filename, (IProgressController)null);
        }

        /// <summary>
        /// Saves the image file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to save image data to.</param>
        /// <param name="progressDelegate">A delegate, which indicates progress.</param>
        public void Save(string filename, EventHandler<ProgressEventArgs> progressDelegate)
        {
            IProgressController progressController;
            if (progressDelegate != null)
                progressController = new SimpleProgressController(progressDelegate);
            else
                progressController = null;
            Save(filename, progressController);
        }

        /// <summary>
        /// Saves the image file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to save image data to.</param>
        /// <param name="progressController">A object, which controls the progress of saving.</param>
        public abstract void Save(string filename, IProgressController progressController);

        /// <summary>
        /// Saves image file to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to save image file to.</param>
        public void Save(Stream stream)
        {
            Save(stream, (IProgressController)null);
        }

        /// <summary>
        /// Saves image file to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to save image file to.</param>
        /// <param name="progressDelegate">A delegate, which indicates the progress.</param>
        public void Save(Stream stream, EventHandler<ProgressEventArgs> progressDelegate)
        {
            IProgressController progressController;
            if (progressDelegate != null)
                progressController = new SimpleProgressController(progressDelegate);
            else
                progressController = null;
            Save(stream, progressController);
        }

        /// <summary>
        /// Saves image file to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to save image file to.</param>
        /// <param name="progressController">A object, which controls the progress of saving.</param>
        public abstract void Save(Stream stream, IProgressController progressController);

        /// <summary>
        /// Packs the image file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to pack image data to.</param>
        public void Pack(string filename)
        {
            Pack(filename, (IProgressController)null);
        }

        /// <summary>
        /// Packs the image file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to pack image data to.</param>
        /// <param name="progressDelegate">A delegate, which indicates progress.</param>
        public void Pack(string filename, EventHandler<ProgressEventArgs> progressDelegate)
        {
            IProgressController progressController;
            if (progressDelegate != null)
                progressController = new SimpleProgressController(progressDelegate);
            else
                progressController = null;
            Pack(filename, progressController);
        }

        /// <summary>
        /// Packs the image file to the specified file.
        /// </summary>
        /// <param name="filename">The name of file to pack image data to.</param>
        /// <param name="progressController">A object, which controls the progress of packing.</param>
        public virtual void Pack(string filename, IProgressController progressController)
        {
            // Default for formats that cannot pack. The filename and delegate overloads route
            // here, so they throw NotSupportedException too unless a derived class overrides this
            // method.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Packs the image file to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to pack image file to.</param>
        public void Pack(Stream stream)
        {
            Pack(stream, (IProgressController)null);
        }

        /// <summary>
        /// Packs the image file to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to pack image file to.</param>
        /// <param name="progressDelegate">A delegate, which indicates the progress.</param>
        public void Pack(Stream stream, EventHandler<ProgressEventArgs> progressDelegate)
        {
            IProgressController progressController;
            if (progressDelegate != null)
                progressController = new SimpleProgressController(progressDelegate);
            else
                progressController = null;
            Pack(stream, progressController);
        }

        /// <summary>
        /// Packs the image file to the specified stream.
        /// </summary>
        /// <param name="stream">Stream to pack image file to.</param>
        /// <param name="progressController">A object, which controls the progress of packing.</param>
        public virtual void Pack(Stream stream, IProgressController progressController)
        {
             // Same default as the filename variant. The stream overloads throw unless a derived
             // class overrides this method.
             throw new NotSupportedException();
        }

        /// <summary>
        /// Releases all resources used by this IDisposable object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Called after Dispose(true) has finished, so the finalizer does not run
            // Dispose(false) for an object already cleaned up.
            GC.SuppressFinalize(this);
        }

        #endregion


        #region PROTECTED

        /// <summary>
        /// Parse current image file.
        /// </summary>
        protected abstract void Parse();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileBase{T}" /> class.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="mode">The file mode.</param>
        /// <param name="access">The file access.</param>
        protected ImageFileBase(string filename, FileMode mode, FileAccess access)
        {
            if (filename == null)
                throw new ArgumentNullException("filename");

            // Validates against the runtime type, so a derived class is checked through the
            // LicenseProvider attribute on this base. An invalid licence throws here, after the
            // argument check, so a null filename reports an argument error first.
            LicenseManager.Validate(this.GetType());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileBase&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="stream">A container of the open image file.</param>
        protected ImageFileBase(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            // Same licence check as the filename constructor, run only after a null stream has
            // been rejected.
            LicenseManager.Validate(this.GetType());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileBase&lt;T&gt;"/> class.
        /// </summary>
        protected ImageFileBase()
        {
            // Parameterless path: the licence is still validated, so no derived instance can be
            // built without passing this check.
            LicenseManager.Validate(this.GetType());
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops. The flag is set even on the finalizer path, so
            // a later explicit Dispose will not close the source either.
            if (!_isDisposed)
            {
                // Source is touched only on explicit disposal. During finalization the source
                // object may already have been finalized, so only the flag is set.
                if (disposing)
                {
                    // Source is an abstract property that a derived class may leave null, for
                    // example when parsing failed before a source existed. It is read anew for
                    // each use, so an override should return the same instance every time.
                    if (Source != null)
                    {
                        // Closed before it is disposed, matching the order the source type
                        // exposes.
                        Source.Close();
                        Source.Dispose();
                    }
                }
                // Set after the source is released, so IsDisposed stays false if Close or Dispose
                // throws.
                _isDisposed = true;
            }
        }


        #endregion

        #endregion


        #region Destructor

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="ImageFileBase&lt;T&gt;"/> is reclaimed by garbage collection.
        /// </summary>
        ~ImageFileBase()
        {
            // Finalizer path: disposing is false, so only the disposed flag changes. Derived
            // overrides of Dispose(bool) should call the base so the flag is set.
            Dispose(false);
        }
        #endregion


        #region Internal

        internal int GetIndex()
        {
            // Returns the stored value unchanged. Nothing in this class reads it.
            return _refCounter;
        }

        internal void SetIndex(int value)
        {
            _refCounter = value;
        }

        #endregion
    }
}

/*
 * Base class for a block of an image file, a run of bytes at an offset within an ImageFileSource.
 * A block created with a null source is virtual. OnChanged marks the block changed and can make it
 * virtual; saving clears the changed flag. When the target source asks to become the block's home,
 * saving also rebinds the block to that source and to the position it was written at. Save wraps
 * the subclass's Write between the Saving and Saved events, while Parse is left for subclasses to
 * call. CompareTo orders blocks by offset.
 */
namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    using System;
    using System.Runtime.CompilerServices;
    using Vintasoft.Imaging.Utils;

    public abstract class ImageFileBlock : IComparable
    {
        private long offset;
        private long length;
        private bool isChanged;
        private bool isVirtual;
        private ImageFileSource source;
        private EventHandler changingHandler;
        private EventHandler<ImageFileBlockSourceInfoChangedEventArgs> changedHandler;
        private EventHandler savingHandler;
        private EventHandler<ImageFileBlockSourceInfoChangedEventArgs> savedHandler;

        public event EventHandler Changing
        {
            // Synchronized makes add and remove lock on the instance, so concurrent subscriptions
            // to the same block do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.changingHandler = (EventHandler) Delegate.Combine(this.changingHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.changingHandler = (EventHandler) Delegate.Remove(this.changingHandler, value);
            }
        }

        public event EventHandler<ImageFileBlockSourceInfoChangedEventArgs> Changed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.changedHandler = (EventHandler<ImageFileBlockSourceInfoChangedEventArgs>) Delegate.Combine(this.changedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.changedHandler = (EventHandler<ImageFileBlockSourceInfoChangedEventArgs>) Delegate.Remove(this.changedHandler, value);
            }
        }

        public event EventHandler Saving
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.savingHandler = (EventHandler) Delegate.Combine(this.savingHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.savingHandler = (EventHandler) Delegate.Remove(this.savingHandler, value);
            }
        }

        public event EventHandler<ImageFileBlockSourceInfoChangedEventArgs> Saved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.savedHandler = (EventHandler<ImageFileBlockSourceInfoChangedEventArgs>) Delegate.Combine(this.savedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.savedHandler = (EventHandler<ImageFileBlockSourceInfoChangedEventArgs>) Delegate.Remove(this.savedHandler, value);
            }
        }

        public ImageFileBlock(ImageFileSource source, long offset)
        {
            this.source = source;
            this.offset = offset;
            // Virtual here only means the block was built without a source. SetSource does not
            // clear the flag; only OnSaved does.
            this.isVirtual = this.source == null;
        }

        public void Save(ImageFileSource source)
        {
            this.Save(source, null);
        }

        public virtual void Save(ImageFileSource source, IProgressController progressController)
        {
            // The position is taken before Write, so the Saved arguments point at the block's
            // first written byte.
            long position = source.Stream.Position;
            this.OnSaving(EventArgs.Empty);
            this.Write(source);
            // When SwitchToThisSource is false, the empty arguments carry a null Source. OnSaved
            // then keeps the old source and offset and only clears the changed flag.
            ImageFileBlockSourceInfoChangedEventArgs e = source.SwitchToThisSource ? new ImageFileBlockSourceInfoChangedEventArgs(source, position) : new ImageFileBlockSourceInfoChangedEventArgs();
            this.OnSaved(e);
        }

        public int CompareTo(object obj)
        {
            // A non-block argument throws InvalidCastException. A null argument passes the cast
            // and then throws NullReferenceException when Offset is read.
            ImageFileBlock block = (ImageFileBlock) obj;
            return this.offset.CompareTo(block.Offset);
        }

        protected abstract void Parse();
        protected virtual void Write(ImageFileSource source)
        {
        }

        [CLSCompliant(false)]
        protected void SetLength(long length)
        {
            this.length = length;
        }

        protected void OnChanging(EventArgs e)
        {
            if (this.changingHandler != null)
            {
                this.changingHandler(this, e);
            }
        }

        protected void OnChanged(ImageFileBlockSourceInfoChangedEventArgs e)
        {
            this.isChanged = true;
            // Virtual can only be switched on here. A false IsVirtual leaves an already virtual
            // block virtual.
            if (e.IsVirtual)
            {
                this.isVirtual = true;
            }
            if (this.changedHandler != null)
            {
                this.changedHandler(this, e);
            }
        }

        protected void OnSaving(EventArgs e)
        {
            if (this.savingHandler != null)
            {
                this.savingHandler(this, e);
            }
        }

        protected void OnSaved(ImageFileBlockSourceInfoChangedEventArgs e)
        {
            // A non-null source rebinds the block to the new source and offset and clears virtual;
            // no other path clears it.
            if (e.Source != null)
            {
                this.source = e.Source;
                this.offset = e.Offset;
                this.isVirtual = false;
            }
            // Cleared even when the block was not rebound, so IsChanged reflects only edits made
            // after the last save.
            this.isChanged = false;
            if (this.savedHandler != null)
            {
                this.savedHandler(this, e);
            }
        }

        /// <summary>
        /// Changes the source without touching the offset or the virtual flag, so the caller must
        /// keep those consistent.
        /// </summary>
        internal void SetSource(ImageFileSource source)
        {
            this.source = source;
        }

        internal void SetOffset(long offset)
        {
            this.offset = offset;
        }

        public long Offset
        {
            get
            {
                return this.offset;
            }
        }

        [CLSCompliant(false)]
        public long Length
        {
            get
            {
                return this.length;
            }
        }

        public bool IsChanged
        {
            get
            {
                return this.isChanged;
            }
        }

        public bool IsVirtual
        {
            get
            {
                return this.isVirtual;
            }
        }

        protected ImageFileSource Source
        {
            get
            {
                return this.source;
            }
        }
    }
}

namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    using System;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// Represents a file source used by image file encoder and decoder.
    /// </summary>
    public class ImageFileSource : IDisposable
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileSource"/> class.
        /// </summary>
        public ImageFileSource(string filename, FileMode mode, FileAccess access)
        {
            // FileShare.Read lets other handles read the file while it is open here, but not write
            // to it.
            this.stream = new FileStream(filename, mode, access, FileShare.Read);
            this.stream.Position = 0;
            this.sourceType = ImageFileSourceType.File;
            this.filename = filename;
            // This must run after the stream is set, because the reader and writer depend on its
            // CanRead and CanWrite.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFileSource"/> class.
        /// </summary>
        public ImageFileSource(Stream stream)
        {
            // The caller keeps ownership of this stream. Close and Dispose never close it.
            this.stream = stream;
            this.sourceType = ImageFileSourceType.Stream;
            Initialize();
        }

        #endregion



        #region Fields

        private bool switchToThisSource = false;

        ImageFileSourceType sourceType;
        string filename;
        Stream stream;

        BinaryReader reader;
        BinaryWriter writer;

        bool disposed = false;

        /// <summary>
        /// This class only stores and returns the value. It never interprets it.
        /// </summary>
        int stateCode;

        #endregion


        #region Events

        EventHandler closeEvent;

        #endregion


        #region Properties

        /// <summary>
        /// Switches to this source.
        /// </summary>
        public bool SwitchToThisSource
        {
            get
            {
                return switchToThisSource;
            }
            set
            {
                switchToThisSource = value;
            }
        }



        ImageFileSourceType SourceType
        {
            get
            {
                return sourceType;
            }
        }

        /// <summary>
        /// Returns a value indicating whether this source is a file in which an 
        /// image was not saved.
        /// </summary>
        /// <returns>
        /// <b>true</b> if an image was not saved to the source;
        /// otherwise, <b>false</b>.
        /// </returns>
        public bool IsNewFile { get { return (stream.Length == 0); } }

        /// <summary>
        /// Gets the name of the source file.
        /// </summary>
        public string Filename { get { return filename; } }

        /// <summary>
        /// Gets stream.
        /// </summary>
        public Stream Stream { get { return stream; } }

        /// <summary>
        /// Gets binary reader.
        /// </summary>
        protected BinaryReader BinaryReader { get { return reader; } }

        /// <summary>
        /// Gets binary writer.
        /// </summary>
        protected BinaryWriter BinaryWriter { get { return writer; } }

        /// <summary>
        /// Gets or sets a current position in source.
        /// </summary>
        public long Position { get { return stream.Position; } set { stream.Position = value; } }

        /// <summary>
        /// Gets a length of the file.
        /// </summary> 
        public long Length { get { return stream.Length; } }

        /// <summary>
        /// Gets a value indicating whether file is read-only.
        /// </summary>
        public bool IsReadOnly { get { return writer == null; } }

        /// <summary>
        /// Returns a value indicating whether the object is disposed.
        /// </summary>
        /// <returns>
        /// <b>true</b> if object is disposed;
        /// otherwise, <b>false</b>.
        /// </returns>
        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        #endregion

        /// <summary>
        /// Gets the state code.
        /// </summary>
        internal int GetStateCode()
        {
            return stateCode;
        }

        /// <summary>
        /// Sets the state code.
        /// </summary>
        internal void SetStateCode(int value)
        {
            stateCode = value;
        }

        /// <summary>
        /// Closes a source.
        /// </summary>
        public void Close()
        {
            // Handlers run before anything is released, so they can still read the source. They
            // run on every call, for stream sources too, and again if Close is called twice.
            if (closeEvent != null)
                closeEvent(this, EventArgs.Empty);

            // Only file sources are released. A source built from a caller's stream leaves that
            // stream, the reader and the writer open, so it stays usable after Close and Dispose.
            if (sourceType == ImageFileSourceType.File)
            {

                // Pending data is pushed to the file before it is closed.
                if (stream != null && stream.CanRead)
                    stream.Flush();

                if (reader != null)
                {
                    // BinaryReader.Close also closes the underlying stream, so the writer and
                    // stream closes below act on a stream that is already closed. The flush above
                    // has to come first for that reason.
                    reader.Close();
                    reader = null;
                }

                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }

                if (stream != null)
                {
                    // Close and Dispose both run here. Nulling the field makes later Close calls
                    // skip this block.
                    stream.Close();
                    stream.Dispose();
                    stream = null;
                }
            }

        }

        #region Converter

        /// <summary>
        /// Returns a value read from source.
        /// </summary>
        /// <param name="value">A value from source.</param>
        /// <returns>
        /// A value read from source.
        /// </returns>
        public virtual short ToInt16(short value)
        {
            // Every converter is the identity here. Reads and writes both pass values through the
            // same method, so an override has to be its own inverse (a byte swap, for example).
            // Otherwise a value written and read back by this class changes. Bool, byte, sbyte and
            // char data never go through a converter.
            return value;
        }

        /// <summary>
        /// Returns a value read from source.
        /// </summary>
        /// <param name="value">A value from source.</param>
        /// <returns>
        /// A value read from source.
        /// </returns>
        [CLSCompliant(false)]
        public virtual ushort ToUInt16(ushort value)
        {
            return value;
        }

        /// <summary>
        /// Returns a value read from source.
        /// </summary>
        /// <param name="value">A value from source.</param>
        /// <returns>
        /// A value read from source.
        /// </returns>
        public virtual int ToInt32(int value)
        {
            return value;
        }

        /// <summary>
        /// Returns a value read from source.
        /// </summary>
        /// <param name="value">A value from source.</param>
        /// <returns>
        /// A value read from source.
        /// </returns>
        [CLSCompliant(false)]
        public virtual uint ToUInt32(uint value)
        {
            return value;
        }

        /// <summary>
        /// Returns a value read from source.
        /// </summary>
        /// <param name="value">A value from source.</param>
        /// <returns>
        /// A value read from source.
        /// </returns>
        public virtual long ToInt64(long value)
        {
            return value;
        }

        /// <summary>
        /// Returns a value read from source.
        /// </summary>
        /// <param name="value">A value from source.</param>
        /// <returns>
        /// A value read from source.
        /// </returns>
        [CLSCompliant(false)]
        public virtual ulong ToUInt64(ulong value)
        {
            return value;
        }

        /// <summary>
        /// Returns a value read from source.
        /// </summary>
        /// <param name="value">A value from source.</param>
        /// <returns>
        /// A value read from source.
        /// </returns>
        public virtual float ToSingle(float value)
        {
            return value;
        }

        /// <summary>
        /// Returns a value read from source.
        /// </summary>
        /// <param name="value">A value from source.</param>
        /// <returns>
        /// A value read from source.
        /// </returns>
        public virtual double ToDouble(double value)
        {
            return value;
        }

        #endregion

        #region Read methods

        /// <summary>
        /// Reads a value as bool from source.
        /// </summary>
        /// <returns>
        /// A value read from source.
        /// </returns>
        public bool ReadBool()
        {
            // Any nonzero byte reads as true, not just 1.
            int val = reader.ReadByte();
            return val != 0;
        }



        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// A value read from source.
        /// </returns>
        public byte ReadByte()
        {
            return reader.ReadByte();
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <param name="count">The count of bytes to read </param>
        /// <returns>
        /// Array of bytes read from source.
        /// </returns>
        public byte[] ReadBytes(int count)
        {
            // Near the end of the stream this returns fewer bytes than count instead of throwing.
            return reader.ReadBytes(count);
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <param name="buffer">A field where value should be placed.</param>
        /// <param name="offset">An offset from begin of the buffer.</param>
        /// <param name="count">Count of bytes to read.</param>
        /// <returns>
        /// The number of bytes read from the source.
        /// </returns>
        public int ReadBytes(byte[] buffer, int offset, int count)
        {
            // This reads straight from the stream and may return fewer bytes than count. It
            // returns 0 at the end.
            return stream.Read(buffer, offset, count);
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <param name="buffer">A field where value should be placed.</param>
        /// <returns>
        /// The number of bytes read from the source.
        /// </returns>
        public int ReadBytes(byte[] buffer)
        {
            return stream.Read(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <param name="count">The count of values to read.</param>
        /// <returns>
        /// Array of signed 8-bit integers read from the source.
        /// </returns>
        [CLSCompliant(false)]
        public sbyte[] ReadSBytes(int count)
        {

            // Each byte is reinterpreted as two's complement, so 0xFF becomes -1. If the stream
            // ends first, EndOfStreamException is thrown.
            sbyte[] values = new sbyte[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = (sbyte)reader.ReadByte();
            }

            return values;
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <param name="buffer">A buffer for storing of read values.</param>
        /// <param name="offset">An offset from begin of the buffer.</param>
        /// <param name="count">Count of chars to read.</param>
        /// <returns>
        /// Number of chars readed from the file.
        /// </returns>
        public int ReadChars(char[] buffer, int offset, int count)
        {
            // Chars are decoded as UTF-8, the reader's default. The return value can be less than
            // count near the end of the stream.
            return reader.Read(buffer, offset, count);
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <param name="count">The maximum number of characters read from file.</param>
        /// <returns>
        /// Array of characters read from file.
        /// </returns>
        public char[] ReadChars(int count)
        {
            try
            {
                // A negative count raises ArgumentOutOfRangeException, which derives from
                // ArgumentException, so it comes back as null rather than an exception. At end of
                // stream the returned array is shorter than count, and it is empty when nothing is
                // left.
                return reader.ReadChars(count);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// Unsigned 16-bit integer read from the source.
        /// </returns>
        [CLSCompliant(false)]
        public ushort ReadUInt16()
        {
            return ToUInt16(reader.ReadUInt16());
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// Signed 16-bit integer read from the source.
        /// </returns>
        public short ReadInt16()
        {
            return ToInt16(reader.ReadInt16());
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// 32-bit unsigned integer read from the source.
        /// </returns>
        [CLSCompliant(false)]
        public uint ReadUInt32()
        {
            return ToUInt32(reader.ReadUInt32());
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <param name="count">The count of integers.</param>
        /// <returns>
        /// Array of unsigned 32-bit integers read from the source.
        /// </returns>
        [CLSCompliant(false)]
        public uint[] ReadUInt32Values(int count)
        {
            uint[] values = new uint[count];

            // The bytes are assembled little-endian, matching BinaryReader, and each value then
            // goes through ToUInt32. For example, bytes 01 02 03 04 give 0x04030201. If fewer than
            // count * 4 bytes remain, the short buffer makes the loop throw
            // IndexOutOfRangeException.
            byte[] buffer = ReadBytes(count * 4);

            int index = 0;
            int i = 0;
            while (index < count)
            {
                values[index] = ToUInt32(buffer[i] + ((uint)buffer[i + 1] << 8) + ((uint)buffer[i + 2] << 16) + ((uint)buffer[i + 3] << 24));
                index++;
                i = i + 4;
            }
            return values;
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// 32-bit signed integer read from the source. 
        /// </returns>
        public int ReadInt32()
        {
            return ToInt32(reader.ReadInt32());
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// 64-bit unsigned integer read from the source.  
        /// </returns>
        [CLSCompliant(false)]
        public ulong ReadUInt64()
        {
            return ToUInt64(reader.ReadUInt64());
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// 64-bit signed integer read from the source. 
        /// </returns>
        public long ReadInt64()
        {
            return ToInt64(reader.ReadInt64());
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// Single-precision floating number read from the source. 
        /// </returns>
        public float ReadSingle()
        {
            return ToSingle(reader.ReadSingle());
        }

        /// <summary>
        /// Reads a value from source.
        /// </summary>
        /// <returns>
        /// Dobule-precision floating number read from the source. 
        /// </returns>
        public double ReadDouble()
        {
            return ToDouble(reader.ReadDouble());
        }

        #endregion

        #region Write methods

        /// <summary>
        /// Writes a value as bool to source.
        /// </summary>
        /// <param name="value">The value to write.</param>
        public void WriteBool(bool value)
        {
            // true is always stored as 1 and false as 0.
            byte val = (byte)(value ? 1 : 0);
            writer.Write(val);
        }

        /// <summary>
        /// Writes bytes to source.
        /// </summary>
        /// <param name="value">The byte to write.</param>
        public void WriteByte(byte value)
        {
            writer.Write(value);
        }

        /// <summary>
        /// Writes bytes to source.
        /// </summary>
        /// <param name="buffer">A field where value should be placed.</param>
        /// <param name="offset">An offset from begin of the buffer.</param>
        /// <param name="count">Count of bytes to write.</param>
        public void WriteBytes(byte[] buffer, int offset, int count)
        {
            // This writes straight to the stream, bypassing the writer.
            stream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Writes bytes to source.
        /// </summary>
        /// <param name="buffer">A field where value should be placed.</param>
        public void WriteBytes(byte[] buffer)
        {
            stream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Writes a chars to the source.
        /// </summary>
        /// <param name="buffer">The char array.</param>
        /// <param name="offset">An offset.</param>
        /// <param name="count">The count of chars to write.</param>
        public void WriteChars(char[] buffer, int offset, int count)
        {
            // The writer encodes chars as UTF-8, its default, so the bytes written can outnumber
            // count. Reading them back must use the same encoding.
            writer.Write(buffer, offset, count);
        }

        /// <summary>
        /// Writes a 16-bit unsigned integer to the source.
        /// </summary>
        /// <param name="value">The 16-bit unsigned integer.</param>
        [CLSCompliant(false)]
        public void WriteUInt16(ushort value)
        {
            writer.Write(ToUInt16(value));
        }

        /// <summary>
        /// Writes a 16-bit signed integer to the source.
        /// </summary>
        /// <param name="value">The 16-bit signed integer.</param>
        public void WriteInt16(short value)
        {
            writer.Write(ToInt16(value));
        }

        /// <summary>
        /// Writes a 32-bit unsigned integer to the source.
        /// </summary>
        /// <param name="value">The 32-bit unsigned integer.</param>
        [CLSCompliant(false)]
        public void WriteUInt32(uint value)
        {
            writer.Write(ToUInt32(value));
        }

        /// <summary>
        /// Writes a 64-bit unsigned integer to the source.
        /// </summary>
        /// <param name="value">The 64-bit unsigned integer.</param>
        [CLSCompliant(false)]
        public void WriteUInt64(ulong value)
        {
            writer.Write(ToUInt64(value));
        }

        /// <summary>
        /// Writes a 32-bit signed integer to the source.
        /// </summary>
        /// <param name="value">The 32-bit signed integer.</param>
        public void WriteInt32(int value)
        {
            writer.Write(ToInt32(value));
        }

        /// <summary>
        /// Writes a 64-bit signed integer to the source.
        /// </summary>
        /// <param name="value">The 64-bit signed integer.</param>
        public void WriteInt64(long value)
        {
            writer.Write(ToInt64(value));
        }

        /// <summary>
        /// Writes a 32-bit float  to the source.
        /// </summary>
        /// <param name="value">The 32-bit float.</param>
        public virtual void WriteSingle(float value)
        {
            // Unlike the integer writers, this one is virtual, so a subclass can change how floats
            // are stored.
            writer.Write(ToSingle(value));
        }

        /// <summary>
        /// Writes a 64-bit double to the source.
        /// </summary>
        /// <param name="value">The 64-bit double.</param>
        public virtual void WriteDouble(double value)
        {
            writer.Write(ToDouble(value));
        }

        #endregion

        #region Private

        /// <summary>
        /// Initializes readers and writers.
        /// </summary>
        void Initialize()
        {
            // A stream that cannot write leaves the writer null, which is what IsReadOnly reports.
            // The write methods that go through the writer then throw NullReferenceException.
            // Reads behave the same way when the stream cannot read.
            if (stream.CanRead)
                reader = new BinaryReader(stream);
            if (stream.CanWrite)
                writer = new BinaryWriter(stream);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Close has already run, so no finalizer pass is needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ImageFileSource"/>
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call does any work, so later Dispose calls are harmless. With
            // disposing false, Close is skipped, because the stream and the handlers may already
            // be finalized.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // dispose managed resources
                    this.Close();

                }

                this.disposed = true;
            }
        }
        #endregion


        /// <summary>
        /// Adds a handler that is called when the source is closed.
        /// </summary>
        internal void AddClosedHandler(EventHandler value)
        {
            // This retries until CompareExchange swaps in the combined delegate against an
            // unchanged value. A concurrent add or remove therefore cannot make one of the two
            // changes disappear.
            EventHandler eventHandler = this.closeEvent;
            EventHandler comparand;
            do
            {
                comparand = eventHandler;
                EventHandler handler3 = (EventHandler)Delegate.Combine(comparand, value);
                // The swap succeeds only while closeEvent still equals comparand. Otherwise the
                // current value is returned and the loop tries again.
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.closeEvent, handler3, comparand);
            }
            while (eventHandler != comparand);
        }

        /// <summary>
        /// Removes a handler that is called when the source is closed.
        /// </summary>
        internal void RemoveClosedHandler(EventHandler value)
        {
            EventHandler eventHandler = this.closeEvent;
            EventHandler comparand;
            do
            {
                comparand = eventHandler;
                // Delegate.Remove takes out the last matching entry. A handler that was never
                // added leaves the list as it was.
                EventHandler handler3 = (EventHandler)Delegate.Remove(comparand, value);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.closeEvent, handler3, comparand);
            }
            while (eventHandler != comparand);
        }

    }


}

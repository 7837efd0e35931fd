using System.IO;
using System.Text;

namespace AnnotationSupport
{
    /// <summary>
    /// A block of a WANG annotation stream: the block type (4 bytes), the size of the block
    /// header (4 bytes) and the header.
    /// </summary>
    internal abstract class AnnotationRecord
    {

        ScaleMode _type;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationRecord"/> class.
        /// </summary>
        protected AnnotationRecord(ScaleMode type)
        {
            _type = type;
        }

        /// <summary>
        /// Gets the block type.
        /// </summary>
        internal ScaleMode Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Reads the next block of the stream.
        /// </summary>
        internal static AnnotationRecord ReadFrom(BinaryReader reader, RecordStreamContext context)
        {
            ScaleMode type = (ScaleMode)reader.ReadInt32();
            int size = reader.ReadInt32();
            switch (type)
            {
                case ScaleMode.MarkStart:
                    AnnotationDataStream data = new AnnotationDataStream();
                    data.Read(new BinaryReader(new MemoryStream(reader.ReadBytes(size))), context);
                    return new AnnotationStartRecord(context, data);
                case ScaleMode.DefaultBlock:
                case ScaleMode.MarkBlock:
                    byte[] name = reader.ReadBytes(8);
                    int valueSize = reader.ReadInt32();
                    reader.ReadBytes(size - 12);
                    PropertyRecord record = new PropertyRecord(context, type, Encoding.ASCII.GetString(name).TrimEnd('\0'));
                    record.SetValue(reader.ReadBytes(valueSize));
                    return record;
                default:
                    throw new InvalidDataException();
            }
        }

        /// <summary>
        /// Writes the block.
        /// </summary>
        internal abstract void Write(BinaryWriter writer);

    }

    /// <summary>
    /// The block that starts a mark and holds its attributes.
    /// </summary>
    internal class AnnotationStartRecord : AnnotationRecord
    {

        RecordStreamContext _context;
        AnnotationDataStream _data;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationStartRecord"/> class.
        /// </summary>
        internal AnnotationStartRecord(RecordStreamContext context, AnnotationDataStream data)
            : base(ScaleMode.MarkStart)
        {
            _context = context;
            _data = data;
        }

        /// <summary>
        /// Returns the mark attributes.
        /// </summary>
        internal AnnotationDataStream GetData()
        {
            return _data;
        }

        /// <summary>
        /// Writes the block.
        /// </summary>
        internal override void Write(BinaryWriter writer)
        {
            MemoryStream stream = new MemoryStream();
            _data.Write(new BinaryWriter(stream), _context);
            writer.Write((int)Type);
            writer.Write((int)stream.Length);
            writer.Write(stream.ToArray());
        }

    }

    /// <summary>
    /// A named block: an 8-character name and a value.
    /// </summary>
    internal class PropertyRecord : AnnotationRecord
    {

        RecordStreamContext _context;
        string _name;
        byte[] _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyRecord"/> class.
        /// </summary>
        internal PropertyRecord(RecordStreamContext context, ScaleMode type, string name)
            : base(type)
        {
            _context = context;
            _name = name;
        }

        /// <summary>Returns the block name.</summary>
        internal string GetName()
        {
            return _name;
        }

        /// <summary>Returns the value; null if none was set.</summary>
        internal byte[] GetValue()
        {
            return _value;
        }

        /// <summary>Sets the value.</summary>
        internal void SetValue(byte[] value)
        {
            _value = value;
        }

        /// <summary>
        /// Writes the block.
        /// </summary>
        internal override void Write(BinaryWriter writer)
        {
            byte[] value = _value ?? new byte[0];
            byte[] name = new byte[8];
            Encoding.ASCII.GetBytes(_name, 0, System.Math.Min(_name.Length, 8), name, 0);
            writer.Write((int)Type);
            writer.Write(_context.Is32Bit ? 16 : 12);
            writer.Write(name);
            writer.Write(value.Length);
            if (_context.Is32Bit)
                writer.Write(0);
            writer.Write(value);
        }

    }
}

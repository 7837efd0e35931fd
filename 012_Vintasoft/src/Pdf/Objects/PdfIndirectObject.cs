namespace Pdf.Objects
{
    using Pdf.Document;
    using Pdf.Parsing;
    using PdfParsing;

    partial class PdfIndirectObject
    {
        /// <summary>
        /// Sets the object number of an object kept inside an object stream, which has no
        /// "N G obj" header of its own.
        /// </summary>
        internal void SetObjectNumber(int objNum)
        {
            m_objNum = objNum;
            m_lookForStart = false;
        }

        internal int ObjectNumber()
        {
            return m_objNum;
        }

        /// <summary>
        /// Reads the header (unless the object sits in an object stream), then the value; a
        /// dictionary followed by the stream keyword becomes a stream.
        /// </summary>
        internal bool ReadHeaderAndValue(PdfSource reader)
        {
            if (m_lookForStart)
            {
                if (!PdfNumberParser.TryParseInt(reader.ReadToken(), out m_objNum) ||
                    !PdfNumberParser.TryParseInt(reader.ReadToken(), out m_genNum) ||
                    reader.ReadToken() != PdfConstants.ObjKeyword)
                {
                    return false;
                }
            }
            PdfNode value = reader.ReadObject();
            if (value == null)
            {
                return false;
            }
            if (value is PdfDictionary && reader.ReadKeyword() == PdfConstants.StreamStartKeyword)
            {
                PdfStream stream = new PdfStream(owner, (PdfDictionary)value);
                if (!stream.Read(reader))
                {
                    return false;
                }
                value = stream;
            }
            SetValue(value);
            isDirty = false;
            return true;
        }

        internal override bool Read(PdfSource source)
        {
            return ReadHeaderAndValue(source);
        }

        /// <summary>
        /// Writes "N G obj", the value and the closing keyword.
        /// </summary>
        internal override void Write(PdfSource writer)
        {
            writer.WriteBytes(PdfNumberParser.ToBytes(m_objNum));
            if (m_genNum == 0)
            {
                writer.WriteBytes(OBJ_START);
            }
            else
            {
                writer.WriteSpace();
                writer.WriteBytes(PdfNumberParser.ToBytes(m_genNum));
                writer.WriteSpace();
                writer.WriteText(PdfConstants.ObjKeyword);
            }
            writer.WriteNewline();
            if (m_val != null)
            {
                m_val.Write(writer);
            }
            writer.WriteNewline();
            writer.WriteText(PdfConstants.EndObjKeyword);
            writer.WriteNewline();
            SetDirty(false);
        }

        /// <summary>
        /// Gets the value of the object.
        /// </summary>
        internal PdfNode GetObjectValue()
        {
            return m_val;
        }

        internal PdfNode GetValue()
        {
            return m_val;
        }

        internal void SetValue(PdfNode value)
        {
            m_val = value;
            m_stream = value as PdfStream;
            value.SetParent(this);
            NotifyChanged();
        }

        /// <summary>
        /// Gets the stream the object holds, or null.
        /// </summary>
        internal PdfStream GetStream()
        {
            return m_stream;
        }

        /// <summary>
        /// Gets the stream whose filters and decode parameters encode the data.
        /// </summary>
        internal PdfStream GetEncoding()
        {
            return m_stream;
        }

        internal PdfDictionary GetDictionary()
        {
            return Dictionary();
        }
    }

    partial class PdfKeyword
    {
        internal override bool Read(PdfSource source)
        {
            return source.ReadToken() == m_content;
        }
    }
}

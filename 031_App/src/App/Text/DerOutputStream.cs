/*
 * Writes ASN.1 values onto a wrapped stream as tag, length and content bytes. WriteObject hands
 * each value to its Accept method, which calls back into the WriteEncoded and identifier helpers
 * here. A null value is written as the two-byte NULL encoding.
 */
using System;
using System.IO;

namespace App.Text
{
    internal class DerOutputStream
		: Asn1OutputBase
    {
        public DerOutputStream(Stream os)
            : base(os)
        {
        }

		private void WriteLength(
			int length)
        {
			// Lengths up to 127 fit in one byte. A longer length gets a prefix byte of 0x80 plus
			// the count of length bytes, followed by the length itself, most significant byte
			// first. For 300 (0x12C), size becomes 2, so the bytes written are 0x82, 0x01, 0x2C.
			if (length > 127)
            {
				int size = 1;
				uint val = (uint) length;

				while ((val >>= 8) != 0)
                {
					size++;
                }

				WriteByte((byte)(size | 0x80));

				for (int i = (size - 1) * 8; i >= 0; i -= 8)
                {
					WriteByte((byte)(length >> i));
                }
            }
            else
            {
				WriteByte((byte)length);
            }
        }

        internal void WriteEncoded(int tag, byte[] bytes)
        {
            WriteByte((byte) tag);
            WriteLength(bytes.Length);
            Write(bytes, 0, bytes.Length);
        }

		internal void WriteEncodedRange(
			int	tag,
			byte[]	bytes,
			int offset,
			int length)
		{
			WriteByte((byte) tag);
			WriteLength(length);
			Write(bytes, offset, length);
		}

		internal void WriteIdentifier(
			int flags,
			int tagNo)
		{
			// A tag number below 31 shares the identifier byte with the flags. A larger one sets
			// the low five bits to 0x1f and follows with base-128 digits, most significant first,
			// where every digit but the last has bit 0x80 set. For 200 the digits are 0x81, 0x48.
			if (tagNo < 31)
			{
				WriteByte((byte)(flags | tagNo));
			}
			else
			{
				WriteByte((byte)(flags | 0x1f));

				if (tagNo < 128)
				{
					WriteByte((byte)tagNo);
				}
				else
				{
					byte[] stack = new byte[5];
					int pos = stack.Length;

					stack[--pos] = (byte)(tagNo & 0x7F);

					do
					{
						tagNo >>= 7;
						stack[--pos] = (byte)(tagNo & 0x7F | 0x80);
					}
					while (tagNo > 127);

					Write(stack, pos, stack.Length - pos);
				}
			}
		}

		internal void WriteEncodedTagged(
            int	flags,
            int	tagNo,
            byte[]	bytes)
        {
            this.WriteIdentifier(flags, tagNo);
            WriteLength(bytes.Length);
            Write(bytes, 0, bytes.Length);
        }

		protected void WriteNull()
		{
			WriteByte(0x05);
			WriteByte(0x00);
		}

        [Obsolete("Use version taking an Asn1Encodable arg instead")]
        public virtual void WriteObject(
			object obj)
        {
            if (obj == null)
            {
				WriteNull();
            }
            else if (obj is Asn1Object)
            {
                ((Asn1Object)obj).Accept(this);
            }
			else if (obj is Asn1Encodable)
			{
				((Asn1Encodable)obj).ToAsn1Object().Accept(this);
			}
            else
            {
                throw new Asn1Exception(1076);
            }
        }

        public virtual void WriteObject(
    		Asn1Encodable obj)
		{
			if (obj == null)
			{
				WriteNull();
			}
			else
			{
				obj.ToAsn1Object().Accept(this);
			}
		}

		public virtual void WriteObject(
			Asn1Object obj)
		{
			if (obj == null)
			{
				WriteNull();
			}
			else
			{
				obj.Accept(this);
			}
		}
    }
}

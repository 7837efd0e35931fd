/*
 * Gives ASN.1 values byte encodings and value-based equality. GetEncoded writes the object through
 * Asn1OutputStream, or through DerOutputStream when the encoding name matches StringTable.txl().
 * Equals and GetHashCode both defer to the underlying Asn1Object.
 */
using System;
using System.IO;

namespace App.Text
{
    /**
     * Base class for an object which can provide an Asn1Object and an encoder.
     * <p>The intent is that all Asn1Objects will also be able to provide
     * DER encoding.</p>
     */
	internal abstract class Asn1Encodable
		: IAsn1Encodable
	{
        public const string Der = "DER";
        public const string Ber = "BER";

        public abstract Asn1Object ToAsn1Object();

        public byte[] GetEncoded()
		{
			MemoryStream bOut = new MemoryStream();
			Asn1OutputStream aOut = new Asn1OutputStream(bOut);

			aOut.WriteObject(this);

			return bOut.ToArray();
		}

		public byte[] GetEncoded(string encoding)
		{
            if (encoding.Equals(StringTable.txl()))
            {
				MemoryStream bOut = new MemoryStream();
				DerOutputStream dOut = new DerOutputStream(bOut);

				dOut.WriteObject(this);

				return bOut.ToArray();
			}

			// Any other encoding name falls back to the default Asn1OutputStream encoding.
			return GetEncoded();
        }

		public byte[] GetDerEncoded()
		{
            try
            {
				// An IOException raised while encoding turns into a null result, so callers must
				// check for null.
				return GetEncoded(StringTable.txl());
            }
            catch (IOException)
            {
                return null;
            }
		}

		public override sealed int GetHashCode()
		{
			return ToAsn1Object().GetAsn1HashCode();
        }

		public override sealed bool Equals(object obj)
		{
			if (obj == (object) this)
				return true;

			IAsn1Encodable convertible = obj as IAsn1Encodable;

			if (convertible == null)
				return false;

			Asn1Object asn1Object = ToAsn1Object(), other = convertible.ToAsn1Object();

			// When both sides resolve to the same Asn1Object instance, the check returns true
			// before EqualsAsn1 compares content.
			return  (object) asn1Object == (object) other || asn1Object.EqualsAsn1(other);
        }
	}
}

using System;
using System.IO;

namespace App.Text
{
    /**
     * Base class for an object that is its own ASN.1 representation.
     */
    internal abstract class Asn1Object
        : Asn1Encodable
    {
        /// <summary>
        /// Writes this object's own encoding; every WriteObject overload on DerOutputStream ends
        /// here for non-null input.
        /// </summary>
        internal abstract void Accept(
            DerOutputStream asn1Out);

        protected abstract bool Asn1Equals(
            Asn1Object asn1Object);

        /// <summary>
        /// Must agree with Asn1Equals, because the sealed GetHashCode in Asn1Encodable returns this
        /// value.
        /// </summary>
        protected abstract int Asn1GetHashCode();

        /**
         * Create a base ASN.1 object from a byte array.
         * @param data the byte array to parse.
         * @return the base ASN.1 object represented by the byte array.
         * @exception Asn1Exception if parsing the data did not return an ASN.1 object.
         */
        public static Asn1Object FromByteArray(byte[] data)
        {
            // Only InvalidCastException becomes an Asn1Exception; other reader failures propagate
            // unchanged.
            try
            {
                Asn1InputStream aIn = new Asn1InputStream(data);

                return aIn.ReadObject();
            }
            catch (InvalidCastException)
            {
                throw new Asn1Exception(1011);
            }
        }

        /**
         * Read a base ASN.1 object from a stream.
         * @param inStr the stream to parse.
         * @return the base ASN.1 object read from the stream.
         * @exception Asn1Exception if parsing the stream did not return an ASN.1 object.
         */
        public static Asn1Object FromStream(Stream inStr)
        {
            try
            {
                Asn1InputStream aIn = new Asn1InputStream(inStr);

                return aIn.ReadObject();
            }
            catch (InvalidCastException)
            {
                throw new Asn1Exception(1012);
            }
        }

        /// <summary>
        /// Sealed so an object is always its own representation, which Equals and GetHashCode rely
        /// on.
        /// </summary>
        public sealed override Asn1Object ToAsn1Object()
        {
            return this;
        }

        internal bool EqualsAsn1(Asn1Object other)
        {
            return Asn1Equals(other);
        }

        internal int GetAsn1HashCode()
        {
            return Asn1GetHashCode();
        }
    }
}

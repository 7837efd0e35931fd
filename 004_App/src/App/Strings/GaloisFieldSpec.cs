namespace App.Strings
{
    /// <summary>
    /// Parameters of a binary extension field. Instances are dictionary keys in ReedSolomonEncoder
    /// and compare by reference, so only these static instances share one cached encoder.
    /// </summary>
    internal class GaloisFieldSpec
    {
        /// <summary>
        /// Galois field GF(2^4), with 16 = (2^4).
        /// </summary>
        static GaloisFieldSpec Field16 = new GaloisFieldSpec(16, 19);
        /// <summary>
        /// Galois field GF(2^8), with 256 = (2^8).
        /// </summary>
        static GaloisFieldSpec Field256 = new GaloisFieldSpec(256, 301);
        /// <summary>
        /// Galois field GF(2^8), with 256 = (2^8), generator roots starting at alpha^0.
        /// </summary>
        static GaloisFieldSpec Field256Fcr0 = new GaloisFieldSpec(256, 285, 0);
        /// <summary>
        /// Galois field GF(2^6), witn 64 = (2^6).
        /// </summary>
        static GaloisFieldSpec Field64 = new GaloisFieldSpec(64, 67);
        /// <summary>
        /// Galois field GF(2^10), witn 1024 = (2^10).
        /// </summary>
        static GaloisFieldSpec Field1024 = new GaloisFieldSpec(1024, 1033);
        /// <summary>
        /// Galois field GF(2^12), witn 4096 = (2^12).
        /// </summary>
        static GaloisFieldSpec Field4096 = new GaloisFieldSpec(4096, 4201);

        /// <summary>
        /// Size of symbol space.
        /// </summary>
        /// <value>Count of symbol space.</value>
        int size;
        /// <summary>
        /// Primitive value or modular polynomial of the field.
        /// </summary>
        /// <value>Primitive value of the field.</value>
        int primitive;
        /// <summary>
        /// A flag indicating that fcr = generate roots starting at alpha^1.
        /// </summary>
        int firstRoot = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="GaloisFieldSpec"/> class.
        /// </summary>
        /// <param name="size">Size of symbol space.</param>
        /// <param name="prim">Primitive value or modular polynomial of the field.</param>
        private GaloisFieldSpec(int size, int prim)
        {
            // Size must be a power of two, and prim must have the matching degree, because the
            // table builders shift and reduce by it.
            this.size = size;
            primitive = prim;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GaloisFieldSpec"/> class.
        /// </summary>
        /// <param name="size">Size of symbol space.</param>
        /// <param name="prim">Primitive value or modular polynomial of the field.</param>
        /// <param name="fcr">Power of 2 that commonly makes up the root of the generator polynomial.</param>
        private GaloisFieldSpec(int size, int prim, int fcr)
        {
            this.size = size;
            primitive = prim;
            // Used only by this overload. The two-argument overload keeps the default of 1.
            firstRoot = fcr;
        }

        /// <summary>
        /// Gets the size of symbol space.
        /// </summary>
        /// <value>Count of a symbol space.</value>
        internal int Size
        {
            get
            {
                return size;
            }
        }

        /// <summary>
        /// Gets a primitive value or modular polynomial of the field.
        /// </summary>
        /// <value>Primitive value of a field.</value>
        internal int Primitive
        {
            get
            {
                return primitive;
            }
        }

        /// <summary>
        /// Gets the Galois field GF(2^10).
        /// </summary>
        internal static GaloisFieldSpec GetField1024
        {
            // Only this field is exposed, so encoders are built only for GF(2^10).
            get
            {
                return Field1024;
            }
        }
    }
}

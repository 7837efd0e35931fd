using System.Collections.Generic;

namespace App.Strings
{
    /// <summary>
    /// A field over GF(2^w) built from an irreducible polynomial of degree w (using polynomial representation).
    /// and generates error correction codes according to this field.
    /// </summary>
    internal class ReedSolomonEncoder
    {
        /// <summary>
        /// Count of a symbol space.
        /// </summary>
        /// <value>Count of a symbol space.</value>
        int symbolCount;
        /// <summary>
        /// Primitive value or modular polynomial of the field.
        /// </summary>
        /// <value>Primitive value of the field.</value>
        int primitive;

        /// <summary>
        /// An array with logarithms of field elements.
        /// </summary>
        int[] logTable;
        /// <summary>
        /// An array with the field elements in an exponent representation.
        /// </summary>
        int[] expTable;
        /// <summary>
        /// exp[] has n - 1 elements, so exp[n - 1] = 1.
        /// </summary>
        int maxExponent;
        /// <summary>
        /// log[] has n elements.
        /// </summary>
        int polynomialLength;
        /// <summary>
        /// An array for exponential representation of element alpha elevated to polynomial.
        /// </summary>
        int[] indexOf;
        /// <summary>
        /// An array with polynomial representation of element alpha elevated to polynomial.
        /// </summary>
        int[] alphaTo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReedSolomonEncoder"/> class.
        /// </summary>
        /// <param name="size">Count of a symbol space.</param>
        /// <param name="prim">Primitive value or modular polynomial of a field.</param>
        private ReedSolomonEncoder(int size, int prim)
        {
            // Nonzero elements form a cycle of size - 1, so exponents wrap at maxExponent.
            symbolCount = size;
            maxExponent = size - 1;
            primitive = prim;
            polynomialLength = size;

            // Both table pairs are built up front, so an encoder is immutable after construction.
            BuildAlphaTables();
            BuildLogExpTables();
        }

        /// <summary>
        /// Retrieves a field by the specified parameters from global class hash, and stores it in order to reuse.
        /// </summary>
        /// <param name="field">Parameters of the field.</param>
        /// <returns>Field by the specified parameters.</returns>
        private static ReedSolomonEncoder GetOrCreate(GaloisFieldSpec field)
        {
            // The lock guards the shared cache, so concurrent callers get one encoder per field
            // spec.
            lock (GFs)
            {
                ReedSolomonEncoder gf;
                if (GFs.ContainsKey(field))
                {
                    gf = GFs[field];
                }
                else
                {
                    gf = new ReedSolomonEncoder(field.Size, field.Primitive);
                    GFs.Add(field, gf);
                }
                return gf;
            }
        }

        /// <summary>
        /// Construct an error correction code block header.
        /// </summary>
        /// <param name="field">Parameters of the field.</param>
        /// <param name="message">Set of data codewords that encodes bits in an error-correcting code format.</param>
        /// <param name="ECCWords">Set of data that could be used na data correction.</param>
        /// <returns>An error correction code block.</returns>
        internal static int[] EncodeCodewords(GaloisFieldSpec field, int[] message, int ECCWords)
        {
            ReedSolomonEncoder gf = GetOrCreate(field);
            // Returns only the check words. The message is not copied into the result.
            return gf.Encode(message, ECCWords);
        }

        /// <summary>
        /// Constructs an inverse field element log-exp tables based on <b>int</b> arrays.
        /// generates all possible powers of the primitive in the finite field G(2^m).
        /// </summary>
        private void BuildAlphaTables()
        {
            indexOf = new int[symbolCount];
            alphaTo = new int[symbolCount];
            int x = 1;
            // Multiplies by alpha (x<<1), reducing by the primitive on overflow. For size 64 and
            // prim 67: 32<<1 = 64, then 64 ^ 67 = 3.
            for (int i = 0; i < symbolCount - 1; i++)
            {
                alphaTo[i] = x;
                x = x << 1;
                if (x >= symbolCount)
                {
                    x ^= primitive;
                }
            }
            for (int i = 0; i < symbolCount - 1; i++)
                indexOf[alphaTo[i]] = i;
            // Zero has no logarithm. The index size - 1, which alphaTo never uses, marks it.
            indexOf[0] = symbolCount - 1;
        }

        /// <summary>
        /// Generates exponential and logarithm tables base for a finite field G(2^m) by log table.
        /// </summary>
        private void BuildLogExpTables()
        {
            logTable = new int[symbolCount];
            expTable = new int[symbolCount];
            // Placeholder log for zero. Multiply tests for zero before any lookup, so this entry
            // is never used in a product.
            logTable[0] = 1 - symbolCount;
            expTable[0] = 1;
            for (int i = 1; i < symbolCount; i++)
            {
                expTable[i] = expTable[i - 1] * 2;
                if (expTable[i] >= symbolCount)
                {
                    expTable[i] ^= primitive;
                }
                logTable[expTable[i]] = i;
            }
        }

        /// <summary>
        /// Multiplies two field elements.
        /// </summary>
        /// <param name="x">The first multiplier.</param>
        /// <param name="y">The second multiplier.</param>
        /// <returns>The product of the field elements.</returns>
        private int Multiply(int x, int y)
        {
            if (x == 0 || y == 0)
            {
                return 0;
            }
            // Adds logs modulo size - 1. In GF(64), logs 40 and 30 give 70 % 63 = 7.
            return expTable[(logTable[x] + logTable[y]) % (symbolCount - 1)];
        }

        /// <summary>
        /// Constructs an error correction code block.
        /// </summary>
        /// <param name="message">Set of data codewords that encodes bits in an error-correcting code format.</param>
        /// <param name="ECCWords">Set of data that have to be generated.</param>
        /// <returns>An error correction code block.</returns>
        private int[] Encode(int[] message, int ECCWords)
        {
            int messageLength = message.Length;
            int gfWCount = ECCWords;

            int[] genPoly = new int[gfWCount + 1];
            genPoly[0] = 1;
            // The generator is the product of (x - alpha^i) for i = 1..ECCWords, so its roots
            // start at alpha^1.
            for (int i = 1; i <= gfWCount; i++)
            {
                genPoly[i] = genPoly[i - 1];
                for (int j = i - 1; j >= 1; j--)
                {
                    genPoly[j] = genPoly[j - 1] ^ Multiply(genPoly[j], expTable[i]);
                }
                genPoly[0] = Multiply(genPoly[0], expTable[i]);
            }

            int[] ecc = new int[gfWCount];
            // Polynomial division done as a shift register. After all message symbols, ecc holds
            // the remainder. With ECCWords 0 the result is empty.
            for (int i = 0; i < messageLength; i++)
            {
                int c = ecc[0] ^ message[i];
                for (int j = 0; j < gfWCount; j++)
                {
                    // Shifts the register left and adds c times the matching generator
                    // coefficient.
                    ecc[j] = (j < gfWCount - 1 ? ecc[j + 1] : 0) ^ Multiply(c, genPoly[gfWCount - j - 1]);
                }
            }

            return ecc;
        }

        /// <summary>
        /// Creates an array with polynomial representation of element alpha by specified parameters.
        /// </summary>
        /// <param name="k1">First designations of Alpha element power.</param>
        /// <param name="k2">Second designations of Alpha element power.</param>
        /// <returns>An array with polynomial representation of element alpha.</returns>
        private ElementCounts BuildGeneratorPolynomial(int k1, int k2)
        {
            ElementCounts fieldRep = new ElementCounts();
            // The array is allocated before the range checks; on invalid k1 or k2 the method
            // returns null.
            int[] poly = new int[polynomialLength + 1];
            fieldRep.segmentWidths = poly;

            if (k1 < 0 || k1 > maxExponent)
                return null;
            // k2 must leave room below maxExponent after k1.
            if (k2 < 0 || k2 >= maxExponent - k1)
                return null;
            fieldRep.endIndex = k2;
            fieldRep.startIndex = k1;

            poly[0] = 1;
            int i = 0;
            int n = 1;
            while (i < k1)
            {
                poly[i + 1] = 1;

                for (int k = i; k > 0; k--)
                {
                    // A zero coefficient has no log, so it only takes the lower term.
                    poly[k] = (poly[k] == 0) ? poly[k - 1] : poly[k - 1] ^ alphaTo[Modulo(indexOf[poly[k]] + n)];
                }
                poly[0] = alphaTo[Modulo(indexOf[poly[0]] + n)];
                i++;
                n++;
            }

            // Converts the coefficients to log form. Later users must index alphaTo and not use
            // the values as field elements.
            for (i = 0; i <= k1; i++)
                poly[i] = indexOf[poly[i]];
            return fieldRep;
        }

        /// <summary>
        /// Modulo operation using the '%' operator.
        /// </summary>
        /// <param name="a">Value for modulo.</param>
        /// <returns>Result of an operator % (Remainder).</returns>
        private int Modulo(int a)
        {
            // Expects a nonnegative argument; a negative a would give a negative index.
            return a % maxExponent;
        }

        /// <summary>
        /// Global class hash for storing parameters of finite fields.
        /// </summary>
        private static Dictionary<GaloisFieldSpec, ReedSolomonEncoder> GFs = new Dictionary<GaloisFieldSpec, ReedSolomonEncoder>();
    }
}

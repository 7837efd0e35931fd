/*
 * Turns text from a ContentStreamSource into a char-code-to-glyph-name map, a transform matrix, a
 * scale and a limit value. Load does all the work. It reads the text and finds a marker string.
 * When the marker lies past the start, it either copies a built-in table from GlyphCodeTables or
 * parses code and name entries with a TokenReader. It then looks for a matrix and a scale whether
 * or not the marker was found. The results sit in fields that the accessors return, so they only
 * mean something after Load has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace App.Text
{
    internal class EncodingParser
    {
        /// <summary>
        /// Set to true only by the branch that copies the GlyphCodeTables map; otherwise it stays
        /// false.
        /// </summary>
        private bool usesStandardEncoding;
        private System.Collections.Generic.Dictionary<uint, string> codeToName;
        /// <summary>
        /// Starts as an identity matrix and is replaced only when ParseMatrix finds one of its
        /// keys, so text without a matrix keeps identity or the matrix from an earlier Load.
        /// </summary>
        private System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix();
        private int scale;
        /// <summary>
        /// Holds -1 until Load runs; after that it is the marker's position in the text, with -1
        /// meaning not found.
        /// </summary>
        private int markerIndex = -1;
        private int limit;

        internal EncodingParser()
        {
        }

        internal bool UsesStandardEncoding()
        {
            return usesStandardEncoding;
        }

        /// <summary>
        /// Gets a dictionary that stores the char codes and relates them with a glyph names.
        /// </summary>
        internal System.Collections.Generic.Dictionary<uint, string> CodeToName()
        {
            // Null until a Load finds the marker past index 0; a later Load that misses the marker
            // leaves the previous map in place.
            return codeToName;
        }

        /// <summary>
        /// Gets a matrix for text char transformation.
        /// </summary>
        internal System.Drawing.Drawing2D.Matrix Transform()
        {
            return transform;
        }

        internal int Scale()
        {
            return scale;
        }

        internal int MarkerIndex()
        {
            return markerIndex;
        }

        internal int Limit()
        {
            return limit;
        }

        internal void Load(ContentStreamSource source, int length)
        {
            string text;
            // A length of zero means no explicit count, so izs is asked for izo().Length
            // characters instead.
            if (length == 0)
            {
                text = source.izs(source.izo().Length);
            }
            else
            {
                text = source.izs(length);
            }

            markerIndex = text.IndexOf(StringTable.ψ());
            // Position 0 is treated like not found, so a marker at the very start of the text
            // builds no map.
            if (markerIndex > 0)
            {
                codeToName = new System.Collections.Generic.Dictionary<uint, string>();

                // The reader starts at the marker, and the first qgr result is discarded before
                // the token that picks the branch is read.
                TokenReader reader = new TokenReader(text, markerIndex);
                reader.qgr();
                reader.qgm();

                string firstToken = reader.qgr();
                string token;
                // In the built-in branch the map is filled from GlyphCodeTables.oar, and only the
                // limit is read from the text.
                if (firstToken == StringTable.ω())
                {
                    usesStandardEncoding = true;
                    reader.qgm();
                    token = reader.qgr();
                    // An optional ϊ token may come before the required ο token; any other token
                    // throws NotSupportedException.
                    if (token == StringTable.ϊ())
                    {
                        reader.qgm();
                        token = reader.qgr();
                    }
                    if (token != StringTable.ο())
                    {
                        throw new System.NotSupportedException();
                    }
                    reader.qgm();
                    limit = reader.qgk();

                    System.Collections.Generic.Dictionary<uint, string> standardCodes = GlyphCodeTables.oar();
                    foreach (System.Collections.Generic.KeyValuePair<uint, string> pair in standardCodes)
                    {
                        // Add cannot meet a duplicate key here, because the map was created empty
                        // just above and the source dictionary has unique keys.
                        codeToName.Add(pair.Key, pair.Value);
                    }

                }
                else
                {
                    // In the explicit branch the integer and the τ token are consumed first, and
                    // then entries are read until qgl returns true.
                    reader.qgk();
                    reader.qgo(StringTable.τ());
                    while (!reader.qgl())
                    {
                        reader.qgm();
                        string nextToken = null;

                        // search for a decimal integer
                        int code;
                        // An entry is a non-negative integer code, a name token and a ϋ separator;
                        // a negative code or a different separator throws.
                        if (reader.qgp(out code))
                        {
                            if (code < 0)
                            {
                                throw new System.Exception();
                            }

                            uint charCode = (uint)code;
                            reader.qgm();
                            string glyphName = reader.qgr();
                            // The first character of the name is dropped, so a token "ab" is
                            // stored as "b"; a one-character token is kept as it is, and an empty
                            // one adds nothing.
                            if (glyphName.Length > 1)
                            {
                                glyphName = glyphName.Substring(1);
                            }
                            if (glyphName.Length > 0)
                            {
                                // The indexer lets a later entry for the same code overwrite an
                                // earlier one instead of throwing.
                                codeToName[charCode] = glyphName;
                            }

                            reader.qgm();
                            string separator = reader.qgr();
                            if (separator != StringTable.ϋ())
                            {
                                throw new System.Exception();
                            }
                            reader.qgm();
                            nextToken = reader.qgr();
                        }
                        else
                        {
                            // When no integer is found, up to 10 qgs results are scanned for τ or
                            // ϊ; a null result or ten misses leaves nextToken null, which ends in
                            // NotSupportedException below.
                            for (int attempt = 0; attempt < 10; attempt++)
                            {
                                string candidate = reader.qgs();
                                if (candidate == null)
                                {
                                    break;
                                }

                                if (candidate == StringTable.τ() || candidate == StringTable.ϊ())
                                {
                                    nextToken = candidate;
                                    break;
                                }
                            }
                        }

                        // τ moves on to the next entry, ϊ is skipped, ο ends the loop after
                        // reading the limit, and any other token throws.
                        if (nextToken != StringTable.τ())
                        {
                            if (nextToken == StringTable.ϊ())
                            {
                                reader.qgm();
                                nextToken = reader.qgr();
                            }
                            if (nextToken == StringTable.ο())
                            {
                                reader.qgm();
                                limit = reader.qgk();
                                break;
                            }
                            throw new System.NotSupportedException();
                        }
                    }
                }
            }

            {
                // The matrix and scale are parsed from the whole text, independently of the marker
                // search above.
                System.Drawing.Drawing2D.Matrix matrix = ParseMatrix(text);
                if (matrix != null)
                {
                    transform = matrix;
                }
                scale = ParseScale(text);
            }
        }

        /// <summary>
        /// Parses the font matrix from the text.
        /// </summary>
        private System.Drawing.Drawing2D.Matrix ParseMatrix(string text)
        {
            // The keys are tried in order, and a later key is searched only when the earlier one
            // returned -1; a key found at index 0 stops the search and yields null.
            int index = text.IndexOf(StringTable.υ());
            if (index < 0)
            {
                index = text.IndexOf(StringTable.φ());
                if (index < 0)
                {
                    index = text.IndexOf(StringTable.χ());
                }
            }
            if (index > 0)
            {
                TokenReader reader = new TokenReader(text, index);

                // After the key, qgr and qgn are called before six floats are read in the order
                // m11, m12, m21, m22, dx, dy.
                reader.qgr();
                reader.qgm();
                reader.qgn();
                reader.qgm();

                float m11 = reader.qgq();
                reader.qgm();
                float m12 = reader.qgq();
                reader.qgm();
                float m21 = reader.qgq();
                reader.qgm();
                float m22 = reader.qgq();
                reader.qgm();
                float dx = reader.qgq();
                reader.qgm();
                float dy = reader.qgq();

                // create font matrix
                System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy);
                // scale font matrix
                matrix.Scale(1000, 1000);
                // Matrix.Scale prepends by default, so the linear part is multiplied by 1000 and
                // dx, dy stay unchanged: (0.001, 0, 0, 0.001, 5, 0) becomes (1, 0, 0, 1, 5, 0).
                return matrix;
            }
            return null;
        }

        private int ParseScale(string text)
        {
            string key = StringTable.ς();
            int index = text.IndexOf(key);
            if (index > 0)
            {
                // Unlike ParseMatrix, the reader starts just past the key, so the integer must be
                // the first thing qgp finds.
                TokenReader reader = new TokenReader(text, index + key.Length);

                int value = 0;
                // The integer counts only when σ, τ and Ξ follow it in that order; a mismatch, a
                // missing integer or a key at index 0 gives 0.
                if (reader.qgp(out value))
                {
                    reader.qgm();

                    if (reader.qgr() == StringTable.σ())
                    {
                        reader.qgm();
                        if (reader.qgr() == StringTable.τ())
                        {
                            reader.qgm();
                            if (reader.qgr() == StringTable.Ξ())
                            {
                                return value;
                            }
                        }
                    }
                }
            }
            return 0;
        }
    }
}

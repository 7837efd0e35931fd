using System;
using System.Collections.Generic;

namespace App.Resources
{
    /// <summary>
    /// The symbols of a symbol dictionary being encoded: the symbols exported by the dictionary it
    /// refers to (the input symbols) and the new symbols found on a page.
    /// </summary>
    internal sealed class SymbolDictionary
    {
        #region Fields

        private readonly bool lossy;
        private readonly int inaccuracy;
        private readonly BinaryBitmap[] inputSymbols;
        private readonly List<BinaryBitmap> symbols = new List<BinaryBitmap>();
        private readonly Dictionary<long, List<SymbolRef>> references = new Dictionary<long, List<SymbolRef>>();
        private readonly List<SymbolRef> newSymbols = new List<SymbolRef>();
        private int maxSize;
        private BinaryBitmap[] exported = new BinaryBitmap[0];

        #endregion



        #region Constructors

        internal SymbolDictionary(bool lossy, int inaccuracy, SymbolDictionary previous)
        {
            this.lossy = lossy;
            this.inaccuracy = inaccuracy;
            if (previous == null)
            {
                inputSymbols = new BinaryBitmap[0];
            }
            else
            {
                // the previous dictionary exports all its symbols; trimming may have dropped some of them since
                inputSymbols = previous.GetExportedSymbols();
                HashSet<BinaryBitmap> kept = new HashSet<BinaryBitmap>(previous.GetSymbols());
                foreach (BinaryBitmap symbol in inputSymbols)
                {
                    if (!kept.Contains(symbol))
                        continue;
                    AddReference(new SymbolRef(symbol, symbols.Count));
                    symbols.Add(symbol);
                }
            }
        }

        #endregion



        #region Properties

        internal int Count
        {
            get { return symbols.Count; }
        }

        #endregion



        #region Methods

        internal List<BinaryBitmap> GetSymbols()
        {
            return symbols;
        }

        internal BinaryBitmap[] GetInputSymbols()
        {
            return inputSymbols;
        }

        internal List<SymbolRef> GetNewSymbols()
        {
            return newSymbols;
        }

        internal int GetNewSymbolCount()
        {
            return newSymbols.Count;
        }

        /// <summary>
        /// Refinement of symbols is not used by this encoder, so there is no refinement dictionary.
        /// </summary>
        internal SymbolDictionary GetRefinementDictionary()
        {
            return null;
        }

        internal void SetMaxSize(int value)
        {
            maxSize = value;
        }

        /// <summary>
        /// Returns the dictionary symbol that matches the specified one, adding it when none matches;
        /// the offsets tell where the matched symbol stands relative to the specified one.
        /// </summary>
        internal SymbolRef AddSymbol(BinaryBitmap symbol, out int offsetX, out int offsetY)
        {
            offsetX = 0;
            offsetY = 0;
            List<SymbolRef> sameSize;
            if (references.TryGetValue(GetSizeKey(symbol), out sameSize))
            {
                foreach (SymbolRef reference in sameSize)
                {
                    if (Matches(reference.GetBitmap(), symbol))
                        return reference;
                }
            }
            SymbolRef newSymbol = new SymbolRef(symbol, -1);
            AddReference(newSymbol);
            newSymbols.Add(newSymbol);
            return newSymbol;
        }

        /// <summary>
        /// Orders the new symbols by height and width, as they are coded in height classes, and gives
        /// every symbol its final ID: the symbols kept from the previous dictionary first.
        /// </summary>
        internal void Complete()
        {
            newSymbols.Sort(delegate (SymbolRef a, SymbolRef b)
            {
                int result = a.GetBitmap().GetHeight().CompareTo(b.GetBitmap().GetHeight());
                return result != 0 ? result : a.GetWidth().CompareTo(b.GetWidth());
            });
            foreach (SymbolRef newSymbol in newSymbols)
            {
                newSymbol.SetId(symbols.Count);
                symbols.Add(newSymbol.GetBitmap());
            }
            exported = symbols.ToArray();
        }

        /// <summary>
        /// Returns the symbols that the segment of this dictionary exports: all of its symbols when it was completed.
        /// </summary>
        internal BinaryBitmap[] GetExportedSymbols()
        {
            return exported;
        }

        /// <summary>
        /// Drops the larger part of the symbols: at level 1 the larger half, at level 2 three quarters ...
        /// </summary>
        internal static void TrimSymbols(List<BinaryBitmap> symbols, int level)
        {
            int keep = symbols.Count >> level;
            symbols.Sort(delegate (BinaryBitmap a, BinaryBitmap b) { return a.GetData().Length.CompareTo(b.GetData().Length); });
            symbols.RemoveRange(keep, symbols.Count - keep);
        }

        /// <summary>
        /// Returns the number of bytes the symbol bitmaps take.
        /// </summary>
        internal static int GetUsedMemory(List<BinaryBitmap> symbols)
        {
            int size = 0;
            foreach (BinaryBitmap symbol in symbols)
                size += symbol.GetData().Length;
            return size;
        }

        private void AddReference(SymbolRef reference)
        {
            List<SymbolRef> sameSize;
            long key = GetSizeKey(reference.GetBitmap());
            if (!references.TryGetValue(key, out sameSize))
                references.Add(key, sameSize = new List<SymbolRef>());
            sameSize.Add(reference);
        }

        private static long GetSizeKey(BinaryBitmap symbol)
        {
            return ((long)symbol.GetWidth() << 32) | (uint)symbol.GetHeight();
        }

        /// <summary>
        /// Compares two symbols: lossless coding needs equal pixels, lossy coding allows the
        /// inaccuracy (in percent of the pixels) to differ.
        /// </summary>
        private bool Matches(BinaryBitmap a, BinaryBitmap b)
        {
            int allowed = lossy ? a.GetWidth() * a.GetHeight() * inaccuracy / 100 : 0;
            int different = 0;
            for (int y = 0; y < a.GetHeight(); y++)
            {
                for (int x = 0; x < a.GetWidth(); x++)
                {
                    if (a.GetPixel(x, y) != b.GetPixel(x, y) && ++different > allowed)
                        return false;
                }
            }
            return true;
        }

        #endregion
    }
}

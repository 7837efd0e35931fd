using System.Collections.Generic;

namespace App.Resources
{
    /// <summary>
    /// A symbol of a symbol dictionary, referred to by the instances of a text region; its ID is
    /// final once the dictionary is complete.
    /// </summary>
    internal sealed class SymbolRef
    {
        private readonly BinaryBitmap bitmap;
        private int id;

        internal SymbolRef(BinaryBitmap bitmap, int id)
        {
            this.bitmap = bitmap;
            this.id = id;
        }

        internal BinaryBitmap GetBitmap() { return bitmap; }
        internal int GetWidth() { return bitmap.GetWidth(); }
        internal int GetId() { return id; }
        internal void SetId(int value) { id = value; }
    }

    /// <summary>
    /// An instance of a symbol in a text region: the symbol, its place, and its coded S and T offsets.
    /// </summary>
    internal sealed class SymbolPlacement
    {
        private readonly SymbolRef symbol;
        private readonly int x;
        private readonly int y;
        private int deltaS;
        private int curT;

        internal SymbolPlacement(SymbolRef symbol, int x, int y)
        {
            this.symbol = symbol;
            this.x = x;
            this.y = y;
        }

        internal SymbolRef GetSymbol() { return symbol; }
        internal int GetSymbolId() { return symbol.GetId(); }
        internal int GetX() { return x; }
        internal int GetY() { return y; }
        internal int GetDeltaS() { return deltaS; }
        internal void SetDeltaS(int value) { deltaS = value; }
        internal int GetCurT() { return curT; }
        internal void SetCurT(int value) { curT = value; }
    }

    /// <summary>
    /// A strip of a text region: the strip step from the previous strip (DT), the strip index and its instances.
    /// </summary>
    internal sealed class SymbolRow
    {
        private readonly int deltaT;
        private int size;
        private readonly List<SymbolPlacement> segments = new List<SymbolPlacement>();

        internal SymbolRow(int deltaT)
        {
            this.deltaT = deltaT;
        }

        internal int GetDeltaT() { return deltaT; }
        internal int GetSize() { return size; }
        internal void SetSize(int value) { size = value; }
        internal List<SymbolPlacement> GetSegments() { return segments; }
    }
}

namespace App
{
    using System.Collections.Generic;
    using System.Drawing;
    using Vintasoft.Imaging.Codecs.ImageFiles;

    /// <summary>
    /// The tiles of a codestream, on the grid the image and tile size segment gives.
    /// </summary>
    internal class TileManager
    {
        SizeSegment _size;
        Tile[,] _tiles;

        internal TileManager(SizeSegment size)
        {
            _size = size;
            _tiles = new Tile[TileCountX, TileCountY];
            for (int i = 0; i < TileCountX; i++)
                for (int j = 0; j < TileCountY; j++)
                    _tiles[i, j] = new Tile();
        }

        internal int TileCountX
        {
            get { return _size.TileCountX; }
        }

        internal int TileCountY
        {
            get { return _size.TileCountY; }
        }

        internal int TileCount
        {
            get { return TileCountX * TileCountY; }
        }

        internal int TileWidth
        {
            get { return _size.TileWidth; }
        }

        internal int TileHeight
        {
            get { return _size.TileHeight; }
        }

        /// <summary>
        /// The tiles, [column, row].
        /// </summary>
        internal Tile[,] Tiles
        {
            get { return _tiles; }
        }

        internal Tile GetTile(int index)
        {
            return _tiles[index % TileCountX, index / TileCountX];
        }

        /// <summary>
        /// Returns the rectangle of a tile on the reference grid, clipped to the image.
        /// </summary>
        internal Rectangle GetTileRect(int index)
        {
            int p = index % TileCountX, q = index / TileCountX;
            int x0 = System.Math.Max(_size.TileLeft + p * _size.TileWidth, _size.ImageLeft);
            int y0 = System.Math.Max(_size.TileTop + q * _size.TileHeight, _size.ImageTop);
            int x1 = System.Math.Min(_size.TileLeft + (p + 1) * _size.TileWidth, _size.ImageRight);
            int y1 = System.Math.Min(_size.TileTop + (q + 1) * _size.TileHeight, _size.ImageBottom);
            return Rectangle.FromLTRB(x0, y0, x1, y1);
        }

        internal void Free()
        {
            _tiles = new Tile[0, 0];
        }
    }

    /// <summary>
    /// A tile: where its tile-parts' data lie, and its decoded pixels while they are kept.
    /// </summary>
    internal class Tile
    {
        List<long[]> _parts = new List<long[]>();

        internal byte[] Pixels;
        internal int PixelWidth;
        internal int PixelHeight;
        internal int Reduce;

        internal void AddPart(long offset, long length)
        {
            _parts.Add(new long[] { offset, length });
        }

        internal byte[] ReadData(ImageFileSource source)
        {
            long total = 0;
            foreach (long[] part in _parts)
                total += part[1];
            byte[] data = new byte[total];
            int pos = 0;
            foreach (long[] part in _parts)
            {
                source.Position = part[0];
                source.ReadBytes(data, pos, (int)part[1]);
                pos += (int)part[1];
            }
            return data;
        }

        internal void CleanMemory()
        {
            Pixels = null;
        }
    }

    /// <summary>
    /// The number of threads the decoder may use; tiles are decoded on the calling thread.
    /// </summary>
    internal static class ThreadManager
    {
        static int _threadCount = 1;

        internal static int ThreadCount
        {
            get { return _threadCount; }
        }

        internal static void CreateThreads(int count)
        {
            _threadCount = System.Math.Max(1, count);
        }
    }

    /// <summary>
    /// Thrown when the user cancels decoding through the progress event.
    /// </summary>
    internal class SignalToStopException : System.Exception
    {
    }

    /// <summary>
    /// A JP2 box (or, for the codestream, a J2K codestream).
    /// </summary>
    internal abstract class BoxBase
    {
        BoxType _type;

        protected BoxBase(BoxType type)
        {
            _type = type;
        }

        internal BoxType Type
        {
            get { return _type; }
        }
    }
}

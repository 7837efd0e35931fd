/*
 * Splits a PNG-style byte stream into typed chunk objects. ReadAllChunks holds a lock on the
 * source stream and calls ReadChunk repeatedly. Each call reads the length and the four-character
 * type, picks a chunk class from a lazily built type table, and leaves the position at the next
 * chunk's start. Reading stops at the end of data, at a null result, or after an end chunk.
 */
using System;
using System.Collections.Generic;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal class ChunkReader
	{
		private static Dictionary<string, int> chunkTypeIndices;

		internal static PngChunk[] ReadAllChunks(ImageFileSource source)
		{
			List<PngChunk> chunks = new List<PngChunk>();

			lock (source.Stream)
			{
				while (source.Position < source.Length)
				{
					PngChunk chunk = ChunkReader.ReadChunk(source);
					chunks.Add(chunk);
					if (chunk == null || chunk is EndChunk)
					{
						break;
					}
				}
			}
			return chunks.ToArray();
		}

		internal static PngChunk ReadChunk(ImageFileSource source)
		{
			// Fewer than 8 bytes left (length plus type) yields null; e.g. Length 100 at Position
			// 93 returns null, since 93 > 92.
			if (source.Position > source.Length - 8L)
			{
				return null;
			}
			uint length = source.ReadUInt32();
			byte[] typeBytes = source.ReadBytes(4);
			string chunkType = new string(new char[]
			{
				(char)typeBytes[0],
				(char)typeBytes[1],
				(char)typeBytes[2],
				(char)typeBytes[3]
			});
			PngChunk chunk = null;
			// Built once on first use; Add throws if two StringTable types return the same text.
			if (ChunkReader.chunkTypeIndices == null)
			{
				Dictionary<string, int> indices = new Dictionary<string, int>(8);
				indices.Add(StringTable.HeaderChunkType(), 0);
				indices.Add(StringTable.PaletteChunkType(), 1);
				indices.Add(StringTable.DataChunkType(), 2);
				indices.Add(StringTable.GenericChunkType(), 3);
				indices.Add(StringTable.PhysicalDimensionsChunkType(), 4);
				indices.Add(StringTable.TextChunkType(), 5);
				indices.Add(StringTable.AnnotationsChunkType(), 6);
				indices.Add(StringTable.EndChunkType(), 7);
				ChunkReader.chunkTypeIndices = indices;
			}
			int index;
			if (ChunkReader.chunkTypeIndices.TryGetValue(chunkType, out index))
			{
				switch (index)
				{
				case 0:
					chunk = new HeaderChunk(source, length);
					break;
				case 1:
					chunk = new PaletteChunk(source, length);
					break;
				case 2:
					chunk = new DataChunk(source, length);
					break;
				case 3:
					chunk = new GenericChunk(source, length);
					break;
				case 4:
					chunk = new PhysicalDimensionsChunk(source, length);
					break;
				case 5:
					chunk = new TextChunk(source, length);
					break;
				case 6:
					chunk = new AnnotationsChunk(source, length);
					break;
				case 7:
					chunk = new EndChunk(source);
					break;
				}
			}
			if (chunk == null)
			{
				chunk = new UnknownChunk(source, length, chunkType);
			}
			// Jumps past the whole chunk however much its constructor read, clamped so that a
			// truncated last chunk leaves Position at the stream end.
			source.Position = Math.Min(chunk.Offset + chunk.Length, source.Length);
			return chunk;
		}
	}
}

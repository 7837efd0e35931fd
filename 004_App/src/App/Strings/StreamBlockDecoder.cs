/*
 * Decodes the whole input from byte 0, finishing each line as it completes, by calling DecodeBlock
 * until it reports finished, then returns reader.bxz().
 */
namespace App.Strings
{
	internal sealed class StreamBlockDecoder : BlockDecoder
	{
		internal StreamBlockDecoder(byte[] data, int offset, bool aligned, int lineWidth, int rows, OutputBuffer target) : base(data, offset, aligned, lineWidth, rows, target)
		{
		}

		internal override int Decode()
		{
			byte[] data = InputData();
			BitReader reader = CreateBitReader(data, 0);
			uint bits = reader.bya();
			int bitOffset = 0;
			bool finished;
			do
			{
				DecodeBlock(data, ref reader, true, ref bits, ref bitOffset, out finished);
			}
			while (!finished);
			return reader.bxz();
		}
	}
}

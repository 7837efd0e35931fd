/*
 * Pairs a one-byte tag with a 32-bit unsigned value; Empty holds both as zero.
 */
namespace BitStreams
{    
    internal class TagValuePair
    {
		internal byte Tag;
		internal uint Value;

		internal TagValuePair()
        {
        }

		internal TagValuePair(byte id, uint msg)
		{
			this.Tag = id;
			this.Value = msg;
		}

		internal static readonly TagValuePair Empty = new TagValuePair(0, 0);
    }
}

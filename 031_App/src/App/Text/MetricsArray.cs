namespace App.Text
{
	internal class MetricsArray
	{
		private double[] values;

		private short[] rawValues;

		/// <summary>
		/// Reads byteCount/2 signed 16-bit values, so 10 bytes give 5 values; an odd trailing byte
		/// is left unread.
		/// </summary>
		internal MetricsArray(FontStream source, uint byteCount)
		{
			rawValues = new short[byteCount / 2];
			for (uint i = 0u; i < rawValues.Length; i++)
			{
				rawValues[i] = source.ReadInt16();
			}
		}

		/// <summary>
		/// Must run before SetValue or GetValue, since the double array stays null until then.
		/// Later calls overwrite any edits with the raw values.
		/// </summary>
		internal void ConvertToDouble()
		{
			if (values == null)
			{
				values = new double[rawValues.Length];
			}
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = rawValues[i];
			}
		}

		internal void SetValue(uint index, double value)
		{
			values[index] = value;
		}

		internal double GetValue(uint index)
		{
			return values[index];
		}
	}
}

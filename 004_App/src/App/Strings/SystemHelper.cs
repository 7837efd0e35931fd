using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace App.Strings {
	internal static class SystemHelper {
		internal static int ProcessorCount {
			get {
				// Cached once; -1 marks "not yet read".
				if(processorCount < 0) {
					processorCount = Environment.ProcessorCount;
				}
				return processorCount;
			}
		}
		private static PerformanceCounter memoryCounter = null;
		private static int processorCount = -1;

		internal static long GetMemoryUsage() {
			try {
				if(memoryCounter == null) {
					memoryCounter = new PerformanceCounter(BlobTextReader.TextAt5882Len12(), BlobTextReader.TextAt4284Len32());
				}
				// The counter reading is scaled by 1024*1024 to bytes; any failure falls back to
				// the managed heap size.
				return Convert.ToInt64(memoryCounter.NextValue() * 1024 * 1024);
			} catch {
			}
			return GC.GetTotalMemory(false);
		}

		internal static Dictionary<TValue, TKey> Invert<TKey, TValue>(Dictionary<TKey, TValue> source) {
			Dictionary<TValue, TKey> result = new Dictionary<TValue, TKey>(source.Keys.Count);
			foreach(TKey key in source.Keys) {
				// Duplicate values overwrite, so the last key enumerated wins in the inverted map.
				result[source[key]] = key;
			}
			return result;
		}

		internal static void Resize(ref int[] values, int length) {
			if(length != values.Length) {
				int[] resized = new int[length];
				// Growing keeps all old values and zero-fills the tail; shrinking truncates.
				Array.Copy(values, resized, length > values.Length?values.Length:length);
				values = resized;
			}
		}
		
		internal static int[] ReversedCopy(int[] values) {
			int[] result = new int[values.Length];
			Array.Copy(values, result, values.Length);
			Array.Reverse(result);
			return result;
		}
	}
}

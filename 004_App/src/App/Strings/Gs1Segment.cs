/*
 * Parses one format tag into a length and three flags: numeric (leading N), prefixed, and
 * check-digit (trailing C).
 */
using System;

namespace App.Strings
{
	internal class Gs1Segment
	{
		internal Gs1Segment(string tag)
		{
			// Upper-casing lets lower-case tags match; an empty tag throws at tag[0].
			tag = tag.ToUpper();
			if('N' == tag[0]) {
			    this.startsWithN = true;
			} else {
			    this.startsWithN = false;
			}
			this.hasPrefix = tag.Contains(BlobTextReader.ReadText276());
			if('C' == tag[tag.Length - 1])
			{
				this.hasCheckSuffix = true;
				tag = tag.Substring(0, tag.Length - 1);
			}
			// Prefixed tags skip three leading characters, others one; a non-numeric rest throws
			// from Convert.ToInt32.
			if(this.hasPrefix)
			{
				this.value = Convert.ToInt32(tag.Substring(3));
			}
			else
			{
				this.value = Convert.ToInt32(tag.Substring(1));
			}
			// "n13c" ends with value 14: 13 data characters plus the check digit.
			if(this.hasCheckSuffix)
			{
				this.value++;
			}
		}

        private bool hasCheckSuffix;
		internal bool HasCheckSuffix()
		{
			return this.hasCheckSuffix;
		}

		private int value;
		internal int GetValue()
		{
			return this.value;
		}

        private bool hasPrefix;
        internal bool HasPrefix() {
            return this.hasPrefix;
        }
        private bool startsWithN;
        internal bool StartsWithN() {
            return this.startsWithN;
        }
	}
}

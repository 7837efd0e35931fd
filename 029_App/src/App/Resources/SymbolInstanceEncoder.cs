using System.Collections.Generic;

namespace App.Resources 
{
	/// <summary>
	/// Represents horizontal row-wise storage for bitmap compression.
	/// </summary>
	internal partial class SymbolInstanceEncoder
	{
		// List of binary image rows
		List<SymbolRow> rows = new List<SymbolRow>();
		
		// List of descriptions of compressed segments
		List<SymbolPlacement> segments = new List<SymbolPlacement>();

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolInstanceEncoder"/> class.
		/// </summary>
		internal SymbolInstanceEncoder()
		{ 
		}

		// Image width
		int width;

		/// <summary>
		/// Gets image width.
		/// </summary>
		internal int GetWidth()
		{ 
			return this.width; 
		}

		/// <summary>
		/// Sets image width.
		/// </summary>
		internal void SetWidth(int width)
		{
			this.width = width;
		}
		
		/// <summary>
		/// Gets the count of horizontal segments.
		/// </summary>
		internal int GetSegmentCount()
		{ 
			return this.segments.Count; 
		}

		// Image height
		int height;
		
		/// <summary>
		/// Gets image height.
		/// </summary>
		internal int GetHeight()
		{ 
			return this.height; 
		}

		/// <summary>
		/// Sets image height.
		/// </summary>
		internal void SetHeight(int height)
		{
			this.height = height;
		}
		
		/// <summary>
		/// Adds the horizontal segment.
		/// </summary>
		/// <param name="seg">The segment to add.</param>
		internal void AddSegment(SymbolRef seg, int indexInStorage, int ad)
		{
			// add segment to the list
			segments.Add(new SymbolPlacement(seg, indexInStorage, ad));
		}

		/// <summary>
		/// Prepares the segments of the specified symbol region.
		/// </summary>
		/// <param name="region">The symbol region.</param>
		internal void Build(BinaryBitmap region)
		{
			// preprocess symbols (symbols inside and 
			// symbols sticked to the image edges)
			PlaceInlineSymbols(region);

			// combine segments
			CombineSegments();
		}

		
		/// <summary>
		/// Encodes the rows of segments.
		/// </summary>
		/// <param name="state">The text region parameters.</param>
		/// <param name="page">The encoder to write to.</param>
		internal void Encode(TextRegionParams state, ArithmeticEncoder page)
		{
			// The decoder reads these values in exactly this order: width, then for each row
			// deltaT and its symbols, then the row end.
			IntegerEncoder.Encode(state.DeltaTContexts, page, this.GetWidth());

			// for each row
			foreach (SymbolRow segment_row in rows)
			{
				IntegerEncoder.Encode(state.DeltaTContexts, page, segment_row.GetDeltaT());

				bool first = true;

				// for each segment
				foreach (SymbolPlacement region in segment_row.GetSegments())
				{
					if (first)
					{
						IntegerEncoder.Encode(state.FirstSContexts, page, region.GetDeltaS());
						first = false;
					}
					else
					{
						IntegerEncoder.Encode(state.DeltaSContexts, page, region.GetDeltaS());
					}

					// The current T value is written only when there is more than one strip.
					if (state.Strips != 1)
						IntegerEncoder.Encode(state.CurrentTContexts, page, region.GetCurT());

					IntegerEncoder.Encode(state.SymbolIdContexts, page, state.SymbolCodeLength, region.GetSymbolId());
				}

				// stop the row
				IntegerEncoder.Encode(state.DeltaSContexts, page);
			}
		}

		/// <summary>
		/// Draws the inline symbols into the specified region and removes them
		/// from the list of segments.
		/// </summary>
		/// <param name="region">The symbol region.</param>
		private void PlaceInlineSymbols(BinaryBitmap region)
		{
			// The loop runs backwards so RemoveAt does not shift entries that have not been
			// visited yet.
			for (var i = segments.Count - 1; i >= 0; i--)
			{
				if (segments[i].GetSymbolId() < 0) // inline symbol
				{
					var seg = this.segments[i];
					region.Combine(seg.GetSymbol().GetBitmap(), seg.GetX(), seg.GetY(), global::App.Resources.ModeByte.Or);
					this.segments.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Combines all segments into single row-wise storage.
		/// </summary>
		private void CombineSegments()
		{
			// Sizes are counted in units of pixel_size (8). Example: with previous_size 2 and Y
			// 21, free_space is 5 and free_bytes is 0, so the symbol stays in the current row with
			// CurT 5. With Y 40, free_bytes is 3, and a new row of size 5 starts.
			int previous_size = 0;
			int pixel_size = 8;

			foreach (SymbolPlacement seg in segments)
			{
				int seg_index = seg.GetX();
				int seg_size = seg.GetY();
				// free space in the row
				int free_space = seg_size - (previous_size * pixel_size);
				int free_bytes = free_space / pixel_size;

				if (this.rows.Count == 0) // row storage is empty
				{
					// create new horizontal row
					SymbolRow newrow = new SymbolRow(free_bytes);
					newrow.SetSize(free_bytes);
					previous_size = newrow.GetSize();
					this.rows.Add(newrow);
					// In the first row, deltaS is the absolute X.
					seg.SetDeltaS(seg_index);
					seg.SetCurT(free_space % pixel_size);
					newrow.GetSegments().Add(seg);
				}
				else
				{
					SymbolRow lastrow = this.rows[this.rows.Count - 1];

					if (free_bytes > 0)
					{
						// create new horizontal row
						SymbolRow newrow = new SymbolRow(free_bytes);
						newrow.SetSize(lastrow.GetSize() + free_bytes);
						previous_size = newrow.GetSize();
						this.rows.Add(newrow);
						// In a new row, deltaS is measured from the first symbol of the previous
						// row.
						seg.SetDeltaS(seg_index - lastrow.GetSegments()[0].GetX());
						seg.SetCurT(free_space % pixel_size);
						newrow.GetSegments().Add(seg);
					}
					else
					{
						SymbolRow currow = this.rows[this.rows.Count-1];
						// last segment of the row
						var lastseg = currow.GetSegments()[currow.GetSegments().Count - 1];

						// In the same row, deltaS is the gap after the right edge of the previous
						// symbol.
						seg.SetDeltaS(seg_index - lastseg.GetX() - lastseg.GetSymbol().GetWidth() + 1);
						seg.SetCurT(free_space % pixel_size);
						currow.GetSegments().Add(seg);
					}
				}
			}
		}
	}
}

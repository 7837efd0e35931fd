using System;
using System.Collections;
using System.Drawing;
namespace IxbevelSoft.Barcode
{
	/// <summary>
	/// Collection of the barcodes.
	/// </summary>
	public sealed class BarcodeInfoCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Indexer.
		/// </summary>
		public BarcodeInfo this[int index]
		{
			get { return ((BarcodeInfo)List[index]); }
			set { List[index] = value; }
		}
		

		/// <summary>
		/// Time of barcodes reading.
		/// </summary>
		internal TimeSpan readTime = new TimeSpan(0);
		
		/// <summary>
		/// Gets time of barcodes reading.
		/// </summary>
		public TimeSpan BarcodesReadTime
		{
			get { return readTime; }
		}
		
		/// <summary>
		/// Adds barcode to the collection or joins it with the found barcode that has the same value.
		/// </summary>
		internal int AddBarcode(BarcodeInfo b)
		{
			if (b == null) return -1;
			// IndexOf(string) returns the last match, so a join always goes to the most recently
			// added barcode with this value.
			int num = IndexOf(b.Value);
			if (num >= 0)
			{
				// A hit within 20 pixels of the stored one is taken as the same barcode continuing
				// downward; otherwise both are kept. Example: stored StartLeft 100 and StartBottom
				// 50, new StartLeft 105 and StartTop 60 give differences 5 and 10, so they are
				// joined.
				if (Math.Abs(this[num].StartLeft - b.StartLeft) >= 20 || Math.Abs(this[num].StartBottom - b.StartTop) >= 20)
				{
					return List.Add(b);
				}
				// The join grows the stored barcode downward by taking the new bottom edges and
				// the larger bottom. Both a join and a null input return -1, so callers cannot
				// tell them apart by the result.
				this[num].StopLeft = b.StopLeft;
				this[num].StopRight = b.StopRight;
				this[num].StartBottom = Math.Max(b.StartBottom, this[num].StartBottom);
				return -1;
			}
			return List.Add(b);
		}

		/// <summary>
		/// Returns zero-based index of parameter value
		/// </summary>
		/// <param name="value">BarcodeInfo value for searching</param>
		/// <returns>zero-based index of parameter value</returns>
		public int IndexOf(BarcodeInfo value)
		{
			return List.IndexOf( value );
		}

		/// <summary>
		/// Returns zero-based index of parameter value
		/// </summary>
		/// <param name="value">String value for searching</param>
		/// <returns>zero-based index of parameter value</returns>
		public int IndexOf(string value)
		{
			// The loop never stops early, so the last match wins. Returns -1 when there is no
			// match. An element with a null Value throws here.
			int i = -1;

			foreach (BarcodeInfo bi in List)
				if (bi.Value.Equals(value)) 
					i = IndexOf(bi);

			return i;
		}
		
		/// <summary>
		/// Removes barcode from the collection.
		/// </summary>
		internal void RemoveBarcode(BarcodeInfo b)
		{
			List.Remove(b);
		}


		/// <summary>
		/// Determines whether the collection contains a specific value.
		/// </summary>
		/// <param name="value">BarcodeInfo value for searching</param>
		/// <returns>true, if collection contains a specific value</returns>
		public bool Contains(BarcodeInfo value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Determines whether the collection contains a specific value.
		/// </summary>
		/// <param name="value">String value for searching</param>
		/// <returns>true, if collection contains a specific value</returns>
		public bool Contains(string value)
		{
			return (IndexOf(value) >= 0);
		}


		/// <summary>
		/// Removes help and colliding barcodes from the collection.
		/// </summary>
		internal void RemoveFalseBarcodes()
		{
			// CREATE DELETELIST
			//
			ArrayList deleteList = new ArrayList();

			// SEARCH HELP BARCODES
			//
			foreach (BarcodeInfo barcode in this)
			{
				// A negative coordinate on any corner marks a help barcode. These are removed
				// before the collision pass so they never win or lose a collision.
				if (barcode.LeftTopCorner.X < 0 ||
					barcode.LeftTopCorner.Y < 0 ||
					barcode.LeftBottomCorner.X < 0 ||
					barcode.LeftBottomCorner.Y < 0 ||
					barcode.RightTopCorner.X < 0 ||
					barcode.RightTopCorner.Y < 0 ||
					barcode.RightBottomCorner.X < 0 ||
					barcode.RightBottomCorner.Y < 0)
					deleteList.Add(barcode);
			}

			// REMOVE HELP BARCODES
			//
			foreach (BarcodeInfo helpBarcode in deleteList)
				RemoveBarcode(helpBarcode);
				
			// CLEAR DELETELIST
			//
			deleteList.Clear();

			// CHECK COLLETCION BARCODES FOR COLLISIONS		
			//
			foreach(BarcodeInfo currBarcode in this)
			{
				// CHECK EAN WITH EAN+2 AND EAN+5
				//
				if (currBarcode.Type == BarcodeType.CodeEAN)
					foreach(BarcodeInfo nextBarcode in this)
						if (nextBarcode.Type == BarcodeType.CodeEANPlus &&
							currBarcode.StartRight < nextBarcode.StartLeft)
							if ((currBarcode.StartTop <= nextBarcode.StartTop && currBarcode.StartBottom > nextBarcode.StartTop) ||
								(nextBarcode.StartTop <= currBarcode.StartTop && nextBarcode.StartBottom > currBarcode.StartTop))
							{
								// The add-on is appended after a space, and the box is widened to
								// the add-on's right edge. The break means at most one add-on
								// joins each EAN. The two vertical-range tests above accept either
								// barcode starting inside the other's height.
								currBarcode.Value = currBarcode.Value + " " + nextBarcode.Value;
								currBarcode.StartRight = nextBarcode.StartRight;
								currBarcode.StopRight = nextBarcode.StopRight;
								currBarcode.StartTop = Math.Min(currBarcode.StartTop, nextBarcode.StartTop);
								deleteList.Add(nextBarcode);
								break;
							}
							

				// WRONG ALIGNMENT BARCODE
				//
				if (currBarcode.StartTop == currBarcode.StartBottom
					&& !(currBarcode.Type == BarcodeType.CodePostnet)
					&& !deleteList.Contains(currBarcode)) deleteList.Add(currBarcode);

				// CREATE RECTANGLE AND SEACH RECTANGLE FOR HELP BARCODE
				//
				Rectangle currBarcodeRectorial = new Rectangle(currBarcode.StartLeft, currBarcode.StartTop,
					 currBarcode.StartRight - currBarcode.StartLeft, currBarcode.StartBottom - currBarcode.StartTop);

				// Every ordered pair is visited in both directions. Barcodes already marked for
				// deletion take no further part.
				foreach(BarcodeInfo nextBarcode in this)
				{
					// NO CHECK FOR DEAD BARCODES
					//
					if (currBarcode == nextBarcode ||
						deleteList.Contains(currBarcode) ||
						deleteList.Contains(nextBarcode)) continue;
					
					// CREATE NEXT RECTORIAL
					//
					Rectangle nextBarcodeRectorial = new Rectangle(nextBarcode.StartLeft, nextBarcode.StartTop,
						nextBarcode.StartRight - nextBarcode.StartLeft, nextBarcode.StartBottom - nextBarcode.StartTop);
					
					// COLLISION BARCODES CHOISE
					//
					if (currBarcodeRectorial.IntersectsWith(nextBarcodeRectorial))
					{
						// Order of rules: the longer value wins. For equal values the pair member
						// seen later is dropped. For equal widths the taller one wins. Otherwise
						// the wider one wins.
						if (currBarcode.Value.Length != nextBarcode.Value.Length)
						{
							if (currBarcode.Value.Length > nextBarcode.Value.Length)
							{
								if (!deleteList.Contains(nextBarcode)) deleteList.Add(nextBarcode);
								continue;
							}
							if (!deleteList.Contains(currBarcode)) deleteList.Add(currBarcode);
							continue;
						}

						// Whichever of two equal values is reached first as currBarcode survives,
						// because its partner is marked before the reverse pair is visited.
						if (currBarcode.Value == nextBarcode.Value)
						{
							if (!deleteList.Contains(nextBarcode)) deleteList.Add(nextBarcode);
							continue;
						}

						if (currBarcodeRectorial.Width == nextBarcodeRectorial.Width)
						{
							if (currBarcodeRectorial.Height != nextBarcodeRectorial.Height)
							{
								if (currBarcodeRectorial.Height > nextBarcodeRectorial.Height)
								{
									if (!deleteList.Contains(nextBarcode)) deleteList.Add(nextBarcode);
									continue;
								}
								if (!deleteList.Contains(currBarcode)) deleteList.Add(currBarcode);
								continue;
							}
							// Same width, same height and different values of equal length: both
							// are kept.
							continue;
						}

						if (currBarcodeRectorial.Width > nextBarcodeRectorial.Width)
						{
							if (!deleteList.Contains(nextBarcode)) deleteList.Add(nextBarcode);
							continue;
						}

						if (!deleteList.Contains(currBarcode)) deleteList.Add(currBarcode);
					}
				}
			}

			// REMOVE "HELP" BARCODES
			//
			foreach (BarcodeInfo helpBarcode in deleteList)
				RemoveBarcode(helpBarcode);
		}
	}
}

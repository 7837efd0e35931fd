using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;
using Vintasoft.Imaging.Annotation.TypeConverters;


namespace Vintasoft.Imaging
{
	/// <summary>
	/// Represents padding or space between different parts of UI element.
	/// </summary>
	[Serializable]
	[TypeConverterAttribute(typeof(PaddingFConverter))]
	public struct PaddingF : ISerializable
	{
		#region Fields

		/// <summary>
		/// The padding with all edges zero.
		/// </summary>
		public static readonly PaddingF Empty = new PaddingF(0);

		/// <summary>
		/// The four edge values are the whole state, so a default instance has every edge at zero.
		/// </summary>
		float bottomInt;
		float leftInt;
		float rightInt;
		float topInt;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PaddingF"/> class.
		/// </summary>
		/// <param name="all">A padding value for all edges.</param>
		public PaddingF(float all)
			:this(all, all, all, all)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PaddingF"/> class.
		/// </summary>
		/// <param name="left">The padding value for the left edge.</param>
		/// <param name="top">The padding value for the top edge.</param>
		/// <param name="right">The padding value for the right edge.</param>
		/// <param name="bottom">The padding value for the bottom edge.</param>
		public PaddingF(float left, float top, float right, float bottom)
		{
			leftInt = left;
			topInt = top;
			rightInt = right;
			bottomInt = bottom;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PaddingF"/> class.
		/// </summary>
		/// <param name="info">Holds all the data needed to serialize or deserialize an object.</param>
		/// <param name="context">Describes the source and destination of the serialized stream specified by info.</param>
		public PaddingF(SerializationInfo info, StreamingContext context)
		{
			// A missing info fails here rather than inside the first GetValue call.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// "Specified" is true only when the edges differed at save time, which matches
			// GetObjectData. It picks between four stored edges and a single "All" value.
			bool edgesSpecified = (bool) info.GetValue("Specified", typeof(bool));
			if (edgesSpecified)
			{
				this.leftInt = (float) info.GetValue("Left", typeof(float));
				this.topInt = (float) info.GetValue("Top", typeof(float));
				this.rightInt = (float) info.GetValue("Right", typeof(float));
				this.bottomInt = (float) info.GetValue("Bottom", typeof(float));
			}
			else
			{
				// Edges were equal when saved, so one stored value rebuilds all four.
				float allEdges = (float) info.GetValue("All", typeof(float));
				this.leftInt = allEdges;
				this.topInt = allEdges;
				this.rightInt = allEdges;
				this.bottomInt = allEdges;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the padding value for the bottom edge.
		/// </summary>
		[Description("The padding value for the bottom edge.")]
		[RefreshProperties(RefreshProperties.All)]
		public float Bottom
		{
			get
			{
				return this.bottomInt;
			}
			set
			{
				this.bottomInt = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding value for the left edge.
		/// </summary>
		[Description("The padding value for the left edge.")]
		[RefreshProperties(RefreshProperties.All)]
		public float Left
		{
			get
			{
				return this.leftInt;
			}
			set
			{
				this.leftInt = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding value for the right edge.
		/// </summary>
		[Description("The padding value for the right edge.")]
		[RefreshProperties(RefreshProperties.All)]
		public float Right
		{
			get
			{
				return this.rightInt;
			}
			set
			{
				this.rightInt = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding value for the top edge.
		/// </summary>
		[Description("The padding value for the top edge.")]
		[RefreshProperties(RefreshProperties.All)]
		public float Top
		{
			get
			{
				return this.topInt;
			}
			set
			{
				this.topInt = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding value for all the edges.
		/// </summary>
		/// <remarks>If set to different values, return -1.</remarks>
		[Description("The padding value for all the edges.")]
		[RefreshProperties(RefreshProperties.All)]
		public float All
		{
			get
			{
				// When the edges differ, -1 signals that no single value applies. For example,
				// (1,2,1,2) reads as -1 and (3,3,3,3) reads as 3.
				if (this.ShouldSerializeAll())
				{
					return -1;
				}
				// All edges are equal here, so top stands for each of them.
				return this.topInt;
			}
			set
			{
				// Writing All always overwrites all four edges, discarding any per-edge values.
				bottomInt = value;
				topInt = value;
				rightInt = value;
				leftInt = value;
			}
		}
		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// Returns the rectangle that is left inside the specified rectangle when this padding
		/// is taken off its edges.
		/// </summary>
		public System.Drawing.RectangleF ApplyTo(System.Drawing.RectangleF rect)
		{
			return new System.Drawing.RectangleF(
				rect.X + leftInt, rect.Y + topInt,
				rect.Width - leftInt - rightInt, rect.Height - topInt - bottomInt);
		}

		/// <summary>
		/// Returns a string that represents this <see cref="PaddingF"/> object.
		/// </summary>
		/// <returns>A string that represents this <see cref="PaddingF"/>.</returns>
		public override string ToString()
		{
			// The text depends on the current culture's number format.
			return this.ConvertToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Retrieves the serialization object with the data needed to serialize the target <see cref="PaddingF"/> object.
		/// </summary>
		/// <param name="info">For <see cref="PaddingF"/> class not used.</param>
		/// <param name="context">For <see cref="PaddingF"/> class not used.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Differing edges are stored as four values under "Specified" = true. Equal edges are
			// stored as one "All" value, and the deserializing constructor reads whichever form
			// was written.
			if (this.ShouldSerializeAll())
			{
				info.AddValue("Specified", true);
				info.AddValue("Left", this.Left);
				info.AddValue("Top", this.Top);
				info.AddValue("Right", this.Right);
				info.AddValue("Bottom", this.Bottom);
			}
			else
			{
				info.AddValue("Specified", false);
				info.AddValue("All", this.All);
			}
		}
		#endregion

		#region Internal
		internal void ConvertFromString(string toConvert)
		{
			// Braces are stripped first so that "{1,2,3,4}" and "1,2,3,4" parse the same way.
			toConvert = toConvert.Replace("}", ""); 
			toConvert = toConvert.Replace("{", ""); 
			toConvert = toConvert.Trim();
			string[] values = toConvert.Split(',');
			// One value sets every edge, four values set each edge in left, top, right, bottom
			// order, and any other count throws.
			if (values.Length == 1)
			{
				// The invariant culture is used, so the decimal separator is '.' whatever the
				// user's locale.
				All = float.Parse(values[0], CultureInfo.InvariantCulture);
				return;
			}
			if (values.Length == 4)
			{
				leftInt = float.Parse(values[0], CultureInfo.InvariantCulture);
				topInt = float.Parse(values[1], CultureInfo.InvariantCulture);
				rightInt = float.Parse(values[2], CultureInfo.InvariantCulture);
				bottomInt = float.Parse(values[3], CultureInfo.InvariantCulture);
			}
			else
			{
				throw new ArgumentException();
			}
		}


		internal string ConvertToString(CultureInfo culture)
		{
			// Edges are written in left, top, right, bottom order with labels and the given
			// culture's number format.
			return "{Left=" + leftInt.ToString(culture) + ",Top=" + topInt.ToString(culture) +
				",Right=" + rightInt.ToString(culture) + ",Bottom=" + bottomInt.ToString(culture) + "}";
		}

		/// <summary>
		/// Determines whether the edges have different values, so that each
		/// edge must be stored separately.
		/// </summary>
		internal bool ShouldSerializeAll()
		{
			// Any edge differing from left makes the edges unequal; when this returns false, all
			// four are the same.
			return ((leftInt != bottomInt) || (leftInt != topInt) || (leftInt != rightInt));
		}
		#endregion

		#endregion
	}
}

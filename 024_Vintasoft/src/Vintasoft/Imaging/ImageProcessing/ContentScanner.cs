using System;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.ImageProcessing
{
	/// <summary>
    /// Specifies the type of predefined lines.
    /// </summary>
	public enum LinesType
	{
        /// <summary>
        /// Unknown (user specify the line thickness values).
        /// </summary>
		Custom,

        /// <summary>
        /// Tabular lines.
        /// </summary>
        Tables,

        /// <summary>
        /// Form field lines.
        /// </summary>
        FormFieldsLines,

        /// <summary>
        /// Strikeout lines.
        /// </summary>
        StrikeoutLines,

        /// <summary>
        /// Printer artifact lines.
        /// </summary>
        PrinterArtifacts,

        /// <summary>
        /// Noise lines.
        /// </summary>
        NoiseLines
	}

    /// <summary>
    /// Specifies the line ends types.
    /// </summary>
	public enum LineEndsType
	{
        /// <summary>
        /// Both line ends should be available.
        /// </summary>
		BothEnds = 1,

        /// <summary>
        /// One or both line ends should be available.
        /// </summary>
		OneOrBoth = 2,

        /// <summary>
        /// Any line ends can be available.
        /// </summary>
		Any = 3,
	}

    namespace Document
    {
        /// <summary>
        /// Specifies the location of holes.
        /// </summary>
        [Flags]
        public enum HolePunchLocation
        {
            /// <summary>
            /// Holes on left sides of image.
            /// </summary>
            Left = 1,

            /// <summary>
            /// Holes on right sides of image.
            /// </summary>
            Right = 2,

            /// <summary>
            /// Holes on top sides of image.
            /// </summary>
            Top = 4,

            /// <summary>
            /// Holes on bottom sides of image.
            /// </summary>
            Bottom = 8,

            /// <summary>
            /// Hole location is undefined.
            /// </summary>
            Undefined = 16
        }
    }
}

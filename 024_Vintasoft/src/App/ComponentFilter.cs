using System.Collections.Generic;

namespace App
{
    /// <summary>
    /// The other half of ComponentFilter (the constructors stand in AutoTextInvertCommand.cs):
    /// the search settings read by TextBlockDetectCommand and the virtual steps its subclasses override.
    /// </summary>
    partial class ComponentFilter
    {
        #region Fields

        bool searchHorizontal = true;

        bool searchVertical;

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether blocks are searched from line runs (the filter was made with a run length range).
        /// </summary>
        internal bool SupportNegativeSearch
        {
            get { return supportNegativeSearch; }
        }

        /// <summary>
        /// Gets the minimum length of a run.
        /// </summary>
        internal int MinLength
        {
            get { return lineWidth; }
        }

        /// <summary>
        /// Gets the maximum length of a run.
        /// </summary>
        internal int MaxLength
        {
            get { return lineLength; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rows of the mask are scanned for runs.
        /// </summary>
        internal bool SearchHorizontal
        {
            get { return searchHorizontal; }
            set { searchHorizontal = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the columns of the mask are scanned for runs (the mask is transposed).
        /// </summary>
        internal bool SearchVertical
        {
            get { return searchVertical; }
            set { searchVertical = value; }
        }

        /// <summary>
        /// Gets the distance between scanned rows (0 or less: every row).
        /// </summary>
        internal int HorizontalStep
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the distance between scanned columns (0 or less: every column).
        /// </summary>
        internal int VerticalStep
        {
            get { return 0; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the area of a component that starts with the given run, or null.
        /// </summary>
        internal virtual ImageBounds ExtractComponent(BinaryMask mask, ImageBounds bounds)
        {
            return null;
        }

        /// <summary>
        /// Returns the block found in the given area, or null.
        /// </summary>
        internal virtual DetectedBlock CreateBlock(BinaryMask mask, ImageBounds bounds, double minConfidence)
        {
            return null;
        }

        /// <summary>
        /// Returns all blocks of the mask (for filters that do not search from runs).
        /// </summary>
        internal virtual ICollection<DetectedBlock> ExtractBlocks(BinaryMask mask)
        {
            return new List<DetectedBlock>();
        }

        #endregion
    }
}

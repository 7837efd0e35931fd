using System;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Provides data for a MetadataNodeChanged event.
    /// </summary>
    public class MetadataNodeChangedEventArgs : EventArgs
    {
        #region Fields

        MetadataNode _changedNode;

        /// <summary>
        /// False unless a caller uses the two-argument constructor.
        /// </summary>
        bool _affectsImageAppearance;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataNodeChangedEventArgs"/> class.
        /// </summary>
        /// <param name="sourceNode">The node that was changed.</param>
        public MetadataNodeChangedEventArgs(MetadataNode sourceNode)
            : this(sourceNode, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataNodeChangedEventArgs"/> class.
        /// </summary>
        /// <param name="sourceNode">The node that was changed.</param>
        /// <param name="affectsImageAppearance">
        /// A value indicating that change of this property can affect image appearance.
        /// </param>
        public MetadataNodeChangedEventArgs(MetadataNode sourceNode, bool affectsImageAppearance)
        {
            _changedNode = sourceNode;
            _affectsImageAppearance = affectsImageAppearance;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the node that was changed.
        /// </summary>
        public MetadataNode SourceNode
        {
            get
            {
                return _changedNode;
            }
        }

        /// <summary>
        /// Gets a value indicating that change of this property can affect image appearance.
        /// </summary>
        public bool AffectsImageAppearance
        {
            get
            {
                return _affectsImageAppearance;
            }
        }
        #endregion
    }
}

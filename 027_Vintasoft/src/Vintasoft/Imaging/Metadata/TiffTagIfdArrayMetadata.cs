using System.Collections.Generic;
using System.ComponentModel;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a TIFF tag metadata with TIFF Image File Directory array
    /// of metadata tree.
    /// </summary>
    public class TiffTagIfdArrayMetadata : TiffTagMetadata
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTagIfdArrayMetadata"/> class.
        /// </summary>
        /// <param name="tag">TIFF tag metadata.</param>
        public TiffTagIfdArrayMetadata(TiffTag tag)
            : this(tag, true)
        {
        }


        /// <summary>
        /// Set only after the base constructor runs, so it defaults to true until then.
        /// </summary>
        bool _canCopy = true;
        /// <summary>
        /// Initializes a new instance of the <see cref="TiffTagIfdArrayMetadata"/> class.
        /// </summary>
        /// <param name="tag">TIFF tag metadata.</param>
        /// <param name="canCopy"><b>True</b> if node can be copied to the other,
        /// compatible node; otherwise, <b>false</b>.</param>
        public TiffTagIfdArrayMetadata(TiffTag tag, bool canCopy)
            : base(tag)
        {
            // There is one child directory node per array item, named by its index starting at 0.
            Initialize((TiffImageFileDirectory[])tag.Data);
            _canCopy = canCopy;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether node can be copied to the other, compatible node.
        /// </summary>
        [Category("Metadata node")]
        public override bool CanCopy
        {
            get
            {
                return _canCopy;
            }
        }

        /// <summary>
        /// Gets or sets the value of node.
        /// </summary>
        /// <value>The value of node.</value>
        public override object Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Replacing the array rebuilds every child, so earlier child node instances are
                // left detached.
                base.Value = value;
                Children.Clear();
                Initialize((TiffImageFileDirectory[])value);
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Adds the new TIFF image file directory to TIFF metadata node.
        /// </summary>
        public void AddNewIFD()
        {
            List<TiffImageFileDirectory> ifdList = new List<TiffImageFileDirectory>();
            ifdList.AddRange((TiffImageFileDirectory[])Value);
            // Each addition assigns a new array through Value, which rebuilds all child nodes.
            ifdList.Add(new TiffImageFileDirectory(new TiffImageFileDirectory(new TiffTagCollection())));
            Value = ifdList.ToArray();
        }

        /// <summary>
        /// Removes metadata node from this node.
        /// </summary>
        /// <param name="node">The metadata node.</param>
        /// <returns><b>True</b> if node is removed; otherwise, <c>false</c></returns>
        public override bool RemoveChild(MetadataNode node)
        {
            bool res = base.RemoveChild(node);
            if (res)
            {
                List<TiffImageFileDirectory> ifdList = new List<TiffImageFileDirectory>();
                ifdList.AddRange((TiffImageFileDirectory[])Value);
                // The IFD is removed from the array by reference. Any other node type fails the
                // cast.
                ifdList.Remove(((TiffIfdMetadata)node).ImageFileDirectory);
                Value = ifdList.ToArray();
            }
            return res;
        }

        /// <summary>
        /// Copies all subnodes from current node to the specified destination node.
        /// </summary>
        /// <param name="node">The destination node.</param>
        /// <returns>
        /// <c>False</c> - do not copy next nodes; <c>True</c> - copy next nodes.
        /// </returns>
        public override bool CopyTo(MetadataNode node)
        {
            TiffTagIfdArrayMetadata destination = (TiffTagIfdArrayMetadata)node;
            if (node == this)
                return true;
            TiffImageFileDirectory[] sourceIfdArray = (TiffImageFileDirectory[])Value;
            // The destination gets as many empty IFDs as the source has. Returning
            // false lets the generic copier copy the contents of each IFD.
            destination.Value = new TiffImageFileDirectory[0];
            for (int i = 0; i < sourceIfdArray.Length; i++)
            {
                destination.AddNewIFD();
            }
            return false;
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="ifdArray">The TIFF image file directory array.</param>
        private void Initialize(TiffImageFileDirectory[] ifdArray)
        {
            for (int i = 0; i < ifdArray.Length; i++)
            {
                AddChild(new TiffIfdMetadata(i.ToString(), ifdArray[i]));
            }
        }

        #endregion

        #endregion

    }
}

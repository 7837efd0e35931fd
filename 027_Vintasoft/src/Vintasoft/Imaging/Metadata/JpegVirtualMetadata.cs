using System;
using System.ComponentModel;
using System.Text;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
	/// Represents a virtual JPEG metadata tree of page.
	/// </summary>
	public class JpegVirtualMetadata : PageMetadata, 
        ISupportsVintasoftBinaryAnnotationsMetadata, ISupportsVintasoftXmpAnnotationsMetadata
	{
		#region Constructors

		/// <summary>
        /// Initializes a new instance of the <see cref="JpegVirtualMetadata"/> class.
        /// </summary>
        public JpegVirtualMetadata()
            : base(StringTable.JpegNodeName())
		{
		}



        /// <summary>
        /// Initializes a new instance of the <see cref="JpegVirtualMetadata"/> class.
        /// </summary>
        /// <param name="name">The node name.</param>
        protected JpegVirtualMetadata(string name)
			: base(name)
		{
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets the EXIF metadata.
		/// </summary>        
        [Browsable(false)]
		public JpegApp1ExifSegmentMetadata App1ExifSegmentMetadata
		{
			get
			{
                return FindChildNode<JpegApp1ExifSegmentMetadata>();
			}
		}

        /// <summary>
        /// Gets the Vintasoft annotations in Vintasoft Binary format.
        /// </summary>        
        [Browsable(false)]
        public VintasoftBinaryAnnotationsMetadata VintasoftBinaryAnnotations
        {
            get
            {
                return FindChildNode<VintasoftBinaryAnnotationsMetadata>();
            }
        }

        /// <summary>
        /// Gets the Vintasoft annotations in Vintasoft XMP format.
        /// </summary>        
        [Browsable(false)]
        public VintasoftXmpAnnotationsMetadata VintasoftXmpAnnotations
        {
            get
            {
                return FindChildNode<VintasoftXmpAnnotationsMetadata>();
            }
        }

		/// <summary>
		/// Gets the JFIF metadata.
		/// </summary>
        [Browsable(false)]
		public JfifMetadata JfifMetadata
		{
			get
			{
                return FindChildNode<JfifMetadata>();
			}
		}

		/// <summary>
		/// Gets the last comment.
		/// </summary>
        [Browsable(false)]
        public JpegCommentMetadata CommentMetadata
		{
			get
			{
                return FindChildNode<JpegCommentMetadata>();
			}
		}
		

		#endregion

        #region Methods

        /// <summary>
		/// Adds an application segment.
		/// </summary>
		/// <param name="markerCode">The marker code.</param>
		/// <param name="data">The data.</param>
        public virtual void AddApplicationSegment(ApplicationMarkerCode markerCode, byte[] data)
		{
            Children.Add(new JpegApplicationSegmentMetadata(markerCode, data));
		}

		/// <summary>
		/// Adds the comment.
		/// </summary>
		/// <param name="commentString">The comment string.</param>
        public virtual void AddComment(string commentString)
		{
            CommentSegment commentSegment = new CommentSegment();
            commentSegment.SetData(commentString);

            // Comments are only ever appended, so calling this several times adds several comment
            // nodes. CommentMetadata returns whichever one FindChildNode finds.
            Children.Add(new JpegCommentMetadata(null, commentSegment));
		}

        /// <summary>
        /// Creates the EXIF metadata object.
        /// </summary>
        public virtual void CreateApp1ExifSegmentMetadata()
        {
            // Keeps at most one EXIF node: the call does nothing when one already exists.
            if (App1ExifSegmentMetadata == null)
            {
                Children.Add(new JpegApp1ExifSegmentMetadata());
            }
        }

        /// <summary>
        /// Creates an object which contains Vintasoft annotations in Vintasoft Binary format.
        /// </summary>
        public virtual void CreateVintasoftBinaryAnnotations()
        {
            if (VintasoftBinaryAnnotations == null)
            {
                Children.Add(new VintasoftBinaryAnnotationsMetadata());
            }
        }

        /// <summary>
        /// Creates an object which contains Vintasoft annotations in Vintasoft XMP format.
        /// </summary>
        public virtual void CreateVintasoftXmpAnnotations()
        {
            if (VintasoftXmpAnnotations == null)
            {
                Children.Add(new VintasoftXmpAnnotationsMetadata());
            }
        }

        /// <summary>
        /// Copies all fields (and properties) from this instance to
        /// <paramref name="node"/> instance.
        /// </summary>
        /// <param name="node">The destination instance.</param>
        /// <returns>
        /// Always <b>true</b>.
        /// </returns>
        public override bool CopyTo(MetadataNode node)
        {
            // The base copy runs first. The cast that follows throws if the destination is not a
            // JpegVirtualMetadata.
            base.CopyTo(node);

            JpegVirtualMetadata jpegNode = (JpegVirtualMetadata)node;

            // AddJfifMetadata adds the same JFIF node object to the destination, not a copy, and
            // only when the destination has none yet.
            if (JfifMetadata != null)
                jpegNode.AddJfifMetadata(JfifMetadata);
            
            // copy EXIF tags
            if (App1ExifSegmentMetadata != null &&
                jpegNode.App1ExifSegmentMetadata == null && !App1ExifSegmentMetadata.IsLeafNode)
            {
                jpegNode.CreateApp1ExifSegmentMetadata();
                MetadataTreeHelper.CopyTree(App1ExifSegmentMetadata, jpegNode.App1ExifSegmentMetadata);
            }

            foreach (MetadataNode child in this)
            {
                if (child is JpegApplicationSegmentMetadata)
                {
                    JpegApplicationSegmentMetadata metadata = (JpegApplicationSegmentMetadata)child;
                    jpegNode.AddApplicationSegment(metadata.MarkerCode, metadata.Data);
                }
                else if (child is JpegCommentMetadata)
                {
                    JpegCommentMetadata metadata = (JpegCommentMetadata)child;
                    jpegNode.AddComment(metadata.TypedValue);
                }
                else if (child is VintasoftXmpAnnotationsMetadata)
                {
                    // Annotation nodes are copied only into matching nodes that already exist in
                    // the destination; nothing is created for them here.
                    if (jpegNode.VintasoftXmpAnnotations != null)
                        MetadataTreeHelper.CopyTree(child, jpegNode.VintasoftXmpAnnotations);
                }
                else if (child is VintasoftBinaryAnnotationsMetadata)
                {
                    if (jpegNode.VintasoftBinaryAnnotations != null)
                        MetadataTreeHelper.CopyTree(child, jpegNode.VintasoftBinaryAnnotations);

                }
            }
            // Returns true so that CopyTree does not also walk the child nodes by name.
            return true;
        }

        /// <summary>
        /// Called when <see cref="VintasoftImageMetadata"/> is saving.
        /// </summary>
        /// <param name="e">A <see cref="VintasoftImageMetadataSavingEventArgs"/> that contains the event data.</param>
        protected internal override void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            // if the source metadata is a destination metadata
            bool isSource = e.SourceImageMetadata.MetadataTree == this;

            // When this tree is itself the source, nothing is merged, so existing nodes are not
            // added to it a second time.
            if (!isSource)
            {
                JpegMetadata sourceMetadata = e.SourceImageMetadata.MetadataTree as JpegMetadata;

                // if the source metadata is a JPEG metadata
                if (sourceMetadata != null)
                {
                    // if the source metadata contains a JFIF metadata
                    if (sourceMetadata.JfifMetadata != null)
                        AddJfifMetadata(sourceMetadata.JfifMetadata);
                }
            }

            // The cast assumes this metadata is only saved through a JpegEncoder; any other
            // encoder throws InvalidCastException.
            JpegEncoder jpegEncoder = (JpegEncoder)e.Encoder;
            // if -the copying of EXIF metadata is enabled AND the source metadata is not a destination metadata
            // OR -the saving of thumbnail is enabled 
            if (jpegEncoder.Settings.CopyExifMetadata && !isSource ||
                jpegEncoder.Settings.CreateThumbnail)
            {
                // create EXIF metadata object
                if (App1ExifSegmentMetadata == null)
                    CreateApp1ExifSegmentMetadata();
            }

            if (jpegEncoder.Settings.SaveComments)
            {
                if (!isSource)
                {
                    // for each child of the source metadata
                    foreach (MetadataNode child in e.SourceImageMetadata.MetadataTree)
                    {
                        if (child is JpegCommentMetadata)
                        {
                            AddComment(((JpegCommentMetadata)child).TypedValue);
                        }
                    }
                }
            }
            else
            {
                // Matches are collected first and removed afterwards, because removing nodes while
                // enumerating the same tree would break the enumeration.
                var destCommentMetadatas = new System.Collections.Generic.List<MetadataNode>();
                // for each node of the source metadata
                foreach (MetadataNode child in e.SourceImageMetadata.MetadataTree)
                {
                    if (child is JpegCommentMetadata)
                        destCommentMetadatas.Add(child);
                }
                foreach (MetadataNode child in destCommentMetadatas)
                    RemoveChild(child);
            }

            // Same pattern as the comments: either the source segments are appended, or the
            // matching nodes are removed.
            if (jpegEncoder.Settings.CopyUnknownApplicationMetadata)
            {
                if (!isSource)
                {
                    // for each child of the source metadata
                    foreach (MetadataNode child in e.SourceImageMetadata.MetadataTree)
                    {
                        if (child is JpegApplicationSegmentMetadata)
                        {
                            JpegApplicationSegmentMetadata metadata = (JpegApplicationSegmentMetadata)child;
                            AddApplicationSegment(metadata.MarkerCode, metadata.Data);
                        }
                    }
                }
            }
            else
            {
                var destAppMetadatas = new System.Collections.Generic.List<MetadataNode>();
                // for each node of the source metadata
                foreach (MetadataNode child in e.SourceImageMetadata.MetadataTree)
                {                    
                    if (child is JpegApplicationSegmentMetadata)
                        destAppMetadatas.Add(child);
                }
                foreach (MetadataNode child in destAppMetadatas)
                    RemoveChild(child);

            }
            
            // The base handler runs last, after every node has been added or removed.
            base.OnSaving(e);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Adds the JFIF metadata.
        /// </summary>
        /// <param name="jfif">The JFIF metadata.</param>
        internal virtual void AddJfifMetadata(JfifMetadata jfif)
        {
            // Only the first JFIF node is kept; later calls do nothing.
            if (JfifMetadata == null)
                Children.Add(jfif);
        }

        #endregion
    }
}

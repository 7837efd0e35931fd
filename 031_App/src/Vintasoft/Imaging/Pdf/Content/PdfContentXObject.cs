using System;
using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf.Content
{
    /// <summary>
    /// Contains information about the content external object (XObject).
    /// </summary>
    public class PdfContentXObject
    {
        #region Fields

        PdfTreeNodeBase _contentOwner;

        RegionF _region;

        PdfResource _xObjectResource;

        AffineMatrix _ctm;

        Resolution _renderingResolution;

        ContentLink _relationPageToUserSpace;

        #endregion


        #region Constructors

        internal PdfContentXObject(PdfTreeNodeBase contentOwner, PdfResource xObjectResource,
            AffineMatrix ctm, ContentLink relationPageToUserSpace)
        {
            _xObjectResource = xObjectResource;
            _contentOwner = contentOwner;

            // XObject original bounding box
            float bboxX, bboxY, width, height;

            // if xobject resource == PdfFormXObject => get bounding box from resource
            if (xObjectResource is PdfFormXObjectResource)
            {
                PdfFormXObjectResource formXObject = (PdfFormXObjectResource)xObjectResource;
                bboxX = formXObject.BoundingBox.X;
                bboxY = formXObject.BoundingBox.Y;
                width = formXObject.BoundingBox.Width;
                height = formXObject.BoundingBox.Height;
            }
            else
            {
                // Non-form XObjects use the unit square as their bounding box, following the PDF
                // convention for image space.
                bboxX = 0;
                bboxY = 0;
                width = 1;
                height = 1;
            }

            // initialize points that form XObject bounding box
            PointF[] points = new PointF[4];
            // Corner order is top-left, top-right, bottom-left, bottom-right, which the edge
            // measurements below rely on.
            points[0] = new PointF(bboxX, bboxY + height);
            points[1] = new PointF(bboxX + width, bboxY + height);
            points[2] = new PointF(bboxX, bboxY);
            points[3] = new PointF(bboxX + width, bboxY);

            // if XObject resource == PdfFormXObject
            if (xObjectResource is PdfFormXObjectResource)
            {
                // transform points by the xobject matrix
                AffineMatrix transformMatrix = GraphicsUtils.ConvertToAffineMatrix(
                    ((PdfFormXObjectResource)xObjectResource).Matrix);
                PointFAffineTransform.TransformPoints(transformMatrix, points);
            }

            // transform points by the current transformation matrix
            PointFAffineTransform.TransformPoints(ctm, points);

            // create XObject region
            _region = new RegionF(points[0], points[1], points[2], points[3]);

            // calculate XObject rendering resolution
            if (xObjectResource is PdfImageResource)
            {
                PdfImageResource imageResource = (PdfImageResource)xObjectResource;

                PdfPage page = contentOwner as PdfPage;
                if (page == null)
                {
                    // For content not owned directly by a page, the first page in the owner table
                    // is used for the unit conversion.
                    foreach (ContentOwnerRef graphicsControl in relationPageToUserSpace.GetOwnerRef().GetTable())
                    {
                        if (graphicsControl.GetControl() is PdfPage)
                        {
                            page = (PdfPage)graphicsControl.GetControl();
                            break;
                        }
                    }
                }

                // horizontalSize is the longest of edges [0,1] and [2,3]
                double horizontalSize = Math.Max(
                    AngleConverter.GetDistance(points[0], points[1]),
                    AngleConverter.GetDistance(points[2], points[3]));
                // verticalSize is the longest of edges [0,2] and [1,3]
                double verticalSize = Math.Max(
                    AngleConverter.GetDistance(points[0], points[2]),
                    AngleConverter.GetDistance(points[1], points[3]));

                // if parent tree node is PDF page
                if (page != null)
                {
                    _renderingResolution = new Resolution(
                        page.FromUserSpaceUnits(imageResource.Width, (float)horizontalSize),
                        page.FromUserSpaceUnits(imageResource.Height, (float)verticalSize));                    
                }
                else
                {
                    // Without a page, 72 user units per inch is assumed. For example, 300 pixels
                    // over 72 units gives 300 dpi.
                    _renderingResolution = new Resolution(
                        imageResource.Width / (float)horizontalSize * 72, 
                        imageResource.Height / (float)verticalSize * 72);
                }
            }
            else
                _renderingResolution = new Resolution(0, 0);

            _ctm = ctm;

            _relationPageToUserSpace = relationPageToUserSpace;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the tree node which includes the content that references 
        /// this XObject in its resources.
        /// </summary>
        public PdfTreeNodeBase ContentOwner
        {
            get
            {
                return _contentOwner;
            }
        }

        /// <summary>
        /// Returns the XObject bounding box.
        /// </summary>
        public RegionF Region
        {
            get
            {
                return _region;
            }
        }

        /// <summary>
        /// Returns XObject resource.
        /// </summary>
        public PdfResource XObjectResource
        {
            get
            {
                return _xObjectResource;
            }
        }

        /// <summary>
        /// Returns the current transformation matrix when the xobject is activated.
        /// </summary>
        public AffineMatrix CTM
        {
            get
            {
                return _ctm;
            }
        }

        /// <summary>
        /// Returns the XObject rendering resolution.
        /// </summary>
        public Resolution RenderingResolution
        {
            get
            {
                return _renderingResolution;
            }
        }

        #endregion


        #region Methods

        internal ContentLink GetContentLink()
        {
            return _relationPageToUserSpace;
        }

        #endregion

    }
}

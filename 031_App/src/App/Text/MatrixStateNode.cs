/*
 * Works out and caches the current transformation matrix for a content link. ComputeMatrix first
 * walks backward from the link to the nearest link that already carries a "cm" state. On the way
 * it jumps from each resource reference to the link of the resource it names, and remembers where
 * to come back. It then walks forward to the link, changing a running matrix: transforms prepend
 * their values, resource references load the resource's stored matrix, and markers only record it.
 * Each link visited on the forward walk gets its own clone of the matrix, so later calls can stop
 * early at these stored states.
 */
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Objects;
using Vintasoft.Imaging.Utils;

namespace App.Text
{
    /// <summary>
    /// Contains the current transformation matrix of content.
    /// </summary>
    internal class MatrixStateNode : StateNode
    {
        /// <summary>
        /// "cm" PDF instruction name.
        /// </summary>
        internal static readonly string MatrixKey = "cm";

        #region Fields

        /// <summary>
        /// CTM parameters.
        /// </summary>
        Vintasoft.Imaging.Utils.AffineMatrix _matrix;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixStateNode"/> class.
        /// </summary>
        internal MatrixStateNode(Vintasoft.Imaging.Utils.AffineMatrix currentTransformationMatrix)
            : base(MatrixKey)
        {
            this._matrix = currentTransformationMatrix;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixStateNode"/> class.
        /// </summary>
        internal MatrixStateNode()
            : this(new Vintasoft.Imaging.Utils.AffineMatrix())
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the current transformation matrix.
        /// </summary>
        internal Vintasoft.Imaging.Utils.AffineMatrix GetMatrix()
        {
            return _matrix;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Lets callers tell a matrix state apart from other state nodes, such as clip states,
        /// which return false.
        /// </summary>
        internal override bool IsMatrixState()
        {
            return true;
        }

        internal override bool IsSupportedOperand(ContentElement element)
        {
            // Only markers, resource references and transforms either change the running matrix or
            // get a matrix state in ComputeMatrix.
            return element is MarkerNode || element is ResourceReferenceNode || element is TransformNode;
        }

        internal override StateNode ComputeMatrix(SceneTraversalContext context, ContentLink link)
        {
            ContentCursor cursor = link.CreateCursor();
            // Maps a resource link to the reference link that led to it, so the forward walk can
            // jump back out of the resource.
            Dictionary<ContentLink, ContentLink> returnLinks = new Dictionary<ContentLink, ContentLink>();
            ContentLink resourceLink;

            // search backward for the nearest link with the matrix state
            while (cursor.GetCurrent() != null && !cursor.GetCurrent().HasState(MatrixKey))
            {
                // A resource reference is followed into its resource instead of stepping back, and
                // the reference is recorded as the return point.
                if (cursor.GetCurrent().GetElement() is ResourceReferenceNode)
                {
                    resourceLink = ((ResourceNode)cursor.GetCurrent().GetState(ResourceNode.ResourceKey)).GetLink();
                    returnLinks[resourceLink] = cursor.GetCurrent();
                    cursor.MoveTo(resourceLink);
                }
                else
                {
                    cursor.MoveBack();
                }
            }

            AffineMatrix matrix;
            // No stored state was found, so the walk starts from the identity matrix at the
            // owner's control.
            if (cursor.GetCurrent() == null)
            {
                matrix = new AffineMatrix();
                cursor.MoveTo(link.GetOwnerRef().GetControl());
            }
            else
            {
                // The stored matrix is cloned so that the forward walk's changes don't alter the
                // cached state of that earlier link.
                matrix = ((MatrixStateNode)cursor.GetCurrent().GetState(MatrixKey)).GetMatrix().Clone();
            }

            // go forward and store the matrix state for each link
            while (cursor.GetCurrent() != link)
            {
                // Reaching a resource link that was entered from a reference stores the matrix on
                // both links, then goes back to the reference and carries on after it.
                if (returnLinks.ContainsKey(cursor.GetCurrent()))
                {
                    cursor.GetCurrent().SetState(new MatrixStateNode(matrix.Clone()));
                    cursor.MoveTo(returnLinks[cursor.GetCurrent()]);
                    cursor.GetCurrent().SetState(new MatrixStateNode(matrix.Clone()));
                }
                else
                {
                    cursor.MoveForward();
                    ContentElement element = cursor.GetCurrent().GetElement();
                    if (element is MarkerNode)
                    {
                        // A marker doesn't change the matrix; it only records the matrix that
                        // holds at its position.
                        cursor.GetCurrent().SetState(new MatrixStateNode(matrix.Clone()));
                    }
                    else if (element is ResourceReferenceNode)
                    {
                        ResourceNode resourceNode = (ResourceNode)cursor.GetCurrent().GetState(ResourceNode.ResourceKey);
                        // If the reference has a resource state, the matrix becomes the one stored
                        // on the resource's link. Otherwise it is reset to identity.
                        if (resourceNode != null)
                        {
                            MatrixStateNode resourceState = (MatrixStateNode)resourceNode.GetLink().GetState(MatrixKey);
                            matrix.SetMatrix(resourceState.GetMatrix());
                        }
                        else
                        {
                            matrix.SetIdentity();
                        }
                        cursor.GetCurrent().SetState(new MatrixStateNode(matrix.Clone()));
                    }
                    else if (element is TransformNode)
                    {
                        float[] values = ((TransformNode)element).GetMatrixValues();
                        // The operands are turned into an affine matrix and combined with the
                        // running matrix. Each link then gets a clone, so the next transform can't
                        // change states already stored.
                        matrix.MultiplyPrepend(GraphicsUtils.ConvertToAffineMatrix(values));
                        cursor.GetCurrent().SetState(new MatrixStateNode(matrix.Clone()));
                    }
                }
            }

            // The running matrix itself is handed to the result without a clone, because nothing
            // else holds it after the walk.
            return new MatrixStateNode(matrix);
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="MatrixStateNode"/> object.
        /// </summary>
        /// <returns>
        /// A string containing CTM parameter values.
        /// </returns>
        public override string ToString()
        {
            return string.Format(@"cm {0}", GetMatrix());
        }

        #endregion
    }
}

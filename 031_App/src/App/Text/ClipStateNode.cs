using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree.Objects;
using Vintasoft.Imaging.Utils;

namespace App.Text
{
    /// <summary>
    /// Contains the clip path state of content.
    /// </summary>
    internal class ClipStateNode : StateNode
    {
        /// <summary>
        /// "q" PDF instruction name.
        /// </summary>
        internal static readonly string ClipKey = "q";

        #region Fields

        /// <summary>
        /// Clip path.
        /// </summary>
        ClipPath _clipPath;

        /// <summary>
        /// The content links, which form the clip path.
        /// </summary>
        ContentLink[] _clipTargets;

        #endregion


        #region Constructors

        internal ClipStateNode()
            : base(ClipKey)
        {
            this._clipPath = null;
            this._clipTargets = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipStateNode"/> class.
        /// </summary>
        /// <param name="clipPath">Clip path.</param>
        /// <param name="clipTargets">The content links, which form the clip path.</param>
        internal ClipStateNode(ClipPath clipPath, ContentLink[] clipTargets)
            : base(ClipKey)
        {
            this._clipPath = clipPath;
            this._clipTargets = clipTargets;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the clip path.
        /// </summary>
        internal ClipPath GetClipPath()
        {
            return _clipPath;
        }

        /// <summary>
        /// Gets the content links, which form the clip path.
        /// </summary>
        internal ContentLink[] GetClipTargets()
        {
            return _clipTargets;
        }

        #endregion



        #region Methods

        internal override bool IsMatrixState()
        {
            return false;
        }

        internal override bool IsSupportedOperand(ContentElement element)
        {
            return element is MoveOperation || element is LineOperation || element is CurveOperation || element is RectOperation;
        }

        internal override StateNode ComputeMatrix(SceneTraversalContext context, ContentLink link)
        {
            ContentCursor cursor = link.CreateCursor();
            // Searches back from the link before this one to the previous "q" state; the clip path
            // is gathered from the element after it.
            cursor.MoveBack();
            cursor.MoveBackTo(ClipKey);
            if (cursor.GetCurrent() == null)
                cursor.MoveTo(link.GetOwnerRef().GetRootControl());
            else
                cursor.MoveForward();

            ClipPath clipPath = new ClipPath();
            List<ContentLink> clipTargets = new List<ContentLink>();
            ContentElement element;
            while (cursor.GetCurrent() != link)
            {
                element = cursor.GetCurrent().GetElement();
                // Only elements that actually change the clip path are recorded as clip targets.
                if (element.ApplyToClipPath(clipPath))
                    clipTargets.Add(cursor.GetCurrent());
                cursor.MoveForward();
            }
            // The link's own element is applied last, but it is not listed as a target.
            cursor.GetCurrent().GetElement().ApplyToClipPath(clipPath);

            ClipStateNode state = new ClipStateNode(clipPath, clipTargets.ToArray());
            // Caches the state on the link, so the next clip computation can stop its search here.
            link.SetState(state);
            return state;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return GetClipPath().ToString();
        }

        #endregion
    }
}

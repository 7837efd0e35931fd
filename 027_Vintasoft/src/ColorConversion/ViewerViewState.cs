using System.Drawing;

using Vintasoft.Imaging.UI;

namespace ColorConversion
{
    /// <summary>
    /// The view state of an image viewer that shows one image at a time: where the image is scrolled to.
    /// Changes made between <see cref="BeginInit"/> and <see cref="EndInit"/> are kept in the state and reach the
    /// viewer when the initialization ends with apply set.
    /// </summary>
    internal class ViewerViewState
    {
        ImageViewerBase viewer;
        ViewerScrollState scroll;
        int initCount;

        internal ViewerViewState(ImageViewerBase viewer)
        {
            this.viewer = viewer;
            scroll = new ViewerScrollState(viewer);
        }

        /// <summary>
        /// Starts a change of the state.
        /// </summary>
        public void BeginInit()
        {
            initCount++;
        }

        /// <summary>
        /// Returns the scroll part of the state.
        /// </summary>
        internal ViewerScrollState GetScrollState()
        {
            return scroll;
        }

        /// <summary>
        /// Ends a change of the state; with <paramref name="apply"/> the kept scroll position is given to the viewer.
        /// </summary>
        internal void EndInit(bool apply)
        {
            if (initCount > 0)
                initCount--;
            if (initCount != 0)
                return;
            PointF position = scroll.GetPosition();
            scroll.Reset();
            if (apply)
                viewer.SetAutoScrollPositionAndInvalidate(position);
        }
    }

    /// <summary>
    /// The scroll position of a <see cref="ViewerViewState"/>: the one set during a change, else the viewer's.
    /// </summary>
    internal class ViewerScrollState
    {
        ImageViewerBase viewer;
        bool isSet;
        PointF position;

        internal ViewerScrollState(ImageViewerBase viewer)
        {
            this.viewer = viewer;
        }

        /// <summary>
        /// Returns the scroll position.
        /// </summary>
        internal PointF GetPosition()
        {
            return isSet ? position : viewer.AutoScrollPositionEx;
        }

        /// <summary>
        /// Sets the scroll position.
        /// </summary>
        internal void SetPosition(PointF value)
        {
            position = value;
            isSet = true;
        }

        internal void Reset()
        {
            isSet = false;
        }
    }
}

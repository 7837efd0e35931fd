using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Drag and drop of thumbnails: starts a drag from a pressed thumbnail, shows where the dragged thumbnails go
    /// in the viewer under the mouse and moves (or, with the Copy effect, copies) the selected images there.
    /// </summary>
    internal class ThumbnailDragHandler
    {
        ThumbnailViewer viewer;
        Point beginPoint;
        int beginIndex = -1;
        int dragThumbnailIndex = -1;
        bool isDoDragAndCopyOrMove;
        bool isDragging;
        ThumbnailViewer targetViewer;
        bool dragTargetInfoHidden = true;
        int dropIndex = -1;
        int dropColumn;
        int dropRow;

        internal ThumbnailDragHandler(ThumbnailViewer viewer)
        {
            this.viewer = viewer;
        }

        /// <summary>
        /// Gets or sets whether a press on a thumbnail may start a drag.
        /// </summary>
        internal bool IsDoDragAndCopyOrMove
        {
            get { return isDoDragAndCopyOrMove; }
            set { isDoDragAndCopyOrMove = value; }
        }

        /// <summary>
        /// Gets whether presses are ignored because a drag from this viewer runs.
        /// </summary>
        internal bool IgnoreMouseDown
        {
            get { return isDragging; }
        }

        internal int DragThumbnailIndex
        {
            get { return dragThumbnailIndex; }
        }

        /// <summary>
        /// Returns the viewer the dragged data comes from, or null when the data is no thumbnail drag.
        /// </summary>
        internal static ThumbnailViewer GetDragSourceViewer(DragEventArgs e)
        {
            if (e.Data == null)
                return null;
            return e.Data.GetData(typeof(ThumbnailViewer)) as ThumbnailViewer;
        }

        /// <summary>
        /// Remembers the pressed thumbnail and point, from which a drag may start.
        /// </summary>
        internal void SetThumbnailToBeginSelection(Point location, int index)
        {
            beginPoint = location;
            beginIndex = index;
            isDoDragAndCopyOrMove = true;
        }

        /// <summary>
        /// Forgets the pressed thumbnail once no drag is pending.
        /// </summary>
        internal void ClearThumbnailToBeginSelection()
        {
            if (!isDoDragAndCopyOrMove)
                beginIndex = -1;
        }

        /// <summary>
        /// Returns whether the mouse moved far enough from the pressed point to start a drag.
        /// </summary>
        internal bool ShouldBeginDrag(Point location)
        {
            if (beginIndex < 0)
                return false;
            Size dragSize = SystemInformation.DragSize;
            Rectangle still = new Rectangle(beginPoint.X - dragSize.Width / 2, beginPoint.Y - dragSize.Height / 2, dragSize.Width, dragSize.Height);
            return !still.Contains(location);
        }

        internal void PrepareThumbnailToDrag()
        {
            dragThumbnailIndex = beginIndex;
            isDoDragAndCopyOrMove = false;
            isDragging = true;
        }

        /// <summary>
        /// Records the viewer the thumbnails are dragged over.
        /// </summary>
        internal void SetDragSourceInfo(ThumbnailViewer target)
        {
            targetViewer = target;
        }

        internal void SetDragTargetInfoHidden(bool hidden)
        {
            dragTargetInfoHidden = hidden;
        }

        /// <summary>
        /// Finds the insertion cell under the mouse in the viewer the thumbnails are dragged over.
        /// </summary>
        internal void SetDragTargetInfoFromDragEventArgs(DragEventArgs e, Size cellSize)
        {
            if (targetViewer == null)
                return;
            ThumbnailDragHandler target = targetViewer.DragHandler;
            Point p = targetViewer.PointToClient(new Point(e.X, e.Y));
            int index, column, row;
            targetViewer.GetCellFromPoint(p.X, p.Y, out index, out column, out row);
            if (index != target.dropIndex || column != target.dropColumn || row != target.dropRow)
            {
                target.dropIndex = index;
                target.dropColumn = column;
                target.dropRow = row;
                targetViewer.Invalidate();
            }
        }

        /// <summary>
        /// Forgets the drag: hides the insertion mark.
        /// </summary>
        internal void HideDragSourceInfo()
        {
            isDragging = false;
            dragTargetInfoHidden = true;
            dropIndex = -1;
            if (targetViewer != null && targetViewer != viewer)
                targetViewer.DragHandler.dropIndex = -1;
            targetViewer = null;
        }

        /// <summary>
        /// Draws the insertion mark where dragged thumbnails go.
        /// </summary>
        internal void DrawDragTarget(PaintEventArgs e, Size cellSize, int columnCount)
        {
            if (dragTargetInfoHidden || dropIndex < 0)
                return;
            Point scroll = viewer.GetScrollOffset();
            Rectangle client = viewer.ClientRectangle;
            using (Pen pen = new Pen(SystemColors.Highlight, 2))
            {
                switch (viewer.ThumbnailFlowStyle)
                {
                    case ThumbnailFlowStyle.SingleColumn:
                        int y = dropIndex * cellSize.Height - scroll.Y;
                        e.Graphics.DrawLine(pen, 0, y, client.Width, y);
                        break;
                    case ThumbnailFlowStyle.SingleRow:
                        int x = dropIndex * cellSize.Width - scroll.X;
                        e.Graphics.DrawLine(pen, x, 0, x, client.Height);
                        break;
                    default:
                        int offset = Math.Max(0, client.Width / 2 - cellSize.Width * columnCount / 2);
                        int left = offset + dropColumn * cellSize.Width - scroll.X;
                        int top = dropRow * cellSize.Height - scroll.Y;
                        e.Graphics.DrawLine(pen, left, top, left, top + cellSize.Height);
                        break;
                }
            }
        }

        /// <summary>
        /// Moves the selected images of this (source) viewer to the insertion index of the viewer they are dropped
        /// on; the Copy effect inserts copies and leaves the source images.
        /// </summary>
        internal void MoveSelectedImagesToThisViewer(DragEventArgs e)
        {
            if (targetViewer == null)
                return;
            int insertIndex = targetViewer.DragHandler.dropIndex;
            int[] indices = viewer.SelectedIndices.ToArray();
            if (insertIndex < 0 || indices.Length == 0)
                return;
            bool copy = e.Effect == DragDropEffects.Copy;
            if (targetViewer == viewer && !copy)
            {
                viewer.Images.MoveRange(insertIndex, indices);
                return;
            }
            List<VintasoftImage> images = new List<VintasoftImage>();
            foreach (int index in indices)
                images.Add(copy ? (VintasoftImage)viewer.Images[index].Clone() : viewer.Images[index]);
            if (!copy)
                viewer.Images.RemoveRange(indices);
            targetViewer.Images.InsertRange(Math.Min(insertIndex, targetViewer.Images.Count), images.ToArray());
        }
    }
}

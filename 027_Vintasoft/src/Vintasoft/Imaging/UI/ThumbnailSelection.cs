using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// The selection of thumbnails in a <see cref="ThumbnailViewer"/>: the selected indices, the area selection
    /// and the selection changes made by the mouse and the keyboard (Control toggles, Shift selects a range).
    /// </summary>
    internal class ThumbnailSelection
    {
        ThumbnailViewer viewer;
        IndicesCollection selectedIndices = new IndicesCollection();
        bool multiSelect = true;
        bool isAreaSelectionPerformed;
        Rectangle selectionRect;
        Point selectionRectEntrancePoint;
        Point selectionRectExitPoint;
        bool controlPressed;
        bool shiftPressed;
        int anchorIndex = -1;

        internal ThumbnailSelection(ThumbnailViewer viewer)
        {
            this.viewer = viewer;
        }

        internal IndicesCollection SelectedIndices
        {
            get { return selectedIndices; }
        }

        internal bool MultiSelect
        {
            get { return multiSelect; }
            set
            {
                multiSelect = value;
                if (!value && selectedIndices.Count > 1)
                    selectedIndices.Reset(new int[] { viewer.FocusedIndex });
            }
        }

        internal bool IsAreaSelectionPerformed
        {
            get { return isAreaSelectionPerformed; }
            set { isAreaSelectionPerformed = value; }
        }

        internal Rectangle SelectionRect
        {
            get { return selectionRect; }
            set { selectionRect = value; }
        }

        internal Point SelectionRectEntrancePoint
        {
            get { return selectionRectEntrancePoint; }
            set { selectionRectEntrancePoint = value; }
        }

        internal Point SelectionRectExitPoint
        {
            get { return selectionRectExitPoint; }
            set { selectionRectExitPoint = value; }
        }

        /// <summary>
        /// Gets whether a click selects one thumbnail only (no Control or Shift held, or no multiple selection).
        /// </summary>
        internal bool IsSingleSelection
        {
            get { return !multiSelect || (!controlPressed && !shiftPressed); }
        }

        /// <summary>
        /// Finishes a series of <see cref="SetIndexSelected"/> calls: tells the listeners once.
        /// </summary>
        internal void IgnoreIndicesCache()
        {
            selectedIndices.OnChanged();
        }

        internal void SetIndexSelected(bool isSelected, int index)
        {
            selectedIndices.Set(index, isSelected, false);
        }

        internal void AddSelectedIndex(int index)
        {
            anchorIndex = index;
            selectedIndices.Set(index, true, true);
        }

        internal void ClearSelectedIndices()
        {
            if (selectedIndices.Count > 0)
                selectedIndices.Reset(new int[0]);
        }

        /// <summary>
        /// Selects the thumbnails from <paramref name="first"/> to <paramref name="last"/>.
        /// </summary>
        internal void SelectThumbnails(int first, int last)
        {
            List<int> range = new List<int>();
            for (int i = Math.Min(first, last); i <= Math.Max(first, last); i++)
                range.Add(i);
            selectedIndices.Reset(range);
        }

        /// <summary>
        /// Selects the range from the anchor (the last singly selected thumbnail, else the previously focused one)
        /// to the newly focused thumbnail.
        /// </summary>
        internal void PrepareSelectedIndices(int newFocusedIndex, int prevFocusedIndex)
        {
            if (anchorIndex < 0 || anchorIndex >= viewer.Images.Count)
                anchorIndex = prevFocusedIndex < 0 ? newFocusedIndex : prevFocusedIndex;
            SelectThumbnails(anchorIndex, newFocusedIndex);
        }

        /// <summary>
        /// Changes the selection on a left button press on the thumbnail <paramref name="hoveredIndex"/> (-1: none).
        /// </summary>
        internal void ProcessMouseDown(int focusedIndex, int hoveredIndex)
        {
            if (hoveredIndex < 0)
            {
                if (!controlPressed)
                    ClearSelectedIndices();
                return;
            }
            if (multiSelect && controlPressed)
            {
                anchorIndex = hoveredIndex;
                selectedIndices.Set(hoveredIndex, !selectedIndices.Contains(hoveredIndex), true);
            }
            else if (multiSelect && shiftPressed)
                PrepareSelectedIndices(hoveredIndex, focusedIndex);
            else if (!selectedIndices.Contains(hoveredIndex))
            {
                ClearSelectedIndices();
                AddSelectedIndex(hoveredIndex);
            }
        }

        /// <summary>
        /// On a left button release on a thumbnail of a multiple selection (no keys held), selects only that thumbnail.
        /// </summary>
        internal void ProcessMouseUp(int focusedIndex, int hoveredIndex)
        {
            if (hoveredIndex >= 0 && IsSingleSelection && !isAreaSelectionPerformed && selectedIndices.Count > 1)
            {
                ClearSelectedIndices();
                AddSelectedIndex(hoveredIndex);
            }
        }

        /// <summary>
        /// Selects the dragged thumbnail when a drag begins on a thumbnail that is not selected.
        /// </summary>
        internal void UpdateDragSelection(bool isDragging, int dragIndex, out bool selectionChanged)
        {
            selectionChanged = false;
            if (isDragging && dragIndex >= 0 && !selectedIndices.Contains(dragIndex))
            {
                ClearSelectedIndices();
                AddSelectedIndex(dragIndex);
                selectionChanged = true;
            }
        }

        /// <summary>
        /// Takes the removal of images from the collection: their indices leave the selection, the indices
        /// after them move down.
        /// </summary>
        internal void RemoveThumbnails(VintasoftImage[] images)
        {
            List<int> removed = new List<int>();
            foreach (VintasoftImage image in images)
            {
                int index = viewer.Images.IndexOf(image);
                if (index >= 0)
                    removed.Add(index);
            }
            List<int> remaining = new List<int>();
            foreach (int index in selectedIndices.ToArray())
            {
                if (removed.Contains(index))
                    continue;
                int shift = 0;
                foreach (int r in removed)
                    if (r < index)
                        shift++;
                remaining.Add(index - shift);
            }
            selectedIndices.Reset(remaining);
        }

        internal void ProcessKeyDown(KeyEventArgs e)
        {
            controlPressed = e.Control;
            shiftPressed = e.Shift;
        }

        internal void ProcessKeyUp(KeyEventArgs e)
        {
            controlPressed = e.Control;
            shiftPressed = e.Shift;
        }

        /// <summary>
        /// Keys released while the viewer has no focus are not seen, so the held keys are forgotten.
        /// </summary>
        internal void HandleLostFocus()
        {
            controlPressed = false;
            shiftPressed = false;
            isAreaSelectionPerformed = false;
        }
    }
}

/*
 * Keeps the components of one scan in insertion order behind an IList interface. Add, Clear,
 * lookup and replacing an item by index work, while Insert, RemoveAt, Remove and CopyTo throw
 * NotSupportedException. UpdateBlockCounts picks the components with the largest vertical and
 * horizontal sampling and writes per-component block counts derived from the frame size. The Get*
 * accessors read from those two picked components, so UpdateBlockCounts must have run first or
 * they dereference null.
 */
namespace ColorConversion
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal class ComponentList : IList<JpegComponentInfo>, ICollection<JpegComponentInfo>, IEnumerable<JpegComponentInfo>, IEnumerable
    {
        /// <summary>
        /// Both references are null until UpdateBlockCounts runs, and the same component may fill
        /// both.
        /// </summary>
        private JpegComponentInfo maxHorizontalComponent;
        private JpegComponentInfo maxVerticalComponent;
        private List<JpegComponentInfo> items = new List<JpegComponentInfo>();

        internal ComponentList()
        {
        }

        [SpecialName]
        internal int GetHorizontalOffset() => 
            this.maxHorizontalComponent.HuffmanDcTableId;

        [SpecialName]
        internal int GetVerticalOffset() => 
            this.maxVerticalComponent.HuffmanAcTableId;

        [SpecialName]
        internal int GetBlocksPerLine() => 
            this.maxHorizontalComponent.HorizontalShift;

        [SpecialName]
        internal int GetBlocksPerMcu() => 
            (this.maxHorizontalComponent.BlocksPerLine * this.maxVerticalComponent.BlocksPerColumn);

        [SpecialName]
        internal int GetHorizontalFactor() => 
            this.maxHorizontalComponent.BlocksPerLine;

        [SpecialName]
        internal int GetVerticalFactor() => 
            this.maxVerticalComponent.BlocksPerColumn;

        [SpecialName]
        internal int GetScaledWidth() => 
            this.maxHorizontalComponent.BlockWidth;

        [SpecialName]
        internal int GetScaledHeight() => 
            this.maxVerticalComponent.BlockHeight;

        /// <summary>
        /// Linear search that returns the index of the first component whose ComponentId matches,
        /// or -1 when none does, including on an empty list.
        /// </summary>
        internal int FindIndexById(int componentId)
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.items[i].ComponentId == componentId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Needs at least one component, because items[0] seeds both maxima; an empty list throws
        /// ArgumentOutOfRangeException. The comparisons are strict, so on ties the earliest
        /// component stays chosen.
        /// </summary>
        private void UpdateBlockCounts(SegmentBase frame)
        {
            this.maxVerticalComponent = this.items[0];
            this.maxHorizontalComponent = this.items[0];
            foreach (JpegComponentInfo component in this.items)
            {
                if (component.VerticalSampling > this.maxVerticalComponent.VerticalSampling)
                {
                    this.maxVerticalComponent = component;
                }
                if (component.HorizontalSampling > this.maxHorizontalComponent.HorizontalSampling)
                {
                    this.maxHorizontalComponent = component;
                }
            }
            // The divisors come from the frame's own maxima, not from the components held in this
            // list.
            double maxHorizontal = frame.GetMaxHorizontalFactor();
            double maxVertical = frame.GetMaxVerticalFactor();
            double width = frame.width;
            double height = frame.height;
            foreach (JpegComponentInfo item in this.items)
            {
                // Rounds up twice. Width 100 gives ceil(12.5) = 13 blocks; with HorizontalSampling
                // 1 and a frame maximum of 2 that becomes ceil(6.5) = 7, stored in McuIndex.
                // DcPredictor gets the same formula applied to height and vertical sampling.
                item.McuIndex = (int) Math.Ceiling((Math.Ceiling((double) (width / 8.0)) * item.HorizontalSampling) / maxHorizontal);
                item.DcPredictor = (int) Math.Ceiling((Math.Ceiling((double) (height / 8.0)) * item.VerticalSampling) / maxVertical);
            }
        }

        public int IndexOf(JpegComponentInfo item) => 
            this.items.IndexOf(item);

        /// <summary>
        /// Positional insertion and removal are refused; the only way to grow the list is Add,
        /// which appends.
        /// </summary>
        public void Insert(int index, JpegComponentInfo item)
        {
            throw new System.NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new System.NotSupportedException();
        }

        public JpegComponentInfo this[int index]
        {
            get => 
                this.items[index];
            set => 
                this.items[index] = value;
        }

        public void Add(JpegComponentInfo item)
        {
            this.items.Add(item);
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public bool Contains(JpegComponentInfo item) => 
            this.items.Contains(item);

        public void CopyTo(JpegComponentInfo[] array, int arrayIndex)
        {
            throw new System.NotSupportedException();
        }

        public int Count =>
            this.items.Count;

        public bool IsReadOnly =>
            true;

        public bool Remove(JpegComponentInfo item)
        {
            throw new System.NotSupportedException();
        }

        public IEnumerator<JpegComponentInfo> GetEnumerator() => 
            this.items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => 
            this.items.GetEnumerator();
    }
}

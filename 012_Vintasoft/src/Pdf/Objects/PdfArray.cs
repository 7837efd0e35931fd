/*
 * Represents a PDF array as an ordered list of nodes. Every node added through Add, Insert or
 * SetItemAt gets this array as its parent. Each change calls NotifyChanged, which marks the array
 * dirty and passes the change up through any parent. Read fills the list from a PdfSource between
 * an opening and a closing token. Write emits the items between '[' and ']' and then asks to clear
 * the dirty flag.
 */
namespace Pdf.Objects
{
    using System.Collections.Generic;
    using System.Reflection;
    using EncodedStrings;
    using Pdf.Parsing;
    using Pdf.Document;

    [DefaultMember("Item")]
    internal class PdfArray : PdfContainer
    {
        #region Fields

        /// <summary>
        /// Null for arrays created with a document until GetItems first runs. Code should go
        /// through GetItems rather than use the field directly.
        /// </summary>
        List<PdfNode> items;

        #endregion

        #region Constructors

        /// <summary>
        /// A standalone array has no owner and starts dirty, so it counts as changed from the
        /// start.
        /// </summary>
        internal PdfArray()
            : base(null)
        {
            kind = PdfKind.Array;
            items = new List<PdfNode>();
            isDirty = true;
        }

        /// <summary>
        /// Items stay null until GetItems creates the list.
        /// </summary>
        internal PdfArray(PdfDocument document)
            : base(document)
        {
            kind = PdfKind.Array;
        }

        #endregion

        #region Methods

        [System.Runtime.CompilerServices.SpecialName]
        private List<PdfNode> GetItems()
        {
            if (items == null)
            {
                items = new List<PdfNode>();
            }
            return items;
        }

        #endregion

        #region Properties

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetCount()
        {
            return this.GetItems().Count;
        }

        #endregion

        #region Methods

        internal void Add(PdfNode node)
        {
            this.GetItems().Add(node);
            node.SetParent(this);
            // NotifyChanged only sets the dirty flag and informs the parent the first time, so
            // repeated edits don't walk up the tree again.
            this.NotifyChanged();
        }

        internal void Remove(PdfNode node)
        {
            this.GetItems().Remove(node);
            this.NotifyChanged();
        }

        internal void RemoveAt(int index)
        {
            this.GetItems().RemoveAt(index);
            this.NotifyChanged();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PdfNode GetItemAt(int index)
        {
            return this.GetItems()[index];
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetItemAt(int index, PdfNode node)
        {
            node.SetParent(this);
            this.GetItems()[index] = node;
            this.NotifyChanged();
        }

        /// <summary>
        /// Like Add and SetItemAt, the inserted node's parent is set to this array.
        /// </summary>
        internal void Insert(int index, PdfNode node)
        {
            this.GetItems().Insert(index, node);
            node.SetParent(this);
            this.NotifyChanged();
        }

        internal PdfNode[] ToArray()
        {
            return this.GetItems().ToArray();
        }

        internal void Clear()
        {
            this.GetItems().Clear();
            this.NotifyChanged();
        }

        /// <summary>
        /// Expects an opening token, then reads nodes until ReadObject returns null, then expects a
        /// closing token. The items are replaced only when both tokens match; otherwise false is
        /// returned and the current list stays.
        /// </summary>
        internal override bool Read(PdfSource source)
        {
            if (source.ReadToken() == (EncodedStringTable.DecodeAt4234Len2()))
            {
                List<PdfNode> list = new List<PdfNode>();
                while (true)
                {
                    PdfNode node = source.ReadObject();
                    if (node == null)
                    {
                        break;
                    }
                    list.Add(node);
                    node.SetParent(this);
                }
                if (source.ReadToken() == (EncodedStringTable.Ћ()))
                {
                    this.items = list;
                    return true;
                }
                return false;
            }
            return false;
        }

        internal override void Write(PdfSource source)
        {
            source.WriteBytes(openBytes);
            // GetItems runs first, so the direct items field access below cannot see null.
            if (this.GetItems().Count > 0)
            {
                this.items[0].Write(source);
                for (int i = 1; i < this.items.Count; i++)
                {
                    // A space is written only before leaf items. Non-leaf items follow the
                    // previous item directly.
                    if (this.items[i].IsLeaf())
                    {
                        source.WriteBytes(spaceBytes);
                    }
                    this.items[i].Write(source);
                }
            }
            source.WriteBytes(closeBytes);
            // SetDirty(false) takes effect only if there is no owner or the owner allows clearing.
            this.SetDirty(false);
        }

        private static byte[] openBytes = new byte[] { (byte)'[' };
        private static byte[] closeBytes = new byte[] { (byte)']' };
        private static byte[] spaceBytes = new byte[] { (byte)' ' };
        #endregion
    }
}

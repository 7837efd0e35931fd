/*
 * Builds a navigation view: a tree on the left lists NavigationItem nodes, and the right panel
 * hosts one content control per item, showing the selected item's control.
 * NavigationItemCollection keeps no list of its own. Each member reads or changes the tree's Nodes
 * and then calls AddItemToContainer or RemoveItemFromContainer, so the right panel follows the
 * tree. Selecting a node hides the other hosted controls except GradientControl ones, shows the
 * item's control, copies its title into the right header and raises NavigationEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections;

namespace NETCommon.UI.Controls
{
    public partial class NavigationControl : UserControl
    {
        #region private member variables

        private GradientControl draw = null;
        private NavigationItemCollection items = null;
        private TreeView tree;
        private SplitContainer splitContainer1;        
        private GroupHeaderControl panelLeft;
        private System.Windows.Forms.Panel panelRight;
        private GroupHeaderControl headerRight;

        #endregion

        public NavigationControl()
        {
            this.InitializeComponent();

            this.draw = new GradientControl();
            this.draw.BorderWidth = 2;
            this.draw.Visible = false;

            this.draw.Left = this.draw.Top = 0;
            
            this.draw.Width = this.Width;
            this.draw.Height = this.Height;

            this.draw.StartColor = SystemColors.Control;
            this.draw.EndColor = SystemColors.Control;
            
            this.items = new NavigationItemCollection(this);

            // One image list is shared by all nodes; Add and Insert append each item's image here
            // and point the node at the newest index.
            this.tree.ImageList = new ImageList();
            this.tree.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.tree.ImageList.ImageSize = new Size(24, 24);

            // Runs after every selection change, whether by click or by setting SelectedNode,
            // which AddItemToContainer does for the first item.
            this.tree.AfterSelect += new TreeViewEventHandler((object sender, TreeViewEventArgs e)
                =>
                {
                    NavigationItem item = e.Node as NavigationItem;

                    // Leaves background GradientControl instances and the newly selected item's
                    // own control as they are.
                    foreach (Control control in this.panelRight.Controls)
                    {
                        // never hide the background for the container
                        if (control.GetType() == typeof(GradientControl))
                            continue;

                        // don't hide the control to be selected
                        if (control == item.Control)
                            continue;

                        control.Visible = false;
                    }                    
                    
                    // Items without a control only update the header and raise the event.
                    if( item.Control != null && !item.Control.Visible )
                        item.Control.Visible = true;

                    this.headerRight.Text = item.Title;
                    // Raised after the panel has been switched, so handlers find the new control
                    // already shown.
                    this.OnNavigationEvent( new NavigationEventArgs(item) );
                });

            this.tree.Cursor = Cursors.Hand;

            this.splitContainer1.Paint += new PaintEventHandler( (object o, PaintEventArgs p)=>
                {
                });
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// The collection works directly on this tree's Nodes; it is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        internal TreeView TreeView
        {
            get { return this.tree; }
        }

        [Browsable(false)]
        public NavigationItemCollection Items
        {
            get { return this.items; }
        }

        /// <summary>
        /// Hidden from designer serialization, so the header text is not persisted by the designer
        /// and is set in code at run time.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LeftHeaderText
        {
            get { return this.panelLeft.Text; }

            set
            {
                this.panelLeft.Text = value;
            }
        }
        /// <summary>
        /// Derived controls can override this to act before the handlers run, or instead of them if
        /// base is not called.
        /// </summary>
        protected virtual void OnNavigationEvent( NavigationEventArgs e)
        {
            if (this.NavigationEvent != null)
                this.NavigationEvent(this, e);
        }

        public event EventHandler<NavigationEventArgs> NavigationEvent;

        /// <summary>
        /// Called after the node is already in the tree. Fits the control inside panelRight, 1
        /// pixel from the left and 3 from the top. For example, a 264x209 panel gives a 262x206
        /// control at (1,3). The control is anchored on all sides so it resizes with the panel.
        /// </summary>
        internal void AddItemToContainer(NavigationItem item)
        {
            if (item.Control == null)
                return;

            item.Control.Left = 1;
            item.Control.Top = 3;
            item.Control.Width = this.panelRight.Width - 2;
            item.Control.Height = this.panelRight.Height - 3;

            item.Control.BackColor = Color.Transparent;

            item.Control.Anchor =  AnchorStyles.Top |AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            item.Control.Visible = false;

            // Added hidden; the first item becomes visible only because selecting it below runs
            // the AfterSelect handler.
            this.panelRight.Controls.Add(item.Control);

            // select the first item as the default
            if (this.tree.Nodes.Count == 1)
                this.tree.SelectedNode = item;
        }

        /// <summary>
        /// Returns at once for items with no control or whose control is not hosted here, so a
        /// second call for the same item changes nothing.
        /// </summary>
        internal void RemoveItemFromContainer(NavigationItem item)
        {
            if (item.Control == null || !this.panelRight.Controls.Contains(item.Control))
                return;

            this.panelRight.Controls.Remove(item.Control);
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
        }

        private void splitContainer1_Enter(object sender, EventArgs e)
        {

        }
    }

    /// <summary>
    /// NavigationItem
    /// </summary>
    public class NavigationItem : TreeNode 
    {
        #region private member variables

        private string title;
        private Image image;
        private Control control;
        #endregion

        /// <summary>
        /// The node text and Title both start as the given title; image and control are fixed at
        /// construction since their properties have no setters.
        /// </summary>
        public NavigationItem(string title, Image image, Control control)
            :
            base(title)
        {
            this.title = title;
            this.image = image;
            this.control = control;
        }

        /// <summary>
        /// Item with an empty title and no image or control; selecting it blanks the right header
        /// and hides the other item controls.
        /// </summary>
        public NavigationItem()
            :
            this("", null, null)
        {
        }

        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public Image Image
        {
            get
            {
                return this.image;
            }
        }

        public Control Control
        {
            get
            {
                return this.control;
            }
        }
    }

    /// <summary>
    /// NavigationItemCollection class
    /// </summary>
    public class NavigationItemCollection : IList<NavigationItem>
    {
        #region private member variables

        private NavigationControl navigationControl;

        #endregion

        internal NavigationItemCollection(NavigationControl navigationControl)
        {
            this.navigationControl = navigationControl;
        }

        #region IList<NavigationItem> Members

        public int IndexOf(NavigationItem item)
        {
            return this.navigationControl.TreeView.Nodes.IndexOf(item);
        }

        /// <summary>
        /// The image is appended to the end of the shared list whatever the index, so the node gets
        /// the last slot; for example, the third image added gets index 2.
        /// </summary>
        public void Insert(int index, NavigationItem item)
        {
            this.navigationControl.TreeView.Nodes.Insert(index, item);
            if( item.Image != null )
            {
                this.navigationControl.TreeView.ImageList.Images.Add(item.Image);
                item.ImageIndex = this.navigationControl.TreeView.ImageList.Images.Count - 1;
                item.SelectedImageIndex = item.ImageIndex;
            }

            this.navigationControl.AddItemToContainer(item);
        }

        /// <summary>
        /// A node at this index that is not a NavigationItem is left in the tree.
        /// </summary>
        public void RemoveAt(int index)
        {
            NavigationItem item = this.navigationControl.TreeView.Nodes[index] as NavigationItem;
            if (item != null)
            {
                this.navigationControl.TreeView.Nodes.RemoveAt(index);
                this.navigationControl.RemoveItemFromContainer(item);
            }
        }

        public NavigationItem this[int index]
        {
            get
            {
                return this.navigationControl.TreeView.Nodes[index] as NavigationItem;
            }
            set
            {
            }
        }

        #endregion

        #region ICollection<NavigationItem> Members

        public void Add(NavigationItem item)
        {
            // The node goes in before AddItemToContainer so that method's Nodes.Count check
            // already counts it.
            this.navigationControl.TreeView.Nodes.Add(item);
            if (item.Image != null)
            {
                this.navigationControl.TreeView.ImageList.Images.Add(item.Image);
                item.ImageIndex = this.navigationControl.TreeView.ImageList.Images.Count - 1;
                item.SelectedImageIndex = item.ImageIndex;
            }

            this.navigationControl.AddItemToContainer(item);
        }

        /// <summary>
        /// Each control is unhosted while the nodes are still there to enumerate; only then is the
        /// tree emptied.
        /// </summary>
        public void Clear()
        {
            foreach( NavigationItem item in this.navigationControl.TreeView.Nodes )
                this.navigationControl.RemoveItemFromContainer(item);

            this.navigationControl.TreeView.Nodes.Clear();
        }

        public bool Contains(NavigationItem item)
        {
            return this.navigationControl.TreeView.Nodes.Contains(item);
        }

        public void CopyTo(NavigationItem[] array, int arrayIndex)
        {
            this.navigationControl.TreeView.Nodes.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.navigationControl.TreeView.Nodes.Count; }
        }

        public bool IsReadOnly
        {
            get { return this.navigationControl.TreeView.Nodes.IsReadOnly; }
        }

        public bool Remove(NavigationItem item)
        {
            this.navigationControl.TreeView.Nodes.Remove(item);
            this.navigationControl.RemoveItemFromContainer(item);
            return true;
        }

        #endregion

        #region IEnumerable<NavigationItem> Members

        /// <summary>
        /// Yields only nodes that are NavigationItem instances and skips any other TreeNode added
        /// to the tree directly.
        /// </summary>
        public IEnumerator<NavigationItem> GetEnumerator()
        {
            return this.navigationControl.TreeView.Nodes.OfType<NavigationItem>().GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// The non-generic enumerator returns the raw TreeNode objects without filtering them.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.navigationControl.TreeView.Nodes.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// NavigationEventArgs class provides event data for the selected navigation item.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        #region private member variables

        private NavigationItem item;

        #endregion

        public NavigationEventArgs(NavigationItem item)
        {
            this.item = item;
        }

        public NavigationItem Item
        {
            get { return this.item; }
        }
    }

}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using AnnotationSupport;

using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Utils;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Represents the collection of annotation views.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public sealed class AnnotationViewCollection : Collection<AnnotationView>, ICloneable, IDisposable
    {

        #region Fields

        MasterCollection<AnnotationView> _internalItems;

        bool _isChangingByMyself;

        AnnotationDataCollection _dataCollection;

        int _lastItemIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationViewCollection"/> class.
        /// </summary>
        /// <param name="dataCollection">Collection that contains annotation data.</param>
        public
AnnotationViewCollection(AnnotationDataCollection dataCollection)
            : this(new MasterCollection<AnnotationView>())
        {
            _dataCollection = dataCollection;
            // Views are built before the handler is attached, so filling the list raises no events
            // here. Afterwards each data item has one view, at the same index.
            for (int i = 0; i < dataCollection.Count; i++)
                _internalItems.Add(AnnotationViewFactory.CreateView(dataCollection[i]));

            _dataCollection.Changed += new CollectionChangeEventHandler<AnnotationData>(DataCollection_Changed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationViewCollection"/> class.
        /// </summary>
        /// <param name="collection">The annotation view collection.</param>
        AnnotationViewCollection(AnnotationViewCollection collection)
            : this(new MasterCollection<AnnotationView>())
        {
            // Both the data and each view are cloned. The loop indexes the source views by the
            // data count, which assumes the two lists have the same length.
            _dataCollection = (AnnotationDataCollection)collection._dataCollection.Clone();
            for (int i = 0; i < _dataCollection.Count; i++)
                _internalItems.Add((AnnotationView)collection[i].Clone());

            _dataCollection.Changed += new CollectionChangeEventHandler<AnnotationData>(DataCollection_Changed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationViewCollection"/> class.
        /// </summary>
        /// <param name="internalItems">Internal items of collection.</param>
        AnnotationViewCollection(MasterCollection<AnnotationView> internalItems)
            : base(internalItems)
        {
            _internalItems = internalItems;

            // License validation runs in this constructor, which the other two constructors chain
            // to, so every instance is checked outside design mode.
            if (LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
                LicenseManager.Validate(this.GetType());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a collection, that contains annotation data.
        /// </summary>
        public AnnotationDataCollection
        DataCollection
        {
            get
            {
                return _dataCollection;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the current index.
        /// </summary>
        internal int GetCurrentIndex()
        {
            return _lastItemIndex;
        }
        /// <summary>
        /// Sets the current index.
        /// </summary>
        internal void SetCurrentIndex(int index)
        {
            _lastItemIndex = index;
        }

        /// <summary>
        /// Returns the array that contains all items from the collection.
        /// </summary>
        public AnnotationView[] ToArray()
        {
            return _internalItems.ToArray();
        }

        /// <summary>
        /// Searches for specified annotation data in the collection.
        /// </summary>
        /// <param name="data">The annotation data that need to find.</param>
        /// <returns>
        /// <see cref="AnnotationView"/> that contains specified annotation data.
        /// If annotation data is not found, then null is returned.
        /// </returns>
        public AnnotationView
        FindView(AnnotationData data)
        {
            // try get index of view in this collection
            int index = GetLastItemIndex(data);

            if (index >= 0)
                return this[index];

            // If no direct view holds the data, composite views are searched through their own
            // FindView. The first match wins.
            for (int i = 0; i < Count; i++)
            {
                CompositeAnnotationView compositeAnnotation = this[i] as CompositeAnnotationView;
                if (compositeAnnotation != null)
                {
                    AnnotationView result = compositeAnnotation.FindView(data);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Draws all annotations on specified image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="backgroundImage">The image that is used for drawing annotations in RedactionArea top level parent annotations.</param>
        public void
        Draw(VintasoftImage image, VintasoftImage backgroundImage)
        {
            Draw(image, backgroundImage, null);
        }

        /// <summary>
        /// Draws all annotations on specified image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="backgroundImage">The image that is used for drawing annotations in RedactionArea top level parent annotations.</param>
        /// <param name="transform">The transform for annotation drawing surface.</param>
        public void
        Draw(VintasoftImage image, VintasoftImage backgroundImage, Matrix transform)
        {
            if (Count > 0)
            {
                // if image is indexed, 8 bpp or 16 bpp image
                if (image.BitsPerPixel <= 8 ||
                    image.BitsPerPixel == 16)
                {
                    ChangePixelFormatCommand pixelFormatCommand = new ChangePixelFormatCommand(Imaging.PixelFormat.Bgr24);
                    pixelFormatCommand.ExecuteInPlace(image);
                }

                // open a drawing surface
                using (DrawingSurface drawingSurface = new ImageDrawingSurface(image))
                {
                    // The caller's transform is applied before the surface's own transform.
                    if (transform != null)
                        drawingSurface.Transform.MultiplyPrepend(GraphicsUtils.ConvertToAffineMatrix(transform));

                    // open a graphics object
                    Graphics graphics = image.OpenGraphics();
                    try
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;

                        // draw graphics of annotations into the graphics object
                        Draw(graphics, drawingSurface);
                    }
                    finally
                    {
                        // close a graphics object
                        image.CloseGraphics();
                    }
                }
            }
        }

        /// <summary>
        /// Draws all annotations using specified graphics object.
        /// </summary>
        /// <param name="g">The graphics object.</param>
        /// <param name="drawingSurface">The drawingSurface object that contains annotation drawable surface of image.</param>
        public void
        Draw(Graphics g, DrawingSurface drawingSurface)
        {
            for (int i = 0; i < Count; i++)
            {
                AnnotationView annotationView = this[i];
                DrawingSurface newDrawingSurface = drawingSurface;
                // An IndexedDrawingSurface is created only for views that ask for the coordinate
                // system decorator. It is given this collection and the view's index, and it is
                // disposed right after that view draws. The surface passed in by the caller is
                // never disposed here.
                if (annotationView.MustDrawCoordinateSystemDecorator())
                {
                    IndexedDrawingSurface coordinateSystemDrawingSurface = new IndexedDrawingSurface(drawingSurface, this);
                    coordinateSystemDrawingSurface.SetIndex(i);

                    newDrawingSurface = coordinateSystemDrawingSurface;
                }

                try
                {
                    annotationView.Draw(g, newDrawingSurface);
                }
                finally
                {
                    if (newDrawingSurface != drawingSurface)
                        newDrawingSurface.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes all items from the collection and disposes removed items.
        /// </summary>
        public void ClearAndDisposeItems()
        {
            // Clearing goes through the data collection. Its Clear event removes the views and,
            // because the flag is not set, disposes them as well.
            _dataCollection.ClearAndDisposeItems();
        }

        /// <summary>
        /// Releases all resources used by this <see cref="AnnotationViewCollection"/> object.
        /// </summary>
        public void Dispose()
        {
            // A null data collection marks this object as disposed, so calling Dispose again does
            // nothing. The handler is detached first so that no data change during teardown
            // reaches the view list.
            if (_dataCollection != null)
            {
                _dataCollection.Changed -= new CollectionChangeEventHandler<AnnotationData>(DataCollection_Changed);
                _dataCollection = null;

                // The views are copied out before the list is cleared, so disposing them cannot
                // alter the list while it is being iterated.
                AnnotationView[] viewArray = ToArray();
                _internalItems.Clear();
                _internalItems = null;
                foreach (AnnotationView item in viewArray)
                    item.Dispose();
            }
        }

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        public object
        Clone()
        {
            return new AnnotationViewCollection(this);
        }

        #region Collection<AnnotationView>

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Only the data collection is cleared here. The Clear event handler then empties the
            // view list. While the flag is set, that handler does not dispose the removed views,
            // so they stay usable by the caller.
            _isChangingByMyself = true;
            try
            {
                _dataCollection.Clear();
            }
            finally
            {
                _isChangingByMyself = false;
            }
        }

        /// <summary>
        /// Inserts an item into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The annotation view.</param>
        protected override void InsertItem(int index, AnnotationView item)
        {
            // A view or data object may appear only once in the collection. The Reorder handler
            // and GetLastItemIndex both depend on there being exactly one view per data object.
            if (_internalItems.Contains(item) || _dataCollection.Contains(item.Data))
                throw new InvalidOperationException(StringTable.ReadStringAt5984Len88());

            // The view is inserted before its data on purpose. The Insert event raised by the data
            // collection then finds this view through GetLastItemIndex and does not create a
            // second one. If the order were swapped, the collection would end up holding two views
            // for the same data.
            _internalItems.Insert(index, item);
            _dataCollection.Insert(index, item.Data);
        }

        /// <summary>
        /// Removes the item at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        protected override void RemoveItem(int index)
        {
            // Removing the data makes the Remove event handler drop the matching view. The flag
            // stops that handler from disposing it, because the view is being removed through this
            // collection rather than discarded.
            _isChangingByMyself = true;
            try
            {
                _dataCollection.RemoveAt(index);
            }
            finally
            {
                _isChangingByMyself = false;
            }
        }

        /// <summary>
        /// Replaces the item at the specified index with the specified item.
        /// </summary>
        /// <param name="index">The zero-based index of the item to replace.</param>
        /// <param name="item">The new value for the item at the specified index.</param>
        protected override void SetItem(int index, AnnotationView item)
        {
            if (this[index] == item)
                return;

            if (_internalItems.Contains(item) || _dataCollection.Contains(item.Data))
                throw new InvalidOperationException(StringTable.ReadStringAt5984Len88());

            // As in InsertItem, the view is stored first, so the Set event handler sees the data
            // already paired with a view and does not replace it with a newly created one.
            _internalItems[index] = item;
            _dataCollection[index] = item.Data;
        }

        #endregion



        #region Implementation

        internal void AttachSlaveCollection(IList collection)
        {
            _internalItems.AddSlaveCollection(collection);
        }

        internal void DetachSlaveCollection(IList collection)
        {
            _internalItems.RemoveSlaveCollection(collection);
        }
        #region DataCollection event handlers

        void DataCollection_Changed(object source, CollectionChangeEventArgs<AnnotationData> e)
        {
            switch (e.Action)
            {
                case CollectionChangeActionType.Insert:
                    // Insertions made through this collection already have a view, so a new one is
                    // created only for data inserted directly into the data collection.
                    if (GetLastItemIndex(e.NewValue) < 0)
                    {
                        int index = _dataCollection.IndexOf(e.NewValue);
                        _internalItems.Insert(index, AnnotationViewFactory.CreateView(e.NewValue));
                    }
                    break;

                case CollectionChangeActionType.Set:
                    if (GetLastItemIndex(e.NewValue) < 0)
                    {
                        // The old view is disposed only when the replacement came from the data
                        // side. Views replaced through this collection are left to the caller.
                        if (!_isChangingByMyself)
                            _internalItems[e.Index].Dispose();
                        _internalItems[e.Index] = AnnotationViewFactory.CreateView(e.NewValue);
                    }
                    break;

                case CollectionChangeActionType.Remove:
                    int annotationViewIndex = GetLastItemIndex(e.OldValue);
                    if (annotationViewIndex >= 0)
                    {
                        AnnotationView viewToDispose = _internalItems[annotationViewIndex];
                        _internalItems.RemoveAt(annotationViewIndex);
                        if (!_isChangingByMyself)
                            viewToDispose.Dispose();
                    }
                    break;

                case CollectionChangeActionType.Reorder:
                    // Views are mapped by their data object and then re-added in the data
                    // collection's new order. This throws if any data object in the data
                    // collection has no view in this list.
                    Dictionary<AnnotationData, AnnotationView> dict = new Dictionary<AnnotationData, AnnotationView>();
                    for (int i = 0; i < Count; i++)
                        dict[this[i].Data] = this[i];
                    _internalItems.Clear();
                    for (int i = 0; i < _dataCollection.Count; i++)
                        _internalItems.Add(dict[_dataCollection[i]]);
                    break;

                case CollectionChangeActionType.Clear:
                    AnnotationView[] itemsToDispose = _internalItems.ToArray();
                    _internalItems.Clear();
                    if (!_isChangingByMyself)
                    {
                        foreach (AnnotationView item in itemsToDispose)
                            item.Dispose();
                    }
                    break;

                case CollectionChangeActionType.Refresh:
                    // Every view is discarded and a new one is built from the current data. Views
                    // that held their own state lose it.
                    AnnotationView[] itemsToRecreate = _internalItems.ToArray();
                    _internalItems.Clear();
                    if (!_isChangingByMyself)
                    {
                        foreach (AnnotationView item in itemsToRecreate)
                            item.Dispose();
                    }
                    for (int i = 0; i < _dataCollection.Count; i++)
                        _internalItems.Add(AnnotationViewFactory.CreateView(_dataCollection[i]));
                    break;
            }
        }

        #endregion



        /// <summary>
        /// Returns the first position whose view holds this exact data object, or -1 if there is
        /// none. The search is linear in the number of views.
        /// </summary>
        int GetLastItemIndex(AnnotationData item)
        {
            for (int i = 0; i < _internalItems.Count; i++)
            {
                if (_internalItems[i].Data == item)
                    return i;
            }
            return -1;
        }

        #endregion

        #endregion

    }
}

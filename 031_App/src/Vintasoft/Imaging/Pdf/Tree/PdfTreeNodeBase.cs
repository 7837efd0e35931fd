using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Base class of the nodes of the PDF document tree: a node wraps a basic object (mostly a
    /// dictionary), direct or held by an indirect object.
    /// </summary>
    public abstract partial class PdfTreeNodeBase
    {
        #region Fields

        PdfDocument _document;

        PdfTreeNodeBase _parent;

        PdfBasicObject _basicObject;

        PdfResources _resources;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a node with no object of its own.
        /// </summary>
        protected PdfTreeNodeBase(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Initializes a node for a basic object (direct, or an indirect reference).
        /// </summary>
        protected PdfTreeNodeBase(PdfDocument document, PdfBasicObject basicObject)
            : this(document, null, basicObject)
        {
        }

        /// <summary>
        /// Initializes a node with a parent for a basic object (direct, or an indirect reference).
        /// </summary>
        protected PdfTreeNodeBase(PdfDocument document, PdfTreeNodeBase parent, PdfBasicObject basicObject)
        {
            _document = document;
            _parent = parent;
            _basicObject = basicObject;
            PdfIndirectReference reference = basicObject as PdfIndirectReference;
            if (reference != null && document != null)
                document.RegisterTreeNode(document.GetIndirectObject(reference), this);
        }

        /// <summary>
        /// Initializes a node with a parent for an indirect object (null: the node gets its object later).
        /// </summary>
        protected PdfTreeNodeBase(PdfDocument document, PdfTreeNodeBase parent, PdfIndirectReference reference)
            : this(document, parent, (PdfBasicObject)reference)
        {
        }

        /// <summary>
        /// Initializes a node for a basic object, made an indirect object when asked.
        /// </summary>
        protected PdfTreeNodeBase(PdfDocument document, PdfBasicObject basicObject, bool makeIndirect)
            : this(document, null, basicObject)
        {
            if (makeIndirect)
                MakeIndirect();
        }

        /// <summary>
        /// Initializes a node for a new dictionary of the specified type, held by a new indirect object.
        /// </summary>
        protected PdfTreeNodeBase(PdfDocument document, PdfTreeNodeBase parent, string type, PdfDictionary dictionary)
        {
            _document = document;
            _parent = parent;
            if (!string.IsNullOrEmpty(type))
                dictionary["Type"] = new PdfName(type);
            PdfIndirectObject indirectObject = document.CreateIndirectObject(dictionary);
            _basicObject = indirectObject.Reference;
            document.RegisterTreeNode(indirectObject, this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the document of this node.
        /// </summary>
        public PdfDocument Document
        {
            get { return _document; }
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        public PdfTreeNodeBase Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets the basic object of this node as stored (direct, or an indirect reference).
        /// </summary>
        public PdfBasicObject BasicObject
        {
            get { return _basicObject; }
        }

        /// <summary>
        /// Gets the indirect reference of this node, or null when its object is direct.
        /// </summary>
        public PdfIndirectReference IndirectReference
        {
            get { return _basicObject as PdfIndirectReference; }
        }

        /// <summary>
        /// Gets the object of this node as array or dictionary.
        /// </summary>
        internal PdfTreeNodeStorage Storage
        {
            get { return new PdfTreeNodeStorage(this); }
        }

        /// <summary>
        /// Gets the object that guards changes of this node.
        /// </summary>
        internal object SyncRoot
        {
            get { return _document == null ? this : _document.SyncRoot; }
        }

        /// <summary>
        /// Gets or sets the dictionary of this node.
        /// </summary>
        internal PdfDictionary ipx
        {
            get { return GetDictionary(); }
            set { _basicObject = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the object of this node with references followed.
        /// </summary>
        internal PdfBasicObject GetObject()
        {
            return PdfBasicObject.Extract(_basicObject);
        }

        /// <summary>
        /// Returns the dictionary of this node (null when its object is no dictionary).
        /// </summary>
        public PdfDictionary GetDictionary()
        {
            return GetObject() as PdfDictionary;
        }

        /// <summary>
        /// Returns the dictionary of this node.
        /// </summary>
        internal PdfDictionary Get()
        {
            return GetDictionary();
        }

        /// <summary>
        /// Makes the object of this node an indirect object, and returns its reference.
        /// </summary>
        internal PdfIndirectReference MakeIndirect()
        {
            if (!(_basicObject is PdfIndirectReference))
            {
                PdfIndirectObject indirectObject = _document.CreateIndirectObject(_basicObject ?? new PdfDictionary(_document));
                _basicObject = indirectObject.Reference;
                _document.RegisterTreeNode(indirectObject, this);
            }
            return (PdfIndirectReference)_basicObject;
        }

        /// <summary>
        /// Returns the name of the resource of this node.
        /// </summary>
        internal virtual string GetResourceName()
        {
            return null;
        }

        /// <summary>
        /// Returns the data bytes of this node.
        /// </summary>
        internal virtual byte[] GetBytes()
        {
            PdfStream stream = GetObject() as PdfStream;
            return stream == null ? null : stream.GetDecodedData();
        }

        /// <summary>
        /// Sets the data bytes of this node.
        /// </summary>
        internal virtual void SetBytes(byte[] bytes)
        {
            PdfStream stream = GetObject() as PdfStream;
            if (stream != null)
                stream.SetData(bytes, true);
        }

        /// <summary>
        /// Returns whether this node has no child nodes.
        /// </summary>
        internal virtual bool IsLeaf()
        {
            return false;
        }

        /// <summary>
        /// Returns the resources of this node (the Resources entry), or null.
        /// </summary>
        internal virtual PdfResources GetResources()
        {
            if (_resources == null)
            {
                PdfDictionary dictionary = GetDictionary();
                if (dictionary != null && dictionary.Get("Resources") is PdfDictionary)
                    _resources = new PdfResources(_document, dictionary["Resources"]);
            }
            return _resources;
        }

        /// <summary>
        /// Returns the resources of this node, made (and set) when missing.
        /// </summary>
        internal PdfResources GetOrCreateResources()
        {
            PdfResources resources = GetResources();
            if (resources == null)
            {
                resources = new PdfResources(_document);
                SetParentResources(resources);
            }
            return resources;
        }

        /// <summary>
        /// Sets the resources of this node (the Resources entry).
        /// </summary>
        internal virtual void SetParentResources(PdfResources value)
        {
            _resources = value;
            PdfDictionary dictionary = GetDictionary();
            if (dictionary != null)
                dictionary["Resources"] = value == null ? null : value.BasicObject;
        }

        #endregion
    }
}

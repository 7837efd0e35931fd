using System;
using System.Security.Permissions;

using App.Text;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Base class of the PDF destinations.
    /// </summary>
    public abstract class PdfDestinationBase : PdfTreeNodeBase
    {
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationBase"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="basicObject">The basic PDF object.</param>
        internal PdfDestinationBase(PdfDocument document, PdfBasicObject basicObject)
            :
            base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationBase"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page of destination.</param>
        /// <param name="destinationType">The PDF destination type.</param>
        internal PdfDestinationBase(PdfDocument document, PdfPage page, PdfDestinationType destinationType)
            :
            base(document, null, new PdfArray())
        {
            // reserve page locations
            Storage.Add(PdfNull.Null);

            // The page slot at index 0 is added first so that the type name always lands at index
            // 1 and parameters start at index 2, which the getters and Create rely on.
            if (page != null)
                Page = page;

            // Index 1 holds the type name; DestinationType and Create read it back from this
            // position.
            Storage.Add(new PdfName(DestinationTypeNames.GetNameFromType(destinationType)));
            // reserve locations for parameters of dest array
            switch (destinationType)
            {
                // XYZoom reserves three slots (left, top, zoom) at indices 2 to 4, each starting
                // as null so that IsCoordinateNull reports it unset.
                case PdfDestinationType.XYZoom:
                    AddDestinationParameters(3);
                    break;
                // FitRectangle reserves four slots, at indices 2 to 5.
                case PdfDestinationType.FitRectangle:
                    AddDestinationParameters(4);
                    break;
                // These types take one coordinate at index 2; Fit and FitBBox reserve none and
                // leave the array at two entries.
                case PdfDestinationType.FitHorizontal:
                case PdfDestinationType.FitVertical:
                case PdfDestinationType.FitBBoxHorizontal:
                case PdfDestinationType.FitBBoxVertical:
                    AddDestinationParameters(1);
                    break;
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the page number that have this destination.
        /// If destination has not a page, then return -1.
        /// </summary>
        public int PageNumber
        {
            get
            {
                // An integer in slot 0 is a page number; a reference or null is not, so those
                // cases give -1.
                PdfIntegerNumber pageNumber = Storage.GetObject(0) as PdfIntegerNumber;
                if (pageNumber != null)
                    return pageNumber.Value;

                return -1;
            }
            set
            {
                Storage.SetInt(0, value);
            }
        }

        /// <summary>
        /// Gets or sets the page for destination.
        /// </summary>
        /// <value>The page.</value>
        public PdfPage Page
        {
            get
            {
                // A null in slot 0 means no page, even though PageNumber would also report -1 for
                // it.
                if (Storage[0] is PdfNull)
                    return null;

                int pageNumber = PageNumber;
                if (pageNumber >= 0)
                {
                    // An out-of-range page number is clamped to the nearest existing page instead
                    // of failing; for example, 7 in a 5-page document gives page index 4.
                    int newPageNumber = Math.Max(0, Math.Min(Document.Pages.Count - 1, pageNumber));

                    return Document.Pages[newPageNumber];
                }
                else
                {
                    // A reference that cannot be resolved to a page is swallowed, and the getter
                    // then falls through to null.
                    if (Storage[0] is PdfIndirectReference)
                    {
                        try
                        {
                            return Document.Pages.GetPageByReference((PdfIndirectReference)Storage[0]);
                        }
                        catch
                        {
                        }
                    }
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    Storage[0] = PdfNull.Null;
                    return;
                }

                // Only pages that already have an indirect reference can be stored, because slot 0
                // keeps the reference and not the page object.
                PdfIndirectReference pageIndirectReference = value.IndirectReference;
                if (pageIndirectReference == null)
                    throw new ArgumentException("Destination page is not alligned to PDF document!");

                Storage[0] = pageIndirectReference;
            }
        }

        /// <summary>
        /// Gets the type of the destination.
        /// </summary>
        /// <value>The type of the destination.</value>
        public PdfDestinationType DestinationType
        {
            get
            {
                try
                {
                    // A missing or unknown type name falls back to Fit, the same default that
                    // Create uses.
                    return DestinationTypeNames.GetTypeFromName(Storage.GetName(1));
                }
                catch
                {
                    return PdfDestinationType.Fit;
                }
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Tryes to isolate a <see cref="PdfDestinationBase"/> of destination object of document,
        /// if couldn't, then returns <see langword="null"/>.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="basicObject">The basic PDF object	(<see cref="PdfString"/>	,
        /// <see cref="PdfName"/>	, <see cref="PdfArray"/> of destination).</param>
        /// <returns>
        /// The <see cref="PdfDestinationBase"/> of document, or <see langword="null"/>
        /// if the destination can't be isolated.
        /// </returns>
        internal static PdfDestinationBase Create(PdfDocument document, PdfBasicObject basicObject)
        {
            // A string names an entry in the Dests name tree, a name goes through the Names
            // lookup, and any other object is taken as the destination array or as a dictionary
            // that wraps it.
            PdfBasicObject dest = PdfBasicObject.Extract(basicObject);

            // We are need to get the object via the Dests
            if (dest is PdfString)
            {
                if (document.Catalog.Names != null && document.Catalog.Names.Dests != null)
                    basicObject = document.Catalog.Names.Dests.FindObjectByName(((PdfString)dest).ValueAsTextString);
                else
                    return null;
            }
            // We are need to get the object via the Names
            else if (dest is PdfName)
            {
                // For a name, the result comes straight from the Names lookup and skips the array
                // handling below.
                if (document.Catalog.Names != null)
                    return document.Catalog.Names[((PdfName)dest).Value];
                else
                    return null;
            }

            // Extract object from destination dictionary
            basicObject = PdfBasicObject.Extract(basicObject);
            // A destination dictionary wraps the array under one key, and a dictionary without
            // that key gives no destination.
            if (basicObject is PdfDictionary)
            {
                PdfDictionary destinationDictionary = (PdfDictionary)basicObject;
                if (destinationDictionary.ContainsKey(PdfNameConstants.CachedPdfString073))
                    basicObject = destinationDictionary.Get(PdfNameConstants.CachedPdfString073);
                else
                    return null;
            }

            // A lookup that found nothing, or an explicit null, means there is no destination.
            if (basicObject == null || PdfBasicObject.Extract(basicObject) is PdfNull)
                return null;

            // get type of PDF destination
            PdfDestinationType type;
            PdfArray arrayProperties;
            // A malformed array, such as a wrong object type or a missing name, becomes a Fit
            // destination instead of throwing.
            try
            {
                if (basicObject is PdfIndirectReference)
                    arrayProperties = (PdfArray)PdfIndirectObject.GetByReference((PdfIndirectReference)basicObject).Value;
                else
                    arrayProperties = (PdfArray)basicObject;

                type = DestinationTypeNames.GetTypeFromName(arrayProperties.GetName(1));
            }
            catch
            {
                type = PdfDestinationType.Fit;
            }

            // create destination object
            switch (type)
            {
                // Each subclass is given the unresolved object, so a reference stays a reference
                // in its storage.
                case PdfDestinationType.XYZoom:
                    return new PdfDestinationXYZ(document, basicObject);

                case PdfDestinationType.Fit:
                    return new PdfDestinationFit(document, basicObject);

                case PdfDestinationType.FitHorizontal:
                    return new PdfDestinationFitHorizontal(document, basicObject);

                case PdfDestinationType.FitVertical:
                    return new PdfDestinationFitVertical(document, basicObject);

                case PdfDestinationType.FitRectangle:
                    return new PdfDestinationFitRectangle(document, basicObject);

                case PdfDestinationType.FitBBox:
                    return new PdfDestinationFitB(document, basicObject);

                case PdfDestinationType.FitBBoxHorizontal:
                    return new PdfDestinationFitBHorizontal(document, basicObject);

                case PdfDestinationType.FitBBoxVertical:
                    return new PdfDestinationFitBVertical(document, basicObject);

                // A type with no subclass gives null, the same as an unresolvable destination.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns value of specified parameter.
        /// </summary>
        /// <param name="number">Parameter number.</param>
        /// <returns>Parameter number calue.</returns>
        internal float GetCoordinate(int number)
        {
            // Parameter numbers are counted from 0 and map to array indices from 2; an index
            // beyond the array is not checked here, while IsCoordinateNull does check it.
            PdfBasicObject basicObject = Storage[2 + number];

            // float.MinValue stands for a null entry, and SetCoordinate uses it the other way
            // round to write null.
            if (basicObject.ObjectType == PdfBasicObjectType.Null)
                return float.MinValue;
            else
                return ((PdfNumber)basicObject).Number;
        }

        /// <summary>
        /// Sets value of specified parameter.
        /// </summary>
        /// <param name="number">Parameter number.</param>
        /// <param name="value">Parameter value.</param>
        internal void SetCoordinate(int number, float value)
        {
            // Passing float.MinValue clears the parameter to null, which is how a coordinate is
            // left unspecified.
            if (value == float.MinValue)
                Storage[2 + number] = PdfNull.Null;
            else
                Storage.SetFloat(2 + number, value);
        }

        /// <summary>
        /// Determines whether the specified parameter value is null object.
        /// </summary>
        /// <param name="number">Parameter number.</param>
        /// <returns>
        /// <see langword="true"/> if value of specified parameter is <see cref="PdfNull"/>;
        /// otherwise <see langword="false"/>.
        /// </returns>
        internal bool IsCoordinateNull(int number)
        {
            // A parameter past the end of the array counts as null, so this is safe to call on
            // short arrays.
            return 2 + number >= Storage.Count || Storage[2 + number] is PdfNull;
        }

        /// <summary>
        /// Adds the destination parameters.
        /// </summary>
        /// <param name="paramCount">Count of needed parameters.</param>
        private void AddDestinationParameters(int paramCount)
        {
            // Each added slot starts as null so that it can be set later by index through
            // SetCoordinate.
            for (int i = 0; i < paramCount; i++)
                Storage.Add(PdfNull.Null);
        }

        #endregion

    }
}

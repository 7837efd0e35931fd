using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Content;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    /// <summary>
    /// Represents a container of <see cref="PdfContentXObject"/> objects.
    /// </summary>
    internal class XObjectContainer : ContentContainerBase
    {
        #region Fields

        /// <summary>
        /// The list starts empty and belongs to this container.
        /// </summary>
        List<PdfContentXObject> _xObjects = new List<PdfContentXObject>();

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XObjectContainer"/> class. 
        /// </summary>
        internal XObjectContainer()
        {
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// Draws on a PDF page or form XObject: writes content stream operators (PDF 32000-1, 8.2 and 8.4),
    /// which are added to the page content (or become the form content) when the graphics is disposed.
    /// </summary>
    public sealed partial class PdfGraphics : IDisposable
    {

        #region Fields

        /// <summary>
        /// The page the graphics draws on.
        /// </summary>
        PdfPage _page;

        /// <summary>
        /// The form XObject the graphics draws on (when not a page).
        /// </summary>
        PdfFormXObjectResource _form;

        /// <summary>
        /// Whether the operators are appended to the existing content of the form.
        /// </summary>
        bool _appendToForm;

        /// <summary>
        /// The resources the drawn images, fonts and graphics states are registered in.
        /// </summary>
        PdfResources _resources;

        /// <summary>
        /// Names of the graphics state parameter dictionaries made for opacity and blend mode.
        /// </summary>
        Dictionary<string, string> _graphicsStateNames = new Dictionary<string, string>();

        /// <summary>
        /// The written operators.
        /// </summary>
        StringBuilder _content = new StringBuilder();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGraphics"/> class.
        /// </summary>
        /// <param name="page">The page the graphics draws on.</param>
        internal PdfGraphics(PdfPage page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            _page = page;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGraphics"/> class that draws on a form XObject.
        /// </summary>
        PdfGraphics(PdfFormXObjectResource form, bool append)
        {
            _form = form;
            _appendToForm = append;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Saves the graphics state ("q").
        /// </summary>
        public void SaveGraphicsState()
        {
            _content.Append("q\n");
        }

        /// <summary>
        /// Restores the graphics state ("Q").
        /// </summary>
        public void RestoreGraphicsState()
        {
            _content.Append("Q\n");
        }

        /// <summary>
        /// Multiplies the transformation matrix by the specified matrix ("cm").
        /// </summary>
        public void MultiplyTransform(float a, float b, float c, float d, float e, float f)
        {
            AppendNumbers(a, b, c, d, e, f);
            _content.Append("cm\n");
        }

        /// <summary>
        /// Scales the coordinate system.
        /// </summary>
        public void ScaleTransform(float sx, float sy)
        {
            MultiplyTransform(sx, 0, 0, sy, 0, 0);
        }

        /// <summary>
        /// Translates the coordinate system.
        /// </summary>
        public void TranslateTransform(float dx, float dy)
        {
            MultiplyTransform(1, 0, 0, 1, dx, dy);
        }

        /// <summary>
        /// Draws the image into the unit square of the current coordinate system ("Do").
        /// </summary>
        /// <param name="image">The image.</param>
        public void DrawImage(PdfImageResource image)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            string name = _page != null ? _page.AddXObjectResource(image) : Resources.AddResource("XObject", image, "Im");
            _content.Append('/').Append(name).Append(" Do\n");
        }

        /// <summary>
        /// Adds the written operators to the page content.
        /// </summary>
        public void Dispose()
        {
            if (_page == null && _form == null && _writer != null)
            {
                GetContentData();
                return;
            }
            if (_form != null)
            {
                byte[] data = GetContentData();
                if (_appendToForm)
                {
                    byte[] existing = _form.GetBytes();
                    byte[] joined = new byte[existing.Length + 1 + data.Length];
                    existing.CopyTo(joined, 0);
                    joined[existing.Length] = (byte)'\n';
                    data.CopyTo(joined, existing.Length + 1);
                    data = joined;
                }
                _form.SetBytes(data);
                _form = null;
            }
            if (_page == null)
                return;
            if (_content.Length > 0 || _writer != null)
                _page.AddContentData(GetContentData());
            _content.Length = 0;
            _page = null;
        }

        void AppendNumbers(params float[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // PDF real numbers have no exponent form
                _content.Append(((decimal)values[i]).ToString("0.######", CultureInfo.InvariantCulture));
                _content.Append(' ');
            }
        }

        #endregion

    }
}

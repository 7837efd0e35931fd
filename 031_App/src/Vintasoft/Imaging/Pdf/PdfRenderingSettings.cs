using System;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Settings for rendering of PDF pages.
    /// </summary>
    public class PdfRenderingSettings : RenderingSettings
    {
        #region Fields

        bool _drawPdfAnnotations;

        bool _drawVintasoftAnnotations;

        float _zoom = 1;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRenderingSettings"/> class.
        /// </summary>
        public PdfRenderingSettings()
            : base()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the PDF annotations of a page are drawn.
        /// </summary>
        public bool DrawPdfAnnotations
        {
            get
            {
                return _drawPdfAnnotations;
            }
            set
            {
                if (_drawPdfAnnotations != value)
                {
                    _drawPdfAnnotations = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotations kept in the image metadata are drawn.
        /// </summary>
        public bool DrawVintasoftAnnotations
        {
            get
            {
                return _drawVintasoftAnnotations;
            }
            set
            {
                if (_drawVintasoftAnnotations != value)
                {
                    _drawVintasoftAnnotations = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the zoom applied over the resolution (1 = 100%).
        /// </summary>
        public float Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                if (_zoom != value)
                {
                    _zoom = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates a copy of the settings.
        /// </summary>
        public override object Clone()
        {
            PdfRenderingSettings result = new PdfRenderingSettings();
            result.Resolution = Resolution;
            result.InterpolationMode = InterpolationMode;
            result.SmoothingMode = SmoothingMode;
            result._drawPdfAnnotations = _drawPdfAnnotations;
            result._drawVintasoftAnnotations = _drawVintasoftAnnotations;
            result._zoom = _zoom;
            return result;
        }

        #endregion

    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using App.Text;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.TypeConverters;

using ColorConverter = App.Text.ColorConverter;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Widget annotation appearance characteristics.
    /// </summary>
    public class PdfAnnotationAppearanceCharacteristics : PdfTreeNodeBase
    {

        #region Fields

        /// <summary>
        /// The icon and icon-fit objects are created on first read and cached, and their setters
        /// replace both the cache and the stored entry together.
        /// </summary>
        PdfFormXObjectResource buttonNormalIcon = null;
        PdfFormXObjectResource buttonRolloverIcon = null;
        PdfFormXObjectResource buttonDownIcon = null;
        PdfAnnotationIconFit iconFit = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotationAppearanceCharacteristics"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        public PdfAnnotationAppearanceCharacteristics(PdfDocument document)
            : base(document, new PdfDictionary(document))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotationAppearanceCharacteristics"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="basicObject">The basic PDF object.</param>
        internal PdfAnnotationAppearanceCharacteristics(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the number of degrees by which the widget annotation is rotated counterclockwise relative to the page.
        /// </summary>
        [Description("The number of degrees by which the widget annotation is rotated counterclockwise relative to the page.")]
        [DefaultValue(0)]
        public int Rotate
        {
            get
            {
                return Storage.GetInt(StringTable.DecodeRotateKey());
            }
            set
            {
                // Only whole quarter turns are accepted, and negative multiples of 90 also pass
                // this check.
                if (value % 90 != 0)
                    throw new ArgumentException("The value must be a multiple of 90.");

                // Zero is the default, so it is kept by removing the key, which makes the getter
                // read it back as zero.
                if (value == 0)
                    Storage.Remove(StringTable.DecodeRotateKey());
                else
                    Storage.SetInteger(StringTable.DecodeRotateKey(), value);
            }
        }

        /// <summary>
        /// Gets or sets border color components.
        /// </summary>
        [Browsable(false)]
        public float[] BorderColorComponents
        {
            get
            {
                if (Storage.ContainsKey(StringTable.DecodeText0474()))
                    return Storage.Get(StringTable.DecodeText0474()).ToFloatArray();

                return null;
            }
            set
            {
                // Assigning null clears the color entry, and the getter then returns null.
                if (value == null)
                    Storage[StringTable.DecodeText0474()] = null;
                else
                    Storage[StringTable.DecodeText0474()] = PdfArray.GetPdfArray(value);
            }
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        /// <value>The border color.</value>
        public Color BorderColor
        {
            get
            {
                // The stored component array is converted to a Color; this reads a null array when
                // the entry is missing.
                return ColorConverter.ComponentsToColor(BorderColorComponents);
            }
            set
            {
                // Setting the Color stores its components in the BorderColorComponents entry.
                BorderColorComponents = ColorConverter.ColorToComponents(value);
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        [Browsable(false)]
        public float[] BackgroundColorComponents
        {
            get
            {
                if (Storage.ContainsKey(StringTable.DecodeText0464()))
                    return Storage.Get(StringTable.DecodeText0464()).ToFloatArray();

                return null;
            }
            set
            {
                if (value == null)
                    Storage[StringTable.DecodeText0464()] = null;
                else
                    Storage[StringTable.DecodeText0464()] = PdfArray.GetPdfArray(value);
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return ColorConverter.ComponentsToColor(BackgroundColorComponents);
            }
            set
            {
                BackgroundColorComponents = ColorConverter.ColorToComponents(value);
            }
        }

        /// <summary>
        /// Gets or sets the normal caption, which is displayed when the mouse is not within the annotation's active area.
        /// </summary>
        [DefaultValue(null)]
        public string ButtonNormalCaption
        {
            get
            {
                return Storage.GetUnicodeString(StringTable.ReadSegment_626_4());
            }
            set
            {
                Storage.SetUnicodeString(StringTable.ReadSegment_626_4(), value);
            }
        }

        /// <summary>
        /// Gets or sets the rollover caption, which is displayed when the mouse is within the annotation's active area, but the mouse button is not pressed.
        /// </summary>
        [DefaultValue(null)]
        public string ButtonRolloverCaption
        {
            get
            {
                return Storage.GetUnicodeString(StringTable.ReadSegment_3588_4());
            }
            set
            {
                Storage.SetUnicodeString(StringTable.ReadSegment_3588_4(), value);
            }
        }

        /// <summary>
        /// Gets or sets the down caption, which is displayed when the mouse is within the annotation's active area and the mouse button is pressed.
        /// </summary>
        [DefaultValue(null)]
        public string ButtonDownCaption
        {
            get
            {
                return Storage.GetUnicodeString(StringTable.DecodeText0454());
            }
            set
            {
                Storage.SetUnicodeString(StringTable.DecodeText0454(), value);
            }
        }

        /// <summary>
        /// Gets or sets the normal icon, which is displayed when the mouse is not within the annotation's active area.
        /// </summary>
        [DefaultValue(null)]
        public PdfFormXObjectResource ButtonNormalIcon
        {
            get
            {
                // The lock keeps two threads from both resolving the resource and caching
                // different instances.
                lock (SyncRoot)
                {
                    if (buttonNormalIcon == null)
                    {
                        // Only a present key is resolved, and a resource of another type becomes
                        // null through the as-cast, so the lookup runs again on the next read.
                        if (Storage.ContainsKey(StringTable.DecodeNormalIconKey()))
                            buttonNormalIcon = PdfResourceFactory.GetResource(Document, Storage.GetIndirectReference(StringTable.DecodeNormalIconKey())) as PdfFormXObjectResource;
                    }
                }
                return buttonNormalIcon;
            }
            set
            {
                lock (SyncRoot)
                {
                    // The cache is updated under the same lock as the dictionary so that readers
                    // never see the two out of step.
                    buttonNormalIcon = value;
                    SetPropertyValue(StringTable.DecodeNormalIconKey(), value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the rollover icon, which is displayed when the mouse is within the annotation's active area, but the mouse button is not pressed.
        /// </summary>
        [DefaultValue(null)]
        public PdfFormXObjectResource ButtonRolloverIcon
        {
            get
            {
                lock (SyncRoot)
                {
                    if (buttonRolloverIcon == null)
                    {
                        // This is resolved lazily in the same way as the normal icon, and it stays
                        // uncached while the key is absent.
                        if (Storage.ContainsKey(StringTable.DecodeText2063()))
                            buttonRolloverIcon = PdfResourceFactory.GetResource(Document, Storage.GetIndirectReference(StringTable.DecodeText2063())) as PdfFormXObjectResource;
                    }
                }
                return buttonRolloverIcon;
            }
            set
            {
                lock (SyncRoot)
                {
                    buttonRolloverIcon = value;
                    SetPropertyValue(StringTable.DecodeText2063(), value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the down icon, which is displayed when the mouse is within the annotation's active area and the mouse button is pressed.
        /// </summary>
        [DefaultValue(null)]
        public PdfFormXObjectResource ButtonDownIcon
        {
            get
            {
                lock (SyncRoot)
                {
                    if (buttonDownIcon == null)
                    {
                        // This is resolved lazily in the same way as the normal icon.
                        if (Storage.ContainsKey(StringTable.DecodeText0444()))
                            buttonDownIcon = PdfResourceFactory.GetResource(Document, Storage.GetIndirectReference(StringTable.DecodeText0444())) as PdfFormXObjectResource;
                    }
                }
                return buttonDownIcon;
            }
            set
            {
                lock (SyncRoot)
                {
                    buttonDownIcon = value;
                    SetPropertyValue(StringTable.DecodeText0444(), value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the relative placement of caption and icon.
        /// </summary>
        [DefaultValue(PdfAnnotationCaptionIconRelation.NoIcon)]
        public PdfAnnotationCaptionIconRelation ButtonCaptionIconRelation
        {
            get
            {
                // A missing key means NoIcon, which matches the setter removing the key for that
                // value.
                if (Storage.ContainsKey(StringTable.DecodeText0434()))
                    return (PdfAnnotationCaptionIconRelation)Storage.GetInt(StringTable.DecodeText0434());
                else
                    return PdfAnnotationCaptionIconRelation.NoIcon;
            }
            set
            {
                // NoIcon is the default, so it is stored by leaving the key out.
                if (value == PdfAnnotationCaptionIconRelation.NoIcon)
                    Storage.Remove(StringTable.DecodeText0434());
                else
                    Storage.SetInteger(StringTable.DecodeText0434(), (int)value);
            }
        }

        /// <summary>
        /// Gets or sets the how to display the button's icon within the annotation rectangle.
        /// </summary>
        [TypeConverter(typeof(SimpleTypeConverter))]
        public PdfAnnotationIconFit ButtonIconFit
        {
            get
            {
                lock (SyncRoot)
                {
                    // The wrapper is built only once per instance, and a later change to the
                    // underlying dictionary entry is not picked up.
                    if (iconFit == null && Storage.ContainsKey(StringTable.DecodeText0424()))
                        iconFit = new PdfAnnotationIconFit(Document, Storage[StringTable.DecodeText0424()]);
                }

                return iconFit;
            }
            set
            {
                lock (SyncRoot)
                {
                    // Assigning null clears the cache, and the next read then rebuilds it from
                    // storage if the key is still present.
                    iconFit = value;
                    SetPropertyValue(StringTable.DecodeText0424(), value);
                }
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the icon of the button for specific button state.
        /// </summary>
        /// <param name="appearanceStateType">Type of the button state.</param>
        /// <returns>The icon of the button.</returns>
        public PdfFormXObjectResource GetButtonIcon(PdfAnnotationAppearanceStateType appearanceStateType)
        {
            switch (appearanceStateType)
            {
                case PdfAnnotationAppearanceStateType.Normal:
                    return ButtonNormalIcon;
                case PdfAnnotationAppearanceStateType.Down:
                    // The down and rollover states fall back to the normal icon when no icon of
                    // their own is set.
                    if (ButtonDownIcon != null)
                        return ButtonDownIcon;
                    else
                        return ButtonNormalIcon;
                case PdfAnnotationAppearanceStateType.Rollover:
                    if (ButtonRolloverIcon != null)
                        return ButtonRolloverIcon;
                    else
                        return ButtonNormalIcon;
            }

            // An unknown state gives null instead of the normal icon.
            return null;
        }

        /// <summary>
        /// Gets the caption of the button for specific button state.
        /// </summary>
        /// <param name="appearanceStateType">Type of the button state.</param>
        /// <returns>The caption of the button.</returns>
        public string GetButtonCaption(PdfAnnotationAppearanceStateType appearanceStateType)
        {
            switch (appearanceStateType)
            {
                case PdfAnnotationAppearanceStateType.Normal:
                    return ButtonNormalCaption;
                case PdfAnnotationAppearanceStateType.Down:
                    // An empty caption counts as unset here, so the normal caption is shown
                    // instead.
                    if (!string.IsNullOrEmpty(ButtonDownCaption))
                        return ButtonDownCaption;
                    else
                        return ButtonNormalCaption;
                case PdfAnnotationAppearanceStateType.Rollover:
                    if (!string.IsNullOrEmpty(ButtonRolloverCaption))
                        return ButtonRolloverCaption;
                    else
                        return ButtonNormalCaption;
            }

            // An unknown state gives null instead of the normal caption.
            return null;
        }

        #endregion

    }
}

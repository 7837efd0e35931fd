/*
 * Holds text-state values behind FontObject's overridable accessors: the constructor starts the
 * font flags at Nonsymbolic, the two setters store the render mode and word spacing exactly as
 * given, and the getter hands back the stored horizontal offset.
 */
using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Actions;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace App.Text
{
    class GraphicsContext : FontObject
    {
        #region Fields

        FontProgramSettings firstSettings;

        FontProgramSettings secondSettings;

        float firstValue;

        RectangleF bounds;

        float secondValue;

        float horizontalOffset;

        int renderMode;

        FontFlags fontFlags;

        float wordSpacing;

        #endregion

        #region Constructors
        
        internal GraphicsContext()
            : base()
        {
            // The base constructor has already run, so this value replaces whatever default the
            // field held.
            this.fontFlags = FontFlags.Nonsymbolic;
        }
        
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Gets the horizontal offset.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override float GetHorizontalOffset()
        {
            return horizontalOffset;
        }

        /// <summary>
        /// Sets the text rendering mode.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override void SetRenderMode(int value)
        {
            // Any int is accepted; no range check is made on the mode.
            this.renderMode = value;
        }
        
        /// <summary>
        /// Sets the word spacing.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override void SetWordSpacing(float value)
        {
            this.wordSpacing = value;
        }
        #endregion
    }
}

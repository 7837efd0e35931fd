/*
 * PathItem pairs a GraphicsPath with drawing state such as an ID, name, style, scale, offsets,
 * opacity and visibility. Dispose releases the path, so the owner must call Dispose once the item
 * is no longer drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Text
{
    internal partial class PathItem : IDisposable
    {
        uint id;
        string name;
        internal GraphicsPath Path;
        RectangleF bounds = RectangleF.Empty;
        internal bool IsVisible = true;
        float offsetX;
        float offsetY;
        internal float Scale;
        internal ItemStyle Style;
        /// <summary>
        /// Starts true, so a new item is marked as needing an update.
        /// </summary>
        bool needsUpdate = true;
        float opacity;
        ContentStreamBuffer contentBuffer;
        bool isClosed;
        bool isFilled;


        /// <summary>
        /// A name-only item gets ID 0, and an ID-only item gets an empty name.
        /// </summary>
        internal PathItem(string name)
            : this(0, name)
        {
        }

        internal PathItem(uint id)
            : this(id, string.Empty)
        {
        }

        internal PathItem(uint id, string name)
        {
            this.id = id;
            this.name = name;
        }

        internal uint GetId()
        {
            return id;
        }

        internal void SetOpacity(float value)
        {
            opacity = value;
        }

        #region IDisposable

        public void Dispose()
        {
            if (Path != null)
            {
                Path.Dispose();
                // Setting Path to null makes a repeated Dispose call do nothing.
                Path = null;
            }
        }

        #endregion IDisposable
    }
}

namespace App.Text
{
    internal partial class PathItem
    {
        float width;

        internal string GetName()
        {
            return name;
        }

        /// <summary>Gets the advance width of the glyph (glyph space).</summary>
        internal float GetWidth()
        {
            return width;
        }

        internal void SetWidth(float value)
        {
            width = value;
        }
    }
}

using System.ComponentModel;

namespace Vintasoft.Imaging.TypeConverters
{
    /// <summary>
    /// Converts a <see cref="Palette"/> for property grids: shows its properties.
    /// </summary>
    public class PaletteConverter : ExpandableObjectConverter
    {
    }
}

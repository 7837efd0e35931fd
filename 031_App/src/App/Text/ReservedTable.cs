/*
 * Internal class with no fields and only an empty parameterless constructor.
 */
using System.Drawing.Drawing2D;

namespace App.Text
{
    internal class ReservedTable
    {
        internal ReservedTable() { }
    }
}

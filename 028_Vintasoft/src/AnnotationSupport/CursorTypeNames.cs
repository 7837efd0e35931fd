/*
 * Maps each cursor kind to a name string read from StringTable, and maps such names back, so
 * cursor kinds can be stored as text and restored. CursorTypeToName uses a switch.
 * NameToCursorType uses a dictionary that is built on its first non-null call and kept in a static
 * field for later calls. Both directions call the same StringTable reader for each kind, so a name
 * produced by CursorTypeToName maps back to the kind it came from. Unknown kinds, and unknown or
 * null names, fall back to Arrow.
 */
using System.Collections.Generic;

namespace AnnotationSupport
{
    /// <summary>
    /// Converts cursor types to their names and back.
    /// </summary>
    internal class CursorTypeNames
    {

        /// <summary>
        /// The dictionary that maps cursor names to cursor types.
        /// </summary>
        private static Dictionary<string, OptionKind> _nameToCursorType;


        /// <summary>
        /// Converts cursor type to string.
        /// </summary>
        /// <param name="cursor">The cursor type.</param>
        /// <returns>Name of the cursor type.</returns>
        internal static string CursorTypeToName(OptionKind cursor)
        {
            // Each of the 28 listed kinds returns its own reader's string. The reader chosen for a
            // kind here must stay the same as the one paired with that kind in the tmp.Add calls
            // below, or a written name would no longer read back as the same kind.
            switch (cursor)
            {
                case OptionKind.AppStarting:
                    return StringTable.ReadStringAt5962Len22();

                case OptionKind.Arrow:
                    return StringTable.ReadStringAt116Len10();

                case OptionKind.Cross:
                    return StringTable.ReadStringAt5904Len10();

                case OptionKind.Default:
                    return StringTable.ReadStringAt5510Len14();

                case OptionKind.Hand:
                    return StringTable.ReadStringAt4972Len8();

                case OptionKind.Help:
                    return StringTable.ReadStringAt2606Len8();

                case OptionKind.HSplit:
                    return StringTable.ReadStringAt4894Len12();

                case OptionKind.IBeam:
                    return StringTable.ReadStringAt4768Len10();

                case OptionKind.No:
                    return StringTable.ReadStringAt970Len4();

                case OptionKind.NoMove2D:
                    return StringTable.ReadStringAt4672Len16();

                case OptionKind.NoMoveHoriz:
                    return StringTable.ReadStringAt4098Len22();

                case OptionKind.NoMoveVert:
                    return StringTable.ReadStringAt1660Len20();

                case OptionKind.PanEast:
                    return StringTable.ReadStringAt10340Len14();

                case OptionKind.PanNE:
                    return StringTable.ReadStringAt9402Len10();

                case OptionKind.PanNorth:
                    return StringTable.ReadStringAt2816Len16();

                case OptionKind.PanNW:
                    return StringTable.ReadStringAt2574Len10();

                case OptionKind.PanSE:
                    return StringTable.ReadStringAt2412Len10();

                case OptionKind.PanSouth:
                    return StringTable.ReadStringAt1974Len16();

                case OptionKind.PanSW:
                    return StringTable.ReadStringAt1614Len10();

                case OptionKind.PanWest:
                    return StringTable.ReadStringAt1494Len14();

                case OptionKind.SizeAll:
                    return StringTable.ReadStringAt1394Len14();

                case OptionKind.SizeNESW:
                    return StringTable.ReadStringAt1308Len16();

                case OptionKind.SizeNS:
                    return StringTable.ReadStringAt14826Len12();

                case OptionKind.SizeNWSE:
                    return StringTable.ReadStringAt6766Len16();

                case OptionKind.SizeWE:
                    return StringTable.ReadStringAt11978Len12();

                case OptionKind.UpArrow:
                    return StringTable.ReadStringAt112Len14();

                case OptionKind.VSplit:
                    return StringTable.ReadStringAt14942Len12();

                case OptionKind.WaitCursor:
                    return StringTable.ReadStringAt14736Len20();

                // A value outside the listed cases, such as an integer cast to OptionKind, gets
                // the same name as Arrow. Reading that name back therefore yields Arrow, not the
                // original value.
                default:
                    return StringTable.ReadStringAt116Len10();
            }
        }

        /// <summary>
        /// Converts string to cursor type.
        /// </summary>
        /// <param name="cursor">String.</param>
        /// <returns>The cursor type.</returns>
        internal static OptionKind NameToCursorType(string cursor)
        {
            // A null name skips both the table build and the lookup and ends in the Arrow
            // fallback. Dictionary.TryGetValue would throw ArgumentNullException on a null key.
            if (cursor != null)
            {
                // The table is filled on the first call with a non-null name, and later calls
                // reuse the cached field.
                if (_nameToCursorType == null)
                {
                    // Capacity 28 equals the number of entries added below, so filling the table
                    // needs no resize.
                    Dictionary<string, OptionKind> tmp = new Dictionary<string, OptionKind>(28);
                    // Dictionary.Add throws ArgumentException on a duplicate key, so the names
                    // returned by these readers must all differ, or the first lookup throws
                    // instead of returning a kind.
                    tmp.Add(StringTable.ReadStringAt5962Len22(), OptionKind.AppStarting);
                    tmp.Add(StringTable.ReadStringAt116Len10(), OptionKind.Arrow);
                    tmp.Add(StringTable.ReadStringAt5904Len10(), OptionKind.Cross);
                    tmp.Add(StringTable.ReadStringAt5510Len14(), OptionKind.Default);
                    tmp.Add(StringTable.ReadStringAt4972Len8(), OptionKind.Hand);
                    tmp.Add(StringTable.ReadStringAt2606Len8(), OptionKind.Help);
                    tmp.Add(StringTable.ReadStringAt4894Len12(), OptionKind.HSplit);
                    tmp.Add(StringTable.ReadStringAt4768Len10(), OptionKind.IBeam);
                    tmp.Add(StringTable.ReadStringAt970Len4(), OptionKind.No);
                    tmp.Add(StringTable.ReadStringAt4672Len16(), OptionKind.NoMove2D);
                    tmp.Add(StringTable.ReadStringAt4098Len22(), OptionKind.NoMoveHoriz);
                    tmp.Add(StringTable.ReadStringAt1660Len20(), OptionKind.NoMoveVert);
                    tmp.Add(StringTable.ReadStringAt10340Len14(), OptionKind.PanEast);
                    tmp.Add(StringTable.ReadStringAt9402Len10(), OptionKind.PanNE);
                    tmp.Add(StringTable.ReadStringAt2816Len16(), OptionKind.PanNorth);
                    tmp.Add(StringTable.ReadStringAt2574Len10(), OptionKind.PanNW);
                    tmp.Add(StringTable.ReadStringAt2412Len10(), OptionKind.PanSE);
                    tmp.Add(StringTable.ReadStringAt1974Len16(), OptionKind.PanSouth);
                    tmp.Add(StringTable.ReadStringAt1614Len10(), OptionKind.PanSW);
                    tmp.Add(StringTable.ReadStringAt1494Len14(), OptionKind.PanWest);
                    tmp.Add(StringTable.ReadStringAt1394Len14(), OptionKind.SizeAll);
                    tmp.Add(StringTable.ReadStringAt1308Len16(), OptionKind.SizeNESW);
                    tmp.Add(StringTable.ReadStringAt14826Len12(), OptionKind.SizeNS);
                    tmp.Add(StringTable.ReadStringAt6766Len16(), OptionKind.SizeNWSE);
                    tmp.Add(StringTable.ReadStringAt11978Len12(), OptionKind.SizeWE);
                    tmp.Add(StringTable.ReadStringAt112Len14(), OptionKind.UpArrow);
                    tmp.Add(StringTable.ReadStringAt14942Len12(), OptionKind.VSplit);
                    tmp.Add(StringTable.ReadStringAt14736Len20(), OptionKind.WaitCursor);
                    // The field is assigned only after all 28 entries are added. If an Add throws
                    // midway, the field stays null and the next call builds the table again from
                    // the start.
                    _nameToCursorType = tmp;
                }

                OptionKind result;
                // The lookup uses the default string comparer, which is ordinal and
                // case-sensitive. A name that differs from a stored one only in letter case is not
                // found and falls through to Arrow.
                if (_nameToCursorType.TryGetValue(cursor, out result))
                    return result;
            }

            // Reached for a null name or one that is not in the table. Arrow is also the kind
            // whose name CursorTypeToName gives to unknown kinds, so both directions share the
            // same fallback.
            return OptionKind.Arrow;
        }

    }
}

using PdfObjectFactories;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public abstract partial class PdfTreeNodeBase
    {
        /// <summary>
        /// Returns the action of this node for a trigger named as the JavaScript event names it
        /// ("Up", "Down", "Enter", "Exit", "focus", "blur", "Keystroke", "Format", "Validate",
        /// "Calculate", "Open", "Close", "AnnotVisible", "AnnotInvisible"): the entry of the
        /// additional-actions dictionary (AA, ISO 32000-1, 12.6.3), and for "Up" the A entry when
        /// AA has none. Null when the node has no such action.
        /// </summary>
        internal PdfAction GetAction(string actionName)
        {
            PdfDictionary dictionary = GetDictionary();
            if (dictionary == null || actionName == null)
                return null;
            string key = GetTriggerKey(actionName);
            PdfDictionary additionalActions = dictionary.GetDictionary("AA");
            if (key != null && additionalActions != null && additionalActions.Get(key) is PdfDictionary)
                return ActionFactory.CreateAction(Document, additionalActions[key], this);
            if (actionName == "Up" && dictionary.Get("A") is PdfDictionary)
                return ActionFactory.CreateAction(Document, dictionary["A"], this);
            return null;
        }

        /// <summary>
        /// Returns the AA key of a trigger: pages use O and C for open and close, annotations PO and PC.
        /// </summary>
        string GetTriggerKey(string actionName)
        {
            switch (actionName)
            {
                case "Up": return "U";
                case "Down": return "D";
                case "Enter": return "E";
                case "Exit": return "X";
                case "focus": return "Fo";
                case "blur": return "Bl";
                case "Keystroke": return "K";
                case "Format": return "F";
                case "Validate": return "V";
                case "Calculate": return "C";
                case "Open": return this is PdfPage ? "O" : "PO";
                case "Close": return this is PdfPage ? "C" : "PC";
                case "AnnotVisible": return "PV";
                case "AnnotInvisible": return "PI";
            }
            return null;
        }
    }
}

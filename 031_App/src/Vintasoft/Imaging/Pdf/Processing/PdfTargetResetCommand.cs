using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Resets a tree node: removes all entries of its dictionary but its type.
    /// </summary>
    public class PdfTargetResetCommand : ProcessingCommand<PdfFixupTarget>
    {
        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Reset";
            }
        }

        /// <summary>
        /// Gets a value indicating whether the command can change its target.
        /// </summary>
        public override bool CanModifyTarget
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Removes all entries of the node's dictionary but its type.
        /// </summary>
        public override ProcessingResult Execute(PdfFixupTarget target, ProcessingState processingState)
        {
            PdfDictionary dictionary = target.Node.GetDictionary();
            if (dictionary == null)
                return null;
            foreach (string key in dictionary.Keys)
                if (key != "Type")
                    dictionary.Remove(key);
            return new ProcessingTargetChangedResult(this, target);
        }
    }
}

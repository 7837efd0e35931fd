using System.IO;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Works out how a multipage file must change so that its pages match a list of images: the
    /// page operations of the save-in-place helper, in the form the encoders of other assemblies use.
    /// </summary>
    public static class ImagesAndCommandsSync
    {
        /// <summary>
        /// The kinds of change of a multipage file.
        /// </summary>
        public enum CommandType
        {
            /// <summary>The images at the indexes are added as new pages.</summary>
            AddPages,
            /// <summary>The pages at the indexes are removed.</summary>
            DeletePages,
            /// <summary>The pages get the new order given by the indexes.</summary>
            SortPages,
            /// <summary>The pages of the images at the indexes are written again.</summary>
            ChangePages
        }

        /// <summary>
        /// A change of a multipage file.
        /// </summary>
        public sealed class Command
        {
            readonly CommandType _commandType;
            readonly int[] _indexes;

            internal Command(CommandType commandType, int[] indexes)
            {
                _commandType = commandType;
                _indexes = indexes;
            }

            /// <summary>Gets the kind of change.</summary>
            public CommandType CommandType
            {
                get { return _commandType; }
            }

            /// <summary>Gets the image or page indexes of the change.</summary>
            public int[] Indexes
            {
                get { return _indexes; }
            }
        }

        /// <summary>
        /// Returns the changes that make the file in the stream match the images, or null when the
        /// images do not come from the stream (a new file must be written).
        /// </summary>
        public static Command[] GetCommandsAndModifyImages(VintasoftImage[] images, Stream stream)
        {
            PageOperation[] operations = PageOperations.GetPartsOfChanges(images, new Metadata.PageMetadata[images.Length], stream);
            if (operations == null)
                return null;
            Command[] commands = new Command[operations.Length];
            for (int i = 0; i < operations.Length; i++)
            {
                CommandType type;
                switch (operations[i].GetKind())
                {
                    case PageOperationKind.Add:
                        type = CommandType.AddPages;
                        break;
                    case PageOperationKind.Remove:
                        type = CommandType.DeletePages;
                        break;
                    case PageOperationKind.Move:
                        type = CommandType.SortPages;
                        break;
                    default:
                        type = CommandType.ChangePages;
                        break;
                }
                commands[i] = new Command(type, operations[i].GetPageIndices());
            }
            return commands;
        }
    }
}

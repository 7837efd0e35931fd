/*
 * Builds the message of a GIF processing exception from an error code. Both constructors pass the
 * code, with optional text, through CreateMessage, and its result becomes the base exception's
 * message.
 */
using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
	/// <summary>
	/// This type of exceptions indicates exceptions in gif file processing.
	/// </summary>
	[ System.Serializable ]
	public class GifFileException : Vintasoft.Imaging.ImageFileException
	{
        internal GifFileException( ErrorCode type, string message) :
            base( CreateMessage( type, message ) )
        {
        }
        
        internal GifFileException( ErrorCode type ) :
            base( CreateMessage( type, null ) )
        {
        }

        private static string CreateMessage( ErrorCode type, string message )
        {
            // For InvalidSize, IncorrectSize and Unsupported, the caller's text is formatted into
            // that code's template. The other listed codes ignore it, so the one-argument
            // constructor's null affects only those three.
            switch( type )
            {
                case ErrorCode.Unknown:
                    return StringTable.lkn();
                case ErrorCode.InvalidSize:
                    return string.Format( StringTable.lko(), message );
                case ErrorCode.IncorrectSize:
                    return string.Format( StringTable.lkp(), message );
                case ErrorCode.Unsupported:
                    return string.Format( StringTable.lkq(), message );
                case ErrorCode.InvalidReservedBit:
                    return StringTable.lkr();
                case ErrorCode.NotHandled:
                    return StringTable.lkg();
                case ErrorCode.NotSupportedAnimatedGif:
                    return StringTable.lim();
            }
            // Any code not listed in the switch gets this default text.
            return StringTable.lks();
        }
    }
}

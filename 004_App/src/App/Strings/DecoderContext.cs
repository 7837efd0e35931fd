/*
 * Holds one TrackerPair value behind a getter and setter, so a caller can store decoder state and
 * read it back later.
 */
using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    internal class DecoderContext
    {
        TrackerPair _state;

        [System.Runtime.CompilerServices.SpecialName]
        internal TrackerPair GetDecoderState()
        {
            return _state;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetDecoderState(TrackerPair value)
        {
            _state = value;
        }
    }
}

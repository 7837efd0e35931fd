/*
 * Runs one decoding step over a slice of scan segments. The constructor copies pixelLength entries
 * from startPixel into a private array, and Execute passes that copy to the decoder and keeps the
 * returned array.
 */
using System;

namespace App.Strings
{
    internal class ElementDecoder : ScanStep
    {
        ScanSegment[] _segments;
        BarcodeDecoder _decoder;
        Navigator[] _result;

        internal ElementDecoder(BarcodeDecoder decoder, ScanSegment[] _3pix, int startPixel, int pixelLength)
        {
            _decoder = decoder;
            _segments = new ScanSegment[pixelLength];
            Array.Copy(_3pix, startPixel, _segments, 0, pixelLength);
        }

        internal override void Execute()
        {
            _result = _decoder.lx(_segments);
        }
    }
}

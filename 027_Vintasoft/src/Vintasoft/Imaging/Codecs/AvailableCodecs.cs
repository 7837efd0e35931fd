/*
 * Keeps an ordered, process-wide registry of image codecs and resolves codecs by name, by file
 * extension or by stream content. The list is filled with the built-in codecs on first access.
 * Three lookup tables (decoders by name, encoders by name, and extensions) are rebuilt from that
 * list whenever it changes. List order sets priority: on a duplicate name or extension the
 * earliest codec wins, and stream probing tries codecs in that order. Changes to the list and the
 * table rebuilds run under a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// Provides information about available codecs.
    /// </summary>
    public static class AvailableCodecs
    {

        #region Fields

        /// <summary>
        /// Set only after the built-in codecs are added. CreateAvailableCodecs checks it again
        /// inside the lock, so the list is filled once.
        /// </summary>
        static bool _isAvailableCodecsAreCreated = false;
        
        /// <summary>
        /// Keys are extensions in upper invariant case. Each value is the first codec in list order
        /// that declares the extension, whether it decodes, encodes or both.
        /// </summary>
        static Dictionary<string, Codec> _extensionToCodecMappingTable = new Dictionary<string,Codec>();

        /// <summary>
        /// Both name-keyed tables are derived from _availableCodecs by ClearDictionaries. A codec
        /// appears only in the table for an ability it reports.
        /// </summary>
        static Dictionary<string, Codec> _availableDecoders = new Dictionary<string, Codec>();
        static Dictionary<string, Codec> _availableEncoders = new Dictionary<string, Codec>();

        /// <summary>
        /// The list is the source the tables are rebuilt from, and it also serves as the lock
        /// object. Its order decides lookup and probing priority.
        /// </summary>
        static List<Codec> _availableCodecs = new List<Codec>();

        #endregion


        #region Properties

        /// <summary>
        /// Gets the available codecs.
        /// </summary>
        public static ReadOnlyCollection<Codec> Codecs
        {
            get
            {
                if (!_isAvailableCodecsAreCreated)
                    CreateAvailableCodecs();
                // AsReadOnly wraps the live list, so later Add, Insert or Remove calls show
                // through the returned collection.
                return _availableCodecs.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the number of available codecs.
        /// </summary>
        internal static int Count
        {
            get
            {
                if (!_isAvailableCodecsAreCreated)
                    CreateAvailableCodecs();
                return _availableCodecs.Count;
            }
        }

        internal static string[] DecoderNames
        {
            get
            {
                // Reading Count builds the codecs on first use. If no codecs are registered, an
                // empty array is returned.
                if (Count > 0)
                {
                    string[] res = new string[_availableDecoders.Count];
                    _availableDecoders.Keys.CopyTo(res, 0);
                    return res;
                }
                else
                    return new string[0];
            }
        }

        internal static string[] EncoderNames
        {
            get
            {
                if (Count > 0)
                {
                    string[] res = new string[_availableEncoders.Count];
                    _availableEncoders.Keys.CopyTo(res, 0);
                    return res;
                }
                else
                    return new string[0];
            }
        }

        #endregion


        #region Methods

        #region Public

        /// <summary>
        /// Returns a value indicating whether specified codec is available.
        /// </summary>
        /// <param name="name">The name of codec.</param>
        public static bool IsCodecAvailable(string name)
        {
            if (Count == 0)
                return false;

            return HasDecoder(name) || HasEncoder(name);
        }

        /// <summary>
        /// Add a codec to the list of available codecs.
        /// </summary>
        /// <param name="codec"></param>
        public static void AddCodec(Codec codec)
        {
            // Using the current count as the index appends the codec at the end, and the range
            // check in InsertCodec accepts that index.
            InsertCodec(Count, codec);
        }

        /// <summary>
        /// Insert a codec to the specified position in the list of available codecs.
        /// </summary>
        /// <param name="index">The zero-based index at which codec should be inserted.</param>
        /// <param name="codec">The codec.</param>
        /// <seealso cref="AddCodec"/>
        public static void InsertCodec(int index, Codec codec)
        {
            // Only the upper bound is checked here. A negative index is rejected by List.Insert
            // with its own ArgumentOutOfRangeException.
            if (index > Count)
                throw new ArgumentOutOfRangeException(StringTable.ArgumentOutOfRangeException_CodecIndex);

            // A codec that can neither decode nor encode is ignored without error, the same filter
            // AddCodecIfSupported uses.
            if (codec.CanCreateDecoder || codec.CanCreateEncoder)
            {
                lock (_availableCodecs)
                {
                    _availableCodecs.Insert(index ,codec);
                    // Rebuilds the tables so the new codec takes part in lookups. For example, a
                    // codec inserted at index 0 that declares ".tif" takes that extension over the
                    // built-in codec.
                    ClearDictionaries();
                }
            }
        }

        /// <summary>
        /// Removes specified codec from the list of available codecs.
        /// </summary>
        /// <param name="codec">The codec.</param>
        /// <returns>
        /// True - codec has been successfully found and removed;
        /// otherwise, false.
        /// </returns>
        public static bool RemoveCodec(Codec codec)
        {
            if (Count == 0)
                return false;

            bool res;
            lock (_availableCodecs)
            {
                res = _availableCodecs.Remove(codec);
                // Tables are rebuilt only when something was removed. An extension the removed
                // codec owned passes to the next codec in the list that declares it.
                if (res)
                    ClearDictionaries();
            }
            return res;
        }

        /// <summary>
        /// Returns a codec by extension.
        /// </summary>
        /// <param name="extension">Extension of a file that contains images in graphical format.</param>
        /// <returns>
        /// Instance of class that is derived from <see cref="Codec"/> class and can
        /// decode/encode an image that is stored in a file with specified extension. 
        /// </returns>
        public static Codec GetCodecByExtension(string extension)
        {
            Codec res;
            // The input is uppercased to match the keys, so ".tif" and ".TIF" find the same codec.
            // When codecs exist, a null extension throws from ToUpperInvariant.
            if (Count > 0 && _extensionToCodecMappingTable.TryGetValue(extension.ToUpperInvariant(), out res))
                return res;
            else
                return null;
        }

        /// <summary>
        /// Returns a codec by name.
        /// </summary>
        /// <param name="name">The name of codec.</param>
        /// <returns>Codec.</returns>
        public static Codec GetCodecByName(string name)
        {
            // Scans the list in order with an ordinal, case-sensitive comparison and returns the
            // first codec with that exact name. Returns null when no codec matches.
            for (int i = 0; i < Count; i++)
            {
                if (_availableCodecs[i].Name == name)
                    return _availableCodecs[i];
            }
            return null;
        }

        #endregion

        #region Internal

        #region HasXXX

        internal static bool HasDecoder(string name)
        {
            return Count > 0 && _availableDecoders.ContainsKey(name);
        }

        internal static bool HasEncoder(string name)
        {
            return Count > 0 && _availableEncoders.ContainsKey(name);
        }

        #endregion


        #region CreateXXX

        internal static EncoderBase CreateEncoderByName(string name)
        {
            Codec codec;
            // The encoder table holds only codecs that reported CanCreateEncoder, so no further
            // check is needed. An unknown name gives null.
            if (Count > 0 && _availableEncoders.TryGetValue(name, out codec))
                return codec.CreateEncoder();
            else
                return null;
        }

        internal static EncoderBase CreateEncoderByExtension(string extension)
        {
            if (Count > 0)
            {
                Codec codec = GetCodecByExtension(extension);
                // The extension table also maps decoder-only codecs, so encoding ability is
                // checked before CreateEncoder is called.
                if (codec != null && codec.CanCreateEncoder)
                    return codec.CreateEncoder();
            }
            return null;
        }

        internal static DecoderBase CreateDecoderForStream(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(StringTable.ArgumentNullException_Stream);
            // Streams of four bytes or fewer are rejected before any probing.
            if (stream.Length <= 4)
                throw new DecoderException(StringTable.DecoderException_StreamHasInvalidFormat);

            // save position of stream
            long position = stream.Position;
            if (Count > 0)
            {
                // if stream is FileStream
                FileStream fileStream = stream as FileStream;
                // The fast path runs only for a FileStream still at its start. The file name picks
                // a candidate codec: "scan.tif" gives ".TIF", because Path.GetExtension keeps the
                // leading dot.
                if (fileStream != null && position == 0)
                {
                    try
                    {
                        // get extension of file
                        string extension = ((FileStream)stream).Name;
                        extension = System.IO.Path.GetExtension(extension).ToUpperInvariant();

                        Codec codec;
                        // IsValidFormat reads from the stream. On a mismatch or any exception, the
                        // position is restored before the full probe below.
                        if (_extensionToCodecMappingTable.TryGetValue(extension, out codec) && codec.DecoderInfo.IsValidFormat(stream))
                            return codec.CreateDecoder(stream);
                        else
                            // restore position of stream
                            stream.Position = position;
                    }
                    catch
                    {
                        // restore position of stream
                        stream.Position = position;
                    }
                }

                // for each codec
                foreach (Codec codec in _availableCodecs)
                {
                    // Probes the codecs in list order, resetting the position before each check
                    // because each IsValidFormat call may advance it. The first match creates the
                    // decoder, and no match gives null.
                    if (codec.CanCreateDecoder && codec.DecoderInfo != null)
                    {
                        // restore position of stream
                        stream.Position = position;

                        // compare signatures
                        if (codec.DecoderInfo.IsValidFormat(stream))
                            return codec.CreateDecoder(stream);
                    }
                }
            }

            return null;
        }

        internal static DecoderBase CreateBitmapDecoder(VintasoftBitmap bitmap, bool isCompresFrames)
        {
            // A null bitmap returns null instead of throwing. This method does no registry lookup,
            // so it works even with no codecs registered.
            if (bitmap == null)
                return null;
            return new BitmapImageDecoder(bitmap, isCompresFrames);
        }

        #endregion


        #endregion

        #region Private

        static void CreateAvailableCodecs()
        {
            // Locks and then rechecks the flag, so concurrent first callers add the built-in set
            // only once.
            lock (_availableCodecs)
            {
                if (!_isAvailableCodecsAreCreated)
                {
                    // This order is the default priority for name and extension conflicts and for
                    // content probing.
                    AddCodecIfSupported(new ExtendedCodecFour());
                    AddCodecIfSupported(new TiffCodec());
                    AddCodecIfSupported(new GifCodec());
                    AddCodecIfSupported(new PngCodec());
                    AddCodecIfSupported(new JpegCodec());
                    AddCodecIfSupported(new JpegLsCodec());
                    AddCodecIfSupported(new BmpCodec());
                    AddCodecIfSupported(new PcxCodec());
                    AddCodecIfSupported(new ExtendedCodecThree());
                    AddCodecIfSupported(new ExtendedCodecTwo());
                    AddCodecIfSupported(new ExtendedCodecOne());
                    AddCodecIfSupported(new ExtendedCodecFive());
                    AddCodecIfSupported(new WmfCodec());
                    AddCodecIfSupported(new EmfCodec());
                    AddCodecIfSupported(new IconCodec());

                    // The flag is set before the tables are built, but both steps happen inside
                    // the same lock.
                    _isAvailableCodecsAreCreated = true;

                    ClearDictionaries();
                }
            }
        }

        static void AddCodecIfSupported(Codec codec)
        {
            // Same filter as InsertCodec: codecs with neither ability never enter the list.
            if (codec.CanCreateDecoder || codec.CanCreateEncoder)
                _availableCodecs.Add(codec);
        }

        /// <summary>
        /// Empties all three tables and refills them from the current list. Every caller in this
        /// class runs it while holding the lock on _availableCodecs.
        /// </summary>
        static void ClearDictionaries()
        {
            _availableDecoders.Clear();
            _availableEncoders.Clear();

            _extensionToCodecMappingTable.Clear();

            foreach (Codec codec in _availableCodecs)
            {
                // The ContainsKey guards keep the first codec for each name and stop
                // Dictionary.Add from throwing on duplicates.
                if (codec.CanCreateDecoder && !_availableDecoders.ContainsKey(codec.Name))
                    _availableDecoders.Add(codec.Name, codec);
                if (codec.CanCreateEncoder && !_availableEncoders.ContainsKey(codec.Name))
                    _availableEncoders.Add(codec.Name, codec);

                foreach (String extension in codec.FileExtensions)
                {
                    // Uppercasing makes extension matching case-insensitive. The ContainsKey guard
                    // leaves an extension with the earliest codec that lists it.
                    String upperExtension = extension.ToUpperInvariant();
                    if (!_extensionToCodecMappingTable.ContainsKey(upperExtension))
                        _extensionToCodecMappingTable.Add(upperExtension, codec);
                }
            }
        }

        #endregion

        #endregion

    }
}

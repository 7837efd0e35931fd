using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    /// <summary>
    /// The content renderer joined to the document: resources, XObjects, graphics state
    /// parameter dictionaries, colour spaces and functions (PDF 32000-1, 7.8.3, 7.10, 8.4.5, 8.6, 8.8, 8.10).
    /// </summary>
    internal sealed partial class ContentRenderer
    {
        #region Fields

        /// <summary>The resource dictionary of the content being run.</summary>
        PdfDictionary _resources;

        #endregion


        #region Methods

        /// <summary>
        /// Runs a content stream with its resource dictionary.
        /// </summary>
        internal void Execute(byte[] content, PdfDictionary resources)
        {
            // The caller's resources are saved so that a nested run, such as a form or a tiling
            // cell, cannot leave its own dictionary in place. The finally restores them even when
            // an exception leaves Execute.
            PdfDictionary saved = _resources;
            _resources = resources;
            try
            {
                Execute(content);
            }
            finally
            {
                _resources = saved;
            }
        }

        /// <summary>
        /// Runs a form XObject stream (its own resources, or the current ones when it has none).
        /// </summary>
        internal void ExecuteForm(PdfStream form)
        {
            // A form without a Resources entry uses the resources of the content that draws it.
            PdfDictionary resources = form.GetDictionary("Resources") ?? _resources;
            PdfArray matrixArray = form.GetArray("Matrix");
            // A Matrix with fewer than six numbers leaves matrix null, so the form is drawn under
            // the current CTM unchanged.
            float[] matrix = matrixArray != null && matrixArray.Count >= 6 ? matrixArray.GetFloats() : null;
            PdfArray bboxArray = form.GetArray("BBox");
            RectangleF? bbox = null;
            // A BBox with fewer than four numbers gives no clip at all.
            if (bboxArray != null && bboxArray.Count >= 4)
                bbox = bboxArray.ToRectangle();
            byte[] content = form.GetDecodedData();
            // The resources are swapped only around the run and restored in the finally, so the
            // caller's next operator again sees its own resources.
            PdfDictionary saved = _resources;
            _resources = resources;
            try
            {
                ExecuteForm(content, matrix, bbox);
            }
            finally
            {
                _resources = saved;
            }
        }

        /// <summary>
        /// Looks up a name in one category of the current resources, such as XObject, ExtGState or
        /// ColorSpace. It returns null when there are no resources, no such category or no such
        /// entry. Nothing is cached, so a swap of _resources takes effect on the next lookup.
        /// </summary>
        PdfBasicObject GetResource(string category, string name)
        {
            if (_resources == null)
                return null;
            PdfDictionary dictionary = _resources.GetDictionary(category);
            if (dictionary == null)
                return null;
            return dictionary.Get(name);
        }

        partial void DoXObject(string name)
        {
            // Unknown names and objects that are not streams are skipped without a report.
            PdfStream stream = GetResource("XObject", name) as PdfStream;
            if (stream == null)
                return;
            // An XObject hidden by its optional content is skipped before its subtype is read.
            PdfBasicObject optionalContent = stream["OC"];
            if (optionalContent != null && !IsOptionalContentVisible(optionalContent, 0))
                return;
            // Only Form and Image draw anything; any other subtype is ignored.
            string subtype = stream.GetName("Subtype");
            if (subtype == "Form")
                ExecuteForm(stream);
            else if (subtype == "Image")
                DrawImageXObject(stream);
        }

        /// <summary>
        /// Only keys that are present change the state, and each read passes the current value as
        /// its default.
        /// </summary>
        partial void ApplyGraphicsStateParameters(string name)
        {
            PdfDictionary parameters = GetResource("ExtGState", name) as PdfDictionary;
            if (parameters == null)
                return;
            ContentRenderState state = State;
            if (parameters.ContainsKey("LW"))
                state.LineWidth = parameters.GetFloat("LW", state.LineWidth);
            // LC and LJ are read as numbers and truncated, so 1.0 becomes 1.
            if (parameters.ContainsKey("LC"))
                state.LineCap = (int)parameters.GetFloat("LC", state.LineCap);
            if (parameters.ContainsKey("LJ"))
                state.LineJoin = (int)parameters.GetFloat("LJ", state.LineJoin);
            if (parameters.ContainsKey("ML"))
                state.MiterLimit = parameters.GetFloat("ML", state.MiterLimit);
            if (parameters.ContainsKey("CA"))
                state.StrokeAlpha = parameters.GetFloat("CA", state.StrokeAlpha);
            if (parameters.ContainsKey("ca"))
                state.FillAlpha = parameters.GetFloat("ca", state.FillAlpha);
            PdfArray dash = parameters.GetArray("D");
            // D must have the shape [dashArray phase]; any other shape leaves the dash unchanged.
            if (dash != null && dash.Count == 2)
            {
                PdfArray dashArray = PdfBasicObject.Extract(dash[0]) as PdfArray;
                PdfNumber phase = PdfBasicObject.Extract(dash[1]) as PdfNumber;
                if (dashArray != null)
                {
                    // An empty dash array means a solid line, held as null in the same way SetDash
                    // does.
                    state.DashArray = dashArray.Count == 0 ? null : dashArray.GetFloats();
                    state.DashPhase = phase == null ? 0 : phase.ValueAsFloat;
                }
            }
        }

        /// <summary>
        /// A name that is not in the ColorSpace resources leaves space untouched, so GetColorSpace
        /// falls back to DeviceGray.
        /// </summary>
        partial void FindColorSpace(string name, ref ContentColorSpace space)
        {
            PdfBasicObject value = GetResource("ColorSpace", name);
            if (value != null)
                space = CreateColorSpace(value, 0);
        }

        /// <summary>
        /// Makes a colour space from its PDF object (a name or an array).
        /// </summary>
        internal ContentColorSpace CreateColorSpace(PdfBasicObject value, int depth)
        {
            value = PdfBasicObject.Extract(value);
            // The depth limit ends chains of named spaces and nested bases, including a name that
            // refers to itself. Past 8 levels the result is null.
            if (depth > 8)
                return null;
            PdfName name = value as PdfName;
            if (name != null)
            {
                switch (name.Value)
                {
                    case "DeviceGray":
                    // G, RGB and CMYK are the inline-image abbreviations. The calibrated spaces
                    // are drawn as their device spaces, and their calibration data is not read.
                    case "G":
                    case "CalGray":
                        return ContentColorSpace.DeviceGray;
                    case "DeviceRGB":
                    case "RGB":
                    case "CalRGB":
                        return ContentColorSpace.DeviceRgb;
                    case "DeviceCMYK":
                    case "CMYK":
                        return ContentColorSpace.DeviceCmyk;
                    case "Pattern":
                        return ContentColorSpace.Pattern;
                }
                // a name of the ColorSpace resources
                PdfBasicObject resource = GetResource("ColorSpace", name.Value);
                // Each hop through a named resource counts towards the depth limit.
                return resource == null ? null : CreateColorSpace(resource, depth + 1);
            }
            PdfArray array = value as PdfArray;
            // An empty or non-array value gives null, which GetColorSpace turns into DeviceGray.
            if (array == null || array.Count == 0)
                return null;
            string family = array.GetName(0);
            switch (family)
            {
                case "DeviceGray":
                case "CalGray":
                    return ContentColorSpace.DeviceGray;
                case "DeviceRGB":
                case "CalRGB":
                    return ContentColorSpace.DeviceRgb;
                case "DeviceCMYK":
                    return ContentColorSpace.DeviceCmyk;
                case "Pattern":
                    {
                        // [/Pattern base]: the colour of uncoloured tiling patterns is in the base space
                        if (array.Count < 2)
                            return ContentColorSpace.Pattern;
                        // The base space is kept so that an uncoloured tiling pattern can turn its
                        // components into a colour.
                        ContentColorSpace pattern = new ContentColorSpace(ContentColorSpaceKind.Pattern, 1);
                        pattern.Base = CreateColorSpace(array[1], depth + 1);
                        return pattern;
                    }

                case "ICCBased":
                    {
                        PdfStream profile = array.Count > 1 ? array.Get(1) as PdfStream : null;
                        if (profile == null)
                            return null;
                        // A usable Alternate space is preferred; N picks a device space only when
                        // Alternate is missing or cannot be built.
                        PdfBasicObject alternate = profile.Get("Alternate");
                        if (alternate != null)
                        {
                            ContentColorSpace alternateSpace = CreateColorSpace(alternate, depth + 1);
                            if (alternateSpace != null)
                                return alternateSpace;
                        }
                        // N of 1 gives gray and N of 4 gives CMYK. Any other value, including 3,
                        // gives RGB.
                        switch (profile.GetInt("N"))
                        {
                            case 1:
                                return ContentColorSpace.DeviceGray;
                            case 4:
                                return ContentColorSpace.DeviceCmyk;
                            default:
                                return ContentColorSpace.DeviceRgb;
                        }
                    }

                case "Lab":
                    {
                        // Lab has three components. WhitePoint and Range are kept only at their
                        // exact lengths of 3 and 4; otherwise the defaults of ContentColorSpace
                        // stay.
                        ContentColorSpace lab = new ContentColorSpace(ContentColorSpaceKind.Lab, 3);
                        PdfDictionary parameters = array.Count > 1 ? array.GetDictionary(1) : null;
                        if (parameters != null)
                        {
                            PdfArray whitePoint = parameters.GetArray("WhitePoint");
                            if (whitePoint != null && whitePoint.Count == 3)
                                lab.WhitePoint = whitePoint.GetFloats();
                            PdfArray range = parameters.GetArray("Range");
                            if (range != null && range.Count == 4)
                                lab.Range = range.GetFloats();
                        }
                        return lab;
                    }

                case "Indexed":
                case "I":
                    {
                        // [/Indexed base hival lookup] needs all four entries.
                        if (array.Count < 4)
                            return null;
                        ContentColorSpace indexed = new ContentColorSpace(ContentColorSpaceKind.Indexed, 1);
                        indexed.Base = CreateColorSpace(array[1], depth + 1);
                        PdfNumber highValue = array.Get(2) as PdfNumber;
                        // A hival that is not a number gives 0, which leaves a single table entry.
                        indexed.HighValue = highValue == null ? 0 : highValue.ValueAsInt;
                        PdfBasicObject lookup = array.Get(3);
                        // The table holds (HighValue + 1) entries of base components each; for
                        // example, hival 255 over RGB is 768 bytes. A lookup that is neither a
                        // string nor a stream leaves Lookup null.
                        if (lookup is PdfString)
                            indexed.Lookup = ((PdfString)lookup).ValueAsBytes;
                        else if (lookup is PdfStream)
                            indexed.Lookup = ((PdfStream)lookup).GetDecodedData();
                        return indexed;
                    }

                case "Separation":
                case "DeviceN":
                    {
                        // [/Separation name alt tint] and [/DeviceN names alt tint ...] both need
                        // at least four entries.
                        if (array.Count < 4)
                            return null;
                        int count = 1;
                        if (family == "DeviceN")
                        {
                            PdfArray names = array.Get(1) as PdfArray;
                            // Separation always has one component, and DeviceN has one per
                            // colorant name; [/Cyan /Magenta] gives 2.
                            count = names == null ? 1 : names.Count;
                        }
                        ContentColorSpace tint = new ContentColorSpace(ContentColorSpaceKind.Tint, count);
                        // The alternate space at index 2 receives the output of TintTransform.
                        tint.Base = CreateColorSpace(array[2], depth + 1);
                        // Function depth starts again at 0, so function nesting is bounded
                        // separately from colour space nesting.
                        tint.TintTransform = CreateFunction(array.Get(3), 0);
                        return tint;
                    }
            }
            return null;
        }

        /// <summary>
        /// Makes an evaluator of a function (7.10): sampled (type 0), exponential (type 2),
        /// stitching (type 3) and PostScript calculator (type 4); an array of one-output functions
        /// is joined. Null for others.
        /// </summary>
        internal static Func<float[], float[]> CreateFunction(PdfBasicObject value, int depth)
        {
            value = PdfBasicObject.Extract(value);
            if (depth > 8)
                return null;
            PdfArray array = value as PdfArray;
            if (array != null)
            {
                // Every element must build, or the whole array gives null. Each element
                // contributes its first output; three one-output functions give an RGB triple.
                List<Func<float[], float[]>> parts = new List<Func<float[], float[]>>();
                for (int i = 0; i < array.Count; i++)
                {
                    Func<float[], float[]> part = CreateFunction(array.Get(i), depth + 1);
                    if (part == null)
                        return null;
                    parts.Add(part);
                }
                return delegate (float[] input)
                {
                    float[] result = new float[parts.Count];
                    for (int i = 0; i < parts.Count; i++)
                    {
                        float[] output = parts[i](input);
                        // An element with no output contributes 0.
                        result[i] = output != null && output.Length > 0 ? output[0] : 0;
                    }
                    return result;
                };
            }
            PdfDictionary dictionary = value as PdfDictionary;
            if (dictionary == null)
                return null;
            // Domain defaults to [0 1]. A missing Range leaves the outputs unclipped, because Clip
            // returns its input when limits is null.
            float[] domain = GetFloats(dictionary, "Domain", new float[] { 0, 1 });
            float[] range = GetFloats(dictionary, "Range", null);
            switch (dictionary.GetInt("FunctionType"))
            {
                case 0:
                    // Type 0 needs a stream; a plain dictionary gives null.
                    return CreateSampledFunction(dictionary as PdfStream, domain, range);

                case 2:
                    {
                        // C0 defaults to [0] and C1 to [1], and the output count is the shorter of
                        // the two. For example, C0 [0 0 0], C1 [1 0 0], N 1 and x 0.5 give [0.5 0
                        // 0].
                        float[] c0 = GetFloats(dictionary, "C0", new float[] { 0 });
                        float[] c1 = GetFloats(dictionary, "C1", new float[] { 1 });
                        float n = dictionary.GetFloat("N", 1);
                        return delegate (float[] input)
                        {
                            float x = Clip(input.Length > 0 ? input[0] : 0, domain, 0);
                            double xn = Math.Pow(x, n);
                            float[] result = new float[Math.Min(c0.Length, c1.Length)];
                            for (int i = 0; i < result.Length; i++)
                                result[i] = Clip((float)(c0[i] + xn * (c1[i] - c0[i])), range, i);
                            return result;
                        };
                    }

                case 4:
                    return PostScriptFunction.Create(dictionary as PdfStream, domain, range);

                case 3:
                    {
                        // Without Functions there is nothing to stitch. Each function must build,
                        // or the whole gives null.
                        PdfArray functionsArray = dictionary.GetArray("Functions");
                        if (functionsArray == null)
                            return null;
                        List<Func<float[], float[]>> functions = new List<Func<float[], float[]>>();
                        for (int i = 0; i < functionsArray.Count; i++)
                        {
                            Func<float[], float[]> function = CreateFunction(functionsArray.Get(i), depth + 1);
                            if (function == null)
                                return null;
                            functions.Add(function);
                        }
                        float[] bounds = GetFloats(dictionary, "Bounds", new float[0]);
                        float[] encode = GetFloats(dictionary, "Encode", null);
                        return delegate (float[] input)
                        {
                            float x = Clip(input.Length > 0 ? input[0] : 0, domain, 0);
                            int k = 0;
                            // k counts the bounds at or below x, and that count selects the
                            // subfunction. With Bounds [0.5], x 0.5 gives k 1, so a value exactly
                            // on a bound goes to the upper function.
                            while (k < bounds.Length && x >= bounds[k])
                                k++;
                            // This keeps k at the last function when Bounds lists more entries
                            // than there are functions less one.
                            k = Math.Min(k, functions.Count - 1);
                            // The subdomain of function k runs from the previous bound to the next
                            // one. Domain[0] and Domain[1] stand in at the two ends.
                            float low = k == 0 ? domain[0] : bounds[k - 1];
                            float high = k >= bounds.Length ? domain[1] : bounds[k];
                            // Encode holds one pair per function; a missing pair means [0 1].
                            float e0 = encode != null && encode.Length > 2 * k + 1 ? encode[2 * k] : 0;
                            float e1 = encode != null && encode.Length > 2 * k + 1 ? encode[2 * k + 1] : 1;
                            // x is mapped linearly from the subdomain into the Encode pair. For
                            // example, Domain [0 1], Bounds [0.5], Encode [0 1 0 1] and x 0.75
                            // give k 1 and t 0.5. A zero-width subdomain gives e0.
                            float t = high == low ? e0 : e0 + (x - low) * (e1 - e0) / (high - low);
                            float[] result = functions[k](new float[] { t });
                            if (range != null)
                                for (int i = 0; i < result.Length; i++)
                                    result[i] = Clip(result[i], range, i);
                            return result;
                        };
                    }
            }
            return null;
        }

        static Func<float[], float[]> CreateSampledFunction(PdfStream stream, float[] domain, float[] range)
        {
            // Range is required here because its pair count fixes the number of outputs.
            if (stream == null || range == null)
                return null;
            // There are m inputs, one per Domain pair, and n outputs, one per Range pair.
            int m = domain.Length / 2;
            int n = range.Length / 2;
            float[] sizeValues = GetFloats(stream, "Size", null);
            // Size needs one entry per input.
            if (sizeValues == null || sizeValues.Length < m || m == 0 || n == 0)
                return null;
            int[] size = new int[m];
            for (int i = 0; i < m; i++)
                size[i] = Math.Max(1, (int)sizeValues[i]);
            int bitsPerSample = stream.GetInt("BitsPerSample");
            if (bitsPerSample <= 0)
                return null;
            float[] encode = GetFloats(stream, "Encode", null);
            if (encode == null)
            {
                // The default Encode is [0 Size0-1 0 Size1-1 ...], which spreads each domain over
                // all its samples.
                encode = new float[2 * m];
                for (int i = 0; i < m; i++)
                    encode[2 * i + 1] = size[i] - 1;
            }
            // Decode defaults to Range.
            float[] decode = GetFloats(stream, "Decode", range);
            byte[] data = stream.GetDecodedData();
            // For example, 8 bits per sample give a largest sample of 255.
            double maxSample = Math.Pow(2, bitsPerSample) - 1;
            return delegate (float[] input)
            {
                // nearest sample (no interpolation between samples)
                long index = 0;
                long stride = 1;
                for (int i = 0; i < m; i++)
                {
                    float x = Clip(i < input.Length ? input[i] : 0, domain, i);
                    float d0 = domain[2 * i], d1 = domain[2 * i + 1];
                    // e is the position in sample units. With Domain [0 1], Size [11] and x 0.34,
                    // e is 3.4, which rounds to sample 3.
                    float e = d1 == d0 ? encode[2 * i] : encode[2 * i] + (x - d0) * (encode[2 * i + 1] - encode[2 * i]) / (d1 - d0);
                    // e is clamped into [0, Size-1] before rounding, so an Encode outside the
                    // table still reads an edge sample.
                    int sample = (int)Math.Round(Math.Max(0, Math.Min(size[i] - 1, e)));
                    // The first input varies fastest. With Size [4 3], samples (2, 1) give index 2
                    // + 1 * 4 = 6.
                    index += sample * stride;
                    stride *= size[i];
                }
                float[] result = new float[n];
                for (int j = 0; j < n; j++)
                {
                    // Samples are packed with no row padding, n values per point. With n 3, 8
                    // bits, index 6 and j 1, the read starts at bit (18 + 1) * 8 = 152.
                    long bitOffset = (index * n + j) * bitsPerSample;
                    double value = ReadBits(data, bitOffset, bitsPerSample);
                    // For example, Decode [0 1] with an 8-bit value of 51 gives 0.2.
                    float r = (float)(decode[2 * j] + value * (decode[2 * j + 1] - decode[2 * j]) / maxSample);
                    result[j] = Clip(r, range, j);
                }
                return result;
            };
        }

        /// <summary>
        /// Reads count bits with the most significant bit first. Bits past the end of data read as
        /// 0, so short data gives smaller values and nothing is thrown.
        /// </summary>
        static double ReadBits(byte[] data, long bitOffset, int count)
        {
            double value = 0;
            for (int i = 0; i < count; i++)
            {
                long bit = bitOffset + i;
                long byteIndex = bit >> 3;
                int b = byteIndex < data.Length ? (data[byteIndex] >> (7 - (int)(bit & 7))) & 1 : 0;
                value = value * 2 + b;
            }
            return value;
        }

        /// <summary>
        /// limits holds pairs [min0 max0 min1 max1 ...]. A null array, or one without a pair for
        /// index, returns x unchanged; with [0 1 0 1] and index 1, x is clamped to [0, 1].
        /// </summary>
        static float Clip(float x, float[] limits, int index)
        {
            if (limits == null || limits.Length < 2 * index + 2)
                return x;
            return Math.Max(limits[2 * index], Math.Min(limits[2 * index + 1], x));
        }

        /// <summary>
        /// A missing key returns defaultValue, which may be null. The length is not checked, so
        /// callers check it.
        /// </summary>
        static float[] GetFloats(PdfDictionary dictionary, string key, float[] defaultValue)
        {
            PdfArray array = dictionary.GetArray(key);
            return array == null ? defaultValue : array.GetFloats();
        }

        /// <summary>Draws an image XObject (decoded by the image resource).</summary>
        partial void DrawImageXObject(PdfStream stream);

        #endregion
    }
}

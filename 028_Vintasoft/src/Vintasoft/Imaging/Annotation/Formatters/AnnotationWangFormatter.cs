/*
 * Converts between annotation data objects and a binary stream of records. Reading collects every
 * record first. Leading property records act as shared defaults, and each start record opens one
 * annotation whose following property records override those defaults. DeserializeAnnotation
 * builds an annotation from the header and the merged properties, and Deserialize then gathers
 * named layers into groups, sorts by the stored drawing order and applies the image resolution.
 * Writing clones and converts the input, flattens layers into per-item records that carry a layer
 * name and a running order, and prepends default order and layer records. All records go through
 * one shared stream context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation.Formatters
{
    /// <summary>
    /// Serializes and deserializes Wang Annotation format.
    /// </summary>
    public class AnnotationWangFormatter : AnnotationFormatter
    {

        #region Fields

        // Drawing order item name
        internal static readonly string PageKey = StringTable.GetIndexKey();
        // Layer item name
        private static readonly string LayerKey = StringTable.GetLayerKey();
        // Point data item name
        private static readonly string PointDataKey = StringTable.GetPointDataKey();
        // Embedded text item name
        private static readonly string TextKey = StringTable.GetTextKey();
        // Hyperlink item name
        private static readonly string HyperlinkKey = StringTable.GetHyperlinkKey();
        // Embedded image item name
        private static readonly string ImageKey = StringTable.GetImageKey();
        // Default layer name
        private static readonly string DefaultLayerName = StringTable.GetDefaultLayerName();

        // text scale coefficient
        private const float mmToPixelCoef = 60;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationWangFormatter"/> class.
        /// </summary>
        /// <param name="imageResolution">The image resolution.</param>
        public AnnotationWangFormatter(Resolution imageResolution)
            : base(imageResolution)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the streaming context for this formatter.
        /// </summary>
        /// <value>
        /// An object containing source and destination context information.
        /// </value>
        /// <exception cref="System.NotSupportedException">
        /// </exception>
        public override System.Runtime.Serialization.StreamingContext Context
        {
            // Streaming contexts are not supported, so both reading and assigning Context throw
            // NotSupportedException.
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Deserializes the stream-based formatted data into object.
        /// </summary>
        /// <param name="serializationStream">The streaming source.</param>
        /// <returns>
        /// An object containing deserialized annotation data.
        /// </returns>
        public override object Deserialize(Stream serializationStream)
        {
            List<AnnotationData> annotations = new List<AnnotationData>();
            AnnotationData[] result;

            // The whole stream is turned into records before any annotation is built, so an error
            // inside a record fails the entire call rather than a single annotation.
            AnnotationRecord[] fragments = ReadFragments(serializationStream);

            // An empty stream skips all grouping and sorting and yields an empty array.
            if (fragments.Length > 0)
            {

                List<int> orders = new List<int>();
                Dictionary<string, PropertyRecord> sharedAttributes = new Dictionary<string, PropertyRecord>();
                int index = 0;
                // Property records placed before the first start record are shared defaults;
                // Serialize writes the default order and layer here. A later record with the same
                // name replaces an earlier one.
                while (index < fragments.Length && !(fragments[index] is AnnotationStartRecord))
                {
                    sharedAttributes[((PropertyRecord)fragments[index]).GetName()] = (PropertyRecord)fragments[index];
                    index++;
                }

                while (index < fragments.Length)
                {
                    // At this point fragments[index] is a start record, because the inner loops
                    // only stop at a start record or at the end of the list.
                    AnnotationDataStream header = ((AnnotationStartRecord)fragments[index]).GetData();
                    index++;
                    // Each annotation starts from a copy of the shared defaults and its own
                    // properties overwrite them by name. An item with no order record therefore
                    // takes the default order.
                    Dictionary<string, PropertyRecord> ownAttributes = new Dictionary<string, PropertyRecord>(sharedAttributes);
                    while (index < fragments.Length && !(fragments[index] is AnnotationStartRecord))
                    {
                        ownAttributes[((PropertyRecord)fragments[index]).GetName()] = (PropertyRecord)fragments[index];
                        index++;
                    }

                    int order;
                    AnnotationData annotation = null;
                    // Any exception while building one annotation, such as a missing required
                    // property, is swallowed. The annotation stays null, the item is skipped, and
                    // its -1 order is never stored.
                    try
                    {
                        annotation = DeserializeAnnotation(header, ownAttributes, out order);
                    }
                    catch
                    {
                        order = -1;
                    }

                    if (annotation != null)
                    {
                        // check that annotation should be placed in layer
                        string layerName = null;
                        if (ownAttributes.ContainsKey(LayerKey))
                        {
                            StringProperty layerIdAttr = new StringProperty(ownAttributes[LayerKey]);
                            layerName = layerIdAttr.GetValue();
                        }
                        // A non-default layer name becomes a group. The first item of a layer
                        // creates the group and supplies the only order entry used to place the
                        // whole group; later items of that layer are appended inside it in read
                        // order.
                        if (layerName != null && layerName != DefaultLayerName)
                        {
                            bool added = false;
                            for (int i = 0; i < annotations.Count; i++)
                            {
                                if (annotations[i] is GroupAnnotationData)
                                {
                                    GroupAnnotationData group = annotations[i] as GroupAnnotationData;
                                    if (group.Name == layerName)
                                    {
                                        group.Items.Add(annotation);
                                        added = true;
                                        break;
                                    }
                                }
                            }

                            if (!added)
                            {
                                GroupAnnotationData layer = new GroupAnnotationData();
                                layer.Name = layerName;
                                layer.Items.Add(annotation);
                                annotations.Add(layer);
                                orders.Add(order);
                            }
                        }
                        else
                        {
                            annotations.Add(annotation);
                            orders.Add(order);
                        }
                    }
                }

                if (annotations.Count > 0)
                {
                    AnnotationData[] annotsArray = annotations.ToArray();
                    int[] ordersArray = orders.ToArray();
                    // Array.Sort reorders annotsArray by the parallel order keys; for example,
                    // orders {2,0,1} move the second item read to the front. Array.Sort is not
                    // stable, so items with equal order values may change their relative
                    // positions.
                    Array.Sort(ordersArray, annotsArray);
                    annotations.Clear();
                    annotations.AddRange(annotsArray);
                }
            }

            result = annotations.ToArray();
            annotations.Clear();
            // Resolution is applied after sorting. For a group it is set on each child rather than
            // on the group itself.
            for (int i = 0; i < result.Length; i++)
            {
                // get annotation
                AnnotationData annotation = result[i];

                // The exact type is compared, so only GroupAnnotationData itself is treated as a
                // layer.
                if (annotation.GetType() == typeof(GroupAnnotationData))
                {
                    // set resolution for all annotation of the layer
                    AnnotationDataCollection groupItems = ((GroupAnnotationData)annotation).Items;
                    for (int j = 0; j < groupItems.Count; j++)
                    {
                        AnnotationScaler.SetImageResolution(groupItems[j], ImageResolution);
                    }

                    // get layer name
                    string layerName = annotation.Name;
                    // if layer name is a generated name with positive number...
                    if (layerName.Length > 6 &&
                        layerName.StartsWith(StringTable.GetLayerNamePrefix()))
                    {
                        // This reverses the naming done in SerializeAnnotationContainer, where
                        // unnamed groups get a generated name with a running number starting at 1.
                        // When the characters after the sixth parse as a positive integer, the
                        // name is cleared; a suffix of "0", "-2" or non-numeric text keeps the
                        // name.
                        string layerNumberString = layerName.Substring(6, layerName.Length - 6);
                        int layerNumber;
                        if (int.TryParse(layerNumberString, out layerNumber) && layerNumber > 0)
                        {
                            // ... then set empty name for layer
                            annotation.Name = string.Empty;
                        }
                    }
                }
                else
                {
                    AnnotationScaler.SetImageResolution(result[i], ImageResolution);
                }
            }

            return result;
        }

        /// <summary>
        /// Serializes the specified graph into stream-based data.
        /// </summary>
        /// <param name="serializationStream">The serialization output stream.</param>
        /// <param name="graph">The graph.</param>
        public override void Serialize(Stream serializationStream, object graph)
        {
            // Both arguments are checked for null before the type of the graph is examined.
            if (serializationStream == null)
                throw new ArgumentNullException(StringTable.GetStreamParamName());
            if (graph == null)
                throw new ArgumentNullException(StringTable.GetGraphParamName());

            // A collection is checked before the single-annotation case, and all three accepted
            // shapes are reduced to an array. Any other type throws ArgumentException naming that
            // type.
            if (graph is AnnotationDataCollection)
            {
                AnnotationData[] annotations = ((AnnotationDataCollection)graph).ToArray();
                SerializeAnnotationContainer(serializationStream, annotations);
            }
            else if (graph is AnnotationData[])
            {
                AnnotationData[] annotations = (AnnotationData[])graph;
                SerializeAnnotationContainer(serializationStream, annotations);
            }
            else if (graph is AnnotationData)
            {
                AnnotationData[] annotations = new AnnotationData[] { (AnnotationData)graph };
                SerializeAnnotationContainer(serializationStream, annotations);
            }
            else
                throw new ArgumentException(string.Format(StringTable.GetUnsupportedGraphMessage(), graph.GetType()),
                    StringTable.GetGraphParamName());
        }

        /// <summary>
        /// Reads the records.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>Array of records.</returns>
        private AnnotationRecord[] ReadFragments(Stream stream)
        {
            // One reader and one context are created and passed to every ReadFrom call. The reader
            // is not disposed, so the caller's stream stays open.
            BinaryReader reader = new BinaryReader(stream);
            RecordStreamContext context = new RecordStreamContext(reader);
            List<AnnotationRecord> fragments = new List<AnnotationRecord>();
            // Reading stops when Position reaches Length, so the stream must support Position and
            // Length. Each ReadFrom call must advance the position for the loop to end.
            while (stream.Position < stream.Length)
                fragments.Add(AnnotationRecord.ReadFrom(reader, context));
            return fragments.ToArray();
        }

        /// <summary>
        /// Deserializes the annotation from annotation header and property records.
        /// </summary>
        /// <param name="header">The WANG annotation header.</param>
        /// <param name="attributes">Property records.</param>
        /// <param name="order">The object's drawing order.</param>
        /// <returns>Instance of <see cref="AnnotationData"/> class.</returns>
        private AnnotationData DeserializeAnnotation(AnnotationDataStream header, Dictionary<string, PropertyRecord> attributes, out int order)
        {
            // order defaults to 0, and int.TryParse also writes 0 when the text does not parse. A
            // missing order record and the text "abc" therefore both give order 0.
            order = 0;
            StringProperty drawOrderAttribute;

            if (attributes.ContainsKey(PageKey))
            {
                drawOrderAttribute = new StringProperty(attributes[PageKey]);
                int.TryParse(drawOrderAttribute.GetValue(), out order);
            }

            AnnotationData annotation = null;

            // Header kinds not listed here leave annotation null, and Deserialize drops such items
            // without error.
            switch (header.Type)
            {
                case ItemKind.Text:
                case ItemKind.TextFromFile:
                case ItemKind.TextStamp:
                case ItemKind.Note:
                    // Text, text-from-file, stamp and note kinds share this path; only Note
                    // receives a border and a fill.
                    bool isNote = header.Type == ItemKind.Note;

                    // The text property is required here. Indexing a missing key throws, and the
                    // caller then skips the item.
                    TextProperty textHelper = new TextProperty(attributes[TextKey]);
                    // Scales the font by the text record's resolution over 60; for example, a
                    // 12-unit font stored with resolution 300 becomes 60.
                    float textScaleFactor = textHelper.GetResolution() / mmToPixelCoef;

                    AnnotationFont font = header.Font;
                    // A missing header font falls back to a 12-unit generic sans-serif font before
                    // scaling.
                    if (font == null)
                        font = new AnnotationFont(FontFamily.GenericSansSerif.Name, 12f);
                    font = Tools.CloneFont(font, font.Size * textScaleFactor);

                    RectangleAnnotationData textAnnotation;
                    if (attributes.ContainsKey(HyperlinkKey))
                    {
                        LinkAnnotationData hyperlink = new LinkAnnotationData();
                        hyperlink.LinkAppearance.ForeColor = header.PrimaryColor;

                        // Each of the three link appearances receives its own clone of the scaled
                        // font. The link's color comes from PrimaryColor.
                        hyperlink.ClickedLinkAppearance.Font = (AnnotationFont)font.Clone();
                        hyperlink.HoveredLinkAppearance.Font = (AnnotationFont)font.Clone();
                        hyperlink.LinkAppearance.Font = (AnnotationFont)font.Clone();

                        hyperlink.Text = textHelper.GetText();

                        HyperLinkProperty hyperlinkAttr = new HyperLinkProperty(attributes[HyperlinkKey]);
                        hyperlink.HyperLink = hyperlinkAttr.GetValue();
                        textAnnotation = hyperlink;
                    }
                    else
                    {
                        TextAnnotationData text = new TextAnnotationData();
                        // A note draws its text in SecondaryColor because its PrimaryColor is the
                        // fill; other text uses PrimaryColor. This matches the colors
                        // SerializeAnnotationData writes for bordered and unbordered text.
                        text.FontBrush = new AnnotationSolidBrush(isNote ? header.SecondaryColor : header.PrimaryColor);
                        text.Font = font;
                        text.Text = textHelper.GetText();
                        // Applies a negative padding of 0.2 of the font size on one side, for
                        // example -2.4 for a 12-unit font.
                        text.TextPadding = new PaddingF(0, 0, -font.Size * 0.2f, 0);
                        textAnnotation = text;
                    }

                    if (isNote)
                    {
                        // A note's outline is at least 1 wide, so a stored width of 0 still draws
                        // a border. A transparent note fills with its primary color at alpha 128.
                        textAnnotation.Outline.Width = Math.Max(1u, header.LineWidth);
                        textAnnotation.Outline.Color = header.SecondaryColor;

                        AnnotationSolidBrush brush;
                        if (header.IsTransparent)
                            brush = new AnnotationSolidBrush(Color.FromArgb(128, header.PrimaryColor));
                        else
                            brush = new AnnotationSolidBrush(header.PrimaryColor);

                        textAnnotation.FillBrush = brush;
                        textAnnotation.Border = true;
                    }
                    else
                    {
                        textAnnotation.Border = false;
                        // Non-note text has no border and a fully transparent fill.
                        textAnnotation.FillBrush = new AnnotationSolidBrush(Color.Transparent);
                    }

                    // Header bounds are based on the top-left corner, while annotations are
                    // positioned by their center. Bounds (10,20,100,50) with outline width 2 give
                    // location (60,45) and size 102x52. For non-notes the outline width used here
                    // is the annotation's existing one.
                    float oldWidth = textAnnotation.Outline.Width;
                    float width = header.Bounds.Width;
                    float height = header.Bounds.Height;
                    float left = header.Bounds.X + width / 2;
                    float top = header.Bounds.Y + height / 2;
                    width += oldWidth;
                    height += oldWidth;
                    textAnnotation.Location = new PointF(left, top);
                    textAnnotation.Size = new SizeF(width, height);
                    annotation = textAnnotation;
                    break;

                case ItemKind.ArbitraryLine:
                    LinesAnnotationData lines = new LinesAnnotationData();
                    lines.Outline.Color = header.PrimaryColor;
                    lines.Outline.Width = header.LineWidth;
                    // The point list is required, and each stored point is an offset from the
                    // bounds origin. A transparent header becomes Multiply blending, which
                    // SerializeAnnotationData turns back into the transparent flag.
                    PointF[] points = DeserializePoints(header.Bounds, attributes[PointDataKey]);
                    lines.Points.AddRange(points);
                    lines.BlendingMode = (header.IsTransparent) ? Vintasoft.Imaging.ImageProcessing.BlendingMode.Multiply : Vintasoft.Imaging.ImageProcessing.BlendingMode.Normal;
                    annotation = lines;
                    break;

                case ItemKind.StraightLine:
                    LineAnnotationData line = new LineAnnotationData();
                    line.Outline.Color = header.PrimaryColor;
                    line.Outline.Width = header.LineWidth;
                    PointListProperty pointsAttribute = new PointListProperty(attributes[PointDataKey]);
                    // Only the first two stored points are used, and both are shifted by the
                    // bounds origin. A list with fewer than two points throws, and Deserialize
                    // skips the item.
                    PointF startPoint = pointsAttribute.GetPoints()[0];
                    PointF endPoint = pointsAttribute.GetPoints()[1];
                    startPoint.X += header.Bounds.X;
                    startPoint.Y += header.Bounds.Y;
                    endPoint.X += header.Bounds.X;
                    endPoint.Y += header.Bounds.Y;
                    line.StartPoint = startPoint;
                    line.EndPoint = endPoint;
                    line.BlendingMode = (header.IsTransparent) ? Vintasoft.Imaging.ImageProcessing.BlendingMode.Multiply : Vintasoft.Imaging.ImageProcessing.BlendingMode.Normal;
                    annotation = line;
                    break;

                case ItemKind.HollowPolygon:
                case ItemKind.BlackenedPolygon:
                    PolygonAnnotationData polygon = new PolygonAnnotationData();
                    // A blackened polygon is a solid fill in PrimaryColor with no border. A hollow
                    // polygon has a transparent fill and an outline in PrimaryColor with the
                    // header's line width.
                    if (header.Type == ItemKind.BlackenedPolygon)
                    {
                        polygon.FillBrush = new AnnotationSolidBrush(header.PrimaryColor);
                        polygon.Border = false;
                    }
                    else
                    {
                        polygon.FillBrush = new AnnotationSolidBrush(Color.Transparent);
                        polygon.Outline.Color = header.PrimaryColor;
                        polygon.Outline.Width = header.LineWidth;
                    }
                    PointF[] points1 = DeserializePoints(header.Bounds, attributes[PointDataKey]);
                    polygon.Points.AddRange(points1);
                    annotation = polygon;
                    break;

                case ItemKind.HollowRectangle:
                case ItemKind.BlackenedRectangle:
                    RectangleAnnotationData rectangle;
                    // Transparent rectangles become highlights. The cast to
                    // HighlightAnnotationData further down is only reached when IsTransparent is
                    // set, so it always matches.
                    if (header.IsTransparent)
                        rectangle = new HighlightAnnotationData();
                    else
                        rectangle = new RectangleAnnotationData();
                    float deltaWidth = header.Bounds.Width;
                    float deltaHeight = header.Bounds.Height;
                    float deltaX = header.Bounds.X;
                    float deltaY = header.Bounds.Y;
                    if (header.Type == ItemKind.BlackenedRectangle)
                    {
                        rectangle.Border = false;
                        // A transparent filled rectangle uses Multiply blending and its primary
                        // color at alpha 128.
                        if (header.IsTransparent)
                        {
                            ((HighlightAnnotationData)rectangle).BlendingMode = Vintasoft.Imaging.ImageProcessing.BlendingMode.Multiply;
                            rectangle.FillBrush = new AnnotationSolidBrush(Color.FromArgb(128, header.PrimaryColor));
                        }
                        else
                            rectangle.FillBrush = new AnnotationSolidBrush(header.PrimaryColor);
                    }
                    else
                    {
                        rectangle.FillBrush = new AnnotationSolidBrush(Color.Transparent);
                        rectangle.Outline.Color = header.PrimaryColor;
                        float lineWidth = header.LineWidth;
                        rectangle.Outline.Width = lineWidth;
                        // A hollow rectangle grows by the line width and moves back by half of it,
                        // which keeps its center. Bounds (10,10,100,50) with line width 4 give
                        // location (60,35) and size 104x54.
                        deltaWidth += lineWidth;
                        deltaHeight += lineWidth;

                        deltaX -= lineWidth / 2;
                        deltaY -= lineWidth / 2;
                    }

                    // Converts the top-left corner to the center position that annotations use.
                    deltaX += deltaWidth / 2;
                    deltaY += deltaHeight / 2;
                    rectangle.Location = new PointF(deltaX, deltaY);
                    rectangle.Size = new SizeF(deltaWidth, deltaHeight);
                    annotation = rectangle;
                    break;

                case ItemKind.EmbeddedImage:
                    EmbeddedImageAnnotationData image = new EmbeddedImageAnnotationData();

                    float imageWidth = header.Bounds.Width;
                    float imageHeight = header.Bounds.Height;
                    float imageX = header.Bounds.X;
                    float imageY = header.Bounds.Y;
                    image.Border = false;
                    // The image annotation has no border; its fill takes the header's primary
                    // color, and its center is computed from the top-left bounds.
                    image.FillBrush = new AnnotationSolidBrush(header.PrimaryColor);
                    imageX += imageWidth / 2;
                    imageY += imageHeight / 2;
                    image.Location = new PointF(imageX, imageY);
                    image.Size = new SizeF(imageWidth, imageHeight);

                    PropertyRecord attribute;
                    // The image is decoded from DIB bytes held in memory. The memory stream is
                    // disposed in finally even when decoding throws.
                    if (attributes.TryGetValue(ImageKey, out attribute))
                    {
                        Stream stream = new MemoryStream(attribute.GetValue());
                        VintasoftImage attributeImage;
                        try
                        {
                            using (Vintasoft.Imaging.Codecs.ImageFiles.Dib.DibFile bmp = new Vintasoft.Imaging.Codecs.ImageFiles.Dib.DibFile(stream))
                                attributeImage = bmp.Page.GetImage();
                        }
                        finally
                        {
                            if (stream != null)
                                stream.Dispose();
                        }

                        // When the header marks white as transparent, the image is first converted
                        // to Bgra32 if needed so it can hold alpha, and then every white pixel is
                        // replaced with transparent. This undoes the white fill that the writer
                        // applies to transparent pixels.
                        if (header.WhiteIsTransparent)
                        {
                            PixelFormat pixelFormat = attributeImage.PixelFormat;
                            if (pixelFormat != PixelFormat.Bgra32)
                            {
                                Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBgrCommand changePixelFormatToBgrCommand = new Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBgrCommand(Vintasoft.Imaging.PixelFormat.Bgra32);
                                changePixelFormatToBgrCommand.ExecuteInPlace(attributeImage);
                            }

                            Vintasoft.Imaging.ImageProcessing.Color.ReplaceColorCommand replaceColorCommand = new Vintasoft.Imaging.ImageProcessing.Color.ReplaceColorCommand(Color.White, Color.Transparent);
                            replaceColorCommand.ExecuteInPlace(attributeImage);
                        }

                        image.Image = attributeImage;
                    }

                    // set image rotation and mirror properties
                    if (attributes.ContainsKey(PointDataKey))
                    {
                        // For images the point-data record is read as placement data giving
                        // rotation and horizontal mirroring, which matches what the writer stores
                        // under the same key.
                        ImagePlacementProperty realAttribute = new ImagePlacementProperty(attributes[PointDataKey]);
                        image.Rotation = realAttribute.GetRotation();
                        image.HorizontalMirrored = realAttribute.GetHorizontalMirrored();
                    }

                    annotation = image;
                    break;
            }

            if (annotation != null)
            {
                // Visibility and creation time come from the header. ModifiedTime is set equal to
                // the creation time because the header supplies only that one time.
                annotation.IsVisible = header.IsVisible;
                annotation.CreationTime = header.CreationTime;
                annotation.ModifiedTime = header.CreationTime;
            }

            return annotation;
        }

        /// <summary>
        /// Deserializes the points from specified record.
        /// </summary>
        /// <param name="containerRect">The annotation rectangle.</param>
        /// <param name="attribute">The record.</param>
        /// <returns>Array of points</returns>
        private System.Drawing.PointF[] DeserializePoints(Rectangle containerRect, PropertyRecord attribute)
        {
            // Each stored point is an integer offset from the rectangle's top-left corner; for
            // example, origin (10,20) and stored point (5,7) give (15,27). An empty list gives an
            // empty array.
            PointListProperty pointsAttribute = new PointListProperty(attribute);
            PointF[] points = new PointF[pointsAttribute.GetPoints().Length];
            float x = containerRect.X;
            float y = containerRect.Y;
            for (int i = 0; i < points.Length; i++)
            {
                Point point = pointsAttribute.GetPoints()[i];
                points[i].X = x + point.X;
                points[i].Y = y + point.Y;
            }
            return points;
        }

        /// <summary>
        /// Copies the integer points into a new array and stores that array in attribute. The
        /// points are written as given; DeserializePoints adds the bounds origin to each one when
        /// reading.
        /// </summary>
        private void SerializePoints(Rectangle containerRect, PropertyRecord attribute, Point[] points)
        {
            Point[] attrPoints = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                Point point = points[i];
                attrPoints[i].X = point.X;
                attrPoints[i].Y = point.Y;
            }
            PointListProperty.SetPoints(attribute, attrPoints);
        }

        /// <summary>
        /// Saves the annotations to the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="annotations">Annotations.</param>
        private void SerializeAnnotationContainer(System.IO.Stream stream, AnnotationData[] annotations)
        {
            // One writer and one context are used for every record written in this call. The
            // writer is not disposed, so the stream stays open for the caller.
            BinaryWriter writer = new BinaryWriter(stream);
            RecordStreamContext savingContext = new RecordStreamContext(writer);

            // The top-level input is cloned and converted first, with groups copied, so only these
            // prepared copies are disposed below. Items that the cloner cannot convert are left
            // out.
            AnnotationData[] convertedAnnotations = SerializePrepareAnnotations(annotations, true);
            List<AnnotationRecord> fragments = new List<AnnotationRecord>();

            // serialize records of layers
            int layerNumber = 1;
            int i;
            // uidOrder counts every annotation written, group members included, and becomes its
            // stored drawing order. The written order therefore follows the input depth-first.
            int uidOrder = 0;
            for (i = 0; i < convertedAnnotations.Length; i++)
            {
                AnnotationData annotation = convertedAnnotations[i];
                if (annotation is GroupAnnotationData)
                {
                    AnnotationData[] groupItems = ((GroupAnnotationData)annotation).Items.ToArray();
                    // Group members are prepared without copying groups, so groups nested inside a
                    // layer are dropped.
                    AnnotationData[] convertedItems = SerializePrepareAnnotations(groupItems, false);
                    string layerName = annotation.Name;
                    // Only an empty name is replaced with a generated one; a null name passes
                    // through unchanged.
                    if (layerName == string.Empty)
                    {
                        layerName = string.Format(StringTable.GetLayerNameFormat(), layerNumber);
                        layerNumber++;
                    }

                    for (int j = 0; j < convertedItems.Length; j++)
                    {
                        fragments.AddRange(
                            SerializeAnnotationData(savingContext, convertedItems[j], ImageResolution.Horizontal, uidOrder, layerName));
                        uidOrder++;
                        // Each converted member is disposed as soon as its records have been
                        // built.
                        convertedItems[j].Dispose();
                        convertedItems[j] = null;
                    }
                }
                else
                {
                    fragments.AddRange(
                        SerializeAnnotationData(savingContext, annotation, ImageResolution.Horizontal, uidOrder, DefaultLayerName));
                    uidOrder++;
                }

                convertedAnnotations[i].Dispose();
                convertedAnnotations[i] = null;
            }

            // When at least one annotation produced records, default order and layer records are
            // inserted at the front, the index record first and then the layer record. On reading
            // they become the shared defaults that every annotation starts from. An empty input
            // writes nothing at all.
            if (fragments.Count > 0)
            {
                PropertyRecord defaultIndexRecord = new PropertyRecord(savingContext, ScaleMode.DefaultBlock, PageKey);
                StringProperty.SetValue(defaultIndexRecord, StringTable.GetDefaultIndex());
                PropertyRecord defaultLayerRecord = new PropertyRecord(savingContext, ScaleMode.DefaultBlock, LayerKey);
                StringProperty.SetValue(defaultLayerRecord, DefaultLayerName);
                fragments.Insert(0, defaultLayerRecord);
                fragments.Insert(0, defaultIndexRecord);
            }

            // Records are written in list order, which is the order that Deserialize relies on.
            for (i = 0; i < fragments.Count; i++)
                fragments[i].Write(writer);
        }

        /// <summary>
        /// Serializes the specified annotation data into WANG annotation data.
        /// </summary>
        /// <param name="savingContext">The WANG file saving context.</param>
        /// <param name="annotationData">Annotation data.</param>
        /// <param name="dpi">The dpi of image, on when annotation was added.</param>
        /// <param name="uidOrder">The annotation index.</param>
        /// <param name="layerName">The layer name.</param>
        /// <returns>Array of annotation's records.</returns>
        private AnnotationRecord[] SerializeAnnotationData(RecordStreamContext savingContext, AnnotationData annotationData, float dpi, int uidOrder, string layerName)
        {
            // The record kind is chosen by exact type. Subclasses of the handled types, and
            // unhandled types, produce only the start, order and layer records.
            Type type = annotationData.GetType();
            List<AnnotationRecord> fragments = new List<AnnotationRecord>();

            AnnotationDataStream header = new AnnotationDataStream();
            // The start record always comes first, followed by the order and layer properties,
            // which is how Deserialize assigns properties to an annotation.
            fragments.Add(new AnnotationStartRecord(savingContext, header));
            header.IsVisible = annotationData.IsVisible;
            header.CreationTime = annotationData.CreationTime;

            PropertyRecord orderRecord = new PropertyRecord(savingContext, ScaleMode.MarkBlock, PageKey);
            StringProperty.SetValue(orderRecord, uidOrder.ToString());
            PropertyRecord layerRecord = new PropertyRecord(savingContext, ScaleMode.MarkBlock, LayerKey);
            StringProperty.SetValue(layerRecord, layerName);
            fragments.Add(orderRecord);
            fragments.Add(layerRecord);

            // The point-data record is created up front and is appended at the end only if a
            // branch sets its value.
            PropertyRecord attributePoints = new PropertyRecord(savingContext, ScaleMode.MarkBlock, PointDataKey);

            // Location and size are converted from device-independent units to pixels at dpi.
            // Location is the annotation's center, so each branch subtracts half the size to get
            // the header's top-left corner.
            float boundsX = Tools.ConvertDipsToPixels(annotationData.Location.X, dpi);
            float boundsY = Tools.ConvertDipsToPixels(annotationData.Location.Y, dpi);
            float boundsWidth = Tools.ConvertDipsToPixels(annotationData.Size.Width, dpi);
            float boundsHeight = Tools.ConvertDipsToPixels(annotationData.Size.Height, dpi);

            // The fill counts as transparent when it is missing, is not a solid brush, or equals
            // Color.Transparent. Color equality also compares the known-color name, so a FromArgb
            // color with zero alpha does not match. lineColor is the solid fill color, used as
            // PrimaryColor for filled kinds.
            bool isFillBrushTransparent =
                annotationData.FillBrush == null ||
                !(annotationData.FillBrush is AnnotationSolidBrush) ||
                ((AnnotationSolidBrush)annotationData.FillBrush).Color == Color.Transparent;
            Color lineColor = isFillBrushTransparent ? Color.Transparent : ((AnnotationSolidBrush)annotationData.FillBrush).Color;
            bool isBorder = annotationData.Border;
            Color foreColor = annotationData.Outline.Color;
            float lineWidth = Tools.ConvertDipsToPixels(annotationData.Outline.Width, dpi);

            #region Serializing of annotation according to it's type

            if (type == typeof(RectangleAnnotationData))
            {
                // Only an unfilled rectangle with a border or a filled rectangle without a border
                // maps to a record kind. A filled rectangle with a border, or an unfilled one
                // without a border, throws NotSupportedException.
                if (isFillBrushTransparent != isBorder)
                {
                    throw new NotSupportedException();
                }

                float with = boundsWidth;
                float height = boundsHeight;
                float X = boundsX;
                float Y = boundsY;

                if (isFillBrushTransparent)
                {
                    header.Type = ItemKind.HollowRectangle;
                    header.PrimaryColor = foreColor;
                    // Hollow bounds shrink by the rounded line width, which undoes the growth done
                    // on read. Center (60,35), size 104x54 and width 4 give bounds (10,10,100,50).
                    int lineWidthInt32 = (int)Math.Round(lineWidth);
                    header.LineWidth = (uint)lineWidthInt32;
                    with -= lineWidthInt32;
                    height -= lineWidthInt32;
                }
                else
                {
                    header.Type = ItemKind.BlackenedRectangle;
                    header.PrimaryColor = lineColor;
                }

                X -= with / 2;
                Y -= height / 2;
                header.Bounds = new Rectangle(
                    (int)Math.Round(X),
                    (int)Math.Round(Y),
                    (int)Math.Round(with),
                    (int)Math.Round(height));
            }
            else if (type == typeof(HighlightAnnotationData))
            {
                float with = boundsWidth;
                float height = boundsHeight;
                float X = boundsX;
                float Y = boundsY;

                // Highlights become transparent filled rectangles with no line width, so their
                // size is written unchanged.
                header.Type = ItemKind.BlackenedRectangle;
                header.PrimaryColor = lineColor;
                header.IsTransparent = true;

                X -= with / 2;
                Y -= height / 2;
                header.Bounds = new Rectangle(
                    (int)Math.Round(X),
                    (int)Math.Round(Y),
                    (int)Math.Round(with),
                    (int)Math.Round(height));
            }
            else if (type == typeof(TextAnnotationData) ||
                     type == typeof(LinkAnnotationData))
            {
                TextAnnotationData text = annotationData as TextAnnotationData;
                LinkAnnotationData link = annotationData as LinkAnnotationData;

                bool isText = (text != null);
                string targetText = isText ? text.Text : link.Text;
                // Bare \n characters are replaced with the table's line break string, while \r\n
                // pairs are copied unchanged. For example, "a\nb" gains a line break between a and
                // b, and "a\r\nb" stays the same.
                if (targetText.IndexOf('\n') >= 0)
                {
                    // replace all \n (without \r before them) into \r\n
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < targetText.Length; i++)
                    {
                        if (targetText[i] == '\n')
                        {
                            if (i == 0 || targetText[i - 1] != '\r')
                            {
                                sb.Append(StringTable.GetLineBreak());
                                continue;
                            }
                        }
                        sb.Append(targetText[i]);
                    }

                    targetText = sb.ToString();
                }

                PropertyRecord fragmentText = new PropertyRecord(savingContext, ScaleMode.MarkBlock, TextKey);
                // The text record is stored with dpi as its resolution, which the reader uses when
                // it scales the font back.
                TextProperty.SetText(fragmentText, 0, dpi, targetText);
                fragments.Add(fragmentText);

                AnnotationFont font = isText ? text.Font : link.LinkAppearance.Font;
                // The font size is converted to device-independent units, then to pixels at dpi,
                // and then multiplied by 60 / dpi. At 300 dpi a size of 60 pixels is stored as 12.
                float fontSize = Tools.GetDeviceIndependentFontSize(font.Size, font.Unit);
                fontSize = Tools.ConvertDipsToPixels(fontSize, dpi);
                float textScaleFactor = AnnotationWangFormatter.mmToPixelCoef / dpi;
                font = Tools.CloneFont(font, fontSize * textScaleFactor);
                header.Font = font;

                float imageWidth = boundsWidth;
                float imageHeight = boundsHeight;
                float X = boundsX;
                float Y = boundsY;

                int lineWidthInt32 = 0;
                // The text color is taken from a solid font brush; any other brush gives
                // Transparent. For links it is the link appearance's fore color.
                Color textColor = isText ?
                    ((text.FontBrush is AnnotationSolidBrush) ?
                      ((AnnotationSolidBrush)text.FontBrush).Color :
                      Color.Transparent)
                :
                    link.LinkAppearance.ForeColor;

                // Bordered text is stored as a Note with the fill as PrimaryColor and the text as
                // SecondaryColor; its bounds shrink by the unrounded line width, while the stored
                // width is rounded. Unbordered text keeps its size and uses the text color as
                // PrimaryColor.
                if (isBorder)
                {
                    header.Type = ItemKind.Note;
                    header.PrimaryColor = lineColor;
                    header.SecondaryColor = textColor;
                    lineWidthInt32 = (int)Math.Round(lineWidth);
                    header.LineWidth = (uint)lineWidthInt32;
                    imageWidth -= lineWidth;
                    imageHeight -= lineWidth;
                }
                else
                {
                    header.Type = ItemKind.Text;
                    header.PrimaryColor = textColor;
                }

                X -= imageWidth / 2;
                Y -= imageHeight / 2;
                header.Bounds = new Rectangle(
                    (int)Math.Round(X),
                    (int)Math.Round(Y),
                    (int)Math.Round(imageWidth),
                    (int)Math.Round(imageHeight));

                if (!isText)
                {
                    // Links also get a hyperlink record, whose presence makes Deserialize rebuild
                    // a LinkAnnotationData.
                    PropertyRecord hotspotHyperlink = new PropertyRecord(savingContext, ScaleMode.MarkBlock, HyperlinkKey);
                    HyperLinkProperty.SetValue(hotspotHyperlink, link.HyperLink);

                    fragments.Add(hotspotHyperlink);
                }
            }
            else if (type == typeof(LineAnnotationData))
            {
                header.Type = ItemKind.StraightLine;
                LineAnnotationData line = (LineAnnotationData)annotationData;
                header.PrimaryColor = foreColor;
                header.LineWidth = (uint)Math.Round(lineWidth);

                // Points are converted to pixels, and their bounding box gives the header size,
                // while the header origin comes from Location. The rounded points are stored
                // unchanged.
                PointF[] points = line.Points.ToArray();
                for (int i = 0; i < points.Length; i++)
                {
                    PointF point = points[i];
                    point.X = Tools.ConvertDipsToPixels(point.X, dpi);
                    point.Y = Tools.ConvertDipsToPixels(point.Y, dpi);
                    points[i] = point;
                }

                RectangleF pointsBoundsOld = GeometryUtils.GetBoundingRectangle(points);
                header.Bounds = new Rectangle(
                    (int)Math.Round(boundsX),
                    (int)Math.Round(boundsY),
                    (int)Math.Round(pointsBoundsOld.Width),
                    (int)Math.Round(pointsBoundsOld.Height));
                SerializePoints(header.Bounds, attributePoints, Tools.GetRoundPoints(points));
                // Multiply blending is recorded as the transparent flag, which the reader turns
                // back into Multiply.
                header.IsTransparent = line.BlendingMode == Vintasoft.Imaging.ImageProcessing.BlendingMode.Multiply;
            }
            else if (type == typeof(PolygonAnnotationData) || type == typeof(LinesAnnotationData))
            {
                // Both polygons and polylines are read through LinesAnnotationData to get their
                // points and blending mode.
                PointF[] points = ((LinesAnnotationData)annotationData).Points.ToArray();
                for (int i = 0; i < points.Length; i++)
                {
                    PointF point = points[i];
                    point.X = Tools.ConvertDipsToPixels(point.X, dpi);
                    point.Y = Tools.ConvertDipsToPixels(point.Y, dpi);
                    points[i] = point;
                }
                RectangleF pointsBounds = GeometryUtils.GetBoundingRectangle(points);
                float pointsWidth = pointsBounds.Width;
                float pointsHeight = pointsBounds.Height;

                // Polylines and unfilled polygons keep an outline: their size shrinks by the
                // rounded line width, and Multiply blending sets the transparent flag. Filled
                // polygons become BlackenedPolygon with the fill color and no line width.
                if (type == typeof(LinesAnnotationData) || isFillBrushTransparent)
                {
                    header.Type = (type == typeof(LinesAnnotationData)) ? ItemKind.ArbitraryLine : ItemKind.HollowPolygon;
                    header.PrimaryColor = foreColor;
                    int lineWidthInt32 = (int)Math.Round(lineWidth);
                    header.LineWidth = (uint)lineWidthInt32;
                    pointsWidth -= lineWidthInt32;
                    pointsHeight -= lineWidthInt32;
                    header.IsTransparent = ((LinesAnnotationData)annotationData).BlendingMode == Vintasoft.Imaging.ImageProcessing.BlendingMode.Multiply;
                }
                else
                {
                    header.Type = ItemKind.BlackenedPolygon;
                    header.PrimaryColor = lineColor;
                }

                header.Bounds = new Rectangle(
                    (int)Math.Round(boundsX),
                    (int)Math.Round(boundsY),
                    (int)Math.Round(pointsWidth),
                    (int)Math.Round(pointsHeight));
                SerializePoints(header.Bounds, attributePoints, Tools.GetRoundPoints(points));
            }
            else if (type == typeof(EmbeddedImageAnnotationData))
            {
                header.Type = ItemKind.EmbeddedImage;
                float imageWidth = boundsWidth;
                float imageHeight = boundsHeight;
                float X = boundsX;
                float Y = boundsY;
                // The image's bounds are written from its center and size like a rectangle, with
                // the fill color as PrimaryColor and the transparent flag cleared.
                header.PrimaryColor = lineColor;
                header.IsTransparent = false;

                X -= imageWidth / 2;
                Y -= imageHeight / 2;
                header.Bounds = new Rectangle(
                    (int)Math.Round(X),
                    (int)Math.Round(Y),
                    (int)Math.Round(imageWidth),
                    (int)Math.Round(imageHeight));

                VintasoftImage image = ((EmbeddedImageAnnotationData)annotationData).Image;
                // A null image writes only the start, order and layer records.
                if (image != null)
                {
                    bool transparentWhite = false;

                    #region Generated transparent image
                    Vintasoft.Imaging.ImageProcessing.ProcessingCommandBase inverter = null;
                    // newTransparentImage becomes true once image refers to a copy made here. The
                    // first conversion uses Execute to make that copy, later ones run in place,
                    // and only the copy is disposed after saving.
                    bool newTransparentImage = false;

                    // convert to 24bpp image
                    switch (image.PixelFormat)
                    {
                        // Formats that can carry alpha are checked for fully transparent pixels by
                        // looking for grayscale index 0 in their alpha mask.
                        case PixelFormat.Indexed8:
                        case PixelFormat.Bgra32:
                        case PixelFormat.Bgra64:
                            // calc alpha mask
                            Vintasoft.Imaging.ImageProcessing.Color.GetAlphaChannelMaskCommand getMaskCommand =
                                new Vintasoft.Imaging.ImageProcessing.Color.GetAlphaChannelMaskCommand();
                            VintasoftImage alphaMask = getMaskCommand.Execute(image);
                            // check that alpha mask contains transparent pixels
                            Vintasoft.Imaging.ImageProcessing.Info.HasCertainColorCommand hasTransparentPixelCommand =
                                new Vintasoft.Imaging.ImageProcessing.Info.HasCertainColorCommand(new Vintasoft.Imaging.ImageColors.IndexedColor(Palette.CreateGrayscalePalette(), 0));
                            hasTransparentPixelCommand.ExecuteInPlace(alphaMask);
                            bool hasTransparentPixel = hasTransparentPixelCommand.Result;

                            // if alpha mask has transparent pixels
                            if (hasTransparentPixel)
                            {
                                // convert image into 32bpp image with alpha channel
                                if (image.PixelFormat != PixelFormat.Bgra32)
                                {
                                    var pixelFormat32Command = new Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBgrCommand(PixelFormat.Bgra32);
                                    if (newTransparentImage)
                                        pixelFormat32Command.ExecuteInPlace(image);
                                    else
                                    {
                                        image = pixelFormat32Command.Execute(image);
                                        newTransparentImage = true;
                                    }
                                }

                                // check that image has white pixels
                                hasTransparentPixelCommand.Color = new Vintasoft.Imaging.ImageColors.Argb32Color(255, 255, 255, 255);
                                // The same command is reused, now comparing against opaque white
                                // with alpha taken into account.
                                hasTransparentPixelCommand.ConsiderAlphaChannel = true;
                                hasTransparentPixelCommand.ExecuteInPlace(image);
                                bool hasWhitePixel = hasTransparentPixelCommand.Result;

                                // if image doesn't have white pixels
                                if (!hasWhitePixel)
                                {
                                    // create binary inverted alpha mask
                                    Vintasoft.Imaging.ImageProcessing.Color.BinarizeCommand binarizeCommand =
                                        new Vintasoft.Imaging.ImageProcessing.Color.BinarizeCommand(1);
                                    // Transparent pixels are filled with white, and
                                    // WhiteIsTransparent is set, only when the image has no opaque
                                    // white. This keeps the reader's white-to-transparent step
                                    // from touching pixels that were white to begin with. The mask
                                    // is binarized at 1 and inverted so that it selects the
                                    // transparent pixels.
                                    binarizeCommand.ExecuteInPlace(alphaMask);
                                    alphaMask.Invert();

                                    // create a white image
                                    using (VintasoftImage blackImage = new VintasoftImage(image.Width, image.Height, PixelFormat.Bgr24))
                                    {
                                        // The new Bgr24 image is inverted to make it white before
                                        // it is overlaid through the mask.
                                        blackImage.Invert();

                                        // fill transparent pixels of source image with white color
                                        Vintasoft.Imaging.ImageProcessing.OverlayMaskedCommand overlayMaskedCommand =
                                            new Vintasoft.Imaging.ImageProcessing.OverlayMaskedCommand(blackImage, alphaMask);
                                        overlayMaskedCommand.ExecuteInPlace(image);
                                    }

                                    transparentWhite = true;
                                }
                            }

                            alphaMask.Dispose();

                            // After the alpha handling, the image is converted to Bgr24, which
                            // drops the alpha channel. Bgr24 images pass through unchanged, and
                            // every other format is converted.
                            inverter = new Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBgrCommand(PixelFormat.Bgr24);
                            break;

                        case PixelFormat.Bgr24:
                            break;

                        default:
                            inverter = new Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBgrCommand(PixelFormat.Bgr24);
                            break;
                    }
                    if (inverter != null)
                    {
                        if (newTransparentImage)
                            inverter.ExecuteInPlace(image);
                        else
                        {
                            image = inverter.Execute(image);
                            newTransparentImage = true;
                        }
                    }
                    #endregion

                    header.WhiteIsTransparent = transparentWhite;

                    PropertyRecord parameterAttribute = new PropertyRecord(savingContext, ScaleMode.MarkBlock, PointDataKey);
                    int resolutionX = (int)Math.Round(image.Resolution.Horizontal);
                    int resolutionY = (int)Math.Round(image.Resolution.Vertical);
                    // If either resolution rounds to zero, both fall back to the screen dpi.
                    if (resolutionX == 0 || resolutionY == 0)
                    {
                        resolutionX = (int)Math.Round(ImagingEnvironment.ScreenDpiX);
                        resolutionY = (int)Math.Round(ImagingEnvironment.ScreenDpiY);
                    }
                    // Rotation, horizontal mirroring and resolution go into a placement record
                    // under the point-data key, which the reader decodes as placement data for
                    // image items.
                    ImagePlacementProperty.SetValue(parameterAttribute, annotationData.Rotation,
                        annotationData.HorizontalMirrored, resolutionX, resolutionY);
                    fragments.Add(parameterAttribute);

                    PropertyRecord imageFragment = new PropertyRecord(savingContext, ScaleMode.MarkBlock, ImageKey);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // The image is saved as a DIB into memory, and those bytes become the
                        // image record's value. The copy made above is disposed once it has been
                        // saved.
                        using (Vintasoft.Imaging.Codecs.ImageFiles.Dib.DibFile bmp = new Vintasoft.Imaging.Codecs.ImageFiles.Dib.DibFile(image, false))
                            bmp.Save(stream);

                        if (newTransparentImage)
                            image.Dispose();

                        imageFragment.SetValue(stream.ToArray());
                    }
                    fragments.Add(imageFragment);
                }
            }

            #endregion

            // Only the line, polyline and polygon branches set the point list, so other kinds omit
            // this record.
            if (attributePoints.GetValue() != null)
                fragments.Add(attributePoints);

            return fragments.ToArray();
        }

        /// <summary>
        /// Converts the annotations.
        /// </summary>
        /// <param name="annotations">The annotations.</param>
        /// <param name="copyGroups">if set to <b>true</b> groups are copied during conversion.</param>
        /// <returns>Processed annotations.</returns>
        AnnotationData[] SerializePrepareAnnotations(AnnotationData[] annotations, bool copyGroups)
        {
            // Empty input returns a new empty array without creating a cloner.
            if (annotations.Length == 0)
            {
                return new AnnotationData[0];
            }

            List<AnnotationData> result = new List<AnnotationData>();
            AnnotationCloner converter = new AnnotationCloner();
            for (int i = 0; i < annotations.Length; i++)
            {
                AnnotationData annotation = annotations[i];
                // Groups are cloned whole when copyGroups is true and dropped otherwise. Other
                // annotations go through the cloner, and a null result drops the item.
                if (annotation is GroupAnnotationData)
                {
                    if (copyGroups)
                    {
                        result.Add((AnnotationData)annotation.Clone());
                    }
                }
                else
                {
                    AnnotationData annot = converter.CloneAnnotation(annotation);
                    if (annot != null)
                    {
                        result.Add(annot);
                    }
                }
            }
            return result.ToArray();
        }

        #region Check annotation

        /// <summary>
        /// Determines whether specified annotation can be directly serializable.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <returns>
        ///   <b>true</b> if annotation can be directly serializable; otherwise, <b>false</b>.
        /// </returns>
        private bool PreparedToSerialize(AnnotationData annotation)
        {
            // Any rotation makes an annotation not directly serializable, whatever its type.
            if (annotation.Rotation != 0f)
                return false;

            Type t = annotation.GetType();

            // A rectangle qualifies unless it has both a solid non-transparent fill and a border,
            // which is the same combination SerializeAnnotationData rejects.
            if (t == typeof(RectangleAnnotationData))
            {
                bool isFillBrushTransparent = false;
                if (annotation.FillBrush == null ||
                    !(annotation.FillBrush is AnnotationSolidBrush) ||
                    ((AnnotationSolidBrush)annotation.FillBrush).Color == Color.Transparent)
                    isFillBrushTransparent = true;

                if (isFillBrushTransparent && annotation.Border)
                {
                    return true;
                }

                if (!annotation.Border)
                {
                    return true;
                }
            }
            else if (t == typeof(LinkAnnotationData) ||
                    t == typeof(TextAnnotationData))
            {
                return true;
            }
            else if (t == typeof(LinesAnnotationData))
            {
                // A polyline qualifies only when it does not use interpolation.
                return !((LinesAnnotationData)annotation).UseInterpolation;
            }
            else if (t == typeof(LineAnnotationData))
            {
                return true;
            }
            else if (t == typeof(PolygonAnnotationData))
            {
                // A polygon follows the rectangle rule and must also not use interpolation.
                if (((PolygonAnnotationData)annotation).UseInterpolation)
                {
                    return false;
                }

                bool isFillBrushTransparent = false;
                if (annotation.FillBrush == null ||
                    !(annotation.FillBrush is AnnotationSolidBrush) ||
                    ((AnnotationSolidBrush)annotation.FillBrush).Color == Color.Transparent)
                    isFillBrushTransparent = true;

                if (isFillBrushTransparent && annotation.Border)
                {
                    return true;
                }

                if (!annotation.Border)
                {
                    return true;
                }
            }
            else if (t == typeof(HighlightAnnotationData))
            {
                return true;
            }
            else if (t == typeof(EmbeddedImageAnnotationData))
            {
                // Embedded images qualify unless they are mirrored horizontally or vertically.
                if (annotation.HorizontalMirrored || annotation.VerticalMirrored)
                {
                    return false;
                }

                return true;
            }

            // Types not listed, and rectangles or polygons that have both a fill and a border, do
            // not qualify.
            return false;
        }

        #endregion

        #endregion

    }
}

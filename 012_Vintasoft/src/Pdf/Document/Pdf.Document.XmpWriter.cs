/*
 * Writes an XMP metadata packet as XML onto a stream through XmlTextWriter. A caller starts with
 * WriteXmpHeader, then adds description blocks with WriteDescription, WriteCreatorsBlock or
 * WriteCreators, and WriteConformance. It finishes with WriteXmpFooter, which ends the packet with
 * a second processing instruction that uses the same target as the first. Each block method closes
 * every element it opens, so the footer's two end calls match exactly the two start calls the
 * header leaves open. DocumentCatalog.WriteXmpMetadata shows this order of calls.
 */
namespace Pdf.Document {
    using PdfDocuments;
    using EncodedStrings;
    
    
    internal class XmpWriter : System.Xml.XmlTextWriter {
        
        private int index;
        
        [System.Runtime.CompilerServices.SpecialName()]
        internal int get_Index() {
            return this.index;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        internal void set_Index(int value) {
            this.index = value;
        }
        
        internal XmpWriter(System.IO.Stream stream, System.Text.Encoding encoding) : 
                base(stream, encoding) {
            this.Formatting = System.Xml.Formatting.Indented;
        }
       
        internal void WriteXmpHeader() {
            // The instruction's data joins a fixed text, a U+FEFF byte-order-mark character and a
            // second fixed text; WriteXmpFooter reuses the same target.
            this.WriteProcessingInstruction(EncodedStringTable.DecodeAt13302Len14(), (EncodedStringTable.DecodeAt8116Len14() + '\uFEFF') + EncodedStringTable.DecodeAt7856Len62());
            // The two elements opened here stay open through all block methods and are closed only
            // by WriteXmpFooter.
            this.WriteStartElement(EncodedStringTable.DecodeAt232Len2(), EncodedStringTable.DecodeAt10636Len14(), EncodedStringTable.DecodeAt14390Len28());
            this.WriteStartElement(EncodedStringTable.DecodeAt3840Len6(), EncodedStringTable.DecodeAt11942Len6(), EncodedStringTable.DecodeAt3782Len86());
        }
        
        internal void WriteXmpFooter() {
            // These two end calls pair with the two starts in WriteXmpHeader; an element left open
            // by a block would be closed here instead, leaving one of the header's elements
            // unclosed.
            this.WriteEndElement();
            this.WriteEndElement();
            this.WriteProcessingInstruction(EncodedStringTable.DecodeAt13302Len14(), EncodedStringTable.DecodeAt6942Len14());
        }
        
        private string FormatDate(System.DateTime value) {
            string text = value.ToString(EncodedStringTable.DecodeAt22Len2(), System.Globalization.CultureInfo.InvariantCulture);
            // Invariant culture keeps digits and separators independent of the thread's culture.
            // Remove then cuts the eight characters at indexes 19 through 26, so a 33-character
            // result shrinks to 25, keeping its first 19 and last 6. The format must yield at
            // least 27 characters or Remove throws ArgumentOutOfRangeException.
            return text.Remove(19, 8);
        }
        
        private void WriteDateElement(string name, System.DateTime value) {
            // DateTime.MinValue stands for no date, so the element is left out entirely rather
            // than written empty.
            if ((value != System.DateTime.MinValue)) {
                this.WriteElementString(name, this.FormatDate(value));
            }
        }
        
        internal void WriteDescription(string creatorTool, System.DateTime createDate, System.DateTime modifyDate, System.DateTime metadataDate, string producer, string keywords) {
            // First of two sibling blocks: producer and keywords, each written as a text-only
            // child element.
            base.WriteStartElement(EncodedStringTable.DecodeAt10746Len30());
            // Passing null as the namespace makes the writer look up this prefix among the
            // namespaces already in scope; the attribute value is empty.
            this.WriteAttributeString(EncodedStringTable.DecodeAt3840Len6(), EncodedStringTable.DecodeAt10160Len10(), null, "");
            // This second attribute is what differs from block to block; its local name and value
            // set each block apart.
            this.WriteAttributeString(EncodedStringTable.DecodeAt300Len10(), EncodedStringTable.DecodeAt2944Len6(), null, EncodedStringTable.DecodeAt8318Len56());
            base.WriteStartElement(EncodedStringTable.DecodeAt21496Len24());
            this.WriteString(producer);
            this.WriteEndElement();
            base.WriteStartElement(EncodedStringTable.DecodeAt5886Len24());
            this.WriteString(keywords);
            this.WriteEndElement();
            this.WriteEndElement();
            // Second sibling block: up to three dates, each skipped when unset, then the creator
            // tool.
            base.WriteStartElement(EncodedStringTable.DecodeAt10746Len30());
            this.WriteAttributeString(EncodedStringTable.DecodeAt3840Len6(), EncodedStringTable.DecodeAt10160Len10(), null, "");
            this.WriteAttributeString(EncodedStringTable.DecodeAt300Len10(), EncodedStringTable.DecodeAt7694Len6(), null, EncodedStringTable.DecodeAt14512Len56());
            this.WriteDateElement(EncodedStringTable.DecodeAt18824Len28(), createDate);
            this.WriteDateElement(EncodedStringTable.DecodeAt19770Len28(), modifyDate);
            this.WriteDateElement(EncodedStringTable.DecodeAt7724Len32(), metadataDate);
            // Written with WriteElementString directly, so unlike the dates this element appears
            // in every packet.
            this.WriteElementString(EncodedStringTable.DecodeAt7694Len30(), creatorTool);
            this.WriteEndElement();
        }
        
        internal void WriteCreatorsBlock(string creator, string description, string title) {
            // Supplies a fixed text as the format value, so callers only pass the three strings.
            this.WriteCreators(EncodedStringTable.DecodeAt16082Len30(), creator, description, title);
        }
        
        internal void WriteCreators(string format, string creator, string description, string title) {
            base.WriteStartElement(EncodedStringTable.DecodeAt10746Len30());
            this.WriteAttributeString(EncodedStringTable.DecodeAt3840Len6(), EncodedStringTable.DecodeAt10160Len10(), null, "");
            this.WriteAttributeString(EncodedStringTable.DecodeAt300Len10(), EncodedStringTable.DecodeAt600Len4(), null, EncodedStringTable.DecodeAt14632Len64());
            // The format value is a flat element, while each of the other three values sits two
            // levels deeper inside wrapper elements.
            this.WriteElementString(EncodedStringTable.DecodeAt14696Len18(), format);
            base.WriteStartElement(EncodedStringTable.DecodeAt600Len20());
            base.WriteStartElement(EncodedStringTable.DecodeAt11770Len14());
            this.WriteElementString(EncodedStringTable.DecodeAt11282Len12(), creator);
            this.WriteEndElement();
            this.WriteEndElement();
            // Description and title use the same inner wrapper and item element names; only their
            // outer element tells them apart.
            base.WriteStartElement(EncodedStringTable.DecodeAt18496Len28());
            base.WriteStartElement(EncodedStringTable.DecodeAt10364Len14());
            this.WriteElementString(EncodedStringTable.DecodeAt11282Len12(), description);
            this.WriteEndElement();
            this.WriteEndElement();
            base.WriteStartElement(EncodedStringTable.DecodeAt19482Len16());
            base.WriteStartElement(EncodedStringTable.DecodeAt10364Len14());
            this.WriteElementString(EncodedStringTable.DecodeAt11282Len12(), title);
            this.WriteEndElement();
            this.WriteEndElement();
            this.WriteEndElement();
        }
        
        internal void WriteConformance(string conformance, string part) {
            base.WriteStartElement(EncodedStringTable.DecodeAt10746Len30());
            this.WriteAttributeString(EncodedStringTable.DecodeAt3840Len6(), EncodedStringTable.DecodeAt10160Len10(), null, "");
            this.WriteAttributeString(EncodedStringTable.DecodeAt300Len10(), EncodedStringTable.DecodeAt2944Len12(), null, EncodedStringTable.DecodeAt18092Len62());
            // Conformance and part are written as two flat sibling elements, in that order.
            this.WriteElementString(EncodedStringTable.DecodeAt10776Len36(), conformance);
            this.WriteElementString(EncodedStringTable.DecodeAt6238Len22(), part);
            this.WriteEndElement();
        }
    }
}

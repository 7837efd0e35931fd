using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.JavaScriptApi;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The form, outline and attachment jobs of the PDF library: a text field filled through XFDF
    /// and exported again, a bookmark tree saved and read back, a file attached and extracted.
    /// </summary>
    public class PdfFormTests
    {
        /// <summary>
        /// The exported elements are in this namespace, so lookups by bare names would find
        /// nothing.
        /// </summary>
        static readonly XNamespace Xfdf = "http://ns.adobe.com/xfdf/";

        public PdfFormTests()
        {
            TestLicence.Use();
        }

        static PdfDocument CreateDocumentWithTextField(out PdfInteractiveFormTextField field)
        {
            PdfDocument document = new PdfDocument(PdfFormat.Pdf_14);
            document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, 200, 100)));
            document.InteractiveForm = new PdfDocumentInteractiveForm(document);
            field = new PdfInteractiveFormTextField(document, "Name", new RectangleF(10, 10, 100, 20));
            document.InteractiveForm.Fields.Add(field);
            return document;
        }

        /// <summary>
        /// Wraps the field elements in an xfdf root. Pass a codec to observe its events; otherwise
        /// a new default codec is used.
        /// </summary>
        static void Import(PdfDocumentInteractiveForm form, string fields, PdfInteractiveFormDataXfdfCodec codec = null)
        {
            string xfdf = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><xfdf xmlns=\"http://ns.adobe.com/xfdf/\"><fields>" + fields + "</fields></xfdf>";
            (codec ?? new PdfInteractiveFormDataXfdfCodec()).Import(form, new MemoryStream(Encoding.UTF8.GetBytes(xfdf)));
        }

        [Fact]
        public void TextFieldIsFilledFromXfdfAndExportedAgain()
        {
            PdfInteractiveFormTextField field;
            using (PdfDocument document = CreateDocumentWithTextField(out field))
            {
                Import(document.InteractiveForm, "<field name=\"Name\"><value>Alice</value></field>");
                Assert.Equal("Alice", field.TextValue);

                MemoryStream export = new MemoryStream();
                new PdfInteractiveFormDataXfdfCodec().Export(document.InteractiveForm, export);
                // Encoding.GetString keeps a leading byte order mark as U+FEFF, and
                // XDocument.Parse rejects any text before the XML declaration.
                XElement exported = XDocument.Parse(Encoding.UTF8.GetString(export.ToArray()).TrimStart('\uFEFF')).Root;
                // Single() also asserts that exactly one field was exported.
                XElement fieldElement = exported.Element(Xfdf + "fields").Elements(Xfdf + "field").Single();
                Assert.Equal("Name", (string)fieldElement.Attribute("name"));
                Assert.Equal("Alice", (string)fieldElement.Element(Xfdf + "value"));

                MemoryStream saved = new MemoryStream();
                document.Save(saved);
                using (PdfDocument reopened = new PdfDocument(new MemoryStream(saved.ToArray())))
                {
                    PdfInteractiveFormField readField = reopened.InteractiveForm.FindField("Name");
                    // The value read back must be a PdfString; a value of any other type makes the
                    // cast throw.
                    Assert.Equal("Alice", ((Vintasoft.Imaging.Pdf.BasicTypes.PdfString)readField.FieldValue).ValueAsTextString);
                }
            }
        }

        [Fact]
        public void XfdfFieldThatTheFormLacksIsSkippedWithItsKids()
        {
            PdfInteractiveFormTextField field;
            using (PdfDocument document = CreateDocumentWithTextField(out field))
            {
                // "Missing" is not in the form and holds a nested "Name". The form must end with
                // Carol in Name and gain no field called Missing.
                Import(document.InteractiveForm,
                    "<field name=\"Missing\"><field name=\"Name\"><value>Bob</value></field><value>x</value></field>" +
                    "<field name=\"Name\"><value>Carol</value></field>");
                Assert.Equal("Carol", field.TextValue);
                Assert.Null(document.InteractiveForm.FindField("Missing"));
            }
        }

        [Fact]
        public void CancelledChangeKeepsTheOldValue()
        {
            PdfInteractiveFormTextField field;
            using (PdfDocument document = CreateDocumentWithTextField(out field))
            {
                field.TextValue = "Old";
                PdfInteractiveFormDataXfdfCodec codec = new PdfInteractiveFormDataXfdfCodec();
                // Cancelling every change must keep the value the field had before the import.
                codec.FieldValueChanging += (sender, e) => e.Cancel = true;
                Import(document.InteractiveForm, "<field name=\"Name\"><value>New</value></field>", codec);
                Assert.Equal("Old", field.TextValue);
            }
        }

        [Fact]
        public void BookmarkTreeIsSavedAndReadBackWithTitlesAndPages()
        {
            MemoryStream saved = new MemoryStream();
            using (PdfDocument document = new PdfDocument(PdfFormat.Pdf_14))
            {
                document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, 200, 100)));
                document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, 300, 100)));
                PdfBookmark parent = new PdfBookmark(document, "Chapter");
                parent.Destination = new PdfDestinationFit(document, document.Pages[0]);
                document.Bookmarks.Add(parent);
                PdfBookmark child = new PdfBookmark(document, "Section");
                child.Destination = new PdfDestinationFit(document, document.Pages[1]);
                parent.ChildBookmarks.Add(child);
                document.Save(saved);
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(saved.ToArray())))
            {
                Assert.Equal(1, document.Bookmarks.Count);
                PdfBookmark parent = document.Bookmarks[0];
                Assert.Equal("Chapter", parent.Title);
                // Pages of the reopened document are new objects, so destinations are compared by
                // page index.
                Assert.Equal(0, document.Pages.IndexOf(parent.Destination.Page));
                Assert.Equal(1, parent.ChildBookmarks.Count);
                Assert.Equal("Section", parent.ChildBookmarks[0].Title);
                Assert.Equal(1, document.Pages.IndexOf(parent.ChildBookmarks[0].Destination.Page));
            }
        }

        [Fact]
        public void AttachedFileIsExtractedWithItsBytes()
        {
            byte[] data = Encoding.ASCII.GetBytes("attached data, attached data, attached data");
            MemoryStream saved = new MemoryStream();
            using (PdfDocument document = new PdfDocument(PdfFormat.Pdf_14))
            {
                document.Pages.Add(new PdfPage(document, new RectangleF(0, 0, 200, 100)));
                // A new document has no associated files, so the list is created and assigned to
                // the catalog.
                Assert.Null(document.Catalog.AssociatedFiles);
                PdfFileReferenceSpecificationList files = new PdfFileReferenceSpecificationList(document);
                files.Add(new PdfEmbeddedFileSpecification("data.txt", new PdfEmbeddedFile(document, data)));
                document.Catalog.AssociatedFiles = files;
                document.Save(saved);
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(saved.ToArray())))
            {
                PdfFileReferenceSpecification file = document.Catalog.AssociatedFiles.Single();
                Assert.Equal("data.txt", file.Filename);
                Assert.Equal(data, ((PdfEmbeddedFileSpecification)file).EmbeddedFile.Data);
            }
        }

        [Fact]
        public void ResetFormActionClearsTheFieldsItNames()
        {
            PdfInteractiveFormTextField field;
            using (PdfDocument document = CreateDocumentWithTextField(out field))
            {
                PdfInteractiveFormTextField other = new PdfInteractiveFormTextField(document, "Other", new RectangleF(10, 40, 100, 20));
                document.InteractiveForm.Fields.Add(other);
                field.TextValue = "Typed";
                other.TextValue = "Kept";
                // Only the listed field is reset, and its text value becomes null, not an empty
                // string.
                Assert.True(new PdfResetFormAction(document, new PdfInteractiveFormField[] { field }).Execute());
                Assert.Null(field.TextValue);
                Assert.Equal("Kept", other.TextValue);
            }
        }

        [Fact]
        public void ScriptResetFormClearsTheFormThroughItsFieldObjects()
        {
            PdfInteractiveFormTextField field;
            using (PdfDocument document = CreateDocumentWithTextField(out field))
            {
                field.TextValue = "Typed";
                // The script objects work on the same document, so getField reads the value set
                // through the field, and resetForm with no names clears every field.
                PdfJsDoc doc = new PdfJsDoc(new PdfJsApp(), document);
                Assert.Equal("Typed", doc.getField("Name").value);
                doc.resetForm();
                Assert.Null(field.TextValue);
            }
        }
    }
}

using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Security;
using Vintasoft.Imaging.Pdf.Tree;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test packs a two-page document with a title and reopens it from bytes, so what is read
    /// back is what the encryption left in the file.
    /// </summary>
    public class PdfSecurityTests
    {
        /// <summary>
        /// Builds a document with pages 100 and 300 pixels wide and a title, then packs it with the
        /// given encryption. The caller owns the returned stream; disposing the document does not
        /// close it.
        /// </summary>
        static MemoryStream CreateEncryptedDocument(PdfFormat format, EncryptionSystem encryption)
        {
            using (PdfDocument document = new PdfDocument(format))
            {
                document.Pages.Add(new PdfPage(document, ImageSize.FromPixels(100, 200, new Resolution(72, 72))));
                document.Pages.Add(new PdfPage(document, ImageSize.FromPixels(300, 200, new Resolution(72, 72))));
                document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Title = "Secret title";
                MemoryStream stream = new MemoryStream();
                document.Pack(stream, format, encryption);
                // Rewinds so that a reader starts at the file header.
                stream.Position = 0;
                return stream;
            }
        }

        [Theory]
        [InlineData(EncryptionAlgorithm.RC4, 40)]
        [InlineData(EncryptionAlgorithm.RC4, 128)]
        [InlineData(EncryptionAlgorithm.AES, 128)]
        [InlineData(EncryptionAlgorithm.AES, 256)]
        public void EncryptedDocumentOpensWithUserPassword(EncryptionAlgorithm algorithm, int keyLength)
        {
            EncryptionSystem encryption = new EncryptionSystem(algorithm, keyLength, "user", "owner", UserAccessPermissions.PrintDocument);
            MemoryStream stream = CreateEncryptedDocument(PdfFormat.Pdf_17, encryption);
            // Code page 28591 maps every byte to one char, so the raw bytes can be searched for
            // the plain title. The packed file must not contain it unencrypted.
            Assert.DoesNotContain("Secret title", System.Text.Encoding.GetEncoding(28591).GetString(stream.ToArray()));
            using (PdfDocument document = new PdfDocument(stream, "user"))
            {
                Assert.True(document.IsEncrypted);
                Assert.True(document.EncryptionSystem.ContainsUserPassword);
                Assert.Equal(2, document.Pages.Count);
                // 300 pixels at 72 dpi is 300 points. Two decimals are allowed.
                Assert.Equal(300f, document.Pages[1].Size.Width, 2);
                Assert.Equal("Secret title", document.DocumentInformation.Title);
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            MemoryStream stream = CreateEncryptedDocument(PdfFormat.Pdf_14,
                new EncryptionSystem(EncryptionAlgorithm.AES, 128, "user", "owner", UserAccessPermissions.AllowAll));
            Assert.Throws<PdfException>(() => new PdfDocument(stream, "wrong"));
        }

        [Fact]
        public void ProtectedDocumentOpensWithoutPasswordButItsPagesAreRefused()
        {
            MemoryStream stream = CreateEncryptedDocument(PdfFormat.Pdf_14,
                new EncryptionSystem(EncryptionAlgorithm.RC4, 128, "user", "owner", UserAccessPermissions.AllowAll));
            // Opening succeeds without the user password. Reading encrypted content, the title
            // here, is what must throw.
            using (PdfDocument document = new PdfDocument(stream))
            {
                Assert.True(document.IsEncrypted);
                Assert.True(document.EncryptionSystem.ContainsUserPassword);
                Assert.Throws<PdfException>(() => document.DocumentInformation.Title);
            }
        }

        [Fact]
        public void DocumentWithoutUserPasswordOpensAndOwnerPasswordIsAccepted()
        {
            MemoryStream stream = CreateEncryptedDocument(PdfFormat.Pdf_15,
                new EncryptionSystem(EncryptionAlgorithm.RC4, 128, null, "owner", UserAccessPermissions.PrintDocument));
            using (PdfDocument document = new PdfDocument(stream))
            {
                Assert.False(document.EncryptionSystem.ContainsUserPassword);
                Assert.True(document.EncryptionSystem.ContainsOwnerPassword);
                Assert.Equal(2, document.Pages.Count);
            }
            // The same stream is opened again, and the owner password must also decrypt the title.
            using (PdfDocument document = new PdfDocument(stream, "owner"))
                Assert.Equal("Secret title", document.DocumentInformation.Title);
        }

        [Fact]
        public void ChangesOfEncryptedDocumentAreSavedEncrypted()
        {
            MemoryStream stream = CreateEncryptedDocument(PdfFormat.Pdf_14,
                new EncryptionSystem(EncryptionAlgorithm.AES, 256, "user", "owner", UserAccessPermissions.AllowAll));
            using (PdfDocument document = new PdfDocument(stream, "user"))
            {
                document.DocumentInformation.Title = "Changed title";
                document.Pages.RemoveAt(0);
                // SaveChanges writes into the stream the document was opened from, so the change
                // lands in `stream`.
                document.SaveChanges();
            }
            // The changed title must be stored encrypted as well.
            Assert.DoesNotContain("Changed title", System.Text.Encoding.GetEncoding(28591).GetString(stream.ToArray()));
            // Reopens from a copy of the bytes, so the reader does not share the stream that was
            // written to.
            using (PdfDocument document = new PdfDocument(new MemoryStream(stream.ToArray()), "user"))
            {
                Assert.Equal(1, document.Pages.Count);
                Assert.Equal("Changed title", document.DocumentInformation.Title);
            }
        }

        [Fact]
        public void PlainDocumentPackedWithEncryptionOpensWithPassword()
        {
            MemoryStream stream = new MemoryStream();
            using (PdfDocument document = new PdfDocument(PdfFormat.Pdf_14))
            {
                document.Pages.Add(new PdfPage(document, ImageSize.FromPixels(100, 200, new Resolution(72, 72))));
                document.DocumentInformation = new PdfDocumentInformation(document);
                document.DocumentInformation.Title = "Plain title";
                // The file is first saved without encryption. The assertion below confirms it.
                document.Save(stream);
            }
            using (PdfDocument document = new PdfDocument(stream))
            {
                Assert.False(document.IsEncrypted);
                // Pack without a target stream rewrites the document's own source stream. That
                // stream is what the next block reads with the user password.
                document.Pack(document.Format, new EncryptionSystem(EncryptionAlgorithm.RC4, 128, "user", "owner", UserAccessPermissions.AllowAll));
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(stream.ToArray()), "user"))
                Assert.Equal("Plain title", document.DocumentInformation.Title);
        }
    }
}

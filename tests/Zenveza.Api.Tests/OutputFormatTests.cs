/*
 * Builds one template into PDF, XPS and password-protected DOCX, and checks each result with an
 * outside reader: PdfPig for PDF, a zip reader for XPS, and hand decryption for the DOCX. The
 * constructor writes t.docx into a fresh temp folder, with Paragraphs[0] in a page header and the
 * other two in the body, then applies the free license. Dispose deletes that folder. Build feeds
 * the template an empty XML root, so the output holds only the template's own text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using OpenMcdf;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Exceptions;
using Xunit;

namespace Zenveza.Api.Tests
{
    public class OutputFormatTests : IDisposable
    {
        private static readonly string[] Paragraphs = { "Header line", "First paragraph", "Second paragraph" };
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public OutputFormatTests()
        {
            Directory.CreateDirectory(_folder);
            using (var doc = WordprocessingDocument.Create(Path.Combine(_folder, "t.docx"), DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                var header = main.AddNewPart<HeaderPart>();
                header.Header = new Header(new Paragraph(new Run(new Text(Paragraphs[0]))));
                // The body holds only the last two paragraphs. The section properties point at the
                // header part by its relationship id, and that is how the header paragraph reaches
                // every output.
                main.Document = new Document(new Body(Paragraphs.Skip(1).Select(t => new Paragraph(new Run(new Text(t))))
                    .Append<DocumentFormat.OpenXml.OpenXmlElement>(new SectionProperties(new HeaderReference { Id = main.GetIdOfPart(header) }))));
            }
            License.ApplyLicense("FREE");
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private MemoryStream Build(DocumentFileFormat format, string password)
        {
            var output = new MemoryStream();
            // The trailing slash makes the folder the base Uri, so "t.docx" resolves inside it
            // instead of replacing the folder's last segment.
            using (var builder = new DocBuilder("t.docx", new ResourceProvider(new Uri(_folder + "/"), true)))
                builder.Build(new MemoryStream(Encoding.UTF8.GetBytes("<root/>")), DataFormat.Xml, output, format, password);
            return output;
        }

        [Fact]
        public void PdfHoldsTheTextAndAsksForItsPassword()
        {
            using (var pdf = PdfDocument.Open(Build(DocumentFileFormat.PDF, null)))
                Assert.Equal(string.Join(" ", Paragraphs), string.Join(" ", pdf.GetPage(1).GetWords().Select(w => w.Text)));

            var locked = Build(DocumentFileFormat.PDF, "s3cret");
            Assert.Throws<PdfDocumentEncryptedException>(() => PdfDocument.Open(locked));
            // Rewinds the stream so the second open reads it from the start.
            locked.Position = 0;
            using (var pdf = PdfDocument.Open(locked, new ParsingOptions { Password = "s3cret" }))
                Assert.Equal(string.Join(" ", Paragraphs), string.Join(" ", pdf.GetPage(1).GetWords().Select(w => w.Text)));
        }

        [Fact]
        public void XpsHoldsOneGlyphsElementPerParagraph()
        {
            using (var xps = new ZipArchive(Build(DocumentFileFormat.XPS, null)))
            {
                // Follows the chain of references from the package relations to the sequence, then
                // to the document, then to its first page.
                Assert.Contains("/FixedDocumentSequence.fdseq", new StreamReader(xps.GetEntry("_rels/.rels").Open()).ReadToEnd());
                Assert.Contains("/Documents/1/FixedDocument.fdoc", new StreamReader(xps.GetEntry("FixedDocumentSequence.fdseq").Open()).ReadToEnd());
                Assert.Contains("/Documents/1/Pages/1.fpage", new StreamReader(xps.GetEntry("Documents/1/FixedDocument.fdoc").Open()).ReadToEnd());
                var page = XElement.Load(xps.GetEntry("Documents/1/Pages/1.fpage").Open());
                // Every direct child of the page must carry a UnicodeString, one per paragraph and
                // in order, so the page holds nothing but these runs.
                Assert.Equal(Paragraphs, page.Elements().Select(g => (string)g.Attribute("UnicodeString")));
                Assert.NotNull(xps.GetEntry("Resources/DejaVuSans.ttf"));
            }
        }

        [Fact]
        public void XpsRefusesAPassword()
        {
            var ex = Assert.Throws<InvalidOperationException>(() => Build(DocumentFileFormat.XPS, "s3cret"));

            Assert.Equal("Failed to convert to XPS, details: Password protection is not available for XPS format", ex.Message);
        }

        [Fact]
        public void PasswordDocxIsAnAgileEncryptedPackage()
        {
            var package = Decrypt(Build(DocumentFileFormat.DOCX, "s3cret"), "s3cret");

            using (var doc = WordprocessingDocument.Open(new MemoryStream(package), false))
                Assert.Equal(Paragraphs.Skip(1), doc.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.InnerText));
        }

        // ECMA-376 agile decryption: password -> key encryption key -> package key -> 4096-byte segments
        private static byte[] Decrypt(Stream container, string password)
        {
            using (var root = RootStorage.Open(container, StorageModeFlags.LeaveOpen))
            using (var sha = SHA512.Create())
            {
                // Read copies a named stream out of the compound file; Hash is SHA-512 over a
                // followed by b.
                byte[] Read(string name) { var ms = new MemoryStream(); root.OpenStream(name).CopyTo(ms); return ms.ToArray(); }
                byte[] Hash(byte[] a, byte[] b) => sha.ComputeHash(a.Concat(b).ToArray());
                var info = Read("EncryptionInfo");
                Assert.Equal(new byte[] { 4, 0, 4, 0 }, info.Take(4));
                // The XML descriptor starts after the first eight bytes of EncryptionInfo.
                var xml = XElement.Parse(Encoding.UTF8.GetString(info, 8, info.Length - 8));
                // keyData is the root's first child and key is the single encryptedKey element;
                // Single throws if there are none or several.
                XElement keyData = xml.Elements().First(), key = xml.Descendants().Single(e => e.Name.LocalName == "encryptedKey");
                Assert.Equal("AES SHA512 256", $"{key.Attribute("cipherAlgorithm").Value} {key.Attribute("hashAlgorithm").Value} {key.Attribute("keyBits").Value}");
                byte[] Attr(XElement e, string name) => Convert.FromBase64String(e.Attribute(name).Value);

                var salt = Attr(key, "saltValue");
                // Starts from the hash of the key salt and the password as UTF-16LE bytes. It then
                // hashes spinCount more times, each time putting the loop index as four bytes in
                // front.
                var h = Hash(salt, Encoding.Unicode.GetBytes(password));
                for (var i = 0; i < (int)key.Attribute("spinCount"); i++)
                    h = Hash(BitConverter.GetBytes(i), h);
                // The 64-byte SHA-512 result is cut to 32 bytes to fit the AES-256 key the
                // descriptor demands.
                var kek = Hash(h, new byte[] { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 }).Take(32).ToArray();
                // The key salt serves as the IV. Only the first 32 bytes of encryptedKeyValue are
                // decrypted, and they form the package key.
                var packageKey = Aes(kek, salt, Attr(key, "encryptedKeyValue"), 0, 32);

                var data = Read("EncryptedPackage");
                var plain = new MemoryStream();
                // The first eight bytes of EncryptedPackage hold the plain size, and the rest is
                // split into 4096-byte segments, each with an IV made from the keyData salt and
                // the segment index. For 8 + 4096 + 1040 bytes, i = 0 decrypts 4096 bytes, i = 1
                // decrypts 1040, and the loop stops because 8 + 8192 is not below the length.
                for (var i = 0; 8 + i * 4096 < data.Length; i++)
                {
                    var segment = Aes(packageKey, Hash(Attr(keyData, "saltValue"), BitConverter.GetBytes(i)).Take(16).ToArray(), data, 8 + i * 4096, Math.Min(4096, data.Length - 8 - i * 4096));
                    plain.Write(segment, 0, segment.Length);
                }
                // Cuts the block padding of the last segment back to the stored size.
                plain.SetLength(BitConverter.ToInt64(data, 0));
                return plain.ToArray();
            }
        }

        private static byte[] Aes(byte[] key, byte[] iv, byte[] data, int offset, int count)
        {
            // Fully qualified because the Aes method name hides the type inside this class.
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                // Aes.Create uses CBC by default. With no padding removal, each count must be a
                // whole number of 16-byte blocks or the transform throws; the caller trims to the
                // true size afterwards.
                aes.Padding = PaddingMode.None;
                using (var decryptor = aes.CreateDecryptor(key, iv))
                    return decryptor.TransformFinalBlock(data, offset, count);
            }
        }
    }
}

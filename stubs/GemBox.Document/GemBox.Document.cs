// Stand-in for GemBox.Document (no package registry serves it), with only the members DocConv calls:
// a plain stand-in for a document renderer; reads the .docx with DocumentFormat.OpenXml and writes the
// text of its paragraphs (headers/footers included, reading order) into the target.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GemBox.Document
{
    public static class ComponentInfo
    {
        private static string _licenseKey;

        public static void SetLicense(string serialKey)
        {
            // The key is only stored and never read, so no license check takes place here, unlike
            // GemBox.Document.
            _licenseKey = serialKey;
        }
    }

    public enum PdfPermissions
    {
        None = 0
    }

    public class LoadOptions
    {
        public static LoadOptions DocxDefault { get { return new LoadOptions(); } }
    }

    public abstract class SaveOptions
    {
        public static DocxSaveOptions DocxDefault { get { return new DocxSaveOptions(); } }
        public static PdfSaveOptions PdfDefault { get { return new PdfSaveOptions(); } }
        public static XpsSaveOptions XpsDefault { get { return new XpsSaveOptions(); } }
    }

    public class DocxSaveOptions : SaveOptions
    {
        public string Password { get; set; }
    }

    public class PdfSaveOptions : SaveOptions
    {
        public string DocumentOpenPassword { get; set; }
        public PdfPermissions Permissions { get; set; }
    }

    public class XpsSaveOptions : SaveOptions
    {
    }

    public class DocumentModel
    {
        private byte[] _docx;
        private List<string> _paragraphs;

        public static DocumentModel Load(Stream stream, LoadOptions options)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            using (var doc = WordprocessingDocument.Open(ms, false))
            {
                var main = doc.MainDocumentPart;
                var body = main.Document.Body;
                IEnumerable<OpenXmlElement> Roots<T>() where T : HeaderFooterReferenceType =>
                    body.Descendants<T>().Select(r => r.Id.Value).Distinct().Select(id => main.GetPartById(id).RootElement);
                var roots = Roots<HeaderReference>().Append(body).Concat(Roots<FooterReference>());
                return new DocumentModel { _docx = ms.ToArray(), _paragraphs = roots.SelectMany(r => r.Descendants<Paragraph>()).Select(TextOf).ToList() };
            }
        }

        private static string TextOf(Paragraph p)
        {
            return string.Concat(p.Descendants().Where(e => (e is Text || e is TabChar || e is Break) && e.Ancestors<Paragraph>().First() == p)
                .Select(e => e is Text t ? t.Text : " "));
        }

        public void Save(Stream stream, SaveOptions options)
        {
            // Only the type of the options decides the output. PDF and XPS get the extracted text,
            // a DOCX with a password gets the loaded bytes encrypted, and anything else gets the
            // loaded bytes unchanged. GemBox.Document instead writes every format from its
            // document model.
            if (options is PdfSaveOptions pdf)
                PdfOutput.Write(_paragraphs, pdf, stream);
            else if (options is XpsSaveOptions)
                XpsOutput.Write(_paragraphs, stream);
            else if (options is DocxSaveOptions docx && !string.IsNullOrEmpty(docx.Password))
                DocxEncryption.Write(_docx, docx.Password, stream);
            else
                stream.Write(_docx, 0, _docx.Length);
        }
    }
}

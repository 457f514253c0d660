// Stand-in for GemBox.Document (no package registry serves it): only the members DocConv calls.
// Placeholder until the output-format work fills in the conversions.
using System;
using System.IO;

namespace GemBox.Document
{
    public static class ComponentInfo
    {
        public static string LicenseKey { get; private set; }

        public static void SetLicense(string serialKey)
        {
            LicenseKey = serialKey;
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

        public static DocumentModel Load(Stream stream, LoadOptions options)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            return new DocumentModel { _docx = ms.ToArray() };
        }

        public void Save(Stream stream, SaveOptions options)
        {
            throw new NotSupportedException("Conversion is not implemented yet");
        }
    }
}
